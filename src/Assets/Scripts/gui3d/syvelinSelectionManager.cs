using System.Collections.Generic;
using UnityEngine;

// On the main camera: each frame it reads the pointer, finds the nearest interactive collider under it
// through the registered cameras, and sends the events to its syvelinSelectable, to the parents that
// ask for them (parentNotify) and to the broadcast syvelinSelectionCallbacks.
public class syvelinSelectionManager : MonoBehaviour
{
	public enum EStatus { Down, Up, Clicked, DragStart, Drag, DragEnd, Move, Focus, LostFocus }

	public class SelectionData
	{
		public EStatus status;
		public syvelinSelectionManager selectionManager;
		public GameObject objectSelected;   // the object pressed, that gets the events of this press
		public GameObject objectOver;       // the object under the pointer now
		public Camera camera;               // the camera through which objectSelected was found
		public Vector2 position;            // pointer, screen pixels
		public Vector2 positionStart;       // where the press began
		public Vector2[] touches;           // every touch of this frame (two for a pinch)
		public bool isDragged;              // moved past the drag threshold during this press

		// The pointer in the world, on the plane at depth z
		public Vector3 WorldPoint(float z)
		{
			// ScreenToWorldPoint takes the distance from the camera: a camera at z = -10 gives 10
			// for the plane z = 0.
			return camera.ScreenToWorldPoint(new Vector3(position.x, position.y, z - camera.transform.position.z));
		}
	}

	const float DRAG_THRESHOLD = 8f;   // pixels

	Camera _camera;
	List<Camera> _viewports = new List<Camera>();
	RaycastHit _hitInfo;
	SelectionData _data;               // the press in progress, or null
	GameObject _over;
	int _screenWidth, _screenHeight;

	public RaycastHit syvelinHitInfo { get { return _hitInfo; } }

	public void syvelinRegisterViewport(Camera oCamera) { _viewports.Add(oCamera); }

	void Awake() { _camera = GetComponent<Camera>(); }

	void Update()
	{
		syvelin.Unity.syvelinSystem.CheckScreen(ref _screenWidth, ref _screenHeight);
		syvelinDispacthStatus(Input.GetMouseButton(0) ? 1 : 0, TouchPhase.Stationary, Input.mousePosition);
	}

	// One pointer state: status > 0 while pressed
	public void syvelinDispacthStatus(int status, TouchPhase phase, Vector2 position)
	{
		Camera oCamera;
		GameObject over = pick(position, out oCamera);
		// Focus moves only between presses; during one, the object under the pointer goes to
		// objectOver.
		if (_data == null && over != _over)
		{
			GameObject lost = _over;
			_over = over;
			if (lost != null) send(new_data(EStatus.LostFocus, lost, lost, _camera, position));
			if (over != null) send(new_data(EStatus.Focus, over, over, oCamera, position));
		}
		if (status > 0)
		{
			if (_data == null)
			{
				// A press on empty space still starts, with objectSelected null, so broadcast
				// listeners see it.
				_data = new_data(EStatus.Down, over, over, oCamera, position);
				_data.positionStart = position;
				send(_data);
			}
			else if (position != _data.position)
			{
				// Only a moved pointer gets here, so one held still sends nothing. d is kept
				// because a handler may end the press and clear _data.
				SelectionData d = _data;
				update_data(over, position);
				send_as(d, EStatus.Move);
				// Example: from (100,100) to (106,106) is 8.49 pixels, so DragStart and a first
				// Drag go out together.
				if (!d.isDragged && (position - d.positionStart).magnitude > DRAG_THRESHOLD)
				{
					d.isDragged = true;
					send_as(d, EStatus.DragStart);
				}
				if (d.isDragged) send_as(d, EStatus.Drag);
			}
		}
		else if (_data != null)
		{
			// the press ends before its last events: their handlers may dispatch a press of their own
			SelectionData d = _data;
			update_data(over, position);
			_data = null;
			if (d.isDragged) send_as(d, EStatus.DragEnd);
			send_as(d, EStatus.Up);
			// Clicked follows even a drag; handlers tell them apart by isDragged.
			send_as(d, EStatus.Clicked);
		}
	}

	// The nearest interactive object under the pointer, through the cameras from the highest depth down
	GameObject pick(Vector2 position, out Camera oCamera)
	{
		// A copy, so the registered order is kept; cameras of higher depth draw in front and are
		// tried first.
		List<Camera> cameras = new List<Camera>(_viewports);
		cameras.Add(_camera);
		cameras.Sort((a, b) => b.depth.CompareTo(a.depth));
		foreach (Camera c in cameras)
		{
			if (c == null || !c.isActiveAndEnabled) continue;
			RaycastHit[] hits = Physics.RaycastAll(c.ScreenPointToRay(position), c.farClipPlane, c.cullingMask);
			// RaycastAll returns hits in no set order.
			System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
			foreach (RaycastHit hit in hits)
			{
				syvelinSelectable s = hit.collider.GetComponent<syvelinSelectable>();
				// Colliders without an enabled syvelinSelectable don't stop the ray; farther ones
				// behind still count.
				if (s == null || !s.enabled) continue;
				_hitInfo = hit;
				oCamera = c;
				return s.gameObject;
			}
		}
		// Nothing hit: the main camera is returned and _hitInfo keeps its last value.
		oCamera = _camera;
		return null;
	}

	SelectionData new_data(EStatus status, GameObject selected, GameObject over, Camera oCamera, Vector2 position)
	{
		SelectionData d = new SelectionData();
		d.status = status;
		d.selectionManager = this;
		d.objectSelected = selected;
		d.objectOver = over;
		d.camera = oCamera;
		d.position = position;
		d.touches = touches(position);
		return d;
	}

	void update_data(GameObject over, Vector2 position)
	{
		_data.objectOver = over;
		_data.position = position;
		_data.touches = touches(position);
	}

	static Vector2[] touches(Vector2 position)
	{
		if (Input.touchCount < 2) return new Vector2[] { position };
		Vector2[] a = new Vector2[Input.touchCount];
		for (int i = 0; i < a.Length; i++) a[i] = Input.GetTouch(i).position;
		return a;
	}

	void send_as(SelectionData oData, EStatus status)
	{
		// The same object is resent with each status, so a handler must read status before the
		// next send.
		oData.status = status;
		send(oData);
	}

	// To the object, up its parents while they ask for it, then to the broadcast listeners
	void send(SelectionData oData)
	{
		GameObject obj = oData.objectSelected;
		if (obj != null)
		{
			syvelinSelectable s = obj.GetComponent<syvelinSelectable>();
			if (s != null && s.onSelectionCallBack != null) s.onSelectionCallBack(oData);
			bool notify = s != null && s.parentNotify;
			// Parents without a syvelinSelectable are skipped; the first one whose parentNotify is
			// false is still told, then the walk stops.
			for (Transform t = obj.transform.parent; notify && t != null; t = t.parent)
			{
				syvelinSelectable p = t.GetComponent<syvelinSelectable>();
				if (p == null) continue;
				if (p.onChildrenNotify != null) p.onChildrenNotify(oData);
				notify = p.parentNotify;
			}
		}
		// a drag inside a modal box is the box's own, not a gesture of what lies behind it
		if (!syvelinGui3dSystem.isModalRegionActive) syvelinSelectionCallbacks.Broadcast(oData);
	}
}
