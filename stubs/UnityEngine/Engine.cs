// Stands in for the Unity player loop: scenes, frames, life cycle, messages, invokes, coroutines and destroys (host side).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class InvokeEntry { public MonoBehaviour owner; public string name; public double due; public float rate; }

		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Collider> colliders = new List<Collider>();
		internal static List<Camera> cameras = new List<Camera>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<InvokeEntry> invokes = new List<InvokeEntry>();
		internal static int loading;
		static List<(Object obj, double due)> destroys = new List<(Object, double)>();
		static List<Action> nextFrame = new List<Action>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
		static bool inFrame;
		static string pendingLoad;
		static double fixedAccum;
		const double Step = 0.02, Eps = 1e-7;

		public static List<GameObject> Roots => new List<GameObject>(roots);
		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static void NextFrame(Action a) => nextFrame.Add(a);
		public static GameObject Prefab(string name) => new GameObject(name, null, true);
		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }
		public static void RunSeconds(float realSeconds) => RunFrames((int)Math.Round(realSeconds / Step));

		public static void Frame()
		{
			inFrame = true;
			try
			{
				Time.Advance(Step);
				Input.NewFrame();
				var acts = nextFrame.ToArray(); nextFrame.Clear();
				foreach (Action a in acts) { try { a(); } catch (Exception e) { LogError(e, a.Method.DeclaringType?.Name + "." + a.Method.Name); } }
				for (bool any = true; any;)
				{
					any = false;
					foreach (MonoBehaviour mb in behaviours.ToArray())
						if (mb.isOn && !mb.started && !mb.destroyed) { mb.started = true; any = true; Call(mb, "Start"); }
				}
				fixedAccum += Time.dtD;
				while (fixedAccum >= Step - Eps)
				{
					fixedAccum -= Step;
					float dt = Time.deltaTime; Time.deltaTime = Time.fixedDeltaTime;
					Phase("FixedUpdate");
					Time.deltaTime = dt;
				}
				foreach (InvokeEntry e in invokes.ToArray())
				{
					if (e.due > Time.timeD + Eps || !invokes.Contains(e)) continue;
					if (e.rate >= 0) e.due += Math.Max(e.rate, Eps); else invokes.Remove(e);
					Call(e.owner, e.name);
				}
				foreach (Coroutine c in coroutines.ToArray()) if (!c.done && Ready(c)) StepCoroutine(c);
				Phase("Update");
				Phase("LateUpdate");
				for (bool any = true; any;)
				{
					any = false;
					foreach (var d in destroys.ToArray())
						if (d.due <= Time.timeD + Eps) { destroys.Remove(d); DestroyNow(d.obj); any = true; }
				}
			}
			finally { inFrame = false; }
			if (pendingLoad != null) { string s = pendingLoad; pendingLoad = null; DoLoad(s); }
		}

		public static void Reset()
		{
			foreach (GameObject g in roots.ToArray()) foreach (GameObject t in Tree(g, true)) { t.destroyed = true; foreach (Component c in t.components) c.destroyed = true; }
			foreach (MonoBehaviour mb in behaviours) mb.destroyed = true;
			roots.Clear(); behaviours.Clear(); colliders.Clear(); cameras.Clear(); coroutines.Clear(); invokes.Clear();
			destroys.Clear(); nextFrame.Clear(); pendingLoad = null; loading = 0; fixedAccum = 0;
			Time.Reset(); Input.Reset(); PlayerPrefs.DeleteAll(); Random.InitState(12345);
			Application.Reset(); Physics.gravity = new Vector3(0, -9.81f, 0);
		}

		internal static void LoadLevel(string name)
		{
			if (name == null || !scenes.ContainsKey(name)) { Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings."); return; }
			if (inFrame) pendingLoad = name; else DoLoad(name);
		}
		static void DoLoad(string name)
		{
			foreach (GameObject g in roots.ToArray()) if (!g.keep) DestroyNow(g);
			loading++;
			try { scenes[name](); }
			catch (Exception e) { LogError(e, "scene " + name); }
			finally { loading--; }
			Application.loadedLevelName = name;
			foreach (GameObject g in roots.ToArray()) RefreshTree(g);
		}

		internal static IEnumerable<GameObject> Tree(GameObject g, bool includeInactive)
		{
			var list = new List<GameObject>();
			void Walk(GameObject o) { if (!includeInactive && !o.activeInHierarchy) return; list.Add(o); foreach (Transform c in o.transform.children) Walk(c.gameObject); }
			Walk(g);
			return list;
		}
		internal static IEnumerable<GameObject> ActiveObjects() { foreach (GameObject r in roots.ToArray()) foreach (GameObject g in Tree(r, false)) yield return g; }

		internal static void Register(Component c)
		{
			if (c is MonoBehaviour mb) behaviours.Add(mb);
			else if (c is Collider col) colliders.Add(col);
			else if (c is Camera cam) cameras.Add(cam);
		}
		static void Unregister(Component c)
		{
			if (c is MonoBehaviour mb) { behaviours.Remove(mb); StopAll(mb); }
			else if (c is Collider col) colliders.Remove(col);
			else if (c is Camera cam) cameras.Remove(cam);
		}

		internal static void ActivationChanged(GameObject g)
		{
			if (g.activeInHierarchy) foreach (GameObject o in Tree(g, false)) foreach (Component c in o.components) if (c is Renderer r) r.forced = null;
			RefreshTree(g);
		}
		internal static void RefreshTree(GameObject g)
		{
			if (loading > 0) return;
			foreach (GameObject o in Tree(g, true)) foreach (Component c in o.components.ToArray()) Refresh(c);
		}
		internal static void Refresh(Component c)
		{
			if (!(c is MonoBehaviour mb) || mb.destroyed || loading > 0) return;
			GameObject g = mb.go;
			if (g.activeInHierarchy && !g.asset && !mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
			bool want = !mb.destroyed && g.activeInHierarchy && !g.asset && mb.enabled;
			if (want && !mb.isOn) { mb.isOn = true; Call(mb, "OnEnable"); }
			else if (!want && mb.isOn) { mb.isOn = false; if (!g.activeInHierarchy) StopAll(mb); Call(mb, "OnDisable"); }
		}

		internal static void ScheduleDestroy(Object o, double t) => destroys.Add((o, Time.timeD + t));
		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				var tree = Tree(g, true).ToList();
				foreach (GameObject x in tree) foreach (Component c in x.components.ToArray())
						if (c is MonoBehaviour mb && mb.isOn) { mb.isOn = false; StopAll(mb); Call(mb, "OnDisable"); }
				foreach (GameObject x in tree) foreach (Component c in x.components.ToArray())
						if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
				foreach (GameObject x in tree) { x.destroyed = true; foreach (Component c in x.components) { c.destroyed = true; Unregister(c); } }
				if (g.transform.parentT is null) roots.Remove(g); else g.transform.parentT.children.Remove(g.transform);
			}
			else if (o is Transform t) Debug.LogError("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
			else if (o is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					if (mb.isOn) { mb.isOn = false; Call(mb, "OnDisable"); }
					if (mb.awoken) Call(mb, "OnDestroy");
				}
				c.destroyed = true;
				c.go.components.Remove(c);
				Unregister(c);
			}
			else o.destroyed = true;
		}

		// Methods by name on a script's class and its bases, public or not.
		static MethodInfo[] Methods(Type t, string name)
		{
			if (methodCache.TryGetValue((t, name), out var ms)) return ms;
			var list = new List<MethodInfo>();
			for (Type b = t; b != null && b != typeof(MonoBehaviour); b = b.BaseType)
				foreach (MethodInfo m in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
			return methodCache[(t, name)] = list.ToArray();
		}
		internal static MethodInfo FindMessage(Type t, string name, object value)
		{
			var ms = Methods(t, name);
			if (value != null) foreach (var m in ms) { var p = m.GetParameters(); if (p.Length == 1 && p[0].ParameterType.IsInstanceOfType(value)) return m; }
			foreach (var m in ms) if (m.GetParameters().Length == 0) return m;
			if (value == null) foreach (var m in ms) if (!m.GetParameters()[0].ParameterType.IsValueType) return m;
			return null;
		}
		static object Invoke(MonoBehaviour mb, MethodInfo m, object value)
		{
			try
			{
				object r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value });
				if (r is IEnumerator e) StartCoroutine(mb, e);
				return r;
			}
			catch (TargetInvocationException e) { LogError(e.InnerException, mb.GetType().Name + "." + m.Name); }
			return null;
		}
		static void Call(MonoBehaviour mb, string name) { var m = FindMessage(mb.GetType(), name, null); if (m != null && m.GetParameters().Length == 0) Invoke(mb, m, null); }
		static void Phase(string name)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.isOn && mb.started && !mb.destroyed && Methods(mb.GetType(), name).Length > 0) Call(mb, name);
		}
		internal static bool Send(GameObject g, string name, object value)
		{
			if (g.destroyed || !g.activeInHierarchy) return false;
			bool got = false;
			foreach (Component c in g.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				var m = FindMessage(mb.GetType(), name, value);
				if (m == null) continue;
				got = true;
				Invoke(mb, m, value);
			}
			return got;
		}
		static void LogError(Exception e, string where) => Debug.LogError(e.Message + " (" + e.GetType().Name + ") in " + where);

		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
		{
			if (FindMessage(mb.GetType(), name, null) == null) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called."); return; }
			invokes.Add(new InvokeEntry { owner = mb, name = name, due = Time.timeD + time, rate = rate });
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!mb.go.activeInHierarchy || mb.destroyed) { Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!"); return null; }
			var c = new Coroutine { routine = routine, owner = mb };
			coroutines.Add(c);
			StepCoroutine(c);
			return c;
		}
		static void StepCoroutine(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e)
			{
				string n = c.routine.GetType().Name; int i = n.IndexOf('>');
				LogError(e, c.owner.GetType().Name + "." + (n.StartsWith("<") && i > 0 ? n.Substring(1, i - 1) : n));
				more = false;
			}
			if (c.done) return;
			if (!more) { Stop(c); return; }
			object y = c.routine.Current;
			c.resumeFrame = Time.frameCount + 1;
			if (y is WaitForSeconds w) c.resumeTime = Time.timeD + w.seconds;
			if (y is IEnumerator e2) y = StartCoroutine(c.owner, e2);
			c.wait = y;
		}
		static bool Ready(Coroutine c)
		{
			if (Time.frameCount < c.resumeFrame) return false;
			switch (c.wait)
			{
				case WaitForSeconds _: return Time.timeD >= c.resumeTime - Eps;
				case Coroutine sub: return sub.done;
				case WWW www: return www.isDone;
				default: return true;
			}
		}
		internal static void Stop(Coroutine c) { c.done = true; coroutines.Remove(c); }
		internal static void StopAll(MonoBehaviour mb)
		{
			foreach (Coroutine c in coroutines.FindAll(x => x.owner == (object)mb)) Stop(c);
			invokes.RemoveAll(i => i.owner == (object)mb);
		}
	}
}
