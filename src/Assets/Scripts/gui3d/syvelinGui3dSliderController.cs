using UnityEngine;

// A slider: the fill shows the value between min and max; a touch or a drag on it sets the value, snapped to step
public class syvelinGui3dSliderController : syvelinGui3dWidgetController, syvelinIGui3dSliderController
{
	private syvelinIGui3dButtonController	_fill;
	private float							_value = 0f;
	private float							_min = 0f;
	private float							_max = 1f;
	private float							_step = 0f;

	public syvelinSliderOnChangedCallback onChangedCallback { get; set; }
	public syvelinSliderFormatInfoCallback onFormatInfoCallback { get; set; }

	/// <summary>
	/// Changing min, max or step re-snaps the value without redrawing or calling onChangedCallback.
	/// </summary>
	public float min { get { return _min; } set { _min = value; _value = clamp(_value); } }
	public float max { get { return _max; } set { _max = value; _value = clamp(_value); } }
	public float step { get { return _step; } set { _step = value; _value = clamp(_value); } }
	/// <summary>
	/// Setting the value redraws but does not call onChangedCallback; only pointer input does.
	/// </summary>
	public float value { get { return _value; } set { _value = clamp(value); update_presentation(); } }

	public void Update()
	{
		update_presentation();
	}

	// the pointer in the item, (0,0) its top left corner and (1,1) its bottom right one
	public static Vector2 PointerInItem(syvelinIGui3dItem oItem)
	{
		// y is negated because the item extends downward from its origin. For example, a local x
		// of 0.3 on a width of 1.2 gives 0.25.
		Vector3 p = oItem.transform.InverseTransformPoint(syvelinGui3dSystem.mainCamera.syvelinScreenToWorldPoint(Input.mousePosition));
		Vector3 size = oItem.size;
		return new Vector2(size.x > 0f ? Mathf.Clamp01(p.x / size.x) : 0f, size.y > 0f ? Mathf.Clamp01(-p.y / size.y) : 0f);
	}

	protected override void onAwakeWidget(GameObject oObj)
	{
		_fill = create_button("_fill");
		_fill.item.isInteractive = false;
		_fill.item.transform.localPosition = new Vector3(0f, 0f, -0.005f);
		_fill.item.mesh.color = syvelinGui3dSystem.selectionColor;

		_textItem.anchor = TextAnchor.MiddleCenter;
		_textItem.color = syvelinGui3dSystem.fontColor;
		_textItem.gameObject.transform.localPosition = new Vector3(0f, 0f, -0.01f);

		_baseItem.selectable.parentNotify = false; // a drag on the slider is its own, not its parents' (a map under it would pan)
		_baseItem.selectionCallbacks.onDownCallback += on_pointer;
		_baseItem.selectionCallbacks.onMoveCallback += on_pointer;
		_baseItem.selectionCallbacks.onDragCallback += on_pointer;
	}

	protected override void update_presentation()
	{
		// When max ≤ min the fill stays empty.
		float t = (_max > _min) ? (_value - _min) / (_max - _min) : 0f;
		Vector3 size = _baseItem.size;
		_fill.item.size = new Vector3(size.x * t, size.y, 0f);
		_textItem.text = (onFormatInfoCallback != null) ? onFormatInfoCallback(_value) : _value.ToString("0.##");
		base.update_presentation();
	}

	void on_pointer(syvelinSelectionManager.SelectionData oData)
	{
		if (_baseItem.readOnly) { return; }
		// The full width maps to min..max. The callback fires only when the snapped value actually
		// changes.
		float v = clamp(Mathf.Lerp(_min, _max, PointerInItem(_baseItem).x));
		if (v != _value)
		{
			_value = v;
			update_presentation();
			if (onChangedCallback != null) { onChangedCallback(_value); }
		}
	}

	float clamp(float v)
	{
		// Snapping counts steps from min, and the clamp then cuts a rounded value past max. For
		// example, min 0, step 0.25 and v 0.6 give 0.5.
		if (_step > 0f) { v = _min + Mathf.Round((v - _min) / _step) * _step; }
		return Mathf.Clamp(v, _min, _max);
	}
}
