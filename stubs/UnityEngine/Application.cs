// Stands in for Unity's Application, Debug and Resources: scene loads, printed links and logs, placeholder assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static void LoadLevel(string name) => Engine.LoadLevel(name);
		public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL: " + url);
		public static void Quit() => Console.Out.WriteLine("Quit");
		internal static void Reset() { loadedLevelName = ""; platform = RuntimePlatform.LinuxPlayer; }
	}

	public static class Debug
	{
		static string Text(object m) => m == null ? "Null" : m.ToString();
		public static void Log(object message) => Console.Out.WriteLine(Text(message));
		public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + Text(message));
		public static void LogError(object message) => Console.Out.WriteLine("Error: " + Text(message));
	}

	public class AsyncOperation : YieldInstruction { }

	public static class Resources
	{
		static Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type type)
		{
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? ""), name = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Files(dir, false))
				if (Path.GetFileNameWithoutExtension(f) == name) { Object o = Asset(f); if (type.IsInstanceOfType(o)) return o; }
			return null;
		}
		public static Object[] LoadAll(string path, Type type)
		{
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return new Object[0];
			return Files(dir, true).Select(Asset).Where(type.IsInstanceOfType).ToArray();
		}
		public static AsyncOperation UnloadUnusedAssets() => null;

		static IEnumerable<string> Files(string dir, bool deep) =>
			Directory.GetFiles(dir, "*", deep ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal);
		static Object Asset(string file)
		{
			if (cache.TryGetValue(file, out Object o) && !o.destroyed) return o;
			string ext = Path.GetExtension(file).ToLowerInvariant();
			if (ext == ".anim") o = new AnimationClip();
			else o = new Object();
			o.name = Path.GetFileNameWithoutExtension(file);
			return cache[file] = o;
		}
	}
}
