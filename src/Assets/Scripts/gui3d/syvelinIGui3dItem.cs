/*
 * The common surface of every gui3d item: its Unity objects, mesh, controller and selection hooks,
 * its size, bounds, layer and state flags, and screen alignment. Callbacks report changes in size,
 * changes in the screen, and gestures.
 */
using UnityEngine;

public interface syvelinIGui3dItem
{
	syvelinOnSizeChangedCallback onSizeChangedCallback { get; set; }
	syvelinOnScreenChangedCallback onScreenChangedCallback { get; set; }
	syvelinOnGestureCallback onGestureCallback { get; set; }

	GameObject gameObject { get; }
	Transform transform { get; }
	syvelinAnimator animator { get; }
	syvelinIGui3dMesh mesh { get; }
	syvelinIGui3dBaseController controller { get; }
	syvelinSelectable selectable { get; }
	syvelinSelectionCallbacks selectionCallbacks { get; }

	int layer { get; set; }
	Vector3 size { get; set; }
	Bounds bounds { get; }
	bool readOnly { get; set; }
	bool isInteractive { get; set; }
	bool isActive { get; set; }
	bool isActiveInHierarchy { get; }
	bool isGesturable { get; set; }

	void AlignToScreen(syvelinAlignUtility.EMode eMode);
	void MoveInsideScreen();
}
