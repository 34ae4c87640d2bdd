/*
 * Binds a 3D GUI button to a byte parameter chosen from a popup box of option buttons. Each
 * graphic state saved on the button's mesh adds a matching option to the box. The option ids
 * become the byte that set_value sends through the syvelinEdenParameterController. Clicking opens
 * the box beside the button or centered on screen, depending on the view mode. Incoming frames
 * select the matching option without echoing it back, and refresh_status either dims the button
 * while a response is pending or shows the graphic state whose id equals the value.
 */
using UnityEngine;


using syvelin;
using syvelin.Eden;

public class syvelinEdenCombo : MonoBehaviour
{
    //- Fields ------------------------------------------------
    private syvelinIGui3dButtonController _background;
    private syvelinIGui3dButtonController _btn;
    /// <summary>
    /// Popup box of option buttons; the id of the selected option becomes the byte value.
    /// </summary>
    private syvelinIGui3dButtonsBoxController _controller;

    /// <summary>
    /// Selected option index, sent or received; refresh_gui also uses it directly as the graphic
    /// state id.
    /// </summary>
    private byte _value = 0;

    private syvelinEdenParameterController _edenController = new syvelinEdenParameterController();
    private syvelinEdenConponentGui _componentGui = new syvelinEdenConponentGui();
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
    void Awake()
    {
        useGUILayout = false;

        _edenController.onDataCallback += syvelin_eden_OnData;

        _btn = this.GetComponent<syvelinGui3dButton>().syvelinController;
        _btn.item.selectionCallbacks.onClickedCallback += syvelin_OnClicked;
        // Every graphic state saved on the button mesh adds an option to the box, so the options
        // are built in step with the saved states.
        _btn.item.mesh.onGraphicStateSaved += syvelin_OnSaveCurrentState;

        syvelinGui3dButtonsBox btnsBox_Controller = syvelinGui3dSystem.Create3dButtonsBox();
        btnsBox_Controller.transform.parent = this.transform;
        btnsBox_Controller.transform.position = new Vector3(0, 0, syvelinGui3dSystem.mainCamera.transform.position.z + 1);

        _controller = btnsBox_Controller.syvelinController;
        _controller.onSelectCallback += syvelin_onSelected;
        _controller.onDeselectCallback += syvelin_onDeselect;
        _controller.text.text = this.name;
        _controller.item.layer = _btn.item.layer;

        _background = syvelinGui3dSystem.Create3dButton().syvelinController;
        _background.item.gameObject.name = "_background";
        _background.item.transform.parent = this.transform;
        _background.item.transform.localPosition = new Vector3(0f, 0f, 0.01f);
        _background.item.isInteractive = false;
        _background.item.mesh.color = syvelinGui3dSystem.defaultItemBackgroundColor;
        _background.item.mesh.texture = syvelinGui3dSystem.defaultItemBackgroundTexture;

        _btn.item.onSizeChangedCallback += (oObj, newSize, previousSize) => { _background.item.size = newSize; };
        _background.item.isActive = false;
    }
    void Start()
    {
        // The box is sized to fit the options it holds at this point and then hidden until a click
        // opens it.
        _controller.item.size = _controller.bestFitSize;
        _controller.item.isActive = false;

        refresh_gui();
    }
    void Update()
    {
    }
    void OnEnable()
    {
        refresh_status();
    }
    void OnDisable()
    {

    }

    void syvelin_OnSaveCurrentState(syvelinIGui3dMesh sender, int state)
    {
        // The new option copies the button's current texture region, texture and colors, so it
        // looks like the button at the moment of the save.
        syvelinIGui3dButtonController oBtn = _controller.CreateButton();

        oBtn.item.mesh.textureOffset = _btn.item.mesh.textureOffset;
        oBtn.item.mesh.textureSize = _btn.item.mesh.textureSize;
        oBtn.item.mesh.texture = _btn.item.mesh.texture;
        oBtn.item.mesh.color = _btn.item.mesh.color;
        oBtn.text.color = _btn.text.color;
    }

    void syvelin_OnLostFocus()
    {
        _controller.item.gameObject.SetActive(false);
        // Restores the button's opacity, which the Classic/Hidden branch turned transparent; the
        // button stays transparent only in Hidden mode.
        _btn.item.mesh.isTrasparent = _componentGui.viewMode == syvelinEEdenConponentGuiViewMode.Hidden;
    }
    void syvelin_OnClicked(syvelinSelectionManager.SelectionData oData)
    {
        if (_componentGui.readOnly)
            return;

        // Widget mode matches no case, yet the blurred background below is still set.
        switch (_componentGui.viewMode)
        {
            case syvelinEEdenConponentGuiViewMode.Classic:
            case syvelinEEdenConponentGuiViewMode.Hidden:
                {
                    // The button is made transparent while the box covers it; syvelin_OnLostFocus
                    // undoes this.
                    _btn.item.mesh.isTrasparent = true;

                    _controller.item.isActive = true;
                    _controller.text.text = string.Empty;
                    // buttonSize is set before bestFitSize is read, so the fitted size takes the
                    // smaller options into account; this form also has no title.
                    _controller.buttonSize = 0.2f;
                    _controller.item.size = _controller.bestFitSize;

                    Vector3 pos = _btn.item.gameObject.GetComponent<Renderer>().bounds.center;
                    // The box is placed half its size left and up from the button center at z 0
                    // (center (2,1), size (1,0.6) gives (1.5,1.3,0)), then moved into the screen.
                    _controller.item.transform.position = new Vector3(pos.x - (_controller.item.size.x * 0.5f), pos.y + (_controller.item.size.y * 0.5f), 0);
                    _controller.item.MoveInsideScreen();

                    syvelinGui3dSystem.ShowModalRegionUnder(_controller.item, true, true, new syvelinModalRegionFocusCallback(syvelin_OnLostFocus));
                }
                break;
            case syvelinEEdenConponentGuiViewMode.Modal:
                {
                    _controller.item.isActive = true;
                    // Modal form shows this GameObject's name as its title and, after cancelling
                    // inherited scale, is centered on screen at z 0.
                    _controller.text.text = this.name;
                    _controller.item.size = _controller.bestFitSize;

                    var scale = _controller.item.transform.lossyScale;
                    var localScale = _controller.item.transform.localScale;
                    localScale.x /= scale.x;
                    localScale.y /= scale.y;
                    localScale.z /= scale.z;
                    _controller.item.transform.localScale = localScale;

                    _controller.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
                    Vector3 targetAlign = _controller.item.transform.position;
                    targetAlign.z = 0;
                    _controller.item.transform.position = targetAlign;

                    syvelinGui3dSystem.ShowModalRegionUnder(_controller.item, true, false, new syvelinModalRegionFocusCallback(syvelin_OnLostFocus));
                }
                break;
        }

        syvelinGui3dSystem.SetBlurredBackground(_controller.item);
    }
    void syvelin_onSelected(syvelinIGui3dButtonController oBtn, int id)
    {
        // Option ids above 255 wrap when cast to byte, e.g. 257 becomes 1.
        set_value((byte)id);
    }
    void syvelin_onDeselect(syvelinIGui3dButtonController oBtn, int id)
    {

    }
    //EDEN Events
    void syvelin_eden_OnData(syvelin.Eden.IFrame iFrame)
    {
        _value = iFrame.GetAsUChar();

        // Unsubscribing around SelectButton keeps the received value from being sent straight back
        // in case SelectButton raises onSelectCallback.
        _controller.onSelectCallback -= syvelin_onSelected;
        _controller.SelectButton(_value);
        _controller.onSelectCallback += syvelin_onSelected;

        refresh_status();
    }
    //Other methods
    void set_value(byte value)
    {
        // With withoutCache set, every selection is sent, even a repeat of the current value;
        // otherwise only changes are sent.
        if (_edenController.withoutCache)
        {
            _value = value;

            _edenController.SendValue(_value);
            refresh_status();
        }
        else if (value != _value)
        {
            _value = value;

            _edenController.SendValue(_value);
            refresh_status();
        }
    }
    void waiting_state()
    {
        Color mesh_color = _btn.item.mesh.color;
        Color text_color = _btn.text.color;
        mesh_color.a = text_color.a = 0.25f;
        _btn.item.mesh.color = mesh_color;
        _btn.text.color = text_color;
    }

    void refresh_gui()
    {
        Color text_color = _btn.text.color;
        text_color.a = 1f;
        _btn.text.color = text_color;
        // The byte is used as the graphic state id, e.g. option 2 shows state 2; if no such state
        // exists, the button is left as it is.
        int id = _value;

        syvelinGui3dMeshGraphicState oState = _btn.item.mesh.GetGraphicState(id);
        if (oState != null)
        {
            _btn.item.mesh.SetGraphicState(id);

            _background.item.isActive = _componentGui.enableCircle;
            if (_componentGui.enableCircle)
            {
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
    void refresh_status()
    {
        // Hidden mode keeps both meshes transparent after every refresh.
        if (_componentGui.viewMode == syvelinEEdenConponentGuiViewMode.Hidden)
        {
            _btn.item.mesh.isTrasparent = true;
            _background.item.mesh.isTrasparent = true;
        }

        if (_edenController.waitingResponse)
            waiting_state();
        else
            refresh_gui();
    }
}
