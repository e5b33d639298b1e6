// Stands in for Unity's Application, Debug and Resources: scene loads, printed links and logs, placeholder assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; } = -1;
		public static bool isLoadingLevel { get; internal set; }
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static bool isEditor => false;
		public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static void LoadLevel(string name) => Engine.LoadLevel(name);
		public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL: " + url);
		public static void Quit() => Console.Out.WriteLine("Quit");
		internal static void Reset() { loadedLevelName = ""; loadedLevel = -1; isLoadingLevel = false; platform = RuntimePlatform.LinuxPlayer; }
	}

	public static class Debug
	{
		static string Text(object m) => m == null ? "Null" : m.ToString();
		public static void Log(object message) => Console.Out.WriteLine(Text(message));
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + Text(message));
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => Console.Out.WriteLine("Error: " + Text(message));
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogException(Exception exception) => LogError(exception.GetType().Name + ": " + exception.Message);
		public static void LogException(Exception exception, Object context) => LogException(exception);
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone => true;
		public float progress => 1f;
	}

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
		public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
		public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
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
			else if (ext == ".png" || ext == ".jpg") { var t = new Texture2D(2, 2); t.LoadImage(File.ReadAllBytes(file)); o = t; }
			else o = new Object();
			o.name = Path.GetFileNameWithoutExtension(file);
			return cache[file] = o;
		}
	}
}
