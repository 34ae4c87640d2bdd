using System.Collections.Generic;
using UnityEngine;

public class syvelinGui3dTabListController : syvelinGui3dWidgetController, syvelinIGui3dTabListController
{
	syvelinGui3dList					_tabs;
	Transform							_contents;		// the driver of the contents
	Dictionary<syvelinIGui3dItem, syvelinIGui3dItem> _mapContents = new Dictionary<syvelinIGui3dItem, syvelinIGui3dItem>();

	public syvelinIGui3dListController tabsList { get { return _tabs.syvelinIGui3dListController; } }
	public Vector3 size { get { return _baseItem.size; } set { _baseItem.size = value; } }
	public Vector3 tabsSize { get; set; }
	public Vector2 tabContentCanvas { get; set; }
	public Vector3 driverLocalPosition { get { return _contents.localPosition; } set { _contents.localPosition = value; } }
	public syvelinGui3dTabListOnTabChangeCallback onTabChangeCallback { get; set; }

	// a tab after the last one: its room is tabSize.x wide and as high as the tabs, its item scale times that high
	public void AddGui3dItem(syvelinIGui3dItem oTab, Vector3 tabSize, float scale)
	{
		oTab.size = new Vector3(tabSize.x, tabsSize.y * scale, 0f);
		tabsList.AddGui3dItem(oTab, new Vector3(tabsList.driverSize.x, 0f, 0f), new Vector3(tabSize.x, tabsSize.y, 0f));
	}

	public void AddGui3dItemToTab(syvelinIGui3dItem oContent, syvelinIGui3dItem oTab)
	{
		oContent.transform.parent = _contents;
		oContent.transform.localPosition = Vector3.zero;
		oContent.layer = _baseItem.layer;
		oContent.isActive = (oTab == tabsList.selectedItem);
		_mapContents[oTab] = oContent;
		_childItems.Add(oContent);
	}

	public syvelinIGui3dItem Get3dItemTab(syvelinIGui3dItem oTab)
	{
		syvelinIGui3dItem oContent = null;
		if (oTab != null)
		{
			_mapContents.TryGetValue(oTab, out oContent);
		}
		return oContent;
	}

	// the contents take the canvas size here, once the owner has placed the list (its size callbacks follow)
	public void ForceUpdate()
	{
		foreach (syvelinIGui3dItem oContent in _mapContents.Values) { oContent.size = new Vector3(tabContentCanvas.x, tabContentCanvas.y, 0f); }
		_tabs.syvelinIGui3dItem.size = new Vector3(_baseItem.size.x, tabsSize.y, 0f);
		tabsList.ForceUpdate();
	}

	protected override void onAwakeWidget(GameObject oObj)
	{
		tabsSize = new Vector3(1f, 0.3f, 0f);
		tabContentCanvas = new Vector2(2f, 2f);
		_baseItem.isInteractive = false;	// the tabs and the contents take the touches

		_tabs = syvelinGui3dSystem.Create3dList(false);
		_tabs.name = "_tabsList";
		_tabs.transform.parent = oObj.transform;
		_tabs.transform.localPosition = new Vector3(0f, 0f, -0.01f);
		_tabs.syvelinIGui3dListController.onSelectionChangeCallback += on_tab_selected;
		_childItems.Add(_tabs.syvelinIGui3dItem);

		_contents = new GameObject("syvelinGui3dTabContents").transform;
		_contents.parent = oObj.transform;
		_contents.localPosition = new Vector3(0f, -tabsSize.y, 0f);
	}

	// the content of the selected tab in place of the lost one's
	void on_tab_selected(syvelinIGui3dListController sender, syvelinIGui3dItem selected, syvelinIGui3dItem lost)
	{
		syvelinIGui3dItem oSelected = Get3dItemTab(selected);
		syvelinIGui3dItem oLost = Get3dItemTab(lost);
		if (oLost != null) { oLost.isActive = false; }
		if (oSelected != null) { oSelected.isActive = true; }
		if (onTabChangeCallback != null)
		{
			onTabChangeCallback(this, oSelected, oLost);
		}
	}
}
