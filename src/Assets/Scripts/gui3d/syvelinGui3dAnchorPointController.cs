/// <summary>
/// Adds no members; it joins syvelinGui3dWidgetController to syvelinIGui3dAnchorPointController.
/// </summary>
public class syvelinGui3dAnchorPointController : syvelinGui3dWidgetController, syvelinIGui3dAnchorPointController
{
}
