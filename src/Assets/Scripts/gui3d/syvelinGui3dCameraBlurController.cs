using UnityEngine;

public class syvelinGui3dCameraBlurController : syvelinIGui3dCameraBlurController
{
	Camera			_camera;
	RenderTexture	_texture;

	public RenderTexture texture { get { return _texture; } }

	public void onAwake(Camera oCamera)
	{
		_camera = oCamera;
		// Screen-sized with no depth buffer; the camera draws into it instead of the screen.
		_texture = new RenderTexture(Screen.width, Screen.height, 0);
		_camera.targetTexture = _texture;
	}
	public void onDestroy()
	{
		// Detached first so the camera never targets the destroyed texture.
		_camera.targetTexture = null;
		Object.Destroy(_texture);
	}

	// the item's bounds in the camera's viewport: the texture offset and size that show it
	public void ComputeTextureBounds(syvelinIGui3dItem oItem, out Vector2 offset, out Vector2 size)
	{
		Bounds b = oItem.bounds;
		// Viewport coordinates run 0..1: an item over the left half gives offset x 0 and size x
		// 0.5.
		Vector3 min = _camera.WorldToViewportPoint(b.min);
		Vector3 max = _camera.WorldToViewportPoint(b.max);
		offset = min;
		size = max - min;
	}
}
