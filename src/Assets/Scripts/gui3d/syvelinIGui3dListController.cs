using System.Collections.Generic;
using UnityEngine;

// A list: its children on a driver that scrolls by drag, a cursor on the selected child
public interface syvelinIGui3dListController : syvelinIGui3dBaseController
{
	List<syvelinIGui3dItem> children { get; }
	Vector3 size { get; set; }
	Vector2 driverSize { get; }
	bool scrollVertical { get; set; }
	bool scrollHorizontal { get; set; }
	bool cursorEnabled { get; set; }
	syvelinIGui3dItem selectedItem { get; }
	int selectedIndex { get; }
	int lastIndex { get; }
	syvelinGui3dListOnSelectionChangeCallback onSelectionChangeCallback { get; set; }

	void AddGui3dItem(syvelinIGui3dItem oItem, Vector3 position, Vector3 size);
	void RemoveGui3dItem(syvelinIGui3dItem oItem);
	void SelectItemByIndex(int index);
	void ForceUpdate();
	void AttachAlignCamera(Camera oCamera, syvelinAlignUtility.EMode eMode, bool bOnScreenChanged);
	void AttachCropCamera(Camera oCamera);
}
