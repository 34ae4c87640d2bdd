/*
 * Drives one float parameter from a 3D button that shows the value as text: a click opens a
 * slider, and only lifting the finger off it sends the slider's value. Awake builds the slider,
 * hidden, and a non-interactive background circle behind the button that follows its size. A click
 * shows the slider centred on screen in Modal mode, or over the icon otherwise, each under a modal
 * region whose lost-focus callback hides it again. Frames and sends both end in refresh_status.
 */
using UnityEngine;

using syvelin.Eden;

// Float parameter: a click opens a slider, its value is sent when the finger is lifted.
public class syvelinEdenSlider : MonoBehaviour
{
    //- Fields ------------------------------------------------
    private syvelinIGui3dButtonController _background;
    private syvelinIGui3dButtonController _btn;
    private syvelinIGui3dSliderController _slider;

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
    //- Methods -----------------------------------------------
    void Awake()
    {
        useGUILayout = false;

        _edenController.onDataCallback += syvelin_eden_OnData;

        _btn = GetComponent<syvelinGui3dButton>().syvelinController;
        _btn.item.selectionCallbacks.onClickedCallback += syvelin_OnClicked;

        _slider = syvelinGui3dSystem.Create3dSlider().syvelinController;
        _slider.item.transform.parent = transform;
        // This is a world position, not a local one: x and y 0 and one unit past the main camera's
        // z, until a click repositions it.
        _slider.item.transform.position = new Vector3(0f, 0f, syvelinGui3dSystem.mainCamera.transform.position.z + 1f);
        _slider.item.layer = _btn.item.layer;
        _slider.item.selectionCallbacks.onUpCallback += syvelin_OnUp;
        _slider.value = _value;
        _slider.item.isActive = false;

        _background = syvelinGui3dSystem.Create3dButton().syvelinController;
        _background.item.gameObject.name = "_background";
        _background.item.transform.parent = transform;
        // Puts the circle 0.01 toward +z, behind the icon for a camera looking down +z.
        _background.item.transform.localPosition = new Vector3(0f, 0f, 0.01f);
        _background.item.isInteractive = false;
        _background.item.mesh.color = syvelinGui3dSystem.defaultItemBackgroundColor;
        _background.item.mesh.texture = syvelinGui3dSystem.defaultItemBackgroundTexture;
        _btn.item.onSizeChangedCallback += (oObj, newSize, previousSize) => { _background.item.size = newSize; };
        // Stays inactive until refresh_gui finds a saved state 0 with enableCircle on.
        _background.item.isActive = false;
    }
    void Start()
    {
        refresh_gui();
    }
    void OnEnable()
    {
        refresh_status();
    }

    void syvelin_OnClicked(syvelinSelectionManager.SelectionData oData)
    {
        if (_componentGui.readOnly)
            return;

        _slider.item.isActive = true;
        // Reloaded from _value on every open, so the slider starts at the last known parameter
        // value.
        _slider.value = _value;
        if (_componentGui.viewMode == syvelinEEdenConponentGuiViewMode.Modal)
        {
            _slider.item.size = new Vector3(1.5f, 0.3f, 0f);
            Vector3 scale = _slider.item.transform.lossyScale;
            Vector3 localScale = _slider.item.transform.localScale;
            // Dividing by the world scale cancels the parents' scale: local 1 under a parent
            // scaled 2 becomes 0.5, giving a world scale of 1.
            localScale.x /= scale.x;
            localScale.y /= scale.y;
            localScale.z /= scale.z;
            _slider.item.transform.localScale = localScale;
            _slider.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
            Vector3 position = _slider.item.transform.position;
            position.z = 0f;
            _slider.item.transform.position = position;
            syvelinGui3dSystem.ShowModalRegionUnder(_slider.item, true, false, new syvelinModalRegionFocusCallback(syvelin_OnLostFocus));
        }
        else
        {
            // The icon is hidden while the popup slider covers it; syvelin_OnLostFocus brings it
            // back.
            _btn.item.mesh.isTrasparent = true;
            _slider.item.size = new Vector3(1f, 0.2f, 0f);
            Vector3 center = _btn.item.gameObject.GetComponent<Renderer>().bounds.center;
            // Taking the item's position as its top-left corner, this centres the slider on the
            // icon: centre (2, 1) and size (1, 0.2) give (1.5, 1.1, 0).
            _slider.item.transform.position = new Vector3(center.x - _slider.item.size.x * 0.5f, center.y + _slider.item.size.y * 0.5f, 0f);
            _slider.item.MoveInsideScreen();
            syvelinGui3dSystem.ShowModalRegionUnder(_slider.item, true, true, new syvelinModalRegionFocusCallback(syvelin_OnLostFocus));
        }
        syvelinGui3dSystem.SetBlurredBackground(_slider.item);
    }
    void syvelin_OnLostFocus()
    {
        _slider.item.isActive = false;
        // The icon goes back to transparent only in Hidden mode, which refresh_status keeps
        // transparent anyway.
        _btn.item.mesh.isTrasparent = _componentGui.viewMode == syvelinEEdenConponentGuiViewMode.Hidden;
    }
    void syvelin_OnUp(syvelinSelectionManager.SelectionData oData)
    {
        // Dragging sends nothing; only the lift-off sends, and set_value skips it if the value is
        // unchanged unless withoutCache is set.
        set_value(_slider.value);
    }
    //EDEN Events
    void syvelin_eden_OnData(IFrame iFrame)
    {
        _value = iFrame.GetAsFloat();
        _slider.value = _value;
        refresh_status();
    }
    //Other methods
    void set_value(float value)
    {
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
        meshColor.a = textColor.a = 0.25f;
        _btn.item.mesh.color = meshColor;
        _btn.text.color = textColor;
    }
    void refresh_gui()
    {
        // the value under the icon
        Color textColor = _btn.text.color;
        // Undoes waiting_state's dimming of the text.
        textColor.a = 1f;
        _btn.text.color = textColor;
        // "0.##" keeps up to two decimals and drops trailing zeros: 3.14159 shows 3.14, 2.50 shows
        // 2.5 and 4 shows 4. The decimal separator follows the current culture.
        _btn.text.text = _value.ToString("0.##");
        _btn.text.Update();

        syvelinGui3dMeshGraphicState oState = _btn.item.mesh.GetGraphicState(0);
        if (oState != null)
        {
            _btn.item.mesh.SetGraphicState(0);

            _background.item.isActive = _componentGui.enableCircle;
            if (_componentGui.enableCircle)
            {
                // A coloured state moves its colour to the circle, at the default background
                // alpha, and leaves the icon white over it.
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

        if (_edenController.waitingResponse)
            waiting_state();
        else
            refresh_gui();
    }
}
