// Every widget controller: its item and its text, and its own interface through the typed getters
public interface syvelinIGui3dBaseController
{
	syvelinIGui3dItem item { get; }
	syvelinIGui3dMeshText text { get; }
	syvelinIGui3dButtonController syvelinIGui3dButtonController { get; }
	syvelinIGui3dLogin2ItemController syvelinIGui3dLogin2ItemController { get; }
}
