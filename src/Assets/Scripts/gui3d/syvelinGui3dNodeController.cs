/// <summary>
/// Adds no members; it joins syvelinGui3dWidgetController to syvelinIGui3dNodeController.
/// </summary>
public class syvelinGui3dNodeController : syvelinGui3dWidgetController, syvelinIGui3dNodeController
{
}
