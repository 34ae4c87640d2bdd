/// <summary>
/// An interface with no members, so implementing it takes no code.
/// </summary>
public interface syvelinIGui3dMeshBorder
{

}
