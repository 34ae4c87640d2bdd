/*
 * Shows a chart parameter over a 3D button: Awake creates the chart as a child over the button,
 * sized like it, and hooks the parameter's data callback and the chart's click. Nothing is sent
 * from here. A click asks the driver to query the parameter by uid, and every frame that arrives
 * in syvelin_eden_OnData is read as a string for the chart to build from. refresh_status then dims
 * or restores the icon.
 */
using UnityEngine;

using syvelin.Eden;

// Chart parameter: its value is the chart's JSON data, drawn over the icon; a touch asks the gateway for fresh data.
public class syvelinEdenChart : MonoBehaviour
{
    //- Fields ------------------------------------------------
    private syvelinIGui3dButtonController _btn;
    private syvelinIGui3dChartController _chart;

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
        _componentGui.onSaveCurrentStateCallback += syvelin_OnSaveCurrentState;

        _btn = GetComponent<syvelinGui3dButton>().syvelinController;

        _chart = syvelinGui3dSystem.Create3dChart().syvelinController;
        _chart.item.transform.parent = transform;
        _chart.item.transform.localPosition = new Vector3(0f, 0f, -0.01f);
        _chart.item.layer = _btn.item.layer;
        _chart.item.selectionCallbacks.onClickedCallback += syvelin_OnClicked;
        _btn.item.onSizeChangedCallback += (oObj, newSize, previousSize) => { _chart.item.size = newSize; };
    }
    void Start()
    {
        refresh_gui();
    }
    void OnEnable()
    {
        refresh_status();
    }

    /// <summary>
    /// This is the same save path as in the other components: the icon's look is stored under id
    /// and returned for syvelinEdenConponentGui to keep.
    /// </summary>
    object syvelin_OnSaveCurrentState(int id)
    {
        _btn.item.mesh.SaveCurrentGraphicStateAs(id);
        return _btn.item.mesh.GetGraphicState(id);
    }
    void syvelin_OnClicked(syvelinSelectionManager.SelectionData oData)
    {
        // Clicks are dropped while no driver is attached, since the query goes through it.
        if (_componentGui.readOnly || _edenController.edenDriver == null)
            return;

        _edenController.edenDriver.driver.eve.QueryParameterValue(_edenController.uid);
    }
    //EDEN Events
    void syvelin_eden_OnData(IFrame iFrame)
    {
        _chart.BuildFromJsonData(iFrame.GetAsString());
        refresh_status();
    }
    //Other methods
    void waiting_state()
    {
        Color meshColor = _btn.item.mesh.color;
        meshColor.a = 0.25f;
        _btn.item.mesh.color = meshColor;
    }
    void refresh_gui()
    {
        if (_btn.item.mesh.GetGraphicState(0) != null)
            _btn.item.mesh.SetGraphicState(0);
    }
    void refresh_status()
    {
        // Hidden mode only ever turns transparency on; nothing in this class turns it back off.
        if (_componentGui.viewMode == syvelinEEdenConponentGuiViewMode.Hidden)
            _btn.item.mesh.isTrasparent = true;

        if (_edenController.waitingResponse)
            waiting_state();
        else
            refresh_gui();
    }
}
