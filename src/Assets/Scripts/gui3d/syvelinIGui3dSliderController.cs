/// <summary>
/// Slider with value, min, max and step; the week tuner sets onFormatInfoCallback and listens to
/// onChangedCallback.
/// </summary>
public interface syvelinIGui3dSliderController : syvelinIGui3dBaseController
{
	float value { get; set; }
	float min { get; set; }
	float max { get; set; }
	float step { get; set; }
	syvelinSliderOnChangedCallback onChangedCallback { get; set; }
	syvelinSliderFormatInfoCallback onFormatInfoCallback { get; set; }

	void Update();
}
