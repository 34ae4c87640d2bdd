using UnityEngine;

public static class syvelinResourcesBuilder
{
	// names[i] is the icon i of the atlas (row by row from the top left)
	public static syvelinGui3dAtlas BuildAtlas(Texture2D texture, Vector2 iconPixelSize, string[] names)
	{
		syvelinGui3dAtlas atlas = new syvelinGui3dAtlas(texture, iconPixelSize);
		for (int i = 0; i < names.Length; i++) atlas.RegisterName(names[i], i);
		return atlas;
	}

	// A texture from an image file (png, jpg)
	public static Texture2D BuildTexture2D(byte[] data)
	{
		Texture2D texture = new Texture2D(2, 2);
		texture.LoadImage(data);
		return texture;
	}

	// The uv of the quad of a texture area given in pixels from the image's top left (as the Eve manager keeps it):
	// top left, bottom left, bottom right, top right
	public static Vector2[] BuildQuadUVCoordinatesFromEveManagerData(int width, int height, Vector2 position, Vector2 size)
	{
		float u0 = position.x / width, u1 = (position.x + size.x) / width;
		// Texture v runs from the bottom, so pixel rows are flipped: a 64 x 64 area at the top
		// left of a 256 x 256 image has u 0..0.25 and v 0.75..1.
		float v0 = 1f - (position.y + size.y) / height, v1 = 1f - position.y / height;
		return new Vector2[] { new Vector2(u0, v1), new Vector2(u0, v0), new Vector2(u1, v0), new Vector2(u1, v1) };
	}
}
