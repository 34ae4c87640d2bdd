/*
 * Drives a byte parameter as a momentary button. In Classic and Hidden modes, pressing sends 1 and
 * releasing sends 0, or the reverse when syvelinReversed is set. In Modal mode a click opens a box
 * of buttons, one added per saved mesh graphic state, and choosing one sends its id as the value.
 * Both sent and received values end in refresh_status, which dims the button while a response is
 * pending or redraws it from the graphic state indexed by _value.
 */
using UnityEngine;
using syvelin.Eden;

public class syvelinEdenPulse : MonoBehaviour {
    #region Private Member Variables
    syvelinIGui3dButtonController _background = null;
    syvelinIGui3dButtonController _btn = null;
    syvelinIGui3dButtonsBoxController _btnBox = null;

    byte _value = 0;
    /// <summary>
    /// Swaps the press and release values: false gives press 1 and release 0, true gives press 0
    /// and release 1.
    /// </summary>
    bool _bReversed = false;

    syvelinEdenParameterController _edenController = null;
    syvelinEdenConponentGui _componentGui = null;
    #endregion
    
    #region Construction
    public syvelinEdenPulse () {
        _edenController = new syvelinEdenParameterController ();
        _componentGui = new syvelinEdenConponentGui ();
    }
    #endregion
    
    #region Public Properties
    public syvelinIEdenParameterController syvelinIEdenParameterController {
        get { return _edenController; }
    }
    public syvelinIEdenConponentGui syvelinIEdenConponentGui {
        get { return _componentGui; }
    }
    public bool syvelinReversed {
        get { return _bReversed; }
        set { _bReversed = value; }
    }
    #endregion
    
    #region MonoBehaviour
    void Awake () {
        useGUILayout = false;
        
        // eden stuff
        _edenController.onDataCallback += syvelin_eden_OnData;
        
        // get graphic interface controller
        _btn = GetComponent<syvelinGui3dButton> ().syvelinController;
        // Down and up drive the momentary value, clicks open the Modal box, and saved mesh states
        // add box buttons.
        _btn.item.mesh.onGraphicStateSaved += syvelin_OnSaveCurrentState;
        _btn.item.selectionCallbacks.onDownCallback += syvelin_OnDown;
        _btn.item.selectionCallbacks.onUpCallback += syvelin_OnUp;
        _btn.item.selectionCallbacks.onClickedCallback += syvelin_OnClicked;

        syvelinGui3dButtonsBox buttonsBox = syvelinGui3dSystem.Create3dButtonsBox();
        buttonsBox.transform.parent = transform;
        // The box starts one unit beyond the main camera's z until a Modal click places it at z 0.
        buttonsBox.transform.position = new Vector3(0f, 0f, syvelinGui3dSystem.mainCamera.transform.position.z + 1f);
        _btnBox = buttonsBox.syvelinController;
        _btnBox.onSelectCallback += syvelin_OnBox_Select;
        _btnBox.text.text = name;
        _btnBox.item.layer = _btn.item.layer; 
        
        // create background plane
        _background = syvelinGui3dSystem.Create3dButton ().syvelinController;
        _background.item.gameObject.name = "_background";
        _background.item.transform.parent = transform;
        _background.item.transform.localPosition = new Vector3(0f, 0f, 0.01f);
        _background.item.isInteractive = false;
        _background.item.mesh.color = syvelinGui3dSystem.defaultItemBackgroundColor;
        _background.item.mesh.texture = syvelinGui3dSystem.defaultItemBackgroundTexture;
        _btn.item.onSizeChangedCallback += delegate(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) {
            _background.item.size = newSize;
        };
        
        _background.item.isActive = false;
    }
    
    void Start () {
        // The box is fitted to the buttons created so far and then hidden until a Modal click.
        _btnBox.item.size = _btnBox.bestFitSize;
        _btnBox.item.isActive = false;
        refresh_gui ();
    }
    
    void Update () {
    }
    
    void OnEnable() {
		refresh_status ();	
	}
    
    void OnDisable() {
	}

    /// <summary>
    /// Each saved mesh state adds a box button that copies the button's current texture region,
    /// texture and colours.
    /// </summary>
    private void syvelin_OnSaveCurrentState (syvelinIGui3dMesh sender, int state) {
        syvelinIGui3dButtonController button = _btnBox.CreateButton ();
        button.item.mesh.textureOffset = _btn.item.mesh.textureOffset;
        button.item.mesh.textureSize = _btn.item.mesh.textureSize;
        button.item.mesh.texture = _btn.item.mesh.texture;
        button.item.mesh.color = _btn.item.mesh.color;
        button.text.color = _btn.text.color;
    }

	/// <summary>
	/// Press value. A repeated press with no release sends nothing, because set_value ignores an
	/// unchanged value.
	/// </summary>
	private void syvelin_OnDown (syvelinSelectionManager.SelectionData oData) {
        switch (_componentGui.viewMode) {
            case syvelinEEdenConponentGuiViewMode.Classic:
            case syvelinEEdenConponentGuiViewMode.Hidden:
                set_value (_bReversed ? (byte)0 : (byte)1);
                break;
        }
    }

    /// <summary>
    /// Release value. It is the opposite of the press value, so a full press and release sends two
    /// values.
    /// </summary>
    private void syvelin_OnUp (syvelinSelectionManager.SelectionData oData) {
        switch (_componentGui.viewMode) {
            case syvelinEEdenConponentGuiViewMode.Classic:
            case syvelinEEdenConponentGuiViewMode.Hidden:
                set_value (_bReversed ? (byte)1 : (byte)0);
                break;
        }
    }

	/// <summary>
	/// The byte cast keeps the low eight bits of the chosen id.
	/// </summary>
	private void syvelin_OnBox_Select (syvelinIGui3dButtonController oBtn, int id) {
        set_value ((byte)id);
    }
    
    /// <summary>
    /// Only Modal mode reacts to clicks. Classic and Hidden act on down and up instead, and
    /// readOnly only blocks this path.
    /// </summary>
    private void syvelin_OnClicked (syvelinSelectionManager.SelectionData oData) {
        if (_componentGui.readOnly) {
            return;
        }

        switch (_componentGui.viewMode) {
            case syvelinEEdenConponentGuiViewMode.Modal:
                _btnBox.item.isActive = true;
                _btnBox.SelectButton(_value);
                _btnBox.text.text = name;
                _btnBox.item.size = _btnBox.bestFitSize;
                // Dividing by the lossy scale cancels inherited scaling, so the box ends with a
                // world scale of 1.
                Vector3 scale = _btnBox.item.transform.lossyScale;
                Vector3 localScale = _btnBox.item.transform.localScale;
                localScale.x /= scale.x;
                localScale.y /= scale.y;
                localScale.z /= scale.z;
                _btnBox.item.transform.localScale = localScale;
                _btnBox.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
                Vector3 bounds = _btn.item.gameObject.GetComponent<Renderer>().bounds.center;
                // The box is placed left by half its width and up by half its height from the
                // button's rendered centre at z 0, then aligned to the screen again.
                _btnBox.item.transform.position = new Vector3(bounds.x - _btnBox.item.size.x * 0.5f, bounds.y + _btnBox.item.size.y * 0.5f, 0f);
                _btnBox.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
                syvelinGui3dSystem.ShowModalRegionUnder(_btnBox.item, true, false, syvelin_OnLostFocus);
                syvelinGui3dSystem.SetBlurredBackground(_btnBox.item);
                break;
        }
    }

    /// <summary>
    /// Only hides the box. The button's transparency is left as it is.
    /// </summary>
    private void syvelin_OnLostFocus () {
        _btnBox.item.isActive = false;
    }

    private void syvelin_eden_OnData(IFrame iFrame)
    {
        _value = iFrame.GetAsUChar ();

        // Keeps the box selection in step with received values, whether or not the box is showing.
        _btnBox.SelectButton(_value);

        refresh_status ();
    }
    #endregion
    
    #region Private Stuff
    /// <summary>
    /// An unchanged value is neither sent nor redrawn.
    /// </summary>
    private void set_value (byte value) {
        if (value != _value) {
            _value = value;
            
            _edenController.SendValue (_value);
            
            refresh_status ();
        }
    }

    private void waiting_state () {
        Color meshColor = _btn.item.mesh.color;
        Color textColor = _btn.text.color;
		
		meshColor.a = textColor.a = 0.25f; 

        _btn.item.mesh.color = meshColor;
        _btn.text.color = textColor;
    }
    
    private void refresh_gui () {
        Color textColor = _btn.text.color;
        textColor.a = 1f;
        _btn.text.color = textColor;
        int state = _value;
        syvelinGui3dMeshGraphicState btnGraphicState = _btn.item.mesh.GetGraphicState(state);
        if (btnGraphicState != null) {
            _btn.item.mesh.SetGraphicState (state);
            
            _background.item.isActive = _componentGui.enableCircle;
            if (_componentGui.enableCircle) {
                if (btnGraphicState.isColored) {
                    _btn.item.mesh.color = Color.white;
                    _background.item.mesh.color = new Color (btnGraphicState.color.r, btnGraphicState.color.g, btnGraphicState.color.b, syvelinGui3dSystem.defaultItemBackgroundColor.a);
                }
                else {
                    _background.item.mesh.color = syvelinGui3dSystem.defaultItemBackgroundColor;
                }
            }
        }
    }
    
    private void refresh_status () {
        // Hidden mode forces transparency on every refresh, before the waiting check.
        if (_componentGui.viewMode == syvelinEEdenConponentGuiViewMode.Hidden) {
            _btn.item.mesh.isTrasparent = true;
            _background.item.mesh.isTrasparent = true;
        }

        if (_edenController.waitingResponse) {
            waiting_state();
        }
        else {
            refresh_gui();
        }
    }
    #endregion
}
