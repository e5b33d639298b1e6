/*
 * Drives the game from text commands. Start resets Engine and FB, registers a builder for each
 * scene name, starts GameServer, loads Menu0 and runs five frames. Main then prints the screen and
 * hands each console line to Do. Do copies the console output into a buffer while Run splits the
 * line into an event word and an argument and dispatches it. Most events act on an object found by
 * Lookup's slash path and then advance one frame. Any exception is printed as "error: ..." and the
 * loop goes on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

// Does the Unity player's part: registers the scene builders, loads the first scene, runs frames and delivers host events.
public static class Host
{
	/// <summary>
	/// Thrown for malformed commands and missing objects; Do catches it like any other exception
	/// and prints only its message.
	/// </summary>
	class HostError : Exception { public HostError(string m) : base(m) { } }

	// Writes to the console and keeps a copy of what one event printed.
	class Tee : TextWriter
	{
		/// <summary>
		/// a is the real console and supplies Encoding; b is the capture buffer. The base
		/// TextWriter routes its other write overloads through the two Write methods below.
		/// </summary>
		readonly TextWriter a, b;
		public Tee(TextWriter a, TextWriter b) { this.a = a; this.b = b; }
		public override Encoding Encoding => a.Encoding;
		public override void Write(char c) { a.Write(c); b.Write(c); }
		public override void Write(string s) { a.Write(s); b.Write(s); }
	}

	public static void Main()
	{
		Start();
		Do("screen");
		string line;
		while ((line = Console.ReadLine()) != null) Do(line);
	}

	public static void Start()
	{
		Engine.Reset();
		FB.Reset();
		// Both menu names share one builder, and so do both game names; every registration comes
		// before the first LoadLevel.
		foreach (string n in new[] { "Menu0", "Menu1" }) Engine.RegisterScene(n, Scenes.Menu);
		foreach (string n in new[] { "Game0", "Game1" }) Engine.RegisterScene(n, Scenes.Game);
		Engine.RegisterScene("Load", Scenes.Load);
		Engine.RegisterScene("Inventory", Scenes.Inventory);
		GameServer.Start();
		Application.LoadLevel("Menu0");
		Engine.RunFrames(5);
	}

	// Runs one host event and returns what it printed.
	public static string Do(string line)
	{
		// The real console is saved so finally can restore it even when Run throws. The catch runs
		// while the Tee is still installed, so the error line is also in the returned copy.
		TextWriter console = Console.Out;
		var copy = new StringWriter();
		Console.SetOut(new Tee(console, copy));
		try { Run(line.Trim()); }
		catch (Exception e) { Console.WriteLine("error: " + e.Message); }
		finally { Console.SetOut(console); }
		return copy.ToString();
	}

	static void Run(string line)
	{
		// Blank lines and lines starting with # do nothing, and no frame runs.
		if (line == "" || line.StartsWith("#")) return;
		int sp = line.IndexOf(' ');
		// For example, "slide UI Root/Bar 0.5" gives ev "slide" and arg "UI Root/Bar 0.5". Slide
		// then splits at the last space, so a path may contain spaces: the path is "UI Root/Bar"
		// and the value is 0.5.
		string ev = sp < 0 ? line : line.Substring(0, sp), arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
		switch (ev)
		{
			case "tap": Tap(arg); break;
			case "press": case "release": Find(arg).SendMessage("OnPress", ev == "press", SendMessageOptions.DontRequireReceiver); break;
			case "slide":
				int last = arg.LastIndexOf(' ');
				if (last < 0) throw new HostError("slide needs PATH VALUE");
				Get<UIProgressBar>(arg.Substring(0, last)).value = Number(arg.Substring(last + 1));
				break;
			case "toggle": UIToggle t = Get<UIToggle>(arg); t.value = !t.value; break;
			case "tilt": Input.acceleration = new Vector3(Number(arg), 0, 0); break;
			// Swipe, wait, show and screen return here, so they skip the extra frame below; swipe
			// and wait run their own frames.
			case "swipe": Swipe(arg); return;
			case "key":
				if (arg != "escape") throw new HostError("unknown key " + arg);
				Input.PressKey(KeyCode.Escape);
				break;
			case "hit": case "leave": Touch(arg, ev == "hit" ? "OnTriggerEnter" : "OnTriggerExit"); break;
			case "offscreen": Offscreen(Find(arg).GetComponentsInChildren<Renderer>(true)); break;
			case "wait": Engine.RunSeconds(Number(arg)); return;
			case "background": case "foreground": Pause(ev == "background"); break;
			case "load": Application.LoadLevel(arg); break;
			case "show": Show(Find(arg), arg); return;
			case "screen": PrintScreen(); return;
			default: throw new HostError("unknown event " + ev);
		}
		// One frame after the event lets its effects run before the next command.
		Engine.Frame();
	}

	static float Number(string s)
	{
		// The invariant culture makes "0.5" parse the same on every system locale.
		if (!float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float v)) throw new HostError("not a number: " + s);
		return v;
	}

	// The object at a path of names from a root object (inactive ones too; an active one first when names repeat), or null.
	public static GameObject Lookup(string path)
	{
		// Destroyed roots compare false in Unity and are filtered out.
		IEnumerable<Transform> level = Engine.Roots.Where(r => r).Select(r => r.transform);
		Transform t = null;
		foreach (string name in path.Split('/'))
		{
			// OrderBy is stable, so among equally active matches the first one in order wins.
			t = level.Where(c => c.name == name).OrderBy(c => c.gameObject.activeInHierarchy ? 0 : 1).FirstOrDefault();
			if (t == null) return null;
			level = t.Cast<Transform>();
		}
		return t.gameObject;
	}

	public static GameObject Find(string path) => Lookup(path) ?? throw new HostError("no object at " + path);

	static T Get<T>(string path) where T : Component => Find(path).GetComponent<T>() ?? throw new HostError("no " + typeof(T).Name + " at " + path);

	public static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

	static void Tap(string path)
	{
		GameObject go = Find(path);
		BoxCollider col = go.GetComponent<BoxCollider>();
		// A missing collider does not block the tap; only an inactive object or a disabled
		// collider does.
		if (!go.activeInHierarchy) Console.WriteLine("refused: " + path + " is inactive");
		else if (col != null && !col.enabled) Console.WriteLine("refused: " + path + " has its collider off");
		else
		{
			// A tap is a click on the screen too: the mouse is down for this frame and up on the next.
			Input.SetMouseButton(0, true);
			go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
			Engine.Frame();
			Input.SetMouseButton(0, false);
		}
	}

	// The renderers are in the camera's view for a frame, then out of it until their objects are activated again.
	static void Offscreen(Renderer[] renderers)
	{
		foreach (Renderer r in renderers) r.isVisible = true;
		Engine.Frame();
		foreach (Renderer r in renderers) r.isVisible = false;
	}

	static void Swipe(string dir)
	{
		if (dir != "left" && dir != "right") throw new HostError("swipe left or right");
		// The drag starts at the screen centre and moves 60 pixels on each of five frames, 300
		// pixels in all, before the release frame.
		Vector3 p = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		Input.mousePosition = p;
		Input.SetMouseButton(0, true);
		for (int i = 0; i < 5; i++)
		{
			Engine.Frame();
			p.x += dir == "left" ? -60 : 60;
			Input.mousePosition = p;
		}
		Input.SetMouseButton(0, false);
		Engine.Frame();
	}

	// PATH [WITH]: the target and the player's collider (the player root's, or the one at WITH) tell each other.
	static void Touch(string arg, string message)
	{
		GameObject target = Lookup(arg), with = null;
		// When the whole argument is not a path, each space is tried as the split between TARGET
		// and WITH. For "Road/Coin Player/Bike", if "Player/Bike" resolves, target becomes
		// Lookup("Road/Coin").
		for (int i = arg.IndexOf(' '); target == null && i > 0; i = arg.IndexOf(' ', i + 1))
			if ((with = Lookup(arg.Substring(i + 1))) != null) target = Lookup(arg.Substring(0, i));
		if (target == null) throw new HostError("no object at " + arg);
		if (with == null) with = GameObject.FindGameObjectWithTag("Player") ?? throw new HostError("no player");
		Collider theirs = target.GetComponent<Collider>() ?? throw new HostError("no collider at " + arg);
		Collider mine = with.GetComponent<Collider>() ?? throw new HostError("no collider on " + with.name);
		// Each side receives the other's collider, like a trigger reported to both objects.
		target.SendMessage(message, mine, SendMessageOptions.DontRequireReceiver);
		with.SendMessage(message, theirs, SendMessageOptions.DontRequireReceiver);
	}

	static void Pause(bool paused)
	{
		// Each object is listed once because SendMessage already reaches every script on it; a
		// duplicate would deliver the pause twice.
		var scripted = new List<GameObject>();
		foreach (GameObject root in Engine.Roots)
			foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>())
				if (!scripted.Contains(mb.gameObject)) scripted.Add(mb.gameObject);
		foreach (GameObject go in scripted) go.SendMessage("OnApplicationPause", paused, SendMessageOptions.DontRequireReceiver);
	}

	static void Show(GameObject go, string path)
	{
		UILabel label = go.GetComponent<UILabel>();
		UIProgressBar bar = go.GetComponent<UIProgressBar>();
		if (label == null && bar == null) label = go.GetComponentInChildren<UILabel>(true);
		// Newlines are escaped so each object prints on one line.
		string what = label != null ? "text=" + label.text.Replace("\n", "\\n") : bar != null ? "value=" + bar.value.ToString(CultureInfo.InvariantCulture) : "";
		Console.WriteLine((path + " active=" + go.activeInHierarchy + " " + what).TrimEnd());
	}

	// Every active label that is not faded out (its own or a panel's alpha at 0).
	static void PrintScreen()
	{
		foreach (GameObject root in Engine.Roots)
			foreach (UILabel l in root.GetComponentsInChildren<UILabel>())
				if (Visible(l)) Show(l.gameObject, PathOf(l.transform));
	}

	static bool Visible(UILabel l)
	{
		if (l.alpha <= 0) return false;
		for (Transform t = l.transform; t != null; t = t.parent)
		{
			UIPanel p = t.GetComponent<UIPanel>();
			if (p != null && p.alpha <= 0) return false;
		}
		return true;
	}
}
