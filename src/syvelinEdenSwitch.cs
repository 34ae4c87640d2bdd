/*
 * A MonoBehaviour that shows a byte value as a 3D button with an optional background circle, plus
 * a buttons box for picking a value. Awake wires the callbacks. Data arriving from the parameter
 * controller sets _value and redraws without sending anything. A click or a box pick goes through
 * set_value, which sends the value and redraws. Each redraw either fades the button while the
 * controller waits for a response, or shows the mesh graphic state at index _value.
 */
using UnityEngine;

using syvelin.Eden;

// On/off parameter: a click toggles it, the modal view picks the state from a buttons box.
public class syvelinEdenSwitch : MonoBehaviour
{
    //- Fields ------------------------------------------------
    private syvelinIGui3dButtonController _background;
    protected syvelinIGui3dButtonController _btn;
    protected syvelinIGui3dButtonsBoxController _btnBox;

    /// <summary>
    /// The current state. It indexes the mesh graphic states and the box buttons, and it is what
    /// SendValue sends.
    /// </summary>
    protected byte _value = 0;

    protected syvelinEdenParameterController _edenController = new syvelinEdenParameterController();
    protected syvelinEdenConponentGui _componentGui = new syvelinEdenConponentGui();
    //- Properties --------------------------------------------
    public syvelinIEdenParameterController syvelinIEdenParameterController
    {
        get { return _edenController; }
    }
    public syvelinIEdenConponentGui syvelinIEdenConponentGui
    {
        get { return _componentGui; }
    }
    //- Methods -----------------------------------------------
    protected virtual void Awake()
    {
        useGUILayout = false;

        _edenController.onDataCallback += syvelin_eden_OnData;

        _btn = GetComponent<syvelinGui3dButton>().syvelinController;
        _btn.item.selectionCallbacks.onClickedCallback += syvelin_OnClicked;
        // Every graphic state the button mesh saves adds one box button with the same texture
        // region and colours, so the box offers one choice per saved state.
        _btn.item.mesh.onGraphicStateSaved += syvelin_OnSaveCurrentState;

        syvelinGui3dButtonsBox buttonsBox = syvelinGui3dSystem.Create3dButtonsBox();
        buttonsBox.transform.parent = transform;
        buttonsBox.transform.position = new Vector3(0f, 0f, syvelinGui3dSystem.mainCamera.transform.position.z + 1f);
        _btnBox = buttonsBox.syvelinController;
        _btnBox.onSelectCallback += syvelin_OnBox_Select;
        _btnBox.text.text = name;
        _btnBox.item.layer = _btn.item.layer;

        _background = syvelinGui3dSystem.Create3dButton().syvelinController;
        _background.item.gameObject.name = "_background";
        _background.item.transform.parent = transform;
        // Offset slightly in z from the button, so the two are not at the same depth.
        _background.item.transform.localPosition = new Vector3(0f, 0f, 0.01f);
        _background.item.isInteractive = false;
        _background.item.mesh.color = syvelinGui3dSystem.defaultItemBackgroundColor;
        _background.item.mesh.texture = syvelinGui3dSystem.defaultItemBackgroundTexture;
        // Keeps the circle the same size as the button whenever the button is resized.
        _btn.item.onSizeChangedCallback += (oObj, newSize, previousSize) => { _background.item.size = newSize; };
        // It stays off until refresh_gui turns it on for enableCircle.
        _background.item.isActive = false;
    }
    void Start()
    {
        // The box is fitted to the buttons it holds by now, then hidden until a click shows it.
        _btnBox.item.size = _btnBox.bestFitSize;
        _btnBox.item.isActive = false;
        refresh_gui();
    }
    void OnEnable()
    {
        refresh_status();
    }

    void syvelin_OnSaveCurrentState(syvelinIGui3dMesh sender, int state)
    {
        syvelinIGui3dButtonController oBtn = _btnBox.CreateButton();
        oBtn.item.mesh.textureOffset = _btn.item.mesh.textureOffset;
        oBtn.item.mesh.textureSize = _btn.item.mesh.textureSize;
        oBtn.item.mesh.texture = _btn.item.mesh.texture;
        oBtn.item.mesh.color = _btn.item.mesh.color;
        oBtn.text.color = _btn.text.color;
    }
    protected virtual void syvelin_OnClicked(syvelinSelectionManager.SelectionData oData)
    {
        if (_componentGui.readOnly)
            return;

        if (_componentGui.viewMode != syvelinEEdenConponentGuiViewMode.Modal)
        {
            // Outside the modal view a click toggles: 0 becomes 1, and any other value becomes 0
            // (1 or 3 both go to 0).
            set_value(_value == 0 ? (byte)1 : (byte)0);
            return;
        }
        show_modal_box();
    }
    // the buttons box in the centre of the screen, over the modal region
    protected void show_modal_box()
    {
        _btnBox.item.isActive = true;
        select_button();
        _btnBox.text.text = name;
        _btnBox.item.size = _btnBox.bestFitSize;
        Vector3 scale = _btnBox.item.transform.lossyScale;
        Vector3 localScale = _btnBox.item.transform.localScale;
        // Dividing by the world scale makes the box's world scale 1 on each axis. For example,
        // under a parent of scale 2, local 1 (world 2) becomes 0.5, giving world 1.
        localScale.x /= scale.x;
        localScale.y /= scale.y;
        localScale.z /= scale.z;
        _btnBox.item.transform.localScale = localScale;
        _btnBox.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
        Vector3 position = _btnBox.item.transform.position;
        // z is set after AlignToScreen, so the centring cannot change it.
        position.z = 0f;
        _btnBox.item.transform.position = position;
        syvelinGui3dSystem.ShowModalRegionUnder(_btnBox.item, true, false, new syvelinModalRegionFocusCallback(syvelin_OnLostFocus));
        syvelinGui3dSystem.SetBlurredBackground(_btnBox.item);
    }
    // the buttons box over the component, which is hidden meanwhile
    protected void show_popup_box()
    {
        _btnBox.item.isActive = true;
        select_button();
        // The button is hidden while its box covers it; syvelin_OnLostFocus makes it visible again
        // unless the view mode is Hidden.
        _btn.item.mesh.isTrasparent = true;
        _btnBox.text.text = string.Empty;
        _btnBox.item.size = _btnBox.bestFitSize;
        Vector3 center = _btn.item.gameObject.GetComponent<Renderer>().bounds.center;
        // Offsets the box by half its size from the button's centre. A 4x2 box on a button centred
        // at (10,5) is placed at (8,6) before MoveInsideScreen pulls it into view.
        _btnBox.item.transform.position = new Vector3(center.x - _btnBox.item.size.x * 0.5f, center.y + _btnBox.item.size.y * 0.5f, 0f);
        _btnBox.item.MoveInsideScreen();
        syvelinGui3dSystem.ShowModalRegionUnder(_btnBox.item, true, true, new syvelinModalRegionFocusCallback(syvelin_OnLostFocus));
        syvelinGui3dSystem.SetBlurredBackground(_btnBox.item);
    }
    void syvelin_OnLostFocus()
    {
        // Closing the box does not send anything; only a pick does.
        _btnBox.item.isActive = false;
        _btn.item.mesh.isTrasparent = _componentGui.viewMode == syvelinEEdenConponentGuiViewMode.Hidden;
    }
    /// <summary>
    /// This method is virtual: syvelinEdenShutter overrides it to send every pick, even a repeat of
    /// the current value.
    /// </summary>
    protected virtual void syvelin_OnBox_Select(syvelinIGui3dButtonController oBtn, int id)
    {
        set_value((byte)id);
    }
    //EDEN Events
    void syvelin_eden_OnData(IFrame iFrame)
    {
        // A value from the gateway is stored and shown but never sent back; select_button keeps
        // the box from echoing it.
        _value = iFrame.GetAsUChar();
        select_button();
        refresh_status();
    }
    // the box shows the current value without sending it
    protected void select_button()
    {
        // The handler is removed around SelectButton, so a select event raised there cannot reach
        // syvelin_OnBox_Select and resend the value.
        _btnBox.onSelectCallback -= syvelin_OnBox_Select;
        _btnBox.SelectButton(_value);
        _btnBox.onSelectCallback += syvelin_OnBox_Select;
    }
    //Other methods
    void set_value(byte value)
    {
        // A repeat is dropped unless the controller is withoutCache. With _value 1, picking 1
        // sends nothing.
        if (value != _value || _edenController.withoutCache)
        {
            _value = value;
            _edenController.SendValue(_value);
            refresh_status();
        }
    }
    void waiting_state()
    {
        Color meshColor = _btn.item.mesh.color;
        Color textColor = _btn.text.color;
        // Fades the button and its text to a quarter opacity. refresh_gui sets the text alpha back
        // to 1.
        meshColor.a = textColor.a = 0.25f;
        _btn.item.mesh.color = meshColor;
        _btn.text.color = textColor;
    }
    void refresh_gui()
    {
        Color textColor = _btn.text.color;
        textColor.a = 1f;
        _btn.text.color = textColor;
        syvelinGui3dMeshGraphicState oState = _btn.item.mesh.GetGraphicState(_value);
        // With no graphic state for _value, neither the mesh nor the circle changes; only the text
        // alpha is reset.
        if (oState != null)
        {
            _btn.item.mesh.SetGraphicState(_value);

            _background.item.isActive = _componentGui.enableCircle;
            if (_componentGui.enableCircle)
            {
                // For a coloured state the icon turns white and the circle takes the state's RGB
                // with the default background alpha.
                if (oState.isColored)
                {
                    _btn.item.mesh.color = Color.white;
                    _background.item.mesh.color = new Color(oState.color.r, oState.color.g, oState.color.b, syvelinGui3dSystem.defaultItemBackgroundColor.a);
                }
                else
                {
                    _background.item.mesh.color = syvelinGui3dSystem.defaultItemBackgroundColor;
                }
            }
        }
    }
    protected virtual bool waiting_response()
    {
        return _edenController.waitingResponse;
    }
    protected void refresh_status()
    {
        // Hidden makes both meshes transparent but still redraws them; nothing in this method
        // makes them opaque again.
        if (_componentGui.viewMode == syvelinEEdenConponentGuiViewMode.Hidden)
        {
            _btn.item.mesh.isTrasparent = true;
            _background.item.mesh.isTrasparent = true;
        }

        // The redraw waits while the controller reports waitingResponse; a later data frame or
        // click refreshes it.
        if (waiting_response())
            waiting_state();
        else
            refresh_gui();
    }
}
