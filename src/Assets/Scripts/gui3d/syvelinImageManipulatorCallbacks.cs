/*
 * Turns pointer drags into move and transform reports for an image without changing the transform
 * itself, leaving any change to the handlers. On the first DragStart since the last Reset it saves
 * the transform, and Reset later reports those saved values through onStopCallback. Each press,
 * and each change in the number of touches, rebases the reference values in begin. As a result,
 * one finger moves and two fingers scale and turn relative to their positions at the last rebase.
 */
using UnityEngine;

// Moves an image with one pointer, scales and turns it with two; Reset puts it back as before
public class syvelinImageManipulatorCallbacks
{
	public delegate void syvelinImageManipulatorOnMoveCallback(syvelinImageManipulatorCallbacks sender, Vector3 position);
	public delegate void syvelinImageManipulatorOnTransformCallback(syvelinImageManipulatorCallbacks sender, Vector3 localScale, Quaternion rot, Vector3 position);
	public delegate void syvelinImageManipulatorOnStopCallback(syvelinImageManipulatorCallbacks sender, Vector3 localScale, Quaternion rot, Vector3 position);

	public syvelinImageManipulatorOnMoveCallback onMoveCallback;
	public syvelinImageManipulatorOnTransformCallback onTransformCallback;
	public syvelinImageManipulatorOnStopCallback onStopCallback;

	Transform _transform;
	bool _changed;                              // manipulated since the last Reset
	Vector3 _resetScale, _resetPosition;
	Quaternion _resetRotation;
	Vector3 _offset, _scale;                    // of the current press
	Quaternion _rotation;
	Vector2[] _touches;

	public void Init(GameObject oObj) { _transform = oObj.transform; }

	public void Parse(syvelinSelectionManager.SelectionData oData)
	{
		switch (oData.status)
		{
		case syvelinSelectionManager.EStatus.DragStart:
			if (!_changed)
			{
				_changed = true;
				_resetScale = _transform.localScale;
				_resetRotation = _transform.rotation;
				_resetPosition = _transform.position;
			}
			begin(oData);
			break;
		case syvelinSelectionManager.EStatus.Drag:
			// A finger added or lifted mid-drag rebases the reference values, so the report does
			// not jump.
			if (oData.touches.Length != _touches.Length) begin(oData);
			if (oData.touches.Length < 2)
			{
				if (onMoveCallback != null) onMoveCallback(this, oData.WorldPoint(_transform.position.z) + _offset);
			}
			else if (onTransformCallback != null)
			{
				// a is the vector between the two touches at the rebase, and b is the current one.
				Vector2 a = _touches[1] - _touches[0], b = oData.touches[1] - oData.touches[0];
				float angle = Mathf.Atan2(b.y, b.x) - Mathf.Atan2(a.y, a.x);
				// Scale follows the ratio of the touch distances, with the starting distance
				// floored at 1 so it is never divided by zero. Example: touches 100 apart
				// spreading to 150 give 1.5 times the start scale, and turning the line between
				// them by 90 degrees adds 90 degrees around z.
				onTransformCallback(this, _scale * (b.magnitude / Mathf.Max(a.magnitude, 1f)), Quaternion.Euler(0f, 0f, angle * Mathf.Rad2Deg) * _rotation, _transform.position);
			}
			break;
		case syvelinSelectionManager.EStatus.DragEnd:
			if (onStopCallback != null) onStopCallback(this, _transform.localScale, _transform.rotation, _transform.position);
			break;
		}
	}

	public void Reset()
	{
		// With no manipulation since the last Reset, nothing is reported.
		if (!_changed) return;
		_changed = false;
		if (onStopCallback != null) onStopCallback(this, _resetScale, _resetRotation, _resetPosition);
	}

	void begin(syvelinSelectionManager.SelectionData oData)
	{
		_touches = oData.touches;
		_scale = _transform.localScale;
		_rotation = _transform.rotation;
		_offset = _transform.position - oData.WorldPoint(_transform.position.z);
	}
}
