/*
 * Shows a received byte parameter on a non-interactive 3D GUI button without ever sending
 * anything. Each incoming frame stores the byte and calls refresh_status, which either dims the
 * button while a response is pending or shows the graphic state for that id. For values 0 and 1,
 * the button mesh color is then replaced with one of two public colors. A background item sized
 * like the button appears when the circle option is enabled.
 */
using UnityEngine;


using syvelin;
using syvelin.Eden;

public class syvelinEdenInfoColor : MonoBehaviour
{
    //- Fields ------------------------------------------------
    private syvelinIGui3dButtonController _background;
    private syvelinIGui3dButtonController _btn;
    
    /// <summary>
    /// Button mesh colors for values 0 and 1; any other value keeps the color left by the graphic
    /// state.
    /// </summary>
    public Color syvelinColor0 = Color.white;
    public Color syvelinColor1 = Color.white;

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
        // Display only: the button takes no clicks, and nothing here sends a value.
        _btn.item.isInteractive = false;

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
    //EDEN Events
    void syvelin_eden_OnData(syvelin.Eden.IFrame iFrame)
    {
        // The received byte serves both as the graphic state id and as the selector for the mesh
        // color.
        _value = iFrame.GetAsUChar();

        refresh_status();
    }
    //Other methods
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
        int id = _value;

        syvelinGui3dMeshGraphicState oState = _btn.item.mesh.GetGraphicState(id);
        if (oState != null)
        {
            _btn.item.mesh.SetGraphicState(id);

            _background.item.isActive = _componentGui.enableCircle;
            if (_componentGui.enableCircle)
            {
                // Unlike the interactive components, the button is not set to white here; the
                // switch below sets its color instead.
                if (oState.isColored)
                    _background.item.mesh.color = new Color(oState.color.r, oState.color.g, oState.color.b, syvelinGui3dSystem.defaultItemBackgroundColor.a);
                else
                {
                    _background.item.mesh.color = syvelinGui3dSystem.defaultItemBackgroundColor;
                }
            }
        }

        // Runs even when no graphic state exists for the id. Value 1 paints syvelinColor1
        // including its alpha, which also lifts the 0.25 dimming from waiting_state; value 2
        // leaves the mesh color unchanged.
        switch (id)
        {
            case 0: _btn.item.mesh.color = syvelinColor0; break;
            case 1: _btn.item.mesh.color = syvelinColor1; break;
        }
    }
    void refresh_status()
    {
        if (_edenController.waitingResponse)
            waiting_state();
        else refresh_gui();
    }
}
