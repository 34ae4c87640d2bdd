// Stand-in for Unity's engine: Input and TouchScreenKeyboard, the device that the Player feeds from its commands.
namespace UnityEngine
{
	public enum TouchPhase { Stationary }
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27 }
	public enum TouchScreenKeyboardType { Default, URL }

	public struct Touch
	{
		public Vector2 position { get; set; }
	}

	// One pointer: the mouse (button 0), also reported as touch 0 while it is down and on the frame it goes up.
	public static class Input
	{
		internal static bool s_down, s_wasDown;
		static Vector3 s_position;
		public static Vector3 mousePosition { get { return s_position; } }

		public static bool GetMouseButton(int button) { return button == 0 && s_down; }

		public static int touchCount { get { return s_down || s_wasDown ? 1 : 0; } }
		public static Touch GetTouch(int index) { return new Touch { position = s_position }; }

		// The state of the frame to come: pointer at p, down or not.
		internal static void Next(Vector3 p, bool down)
		{
			s_wasDown = s_down;
			s_position = p; s_down = down;
		}
		internal static void Reset() { s_down = s_wasDown = false; s_position = Vector3.zero; }
	}

	// The on-screen keyboard: the one opened last gets the text the player types.
	public class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard s_open;
		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; internal set; }
		public bool wasCanceled { get; internal set; }
		public static bool visible { get { return s_open != null && s_open.active; } }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert)
		{
			if (s_open != null) s_open.active = false;
			return s_open = new TouchScreenKeyboard { text = text ?? "", active = true };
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
