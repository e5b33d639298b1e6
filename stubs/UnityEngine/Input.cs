// Stands in for Unity's Input: holds what the host set (tilt, mouse, keys pressed this frame); no touches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319, Mouse0 = 323, Mouse1, Mouse2
	}
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch { public int fingerId; public Vector2 position, deltaPosition; public TouchPhase phase; }

	public static class Input
	{
		static bool[] held = new bool[3], prev = new bool[3], down = new bool[3], up = new bool[3];
		static HashSet<KeyCode> pending = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
		public static Vector3 acceleration { get; set; }
		public static Vector3 mousePosition { get; set; }
		public static int touchCount => 0;
		public static Touch[] touches => new Touch[0];
		public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
		public static bool GetMouseButton(int button) => held[button];
		public static bool GetMouseButtonDown(int button) => down[button];
		public static bool GetMouseButtonUp(int button) => up[button];
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
		public static bool GetKey(KeyCode key) => keys.Contains(key);
		public static bool GetKeyUp(KeyCode key) => false;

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
