/*
 * The camera texture is drawn on the widget's own mesh, with four buttons in front of it that
 * cannot be clicked and serve as bars. update_presentation sizes the bars from visible_fraction,
 * and CreateTexture2D crops the same centred fraction from the camera's pixels. _camera is created
 * in onAwakeWidget, so every other method needs onAwake to have run first.
 */
using UnityEngine;

// The device camera's picture; bars cover what lies outside the visible area (its width and height, 0 for all),
// and a snapshot of the picture, or of its visible area only, can be taken as a texture
public class syvelinGui3dWebCameraImageController : syvelinGui3dWidgetController, syvelinIGui3dWebCameraImageController
{
	private WebCamTexture						_camera;
	private syvelinIGui3dButtonController[]		_bars = new syvelinIGui3dButtonController[4];
	/// <summary>
	/// In item units; a zero on either axis means that axis is fully visible.
	/// </summary>
	private Vector2								_visibleArea = Vector2.zero;

	public Color colorBars
	{
		// Reads the colour of the top bar only, while the setter paints all four bars.
		get { return _bars[0].item.mesh.color; }
		set { foreach (syvelinIGui3dButtonController oBar in _bars) { oBar.item.mesh.color = value; } }
	}
	public Vector2 visibleArea { get { return _visibleArea; } set { _visibleArea = value; } }

	public void Resize(int width, int height, int fps)
	{
		// The camera's play state is saved before it is stopped, so the new texture starts playing
		// only if the old one was playing. The mesh gets the new texture because the old one is
		// dropped.
		bool bPlaying = _camera.isPlaying;
		_camera.Stop();
		_camera = new WebCamTexture(width, height, fps);
		_baseItem.mesh.textureWebCam = _camera;
		if (bPlaying) { _camera.Play(); }
	}
	public void Play()
	{
		_baseItem.mesh.textureWebCam = _camera;
		_camera.Play();
	}
	public void Stop()
	{
		_camera.Stop();
	}
	public Texture2D CreateTexture2D(bool bVisibleAreaOnly)
	{
		Vector2 f = bVisibleAreaOnly ? visible_fraction() : Vector2.one;
		// For example, a width of 320 with f.x 0.5 gives w 160 and x0 80, a centred band.
		// Mathf.Max keeps each side at one pixel or more.
		int w = Mathf.Max(1, (int)(_camera.width * f.x));
		int h = Mathf.Max(1, (int)(_camera.height * f.y));
		int x0 = (_camera.width - w) / 2;
		int y0 = (_camera.height - h) / 2;
		Color32[] src = _camera.GetPixels32();
		Color32[] dst = new Color32[w * h];
		// Each row copies w pixels, starting x0 pixels in, from the rows y0 to y0+h-1 of the full
		// picture.
		for (int y = 0; y < h; y++) { System.Array.Copy(src, (y0 + y) * _camera.width + x0, dst, y * w, w); }
		Texture2D oTexture = new Texture2D(w, h);
		oTexture.SetPixels32(dst);
		oTexture.Apply();
		return oTexture;
	}
	public void Update()
	{
		update_presentation();
	}

	protected override void onAwakeWidget(GameObject oObj)
	{
		// Asks for 320x240 by default; Resize replaces the texture with one at other settings.
		_camera = new WebCamTexture(320, 240);
		_baseItem.mesh.color = Color.white;
		_baseItem.mesh.textureWebCam = _camera;
		for (int i = 0; i < _bars.Length; i++)
		{
			_bars[i] = create_button("_bar" + i);
			_bars[i].item.isInteractive = false;
		}
	}

	protected override void update_presentation()
	{
		base.update_presentation();
		Vector3 size = _baseItem.size;
		Vector2 f = visible_fraction();
		// This is the bar thickness on each side. For example, an item 10 wide with a visible
		// width of 6 gives f.x 0.6 and bx = 10*0.4*0.5 = 2.
		float bx = size.x * (1f - f.x) * 0.5f;
		float by = size.y * (1f - f.y) * 0.5f;
		// top, bottom, left, right
		_bars[0].item.size = _bars[1].item.size = new Vector3(size.x, by, 0f);
		_bars[0].item.transform.localPosition = new Vector3(0f, 0f, -0.02f);
		_bars[1].item.transform.localPosition = new Vector3(0f, by - size.y, -0.02f);
		// The side bars fill only the height between the top and bottom bars, so the bars do not
		// overlap.
		_bars[2].item.size = _bars[3].item.size = new Vector3(bx, size.y - 2f * by, 0f);
		_bars[2].item.transform.localPosition = new Vector3(0f, -by, -0.02f);
		_bars[3].item.transform.localPosition = new Vector3(size.x - bx, -by, -0.02f);
	}

	// the visible part of the picture, as fractions of its width and height
	Vector2 visible_fraction()
	{
		Vector3 size = _baseItem.size;
		// A visible width larger than the item is clamped to 1: 12 on an item 10 wide shows
		// everything, the same as 0.
		return new Vector2((_visibleArea.x > 0f && size.x > 0f) ? Mathf.Clamp01(_visibleArea.x / size.x) : 1f,
						   (_visibleArea.y > 0f && size.y > 0f) ? Mathf.Clamp01(_visibleArea.y / size.y) : 1f);
	}
}
