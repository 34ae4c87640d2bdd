using UnityEngine;

// Shutter parameter: the icons are its states (stop, up, down ...); a buttons box sends the chosen command.
public class syvelinEdenShutter : syvelinEdenSwitch
{
    protected override void syvelin_OnClicked(syvelinSelectionManager.SelectionData oData)
    {
        if (_componentGui.readOnly)
            return;

        if (_componentGui.viewMode == syvelinEEdenConponentGuiViewMode.Modal)
        {
            show_modal_box();
            return;
        }
        _btnBox.item.isActive = true;
        select_button();
        _btn.item.mesh.isTrasparent = true;
        _btnBox.text.text = string.Empty;
        _btnBox.item.size = _btnBox.bestFitSize;
        Vector3 center = _btn.item.gameObject.GetComponent<Renderer>().bounds.center;
        _btnBox.item.transform.position = new Vector3(center.x - _btnBox.item.size.x * 0.5f, center.y + _btnBox.item.size.y * 0.5f, 0f);
        _btnBox.item.MoveInsideScreen();
        syvelinGui3dSystem.ShowModalRegionUnder(_btnBox.item, true, true, new syvelinModalRegionFocusCallback(syvelin_OnLostFocus));
        syvelinGui3dSystem.SetBlurredBackground(_btnBox.item);
    }
    protected override void syvelin_OnLostFocus()
    {
        base.syvelin_OnLostFocus();
        _btn.item.mesh.isTrasparent = _componentGui.viewMode == syvelinEEdenConponentGuiViewMode.Hidden;
    }
    protected override void syvelin_OnBox_Select(syvelinIGui3dButtonController oBtn, int id)
    {
        // a command: sent again even when it is the current one
        _value = (byte)id;
        _edenController.SendValue(_value);
        refresh_status();
    }
}
