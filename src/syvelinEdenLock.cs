/*
 * Shows a byte parameter as a button whose click asks for a password before the value may change.
 * A click opens a masked text box over a modal region. When editing ends with the right password,
 * Classic and Hidden modes toggle the value between 0 and 1, and Modal mode opens a box of buttons
 * to pick one. set_value sends any change through the Eden controller. Received values update
 * _value and go through refresh_status, which dims while a response is pending or redraws from the
 * graphic state indexed by _value. Each graphic state saved on the button's mesh adds one button
 * to the selection box.
 */
using UnityEngine;
using syvelin.Eden;

public class syvelinEdenLock : MonoBehaviour {
    #region Private Member Variables
    syvelinIGui3dButtonController _background = null;
    syvelinIGui3dButtonController _btn = null;
    /// <summary>
    /// Password prompt. It is created hidden and is active only between a click and a correct entry
    /// or a loss of focus.
    /// </summary>
    syvelinIGui3dTextController _textBox;
    syvelinIGui3dButtonsBoxController _btnBox = null;

    byte _value = 0;

    syvelinEdenParameterController _edenController = null;
    syvelinEdenConponentGui _componentGui = null;
    
    /// <summary>
    /// Compared by exact string equality with the text typed into _textBox when editing ends. It is
    /// set through syvelinPassword.
    /// </summary>
    string _password = string.Empty;
    #endregion

    #region Construction
    public syvelinEdenLock () {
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
    public string syvelinPassword {
        get { return _password; }
        set { _password = value; }
    }
    #endregion
    
    #region MonoBehaviour
    void Awake () {
        useGUILayout = false;
        
        // eden stuff
        _edenController.onDataCallback += syvelin_eden_OnData;
        
        // get graphic interface controller
        _btn = GetComponent<syvelinGui3dButton> ().syvelinController;
        // Clicks open the password prompt. Saved mesh states fill the selection box with matching
        // buttons.
        _btn.item.selectionCallbacks.onClickedCallback += syvelin_OnClicked;
        _btn.item.mesh.onGraphicStateSaved += syvelin_OnSaveCurrentState;

        syvelinGui3dButtonsBox buttonsBox = syvelinGui3dSystem.Create3dButtonsBox();
        buttonsBox.transform.parent = transform;
        // The box starts one unit beyond the main camera's z. The Modal branch later moves it to z
        // 0 when it is shown.
        buttonsBox.transform.position = new Vector3(0f, 0f, syvelinGui3dSystem.mainCamera.transform.position.z + 1f);
        _btnBox = buttonsBox.syvelinController;
        _btnBox.onSelectCallback += syvelin_OnBox_Select;
        _btnBox.text.text = name;
        _btnBox.item.layer = _btn.item.layer;

        _textBox = syvelinGui3dSystem.Create3dText().syvelinController;
        _textBox.item.transform.parent = transform;
        _textBox.item.transform.position = new Vector3(0f, 0f, syvelinGui3dSystem.mainCamera.transform.position.z + 1f);
        _textBox.onEditBeginCallback += syvelin_OnEditBegin;
        _textBox.onEditEndCallback += syvelin_OnEditEnd;
        _textBox.onEditCancelCallback += syvelin_OnEditCancel;
        _textBox.item.gameObject.name = "_textPassword";
        _textBox.item.layer = _btn.item.layer;
        _textBox.text.text = string.Empty;
        _textBox.text.textPlaceholder = "Password ?";
        _textBox.text.editable = true;
        _textBox.text.password = true;
        
        // Update applies the prompt's settings before the object is deactivated until a click
        // shows it.
        _textBox.Update ();
        
        _textBox.item.gameObject.SetActive (false);
        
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
        // The box is fitted to its buttons and then hidden. It reappears only after a correct
        // password in Modal mode.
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
    /// Copies the button's current texture region, texture, mesh colour and text colour onto a new
    /// box button. The saved state index itself is not used.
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
	/// The chosen button id becomes the value. The byte cast keeps only the low eight bits, so id
	/// 300 would become 44.
	/// </summary>
	private void syvelin_OnBox_Select (syvelinIGui3dButtonController oBtn, int id) {
        set_value ((byte)id);
    }

    /// <summary>
    /// Editing brings the prompt to z 0 and highlights it with the selection colour.
    /// </summary>
    private void syvelin_OnEditBegin (syvelinIGui3dTextController oText) {
        Vector3 position = oText.item.transform.position;
        position.z = 0f;
        oText.item.transform.position = position;
        oText.item.mesh.color = syvelinGui3dSystem.selectionColor;
        oText.Update ();
    }

    /// <summary>
    /// A cancelled edit discards the typed text but leaves the prompt open.
    /// </summary>
    private void syvelin_OnEditCancel (syvelinIGui3dTextController oText) {
        oText.text.text = string.Empty;
        oText.Update ();
    }

    private void syvelin_OnEditEnd (syvelinIGui3dTextController oText) {
        oText.item.mesh.color = syvelinGui3dSystem.backgroundColor;
        // The result is captured before the typed text is cleared, so the comparison uses what was
        // entered and the box is empty afterwards.
        bool authorized = (oText.text.text == _password);
        oText.text.text = string.Empty;
        oText.Update ();
        if (authorized)
        {
            // Removes the prompt's modal region. Modal mode then opens a new one for the button
            // box.
            syvelinGui3dSystem.HideModalRegion();
            
            _btn.item.mesh.isTrasparent = false;
            _textBox.item.gameObject.SetActive(false);
            switch (_componentGui.viewMode) {
                case syvelinEEdenConponentGuiViewMode.Classic:
                case syvelinEEdenConponentGuiViewMode.Hidden:
                    // Toggle: 0 becomes 1, and any non-zero value, such as 5, becomes 0. set_value
                    // then sends it.
                    set_value (_value == 0 ? (byte)1 : (byte)0);
                    break;
                case syvelinEEdenConponentGuiViewMode.Modal:
                    _btnBox.item.gameObject.SetActive(true);
                    _btnBox.SelectButton(_value);
                    _btnBox.text.text = name;
                    _btnBox.item.size = _btnBox.bestFitSize;
                    // Dividing the local scale by the lossy scale cancels inherited scaling. For
                    // example, local 1 under a lossy 2 becomes local 0.5, giving the box a world
                    // scale of 1.
                    Vector3 parentScale = _btnBox.item.transform.lossyScale;
                    Vector3 scale = _btnBox.item.transform.localScale;
                    scale.x /= parentScale.x;
                    scale.y /= parentScale.y;
                    scale.z /= parentScale.z;
                    _btnBox.item.transform.localScale = scale;
                    _btnBox.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
                    // The box is centred on screen first. It is then moved left by half its width
                    // and up by half its height from the button's rendered centre, and aligned
                    // again.
                    Vector3 parentPosition = _btn.item.gameObject.GetComponent<Renderer>().bounds.center;
                    _btnBox.item.transform.position = new Vector3(parentPosition.x - _btnBox.item.size.x * 0.5f, parentPosition.y + _btnBox.item.size.y * 0.5f, _btnBox.item.transform.position.z);
                    _btnBox.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
                    Vector3 position = _btnBox.item.transform.position;
                    position.z = 0f;
                    _btnBox.item.transform.position = position;
                    // The modal region calls syvelin_OnLostFocus, which hides the box and the
                    // prompt.
                    syvelinGui3dSystem.ShowModalRegionUnder(_btnBox.item, true, false, syvelin_OnLostFocus);
    
                    syvelinGui3dSystem.SetBlurredBackground(_btnBox.item);
                    break;
            }
        }
        else {
            // Wrong password: the prompt stays open with cleared text. Two stationary status
            // dispatches, 1 then 0, are sent at the prompt's screen-space centre, the same pair a
            // click sends when it opens the prompt.
            Vector3 position = syvelinGui3dSystem.mainCamera.syvelinCamera.WorldToScreenPoint (oText.item.bounds.center);
            Vector2 position2D = new Vector2(position.x, position.y);
            syvelinGui3dSystem.mainSelectionManager.syvelinDispacthStatus (1, TouchPhase.Stationary, position2D);
            syvelinGui3dSystem.mainSelectionManager.syvelinDispacthStatus (0, TouchPhase.Stationary, position2D);
        }
    }

    private void syvelin_OnClicked (syvelinSelectionManager.SelectionData oData) {
        // Read-only components ignore clicks entirely, so no prompt appears and the value cannot
        // change from here.
        if (_componentGui.readOnly) {
            return;
        }

        switch (_componentGui.viewMode) {
            case syvelinEEdenConponentGuiViewMode.Classic:
            case syvelinEEdenConponentGuiViewMode.Modal:
            case syvelinEEdenConponentGuiViewMode.Hidden:
                // Only these three modes open the prompt; other view modes do nothing on click.
                // The button turns transparent while the prompt is shown.
                _btn.item.mesh.isTrasparent = true;
                _textBox.item.gameObject.SetActive(true);
                // The prompt is a fixed 1 by 0.2 box placed over the button's rendered centre,
                // then pushed back inside the screen if it overflows.
                _textBox.item.size = new Vector3(1f, 0.2f, 0f);
                Vector3 position = _btn.item.gameObject.GetComponent<Renderer>().bounds.center;
                _textBox.item.transform.position = new Vector3(position.x - _textBox.item.size.x * 0.5f, position.y + _textBox.item.size.y * 0.5f, _textBox.item.transform.position.z);
                _textBox.item.MoveInsideScreen();
                // Losing focus on this region runs syvelin_OnLostFocus.
                syvelinGui3dSystem.ShowModalRegionUnder(_textBox.item, true, true, syvelin_OnLostFocus);
                Vector3 position2 = syvelinGui3dSystem.mainCamera.syvelinCamera.WorldToScreenPoint (_textBox.item.bounds.center);
                Vector2 position2D = new Vector2(position2.x, position2.y);
                syvelinGui3dSystem.mainSelectionManager.syvelinDispacthStatus (1, TouchPhase.Stationary, position2D);
                syvelinGui3dSystem.mainSelectionManager.syvelinDispacthStatus (0, TouchPhase.Stationary, position2D);
                break;
        }
    }

    private void syvelin_OnLostFocus () {
        // The button stays transparent afterwards only in Hidden mode. The prompt and the box are
        // both hidden whichever was open.
        _btn.item.mesh.isTrasparent = _componentGui.viewMode == syvelinEEdenConponentGuiViewMode.Hidden;
        _textBox.item.gameObject.SetActive(false);
        _btnBox.item.gameObject.SetActive(false);
    }

    private void syvelin_eden_OnData(IFrame iFrame)
    {
        // Received bytes update _value without sending anything back.
        _value = iFrame.GetAsUChar ();

        refresh_status ();
    }
    #endregion
    
    #region Private Stuff
    /// <summary>
    /// Only a changed value is stored, sent with SendValue and redrawn. Passing the current value
    /// sends nothing.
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
    
    /// <summary>
    /// Unlike the display components, this leaves the label layout alone and only applies the mesh
    /// state indexed by _value.
    /// </summary>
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
        // Hidden mode forces the button and background transparent on every refresh, before the
        // choice between dimming and redrawing.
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
