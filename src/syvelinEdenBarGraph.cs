/*
 * Links a 3D button to one level parameter through a bar graph that Awake creates over the button
 * and keeps at the button's size. Incoming frames and touches both set _value and end in
 * refresh_status. That method writes the value into the bars, then dims the icon while a reply is
 * pending or else re-applies the icon's saved graphic state 0. A touch is turned into a fraction
 * along the bars and then into a level between the graph's min and max.
 */
using UnityEngine;

using syvelin.Eden;

// Level parameter drawn as bars over the icon; a touch on the bars sets the level there.
public class syvelinEdenBarGraph : MonoBehaviour
{
    //- Fields ------------------------------------------------
    private syvelinIGui3dButtonController _btn;
    private syvelinIGui3dBarGraphController _barGraph;

    private float _value = 0f;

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
    public syvelinIGui3dBarGraphController syvelinIGui3dBarGraphController
    {
        get { return _barGraph; }
    }
    //- Methods -----------------------------------------------
    void Awake()
    {
        useGUILayout = false;

        _edenController.onDataCallback += syvelin_eden_OnData;
        _componentGui.onSaveCurrentStateCallback += syvelin_OnSaveCurrentState;

        _btn = GetComponent<syvelinGui3dButton>().syvelinController;

        _barGraph = syvelinGui3dSystem.Create3dBarGraph().syvelinController;
        _barGraph.item.transform.parent = transform;
        // A local z of -0.01 puts the bars just off the icon's plane, toward -z, so they lie over
        // it.
        _barGraph.item.transform.localPosition = new Vector3(0f, 0f, -0.01f);
        _barGraph.item.layer = _btn.item.layer;
        _barGraph.item.selectionCallbacks.onClickedCallback += syvelin_OnClicked;
        _btn.item.onSizeChangedCallback += (oObj, newSize, previousSize) => { _barGraph.item.size = newSize; };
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
    /// Saves the icon's current look under id and hands it back to syvelinEdenConponentGui; state 0
    /// is the one refresh_gui re-applies.
    /// </summary>
    object syvelin_OnSaveCurrentState(int id)
    {
        _btn.item.mesh.SaveCurrentGraphicStateAs(id);
        return _btn.item.mesh.GetGraphicState(id);
    }
    void syvelin_OnClicked(syvelinSelectionManager.SelectionData oData)
    {
        if (_componentGui.readOnly)
            return;

        // bars go left to right or bottom to top from the item's top-left corner
        Vector3 p = _barGraph.item.transform.InverseTransformPoint(oData.selectionManager.syvelinHitInfo.point);
        Vector3 size = _barGraph.item.size;
        // Horizontal, width 2, a touch at x 0.5 gives 0.25; vertical, height 2, a touch at y -1.5
        // gives 1 - 0.75 = 0.25.
        float position = _barGraph.meshBarGraph.eOrientation == EBarGraphOrientation.Horizontal ? p.x / size.x : 1f + p.y / size.y;
        // Lerp clamps the fraction, so with min 0 and max 100 a fraction of 0.25 sends 25, and
        // touches past either end send 0 or 100.
        set_value(Mathf.Lerp(_barGraph.min, _barGraph.max, position));
    }
    //EDEN Events
    void syvelin_eden_OnData(IFrame iFrame)
    {
        _value = iFrame.GetAsFloat();
        refresh_status();
    }
    //Other methods
    void set_value(float value)
    {
        // withoutCache lets a repeat of the current level be sent again.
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
        if (_componentGui.viewMode == syvelinEEdenConponentGuiViewMode.Hidden)
            _btn.item.mesh.isTrasparent = true;

        // The bars take the new value before the branch, so they show it even while the icon is
        // dimmed.
        _barGraph.value = _value;
        if (_edenController.waitingResponse)
            waiting_state();
        else
            refresh_gui();
    }
}
