using UnityEngine;

public static class syvelinBuilder
{
	// The gui camera: orthographic, looking at layer (z forward, from z = -10)
	public static syvelinGui3dOrthogonalCamera BuildGuiOrthographicCamera(int layer, float size)
	{
		Camera oCamera = syvelinFactory.CreateCamera("syvelinGuiOrthographicCamera");
		// At z = -10 looking along +z, so items near z = 0 are in front.
		oCamera.transform.position = new Vector3(0.0f, 0.0f, -10.0f);
		oCamera.orthographic = true;
		oCamera.orthographicSize = size;
		oCamera.clearFlags = CameraClearFlags.SolidColor;
		oCamera.backgroundColor = Color.black;
		// Depth 1 draws after cameras of lower depth.
		oCamera.depth = 1.0f;
		oCamera.gameObject.layer = layer;
		// One bit for the one layer: layer 8 gives 1 << 8 = 256, so only that layer is drawn.
		oCamera.cullingMask = 1 << layer;
		return oCamera.gameObject.AddComponent<syvelinGui3dOrthogonalCamera>();
	}

	// The status view of the Eden client (syvelinEdenClient builds itself in Awake)
	public static syvelinEdenClient BuildEdenClient()
	{
		return new GameObject("syvelinEdenClient").AddComponent<syvelinEdenClient>();
	}
}
