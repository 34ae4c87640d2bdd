using UnityEngine;

// Tabs in a list, and one content per tab: the content of the selected tab is shown
public interface syvelinIGui3dTabListController : syvelinIGui3dBaseController
{
	syvelinIGui3dListController tabsList { get; }
	Vector3 size { get; set; }
	Vector3 tabsSize { get; set; }
	Vector2 tabContentCanvas { get; set; }
	Vector3 driverLocalPosition { get; set; }
	syvelinGui3dTabListOnTabChangeCallback onTabChangeCallback { get; set; }

	void AddGui3dItem(syvelinIGui3dItem oTab, Vector3 tabSize, float scale);
	void AddGui3dItemToTab(syvelinIGui3dItem oContent, syvelinIGui3dItem oTab);
	syvelinIGui3dItem Get3dItemTab(syvelinIGui3dItem oTab);
	void ForceUpdate();
}
