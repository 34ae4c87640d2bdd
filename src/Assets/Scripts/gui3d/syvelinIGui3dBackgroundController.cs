// A plain panel: its item and its text
public interface syvelinIGui3dBackgroundController : syvelinIGui3dBaseController
{
}
