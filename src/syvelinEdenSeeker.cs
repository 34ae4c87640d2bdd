using UnityEngine;

using syvelin.Eden;

// Seek back/forward: two pulse parameters (prev, next). The icons are its states: 0 prev, 1 next.
public class syvelinEdenSeeker : MonoBehaviour
{
    //- Fields ------------------------------------------------
    private syvelinIGui3dButtonController _background;
    private syvelinIGui3dButtonController _btn;
    private syvelinIGui3dButtonsBoxController _btnBox;

    private byte _state = 0;

    private syvelinEdenParameterController _edenControllerPrev = new syvelinEdenParameterController();
    private syvelinEdenParameterController _edenControllerNext = new syvelinEdenParameterController();
    private syvelinEdenConponentGui _componentGui = new syvelinEdenConponentGui();
    //- Properties --------------------------------------------
    public syvelinIEdenParameterController syvelinIEdenParameterControllerPrev
    {
        get { return _edenControllerPrev; }
    }
    public syvelinIEdenParameterController syvelinIEdenParameterControllerNext
    {
        get { return _edenControllerNext; }
    }
    public syvelinIEdenConponentGui syvelinIEdenConponentGui
    {
        get { return _componentGui; }
    }
    //- Methods -----------------------------------------------
    void Awake()
    {
        useGUILayout = false;

        _edenControllerPrev.onDataCallback += syvelin_eden_prev_OnData;
        _edenControllerNext.onDataCallback += syvelin_eden_next_OnData;

        _btn = GetComponent<syvelinGui3dButton>().syvelinController;
        _btn.item.selectionCallbacks.onClickedCallback += syvelin_OnClicked;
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
        _background.item.transform.localPosition = new Vector3(0f, 0f, 0.01f);
        _background.item.isInteractive = false;
        _background.item.mesh.color = syvelinGui3dSystem.defaultItemBackgroundColor;
        _background.item.mesh.texture = syvelinGui3dSystem.defaultItemBackgroundTexture;
        _btn.item.onSizeChangedCallback += (oObj, newSize, previousSize) => { _background.item.size = newSize; };
        _background.item.isActive = false;
    }
    void Start()
    {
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
    void syvelin_OnClicked(syvelinSelectionManager.SelectionData oData)
    {
        if (_componentGui.readOnly)
            return;

        _btnBox.item.isActive = true;
        _btnBox.DeselectAll();
        if (_componentGui.viewMode == syvelinEEdenConponentGuiViewMode.Modal)
        {
            _btnBox.text.text = name;
            _btnBox.item.size = _btnBox.bestFitSize;
            Vector3 scale = _btnBox.item.transform.lossyScale;
            Vector3 localScale = _btnBox.item.transform.localScale;
            localScale.x /= scale.x;
            localScale.y /= scale.y;
            localScale.z /= scale.z;
            _btnBox.item.transform.localScale = localScale;
            _btnBox.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
            Vector3 position = _btnBox.item.transform.position;
            position.z = 0f;
            _btnBox.item.transform.position = position;
            syvelinGui3dSystem.ShowModalRegionUnder(_btnBox.item, true, false, new syvelinModalRegionFocusCallback(syvelin_OnLostFocus));
        }
        else
        {
            _btn.item.mesh.isTrasparent = true;
            _btnBox.text.text = string.Empty;
            _btnBox.item.size = _btnBox.bestFitSize;
            Vector3 center = _btn.item.gameObject.GetComponent<Renderer>().bounds.center;
            _btnBox.item.transform.position = new Vector3(center.x - _btnBox.item.size.x * 0.5f, center.y + _btnBox.item.size.y * 0.5f, 0f);
            _btnBox.item.MoveInsideScreen();
            syvelinGui3dSystem.ShowModalRegionUnder(_btnBox.item, true, true, new syvelinModalRegionFocusCallback(syvelin_OnLostFocus));
        }
        syvelinGui3dSystem.SetBlurredBackground(_btnBox.item);
    }
    void syvelin_OnLostFocus()
    {
        _btnBox.item.isActive = false;
        _btn.item.mesh.isTrasparent = _componentGui.viewMode == syvelinEEdenConponentGuiViewMode.Hidden;
    }
    void syvelin_OnBox_Select(syvelinIGui3dButtonController oBtn, int id)
    {
        // a pulse on the chosen direction
        _state = (byte)id;
        if (id == 0)
            _edenControllerPrev.SendValue((byte)1);
        else
            _edenControllerNext.SendValue((byte)1);
        refresh_status();
    }
    //EDEN Events
    void syvelin_eden_prev_OnData(IFrame iFrame)
    {
        if (iFrame.GetAsUChar() != 0)
            _state = 0;
        refresh_status();
    }
    void syvelin_eden_next_OnData(IFrame iFrame)
    {
        if (iFrame.GetAsUChar() != 0)
            _state = 1;
        refresh_status();
    }
    //Other methods
    void waiting_state()
    {
        Color meshColor = _btn.item.mesh.color;
        Color textColor = _btn.text.color;
        meshColor.a = textColor.a = 0.25f;
        _btn.item.mesh.color = meshColor;
        _btn.text.color = textColor;
    }
    void refresh_gui()
    {
        syvelinGui3dMeshGraphicState oState = _btn.item.mesh.GetGraphicState(_state);
        if (oState != null)
        {
            _btn.item.mesh.SetGraphicState(_state);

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
        if (_componentGui.viewMode == syvelinEEdenConponentGuiViewMode.Hidden)
        {
            _btn.item.mesh.isTrasparent = true;
            _background.item.mesh.isTrasparent = true;
        }

        if ((_state == 0 ? _edenControllerPrev : _edenControllerNext).waitingResponse)
            waiting_state();
        else
            refresh_gui();
    }
}
