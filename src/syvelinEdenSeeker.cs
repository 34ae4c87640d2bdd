/*
 * Reuses syvelinEdenSwitch's box of icons to drive two pulse parameters in place of the base one:
 * entry 0 sends 1 on prev, and any other entry sends 1 on next. _value keeps the direction last
 * used, 0 or 1, so the base refresh shows its icon and waiting_response watches that direction's
 * controller. A nonzero frame on either parameter moves _value to that direction; a zero frame
 * only refreshes.
 */
using syvelin.Eden;

// Seek back/forward: two pulse parameters (prev, next). The icons are its states: 0 prev, 1 next; the buttons box
// sends a pulse on the chosen one.
public class syvelinEdenSeeker : syvelinEdenSwitch
{
    //- Fields ------------------------------------------------
    private syvelinEdenParameterController _edenControllerPrev = new syvelinEdenParameterController();
    private syvelinEdenParameterController _edenControllerNext = new syvelinEdenParameterController();
    //- Properties --------------------------------------------
    public syvelinIEdenParameterController syvelinIEdenParameterControllerPrev
    {
        get { return _edenControllerPrev; }
    }
    public syvelinIEdenParameterController syvelinIEdenParameterControllerNext
    {
        get { return _edenControllerNext; }
    }
    //- Methods -----------------------------------------------
    protected override void Awake()
    {
        base.Awake();
        _edenControllerPrev.onDataCallback += syvelin_eden_prev_OnData;
        _edenControllerNext.onDataCallback += syvelin_eden_next_OnData;
    }
    protected override void syvelin_OnClicked(syvelinSelectionManager.SelectionData oData)
    {
        if (_componentGui.readOnly)
            return;

        if (_componentGui.viewMode == syvelinEEdenConponentGuiViewMode.Modal)
            show_modal_box();
        else
            show_popup_box();
        // This runs after the box is shown, so the box opens with no entry selected.
        _btnBox.DeselectAll();
    }
    protected override void syvelin_OnBox_Select(syvelinIGui3dButtonController oBtn, int id)
    {
        // a pulse on the chosen direction
        _value = (byte)id;
        if (id == 0)
            _edenControllerPrev.SendValue((byte)1);
        else
            _edenControllerNext.SendValue((byte)1);
        refresh_status();
    }
    protected override bool waiting_response()
    {
        // With _value 1, for example, only the next controller's pending reply dims the icon.
        return (_value == 0 ? _edenControllerPrev : _edenControllerNext).waitingResponse;
    }
    //EDEN Events
    void syvelin_eden_prev_OnData(IFrame iFrame)
    {
        if (iFrame.GetAsUChar() != 0)
            _value = 0;
        refresh_status();
    }
    void syvelin_eden_next_OnData(IFrame iFrame)
    {
        if (iFrame.GetAsUChar() != 0)
            _value = 1;
        refresh_status();
    }
}
