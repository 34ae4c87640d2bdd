using UnityEngine;

// Follows the pointer with a transform: position is where the transform goes, the locked axes stay
public class syvelinDraggableCallbacks
{
	public bool lockX;
	public bool lockY;
	public bool lockZ;
	public Vector3 position;

	Vector3 _start;
	Vector3 _offset;

	public void ParseBegin(syvelinSelectionManager.SelectionData oData, Transform oTransform)
	{
		_start = position = oTransform.position;
		_offset = _start - oData.WorldPoint(_start.z);
	}

	public void ParseDrag(syvelinSelectionManager.SelectionData oData, Transform oTransform)
	{
		Vector3 p = oData.WorldPoint(_start.z) + _offset;
		if (lockX) p.x = _start.x;
		if (lockY) p.y = _start.y;
		if (lockZ) p.z = _start.z;
		position = p;
	}

	public void ParseEnd(syvelinSelectionManager.SelectionData oData, Transform oTransform)
	{
		ParseDrag(oData, oTransform);
	}
}
