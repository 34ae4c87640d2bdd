/*
 * Edits a text widget through the touch screen keyboard. A click on an editable field saves the
 * current text and opens the keyboard. onUpdate then copies the typed text into the field each
 * frame. When the keyboard closes, it either restores the saved text and calls the cancel
 * callback, or calls the end callback. onUpdate must therefore run every frame while editing, as
 * syvelinGui3dText does.
 */
using UnityEngine;

public class syvelinGui3dTextController : syvelinGui3dWidgetController, syvelinIGui3dTextController
{
	TouchScreenKeyboard		_keyboard;		// open while editing
	string					_textBefore;

	public bool keyboadAlert { get; set; }
	public bool keyboadAutoCorrection { get; set; }
	public bool keyboadSecure { get; set; }
	public TouchScreenKeyboardType keyboadType { get; set; }
	public System.Action<syvelinIGui3dTextController> onEditBeginCallback { get; set; }
	public System.Action<syvelinIGui3dTextController> onEditCancelCallback { get; set; }
	public System.Action<syvelinIGui3dTextController> onEditEndCallback { get; set; }

	public void Update()
	{
		update_presentation();
	}

	// each frame: the typed text into the field; the keyboard closed ends the edit, cancelled it restores the text
	public void onUpdate()
	{
		// With no open keyboard there is nothing to poll.
		if (_keyboard == null) { return; }
		if (_keyboard.text != _textItem.text)
		{
			_textItem.text = _keyboard.text;
			_textItem.Update();
		}
		if (_keyboard.active && !_keyboard.done) { return; }
		bool bCanceled = _keyboard.wasCanceled;
		// Cleared before the callbacks run, so a callback may start a new edit.
		_keyboard = null;
		if (bCanceled)
		{
			_textItem.text = _textBefore;
			_textItem.Update();
			if (onEditCancelCallback != null) { onEditCancelCallback(this); }
		}
		else if (onEditEndCallback != null)
		{
			onEditEndCallback(this);
		}
	}

	protected override void onAwakeWidget(GameObject oObj)
	{
		_baseItem.selectionCallbacks.onClickedCallback += syvelin_on_clicked;
	}

	void syvelin_on_clicked(syvelinSelectionManager.SelectionData oData)
	{
		// A click during an edit is ignored, so the saved text is not overwritten.
		if (!_textItem.editable || _keyboard != null) { return; }
		_textBefore = _textItem.text;
		_keyboard = TouchScreenKeyboard.Open(_textItem.text, keyboadType, keyboadAutoCorrection, false, keyboadSecure, keyboadAlert);
		if (onEditBeginCallback != null) { onEditBeginCallback(this); }
	}
}
