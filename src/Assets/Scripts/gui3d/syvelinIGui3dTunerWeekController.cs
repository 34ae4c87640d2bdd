/// <summary>
/// Public face of the week tuner: the five mode buttons and the manual and edit flags, where
/// setting either fires onModeChangeCallback. It also exposes the 168 hourly values, the range
/// setup through SetParameters, the data load, selecting the current day and hour, and redraw.
/// </summary>
public interface syvelinIGui3dTunerWeekController : syvelinIGui3dBaseController
{
	syvelinIGui3dButtonController btnOff { get; }
	syvelinIGui3dButtonController btnOn { get; }
	syvelinIGui3dButtonController btnCopy { get; }
	syvelinIGui3dButtonController btnPaste { get; }
	syvelinIGui3dButtonController btnEdit { get; }
	bool manual { get; set; }
	bool edit { get; set; }
	float[] hoursWeekValues { get; }
	syvelinTunerWeekOnModeChangeCallback onModeChangeCallback { get; set; }

	void SetParameters(float min, float max, float step, string suffix, syvelinSliderFormatInfoCallback onFormatInfo);
	void SetData(float[] values);
	void SelectToday();
	void Update();
}
