/*
 * Drives one entry of a 3D login list: a slidable name button carrying a favorite star and a drop
 * shadow, with a red edit button placed behind it. onAwake builds the whole child hierarchy on the
 * host MonoBehaviour's GameObject and wires the base item's screen, layer and size events to the
 * layout and layer code below. A left gesture on the slide button enters edit mode and starts
 * "co_open". A right gesture, ExitFromEditMode, or a click while in edit mode starts "co_close". A
 * click outside edit mode hands the item to onLoginCallback. Setting properties repaints the slide
 * button and the star, so it needs onAwake to have run first.
 */
using UnityEngine;

//=====================================================================================================================
public class syvelinGui3dLogin2ItemController : syvelinIGui3dBaseController, syvelinIGui3dLogin2ItemController
{
	private MonoBehaviour						_behaviour					= null;
	private syvelinGui3dItem						_baseItem					= null;
	private syvelinGui3dMeshText					_textItem					= null;
	private syvelinIGui3dBackgroundController		_shadow						= null;
	private syvelinIGui3dLogin2Controller			_loginItemRef				= null;
	private syvelinIGui3dButtonController			_slideItem					= null;
	private syvelinIGui3dButtonController			_favoriteItem				= null;
	private syvelinIGui3dButtonController			_editItem					= null;
	private syvelinIGui3dButtonController			_editIcon					= null;
	/// <summary>
	/// Starts as a default instance, so the getter never returns null until a caller assigns null
	/// through the setter.
	/// </summary>
	private syvelinLogin2ItemProperties				_properties					= new syvelinLogin2ItemProperties();
	private bool								_isInEditMode				= false;
	private syvelinLogin2ItemOnLoginCallback		_onLoginCallback			= null;
	
	//-----------------------------------------------------------------------------------------------------------------
	#region syvelinIGui3dController
	//-----------------------------------------------------------------------------------------------------------------
	public syvelinIGui3dItem item																	{ get { return _baseItem; } }
	public syvelinIGui3dMeshText text																{ get { return _textItem; } }
	
	/// <summary>
	/// Each accessor in this block returns this only for its own controller type and null for every
	/// other type, so callers can use it as a typed cast.
	/// </summary>
	public syvelinIGui3dBackgroundController syvelinIGui3dBackgroundController							{ get { return null; } }
	public syvelinIGui3dBarGraphController syvelinIGui3dBarGraphController								{ get { return null; } }
	public syvelinIGui3dNodeController syvelinIGui3dNodeController										{ get { return null; } }
	public syvelinIGui3dAnchorPointController syvelinIGui3dAnchorPointController						{ get { return null; } }
	public syvelinIGui3dButtonController syvelinIGui3dButtonController									{ get { return null; } }
	public syvelinIGui3dTextController syvelinIGui3dTextController										{ get { return null; } }
	public syvelinIGui3dLoginController syvelinIGui3dLoginController									{ get { return null; } }
	public syvelinIGui3dLogin2Controller syvelinIGui3dLogin2Controller									{ get { return null; } }
	public syvelinIGui3dLogin2ItemController syvelinIGui3dLogin2ItemController							{ get { return this; } }
	public syvelinIGui3dSliderController syvelinIGui3dSliderController									{ get { return null; } }
	public syvelinIGui3dTunerController syvelinIGui3dTunerController									{ get { return null; } }
	public syvelinIGui3dTunerWeekController syvelinIGui3dTunerWeekController							{ get { return null; } }
	public syvelinIGui3dButtonsBoxController syvelinIGui3dButtonsBoxController							{ get { return null; } }
	public syvelinIGui3dDimmerController syvelinIGui3dDimmerController									{ get { return null; } }
	public syvelinIGui3dMessageBoxController syvelinIGui3dMessageBoxController							{ get { return null; } }
	public syvelinIGui3dImageSnapshotController syvelinIGui3dImageSnapshotController					{ get { return null; } }
	public syvelinIGui3dColorController syvelinIGui3dColorController									{ get { return null; } }
	public syvelinIGui3dListController syvelinIGui3dListController										{ get { return null; } }
	public syvelinIGui3dTabListController syvelinIGui3dTabListController								{ get { return null; } }
	public syvelinIGui3dVideoStreamController syvelinIGui3dVideoStreamController							{ get { return null; } }
	//-----------------------------------------------------------------------------------------------------------------
	#endregion
	
	//-----------------------------------------------------------------------------------------------------------------
	#region syvelinIGui3dLogin2ItemController
	//-----------------------------------------------------------------------------------------------------------------
	public bool isInEditMode																	{ get { return _isInEditMode; } }
	public syvelinIGui3dButtonController slideItem													{ get { return _slideItem; } }
	public syvelinIGui3dButtonController favoriteItem												{ get { return _favoriteItem; } }
	public syvelinIGui3dButtonController editItem													{ get { return _editItem; } }
	public syvelinLogin2ItemProperties properties													{ get { return _properties; }
																								  // Assigning pushes the new values to the visible
																								  // meshes at once via set_properties, which
																								  // dereferences _slideItem and _favoriteItem, so this
																								  // setter must not run before onAwake.
																								  set { _properties = value; set_properties(); } }
	public syvelinIGui3dLogin2Controller loginItem													{ get { return _loginItemRef; } set { _loginItemRef = value; } }
	public syvelinLogin2ItemOnLoginCallback onLoginCallback											{ get { return _onLoginCallback; } set { _onLoginCallback = value; } }
	
	/// <summary>
	/// Stopping all coroutines first keeps an open and a close animation from running at the same
	/// time. StartCoroutine with a string resolves the method by name on _behaviour and is only
	/// attempted while the item is active in the hierarchy.
	/// </summary>
	public void ExitFromEditMode()
	{
		_behaviour.StopAllCoroutines();
		
		if(_baseItem.isActiveInHierarchy)
		{
			_behaviour.StartCoroutine("co_close");
		}
	}
	//-----------------------------------------------------------------------------------------------------------------
	#endregion
	
	//-----------------------------------------------------------------------------------------------------------------
	#region onAwake-onDestroy
	//-----------------------------------------------------------------------------------------------------------------
	public void onAwake(MonoBehaviour behaviour)
	{
		// The host behaviour is kept because it runs the co_open and co_close coroutines and owns
		// the root GameObject.
		_behaviour = behaviour;
		
		GameObject go = _behaviour.gameObject;
		// Children are stacked by local z. The text sits at -0.01 and the slide button at -0.02,
		// the favorite star at -0.02 relative to the slide, and the shadow at -0.011 relative to
		// the slide. The edit button is at +0.02 and its icon a further +0.01, so the edit layer
		// lies on the opposite z side from the slide layer.
		Vector3 currentPosition = new Vector3(0, 0, -1e-2f);
		
		_baseItem = new syvelinGui3dItem();
		_baseItem.Init(go, go.GetComponent<BoxCollider>(), this);
		_baseItem.onScreenChangedCallback += onScreenChanged;
		_baseItem.onLayerChangedCallback += onLayerChanged;
		_baseItem.onSizeChangedCallback += onSizeChanged;
		// The root only hosts the children and receives events; its own mesh is transparent and it
		// takes no input.
		_baseItem.isInteractive = false;
		_baseItem.mesh.isTrasparent = true;
		_baseItem.mesh.Update();
		
		_textItem = new syvelinGui3dMeshText();
		_textItem.Init();
		_textItem.editable = false;
		_textItem.gameObject.transform.parent = go.transform;
		_textItem.gameObject.transform.localPosition = currentPosition;
		currentPosition.z -= 1e-2f;
		
		_slideItem = syvelinGui3dSystem.Create3dButton().syvelinController;
		_slideItem.item.gameObject.name = "_slideItem";
		_slideItem.item.isGesturable = true;
		// The gesture handler and the selection callbacks together give the slide button both
		// swipe handling (edit mode) and tap handling (login).
		_slideItem.item.onGestureCallback += onMainGesture;
		_slideItem.item.selectionCallbacks.lostClickIfDragged = true;
		_slideItem.item.selectionCallbacks.onDownCallback += onMainDown;
		_slideItem.item.selectionCallbacks.onUpCallback += onMainUp;
		_slideItem.item.selectionCallbacks.onClickedCallback += onMainClicked;
		_slideItem.item.selectionCallbacks.onLostClickCallback += onMainLost;
		_slideItem.item.gameObject.transform.parent = go.transform;
		_slideItem.item.gameObject.transform.localPosition = currentPosition;
		_slideItem.text.editable = false;
		_slideItem.text.fontSize = syvelinGui3dSystem.fontSize * 1.5f;
		_slideItem.text.anchor = TextAnchor.MiddleCenter;
		_slideItem.text.color = syvelinGui3dSystem.fontColor;
		_slideItem.text.fontStyle = FontStyle.Bold;
		_slideItem.text.Update();
		
		_shadow = syvelinGui3dSystem.Create3dBackground().syvelinController;
		_shadow.item.gameObject.name = "_shadow";
		_shadow.item.isInteractive = false;
		_shadow.item.mesh.color = Color.black;
		_shadow.item.mesh.texture = syvelinGui3dSystem.defaultCircleShadowTexture;
		_shadow.text.gameObject.SetActive(false);
		// Parenting the shadow to the slide button makes it move with the slide rather than with
		// the root.
		_shadow.item.gameObject.transform.parent = _slideItem.item.transform;
		_shadow.item.gameObject.transform.localPosition = new Vector3(0, 0, -1.1e-2f);
		
		_favoriteItem = syvelinGui3dSystem.Create3dButton().syvelinController;
		_favoriteItem.item.gameObject.name = "_favoriteItem";
		_favoriteItem.item.mesh.color = Color.white;
		_favoriteItem.item.mesh.texture = syvelinGui3dSystem.generalIcons.texture;
		// These delegates give press feedback by tinting the star with the selection colour while
		// it is held down and restoring white on release.
		_favoriteItem.onUpCallback += delegate(syvelinIGui3dButtonController oBtn)
		{
			_favoriteItem.item.mesh.color = Color.white;
		};
		_favoriteItem.onDownCallback += delegate(syvelinIGui3dButtonController oBtn)
		{
			_favoriteItem.item.mesh.color = syvelinGui3dSystem.selectionColor;
		};
		// The atlas rectangle is packed as size in x,y and offset in z,w, and those values are
		// copied into the mesh UV size and offset.
		Vector4 uvStarted = syvelinGui3dSystem.generalIcons.Get("starred");
		_favoriteItem.item.mesh.textureSize = new Vector2(uvStarted.x, uvStarted.y);
		_favoriteItem.item.mesh.textureOffset = new Vector2(uvStarted.z, uvStarted.w);
		_favoriteItem.texture = syvelinGui3dSystem.generalIcons.texture;
		_favoriteItem.textureSelected = syvelinGui3dSystem.generalIconsSelected.texture;
		_favoriteItem.item.selectionCallbacks.lostClickIfDragged = true;
		_favoriteItem.onClickedCallback += onFavoriteCliecked;
		_favoriteItem.item.gameObject.transform.parent = _slideItem.item.gameObject.transform;
		_favoriteItem.item.gameObject.transform.localPosition = currentPosition;
		// With parentNotify set, selections on the star reach the slide button's onChildrenNotify.
		// The handler below passes them on to the root's listener only when one is attached, so
		// the star's events climb two levels.
		_favoriteItem.item.selectable.parentNotify = true;
		_slideItem.item.selectable.onChildrenNotify += delegate(syvelinSelectionManager.SelectionData oData)
		{
			if(_baseItem.selectable.onChildrenNotify != null)
			{
				_baseItem.selectable.onChildrenNotify(oData);
			}
		};
		
		_editItem = syvelinGui3dSystem.Create3dButton().syvelinController;
		_editItem.item.gameObject.name = "_editItem";
		_editItem.item.gameObject.transform.parent = go.transform;
		_editItem.item.gameObject.transform.localPosition = new Vector3(0, 0, 2e-2f);
		// The edit icon is non-interactive, so these handlers on the edit button mirror its
		// pressed state onto the icon.
		_editItem.onUpCallback += delegate(syvelinIGui3dButtonController oBtn)
		{
			_editIcon.selected = false;
			_editIcon.Update();
		};
		_editItem.onDownCallback += delegate(syvelinIGui3dButtonController oBtn)
		{
			_editIcon.selected = true;
			_editIcon.Update();
		};
		_editItem.onClickedCallback += onEditClicked;
		_editItem.item.mesh.color = Color.red;
		_editItem.text.color = Color.white;
		
		_editIcon = syvelinGui3dSystem.Create3dButton().syvelinController;
		_editIcon.item.gameObject.name = "_editIcon";
		_editIcon.item.gameObject.transform.parent = _editItem.item.transform;
		_editIcon.item.gameObject.transform.Translate(0, 0, 1e-2f);
		_editIcon.item.isInteractive = false;
		_editIcon.texture = syvelinGui3dSystem.generalIcons.texture;
		_editIcon.textureSelected = syvelinGui3dSystem.generalIconsSelected.texture;
		uvStarted = syvelinGui3dSystem.generalIcons.Get("edit");
		_editIcon.item.mesh.textureSize = new Vector3(uvStarted.x, uvStarted.y);
		_editIcon.item.mesh.textureOffset = new Vector3(uvStarted.z, uvStarted.w);
		_editIcon.Update();
	}
	
	/// <summary>
	/// Only the base item is terminated here; the child controllers created in onAwake are not torn
	/// down by this method.
	/// </summary>
	public void onDestroy()
	{
		_baseItem.Term();
	}
	
	public void onStartEditModeCallback()
	{
		_isInEditMode = true;
	}
	
	public void onEndEditModeCallback()
	{
		_isInEditMode = false;
	}
	//-----------------------------------------------------------------------------------------------------------------
	#endregion
	
	//-----------------------------------------------------------------------------------------------------------------
	#region private
	//-----------------------------------------------------------------------------------------------------------------
	private void onScreenChanged(float w, float h)
	{
		update_presentation();
	}
	
	/// <summary>
	/// A layer change on the root is copied to every child so that all parts render on the same
	/// layer as the root.
	/// </summary>
	private void onLayerChanged(GameObject oObj, int previousLayer)
	{
		GameObject oText = _textItem.gameObject;
		int iLayer = oObj.layer;
		
		_shadow.item.layer = iLayer;
		_editIcon.item.layer = iLayer;
		_editItem.item.layer = iLayer;
		_favoriteItem.item.layer = iLayer;
		_slideItem.item.layer = iLayer;
		oText.layer = iLayer;
	}
	
	private void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
	{
		update_presentation();
	}
	
	/// <summary>
	/// The selection colour's alpha is forced to 1, so the pressed tint stays fully opaque even if
	/// the system colour is translucent.
	/// </summary>
	private void onMainDown(syvelinSelectionManager.SelectionData oData)
	{
		Color textColor = syvelinGui3dSystem.selectionColor;
		
		textColor.a = 1;
		
		_slideItem.text.color = textColor;
		_slideItem.item.mesh.color = textColor;
		_slideItem.text.Update();
	}
	
	/// <summary>
	/// Releasing and losing the click both restore the colours stored in _properties. They do not
	/// restore the pre-press colours, so properties must be current.
	/// </summary>
	private void onMainUp(syvelinSelectionManager.SelectionData oData)
	{
		_slideItem.item.mesh.color = _properties.color;
		_slideItem.text.color = _properties.nameColor;
		_slideItem.text.Update();
	}
	
	/// <summary>
	/// The same tap either logs in or, while in edit mode, closes the item. So a tap on an open
	/// item closes it and does not log in.
	/// </summary>
	private void onMainClicked(syvelinSelectionManager.SelectionData oData)
	{
		if(_isInEditMode == false)
		{
			if(_onLoginCallback != null)
			{
				_onLoginCallback(this);
			}
		}
		else
		{
			_behaviour.StopAllCoroutines();
			
			if(_baseItem.isActiveInHierarchy)
			{
				_behaviour.StartCoroutine("co_close");
			}
		}
	}
	
	private void onMainLost(syvelinSelectionManager.SelectionData oData)
	{
		_slideItem.item.mesh.color = _properties.color;
		_slideItem.text.color = _properties.nameColor;
		_slideItem.text.Update();
	}
	
	private void onMainGesture(syvelinGestureCallbacks sender, syvelinGestureCallbacks.EGesture eGesture)
	{
		switch(eGesture)
		{
			// Only the left swipe sets _isInEditMode here. The right swipe starts the close
			// animation and leaves the flag unchanged; it is otherwise cleared by
			// onEndEditModeCallback.
			case syvelinGestureCallbacks.EGesture.Left:
				_isInEditMode = true;
				
				_behaviour.StopAllCoroutines();
				
				if(_baseItem.isActiveInHierarchy)
				{
					_behaviour.StartCoroutine("co_open");
				}
				break;
				
			case syvelinGestureCallbacks.EGesture.Right:
				_behaviour.StopAllCoroutines();
				
				if(_baseItem.isActiveInHierarchy)
				{
					_behaviour.StartCoroutine("co_close");
				}
				break;
		}
	}
	
	private void onFavoriteCliecked(syvelinIGui3dButtonController oFavorite)
	{
		// Flip the star's state first. The stored favorite flag and the login controller are then
		// updated only when the new state differs from the flag, so a click that ends up matching
		// the flag sends no notification.
		oFavorite.selected = !oFavorite.selected;
		oFavorite.Update();
		
		if(_properties.favorite != oFavorite.selected)
		{
			_properties.favorite = oFavorite.selected;
			_loginItemRef.SetLoginFavorite(this);
		}
	}
	
	private void onEditClicked(syvelinIGui3dButtonController oEdit)
	{
		if(_loginItemRef != null)
		{
			_loginItemRef.sharedItemView.Show(this);
		}
	}
	
	//-----------------------------------------------------------------------------------------------------------------
	
	private void set_properties()
	{
		Color color = _properties.color;
		
		_slideItem.item.mesh.maskColor = color;
		_slideItem.item.mesh.color = color;
		// A mask weight of 0 combined with mask colour equal to the base colour leaves the slide
		// button's tint equal to the configured colour.
		_slideItem.item.mesh.maskColorWeight = 0;
		_slideItem.item.mesh.texture = _properties.texture;
		_slideItem.text.text = _properties.name;
		_slideItem.text.color = _properties.nameColor;
		_slideItem.text.Update();
		_favoriteItem.selected = _properties.favorite;
		_favoriteItem.Update();
	}
	
	/// <summary>
	/// Re-layouts every child from the root size. Example for a root of 10x2: the slide and shadow
	/// become 10x2 and the star becomes 1x1 at x=9. The edit button becomes 2.5x2 at x=7.5, and its
	/// icon becomes 0.5x0.5 at (1.0, -0.75).
	/// </summary>
	private void update_presentation()
	{
		_baseItem.mesh.Update();
		// The text's container tracks the root, and its offset of one corner radius right and down
		// keeps the text clear of the rounded corner.
		_textItem.containerSize = _baseItem.size;
		_textItem.offset = new Vector3(_baseItem.mesh.cornerRadius,
									   -_baseItem.mesh.cornerRadius,
									   0);
		_textItem.Update();
		
		_slideItem.item.size = _baseItem.size;
		_shadow.item.size = _baseItem.size;
		
		Vector3 point = Vector3.zero;
		
		Vector3 size  = _slideItem.item.size;
		// The star is square, with a side of one tenth of the slide width; y is copied from the
		// scaled x.
		size.x *= 1e-1f;
		size.y = size.x;
		_favoriteItem.item.size = size;
		point = _favoriteItem.item.transform.localPosition;
		// Half of the difference between the item size and the mesh's scaled height, negated,
		// gives the star's vertical offset. When both heights are equal the star stays at y=0.
		point.y = (_slideItem.item.size.y - _slideItem.item.mesh.size.y * slideItem.item.mesh.scale.y) * -0.5f;
		point.x = _slideItem.item.size.x - size.x;
		_favoriteItem.item.transform.localPosition = point;
		
		size  = _baseItem.size;
		// The edit button keeps the root's full height but takes a quarter of its width.
		size.x *= .25f;
		_editItem.item.size = size;
		
		Vector3 iSize = size;
		// The icon is a square based on the edit button's height, then scaled to a quarter, so it
		// is 0.5 when the height is 2.
		iSize.x = iSize.y;
		iSize *= .25f;
		_editIcon.item.size = iSize;
		
		Vector3 iPoint = _editIcon.item.transform.localPosition;
		// Half the button size minus half the icon size shifts the icon from the button's centre
		// toward one corner.
		iPoint.x = size.x * .5f - iSize.x * .5f;
		iPoint.y = -(size.y * .5f - iSize.y * .5f);
		_editIcon.item.transform.localPosition = iPoint;
		
		point = _editItem.item.transform.localPosition;
		// The edit button is placed at the root width minus its own width, matching the star,
		// which uses its own width in the same way.
		point.x = _baseItem.size.x - size.x;
		_editItem.item.transform.localPosition = point;
	}
	//-----------------------------------------------------------------------------------------------------------------
	#endregion
}
