/// <summary>
/// Dimmer widget: its switch-on and switch-off buttons.
/// </summary>
public interface syvelinIGui3dDimmerController : syvelinIGui3dBaseController
{
	syvelinIGui3dButtonController switchOn { get; }
	syvelinIGui3dButtonController switchOff { get; }
}
