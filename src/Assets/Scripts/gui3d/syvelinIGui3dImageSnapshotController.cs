/// <summary>
/// A widget controller interface that adds nothing to the base controller.
/// </summary>
public interface syvelinIGui3dImageSnapshotController : syvelinIGui3dBaseController
{
}
