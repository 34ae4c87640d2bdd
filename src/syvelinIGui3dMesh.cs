/*
 * A 3D GUI mesh: size, colours, textures and rounded corners, plus graphic states saved, fetched
 * and re-applied by integer id.
 */
using UnityEngine;

public interface syvelinIGui3dMesh
{
	Vector3 size { get; set; }
	Vector3 scale { get; set; }
	bool isTrasparent { get; set; }
	bool isEmpty { get; set; }
	Color color { get; set; }
	Color alphaColor { get; set; }
	Color maskColor { get; set; }
	float maskColorWeight { get; set; }
	Texture2D texture { get; set; }
	WebCamTexture textureWebCam { get; set; }
	RenderTexture textureRender { get; set; }
	Vector2 textureSize { get; set; }
	Vector2 textureOffset { get; set; }
	int cornerMask { get; set; }
	int cornerResolution { get; set; }
	float cornerRadius { get; set; }
	syvelinGui3dMeshOnGraphicStateSavedCallback onGraphicStateSaved { get; set; }

	void Update();
	void SaveCurrentGraphicStateAs(int id);
	void SetGraphicState(int id);
	/// <summary>
	/// The components call SetGraphicState only after this returns non-null for the id.
	/// </summary>
	syvelinGui3dMeshGraphicState GetGraphicState(int id);
}
