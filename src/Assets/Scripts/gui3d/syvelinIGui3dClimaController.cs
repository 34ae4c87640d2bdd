/// <summary>
/// Climate widget: its temperature button and an Update call.
/// </summary>
public interface syvelinIGui3dClimaController : syvelinIGui3dBaseController
{
	syvelinIGui3dButtonController temperature { get; }

	void Update();
}
