/*
 * Drives a 3d button bound to one byte-valued parameter. Clicks either toggle the value between 0
 * and 1 or open a modal box of choices, and values arriving from the parameter controller are
 * shown without being sent back. Awake builds the box and a background plate and wires every
 * callback before OnEnable or Start use them. Each change ends in refresh_status, which dims the
 * button while a reply is pending and otherwise lets refresh_gui apply the graphic state matching
 * _value and start or stop the alpha pulse.
 */
using UnityEngine;



public class syvelinEdenVRScenario : MonoBehaviour {
	private syvelinIGui3dButtonController _background;

	public syvelinIEdenParameterController syvelinIEdenParameterController
	{
		get
		{
			return _edenController;
		}
	}
	
	private syvelinEdenParameterController _edenController = new syvelinEdenParameterController();
	
	public syvelinIEdenConponentGui syvelinIEdenConponentGui
	{
		get
		{
			return _componentGui;
		}
	}
	
	private syvelinEdenConponentGui _componentGui = new syvelinEdenConponentGui();

	private syvelinIGui3dButtonController 		_btn;
	private syvelinIGui3dButtonsBoxController 	_btnBox;
	
	/** Input value */
	private byte   _value;
	
	/**
		Implementation of the MonoBehaviour interface
	*/
	
	/** called automatically by unity3d **/
	private void Awake() 
	{
		useGUILayout = false;
		_edenController.onDataCallback += new syvelinEdenParameterController.PtrOnData(syvelin_eden_OnData);

		// store the button component
		_btn = this.GetComponent<syvelinGui3dButton>().syvelinController; 
		_btn.item.selectionCallbacks.onClickedCallback += new syvelinSelectionCallbacks.syvelinOnClickedCallback(syvelin_OnClicked);	
		_btn.item.mesh.onGraphicStateSaved +=  new syvelinGui3dMeshOnGraphicStateSavedCallback(syvelin_OnSaveCurrentState);
		
		syvelinGui3dButtonsBox _oBtnBox = syvelinGui3dSystem.Create3dButtonsBox ();
		_oBtnBox.transform.parent = this.transform;
		_oBtnBox.transform.position = new Vector3( 0.0f, 0.0f, syvelinGui3dSystem.mainCamera.transform.position.z + 1.0f);
		_btnBox = _oBtnBox.syvelinController;
		_btnBox.onSelectCallback += new syvelinButtonsBoxSelectCallback(syvelin_OnBox_Select);
		_btnBox.text.text = this.name;
		_btnBox.item.layer = _btn.item.layer;
		
		_background = syvelinGui3dSystem.Create3dButton().syvelinController;
		_background.item.gameObject.name = "_background";
		_background.item.transform.parent = this.transform;
		_background.item.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.01f);
		_background.item.isInteractive = false;
		_background.item.mesh.color = syvelinGui3dSystem.defaultItemBackgroundColor;
		_background.item.mesh.texture = syvelinGui3dSystem.defaultItemBackgroundTexture;
		_btn.item.onSizeChangedCallback += delegate(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) { _background.item.size = newSize;};
		_background.item.isActive = false;
	}

	/** called automatically by unity3d **/
	private void Start () 
	{
		_btnBox.item.size = _btnBox.bestFitSize;
		_btnBox.item.isActive = false;
		refresh_gui();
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
	
	/// <summary>
	/// Each saved graphic state of the button adds one box button that copies the button's current
	/// texture area and colours, so the box offers one choice per saved state; the state index
	/// itself is not used here.
	/// </summary>
	private void syvelin_OnSaveCurrentState( syvelinIGui3dMesh sender, int state )
	{
		syvelinIGui3dButtonController oNewBtn = _btnBox.CreateButton();
		oNewBtn.item.mesh.textureOffset = _btn.item.mesh.textureOffset;
		oNewBtn.item.mesh.textureSize = _btn.item.mesh.textureSize;
		oNewBtn.item.mesh.texture = _btn.item.mesh.texture;
		oNewBtn.item.mesh.color = _btn.item.mesh.color;
		oNewBtn.text.color = _btn.text.color;
	}
	
	/// <summary>
	/// The chosen box button's id becomes the value through a byte cast, so id 2 sets value 2.
	/// </summary>
	private void syvelin_OnBox_Select( syvelinIGui3dButtonController oBtn, int id )
	{
		set_value((byte)id);
		// Runs after set_value, so it also stops a pulse that set_value may just have started,
		// leaving only the fade on the chosen box button.
		StopAllCoroutines();
		StartCoroutine("co_fade_out", oBtn );
	}
	
	private void syvelin_OnClicked( syvelinSelectionManager.SelectionData oData )
	{
		if( _componentGui.readOnly == true )
		{
			return;
		}
		
		_btnBox.DeselectAll();
		switch( _componentGui.viewMode )
		{
			case syvelinEEdenConponentGuiViewMode.Classic :
			case syvelinEEdenConponentGuiViewMode.Hidden :
				// Any non-zero value goes back to 0, so 2 becomes 0 and 0 becomes 1.
				set_value(_value == 0 ? (byte)1 : (byte)0 );
				break;
			case syvelinEEdenConponentGuiViewMode.Modal :
				_btnBox.item.gameObject.SetActive(true);
				_btnBox.text.text =  this.name;
				_btnBox.item.size = _btnBox.bestFitSize;
				// Dividing local scale by world scale cancels the parents' scaling: under a parent
				// scale of 2, a local scale of 1 becomes 0.5 and the box ends up at world scale 1.
				Vector3 oScaleOrg = _btnBox.item.transform.lossyScale;
				Vector3 newScale = _btnBox.item.transform.localScale;
				newScale.x /= oScaleOrg.x; 
				newScale.y /= oScaleOrg.y; 
				newScale.z /= oScaleOrg.z;
				_btnBox.item.transform.localScale = newScale;
				_btnBox.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
				Vector3 center = _btn.item.gameObject.GetComponent<Renderer>().bounds.center;
				// Moves the box so its middle lands on the button's rendered centre, taking the
				// position as its top-left corner (x minus half width, y plus half height) at z 0,
				// then aligns it to the screen centre again.
				_btnBox.item.transform.position = new Vector3( center.x - _btnBox.item.size.x * 0.5f,  center.y + _btnBox.item.size.y * 0.5f, 0 );
				_btnBox.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
				// Clicking outside the modal region calls syvelin_OnLostFocus, which hides the
				// box.
				syvelinGui3dSystem.ShowModalRegionUnder( _btnBox.item, true, false, syvelin_OnLostFocus );
				syvelinGui3dSystem.SetBlurredBackground( _btnBox.item );
				break;
		}
	}
	
	private void syvelin_OnLostFocus()
	{
		_btnBox.item.gameObject.SetActive(false);
	}
	
	/**
		Generic events callback section
	*/
	private void syvelin_eden_OnData( syvelin.Eden.IFrame iFrame )
	{
		// Values from the controller overwrite _value directly instead of going through set_value,
		// so they are never sent back.
		_value = iFrame.GetAsUChar();
		refresh_status();
	}
	
	/** Private members */
	
	private void set_value( byte value )
	{
		if( value != _value ) 
		{
			_value = value;
			_edenController.SendValue(_value);
			refresh_status();
		}
	}
	
	private void waiting_state()
	{
		Color color = _btn.item.mesh.color;
		color.a = 0.25f;
		_btn.item.mesh.color = color;
	}
	
	private void refresh_gui()
	{
		// The value doubles as the graphic state index, so value 1 shows state 1; a value with no
		// defined state leaves the mesh and the plate untouched.
		int state = _value;
		syvelinGui3dMeshGraphicState graphicState = _btn.item.mesh.GetGraphicState(state);
		if( graphicState != null )
		{
			_btn.item.mesh.SetGraphicState(state);
			_background.item.isActive = _componentGui.enableCircle;
			if( _componentGui.enableCircle == true )
			{
				if( graphicState.isColored == true )
				{
					// For coloured states the colour moves to the plate, keeping the plate's
					// default alpha, and the button itself is drawn white.
					_btn.item.mesh.color = Color.white;
					_background.item.mesh.color = new Color( 	graphicState.color.r,
																graphicState.color.g,
																graphicState.color.b,
																syvelinGui3dSystem.defaultItemBackgroundColor.a );
				}
				else
				{
					_background.item.mesh.color = syvelinGui3dSystem.defaultItemBackgroundColor;
				}
			}
		}
		
		// fix alpha
		Color oColor = _btn.item.mesh.color;
		oColor.a = 1.0f;
		_btn.item.mesh.color = oColor;
		
		// Coroutines are only touched while the button is active in the hierarchy, since Unity
		// cannot start them on an inactive object.
		if( _btn.item.isActiveInHierarchy == true )
		{
			switch(_value )
			{
				case 0 :// OFF
					StopAllCoroutines();
					break;
				case 1 :// ON
					StopCoroutine( "co_pulse_alpha" );
					StartCoroutine( "co_pulse_alpha", 2 );
					break;
				case 2 :
					break;
			}
		}
	}
		
	private void refresh_status()
	{
		if( _componentGui.viewMode == syvelinEEdenConponentGuiViewMode.Hidden )
		{
			_btn.item.mesh.isTrasparent = true;
			_background.item.mesh.isTrasparent = true;
		}
		
		if( _edenController.waitingResponse == true )
		{
			waiting_state();
		}
		else
		{
			refresh_gui();
		}
	}
	
	/**
		coroutines section
	*/
	System.Collections.IEnumerator co_pulse_alpha( float speed )
	{
		Color oColorMesh = _btn.item.mesh.color;
		float alpha = oColorMesh.a;
		bool bSwap = false;
		
		// Alpha bounces between 0 and 1 at speed units per second, so at speed 2 one sweep takes
		// half a second; the loop ends once _value returns to 0.
		while(_value > 0 )
		{
			if( alpha >= 1 )
			{
				alpha = 1;
				bSwap = true;
			}
			else if( alpha <= 0 )
			{
				alpha = 0;
				bSwap = false;
			}
			
			if( bSwap == true )
			{
				alpha -= (Time.deltaTime*speed);
			}
			else
			{
				alpha += (Time.deltaTime*speed);
			}
			
			oColorMesh.a = alpha;
			_btn.item.mesh.color = oColorMesh;
			yield return null;
		}
	}
	
	System.Collections.IEnumerator co_fade_out( syvelinIGui3dButtonController oBtn )
	{
		Color oColorMesh = oBtn.item.mesh.alphaColor;
		float alpha = 1, speed = 3;
		
		while(alpha > 0 )
		{
			// With speed 3 the fade lasts about a third of a second, and the last frame may leave
			// alpha slightly below zero.
			alpha -= (Time.deltaTime*speed);
			oColorMesh.a = alpha;
			oBtn.item.mesh.alphaColor = oColorMesh;
			yield return null;
		}
	}
}
