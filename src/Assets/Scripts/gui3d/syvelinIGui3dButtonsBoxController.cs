using UnityEngine;

// A title (its text) over a row of buttons, one of them selected; a button's id is its creation order
public interface syvelinIGui3dButtonsBoxController : syvelinIGui3dBaseController
{
	float buttonSize { get; set; }
	Vector3 bestFitSize { get; }
	syvelinButtonsBoxSelectCallback onSelectCallback { get; set; }
	syvelinButtonsBoxSelectCallback onDeselectCallback { get; set; }

	syvelinIGui3dButtonController CreateButton();
	/// <summary>
	/// id is a byte, so at most 256 buttons can be addressed here.
	/// </summary>
	void SelectButton(byte id);
	void DeselectAll();
}
