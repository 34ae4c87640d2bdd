/*
 * MonoBehaviour hosting a 3D GUI list. Awake attaches a syvelinGui3dItem to this object's
 * BoxCollider and the list controller. It then creates a child driver object carrying a cursor
 * background, and hands the item, driver and cursor to the controller. Selection events on the
 * list call into the controller, and drags move the driver rather than the list itself. Update and
 * LateUpdate are forwarded to the controller every frame.
 */
using syvelin;
using syvelin.Unity;
using UnityEngine;

public class syvelinGui3dList : MonoBehaviour {
	syvelinGui3dBackground  _cursor;

	GameObject          _driver;
	syvelinGui3dItem        _gui3d                = new syvelinGui3dItem();
	syvelinGui3dListController _controller        = new syvelinGui3dListController();

	public syvelinIGui3dItem syvelinIGui3dItem { get { return _gui3d; } }
	public syvelinIGui3dListController syvelinIGui3dListController { get { return _controller; } }
	/// --------------------------------------------------------

	void Awake()
	{
		useGUILayout = false;
		// Expects a BoxCollider on this GameObject, because Init reads and configures the collider
		// at once.
		_gui3d.Init(gameObject, GetComponent<BoxCollider>(), _controller);
		// The += goes through the item's property setter, which subscribes the item to the static
		// screen-change event.
		_gui3d.onScreenChangedCallback += syvelin_OnScreenChanged;
		_gui3d.onLayerChangedCallback += syvelin_OnLayerChanged;
		_gui3d.onSizeChangedCallback += syvelin_OnSizeChanged;
		_gui3d.selectionCallbacks.onFocusCallback += syvelin_OnFocus;
		_gui3d.selectionCallbacks.onDownCallback += syvelin_OnDown;
		_gui3d.selectionCallbacks.onUpCallback += syvelin_OnUp;
		_gui3d.selectionCallbacks.onDragStartCallback += syvelin_OnDragStart;
		_gui3d.selectionCallbacks.onDragCallback += syvelin_OnDrag;
		_gui3d.selectionCallbacks.onDragEndCallback += syvelin_OnDragEnd;
		_gui3d.selectionCallbacks.onClickedCallback += syvelin_OnClicked;
		_gui3d.selectionCallbacks.onLostClickCallback += syvelin_OnLostClick;
		_gui3d.selectionCallbacks.onLostFocusCallback += syvelin_OnLostFocus;

		/// --------
		// driver
		/// --------
		_driver = new GameObject("syvelinGui3dDriver");
		// Driver and cursor start on the list's layer; syvelin_OnLayerChanged keeps them in step
		// afterwards.
		_driver.layer = _gui3d.layer;
		_driver.transform.parent = transform;
		var driverSelectable = _driver.AddComponent<syvelinSelectable>();
		driverSelectable.parentNotify = true; // notify parent
		// Selection on the driver's children reaches syvelin_OnChildrenNotify, which parses it as
		// selection of this list.
		driverSelectable.onChildrenNotify += syvelin_OnChildrenNotify;

		/// --------
		// cursor
		/// --------
		_cursor = syvelinGui3dSystem.Create3dBackground();
		// The cursor is parented under the driver, so it moves whenever a drag moves the driver.
		_cursor.transform.parent = _driver.transform;
		var item = _cursor.syvelinController.item;
		item.layer = _gui3d.layer;
		item.mesh.texture = syvelinGui3dSystem.defaultCursorTexture;

		// init controller
		_controller.Init(_gui3d, _driver, item);
	}

	void Start() { }
	void LateUpdate() { _controller.LateUpdate(); }
	void Update() { _controller.Update(); }

	public void OnDestroy()
	{
		// Term removes the item's static screen-change subscription, so a destroyed list stops
		// receiving it.
		_gui3d.Term();
	}

	void OnEnable()
	{
		// Each enable pushes the current screen size to the controller directly, in addition to
		// the screen-change events.
		_controller.onScreenChanged(syvelinSystem.width, syvelinSystem.height);
	}

	/// --------------------------------------------------------

	void syvelin_OnChildrenNotify(syvelinSelectionManager.SelectionData oData)
	{
		// The item's own selection path passes null here; child notifications instead pass this
		// list's GameObject.
		_gui3d.selectionCallbacks.Parse(oData, gameObject);
	}

	void syvelin_OnScreenChanged(float w, float h)
	{
		_controller.onScreenChanged(w, h);
	}
	void syvelin_OnLayerChanged(GameObject oObj, int previousLayer)
	{
		// The item's layer setter does not recurse, so the new layer is copied by hand to the
		// driver, the cursor and every controller child.
		_driver.layer = oObj.layer;
		_cursor.syvelinController.item.layer = oObj.layer;
		foreach (var child in _controller.children)
		{
			child.layer = oObj.layer;
		}
	}
	void syvelin_OnSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
	{
	}

	void syvelin_OnFocus(syvelinSelectionManager.SelectionData oData) { }
	void syvelin_OnLostFocus(syvelinSelectionManager.SelectionData oData) { }
	void syvelin_OnClicked(syvelinSelectionManager.SelectionData oData) { }
	void syvelin_OnLostClick(syvelinSelectionManager.SelectionData oData) { }

	void syvelin_OnDown(syvelinSelectionManager.SelectionData oData) { _controller.onDown(); }
	void syvelin_OnUp(syvelinSelectionManager.SelectionData oData) { _controller.onUp(); }

	void syvelin_OnDragStart(syvelinSelectionManager.SelectionData oData) { _controller.draggable.ParseBegin(oData, _driver.transform); _controller.onDragStart(); }
	/// <summary>
	/// Moves the driver's transform, not the list's; the controller's onDrag runs after the new
	/// position is applied.
	/// </summary>
	void syvelin_OnDrag(syvelinSelectionManager.SelectionData oData) { _controller.draggable.ParseDrag(oData, _driver.transform); _driver.transform.position = _controller.draggable.position; _controller.onDrag(); }
	void syvelin_OnDragEnd(syvelinSelectionManager.SelectionData oData) { _controller.draggable.ParseEnd(oData, _driver.transform); _controller.onDragEnd(); }
}
