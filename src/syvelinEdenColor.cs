/*
 * Binds a 3D GUI button to a color parameter that travels through a syvelinEdenParameterController
 * as a packed uint. Awake wires the button click, creates a hidden color picker and a hidden
 * background item, and parents both to this object. A click opens the picker next to the button or
 * centered on screen. Picker events reach set_value, which sends only changed values and then
 * refreshes the button. Incoming frames overwrite the value and the picker color, and
 * refresh_status either dims the button while a response is pending or redraws it from the value.
 */
using UnityEngine;


using syvelin;
using syvelin.Eden;

public class syvelinEdenColor : MonoBehaviour
{
    //- Classes -----------------------------------------------
    public class State
    {
        public bool isColored;
        public Texture2D texture;
        public Vector2 textureOffset = Vector2.zero;
        public Vector2 textureSize = Vector2.zero;
        public Color color = Color.white;
        public Color textColor = Color.white;
    }
    //- Fields ------------------------------------------------
    private syvelinIGui3dButtonController _background;
    /// <summary>
    /// Awake reads this from the syvelinGui3dButton on the same GameObject, so that component must
    /// exist before Awake runs.
    /// </summary>
    private syvelinIGui3dButtonController _btn;
    private syvelinIGui3dColorController _controller;

    /// <summary>
    /// Current color as a packed uint, set by user input or by a received frame; it starts at 0, so
    /// refresh_gui shows graphic state 0 until a value with nonzero low 24 bits arrives.
    /// </summary>
    private uint _value = 0;

    /// <summary>
    /// Realtime seconds of the last user interaction or incoming frame; syvelin_OnColorChange sends
    /// only once 1.5 s have passed since this.
    /// </summary>
    private float _interactTime;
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

        _controller = syvelinGui3dSystem.Create3dColor().syvelinController;
        _controller.onChangeCallback += syvelin_OnColorChange;
        _controller.onChangeUpCallback += syvelin_OnColorChangeUp;
        _controller.onChangeDownCallback += syvelin_OnColorChangeDown;

        _controller.black.onClickedCallback += syvelin_OnChangeToBlack;
        _controller.white.onClickedCallback += syvelin_OnChangeToWhite;

        _controller.item.transform.parent = this.transform;
        // The picker starts one unit beyond the main camera's z and hidden; syvelin_OnClicked
        // places it again every time it opens.
        _controller.item.transform.position = new Vector3(0, 0, syvelinGui3dSystem.mainCamera.transform.position.z + 1);
        _controller.item.isActive = false;

        _background = syvelinGui3dSystem.Create3dButton().syvelinController;
        _background.item.gameObject.name = "_background";
        _background.item.transform.parent = this.transform;
        // The background is offset 0.01 in local z and is not interactive; its size is kept equal
        // to the button's by the size-changed handler below.
        _background.item.transform.localPosition = new Vector3(0f, 0f, 0.01f);
        _background.item.isInteractive = false;
        _background.item.mesh.color = syvelinGui3dSystem.defaultItemBackgroundColor;
        _background.item.mesh.texture = syvelinGui3dSystem.defaultItemBackgroundTexture;

        _btn.item.onSizeChangedCallback += (oObj, newSize, previousSize) => { _background.item.size = newSize; };
        _background.item.isActive = false;
    }
    void Start()
    {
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
    void syvelin_OnClicked(syvelinSelectionManager.SelectionData oData)
    {
        // Read-only components ignore clicks, so the picker never opens and nothing is sent.
        if (_componentGui.readOnly)
            return;

        // Widget, the default view mode, matches no case here, so in that mode a click does
        // nothing.
        switch (_componentGui.viewMode)
        {
            case syvelinEEdenConponentGuiViewMode.Classic:
            case syvelinEEdenConponentGuiViewMode.Hidden:
                {
                    _controller.item.gameObject.SetActive(true);
                    
                    // Dividing local scale by world scale cancels what the parents add: a
                    // lossyScale of (2,2,1) with localScale (1,1,1) becomes (0.5,0.5,1), so the
                    // picker ends up at world scale 1.
                    var scale = _controller.item.transform.lossyScale;
                    var localScale = _controller.item.transform.localScale;
                    localScale.x /= scale.x;
                    localScale.y /= scale.y;
                    localScale.z /= scale.z;
                    _controller.item.transform.localScale = localScale;

                    Vector3 pos = _btn.item.gameObject.GetComponent<Renderer>().bounds.center;
                    // The picker is shifted half its width left and half its height up from the
                    // button's render center, with z 0. For example, center (2,1) and size (1,0.6)
                    // give (1.5,1.3,0), which MoveInsideScreen then adjusts.
                    _controller.item.transform.position = new Vector3(pos.x - (_controller.item.size.x * 0.5f), pos.y + (_controller.item.size.y * 0.5f), 0);
                    _controller.item.MoveInsideScreen();

                    // syvelin_OnLostFocus is passed as the focus callback and hides the picker
                    // again.
                    syvelinGui3dSystem.ShowModalRegionUnder(_controller.item, true, true, new syvelinModalRegionFocusCallback(syvelin_OnLostFocus));
                }
                break;
            case syvelinEEdenConponentGuiViewMode.Modal:
                {
                    _controller.item.gameObject.SetActive(true);
                    var scale = _controller.item.transform.lossyScale;
                    var localScale = _controller.item.transform.localScale;
                    localScale.x /= scale.x;
                    localScale.y /= scale.y;
                    localScale.z /= scale.z;
                    _controller.item.transform.localScale = localScale;

                    // Modal mode centers the picker on screen instead of placing it at the button,
                    // then forces z to 0 as in the other branch.
                    _controller.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
                    Vector3 targetAlign = _controller.item.transform.position;
                    targetAlign.z = 0;
                    _controller.item.transform.position = targetAlign;

                    syvelinGui3dSystem.ShowModalRegionUnder(_controller.item, true, false, new syvelinModalRegionFocusCallback(syvelin_OnLostFocus));
                }
                break;
        }
    }
    void syvelin_OnLostFocus()
    {
        _controller.item.isActive = false;
    }
    void syvelin_OnChangeToBlack(syvelinIGui3dButtonController oBtn)
    {
        // The black and white shortcuts send at once and also restart the 1.5 s window, so a drag
        // event that follows does not send straight away.
        _interactTime = Time.realtimeSinceStartup;
        set_value(syvelinMathUtility.ColorUint32FromColor(Color.black));
    }
    void syvelin_OnChangeToWhite(syvelinIGui3dButtonController oBtn)
    {
        _interactTime = Time.realtimeSinceStartup;
        set_value(syvelinMathUtility.ColorUint32FromColor(Color.white));
    }
    void syvelin_OnColorChangeUp(Color color)
    {
        // Releasing the picker sends the final color through set_value without the throttle, so
        // the last drag position is not lost.
        set_value(syvelinMathUtility.ColorUint32FromColor(color));
        _interactTime = Time.realtimeSinceStartup;
    }
    void syvelin_OnColorChangeDown(Color color)
    {
        // Pressing only starts the throttle window; nothing is sent.
        _interactTime = Time.realtimeSinceStartup;
    }
    void syvelin_OnColorChange(Color color)
    {
        // Throttle: after a press at t=10.0, changes are dropped until one arrives at t>=11.5.
        // That change is sent and the window restarts, so a long drag sends at most one value
        // every 1.5 s.
        if (Time.realtimeSinceStartup - _interactTime >= 1.5f)
        {
            set_value(syvelinMathUtility.ColorUint32FromColor(color));
            _interactTime = Time.realtimeSinceStartup;
        }
    }
    //EDEN Events
    void syvelin_eden_OnData(syvelin.Eden.IFrame iFrame)
    {
        // Stamping the time here holds back drag updates for 1.5 s after a frame arrives, so a
        // received value is not replaced at once by a drag in progress.
        _interactTime = Time.realtimeSinceStartup;
        
        _value = iFrame.GetAsUInt();

        Color color = syvelinMathUtility.ColorFromUint32(_value);
        // Whatever alpha the unpacked value carries, the picker is given an opaque color.
        color.a = 1;
        _controller.SetColor(color);

        refresh_status();
    }
    //Other methods
    void set_value(uint value)
    {
        // Equal values are dropped, so nothing is sent or refreshed without a change; a value
        // already received through syvelin_eden_OnData counts as current too.
        if (value != _value)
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
        // Dims mesh and label to quarter opacity while a response is pending; refresh_gui sets the
        // text alpha back to 1.
        mesh_color.a = text_color.a = 0.25f;
        _btn.item.mesh.color = mesh_color;
        _btn.text.color = text_color;
    }
    void refresh_gui()
    {
        Color text_color = _btn.text.color;
        text_color.a = 1f;
        _btn.text.color = text_color;
        // Only the low 24 bits decide the state: 0x00000000 and 0xFF000000 give id 0, and a value
        // such as 0x00000001 gives id 1.
        uint stateAlfa = ((_value & 0x00FFFFFF) > 0) ? (uint)1 : (uint)0;
        int id = (int)stateAlfa;

        syvelinGui3dMeshGraphicState oState = _btn.item.mesh.GetGraphicState(id);
        // If the mesh has no graphic state for that id, nothing below runs, including the
        // background update.
        if (oState != null)
        {
            _btn.item.mesh.SetGraphicState(id);

            _background.item.isActive = _componentGui.enableCircle;
            if (_componentGui.enableCircle)
            {
                // With the circle enabled, a colored state puts its RGB into the background at the
                // default background alpha and turns the button mesh white.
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
        // Hidden mode makes both meshes transparent here; nothing in this method turns that off
        // again.
        if (_componentGui.viewMode == syvelinEEdenConponentGuiViewMode.Hidden)
        {
            _btn.item.mesh.isTrasparent = true;
            _background.item.mesh.isTrasparent = true;
        }

        // While the controller waits for a response, the dimmed look replaces the value display.
        if (_edenController.waitingResponse)
            waiting_state();
        else refresh_gui();
    }
}
