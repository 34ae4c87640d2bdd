using UnityEngine;

// An editable text field: a click starts the edit on the keyboard when text.editable
public interface syvelinIGui3dTextController : syvelinIGui3dBaseController
{
	bool keyboadAlert { get; set; }
	bool keyboadAutoCorrection { get; set; }
	bool keyboadSecure { get; set; }
	TouchScreenKeyboardType keyboadType { get; set; }
	System.Action<syvelinIGui3dTextController> onEditBeginCallback { get; set; }
	System.Action<syvelinIGui3dTextController> onEditCancelCallback { get; set; }
	System.Action<syvelinIGui3dTextController> onEditEndCallback { get; set; }

	void Update();
}
