using UnityEngine;

// A button: its item's down/up/click as button callbacks, and a texture for each of its two states
public class syvelinGui3dButtonController : syvelinGui3dWidgetController, syvelinIGui3dButtonController
{
	/// <summary>
	/// Reports this controller itself as a button.
	/// </summary>
	public override syvelinIGui3dButtonController syvelinIGui3dButtonController { get { return this; } }

	public Texture2D texture { get; set; }
	public Texture2D textureSelected { get; set; }
	public bool selected { get; set; }
	public syvelinButtonOnDownCallback onDownCallback { get; set; }
	public syvelinButtonOnUpCallback onUpCallback { get; set; }
	public syvelinButtonOnClickedCallback onClickedCallback { get; set; }

	// shows the state: the selected texture when selected and there is one
	public void Update()
	{
		Texture2D oTexture = (selected && textureSelected != null) ? textureSelected : texture;
		// With no texture at all, the mesh keeps whatever texture it has.
		if (oTexture != null)
		{
			_baseItem.mesh.texture = oTexture;
		}
		update_presentation();
	}

	protected override void onAwakeWidget(GameObject oObj)
	{
		// Item selection events become button callbacks, each given this button instead of the
		// selection data.
		_baseItem.selectionCallbacks.onDownCallback += syvelin_on_down;
		_baseItem.selectionCallbacks.onUpCallback += syvelin_on_up;
		_baseItem.selectionCallbacks.onClickedCallback += syvelin_on_clicked;
	}

	void syvelin_on_down(syvelinSelectionManager.SelectionData oData) { if (onDownCallback != null) { onDownCallback(this); } }
	void syvelin_on_up(syvelinSelectionManager.SelectionData oData) { if (onUpCallback != null) { onUpCallback(this); } }
	void syvelin_on_clicked(syvelinSelectionManager.SelectionData oData) { if (onClickedCallback != null) { onClickedCallback(this); } }
}
