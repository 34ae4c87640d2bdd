/*
 * Keeps an ordered row of buttons below an optional title and makes them act as a single-choice
 * group. Clicking a button selects it by its index, deselecting any other first, and the select
 * and deselect callbacks report the button with its index. _selected tracks the one selected
 * button, with -1 for none. The layout reruns when a button is added or the button size changes,
 * and bestFitSize gives the smallest box that holds the title and the row.
 */
using System.Collections.Generic;
using UnityEngine;

public class syvelinGui3dButtonsBoxController : syvelinGui3dWidgetController, syvelinIGui3dButtonsBoxController
{
	List<syvelinIGui3dButtonController>	_buttons = new List<syvelinIGui3dButtonController>();
	int									_selected = -1;
	float								_buttonSize = 0.3f;

	public syvelinButtonsBoxSelectCallback onSelectCallback { get; set; }
	public syvelinButtonsBoxSelectCallback onDeselectCallback { get; set; }
	public float buttonSize { get { return _buttonSize; } set { _buttonSize = value; update_presentation(); } }
	public Vector3 bestFitSize
	{
		get
		{
			Vector3 title = title_size();
			// Example: 4 buttons of 0.3 under a 1.0 x 0.2 title give 1.2 x 0.5.
			return new Vector3(Mathf.Max(_buttons.Count * _buttonSize, title.x), _buttonSize + title.y, 0f);
		}
	}

	public syvelinIGui3dButtonController CreateButton()
	{
		// The id is the button's position in _buttons, captured by its click delegate, so each
		// button selects itself by index.
		byte id = (byte)_buttons.Count;
		syvelinIGui3dButtonController oBtn = create_button("_button" + id);
		oBtn.onClickedCallback += delegate(syvelinIGui3dButtonController oSender) { SelectButton(id); };
		_buttons.Add(oBtn);
		update_presentation();
		return oBtn;
	}

	public void SelectButton(byte id)
	{
		if (id >= _buttons.Count) { return; }
		// Selecting the button that is already selected skips the deselect, so only
		// onSelectCallback fires again; picking another button first raises onDeselectCallback for
		// the old one.
		if (_selected != id) { DeselectAll(); }
		_selected = id;
		set_selected(_buttons[id], true);
		if (onSelectCallback != null) { onSelectCallback(_buttons[id], id); }
	}

	public void DeselectAll()
	{
		if (_selected < 0) { return; }
		int id = _selected;
		// _selected is cleared before the callback runs, so a handler sees no selection.
		_selected = -1;
		set_selected(_buttons[id], false);
		if (onDeselectCallback != null) { onDeselectCallback(_buttons[id], id); }
	}

	protected override void onAwakeWidget(GameObject oObj)
	{
		_baseItem.mesh.color = syvelinGui3dSystem.backgroundColorWidget;
		_textItem.anchor = TextAnchor.UpperCenter;
		_textItem.color = syvelinGui3dSystem.fontColor;
	}

	// the title on top, the buttons centred in a row below it
	protected override void update_presentation()
	{
		base.update_presentation();
		Vector3 size = _baseItem.size;
		float y = -title_size().y;
		// x starts at half the spare width, which centres the row; a 2.0 wide box with 4 buttons
		// of 0.3 starts at 0.4.
		float x = (size.x - _buttons.Count * _buttonSize) * 0.5f;
		foreach (syvelinIGui3dButtonController oBtn in _buttons)
		{
			oBtn.item.size = new Vector3(_buttonSize, _buttonSize, 0f);
			oBtn.item.transform.localPosition = new Vector3(x, y, -0.02f);
			x += _buttonSize;
		}
	}

	Vector3 title_size()
	{
		// An empty title takes no room, so the row starts at the top of the box.
		return (_textItem.text == string.Empty) ? Vector3.zero : _textItem.MeasureText(_textItem.text);
	}

	// the selected button is lit with the selection colour
	void set_selected(syvelinIGui3dButtonController oBtn, bool bSelected)
	{
		oBtn.selected = bSelected;
		oBtn.item.mesh.alphaColor = bSelected ? syvelinGui3dSystem.selectionColor : syvelinGui3dSystem.colorEmpty;
		oBtn.Update();
	}
}
