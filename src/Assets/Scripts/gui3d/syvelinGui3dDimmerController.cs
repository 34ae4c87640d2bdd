/*
 * Holds a switch value (0 off, anything else on) and an embedded slider made through
 * syvelinGui3dSystem, parented and layered like the widget. The switch value alone decides both
 * buttons' selected state and is applied again on each presentation update. Setting selectedSwitch
 * redraws without raising onSwitchChanged, while a click does both. The slider is added to
 * _childItems.
 */
using UnityEngine;

// A dimmer: its name on top, an off and an on switch, and the intensity slider (0..100 %).
// A switch click selects it (onSwitchChanged), lifting the finger from the slider ends an intensity change.
public class syvelinGui3dDimmerController : syvelinGui3dWidgetController, syvelinIGui3dDimmerController
{
	private syvelinIGui3dButtonController	_switchOff;
	private syvelinIGui3dButtonController	_switchOn;
	private syvelinIGui3dSliderController	_intensity;
	private byte							_selectedSwitch = 0;

	public syvelinIGui3dButtonController switchOff { get { return _switchOff; } }
	public syvelinIGui3dButtonController switchOn { get { return _switchOn; } }
	public syvelinIGui3dSliderController intensity { get { return _intensity; } }
	public byte selectedSwitch { get { return _selectedSwitch; } set { _selectedSwitch = value; update_presentation(); } }
	public syvelinDimmerSwitchOnChangedCallback onSwitchChanged { get; set; }
	public syvelinDimmerOnIntensityChangedEndCallback onIntensityChangedEnd { get; set; }

	public void Update()
	{
		update_presentation();
	}

	protected override void onAwakeWidget(GameObject oObj)
	{
		_baseItem.mesh.color = syvelinGui3dSystem.backgroundColorWidget;
		_textItem.anchor = TextAnchor.UpperCenter;
		_textItem.color = syvelinGui3dSystem.fontColor;

		_switchOff = create_button("_switchOff");
		_switchOff.onClickedCallback += delegate { select_switch(0); };
		_switchOn = create_button("_switchOn");
		_switchOn.onClickedCallback += delegate { select_switch(1); };

		_intensity = syvelinGui3dSystem.Create3dSlider().syvelinController;
		_intensity.item.gameObject.name = "_intensity";
		_intensity.item.transform.parent = _baseItem.transform;
		// The slider is built on its own, so it takes the widget's layer here to be shown by the
		// same camera.
		_intensity.item.layer = _baseItem.layer;
		_intensity.min = 0f;
		_intensity.max = 100f;
		_intensity.step = 1f;
		// Shows the intensity as a whole percent, so 42.4 reads "42 %".
		_intensity.onFormatInfoCallback = delegate(float v) { return v.ToString("0") + " %"; };
		// The dimmer reports the intensity only when the finger lifts, adding no handler of its
		// own for moves on the slider.
		_intensity.item.selectionCallbacks.onUpCallback += delegate
		{
			if (onIntensityChangedEnd != null) { onIntensityChangedEnd(_intensity.value); }
		};
		_childItems.Add(_intensity.item);

		// The default 1.5 x 0.9 size fits the three rows laid out below.
		_baseItem.size = new Vector3(1.5f, 0.9f, 0f);
	}

	protected override void update_presentation()
	{
		base.update_presentation();
		Vector3 size = _baseItem.size;
		// The height splits into three rows of r for the title, the switches and the slider, with
		// a margin of 10% of r. Example: 1.5 x 0.9 gives r 0.3 and m 0.03, switches of 0.69 x 0.24
		// at y -0.33, and a slider of 1.44 x 0.24 at y -0.63.
		float r = size.y / 3f;
		float m = r * 0.1f;
		_switchOff.item.size = _switchOn.item.size = new Vector3(size.x * 0.5f - 2f * m, r - 2f * m, 0f);
		_switchOff.item.transform.localPosition = new Vector3(m, -r - m, -0.02f);
		_switchOn.item.transform.localPosition = new Vector3(size.x * 0.5f + m, -r - m, -0.02f);
		_switchOff.selected = _selectedSwitch == 0;
		// Any non-zero value counts as on.
		_switchOn.selected = _selectedSwitch != 0;
		_switchOff.Update();
		_switchOn.Update();
		_intensity.item.size = new Vector3(size.x - 2f * m, r - 2f * m, 0f);
		_intensity.item.transform.localPosition = new Vector3(m, -2f * r - m, -0.02f);
		_intensity.Update();
	}

	void select_switch(byte value)
	{
		// A read-only dimmer ignores switch clicks and leaves the value and the callback
		// untouched.
		if (_baseItem.readOnly) { return; }
		_selectedSwitch = value;
		update_presentation();
		if (onSwitchChanged != null) { onSwitchChanged(_selectedSwitch); }
	}
}
