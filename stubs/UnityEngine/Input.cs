// Stands in for Unity's Input: holds what the host set (tilt, mouse, keys pressed this frame); no touches.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only Escape is defined here, whereas Unity's KeyCode has a value for every key, mouse button
	/// and joystick button.
	/// </summary>
	public enum KeyCode
	{
		Escape = 27
	}

	public static class Input
	{
		static bool[] held = new bool[3], prev = new bool[3], down = new bool[3], up = new bool[3];
		static HashSet<KeyCode> pending = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
		public static Vector3 acceleration { get; set; }
		public static Vector3 mousePosition { get; set; }
		public static bool GetMouseButtonDown(int button) => down[button];
		public static bool GetMouseButtonUp(int button) => up[button];
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

		public static void SetMouseButton(int button, bool isDown) => held[button] = isDown;
		public static void PressKey(KeyCode k) => pending.Add(k);
		internal static void NewFrame()
		{
			for (int i = 0; i < 3; i++) { down[i] = held[i] && !prev[i]; up[i] = !held[i] && prev[i]; prev[i] = held[i]; }
			keys = pending; pending = new HashSet<KeyCode>();
		}
		internal static void Reset()
		{
			for (int i = 0; i < 3; i++) held[i] = prev[i] = down[i] = up[i] = false;
			pending.Clear(); keys.Clear(); acceleration = Vector3.zero; mousePosition = Vector3.zero;
		}
	}
}
