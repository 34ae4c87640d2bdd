/*
 * Device camera widget: bar colour and visible area, resizing, play and stop, and snapshots taken
 * as a Texture2D.
 */
using UnityEngine;

public interface syvelinIGui3dWebCameraImageController : syvelinIGui3dBaseController
{
	Color colorBars { get; set; }
	Vector2 visibleArea { get; set; }

	void Resize(int width, int height, int fps);
	void Play();
	void Stop();
	Texture2D CreateTexture2D(bool bVisibleAreaOnly);
	void Update();
}
