/*
 * Maps each selection status to the matching callback, either for one object or for every object
 * when built with no object. Instances with no object are kept in a static list of weak
 * references. Broadcast reaches them while something else holds them, and drops them once
 * collected. For a Clicked status, Parse chooses between click and lost click by walking up the
 * transform parents from the object under the pointer to the owner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Turns the selection events of an object into its callbacks.
// Built without an object, it gets the events of every object (broadcast).
public class syvelinSelectionCallbacks
{
	/// <summary>
	/// One delegate type per status. All take the same SelectionData, so a handler can be shared
	/// across statuses.
	/// </summary>
	public delegate void syvelinOnDownCallback(syvelinSelectionManager.SelectionData oData);
	public delegate void syvelinOnUpCallback(syvelinSelectionManager.SelectionData oData);
	public delegate void syvelinOnClickedCallback(syvelinSelectionManager.SelectionData oData);
	public delegate void syvelinOnLostClickCallback(syvelinSelectionManager.SelectionData oData);
	public delegate void syvelinOnDragStartCallback(syvelinSelectionManager.SelectionData oData);
	public delegate void syvelinOnDragCallback(syvelinSelectionManager.SelectionData oData);
	public delegate void syvelinOnDragEndCallback(syvelinSelectionManager.SelectionData oData);
	public delegate void syvelinOnMoveCallback(syvelinSelectionManager.SelectionData oData);
	public delegate void syvelinOnFocusCallback(syvelinSelectionManager.SelectionData oData);
	public delegate void syvelinOnLostFocusCallback(syvelinSelectionManager.SelectionData oData);

	/// <summary>
	/// Weak references, so registering here never keeps an instance alive. Broadcast prunes the
	/// entries whose target has been collected.
	/// </summary>
	static List<WeakReference<syvelinSelectionCallbacks>> _broadcast = new List<WeakReference<syvelinSelectionCallbacks>>();

	GameObject _obj;

	public bool lostClickIfDragged;     // a press dragged past the threshold is a lost click
	/// <summary>
	/// Any callback left null is skipped.
	/// </summary>
	public syvelinOnDownCallback onDownCallback;
	public syvelinOnUpCallback onUpCallback;
	public syvelinOnClickedCallback onClickedCallback;
	public syvelinOnLostClickCallback onLostClickCallback;
	public syvelinOnDragStartCallback onDragStartCallback;
	public syvelinOnDragCallback onDragCallback;
	public syvelinOnDragEndCallback onDragEndCallback;
	public syvelinOnMoveCallback onMoveCallback;
	public syvelinOnFocusCallback onFocusCallback;
	public syvelinOnLostFocusCallback onLostFocusCallback;

	public syvelinSelectionCallbacks(GameObject oObj, bool bLostClickIfDragged)
	{
		_obj = oObj;
		lostClickIfDragged = bLostClickIfDragged;
		// Only instances without an object join the broadcast list. They leave it only after being
		// collected.
		if (oObj == null) _broadcast.Add(new WeakReference<syvelinSelectionCallbacks>(this));
	}

	// oOwner: the object the click must end over (default: the object of these callbacks)
	public void Parse(syvelinSelectionManager.SelectionData oData, GameObject oOwner)
	{
		switch (oData.status)
		{
		case syvelinSelectionManager.EStatus.Down: if (onDownCallback != null) onDownCallback(oData); break;
		case syvelinSelectionManager.EStatus.Up: if (onUpCallback != null) onUpCallback(oData); break;
		case syvelinSelectionManager.EStatus.DragStart: if (onDragStartCallback != null) onDragStartCallback(oData); break;
		case syvelinSelectionManager.EStatus.Drag: if (onDragCallback != null) onDragCallback(oData); break;
		case syvelinSelectionManager.EStatus.DragEnd: if (onDragEndCallback != null) onDragEndCallback(oData); break;
		case syvelinSelectionManager.EStatus.Move: if (onMoveCallback != null) onMoveCallback(oData); break;
		case syvelinSelectionManager.EStatus.Focus: if (onFocusCallback != null) onFocusCallback(oData); break;
		case syvelinSelectionManager.EStatus.LostFocus: if (onLostFocusCallback != null) onLostFocusCallback(oData); break;
		case syvelinSelectionManager.EStatus.Clicked:
			// A click needs the object under the pointer to be the owner or one of its
			// descendants. With lostClickIfDragged set, the press must also not have been dragged.
			// Anything else is a lost click. Example: lostClickIfDragged true and isDragged true
			// fire onLostClickCallback even when the pointer is over the owner.
			if (is_over(oData.objectOver, oOwner != null ? oOwner : _obj) && !(lostClickIfDragged && oData.isDragged))
			{
				if (onClickedCallback != null) onClickedCallback(oData);
			}
			else if (onLostClickCallback != null) onLostClickCallback(oData);
			break;
		}
	}

	// Every event to the callbacks built without an object
	internal static void Broadcast(syvelinSelectionManager.SelectionData oData)
	{
		syvelinSelectionCallbacks c;
		// Iterates a copy so dead entries can be removed during the loop. Instances registered by
		// a callback during this pass get events from the next call.
		foreach (WeakReference<syvelinSelectionCallbacks> w in _broadcast.ToArray())
		{
			// Both oOwner and _obj are null here, so is_over is true and a Clicked fails only
			// through the drag rule.
			if (w.TryGetTarget(out c)) c.Parse(oData, null);
			else _broadcast.Remove(w);
		}
	}

	static bool is_over(GameObject over, GameObject owner)
	{
		// With no owner, any position counts as over, including a null object.
		if (owner == null) return true;
		// With an owner set, a null object under the pointer gives false, which makes a lost
		// click.
		for (Transform t = over != null ? over.transform : null; t != null; t = t.parent)
		{
			if (t.gameObject == owner) return true;
		}
		return false;
	}
}
