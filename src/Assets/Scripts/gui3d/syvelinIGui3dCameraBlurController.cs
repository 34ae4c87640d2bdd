using UnityEngine;

// The blur camera: what it renders, and where an item lies in it
public interface syvelinIGui3dCameraBlurController
{
	RenderTexture texture { get; }

	/// <summary>
	/// offset and size give where the item falls within texture.
	/// </summary>
	void ComputeTextureBounds(syvelinIGui3dItem oItem, out Vector2 offset, out Vector2 size);
}
