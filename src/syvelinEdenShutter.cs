// Shutter parameter: the icons are its states (stop, up, down ...); a buttons box sends the chosen command.
public class syvelinEdenShutter : syvelinEdenSwitch
{
    protected override void syvelin_OnClicked(syvelinSelectionManager.SelectionData oData)
    {
        if (_componentGui.readOnly)
            return;

        if (_componentGui.viewMode == syvelinEEdenConponentGuiViewMode.Modal)
            show_modal_box();
        else
            show_popup_box();
    }
    protected override void syvelin_OnBox_Select(syvelinIGui3dButtonController oBtn, int id)
    {
        // a command: sent again even when it is the current one
        _value = (byte)id;
        _edenController.SendValue(_value);
        refresh_status();
    }
}
