/*
 * Base for the widget controllers. onAwake builds the item and its text and subscribes to the
 * item's screen, size and layer events. It then calls the subclass's onAwakeWidget and a first
 * update_presentation. Screen and size changes redraw the widget, and layer changes are passed to
 * the text and to every child created through create_button.
 */
using System.Collections.Generic;
using UnityEngine;

// Base of the widget controllers: the widget's item and its text, kept in step with the item's layer, size and the screen
public abstract class syvelinGui3dWidgetController : syvelinIGui3dBaseController
{
	protected syvelinGui3dItem					_baseItem;
	protected syvelinGui3dMeshText				_textItem;
	protected List<syvelinIGui3dItem>			_childItems = new List<syvelinIGui3dItem>();	// child widgets that follow the item's layer

	public syvelinIGui3dItem item { get { return _baseItem; } }
	public syvelinIGui3dMeshText text { get { return _textItem; } }
	/// <summary>
	/// Returns null by default and is the only virtual accessor, so a subclass can override it to
	/// return its button interface.
	/// </summary>
	public virtual syvelinIGui3dButtonController syvelinIGui3dButtonController { get { return null; } }
	public syvelinIGui3dLogin2ItemController syvelinIGui3dLogin2ItemController { get { return null; } }

	public void onAwake(GameObject oObj)
	{
		_baseItem = new syvelinGui3dItem();
		_baseItem.Init(oObj, oObj.GetComponent<BoxCollider>(), this);
		_baseItem.onScreenChangedCallback += onScreenChanged;
		_baseItem.onLayerChangedCallback += onLayerChanged;
		_baseItem.onSizeChangedCallback += onSizeChanged;

		_textItem = new syvelinGui3dMeshText();
		_textItem.Init();
		_textItem.gameObject.transform.parent = oObj.transform;
		_textItem.gameObject.transform.localPosition = new Vector3(0f, 0f, -0.01f);

		// The subclass builds its parts before the first update_presentation, because its override
		// lays those parts out.
		onAwakeWidget(oObj);
		update_presentation();
	}
	public virtual void onDestroy()
	{
		_baseItem.Term();
	}

	protected virtual void onAwakeWidget(GameObject oObj) { }

	protected virtual void update_presentation()
	{
		_baseItem.mesh.Update();
		// The text is given the whole item as its area on every redraw, so it follows size
		// changes.
		_textItem.containerSize = _baseItem.size;
		_textItem.Update();
	}

	// a button of the widget, in front of it
	protected syvelinIGui3dButtonController create_button(string name)
	{
		syvelinIGui3dButtonController oBtn = syvelinGui3dSystem.Create3dButton().syvelinController;
		oBtn.item.gameObject.name = name;
		oBtn.item.transform.parent = _baseItem.transform;
		// At z -0.02 the buttons sit one step past the text's -0.01.
		oBtn.item.transform.localPosition = new Vector3(0f, 0f, -0.02f);
		oBtn.item.layer = _baseItem.layer;
		_childItems.Add(oBtn.item);
		return oBtn;
	}

	void onScreenChanged(float w, float h) { update_presentation(); }
	void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) { update_presentation(); }
	/// <summary>
	/// A layer change only copies the layer to the text and the children and does not redraw.
	/// </summary>
	void onLayerChanged(GameObject oObj, int previousLayer)
	{
		_textItem.gameObject.layer = oObj.layer;
		foreach (syvelinIGui3dItem child in _childItems)
		{
			child.layer = oObj.layer;
		}
	}
}
