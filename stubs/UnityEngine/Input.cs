// Stand-in for Unity 4's Input, Time and Screen: the host sets mouse and keys; time advances 1/60 s a frame, no wall clock.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public static class Input
	{
		internal static Vector3 s_mouse;
		internal static bool s_held, s_heldNext, s_down, s_up;
		internal static HashSet<KeyCode> s_keysNext = new HashSet<KeyCode>(), s_keys = new HashSet<KeyCode>(), s_keysUp = new HashSet<KeyCode>();

		public static Vector3 mousePosition => s_mouse;
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool GetMouseButtonDown(int _button) => _button == 0 && s_down;
		public static bool GetMouseButton(int _button) => _button == 0 && s_held;
		public static bool GetMouseButtonUp(int _button) => _button == 0 && s_up;
		public static bool GetKeyDown(KeyCode _key) => s_keys.Contains(_key);
		public static bool GetKey(KeyCode _key) => s_keys.Contains(_key);
		public static bool GetKeyUp(KeyCode _key) => s_keysUp.Contains(_key);

		internal static void nextFrame()
		{
			s_down = s_heldNext && !s_held;
			s_up = !s_heldNext && s_held;
			s_held = s_heldNext;
			s_keysUp = s_keys;
			s_keys = s_keysNext;
			s_keysNext = new HashSet<KeyCode>();
		}

		internal static void reset()
		{
			s_mouse = Vector3.zero;
			s_held = s_heldNext = s_down = s_up = false;
			s_keysNext.Clear();
			s_keys.Clear();
			s_keysUp.Clear();
			multiTouchEnabled = true;
		}
	}

	public static class Time
	{
		internal const double FRAME = 1.0 / 60.0;
		internal static double s_time, s_real, s_levelStart;
		internal static int s_frame;

		public static float time => (float)s_time;
		public static float deltaTime { get; internal set; } = (float)FRAME;
		public static float timeScale { get; set; } = 1f;
		/// <summary>
		/// This advances a fixed 1/60 s for each Frame call instead of following the wall clock as
		/// Unity does.
		/// </summary>
		public static float realtimeSinceStartup => (float)s_real;
		public static float unscaledTime => (float)s_real;
		public static float unscaledDeltaTime => (float)FRAME;
		public static int frameCount => s_frame;
		public static float timeSinceLevelLoad => (float)(s_time - s_levelStart);

		internal static void reset()
		{
			s_time = s_real = s_levelStart = 0;
			s_frame = 0;
			timeScale = 1f;
			deltaTime = (float)FRAME;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1, SystemSetting = -2;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 480 by 800 here, unlike Unity, whose Screen reports the real display size.
		/// </summary>
		public static int width => 480;
		public static int height => 800;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}
}
