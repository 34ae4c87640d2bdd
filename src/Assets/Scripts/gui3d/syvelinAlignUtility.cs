using UnityEngine;

public class syvelinAlignUtility
{
	public enum EMode { TopLeft, BottomCenter, BottomRight, Center, CenterdRight, CenteredLeft }

	// side of the view for each mode: -1 left/bottom, 0 center, 1 right/top
	static readonly int[] _h = { -1, 0, 1, 0, 1, -1 };
	static readonly int[] _v = { 1, -1, -1, 0, 0, 0 };

	// The position that puts bounds (of an object at position) at the mode's place in the camera's view
	public static Vector3 ObjectBoundsToScreen(EMode eMode, Component oCamera, Vector3 position, Bounds bounds)
	{
		Camera cam = oCamera.GetComponent<Camera>();
		float d = position.z - cam.transform.position.z;
		Vector3 min = cam.ViewportToWorldPoint(new Vector3(0f, 0f, d));
		Vector3 max = cam.ViewportToWorldPoint(new Vector3(1f, 1f, d));
		int h = _h[(int)eMode], v = _v[(int)eMode];
		position.x += h < 0 ? min.x - bounds.min.x : h > 0 ? max.x - bounds.max.x : (min.x + max.x) * 0.5f - bounds.center.x;
		position.y += v < 0 ? min.y - bounds.min.y : v > 0 ? max.y - bounds.max.y : (min.y + max.y) * 0.5f - bounds.center.y;
		return position;
	}
}
