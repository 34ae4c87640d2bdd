using UnityEngine;

namespace syvelin.Unity
{
	// The device: screen size and type; onScreenChangedCallback when the screen size changes
	public class syvelinSystem
	{
		public delegate void PtrOnScreenChanged();

		public static event PtrOnScreenChanged onScreenChangedCallback;

		public static float width { get { return Screen.width; } }
		public static float height { get { return Screen.height; } }
		public static DeviceType type { get { return SystemInfo.deviceType; } }

		// Once a frame (from the selection manager, which keeps the last size): raises the callback on a new
		// size, the first frame too
		internal static void CheckScreen(ref int w, ref int h)
		{
			if (Screen.width == w && Screen.height == h) return;
			w = Screen.width;
			h = Screen.height;
			if (onScreenChangedCallback != null) onScreenChangedCallback();
		}
	}
}
