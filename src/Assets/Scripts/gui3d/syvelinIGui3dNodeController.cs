// A node of widgets: its item and its text
public interface syvelinIGui3dNodeController : syvelinIGui3dBaseController
{
}
