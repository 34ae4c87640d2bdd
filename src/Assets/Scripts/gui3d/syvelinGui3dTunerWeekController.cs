/*
 * Keeps a week of values in one flat array and keeps the screen in step with it. Each change
 * writes its state and then calls update_presentation: a day or hour click, a tuner change, a
 * paste or a mode setter. update_presentation lays out every part again from the item's size and
 * shows the selected slot. The manual and edit setters also report the new mode as a bitmask.
 * _tuner is created in onAwakeWidget, so onAwake must run before SetParameters, SetData or any
 * redraw.
 */
using System;
using UnityEngine;

// A week of hourly values (7 days x 24 hours, Monday first): the title and the mode buttons, a row of days,
// the hours of the selected day as bars, and a tuner that sets the selected hour in edit mode.
// Off = manual (the week is not followed), On = the week is followed; copy and paste move a whole day.
public class syvelinGui3dTunerWeekController : syvelinGui3dWidgetController, syvelinIGui3dTunerWeekController
{
	/// <summary>
	/// Index 0 is Monday, which matches the day index computed in SelectToday and the label built
	/// in format_hour.
	/// </summary>
	static readonly string[]				s_days = { "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun" };

	/// <summary>
	/// The value for day d and hour h is at d*24+h (168 = 7*24). hoursWeekValues returns this array
	/// itself, so a caller that writes into it changes the widget's data.
	/// </summary>
	private float[]							_values = new float[168];
	/// <summary>
	/// Stays null until the first copy, and paste does nothing while it is null; each copy makes a
	/// new array, so later edits do not change what was copied.
	/// </summary>
	private float[]							_clipboard = null;
	private syvelinIGui3dButtonController[]	_days = new syvelinIGui3dButtonController[7];
	private syvelinIGui3dButtonController[]	_hours = new syvelinIGui3dButtonController[24];
	private syvelinIGui3dTunerController	_tuner;
	private syvelinIGui3dButtonController	_btnOff, _btnOn, _btnCopy, _btnPaste, _btnEdit;
	private syvelinSliderFormatInfoCallback	_onFormatInfo;
	private int								_day = 0;
	private int								_hour = 0;
	private bool							_manual = true;
	private bool							_edit = false;

	public syvelinIGui3dButtonController btnOff { get { return _btnOff; } }
	public syvelinIGui3dButtonController btnOn { get { return _btnOn; } }
	public syvelinIGui3dButtonController btnCopy { get { return _btnCopy; } }
	public syvelinIGui3dButtonController btnPaste { get { return _btnPaste; } }
	public syvelinIGui3dButtonController btnEdit { get { return _btnEdit; } }
	/// <summary>
	/// Both setters act only on a real change, so onModeChangeCallback fires once for each change
	/// and not when a button sets the same value again.
	/// </summary>
	public bool manual { get { return _manual; } set { if (_manual != value) { _manual = value; mode_changed(); } } }
	public bool edit { get { return _edit; } set { if (_edit != value) { _edit = value; mode_changed(); } } }
	public float[] hoursWeekValues { get { return _values; } }
	public syvelinTunerWeekOnModeChangeCallback onModeChangeCallback { get; set; }

	/// <summary>
	/// Needs onAwake to have run first, because _tuner is set in onAwakeWidget.
	/// </summary>
	public void SetParameters(float min, float max, float step, string suffix, syvelinSliderFormatInfoCallback onFormatInfo)
	{
		_tuner.min = min;
		_tuner.max = max;
		_tuner.step = step;
		_tuner.suffix = suffix;
		_onFormatInfo = onFormatInfo;
		update_presentation();
	}
	public void SetData(float[] values)
	{
		// Copies at most 168 values from the start of the week. For example, 24 values overwrite
		// Monday only and leave the rest unchanged, and values past 168 are ignored.
		Array.Copy(values, _values, Math.Min(values.Length, _values.Length));
		update_presentation();
	}
	public void SelectToday()
	{
		// DayOfWeek counts from Sunday = 0, so adding 6 modulo 7 makes Monday 0: Sunday (0+6)%7 =
		// 6, Monday (1+6)%7 = 0.
		_day = ((int)DateTime.Now.DayOfWeek + 6) % 7;
		_hour = DateTime.Now.Hour;
		update_presentation();
	}
	public void Update()
	{
		update_presentation();
	}

	protected override void onAwakeWidget(GameObject oObj)
	{
		_baseItem.mesh.color = syvelinGui3dSystem.backgroundColorWidget;
		_textItem.anchor = TextAnchor.UpperLeft;
		_textItem.color = syvelinGui3dSystem.fontColor;

		_btnOff = create_button("btnOff");
		_btnOff.onClickedCallback += delegate { manual = true; };
		_btnOn = create_button("btnOn");
		_btnOn.onClickedCallback += delegate { manual = false; };
		_btnCopy = create_button("btnCopy");
		// Copy works in any mode and takes the selected day's 24 values, from _day*24 to
		// _day*24+23.
		_btnCopy.onClickedCallback += delegate { _clipboard = new float[24]; Array.Copy(_values, _day * 24, _clipboard, 0, 24); };
		_btnPaste = create_button("btnPaste");
		_btnPaste.onClickedCallback += delegate { paste(); };
		_btnEdit = create_button("btnEdit");
		_btnEdit.onClickedCallback += delegate { edit = !edit; };

		for (int d = 0; d < 7; d++)
		{
			// A fresh local for each pass, so each delegate keeps its own index instead of sharing
			// the loop variable.
			int id = d;
			_days[d] = create_button("day" + d);
			_days[d].text.text = s_days[d];
			_days[d].onClickedCallback += delegate { _day = id; update_presentation(); };
		}
		for (int h = 0; h < 24; h++)
		{
			int id = h;
			_hours[h] = create_button("hour" + h);
			_hours[h].onClickedCallback += delegate { _hour = id; update_presentation(); };
		}

		_tuner = syvelinGui3dSystem.Create3dTuner().syvelinController;
		_tuner.item.gameObject.name = "_tuner";
		_tuner.item.transform.parent = _baseItem.transform;
		_tuner.item.layer = _baseItem.layer;
		// The tuner's info text is built by format_hour, so it names the selected day and hour.
		_tuner.tuner.onFormatInfoCallback = format_hour;
		// A tuner change writes to the selected slot; the tuner can only change while edit is on,
		// because update_presentation makes it read only otherwise.
		_tuner.tuner.onChangedCallback += delegate(float v) { _values[_day * 24 + _hour] = v; update_presentation(); };
		// Added to _childItems so that a layer change on the widget also reaches the tuner.
		_childItems.Add(_tuner.item);
	}

	protected override void update_presentation()
	{
		base.update_presentation();
		Vector3 size = _baseItem.size;
		// r is the row unit, one eighth of the item's height, and g is a gap of a quarter of r.
		float r = size.y / 8f;
		float g = r * 0.25f;

		syvelinIGui3dButtonController[] modes = { _btnOff, _btnOn, _btnCopy, _btnPaste, _btnEdit };
		for (int i = 0; i < modes.Length; i++)
		{
			modes[i].item.size = new Vector3(r, r, 0f);
			// The five buttons sit right-aligned on the top row. Button i starts at
			// size.x-(5-i)*r, so Off is at size.x-5r and Edit at size.x-r.
			modes[i].item.transform.localPosition = new Vector3(size.x - (modes.Length - i) * r, 0f, -0.02f);
		}
		_btnOff.selected = _manual;
		_btnOn.selected = !_manual;
		_btnEdit.selected = _edit;
		foreach (syvelinIGui3dButtonController oBtn in modes) { oBtn.Update(); }

		float w = size.x / 7f;
		for (int d = 0; d < 7; d++)
		{
			_days[d].item.size = new Vector3(w, r, 0f);
			// The day row lies one unit below the top, in seven equal cells across the full width.
			_days[d].item.transform.localPosition = new Vector3(d * w, -r, -0.02f);
			_days[d].item.mesh.color = (d == _day) ? syvelinGui3dSystem.selectionColor : syvelinGui3dSystem.backgroundColor;
			_days[d].Update();
		}

		float top = -2f * r - g;
		// The bar area is whatever height is left. The rows stack as r (mode buttons) + r (days) +
		// g + area + g + 1.5r (tuner) = size.y, which gives area = size.y-3.5r-2g.
		float area = size.y - 3.5f * r - 2f * g;
		float span = _tuner.max - _tuner.min;
		w = size.x / 24f;
		for (int h = 0; h < 24; h++)
		{
			// t is the value's place in the tuner's range, clamped to 0..1, and is 0 when max is
			// not above min. The height then runs from 10% to 100% of the area: with area 10 and t
			// 0.5, the height is 5.5.
			float t = (span > 0f) ? Mathf.Clamp01((_values[_day * 24 + h] - _tuner.min) / span) : 0f;
			float height = area * (0.1f + 0.9f * t);
			_hours[h].item.size = new Vector3(w * 0.8f, height, 0f);
			// Each bar is moved down by the part of the area it does not use, so all bars end on
			// the same bottom line. Each bar takes 80% of its slot, centred by a 10% margin on the
			// left.
			_hours[h].item.transform.localPosition = new Vector3(h * w + w * 0.1f, top - (area - height), -0.02f);
			_hours[h].item.mesh.color = (h == _hour) ? syvelinGui3dSystem.selectionColor : syvelinGui3dSystem.fieldColor;
			_hours[h].Update();
		}

		_tuner.item.size = new Vector3(size.x, 1.5f * r, 0f);
		_tuner.item.transform.localPosition = new Vector3(0f, -(size.y - 1.5f * r), -0.02f);
		// The tuner and its inner slider can only be changed in edit mode.
		_tuner.item.readOnly = _tuner.tuner.item.readOnly = !_edit;
		// The tuner always shows the value of the selected day and hour.
		_tuner.value = _values[_day * 24 + _hour];
		_tuner.Update();
	}

	void paste()
	{
		// Paste works only in edit mode and after a copy; it overwrites all 24 hours of the
		// selected day.
		if (!_edit || _clipboard == null) { return; }
		Array.Copy(_clipboard, 0, _values, _day * 24, 24);
		update_presentation();
	}

	void mode_changed()
	{
		// Bit 0 is manual and bit 1 is edit. For example, manual while editing gives 3, and
		// following the week without editing gives 0.
		if (onModeChangeCallback != null) { onModeChangeCallback((_manual ? 1 : 0) | (_edit ? 2 : 0)); }
		update_presentation();
	}

	string format_hour(float v)
	{
		// Without a format callback the value shows up to two decimals plus the suffix. For
		// example, day 2, hour 7, value 21.5 and suffix "C" give "Wed 07:00  21.5 C".
		string value = (_onFormatInfo != null) ? _onFormatInfo(v) : v.ToString("0.##") + " " + _tuner.suffix;
		return s_days[_day] + " " + _hour.ToString("00") + ":00  " + value;
	}
}
