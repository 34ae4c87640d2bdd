/*
 * Builds three child buttons when the widget wakes. On each presentation update it makes them
 * squares as high as the bar and spreads them along its width, and callers reach them through the
 * read-only left, center and right properties.
 */
using UnityEngine;

// A title bar: a left, a centre and a right square button
public class syvelinGui3dBarController : syvelinGui3dWidgetController, syvelinIGui3dBarController
{
	private syvelinIGui3dButtonController	_left;
	private syvelinIGui3dButtonController	_center;
	private syvelinIGui3dButtonController	_right;

	public syvelinIGui3dButtonController left { get { return _left; } }
	public syvelinIGui3dButtonController center { get { return _center; } }
	public syvelinIGui3dButtonController right { get { return _right; } }

	public void onAwake(syvelinGui3dBar oBar)
	{
		onAwake(oBar.gameObject);
	}

	protected override void onAwakeWidget(GameObject oObj)
	{
		_baseItem.mesh.color = syvelinGui3dSystem.backgroundColorWidget;
		_left = create_button("_left");
		_center = create_button("_center");
		_right = create_button("_right");
	}

	protected override void update_presentation()
	{
		base.update_presentation();
		Vector3 size = _baseItem.size;
		Vector3 square = new Vector3(size.y, size.y, 0f);
		// The buttons are squares of the bar's height, so a 3 x 0.4 bar gets 0.4 x 0.4 buttons.
		_left.item.size = _center.item.size = _right.item.size = square;
		_left.item.transform.localPosition = new Vector3(0f, 0f, -0.02f);
		// For a 3 x 0.4 bar the center x is (3 - 0.4) / 2 = 1.3 and the right x is 2.6, so the
		// right button ends at the bar's right edge; z -0.02 sets the buttons slightly toward
		// negative z from the bar.
		_center.item.transform.localPosition = new Vector3((size.x - size.y) * 0.5f, 0f, -0.02f);
		_right.item.transform.localPosition = new Vector3(size.x - size.y, 0f, -0.02f);
	}
}
