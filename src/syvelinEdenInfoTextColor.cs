/*
 * Displays a byte value from an Eden parameter controller by switching a 3D button's mesh and text
 * to the graphic state whose index equals that byte. Incoming frames are read with GetAsUChar into
 * _value, and refresh_status then either dims the button while a response is pending or calls
 * refresh_gui. refresh_gui hangs the label under the button and applies the matching mesh state.
 * It can colour a background plane from that state, and it applies the matching text state
 * separately. Nothing is sent back, and the button is non-interactive.
 */
using UnityEngine;
using syvelin.Eden;

public class syvelinEdenInfoTextColor : MonoBehaviour {
    #region Private Member Variables
    syvelinIGui3dButtonController _background = null;
    syvelinIGui3dButtonController _btn = null;
    
    /// <summary>
    /// Last received byte, used directly as the graphic state index. It selects state 0 until the
    /// first frame arrives.
    /// </summary>
    byte _value = 0;

    syvelinEdenParameterController _edenController = null;
    syvelinEdenConponentGui _componentGui = null;
    #endregion

    #region Construction
    /// <summary>
    /// The controllers are created in the constructor so the public properties are usable before
    /// Awake runs.
    /// </summary>
    public syvelinEdenInfoTextColor () {
        _edenController = new syvelinEdenParameterController ();
        _componentGui = new syvelinEdenConponentGui ();
    }
    #endregion
    
    #region Public Properties
    public syvelinIEdenParameterController syvelinIEdenParameterController {
        get { return _edenController; }
    }
    public syvelinIEdenConponentGui syvelinIEdenConponentGui {
        get { return _componentGui; }
    }
    #endregion

    #region MonoBehaviour
    void Awake () {
        useGUILayout = false;
        
        // eden stuff
        _edenController.onDataCallback += syvelin_eden_OnData;
        
        // get graphic interface controller
        _btn = GetComponent<syvelinGui3dButton> ().syvelinController;
        _btn.item.isInteractive = false;

        // create background plane
        _background = syvelinGui3dSystem.Create3dButton ().syvelinController;
        _background.item.gameObject.name = "_background";
        _background.item.transform.parent = transform;
        // Offset by 0.01 on local z so the plane does not share the button's plane.
        _background.item.transform.localPosition = new Vector3(0f, 0f, 0.01f);
        _background.item.isInteractive = false;
        _background.item.mesh.color = syvelinGui3dSystem.defaultItemBackgroundColor;
        _background.item.mesh.texture = syvelinGui3dSystem.defaultItemBackgroundTexture;
        
        // The background follows every size change of the button.
        _btn.item.onSizeChangedCallback += delegate(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) {
            _background.item.size = newSize;
        };
        
        _background.item.isActive = false;
    }
    
    void Start () {
        refresh_gui ();
    }
    
    void Update () {
    }
    
    void OnEnable() {
        refresh_status ();	
	}

    void OnDisable() {
	}

    private void syvelin_eden_OnData(IFrame iFrame)
    {
        // _value is replaced before the refresh, so refresh_gui indexes the graphic states with
        // the new byte.
        _value = iFrame.GetAsUChar ();

        refresh_status ();
    }
    #endregion

    #region Private Stuff
    private void waiting_state () {
        Color meshColor = _btn.item.mesh.color;
        Color textColor = _btn.text.color;

        // The 0.25 alpha marks a pending value. refresh_gui restores only the text alpha to 1.
        meshColor.a = textColor.a = 0.25f; 
        
        _btn.item.mesh.color = meshColor;
        _btn.text.color = textColor;
    }
    
    private void refresh_gui () {
        Color textColor = _btn.text.color;
        textColor.a = 1f;
        _btn.text.color = textColor;
        // The switch has just a default branch, so every view mode anchors the label lower centre
        // and shifts it down by its own height.
        switch (_componentGui.viewMode) {
            default:
                _btn.text.anchor = TextAnchor.LowerCenter;
                _btn.text.offset = new Vector3(0f, -_btn.text.textBounds.size.y, 0f);
                break;
        }
        _btn.text.Update ();

        // The byte widens to int: a received 3 selects mesh state 3 and text state 3.
        int state = _value;
        syvelinGui3dMeshGraphicState btnGraphicState = _btn.item.mesh.GetGraphicState (state);
        // When the mesh lacks this index, the mesh and background keep their previous look. The
        // text state below is still checked on its own.
        if (btnGraphicState != null) {
            _btn.item.mesh.SetGraphicState (state);

            _background.item.isActive = _componentGui.enableCircle;
            // The background is shown only when enableCircle is set. A coloured state turns the
            // mesh white and moves its RGB onto the background, using the default background
            // alpha.
            if (_componentGui.enableCircle) {
                if (btnGraphicState.isColored) {
                    _btn.item.mesh.color = Color.white;
                    _background.item.mesh.color = new Color (btnGraphicState.color.r, btnGraphicState.color.g, btnGraphicState.color.b, syvelinGui3dSystem.defaultItemBackgroundColor.a);
                }
                else {
                    _background.item.mesh.color = syvelinGui3dSystem.defaultItemBackgroundColor;
                }
            }
        }
		
        // The text state is looked up and applied independently, so a value can change the label's
        // look even when the mesh has no matching state.
        syvelinGui3dMeshTextGraphicState textGraphicState = _btn.text.GetGraphicState(state);
        if (textGraphicState != null) {
            _btn.text.SetGraphicState (state);
        }
	}
    
    private void refresh_status () {
        // While waiting for a response, the button is only dimmed; otherwise it is redrawn from
        // _value.
        if (_edenController.waitingResponse) {
            waiting_state();
        }
        else {
            refresh_gui();
        }
    }
    #endregion
}
