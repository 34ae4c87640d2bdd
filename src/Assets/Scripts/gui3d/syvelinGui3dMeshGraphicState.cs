/*
 * Plain holder for a mesh widget's look: color, alpha color, a flag, three texture sources,
 * texture offset and size, and a weighted mask color.
 */
using UnityEngine;

public class syvelinGui3dMeshGraphicState {
	public Color	color = Color.clear;
	public Color	alphaColor = Color.clear;
	public bool		isColored = false;
	public Texture2D			texture;
	public WebCamTexture		textureWebCam;
	public RenderTexture		textureRender;
	public Vector2	textureOffset = Vector2.zero;
	public Vector2	textureSize = Vector2.zero;
	public Color	maskColor = Color.clear;
	public float	maskColorWeight = 0;
}
