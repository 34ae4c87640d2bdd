/*
 * Creates three buttons once and shows only those whose bit is set in enableButtonsMask: bit 0 for
 * the left, 1 for the center and 2 for the right. A click records the button's index in
 * selectedButton and reports it through onButtonCallback. The mask is read only at layout time, so
 * a change to it shows on the next Update.
 */
using UnityEngine;

public class syvelinGui3dMessageBoxController : syvelinGui3dWidgetController, syvelinIGui3dMessageBoxController
{
	syvelinIGui3dButtonController[]	_buttons = new syvelinIGui3dButtonController[3];

	public syvelinIGui3dButtonController buttonLeft { get { return _buttons[0]; } }
	public syvelinIGui3dButtonController buttonCenter { get { return _buttons[1]; } }
	public syvelinIGui3dButtonController buttonRight { get { return _buttons[2]; } }
	public int enableButtonsMask { get; set; }
	public int selectedButton { get; set; }		// the button tapped last
	public syvelinMessageBoxOnButtonCallback onButtonCallback { get; set; }

	public void Update()
	{
		update_presentation();
	}

	protected override void onAwakeWidget(GameObject oObj)
	{
		_baseItem.mesh.color = syvelinGui3dSystem.backgroundColorWidget;
		_textItem.anchor = TextAnchor.MiddleCenter;
		_textItem.color = syvelinGui3dSystem.fontColor;
		string[] names = { "_buttonLeft", "_buttonCenter", "_buttonRight" };
		for (int i = 0; i < _buttons.Length; i++)
		{
			// Copying i gives each delegate its own index; with the loop variable alone all three
			// delegates would share one variable.
			int index = i;
			_buttons[i] = create_button(names[i]);
			_buttons[i].onClickedCallback += delegate(syvelinIGui3dButtonController oBtn)
			{
				selectedButton = index;
				if (onButtonCallback != null)
				{
					onButtonCallback(this, index);
				}
			};
		}
	}

	// the text above, the enabled buttons side by side in the lower half
	protected override void update_presentation()
	{
		// Does not call base.update_presentation: it updates the mesh and the text itself, so the
		// text box can leave out the button row.
		Vector3 size = _baseItem.size;
		int count = 0;
		for (int i = 0; i < _buttons.Length; i++)
		{
			if ((enableButtonsMask & (1 << i)) != 0) { count++; }
		}
		// Example: a 3 x 1 box with mask 0b101 has two buttons of 1.5 x 0.5, at x 0 and 1.5 and y
		// -0.5. With mask 0 the text gets the whole box.
		float h = (count > 0) ? size.y * 0.5f : 0f;
		float w = (count > 0) ? size.x / count : 0f;
		float x = 0f;

		_baseItem.mesh.Update();
		_textItem.containerSize = new Vector3(size.x, size.y - h, 0f);
		_textItem.Update();
		for (int i = 0; i < _buttons.Length; i++)
		{
			syvelinIGui3dButtonController oBtn = _buttons[i];
			oBtn.item.isActive = (enableButtonsMask & (1 << i)) != 0;
			// Hidden buttons take no slot, so the enabled ones close up from the left.
			if (!oBtn.item.isActive) { continue; }
			oBtn.item.size = new Vector3(w, h, 0f);
			oBtn.item.transform.localPosition = new Vector3(x, h - size.y, -0.02f);
			oBtn.Update();
			x += w;
		}
	}
}
