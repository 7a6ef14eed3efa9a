// Stand-in for the Unity engine (not Unity's code): Input (fed by the host), Time, Screen,
// Application, Debug, Resources.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only a handful of keys, numbered from 0 in this order, unlike Unity's KeyCode, which has
	/// many more keys with other values.
	/// </summary>
	public enum KeyCode
	{
		None, Return, Escape, Space,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow
	}

	/// <summary>
	/// Lacks Unity's Ended and Canceled phases: an ended touch just vanishes from touches.
	/// </summary>
	public enum TouchPhase { Began, Moved, Stationary }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), last = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static readonly bool[] button = new bool[3], lastButton = new bool[3], buttonDown = new bool[3], buttonUp = new bool[3];
		static bool touching, touchBegins;
		static Vector2 touchAt, touchLast;
		static Touch[] current = new Touch[0];

		public static Vector3 mousePosition { get; private set; }
		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetMouseButton(int b) => b >= 0 && b < 3 && button[b];
		public static bool GetMouseButtonDown(int b) => b >= 0 && b < 3 && buttonDown[b];
		public static bool GetMouseButtonUp(int b) => b >= 0 && b < 3 && buttonUp[b];
		public static int touchCount => current.Length;
		public static Touch[] touches => (Touch[])current.Clone();
		public static Touch GetTouch(int index) => current[index];

		// Host side.
		public static void SetKey(KeyCode k, bool isHeld)
		{
			if (isHeld) held.Add(k); else held.Remove(k);
		}
		public static void SetMousePosition(Vector3 pixels) => mousePosition = pixels;
		/// <summary>Begins the one touch (phase Began on the next frame) or moves it.</summary>
		public static void SetTouch(Vector2 pixels)
		{
			if (!touching) touching = touchBegins = true;
			touchAt = pixels;
		}
		/// <summary>The touch is gone from the next frame on.</summary>
		public static void EndTouch() => touching = false;
		internal static void SetButton(int b, bool isHeld) => button[b] = isHeld;

		/// <summary>Edges against the previous frame.</summary>
		internal static void Begin()
		{
			down.Clear();
			foreach (var k in held) if (!last.Contains(k)) down.Add(k);
			last.Clear(); last.UnionWith(held);
			for (int i = 0; i < 3; i++)
			{
				buttonDown[i] = button[i] && !lastButton[i];
				buttonUp[i] = !button[i] && lastButton[i];
				lastButton[i] = button[i];
			}
			if (touching)
			{
				var phase = touchBegins ? TouchPhase.Began : touchAt != touchLast ? TouchPhase.Moved : TouchPhase.Stationary;
				current = new[] { new Touch { position = touchAt, phase = phase } };
				touchBegins = false;
				touchLast = touchAt;
			}
			else current = new Touch[0];
		}

		internal static void Reset()
		{
			held.Clear(); last.Clear(); down.Clear();
			Array.Clear(button); Array.Clear(lastButton); Array.Clear(buttonDown); Array.Clear(buttonUp);
			touching = touchBegins = false;
			current = new Touch[0];
			mousePosition = Vector3.zero;
		}
	}

	public static class Time
	{
		static float scaled;
		internal static bool inFixed;

		/// <summary>Scaled frame time; 0.02 during a fixed step.</summary>
		public static float deltaTime => inFixed ? fixedDeltaTime : scaled;
		/// <summary>
		/// Fixed at 0.02 and read-only here, whereas Unity lets it be set.
		/// </summary>
		public static float fixedDeltaTime => 0.02f;
		public static float time { get; private set; }
		public static float timeScale { get; set; } = 1;

		internal static void Begin(float dt)
		{
			scaled = dt * timeScale;
			time += scaled;
		}

		internal static void Reset()
		{
			scaled = time = 0;
			timeScale = 1;
			inFixed = false;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Settable, starting at 1920 by 1080; in Unity these are read-only.
		/// </summary>
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
	}

	public static class Application
	{
		public static bool isMobilePlatform { get; set; }
		public static bool isEditor { get; set; }
		/// <summary>
		/// Prints the address instead of opening it as Unity does.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine(message);
	}

	public static class Resources
	{
		/// <summary>No resources are shipped: nothing is found.</summary>
		public static Object Load(string path, Type systemTypeInstance) => null;
	}
}
