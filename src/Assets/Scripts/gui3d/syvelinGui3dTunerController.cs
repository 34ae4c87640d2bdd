/*
 * Wraps an embedded slider made through syvelinGui3dSystem, places a sub and an add button at its
 * ends, and passes min, max, step and value straight through to it. The slider therefore owns the
 * value and does the snapping and clamping. The buttons step the value and raise the slider's
 * onChangedCallback themselves, because setting the value through the property does not raise it.
 */
using UnityEngine;

// A tuner: a slider between a "-" and a "+" button, each button moves the value by one step
public class syvelinGui3dTunerController : syvelinGui3dWidgetController, syvelinIGui3dTunerController
{
	private syvelinIGui3dSliderController	_tuner;
	private syvelinIGui3dButtonController	_add;
	private syvelinIGui3dButtonController	_sub;
	private string							_suffix = string.Empty;

	public syvelinIGui3dSliderController tuner { get { return _tuner; } }
	public syvelinIGui3dButtonController add { get { return _add; } }
	public syvelinIGui3dButtonController sub { get { return _sub; } }
	public float min { get { return _tuner.min; } set { _tuner.min = value; } }
	public float max { get { return _tuner.max; } set { _tuner.max = value; } }
	public float step { get { return _tuner.step; } set { _tuner.step = value; } }
	public float value { get { return _tuner.value; } set { _tuner.value = value; } }
	/// <summary>
	/// Null becomes empty so that format_value can test Length.
	/// </summary>
	public string suffix { get { return _suffix; } set { _suffix = value ?? string.Empty; } }

	public void Update()
	{
		update_presentation();
	}

	protected override void onAwakeWidget(GameObject oObj)
	{
		_baseItem.mesh.color = syvelinGui3dSystem.backgroundColorWidget;

		_tuner = syvelinGui3dSystem.Create3dSlider().syvelinController;
		_tuner.item.gameObject.name = "_tuner";
		_tuner.item.transform.parent = _baseItem.transform;
		_tuner.item.transform.localPosition = new Vector3(0f, 0f, -0.01f);
		_tuner.item.layer = _baseItem.layer;
		// Routing the slider's text through format_value adds the suffix to the value shown.
		_tuner.onFormatInfoCallback = format_value;
		_childItems.Add(_tuner.item);

		_sub = create_button("_sub");
		_sub.text.text = "-";
		_sub.onClickedCallback += delegate(syvelinIGui3dButtonController oBtn) { move(-1f); };
		_add = create_button("_add");
		_add.text.text = "+";
		_add.onClickedCallback += delegate(syvelinIGui3dButtonController oBtn) { move(1f); };
	}

	protected override void update_presentation()
	{
		base.update_presentation();
		Vector3 size = _baseItem.size;
		// Each button is a square, but no wider than a quarter of the width. Example: 2 x 0.4
		// gives 0.4 buttons and a 1.2 slider at x 0.4, while a 1 x 0.4 tuner caps them at 0.25.
		float b = Mathf.Min(size.y, size.x * 0.25f);
		_sub.item.size = _add.item.size = new Vector3(b, size.y, 0f);
		_add.item.transform.localPosition = new Vector3(size.x - b, 0f, -0.02f);
		_tuner.item.size = new Vector3(size.x - 2f * b, size.y, 0f);
		_tuner.item.transform.localPosition = new Vector3(b, 0f, -0.01f);
		_sub.Update();
		_add.Update();
		_tuner.Update();
	}

	void move(float direction)
	{
		if (_baseItem.readOnly) { return; }
		// With no step, each press moves 1% of the range, so a 0..50 range moves by 0.5; the
		// slider's value setter then snaps and clamps the result.
		_tuner.value = _tuner.value + direction * (_tuner.step > 0f ? _tuner.step : (_tuner.max - _tuner.min) * 0.01f);
		// This is raised even when clamping at an end has left the value unchanged.
		if (_tuner.onChangedCallback != null) { _tuner.onChangedCallback(_tuner.value); }
	}

	string format_value(float v)
	{
		string s = v.ToString("0.##");
		// Example: 21.5 with the suffix "%" gives "21.5 %", and 21.0 gives "21".
		return _suffix.Length > 0 ? s + " " + _suffix : s;
	}
}
