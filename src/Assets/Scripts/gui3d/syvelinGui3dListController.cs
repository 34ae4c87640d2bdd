/*
 * Keeps a scrollable list of 3d items. Children are parented to a driver transform whose local
 * position is the scroll offset, and each child has a slot size that defines its room for the
 * cursor, the size totals and the shift on removal. The children, slots and click delegates are
 * parallel lists that must share indices. The owning MonoBehaviour reports drag start and end, and
 * while no drag is running Update eases the driver back into the range scroll_target computes.
 * Init must run first, because every method reads the base item, the driver or the cursor.
 */
using System.Collections.Generic;
using UnityEngine;

public class syvelinGui3dListController : syvelinIGui3dListController
{
	syvelinGui3dItem					_baseItem;
	Transform							_driver;
	syvelinIGui3dItem					_cursor;
	List<syvelinIGui3dItem>				_children = new List<syvelinIGui3dItem>();
	List<Vector3>						_slots = new List<Vector3>();		// the room of each child
	/// <summary>
	/// One click delegate per child, stored at the child's index, so RemoveGui3dItem can
	/// unsubscribe exactly the delegate it added.
	/// </summary>
	List<syvelinSelectionCallbacks.syvelinOnClickedCallback> _onChildClicked = new List<syvelinSelectionCallbacks.syvelinOnClickedCallback>();
	syvelinDraggableCallbacks			_draggable = new syvelinDraggableCallbacks();
	/// <summary>
	/// The furthest right edge (x, zero or more) and bottom edge (y, zero or less) over all
	/// children. It is recomputed on every add and remove.
	/// </summary>
	Vector2								_driverSize = Vector2.zero;
	bool								_scrollVertical;
	bool								_scrollHorizontal;
	bool								_cursorEnabled = true;
	bool								_dragging;
	/// <summary>
	/// Set to -1 when nothing is selected.
	/// </summary>
	int									_selectedIndex = -1;
	/// <summary>
	/// The selected index before the latest SelectItemByIndex call, or -1 if there was none.
	/// </summary>
	int									_lastIndex = -1;
	Camera								_alignCamera;
	syvelinAlignUtility.EMode			_alignMode;
	bool								_alignOnScreenChanged;
	Camera								_cropCamera;

	public syvelinIGui3dItem item { get { return _baseItem; } }
	public syvelinIGui3dMeshText text { get { return null; } }
	public syvelinIGui3dButtonController syvelinIGui3dButtonController { get { return null; } }
	public syvelinIGui3dLogin2ItemController syvelinIGui3dLogin2ItemController { get { return null; } }

	public List<syvelinIGui3dItem> children { get { return _children; } }
	public syvelinDraggableCallbacks draggable { get { return _draggable; } }
	public Vector3 size { get { return _baseItem.size; } set { _baseItem.size = value; } }
	// right and bottom edges of the children in the driver (y <= 0: the children go down)
	public Vector2 driverSize { get { return _driverSize; } }
	/// <summary>
	/// Turning vertical scrolling on unlocks the draggable's y axis; the x axis is left as it was.
	/// </summary>
	public bool scrollVertical { get { return _scrollVertical; } set { _scrollVertical = value; _draggable.lockY = !value; } }
	public bool scrollHorizontal { get { return _scrollHorizontal; } set { _scrollHorizontal = value; _draggable.lockX = !value; } }
	public bool cursorEnabled { get { return _cursorEnabled; } set { _cursorEnabled = value; update_cursor(); } }
	public syvelinIGui3dItem selectedItem { get { return (_selectedIndex < 0) ? null : _children[_selectedIndex]; } }
	public int selectedIndex { get { return _selectedIndex; } }
	public int lastIndex { get { return _lastIndex; } }
	public syvelinGui3dListOnSelectionChangeCallback onSelectionChangeCallback { get; set; }

	public void Init(syvelinGui3dItem oItem, GameObject oDriver, syvelinIGui3dItem oCursor)
	{
		_baseItem = oItem;
		_driver = oDriver.transform;
		_driver.localPosition = new Vector3(0f, 0f, -0.05f);	// the children (and what they keep behind them) in front of the list
		_cursor = oCursor;
		// Set non-interactive; it only marks the selection.
		_cursor.isInteractive = false;
		_cursor.mesh.color = syvelinGui3dSystem.cursorColor;
		// All axes stay locked until scrollVertical or scrollHorizontal unlocks one.
		_draggable.lockX = _draggable.lockY = _draggable.lockZ = true;
		update_cursor();
	}

	public void AddGui3dItem(syvelinIGui3dItem oItem, Vector3 position, Vector3 size)
	{
		oItem.transform.parent = _driver;
		oItem.transform.localPosition = position;
		oItem.layer = _baseItem.layer;
		// The index is looked up at click time rather than captured, because removals shift the
		// indices of later children.
		syvelinSelectionCallbacks.syvelinOnClickedCallback onClicked = delegate(syvelinSelectionManager.SelectionData oData)
		{
			SelectItemByIndex(_children.IndexOf(oItem));
		};
		oItem.selectionCallbacks.onClickedCallback += onClicked;
		_children.Add(oItem);
		_slots.Add(size);
		_onChildClicked.Add(onClicked);
		update_driver_size();
	}

	// the children after it move up (or left) into its room
	public void RemoveGui3dItem(syvelinIGui3dItem oItem)
	{
		int index = _children.IndexOf(oItem);
		if (index < 0) { return; }
		// Example: removing a child from a vertical list whose slot is 0.3 high moves every later
		// child up by 0.3. A horizontal list moves them left by the slot width instead.
		Vector3 shift = _scrollHorizontal ? new Vector3(-_slots[index].x, 0f, 0f) : new Vector3(0f, _slots[index].y, 0f);
		for (int i = index + 1; i < _children.Count; i++)
		{
			_children[i].transform.localPosition += shift;
		}
		// Unsubscribed while the index still points at this child's delegate, before the parallel
		// lists drop it.
		oItem.selectionCallbacks.onClickedCallback -= _onChildClicked[index];
		_children.RemoveAt(index);
		_slots.RemoveAt(index);
		_onChildClicked.RemoveAt(index);
		// Keeps the selection on the same child: it is cleared if that child was removed, and
		// lowered by one if it came after it.
		if (_selectedIndex == index) { _selectedIndex = -1; }
		else if (_selectedIndex > index) { _selectedIndex--; }
		update_driver_size();
		update_cursor();
	}

	// selecting the selected child again reports it with no lost one
	public void SelectItemByIndex(int index)
	{
		// Out-of-range indices, including -1, are ignored and fire no callback.
		if (index < 0 || index >= _children.Count) { return; }
		syvelinIGui3dItem lost = (index != _selectedIndex) ? selectedItem : null;
		// The previous selection is recorded even when the index does not change.
		_lastIndex = _selectedIndex;
		_selectedIndex = index;
		update_cursor();
		if (onSelectionChangeCallback != null)
		{
			onSelectionChangeCallback(this, _children[index], lost);
		}
	}

	public void ForceUpdate()
	{
		update_driver_size();
		// Snaps the driver into range at once, unlike the eased return in Update.
		_driver.localPosition = scroll_target();
		update_cursor();
		update_crop();
	}

	public void AttachAlignCamera(Camera oCamera, syvelinAlignUtility.EMode eMode, bool bOnScreenChanged)
	{
		_alignCamera = oCamera;
		_alignMode = eMode;
		_alignOnScreenChanged = bOnScreenChanged;
		align();
	}

	public void AttachCropCamera(Camera oCamera)
	{
		_cropCamera = oCamera;
		update_crop();
	}

	/// ----- from the list's MonoBehaviour

	public void onScreenChanged(float w, float h)
	{
		if (_alignOnScreenChanged) { align(); }
		ForceUpdate();
	}
	public void onDown() { }
	public void onUp() { }
	public void onDragStart() { _dragging = true; }
	public void onDrag() { }
	public void onDragEnd() { _dragging = false; }

	// out of its range the driver eases back
	public void Update()
	{
		// During a drag the driver may leave its range; it is only pulled back after onDragEnd.
		if (_dragging) { return; }
		Vector3 p = _driver.localPosition;
		Vector3 target = scroll_target();
		if (p == target) { return; }
		// Halves the gap each frame and snaps once the gap is under 0.001. Example: 0.4 out of
		// range becomes 0.2, then 0.1, then 0.05, and so on.
		_driver.localPosition = ((target - p).magnitude < 0.001f) ? target : Vector3.Lerp(p, target, 0.5f);
	}
	public void LateUpdate()
	{
		update_crop();
	}

	/// -----

	// the driver's position brought into the scroll range
	Vector3 scroll_target()
	{
		Vector3 p = _driver.localPosition;
		Vector3 size = _baseItem.size;
		if (_scrollVertical)
		{
			// The driver may move up from 0 by as much as the content overhangs the list. Example:
			// content down to y = -3 in a list 2 high gives a range of 0 to 1. Content shorter
			// than the list gives 0 to 0.
			p.y = Mathf.Clamp(p.y, 0f, Mathf.Max(0f, -_driverSize.y - size.y));
		}
		if (_scrollHorizontal)
		{
			// Mirrors the vertical case but moves left. Example: content 3 wide in a list 2 wide
			// allows x from -1 to 0.
			p.x = Mathf.Clamp(p.x, Mathf.Min(0f, size.x - _driverSize.x), 0f);
		}
		return p;
	}

	void update_driver_size()
	{
		// Starts at zero, so the edges never lie left of or above the driver's origin, even with
		// no children.
		_driverSize = Vector2.zero;
		for (int i = 0; i < _children.Count; i++)
		{
			Vector3 p = _children[i].transform.localPosition;
			_driverSize.x = Mathf.Max(_driverSize.x, p.x + _slots[i].x);
			// Children grow downwards, so the bottom edge is the smallest of each child's y minus
			// its slot height.
			_driverSize.y = Mathf.Min(_driverSize.y, p.y - _slots[i].y);
		}
	}

	// the cursor lies under the selected child and fills its room
	void update_cursor()
	{
		// Hidden when the cursor is disabled or nothing is selected.
		_cursor.isActive = _cursorEnabled && _selectedIndex >= 0;
		if (!_cursor.isActive) { return; }
		Vector3 p = _children[_selectedIndex].transform.localPosition;
		// Pushed 0.005 deeper in z than the child. The driver's -0.05 counts as in front, so this
		// places the cursor behind the child.
		p.z += 0.005f;
		_cursor.transform.localPosition = p;
		_cursor.size = _slots[_selectedIndex];
	}

	void align()
	{
		if (_alignCamera == null) { return; }
		Vector3 position = _baseItem.transform.position;
		Vector3 aligned = syvelinAlignUtility.ObjectBoundsToScreen(_alignMode, _alignCamera, position, _baseItem.bounds);
		// Only x and y come from the alignment; the item keeps its depth.
		aligned.z = position.z;
		_baseItem.transform.position = aligned;
	}

	// the crop camera shows the list's rectangle of the screen only
	void update_crop()
	{
		if (_cropCamera == null) { return; }
		Camera main = syvelinGui3dSystem.mainCamera.syvelinCamera;
		Bounds b = _baseItem.bounds;
		Vector3 min = main.WorldToViewportPoint(b.min);
		Vector3 max = main.WorldToViewportPoint(b.max);
		// The viewport rectangle of the list's bounds as seen by the main camera. The crop
		// camera's orthographic half-height is set to the bounds' half-height, so it shows that
		// area.
		_cropCamera.rect = new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
		_cropCamera.orthographicSize = b.extents.y;
		Vector3 center = b.center;
		// Centered on the list, at the main camera's depth.
		center.z = main.transform.position.z;
		_cropCamera.transform.position = center;
	}
}
