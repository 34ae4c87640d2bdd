// A point to hang widgets on: its item and its text
public interface syvelinIGui3dAnchorPointController : syvelinIGui3dBaseController
{
}
