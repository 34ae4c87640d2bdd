/*
 * Recognizes swipes from begin, move and end calls. ParseBegin records the start position and
 * time, and ParseMove drops the gesture once it has run longer than MAX_TIME. ParseEnd reports one
 * of four directions only when the move was both quick and long enough.
 */
using UnityEngine;

// Swipes: a quick move of the pointer, mostly along one axis, from begin to end
public class syvelinGestureCallbacks
{
	public enum EGesture { Left, Right, Up, Down }
	public delegate void syvelinGestureOnGestureCallback(syvelinGestureCallbacks sender, EGesture eGesture);

	const float MIN_DISTANCE = 0.1f;   // part of the smaller screen side
	const float MAX_TIME = 1.0f;       // seconds

	public syvelinGestureOnGestureCallback onGestureCallback;

	Vector2 _start;
	float _time;
	bool _active;

	public void ParseBegin(syvelinSelectionManager.SelectionData oData)
	{
		_start = oData.position;
		_time = Time.time;
		_active = true;
	}

	public void ParseMove(syvelinSelectionManager.SelectionData oData)
	{
		if (Time.time - _time > MAX_TIME) _active = false;
	}

	public void ParseEnd(syvelinSelectionManager.SelectionData oData)
	{
		Vector2 d = oData.position - _start;
		// The distance is measured against the smaller screen side. Example: on a 1920 by 1080
		// screen the pointer must travel at least 108 pixels.
		bool bSwipe = _active && Time.time - _time <= MAX_TIME && d.magnitude >= MIN_DISTANCE * Mathf.Min(Screen.width, Screen.height);
		_active = false;
		if (!bSwipe || onGestureCallback == null) return;
		// The larger component decides the axis, and a tie counts as horizontal. Up means y grew
		// between begin and end.
		if (Mathf.Abs(d.x) >= Mathf.Abs(d.y)) onGestureCallback(this, d.x < 0 ? EGesture.Left : EGesture.Right);
		else onGestureCallback(this, d.y > 0 ? EGesture.Up : EGesture.Down);
	}
}
