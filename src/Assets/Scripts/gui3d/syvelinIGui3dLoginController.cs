/// <summary>
/// The login form's interface; it adds nothing to the base controller.
/// </summary>
public interface syvelinIGui3dLoginController : syvelinIGui3dBaseController
{
}
