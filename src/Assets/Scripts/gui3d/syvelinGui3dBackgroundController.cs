/// <summary>
/// Adds no members; it joins syvelinGui3dWidgetController to syvelinIGui3dBackgroundController.
/// </summary>
public class syvelinGui3dBackgroundController : syvelinGui3dWidgetController, syvelinIGui3dBackgroundController
{
}
