/*
 * Runs a 3D login-list widget whose parts are all created in onAwake and parented under one
 * GameObject: a background item, a text item, a title bar with left, center and right buttons, a
 * vertical scrolling list of login entries, and one shared item-view panel. In Normal mode the
 * right button adds an entry and opens it in the shared view. In Edit mode it deletes the entry
 * being shown. The left button closes the view and reports either an add or a change. Entries
 * report a start-login back through onStartLoginItem, which tracks the current and previous login.
 * Screen and size changes rebuild the layout: the title bar is kept at the top and the list fills
 * the rest.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The item argument can be null, for example in the stop callback on the first login, when there
/// was no previous login.
/// </summary>
public delegate void syvelinLogin2OnCallback(syvelinGui3dLogin2Controller sender,syvelinIGui3dLogin2ItemController currentItem);
/// <summary>
/// previousProperties is a copy made before the view closed, so handlers can compare the old values
/// with item.properties.
/// </summary>
public delegate void syvelinLogin2OnChangedCallback(syvelinGui3dLogin2Controller sender,syvelinIGui3dLogin2ItemController currentItem,syvelinLogin2ItemProperties previousProperties);

/// <summary>
/// Of the typed accessors below, only syvelinIGui3dLogin2Controller returns this and every other
/// one returns null, so callers can find out the kind of controller by testing for null.
/// </summary>
public class syvelinGui3dLogin2Controller : syvelinIGui3dBaseController,syvelinIGui3dLogin2Controller {
	
	private syvelinGui3dItem _baseItem;
	private syvelinGui3dMeshText _textItem;
	private syvelinGui3dList _loginList;
	private syvelinGui3dLogin2ItemView _loginItemView;
	/// <summary>
	/// Set only by onStartLoginItem; the login that was started most recently.
	/// </summary>
	private syvelinIGui3dLogin2ItemController _currentLogin;
	/// <summary>
	/// Holds the value _currentLogin had just before the latest start, which may be null.
	/// </summary>
	private syvelinIGui3dLogin2ItemController _previousLogin;
	private syvelinIGui3dLogin2ItemController _autoConncetLogin;
	/// <summary>
	/// Entry created by the right button that the left button has not yet confirmed; it decides
	/// whether onAddCallback or onChangedCallback fires.
	/// </summary>
	private syvelinIGui3dLogin2ItemController _newLogin;
	private syvelinGui3dBar _titleBar;
	/// <summary>
	/// Read later by onTitleBarRightClicked and by the right button's down handler, so it must
	/// match the icon set by SetTitleBarMode.
	/// </summary>
	private ELogin2TitelBarMode _eTitleBarMode;
	private syvelinLogin2OnCallback _onAddCallback;
	private syvelinLogin2OnCallback _onRemoveCallback;
	private syvelinLogin2OnChangedCallback _onChangedCallback;
	private syvelinLogin2OnCallback _onFavoriteCallback;
	private syvelinLogin2OnCallback _onStartLoginCallback;
	private syvelinLogin2OnCallback _onStopLoginCallback;
	
	public  syvelinIGui3dItem item { get{return _baseItem;}}
	public  syvelinIGui3dMeshText text { get{return _textItem;}}
	
	
	public syvelinIGui3dBackgroundController syvelinIGui3dBackgroundController {get{return null;}}
	public syvelinIGui3dBarGraphController syvelinIGui3dBarGraphController  {get{return null;}}
	public syvelinIGui3dNodeController syvelinIGui3dNodeController  {get{return null;}}
	public syvelinIGui3dAnchorPointController syvelinIGui3dAnchorPointController  {get{return null;}}
	public syvelinIGui3dButtonController syvelinIGui3dButtonController  {get{return null;}}
	public syvelinIGui3dTextController syvelinIGui3dTextController  {get{return null;}}
	public syvelinIGui3dLoginController syvelinIGui3dLoginController  {get{return null;}}
	public syvelinIGui3dLogin2Controller syvelinIGui3dLogin2Controller  {get{return this;}}
	public syvelinIGui3dLogin2ItemController syvelinIGui3dLogin2ItemController  {get{return null;}}
	public syvelinIGui3dSliderController syvelinIGui3dSliderController  {get{return null;}}
	public syvelinIGui3dTunerController syvelinIGui3dTunerController  {get{return null;}}
	public syvelinIGui3dTunerWeekController syvelinIGui3dTunerWeekController  {get{return null;}}
	public syvelinIGui3dButtonsBoxController syvelinIGui3dButtonsBoxController  {get{return null;}}
	public syvelinIGui3dDimmerController syvelinIGui3dDimmerController  {get{return null;}}
	public syvelinIGui3dMessageBoxController syvelinIGui3dMessageBoxController { get{return null;}}
	public syvelinIGui3dImageSnapshotController syvelinIGui3dImageSnapshotController { get{return null;}}
	public syvelinIGui3dColorController syvelinIGui3dColorController { get{return null;}}
	public syvelinIGui3dListController syvelinIGui3dListController { get{return null;}}
	public syvelinIGui3dTabListController syvelinIGui3dTabListController { get{return null;}}
	public syvelinIGui3dVideoStreamController syvelinIGui3dVideoStreamController { get{return null;}}

	/// <summary>
	/// One view instance is reused for every entry, and Show binds it to a single item at a time.
	/// </summary>
	public syvelinIGui3dLogin2ItemViewController sharedItemView { get{return _loginItemView.syvelinController; } }
	public syvelinIGui3dLogin2ItemController currentLogin {get{ return _currentLogin; }}
	public syvelinIGui3dLogin2ItemController previousLogin {get{ return _previousLogin; }}
	public syvelinIGui3dBarController titleBar {get { return _titleBar.syvelinController; }}
	
	/// <summary>
	/// Shows or hides the left button and swaps the right button's icon. Each icon is an atlas
	/// rectangle whose x,y give the texture size and z,w give the offset. onTitleBarRightClicked
	/// has no Back case, so in Back mode a right click does nothing.
	/// </summary>
	public void SetTitleBarMode(ELogin2TitelBarMode eMode)
	{
		_eTitleBarMode = eMode;
		switch(_eTitleBarMode)
		{
		case ELogin2TitelBarMode.Normal:
			_titleBar.syvelinController.left.item.isActive = false;
			Vector4 icoAdd = syvelinGui3dSystem.generalIcons.Get("add");
			_titleBar.syvelinController.right.item.mesh.textureSize = new Vector3(icoAdd.x,icoAdd.y);
			_titleBar.syvelinController.right.item.mesh.textureOffset = new Vector3(icoAdd.z,icoAdd.w);
			
			break;
		case ELogin2TitelBarMode.Back:
			_titleBar.syvelinController.left.item.isActive = true;
			Vector4 icoArrowUp = syvelinGui3dSystem.generalIcons.Get("arrow_up");
			_titleBar.syvelinController.right.item.mesh.textureSize = new Vector3(icoArrowUp.x,icoArrowUp.y);
			_titleBar.syvelinController.right.item.mesh.textureOffset = new Vector3(icoArrowUp.z,icoArrowUp.w);
			break;
		case ELogin2TitelBarMode.Edit:
			_titleBar.syvelinController.left.item.isActive = true;
			
			Vector4 icoDel = syvelinGui3dSystem.generalIcons.Get("delete");
			_titleBar.syvelinController.right.item.mesh.textureSize = new Vector3(icoDel.x,icoDel.y);
			_titleBar.syvelinController.right.item.mesh.textureOffset = new Vector3(icoDel.z,icoDel.w);
			break;
		}
	}
	
	/// <summary>
	/// Changes no state here; it only forwards to onFavoriteCallback when one is set.
	/// </summary>
	public void SetLoginFavorite(syvelinIGui3dLogin2ItemController oItem)
	{
		if(_onFavoriteCallback!=null)
			_onFavoriteCallback(this,oItem);
	}
	
	public  syvelinIGui3dLogin2ItemController AddLogin(syvelinLogin2ItemProperties itemProperties)
	{
		syvelinLogin2ItemProperties properties = itemProperties;
		// A copy is made only when the name is empty, and the copy gets the default name "Login".
		if(string.IsNullOrEmpty(itemProperties.name))
		{
            properties = new syvelinLogin2ItemProperties(itemProperties);
            properties.name = "Login";
		}
		// Passing null as the item makes every existing entry count as a clash. For example,
		// "Login" becomes "Login**" when both "Login" and "Login*" are already in the list.
		properties.name = ensure_no_duplicate_name(null, properties.name);
        syvelinIGui3dLogin2ItemController loginCtrl = syvelinGui3dSystem.Create3dLogin2Item ().syvelinController;
		// Entries are 0.4 high and as wide as the widget. update_presentation later changes only
		// their width.
		loginCtrl.item.size = new Vector3(_baseItem.size.x, 0.4f);
		loginCtrl.slideItem.item.mesh.scale = loginCtrl.editItem.item.mesh.scale = new Vector3 (1.0f,0.95f);
		loginCtrl.slideItem.item.mesh.Update();
		loginCtrl.editItem.item.mesh.Update();
		loginCtrl.item.mesh.Update();
		loginCtrl.properties = properties;
		loginCtrl.loginItem = this;
		loginCtrl.onLoginCallback += onStartLoginItem;
		
		// The result equals the number of children. With two children already in the list, the new
		// entry goes at y = -0.4 * 2 = -0.8, directly below the others.
		int index = _loginList.syvelinIGui3dListController.children.Count-1;
		
		index++;
		
		_loginList.syvelinIGui3dListController.AddGui3dItem(
					loginCtrl.item,
					new Vector3(0,0-(loginCtrl.item.size.y*index),0),
					new Vector3(loginCtrl.item.size.x,loginCtrl.item.size.y,loginCtrl.item.size.z));
		
		// Does not fire onAddCallback; that happens only through the left button for entries
		// created by the right button.
		_loginList.syvelinIGui3dListController.ForceUpdate();
		return loginCtrl;
	}
	
	public syvelinLogin2OnCallback onAddCallback { get { return _onAddCallback; } set { _onAddCallback=value; } }
	public syvelinLogin2OnCallback onRemoveCallback { get { return _onRemoveCallback; } set { _onRemoveCallback=value; } }
	public syvelinLogin2OnChangedCallback onChangedCallback { get { return _onChangedCallback; } set { _onChangedCallback=value; } }
	public syvelinLogin2OnCallback onFavoriteCallback { get { return _onFavoriteCallback; } set { _onFavoriteCallback=value; } }
	public syvelinLogin2OnCallback onStartLoginCallback { get { return _onStartLoginCallback; } set { _onStartLoginCallback=value; } }
	public syvelinLogin2OnCallback onStopLoginCallback { get { return _onStopLoginCallback; } set { _onStopLoginCallback=value; } }
	/// <summary>
	/// update presentation
	/// </summary>
	public void Update()
	{
		_loginList.syvelinIGui3dListController.ForceUpdate();
	}
	
	/// <summary>
	/// Must run before any other member, since it creates every part the other members use. The z
	/// offsets stack the parts: text and list at -0.01, title bar at -0.2 and shared view at -1.0.
	/// </summary>
	public void onAwake(GameObject oObj)
	{
		Vector3 offset = new Vector3(0,0,-0.01f);
		
		_baseItem = new syvelinGui3dItem();
		_baseItem.Init(oObj,oObj.GetComponent<BoxCollider>(),this);
		_baseItem.onScreenChangedCallback += onScreenChanged;
		_baseItem.onLayerChangedCallback += onLayerChanged;
		_baseItem.onSizeChangedCallback += onSizeChanged;
		_baseItem.onActiveCallback += onActive;
		_baseItem.onWillbeDeactivatedCallback += onWillbeDeactived;
		_baseItem.mesh.isTrasparent = true;
		_baseItem.mesh.color = syvelinGui3dSystem.backgroundColorWidget;
		_baseItem.mesh.cornerResolution = syvelinGui3dSystem.cornerResolutionWidget;
		_baseItem.mesh.cornerRadius = syvelinGui3dSystem.cornerRadiusWidget;
		_baseItem.mesh.Update();
		
		_textItem = new syvelinGui3dMeshText();
		_textItem.Init();
		_textItem.gameObject.name = "_txtItem";
		_textItem.text = string.Empty;
		_textItem.fontSize = syvelinGui3dSystem.fontSize;
		_textItem.anchor = TextAnchor.UpperCenter;
		_textItem.color = syvelinGui3dSystem.fontColor;
		_textItem.gameObject.transform.parent = oObj.transform;
		_textItem.gameObject.transform.localPosition = offset;
		
		// titlebar
		_titleBar = syvelinGui3dSystem.Create3dBar();
		_titleBar.name = "_titleBar";
		
		_titleBar.syvelinController.text.Update();
		_titleBar.gameObject.transform.parent = oObj.transform;
		_titleBar.gameObject.transform.localPosition = new Vector3(0,0,-0.2f);
		syvelinIGui3dBarController controller = _titleBar.syvelinController;
		Vector4 icon = Vector4.zero;
		controller.left.item.mesh.color = Color.white;
		controller.left.texture = syvelinGui3dSystem.generalIcons.texture;
		controller.left.textureSelected = syvelinGui3dSystem.generalIconsSelected.texture;
		// Hidden at first and shown again by SetTitleBarMode in Back and Edit mode.
		controller.left.item.isActive = false;
		controller.left.selected = false;
		controller.left.Update();
		icon = syvelinGui3dSystem.generalIcons.Get("arrow_left");
		controller.left.item.mesh.textureSize = new Vector3(icon.x,icon.y);
		controller.left.item.mesh.textureOffset = new Vector3(icon.z,icon.w);
		controller.left.onClickedCallback+=onTitleBarLeftClicked;
		// On press the button takes the selection color, and on release it goes back to white.
		controller.left.onDownCallback+=delegate(syvelinIGui3dButtonController oBtn) {oBtn.item.mesh.color=syvelinGui3dSystem.selectionColor;
                                                                                    oBtn.selected = true;
																					oBtn.Update();
                                                                                };
        controller.left.onUpCallback+=delegate(syvelinIGui3dButtonController oBtn) {oBtn.item.mesh.color=Color.white;
                                                                                    oBtn.selected = false;
																					oBtn.Update();
                                                                                };
		
		controller.center.item.mesh.color = Color.white;
		controller.center.texture = syvelinGui3dSystem.generalIcons.texture;
		controller.center.textureSelected = syvelinGui3dSystem.generalIconsSelected.texture;
		icon = syvelinGui3dSystem.generalIcons.Get("logo");
		controller.center.item.mesh.textureSize = new Vector3(icon.x,icon.y);
		controller.center.item.mesh.textureOffset = new Vector3(icon.z,icon.w);
		controller.center.selected = true;
		controller.center.item.selectionCallbacks.lostClickIfDragged = true;
		controller.center.Update();
		
		controller.right.item.mesh.color = Color.white;
		controller.right.texture = syvelinGui3dSystem.generalIcons.texture;
		controller.right.textureSelected = syvelinGui3dSystem.generalIconsSelected.texture;
		icon = syvelinGui3dSystem.generalIcons.Get("add");
		controller.right.item.mesh.textureSize = new Vector3(icon.x,icon.y);
		controller.right.item.mesh.textureOffset = new Vector3(icon.z,icon.w);
		controller.right.selected = false;
		controller.right.Update();
		controller.right.onClickedCallback+=onTitleBarRightClicked;
		// In Edit mode the right button deletes, so its press tint is red there and the selection
		// color in other modes.
		controller.right.onDownCallback+=delegate(syvelinIGui3dButtonController oBtn) {oBtn.item.mesh.color=_eTitleBarMode==ELogin2TitelBarMode.Edit?Color.red:syvelinGui3dSystem.selectionColor;
                                                                                    oBtn.selected = true;
                                                                                    oBtn.Update();
                                                                                };
        controller.right.onUpCallback+=delegate(syvelinIGui3dButtonController oBtn) {oBtn.item.mesh.color=Color.white;
                                                                                    oBtn.selected = false;
                                                                                    oBtn.Update();
                                                                                };
		
		_loginList = syvelinGui3dSystem.Create3dList(false);
		_loginList.name = "_loginList";
		
		
		_loginList.syvelinIGui3dListController.scrollVertical = true;
		_loginList.syvelinIGui3dListController.cursorEnabled = false;
		_loginList.syvelinIGui3dItem.mesh.color = syvelinGui3dSystem.defaultItemBackgroundColor;
		_loginList.syvelinIGui3dItem.mesh.Update();
		
		_loginList.transform.parent = oObj.transform;
		_loginList.transform.localPosition = offset;
		
		// Changed only after the list was placed, so only the shared view gets the -1.0 depth.
		offset.z = -1.0f;
		_loginItemView = syvelinGui3dSystem.Create3dLogin2ItemView();
		_loginItemView.name = "_sharedLoginItemView";
		_loginItemView.syvelinController.item.mesh.cornerResolution  =  syvelinGui3dSystem.cornerResolutionWidget;
		_loginItemView.syvelinController.item.mesh.cornerRadius  =  syvelinGui3dSystem.cornerRadiusWidget;
		_loginItemView.syvelinController.item.mesh.Update();
		_loginItemView.transform.parent = oObj.transform;
		_loginItemView.transform.localPosition = offset;
		// Stays inactive until Show is called on the view controller.
		_loginItemView.syvelinController.item.isActive = false;
		
	}
	
	
	public void onDestroy()
	{
		// Only the base item is terminated here; the child parts go with the parent GameObject
		// when Unity destroys it.
		_baseItem.Term();
	}
	private void onScreenChanged(float w,float h)
	{
		update_presentation();
	}
	/// <summary>
	/// Copies the root's new layer to the view, list, title bar and text, so they render in the
	/// same layer as the root.
	/// </summary>
	private void onLayerChanged(GameObject oObj,int previousLayer)
	{
		GameObject otherObj = _textItem.gameObject;
		int layer = oObj.layer;
		
		_loginItemView.syvelinController.item.layer = layer;
		_loginList.syvelinIGui3dItem.layer = layer;
		
		_titleBar.syvelinController.item.layer = layer;
		otherObj.layer = layer;
	}
	private void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize,Vector3 previousSize)
	{
		update_presentation();
	}
	
	private void onActive(syvelinIGui3dItem oObj) 
	{
		
	}
	
	
	private void onWillbeDeactived(syvelinIGui3dItem oObj)
	{
		// Before the widget is deactivated, the current login's slide text is reset to its stored
		// name.
		if(_currentLogin != null)
		{
			   _currentLogin.slideItem.text.text = _currentLogin.properties.name;
                _currentLogin.slideItem.text.Update();
		}
	}
	
	private void onTitleBarLeftClicked(syvelinIGui3dButtonController oBtn)
	{
		syvelinIGui3dLogin2ItemController item = _loginItemView.syvelinController.currentItem;
		// With no item bound to the view there is nothing to commit, and the view stays open.
		if(item==null) return;
		
		// The copy is taken before Hide, so it holds the values from before this commit and can be
		// passed to onChangedCallback.
		syvelinLogin2ItemProperties oldProperties = new syvelinLogin2ItemProperties(item.properties);
		_loginItemView.syvelinController.Hide ();
		SetTitleBarMode(ELogin2TitelBarMode.Normal);
		syvelinLogin2ItemProperties currentProperties = item.properties;
		// An empty name goes back to the previous one. The item itself is then excluded from the
		// clash check, so keeping its own name is not a clash.
		if(string.IsNullOrEmpty(currentProperties.name))
			currentProperties.name = oldProperties.name;
		currentProperties.name = ensure_no_duplicate_name(item,currentProperties.name);
		// Assigned back so the item's setter gets the repaired name.
		item.properties = currentProperties;
		
		// A confirmed new entry fires onAddCallback once and clears _newLogin. Any other entry
		// fires onChangedCallback with the old values.
		if(item == _newLogin)
		{
			_newLogin = null;
			if(_onAddCallback!=null)
                _onAddCallback(this,item);
		}
		else
		{
			if(_onChangedCallback!=null)
                _onChangedCallback(this,item,oldProperties);
		}
	}
	private void onTitleBarRightClicked(syvelinIGui3dButtonController oBtn)
	{
		switch(_eTitleBarMode)
		{
		case ELogin2TitelBarMode.Normal:
			// Starts from default properties with the default background texture. AddLogin then
			// names the entry "Login", made unique.
			syvelinLogin2ItemProperties itemProperties = new syvelinLogin2ItemProperties();
			itemProperties.texture = syvelinGui3dSystem.defaultBackgroundTexture;
			
			syvelinIGui3dLogin2ItemController _login = AddLogin(itemProperties);
			_newLogin = _login;
			_loginItemView.syvelinController.Show (_login);
			break;
		case ELogin2TitelBarMode.Edit:
			// The entry to delete is whatever the shared view is showing at the moment.
			syvelinIGui3dLogin2ItemController current = _loginItemView.syvelinController.currentItem;
			_loginItemView.syvelinController.Hide();
			SetTitleBarMode(ELogin2TitelBarMode.Normal);
			
			// The entry leaves the list and the list is relaid out before onRemoveCallback runs,
			// so handlers see the list without it.
			_loginList.syvelinIGui3dListController.RemoveGui3dItem(current.item);
			_loginList.syvelinIGui3dListController.ForceUpdate();
			
			
			if(_onRemoveCallback!=null)
   				 _onRemoveCallback(this,current);
			
			// Unity's Object.Destroy is deferred to the end of the frame, so the removed item is
			// still valid inside the remove callback.
			UnityEngine.Object.Destroy(current.item.gameObject);
			break;
		}
	}
	
	/// <summary>
	/// Fires stop for the previous login before start for the new one. The stop callback runs on
	/// every call, even when the previous login is null or is the same item. A null oItem clears
	/// _currentLogin and fires only stop.
	/// </summary>
	private  void onStartLoginItem(syvelinIGui3dLogin2ItemController oItem)
	{
		_previousLogin = _currentLogin;
		
		
		if(_onStopLoginCallback!=null)
			_onStopLoginCallback(this,_previousLogin);
		
		_currentLogin = oItem;
		
		
		if(_currentLogin != null && _onStartLoginCallback!=null)
		   _onStartLoginCallback(this,_currentLogin);
	}
	
	
	/// <summary>
	/// Recursive: each clash adds "*" and starts the scan over from the first child. Children that
	/// are not login entries are skipped. string.Equals compares ordinally, so "login" and "Login"
	/// do not clash.
	/// </summary>
	private string ensure_no_duplicate_name(syvelinIGui3dLogin2ItemController item,string name)
	{
		
		List<syvelinIGui3dItem> children = _loginList.syvelinIGui3dListController.children;
		for(int i=0 ; i<children.Count ; i++)
		{
			syvelinIGui3dLogin2ItemController otherItem  = children[i].controller.syvelinIGui3dLogin2ItemController;
			if(otherItem == null)
				continue;
			if((string.Equals(otherItem.properties.name,name) && item != otherItem))
			   return ensure_no_duplicate_name(item,name+"*");
		}
		return name;
	}
	
	/// <summary>
	/// Called on screen and size changes. The title bar gets the full width at a height of 0.2, and
	/// the list moves to y = -0.2 and takes the rest. For a widget 2.0 high, the list becomes 1.8
	/// high.
	/// </summary>
	void update_presentation()
	{
		_baseItem.mesh.Update();	
		_textItem.containerSize = _baseItem.size;
		// The corner radius is used as an inset, so the text starts inside the rounded corner.
		_textItem.offset = new Vector3 (_baseItem.mesh.cornerRadius,-_baseItem.mesh.cornerRadius);
		_textItem.Update();
		
		
		Vector3 itemSize = _baseItem.size;
		itemSize.y = 0.2f;
		_titleBar.syvelinController.item.size = itemSize;
		
		itemSize.y = _baseItem.size.y-_titleBar.syvelinController.item.size.y;
		Vector3 vec = _loginList.syvelinIGui3dItem.transform.localPosition;
		vec.y = -_titleBar.syvelinController.item.size.y;
		_loginList.syvelinIGui3dItem.transform.localPosition = vec;
		_loginList.syvelinIGui3dItem.size = itemSize;
		
		List<syvelinIGui3dItem> children = _loginList.syvelinIGui3dListController.children;
		syvelinIGui3dItem item;
		// Children take the list's new width and keep their own height, so entries added at 0.4
		// stay 0.4 high.
		for(int i=0;i<children.Count;i++)
        {
			item = children[i];
			item.size = new Vector3(itemSize.x,item.size.y);
		}
		
		_loginList.syvelinIGui3dListController.ForceUpdate();
		
	}
}
