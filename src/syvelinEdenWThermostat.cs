/*
 * Shows a thermostat as a 3d button that displays the temperature rounded down and opens a modal
 * HVAC widget on click. Nine parameter controllers are exposed for binding, and only the
 * temperature one acts on its data by rewriting the button label. Awake wires the callbacks and
 * creates the widget and a background plate before Start calls refresh_gui. refresh_status dims
 * the button while any bound controller awaits a reply, checking them in a fixed order, and
 * otherwise applies the graphic state held in _guiState.
 */
using UnityEngine;

/** Script that controls a rectangular 3d button and a HVAC widget */
public class syvelinEdenWThermostat : MonoBehaviour {
	/// <summary>
	/// These accessors return the concrete controller type, while the GUI accessor below returns an
	/// interface.
	/// </summary>
	public syvelinEdenParameterController edenTemperature
	{
		get
		{
			return _edenTemperature;
		}
	}
	
	public syvelinEdenParameterController edenSetPoint
	{
		get
		{
			return _edenSetPoint;
		}
	}
	
	public syvelinEdenParameterController edenTimedThermostat
	{
		get
		{
			return _edenTimedThermostat;
		}
	}
	
	public syvelinEdenParameterController edenSeason
	{
		get
		{
			return _edenSeason;
		}
	}
	
	public syvelinEdenParameterController edenFanSpeed
	{
		get
		{
			return _edenFanSpeed;
		}
	}
	
	public syvelinEdenParameterController edenMode
	{
		get
		{
			return _edenMode;
		}
	}
	
	public syvelinEdenParameterController edenWorkStatus
	{
		get
		{
			return _edenWorkStatus;
		}
	}
	
	public syvelinEdenParameterController edenSpeed
	{
		get
		{
			return _edenSpeed;
		}
	}
	
	public syvelinEdenParameterController edenHumidity
	{
		get
		{
			return _edenHumidity;
		}
	}
	
	private syvelinEdenParameterController 	_edenTemperature 	= new syvelinEdenParameterController();	
	private syvelinEdenParameterController 	_edenSetPoint 		= new syvelinEdenParameterController();	
	private syvelinEdenParameterController 	_edenTimedThermostat= new syvelinEdenParameterController();	
	private syvelinEdenParameterController 	_edenSeason 		= new syvelinEdenParameterController();	
	private syvelinEdenParameterController 	_edenFanSpeed 		= new syvelinEdenParameterController();	
	private syvelinEdenParameterController 	_edenMode 			= new syvelinEdenParameterController();	
	private syvelinEdenParameterController 	_edenWorkStatus 	= new syvelinEdenParameterController();	
	private syvelinEdenParameterController 	_edenSpeed 			= new syvelinEdenParameterController();	
	private syvelinEdenParameterController 	_edenHumidity 		= new syvelinEdenParameterController();	
	
	public syvelinIEdenConponentGui syvelinIEdenConponentGui
	{
		get
		{
			return _componentGui;
		}
	}
	
	public syvelinIGui3dClimaController widget
	{
		get	
		{ 
			return _widget; 
		}
	}	
	
	private syvelinEdenConponentGui _componentGui = new syvelinEdenConponentGui();
	
	/// <summary>
	/// Plate behind the button, shown only when the component GUI enables the circle.
	/// </summary>
	private syvelinIGui3dButtonController 	_background;
	private syvelinIGui3dButtonController 	_btn;
	private syvelinIGui3dClimaController 	_widget;
	
	/** UI state */
	private byte _guiState = 0;
	
	/**
		Implementation of the MonoBehaviour interface
	*/
	
	/** called automatically by unity3d **/
	private void Awake() 
	{
		useGUILayout = false;
		_edenTemperature.onDataCallback 		+= new syvelinEdenParameterController.PtrOnData(syvelin_eden_OnDataTemperature);
		_edenSetPoint.onDataCallback 			+= new syvelinEdenParameterController.PtrOnData(syvelin_eden_OnDataSetPoint);
		_edenTimedThermostat.onDataCallback 	+= new syvelinEdenParameterController.PtrOnData(syvelin_eden_OnDataTimedThermostat);
		_edenSeason.onDataCallback 				+= new syvelinEdenParameterController.PtrOnData(syvelin_eden_OnDataSeason);
		_edenFanSpeed.onDataCallback 			+= new syvelinEdenParameterController.PtrOnData(syvelin_eden_OnDataFanSpeed);
		_edenMode.onDataCallback 				+= new syvelinEdenParameterController.PtrOnData(syvelin_eden_OnDataMode);
		_edenWorkStatus.onDataCallback 			+= new syvelinEdenParameterController.PtrOnData(syvelin_eden_OnDataWorkStatus);
		_edenSpeed.onDataCallback 				+= new syvelinEdenParameterController.PtrOnData(syvelin_eden_OnDataSpeed);
		_edenHumidity.onDataCallback 			+= new syvelinEdenParameterController.PtrOnData(syvelin_eden_OnDataHumidity);

		// store the button component
		_btn = GetComponent<syvelinGui3dButton>().syvelinController; 
		_btn.onClickedCallback += syvelin_onButtonClicked;
		// The label starts at 1.5 times the system font size, centred with no offset; the
		// temperature handler later moves it up.
		_btn.text.fontSize = syvelinGui3dSystem.fontSize * 1.5f;
		_btn.text.offset = Vector3.zero;
		_btn.text.anchor = TextAnchor.MiddleCenter;
		_btn.text.Update();
		// create the HVAC 3d widget
		_widget = syvelinGui3dSystem.Create3dClima().syvelinController;
		_widget.item.transform.parent = transform;
		// The widget is parented here, placed one unit in front of the camera along z, and stays
		// hidden until the button is clicked.
		_widget.item.transform.position = new Vector3( 0.0f, 0.0f, syvelinGui3dSystem.mainCamera.transform.position.z + 1.0f);
		_widget.Update();
		_widget.item.isActive = false;
		
		_background = syvelinGui3dSystem.Create3dButton().syvelinController;
		_background.item.gameObject.name = "_background";
		_background.item.transform.parent = transform;
		_background.item.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.01f);
		_background.item.isInteractive = false;
		_background.item.mesh.color = syvelinGui3dSystem.defaultItemBackgroundColor;
		_background.item.mesh.texture = syvelinGui3dSystem.defaultItemBackgroundTexture;
		// Keeps the plate the same size as the button whenever the button resizes.
		_btn.item.onSizeChangedCallback += delegate(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) { _background.item.size = newSize;};
		_background.item.isActive = false;
	}

	/** called automatically by unity3d **/
	private void Start () 
	{
		refresh_gui();
	}
	
	/// <summary>
	/// Sets the widget's active flag. Showing also resets its world scale, size and screen position
	/// and opens a modal region whose lost-focus callback calls back here with false.
	/// </summary>
	private void syvelin_show_widget( bool bShow = true )
	{
		_widget.item.isActive = bShow;
		if( bShow == true )
		{
			Vector3 oWcsViewDelta = syvelinGui3dSystem.mainCamera.syvelinCameraWorldViewDelta;
			Vector3 oScaleOrg = _widget.item.transform.lossyScale;
			Vector3 newScale = _widget.item.transform.localScale;
			// Dividing local scale by world scale cancels the parents' scaling: under a parent
			// scale of 2, a local scale of 1 becomes 0.5, giving world scale 1.
			newScale.x /= oScaleOrg.x; 
			newScale.y /= oScaleOrg.y; 
			newScale.z /= oScaleOrg.z;
			_widget.item.transform.localScale = newScale;
			// The widget is fixed at 1.5 by 1.5, centred on screen, then moved to z 0.
			_widget.item.size = new Vector3( 1.5f, 1.5f, 0.0f );
			_widget.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
			Vector3 pos = _widget.item.transform.position;
			pos.z = 0.0f;
			_widget.item.transform.position = pos;
			_widget.Update();
			syvelinGui3dSystem.ShowModalRegionUnder( _widget.item, true, false, syvelin_on_lost_focus );
		}
		// Called on both paths, after the widget's active flag has been set.
		syvelinGui3dSystem.SetBlurredBackground( _widget.item );
	}
	
	private void syvelin_on_lost_focus()
	{
		syvelin_show_widget(false);
	}
	
	private void syvelin_onButtonClicked( syvelinIGui3dButtonController oBtn )
	{
		// Read-only components ignore clicks.
		if( _componentGui.readOnly == true )
		{
			return;
		}
		
		// Each listed view mode opens the widget; any other mode does nothing.
		switch( _componentGui.viewMode )
		{
			case syvelinEEdenConponentGuiViewMode.Classic :
			case syvelinEEdenConponentGuiViewMode.Modal :
			case syvelinEEdenConponentGuiViewMode.Hidden:
				syvelin_show_widget(true);
				break;
		}
	}
	
	/**
		Generic events callback section
	*/
	private void syvelin_eden_OnDataTemperature( syvelin.Eden.IFrame iFrame )
	{
		_btn.text.anchor = TextAnchor.UpperCenter;
		string temperature = iFrame.GetAsString();
		// Splitting on '.' or ',' keeps only the whole-number part: "21.7" and "21,7" both give
		// "21°", "-3.5" gives "-3°", and an empty string gives just "°".
		_btn.text.text = temperature.Split('.', ',')[0] + "°";
		// The upper anchor with a small downward offset replaces the centred layout set in Awake.
		_btn.text.offset = new Vector3( 0.0f, -0.035f, 0.0f );
		_btn.text.Update();
	}
	
	/// <summary>
	/// Data for these parameters leaves the button unchanged.
	/// </summary>
	private void syvelin_eden_OnDataSetPoint( syvelin.Eden.IFrame iFrame ){}
	private void syvelin_eden_OnDataTimedThermostat( syvelin.Eden.IFrame iFrame ){}
	private void syvelin_eden_OnDataSeason( syvelin.Eden.IFrame iFrame ){}
	private void syvelin_eden_OnDataFanSpeed( syvelin.Eden.IFrame iFrame ){}
	private void syvelin_eden_OnDataMode( syvelin.Eden.IFrame iFrame ){}
	private void syvelin_eden_OnDataWorkStatus( syvelin.Eden.IFrame iFrame ){}
	private void syvelin_eden_OnDataSpeed( syvelin.Eden.IFrame iFrame ){}
	private void syvelin_eden_OnDataHumidity( syvelin.Eden.IFrame iFrame ){}
		
	/** Private members */
	
	private syvelinEdenParameterController get_waiting_response()
	{
		// Controllers are checked in a fixed order. The first one with a non-zero uid that is
		// awaiting a reply is returned, a controller with uid 0 never counts, and null means none
		// is waiting.
		if( _edenTemperature.uid != 0 &&
			_edenTemperature.waitingResponse == true )
		{
			return _edenTemperature;
		}
		
		if( _edenSetPoint.uid != 0  &&
			_edenSetPoint.waitingResponse == true )
		{
			return _edenSetPoint;
		}

		if( _edenTimedThermostat.uid != 0 &&
			_edenTimedThermostat.waitingResponse == true )
		{
			return _edenTimedThermostat;
		}
		
		if( _edenSeason.uid != 0 &&
			_edenSeason.waitingResponse == true )
		{
			return _edenSeason;
		}

		if( _edenFanSpeed.uid != 0 &&
			_edenFanSpeed.waitingResponse == true )
		{
			return _edenFanSpeed;
		}
		
		if( _edenMode.uid != 0 &&
			_edenMode.waitingResponse == true )
		{
			return _edenMode;
		}

		if( _edenWorkStatus.uid != 0 &&
			_edenWorkStatus.waitingResponse == true )
		{
			return _edenWorkStatus;
		}

		if( _edenSpeed.uid != 0 &&
			_edenSpeed.waitingResponse == true )
		{
			return _edenSpeed;
		}

		if( _edenHumidity.uid != 0 &&
			_edenHumidity.waitingResponse == true )
		{
			return _edenHumidity;
		}
		
		return null;
	}
	
	private void waiting_state()
	{
		Color color = _btn.item.mesh.color;
		// A quarter alpha marks a pending request.
		color.a = 0.25f;
		_btn.item.mesh.color = color;
	}
	
	private void refresh_gui()
	{
		// _guiState starts at 0, so the button shows graphic state 0; if the mesh has no state at
		// that index, nothing changes.
		int state = _guiState;
		syvelinGui3dMeshGraphicState oState = _btn.item.mesh.GetGraphicState(state);
		if( oState != null )
		{
			_btn.item.mesh.SetGraphicState(state);
			_background.item.isActive = _componentGui.enableCircle;
			if( _componentGui.enableCircle == true )
			{
				// Coloured states tint the plate with the state's colour at the default plate
				// alpha and draw the button white.
				if( oState.isColored == true )
				{
					_btn.item.mesh.color = Color.white;
					_background.item.mesh.color = new Color( 	oState.color.r,
																oState.color.g,
																oState.color.b,
																syvelinGui3dSystem.defaultItemBackgroundColor.a );
				}
				else
				{
					_background.item.mesh.color = syvelinGui3dSystem.defaultItemBackgroundColor;
				}
			}
		}
	}
	
	private void refresh_status()
	{
		if( get_waiting_response() != null )
		{
			waiting_state();
		}
		else
		{
			refresh_gui();
		}
	}
}
