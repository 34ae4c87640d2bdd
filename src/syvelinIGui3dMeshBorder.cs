using UnityEngine;

public interface syvelinIGui3dMeshBorder
{

}
