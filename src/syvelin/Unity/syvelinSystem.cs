using UnityEngine;

namespace syvelin.Unity
{
	// The device: screen size and type; onScreenChangedCallback when the screen size changes
	public class syvelinSystem
	{
		public delegate void PtrOnScreenChanged();

		public static event PtrOnScreenChanged onScreenChangedCallback;

		static int _w, _h;

		public static float width { get { return Screen.width; } }
		public static float height { get { return Screen.height; } }
		public static DeviceType type { get { return SystemInfo.deviceType; } }

		// Once a frame (from the selection manager): raises the callback on a new size, the first frame too
		internal static void CheckScreen()
		{
			if (Screen.width == _w && Screen.height == _h) return;
			_w = Screen.width;
			_h = Screen.height;
			if (onScreenChangedCallback != null) onScreenChangedCallback();
		}
	}
}
