// Stand-in for Unity's engine: Input and TouchScreenKeyboard, the device that the Player feeds from its commands.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Mouse0 = 323 }
	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	public partial struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	// One pointer: the mouse (button 0), also reported as touch 0 while it is down and on the frame it goes up.
	public static partial class Input
	{
		internal static bool s_down, s_wasDown;
		static Vector3 s_position, s_lastPosition;
		internal static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get { return s_position; } internal set { s_position = value; } }
		public static string inputString { get; internal set; } = "";
		public static bool multiTouchEnabled { get; set; }

		public static bool GetMouseButton(int button) { return button == 0 && s_down; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_down && !s_wasDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !s_down && s_wasDown; }
		public static bool GetKey(KeyCode key) { return s_keys.Contains(key) || (key == KeyCode.Mouse0 && s_down); }
		public static bool GetKeyDown(KeyCode key) { return s_keys.Contains(key) || (key == KeyCode.Mouse0 && GetMouseButtonDown(0)); }
		public static bool GetKeyUp(KeyCode key) { return key == KeyCode.Mouse0 && GetMouseButtonUp(0); }
		public static bool anyKey { get { return s_down || s_keys.Count > 0; } }
		public static bool anyKeyDown { get { return GetMouseButtonDown(0) || s_keys.Count > 0; } }

		public static int touchCount { get { return s_down || s_wasDown ? 1 : 0; } }
		public static Touch GetTouch(int index)
		{
			TouchPhase phase = !s_down ? TouchPhase.Ended : !s_wasDown ? TouchPhase.Began : s_position != s_lastPosition ? TouchPhase.Moved : TouchPhase.Stationary;
			return new Touch { position = s_position, deltaPosition = s_position - s_lastPosition, deltaTime = Time.deltaTime, tapCount = 1, phase = phase };
		}
		public static Touch[] touches { get { return touchCount > 0 ? new[] { GetTouch(0) } : new Touch[0]; } }

		// The state of the frame to come: pointer at p, down or not; keys and typed text of this frame.
		internal static void Next(Vector3 p, bool down)
		{
			s_lastPosition = s_position; s_wasDown = s_down;
			s_position = p; s_down = down;
		}
		internal static void ClearFrame() { s_keys.Clear(); inputString = ""; }
		internal static void Reset() { s_down = s_wasDown = false; s_position = s_lastPosition = Vector3.zero; ClearFrame(); }
	}

	// The on-screen keyboard: the one opened last gets the text the player types.
	public partial class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard s_open;
		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; internal set; }
		public bool wasCanceled { get; internal set; }
		public TouchScreenKeyboardType type { get; private set; }
		public static bool isSupported { get { return true; } }
		public static bool hideInput { get; set; }
		public static bool visible { get { return s_open != null && s_open.active; } }
		public static Rect area { get { return new Rect(); } }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
		{
			if (s_open != null) s_open.active = false;
			return s_open = new TouchScreenKeyboard { text = text ?? "", type = keyboardType, active = true };
		}

		internal static void Type(string s) { if (visible) s_open.text += s; }
		internal static void Key(KeyCode k)
		{
			if (!visible) return;
			if (k == KeyCode.Backspace) { if (s_open.text.Length > 0) s_open.text = s_open.text.Substring(0, s_open.text.Length - 1); return; }
			s_open.done = true;
			s_open.wasCanceled = k == KeyCode.Escape;
			s_open.active = false;
		}
	}
}
