/*
 * Pairs a 3d button with a modal dimmer widget for a light that has an on/off switch and an
 * intensity. Clicking the button opens the widget. Switch changes and finished intensity changes
 * are sent through two parameter controllers, and values arriving from those controllers update
 * the widget without being sent back. After each change, refresh_status either restores the saved
 * state 0 look while a reply is pending, or copies the on or off switch's look onto the button,
 * labelled "Off" or with the intensity text.
 */
using UnityEngine;

/** Script that controls a rectangular 3d button and a dimmer widget */
public class syvelinEdenWidgetDimmer : MonoBehaviour {
	public syvelinIEdenParameterController syvelinIEdenParameterControllerSwitch
	{
		get
		{
			return _edenControllerSwitch;
		}
	}
	
	public syvelinIEdenParameterController syvelinIEdenParameterControllerIntensity
	{
		get
		{
			return _edenControllerIntensity;
		}
	}
	
	private syvelinEdenParameterController _edenControllerSwitch = new syvelinEdenParameterController();	
	private syvelinEdenParameterController _edenControllerIntensity = new syvelinEdenParameterController();	
	
	public syvelinIEdenConponentGui syvelinIEdenConponentGui
	{
		get
		{
			return _componentGui;
		}
	}
	
	public syvelinIGui3dDimmerController syvelinIGui3dDimmerController
	{
		get	
		{ 
			return _dimmer.syvelinController; 
		}
	}
	
	private syvelinEdenConponentGui _componentGui = new syvelinEdenConponentGui();
	
	/// <summary>
	/// Created only with the Eve skin, and only used under that skin.
	/// </summary>
	private syvelinGui3dButton		_background;
	private syvelinGui3dButton 		_btn;
	private syvelinGui3dDimmer		_dimmer;
	private syvelinGui3dDimmerController _controller;
	
	/** UI State */
	public class State
	{
		/// <summary>
		/// Snapshot of the button's look, filled by syvelin_OnSaveCurrentState and reapplied by
		/// waiting_state; the save leaves isColored at false.
		/// </summary>
		public bool 		isColored;
		public Texture2D 	texture	= null;
		public Vector2 		textureOffset	= Vector2.zero;
		public Vector2 		textureSize	= Vector2.zero;
		public Color		color = Color.white;
		public Color		textColor = Color.white;
	}
	
	/**
		Implementation of the MonoBehaviour interface
	*/
	
	/** called automatically by unity3d **/
	private void Awake() 
	{
		useGUILayout = false;
		_edenControllerSwitch.onDataCallback += new syvelinEdenParameterController.PtrOnData(syvelin_eden_switch_OnData);	
		_edenControllerIntensity.onDataCallback += new syvelinEdenParameterController.PtrOnData(syvelin_eden_intensity_OnData);	
		

		// store the button component
		_btn = GetComponent<syvelinGui3dButton>(); 
		_btn.syvelinController.item.selectionCallbacks.onClickedCallback += new syvelinSelectionCallbacks.syvelinOnClickedCallback(syvelin_OnClicked);
		// Registered so the component GUI can obtain a State snapshot of the button's current
		// look.
		_componentGui.onSaveCurrentStateCallback += new syvelinEdenConponentGui.syvelinOnSaveCurrentStateCallback(syvelin_OnSaveCurrentState);
		// create the dimmer 3d widget
		_dimmer = syvelinGui3dSystem.Create3dDimmer();
		_dimmer.transform.parent = transform;
		// Placed one unit in front of the camera along z with intensity 0, then hidden until the
		// button is clicked.
		_dimmer.transform.position = new Vector3( 0.0f, 0.0f, syvelinGui3dSystem.mainCamera.transform.position.z + 1.0f);
		_controller = _dimmer.syvelinController;
		_controller.onSwitchChanged += new syvelinDimmerSwitchOnChangedCallback(syvelin_OnSwitchChanged);
		_controller.onIntensityChangedEnd += new syvelinDimmerOnIntensityChangedEndCallback(syvelin_OnIntensityEnd);
		_controller.item.layer = _btn.syvelinController.item.layer;
		_controller.intensity.value = 0.0f;
		_controller.Update();
		_dimmer.gameObject.SetActive(false);
		
		// The background plate exists only with the Eve skin; waiting_state checks the same skin
		// before using it.
		if( syvelinGui3dSystem.skin == syvelinGui3dSystem.ESkin.Eve )
		{
			_background = syvelinGui3dSystem.Create3dButton();
	  		_background.name = "_background";
			_background.transform.parent = this.transform;
			_background.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.01f);
			syvelinIGui3dButtonController _oCtrl = _background.syvelinController;
			_oCtrl.item.isInteractive = false;
			_oCtrl.item.mesh.color = syvelinGui3dSystem.defaultItemBackgroundColor;
			_oCtrl.item.mesh.texture = syvelinGui3dSystem.defaultItemBackgroundTexture;
			_btn.syvelinController.item.onSizeChangedCallback += delegate(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) { _oCtrl.item.size = newSize;};
		}
	}

	/** called automatically by unity3d **/
	private void Start () 
	{
		
	}
	
	/** called automatically by unity3d **/
	private void Update () 
	{
		
	}
	
	/** called automatically by unity3d when the object is enable **/
	void OnEnable()
    {
		refresh_status();
    }
	
	/** called automatically by unity3d when the object is disable **/
	void OnDisable()
    {
		
    }
	
	/**
		Generic events callback section
	*/
	
	private void syvelin_OnClicked( syvelinSelectionManager.SelectionData oData )
	{
		syvelin_show_widget(true);
		syvelinGui3dSystem.SetBlurredBackground( _controller.item );
	}
	
	private void syvelin_OnSwitchChanged( byte value )
	{
		// Sends the widget's selectedSwitch rather than the callback argument.
		_edenControllerSwitch.SendValue(_controller.selectedSwitch);
		refresh_status();
	}
	
	private void syvelin_OnIntensityEnd( float value )
	{
		// Only the end of an intensity change is sent, so one change yields a single value.
		_edenControllerIntensity.SendValue(value);
		refresh_status();
	}
	
	private void syvelin_eden_switch_OnData( syvelin.Eden.IFrame iFrame )
	{
		// Incoming values are written to the widget directly, so they are not sent back.
		_controller.selectedSwitch = iFrame.GetAsUChar();
		refresh_status();
	}
	
	private void syvelin_eden_intensity_OnData( syvelin.Eden.IFrame iFrame )
	{
		_controller.intensity.value = iFrame.GetAsFloat();
		refresh_status();
	}
	
	private State syvelin_OnSaveCurrentState( int id )
	{
		State oState = new State();
		oState.textureOffset 	= _btn.syvelinController.item.mesh.textureOffset;
		oState.textureSize 		= _btn.syvelinController.item.mesh.textureSize;
		oState.texture 			= _btn.syvelinController.item.mesh.texture;
		oState.color 			= _btn.syvelinController.item.mesh.color;
		oState.textColor 		= _btn.syvelinController.text.color;
		return oState;
	}
	
	private void syvelin_show_widget( bool bShow = true )
	{
		// Showing resets the dimmer's world scale, centres it on screen at z 0 and opens a modal
		// region whose lost-focus callback hides it again.
		if( bShow == true )
		{
			_dimmer.gameObject.SetActive(bShow);
			Vector3 oScaleOrg = _controller.item.transform.lossyScale;
			Vector3 newScale = _controller.item.transform.localScale;
			// Dividing local by world scale cancels parent scaling: under a parent scale of 2,
			// local 1 becomes 0.5, giving world scale 1.
			newScale.x /= oScaleOrg.x; 
			newScale.y /= oScaleOrg.y; 
			newScale.z /= oScaleOrg.z;
			_controller.item.transform.localScale = newScale;
			_controller.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
			Vector3 pos = _controller.item.transform.position;
			pos.z = 0.0f;
			_controller.item.transform.position = pos;
			syvelinGui3dSystem.ShowModalRegionUnder( _controller.item, true, false, syvelin_OnLostFocus );
		}
		else
		{
			_dimmer.gameObject.SetActive(bShow);
		}
	}
	
	private void syvelin_OnLostFocus()
	{
		syvelin_show_widget(false);
	}
	
	private void waiting_state()
	{
		// The cast throws if stored state 0 is not a State; a null result leaves the button as it
		// is.
		State state = (State)_componentGui.GetState(0);
		if( state != null )
		{
			_btn.syvelinController.item.mesh.textureOffset 	= state.textureOffset;
			_btn.syvelinController.item.mesh.textureSize 	= state.textureSize;
			_btn.syvelinController.item.mesh.texture 		= state.texture;
			_btn.syvelinController.item.mesh.color 			= state.color;
			_btn.syvelinController.text.color 				= state.textColor;
			_btn.syvelinController.text.Update();
			if( syvelinGui3dSystem.skin == syvelinGui3dSystem.ESkin.Eve )
			{
				if( state.isColored == true )
				{
					// Coloured states move their colour to the plate at the default plate alpha
					// and draw the button white.
					_btn.syvelinController.item.mesh.color = Color.white;
					_background.syvelinController.item.mesh.color = new Color( 	state.color.r,
																state.color.g,
																state.color.b,
																syvelinGui3dSystem.defaultItemBackgroundColor.a );
				}
				else
				{
					_background.syvelinController.item.mesh.color = syvelinGui3dSystem.defaultItemBackgroundColor;
				}
			}
		}
	}
	
	private void refresh_status()
	{
		// A pending reply on either controller shows the waiting look.
		if( _edenControllerSwitch.waitingResponse == true ||
			_edenControllerIntensity.waitingResponse == true )
		{
			waiting_state();
		}
		else
		{
			syvelinIGui3dButtonController oWidget = null;
			string value = string.Empty;
			// Switch 0 shows the off switch and "Off"; any other value, such as 1, shows the on
			// switch and the intensity label's current text.
			if( _controller.selectedSwitch == 0 )
			{
				oWidget = _controller.switchOff;
				value = "Off";
			}
			else
			{
				oWidget = _controller.switchOn;
				value = _controller.intensity.text.text;
			}
			
			// Copies the chosen switch's texture area and colour so the button mirrors the widget.
			_btn.syvelinController.item.mesh.textureOffset 	= oWidget.item.mesh.textureOffset;
			_btn.syvelinController.item.mesh.textureSize 	= oWidget.item.mesh.textureSize;
			_btn.syvelinController.item.mesh.texture 		= oWidget.item.mesh.texture;
			_btn.syvelinController.item.mesh.color 			= oWidget.item.mesh.color;
			_btn.syvelinController.text.text = value;
			_btn.syvelinController.text.Update();
		}
	}
}
