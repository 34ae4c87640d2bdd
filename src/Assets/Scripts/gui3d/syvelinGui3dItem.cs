/*
 * Wraps a Unity GameObject and its BoxCollider into a 3D GUI item. Init stores the object, makes
 * the collider a trigger, builds a mesh sized to the collider, and adds selection and animator
 * components. Selection events from the added syvelinSelectable go through _on_selection into a
 * syvelinSelectionCallbacks. The drag and gesture handlers switched on by isDraggable or
 * isGesturable subscribe to that object. The layer, size and active-state setters raise their
 * callbacks only on a real change. Init must run before any other member, and Term removes the
 * subscription held on the static syvelinSystem screen event.
 */
using syvelin;
using syvelin.Unity;
using UnityEngine;

public class syvelinGui3dItem : syvelinIGui3dItem {
	private GameObject                      _obj;
	private BoxCollider                     _c_collider;
	private MeshCollider                    _c_mesh_collider;
	private syvelinIGui3dBaseController         _base_controller;
	private syvelinSelectable                   _c_selectable;
	private Transform                       _transform;
	private syvelinAnimator                     _animator;
	/// <summary>
	/// Built in Init; the drag and gesture handlers subscribe to its events, so Init must run
	/// before isDraggable or isGesturable is set to true.
	/// </summary>
	private syvelinSelectionCallbacks           _selecion_callbacks;
	/// <summary>
	/// Null means dragging is off; isDraggable reads and toggles the feature purely through this
	/// null check.
	/// </summary>
	private syvelinDraggableCallbacks           _draggable_callbacks;
	/// <summary>
	/// Null means gestures are off; isGesturable uses the same null-check scheme as the drag
	/// callbacks.
	/// </summary>
	private syvelinGestureCallbacks             _gesture_callbacks;
	private syvelinGui3dMesh                    _gui3dMesh ;

	private syvelinOnLayerChangedCallback       _onLayerChangedCallback;
	private syvelinOnSizeChangedCallback        _onSizeChangedCallback;
	private syvelinOnObjectCallback             _onWillbeDeactivatedCallback;
	private syvelinOnObjectCallback             _onActiveCallback;
	private syvelinOnScreenChangedCallback      _onScreenChangedCallback;
	private syvelinOnGestureCallback            _onGestureCallback;

	bool                                    _bReadOnly;

	/// -------------------------------------------

	public syvelinOnLayerChangedCallback         onLayerChangedCallback { get { return _onLayerChangedCallback; } set { _onLayerChangedCallback = value; } }
	public syvelinOnSizeChangedCallback          onSizeChangedCallback { get { return _onSizeChangedCallback; } set { _onSizeChangedCallback = value; } }
	public syvelinOnObjectCallback               onWillbeDeactivatedCallback { get { return _onWillbeDeactivatedCallback; } set { _onWillbeDeactivatedCallback = value; } }
	public syvelinOnObjectCallback               onActiveCallback { get { return _onActiveCallback; } set { _onActiveCallback = value; } }
	public syvelinOnScreenChangedCallback        onScreenChangedCallback { get { return _onScreenChangedCallback; }
		// Removing before adding leaves at most one subscription of _on_screen_changed on the
		// static event, however often a non-null value is set, because removing an absent handler
		// does nothing. Setting null unsubscribes, and Term relies on this so the static event
		// stops referring to this item. A += on this property from outside goes through this
		// setter with the combined delegate.
		set
		{
			if (value == null)
			{
				syvelinSystem.onScreenChangedCallback -= _on_screen_changed;
			}
			else
			{
				syvelinSystem.onScreenChangedCallback -= _on_screen_changed;
				syvelinSystem.onScreenChangedCallback += _on_screen_changed;
			}
			_onScreenChangedCallback = value;
		}
	}
	public syvelinOnGestureCallback              onGestureCallback { get { return _onGestureCallback; } set { _onGestureCallback = value; } }

	/// -------------------------------------------

	public GameObject                        gameObject { get { return _obj; } }
	public Transform                         transform { get { return _transform; } }
	public syvelinAnimator                       animator { get { return _animator; } }
	public syvelinIGui3dMesh                     mesh { get { return _gui3dMesh; } }
	public syvelinIGui3dBaseController           controller { get { return _base_controller; } }
	public syvelinSelectable                     selectable { get { return _c_selectable; } }
	public syvelinSelectionCallbacks             selectionCallbacks { get { return _selecion_callbacks; } }

	public int layer // Only local change not recurse
	{
		get { return _obj.layer; }
		set
		{
			int previousLayer = _obj.layer;
			// The callback receives the old layer and runs only on a real change; setting 5 on an
			// object already on layer 5 does nothing.
			if (previousLayer != value)
			{
				_obj.layer = value;
				if (_onLayerChangedCallback != null)
				{
					_onLayerChangedCallback(_obj, previousLayer);
				}
			}
		}
	}
	public Vector3 size
	{
		get { return _c_collider.size; }
		set
		{
			var previousSize = _c_collider.size;
			// Unity compares Vector3 values approximately, so a change within its tolerance
			// neither resizes nor notifies.
			if (previousSize != value)
			{
				// Goes through _update_collider_size so the collider center and the mesh follow
				// the new size, not only the collider box.
				_update_collider_size(value);
				if (_onSizeChangedCallback != null)
				{
					_onSizeChangedCallback(this, value, previousSize);
				}
			}
		}
	}
	public Bounds bounds
	{
		get
		{
			// Unity reports empty bounds for a disabled collider, so the collider is enabled only
			// long enough to read real bounds and is then disabled again.
			if (!_c_collider.enabled)
			{
				_c_collider.enabled = true;
				var local = _c_collider.bounds;
				_c_collider.enabled = false;
				return local;
			}
			return _c_collider.bounds;
		}
	}
	public bool readOnly
	{
		get { return _bReadOnly; }
		set { _bReadOnly = value; }
	}
	public bool isInteractive
	{
		get { return _c_selectable.enabled && _c_collider.enabled; }
		// One assignment switches both components, which keeps the getter's "both enabled" rule
		// consistent.
		set { _c_selectable.enabled = _c_collider.enabled = value; }
	}
	public bool isActive
	{
		get { return _obj.activeSelf; }
		set
		{
			if (_obj.activeSelf != value)
			{
				// On activation the callback runs after SetActive(true), so handlers see a live
				// object; on deactivation it runs before SetActive(false), so handlers can still
				// work on the object.
				if (value)
				{
					_obj.SetActive(value);
					if (_onActiveCallback != null)
					{
						_onActiveCallback(this);
					}
				}
				else
				{
					if (_onWillbeDeactivatedCallback != null)
					{
						_onWillbeDeactivatedCallback(this);
					}
					_obj.SetActive(value);
				}
			}
		}
	}
	public bool isActiveInHierarchy { get { return _obj.activeInHierarchy; } }
	public bool isDraggable
	{
		get { return _draggable_callbacks != null; }
		set
		{
			if (value)
			{
				if (_draggable_callbacks == null)
				{
					_draggable_callbacks = new syvelinDraggableCallbacks();
					// Defaults for a new drag: free in X and Y, locked in Z.
					_draggable_callbacks.lockX = _draggable_callbacks.lockY = false;
					_draggable_callbacks.lockZ = true; // true
					// Subscriptions happen only when the callbacks object is first created, so
					// enabling twice does not double-subscribe; turning the feature off removes
					// the same three handlers.
					_selecion_callbacks.onDragStartCallback += _on_drag_start;
					_selecion_callbacks.onDragCallback += _on_drag;
					_selecion_callbacks.onDragEndCallback += _on_drag_end;
				}
			}
			else
			{
				if (_draggable_callbacks != null)
				{
					_draggable_callbacks = null;
					_selecion_callbacks.onDragStartCallback -= _on_drag_start;
					_selecion_callbacks.onDragCallback -= _on_drag;
					_selecion_callbacks.onDragEndCallback -= _on_drag_end;
				}
			}
		}
	}
	public bool isGesturable
	{
		get { return _gesture_callbacks != null; }
		set
		{
			if (value)
			{
				if (_gesture_callbacks == null)
				{
					_gesture_callbacks = new syvelinGestureCallbacks();
					// Down, up and move selection events feed raw input to the gesture object, and
					// recognised gestures come back through _on_gesture to onGestureCallback.
					_gesture_callbacks.onGestureCallback += _on_gesture;
					_selecion_callbacks.onDownCallback += _on_gesture_down;
					_selecion_callbacks.onUpCallback += _on_gesture_up;
					_selecion_callbacks.onMoveCallback += _on_gesture_move;
				}
			}
			else
			{
				if (_gesture_callbacks != null)
				{
					_gesture_callbacks = null;
					_selecion_callbacks.onDownCallback -= _on_gesture_down;
					_selecion_callbacks.onUpCallback -= _on_gesture_up;
					_selecion_callbacks.onMoveCallback -= _on_gesture_move;
				}
			}
		}
	}

	/// -------------------------------------------

	public void AlignToScreen(syvelinAlignUtility.EMode eMode)
	{
		// Uses the current world-space bounds, read through the bounds property even when the
		// collider is disabled.
		_transform.position = syvelinAlignUtility.ObjectBoundsToScreen(eMode, syvelinGui3dSystem.mainCamera.syvelinCamera, _transform.position, bounds);
	}
	public void MoveInsideScreen()
	{
		// Clamps per axis using world bounds against the main camera's world view box. Because the
		// collider spans +x and -y from the transform, position is the item's top-left corner for
		// an unrotated, unscaled item. Example: width 2, viewMax.x 10, max.x 11 gives position.x
		// 8. If both X edges overflow, the right-edge check runs second and wins; the same holds
		// for the bottom-edge check on Y.
		var bounds = this.bounds;
		var position = _transform.position;
		Vector3 max = bounds.max;
		Vector3 min = bounds.min;
		Vector3 viewMax = syvelinGui3dSystem.mainCamera.syvelinCameraWorldViewMax;
		Vector3 viewMin = syvelinGui3dSystem.mainCamera.syvelinCameraWorldViewMin;

		// move to screen area
		if (min.x < viewMin.x) { position.x = viewMin.x; }
		if (max.x > viewMax.x) { position.x = (viewMax.x - bounds.size.x); }
		if (max.y > viewMax.y) { position.y = viewMax.y; }
		if (min.y < viewMin.y) { position.y = viewMin.y + bounds.size.y; }
		_transform.position = position;
	}

	/// -------------------------------------------

	public void Init( GameObject oObj, BoxCollider oCollider, syvelinIGui3dBaseController oController)
	{
		_obj = oObj;
		_transform = oObj.transform;
		_base_controller = oController;
		_c_collider = oCollider;
		// A trigger collider takes no part in physical collision response; here it supplies the
		// item's size and bounds.
		_c_collider.isTrigger = true;

		_gui3dMesh = new syvelinGui3dMesh();
		_gui3dMesh.Init(_obj);
		_gui3dMesh.size = _c_collider.size;
		_c_selectable = _obj.AddComponent<syvelinSelectable>();
		_c_selectable.parentNotify = true; // notify parent
		_c_selectable.onSelectionCallBack += _on_selection;
		_selecion_callbacks = new syvelinSelectionCallbacks(oObj, false);
		_animator = _obj.AddComponent<syvelinAnimator>();
		var ani = _animator.syvelinIAnimatorPosition;
		ani.transform = _transform;
		ani.duration = 1.0f;
		// Reapplying the current size recenters the collider so its box starts at the transform,
		// and brings the mesh into line with it.
		_update_collider_size(_c_collider.size);
	}
	public void Term()
	{
		// Set through the property so the setter removes the static screen-change subscription.
		onScreenChangedCallback = null;
		_gui3dMesh.Term();
	}

	void _on_selection(syvelinSelectionManager.SelectionData oData) { _selecion_callbacks.Parse(oData, null); }
	void _on_drag_start(syvelinSelectionManager.SelectionData oData) { _draggable_callbacks.ParseBegin(oData, _transform); }
	/// <summary>
	/// The draggable computes the new position and it is written back here; begin and end only
	/// update drag state.
	/// </summary>
	void _on_drag(syvelinSelectionManager.SelectionData oData) { _draggable_callbacks.ParseDrag(oData, _transform); _transform.position = _draggable_callbacks.position; }
	void _on_drag_end(syvelinSelectionManager.SelectionData oData) { _draggable_callbacks.ParseEnd(oData, _transform); }
	void _on_gesture_down(syvelinSelectionManager.SelectionData oData) { _gesture_callbacks.ParseBegin(oData); }
	void _on_gesture_up(syvelinSelectionManager.SelectionData oData) { _gesture_callbacks.ParseEnd(oData); }
	void _on_gesture_move(syvelinSelectionManager.SelectionData oData) { _gesture_callbacks.ParseMove(oData); }
	void _on_gesture(syvelinGestureCallbacks sender, syvelinGestureCallbacks.EGesture eGesture) { if (_onGestureCallback != null) { _onGestureCallback(sender, eGesture); } }

	void _on_screen_changed()
	{
		if (_onScreenChangedCallback != null)
		{
			// Passes the current syvelinSystem size, read at the time the event fires.
			_onScreenChangedCallback(syvelinSystem.width, syvelinSystem.height);
		}
	}
	void _update_collider_size(Vector3 value)
	{
		_c_collider.size = value;
		// Shifting the center by half the size makes the box extend from the transform toward +x
		// and -y. Example: size (4,2,1) gives center (2,-1,1), so the box spans x 0..4, y -2..0
		// and z 0.5..1.5.
		_c_collider.center = new Vector3(value.x * 0.5f, -value.y * 0.5f, value.z);
		_gui3dMesh.size = _c_collider.size;
		_gui3dMesh.Update();
	}
}
