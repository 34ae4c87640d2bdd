/*
 * Builds and runs an edit panel for one login entry. onAwake creates these children of the host
 * object: caption labels, four editable value fields, two colour swatch buttons, an image button,
 * a hidden colour picker and a hidden camera preview. Show copies an entry's properties into those
 * widgets, places the panel under the entry's title bar and puts the bar in edit mode. Hide writes
 * the widgets' current values back into the entry and hides everything. The swatches share one
 * picker whose change callback is rebound on each open; the image button toggles camera capture
 * and keeps the last frame as the image; size and screen changes rerun one top-to-bottom layout
 * pass.
 */
using UnityEngine;
using Mono.Data.Sqlite;

public class syvelinGui3dLogin2ItemViewController : syvelinIGui3dBaseController, syvelinIGui3dLogin2ItemViewController
{
/// <summary>
/// Host component passed to onAwake; only its gameObject is read.
/// </summary>
private MonoBehaviour           _behaviour = null;

/// <summary>
/// Panel background bound to the host's BoxCollider; its size drives every position in
/// update_presentation and its active flag shows or hides the panel.
/// </summary>
private syvelinGui3dItem            _baseItem = null;
private syvelinGui3dMeshText        _textItem = null;

/// <summary>
/// Entry under edit, set only between Show and Hide; Hide treats non-null as "an entry is open,
/// write the edits back".
/// </summary>
private syvelinIGui3dLogin2ItemController   _refItem = null;

/// <summary>
/// Fixed caption labels; their text is set once in onAwake.
/// </summary>
private syvelinIGui3dTextController         _txtName = null;
private syvelinIGui3dTextController         _txtHost = null;
private syvelinIGui3dTextController         _txtUser = null;
private syvelinIGui3dTextController         _txtPassword = null;
private syvelinIGui3dTextController         _txtColor = null;
private syvelinIGui3dTextController         _txtImage = null;

/// <summary>
/// Editable value fields; Show fills them from the entry and Hide reads them back.
/// </summary>
private syvelinIGui3dTextController         _txtNameValue = null;
private syvelinIGui3dTextController         _txtHostValue = null;
private syvelinIGui3dTextController         _txtUserValue = null;
private syvelinIGui3dTextController         _txtPasswordValue = null;

/// <summary>
/// The swatch and image button meshes are the only store of the edited colour, name colour and
/// texture until Hide copies them into the entry.
/// </summary>
private syvelinIGui3dButtonController       _bgColor = null;
private syvelinIGui3dButtonController       _bgColorText = null;
private syvelinIGui3dButtonController       _bgImage = null;

/// <summary>
/// One picker shared by both swatches; onColorPiker clears and rebinds its change callback on every
/// open.
/// </summary>
private syvelinIGui3dColorController        _colorPiker = null;

/// <summary>
/// Camera preview; its item being active means capture is running, and the two toggle handlers test
/// exactly that flag.
/// </summary>
private syvelinIGui3dWebCameraImageController   _imageSnap = null;

	#region syvelinIGui3dController
	public syvelinIGui3dItem item
	{
		get { return _baseItem; }
	}

	public syvelinIGui3dMeshText text
	{
		get { return _textItem; }
	}
	#endregion

	#region syvelinIGui3dBaseController
	/// <summary>
	/// Every typed accessor of the base interface returns null; this view is reached only through
	/// its own interface.
	/// </summary>
	public syvelinIGui3dBackgroundController        syvelinIGui3dBackgroundController { get{ return null; } }
	public syvelinIGui3dBarGraphController          syvelinIGui3dBarGraphController { get{ return null; } }
	public syvelinIGui3dNodeController              syvelinIGui3dNodeController { get{ return null; } }
	public syvelinIGui3dAnchorPointController       syvelinIGui3dAnchorPointController { get{ return null; } }
	public syvelinIGui3dButtonController            syvelinIGui3dButtonController { get{ return null; } }
	public syvelinIGui3dTextController              syvelinIGui3dTextController { get{ return null; } }
	public syvelinIGui3dLoginController              syvelinIGui3dLoginController { get{ return null; } }
    public syvelinIGui3dLogin2Controller            syvelinIGui3dLogin2Controller { get{ return null; } }
    public syvelinIGui3dLogin2ItemController         syvelinIGui3dLogin2ItemController { get{ return null; } }
	public syvelinIGui3dSliderController			syvelinIGui3dSliderController { get{ return null; } }
	public syvelinIGui3dTunerController             syvelinIGui3dTunerController { get{ return null; } }
	public syvelinIGui3dTunerWeekController			syvelinIGui3dTunerWeekController { get{ return null; } }
	public syvelinIGui3dButtonsBoxController        syvelinIGui3dButtonsBoxController { get{ return null; } }
	public syvelinIGui3dDimmerController			syvelinIGui3dDimmerController { get{ return null; } }
	public syvelinIGui3dMessageBoxController        syvelinIGui3dMessageBoxController { get{ return null; } }
	public syvelinIGui3dImageSnapshotController     syvelinIGui3dImageSnapshotController { get{ return null; } }
	public syvelinIGui3dColorController				syvelinIGui3dColorController { get{ return null; } }
	public syvelinIGui3dListController				syvelinIGui3dListController { get{ return null; } }
	public syvelinIGui3dTabListController			syvelinIGui3dTabListController { get{ return null; } }
	public syvelinIGui3dVideoStreamController		syvelinIGui3dVideoStreamController { get{ return null; } }
	#endregion

	#region syvelinIGui3dLogin2ItemViewController
	/// <summary>
	/// title and the three setters below write the caption labels, not the value fields; each
	/// setter calls Update so the changed text is rebuilt on screen.
	/// </summary>
	public string title
	{
		get { return _txtName.text.text; }
		set { _txtName.text.text = value; _txtName.Update(); }
	}

	public string ipAddress
	{
		get { return _txtHost.text.text; }
		set { _txtHost.text.text = value; _txtHost.Update(); }
	}

	public string userName
	{
		get { return _txtUser.text.text; }
		set { _txtUser.text.text = value; _txtUser.Update(); }
	}

	public string password
	{
		get { return _txtPassword.text.text; }
		set { _txtPassword.text.text = value; _txtPassword.Update(); }
	}

	/// <summary>
	/// The *Value properties address the editable fields, which are the ones Show fills and Hide
	/// saves.
	/// </summary>
	public string titleValue
	{
		get { return _txtNameValue.text.text; }
		set { _txtNameValue.text.text = value; _txtNameValue.Update(); }
	}

	public string ipAddressValue
	{
		get { return _txtHostValue.text.text; }
		set { _txtHostValue.text.text = value; _txtHostValue.Update(); }
	}

	public string userNameValue
	{
		get { return _txtUserValue.text.text; }
		set { _txtUserValue.text.text = value; _txtUserValue.Update(); }
	}

	public string passwordValue
	{
		get { return _txtPasswordValue.text.text; }
		set { _txtPasswordValue.text.text = value; _txtPasswordValue.Update(); }
	}

	/// <summary>
	/// Reads and writes the swatch mesh colour directly.
	/// </summary>
	public Color color
	{
		get { return _bgColor.item.mesh.color; }
		set { _bgColor.item.mesh.color = value; }
	}

	public Color nameColor
	{
		get { return _bgColorText.item.mesh.color; }
		set { _bgColorText.item.mesh.color = value; }
	}

	public Texture2D image
	{
		get { return _bgImage.item.mesh.texture; }
		set { _bgImage.item.mesh.texture = value; }
	}

	/// <summary>
	/// Null whenever no entry is shown.
	/// </summary>
	public syvelinIGui3dLogin2ItemController currentItem
	{
		get { return _refItem; }
	}

	/// <summary>
	/// Show on an already open panel first saves and closes the previous entry through Hide, so
	/// switching entries never loses edits.
	/// </summary>
	public void Show(syvelinIGui3dLogin2ItemController item)
	{
		Hide();

		_refItem = item;
		titleValue = _refItem.properties.name;
		ipAddressValue = _refItem.properties.host;
		userNameValue = _refItem.properties.user;
		passwordValue = _refItem.properties.password;

		color = _refItem.properties.color;
		nameColor = _refItem.properties.nameColor;

		image = _refItem.properties.texture;

        // Width follows the entry; height is 2.0 minus the title bar height, e.g. a bar 0.25 high
        // gives a panel 1.75 high.
        Vector3     sz = _baseItem.size;

        sz.x = _refItem.item.size.x;
        sz.y = 2.0f - _refItem.loginItem.titleBar.item.size.y;

        _baseItem.isActive = true;
        _baseItem.size = sz;
        // Puts the panel's position one bar height below the title bar's position, then switches
        // the entry's bar to edit mode.
        _baseItem.transform.position = _refItem.loginItem.titleBar.item.transform.position + new Vector3(0, -_refItem.loginItem.titleBar.item.size.y, 0);
        _refItem.loginItem.SetTitleBarMode(ELogin2TitelBarMode.Edit);
	}

	/// <summary>
	/// Safe to call with nothing open: the write-back is skipped and only the child widgets are
	/// hidden.
	/// </summary>
	public void Hide()
	{
		if (_refItem != null)
		{
            syvelinLogin2ItemProperties     nProperties;

            // The entry leaves edit mode before its properties are replaced.
            _refItem.ExitFromEditMode();

            // Edits are gathered in a local copy of the properties and assigned back in one step,
            // so the entry sees a single update.
            nProperties = _refItem.properties;
            nProperties.color = _bgColor.item.mesh.color;
            nProperties.texture = _bgImage.item.mesh.texture;
            nProperties.nameColor = _bgColorText.item.mesh.color;
            nProperties.name = _txtNameValue.text.text;
            nProperties.host = _txtHostValue.text.text;
            nProperties.user = _txtUserValue.text.text;
            nProperties.password = _txtPasswordValue.text.text;
            _refItem.properties = nProperties;

            _refItem = null;
		}

		// Stops a running capture without taking a frame, unlike the two button handlers, which
		// save the frame when they stop it.
		_imageSnap.Stop();
		_imageSnap.item.isActive = false;
		_colorPiker.item.isActive = false;
        _baseItem.isActive = false;
	}


	#endregion


    /// <summary>
    /// Creates every child widget and must run before any other member is used, since all fields
    /// start null and are filled only here.
    /// </summary>
    public void onAwake(MonoBehaviour behaviour)
    {
        _behaviour = behaviour;

        GameObject      gameObject = _behaviour.gameObject;

        // Children sit 0.01 toward negative z from the background so they draw in front of it.
        Vector3         zOffset = new Vector3(0, 0, -0.01f);

        // Multiplying a Color by 0.1 scales alpha too, so alpha is put back to 1 to keep the
        // background opaque.
        Color           bgColor = (Color.white * 0.1f);
        Color           txtColor = Color.white;

        bgColor.a = 1;

        // Captions use 80% of the system font size.
        float           txtSize = syvelinGui3dSystem.fontSize * 0.8f;
        float           txtValueSize = syvelinGui3dSystem.fontSize;


        syvelinIGui3dMeshText   txtCtrl = null;


        // Registers screen, layer and size callbacks on the background item, so later resizes and
        // layer moves reach this class.
        _baseItem = new syvelinGui3dItem();
        _baseItem.Init(gameObject, gameObject.GetComponent<BoxCollider>(), this);

        _baseItem.onScreenChangedCallback += onScreenChanged;
        _baseItem.onLayerChangedCallback += onLayerChanged;
        _baseItem.onSizeChangedCallback += onSizeChanged;

        _baseItem.mesh.color = bgColor;
        _baseItem.mesh.Update();

        _textItem = new syvelinGui3dMeshText();
        _textItem.Init();
        _textItem.editable = false;

        _textItem.gameObject.transform.parent = gameObject.transform;
        _textItem.gameObject.transform.localPosition = zOffset;


        // Used as the text offset of the four value fields, a small indent in x.
        Vector3         colorPiker_offset = new Vector3(0.01f, 0, 0);


        // title
        _txtName = syvelinGui3dSystem.Create3dText().syvelinController;
        // Caption rows are non-interactive and transparent, so only the value fields and buttons
        // take input.
        _txtName.item.gameObject.name = "_txtName";
        _txtName.item.isInteractive = false;
        _txtName.item.mesh.isTrasparent = true;

        _txtName.item.transform.parent = gameObject.transform;
        _txtName.item.transform.localPosition = zOffset;

        txtCtrl = _txtName.text;
        txtCtrl.text = "TITLE";
        txtCtrl.color = txtColor;
        txtCtrl.fontSize = txtSize;


        // host
        _txtHost = syvelinGui3dSystem.Create3dText().syvelinController;
        _txtHost.item.gameObject.name = "_txtHost";
        _txtHost.item.isInteractive = false;
        _txtHost.item.mesh.isTrasparent = true;

        _txtHost.item.transform.parent = gameObject.transform;
        _txtHost.item.transform.localPosition = zOffset;

        txtCtrl = _txtHost.text;
        txtCtrl.text = "IP ADDRESS";
        txtCtrl.color = txtColor;
        txtCtrl.fontSize = txtSize;

        // User
        _txtUser = syvelinGui3dSystem.Create3dText().syvelinController;
        _txtUser.item.gameObject.name = "_txtUser";
        _txtUser.item.isInteractive = false;
        _txtUser.item.mesh.isTrasparent = true;

        _txtUser.item.transform.parent = gameObject.transform;
        _txtUser.item.transform.localPosition = zOffset;

        txtCtrl = _txtUser.text;
        txtCtrl.text = "USERNAME";
        txtCtrl.color = txtColor;
        txtCtrl.fontSize = txtSize;

        // Password
        _txtPassword = syvelinGui3dSystem.Create3dText().syvelinController;
        _txtPassword.item.gameObject.name = "_txtPassword";
        _txtPassword.item.isInteractive = false;
        _txtPassword.item.mesh.isTrasparent = true;

        _txtPassword.item.transform.parent = gameObject.transform;
        _txtPassword.item.transform.localPosition = zOffset;

        txtCtrl = _txtPassword.text;
        txtCtrl.text = "PASSWORD";
        txtCtrl.color = txtColor;
        txtCtrl.fontSize = txtSize;

        // Color
        _txtColor = syvelinGui3dSystem.Create3dText().syvelinController;
        // _txtColor reads "COLOR IMAGE" and is placed above _bgColor; _txtImage below reads "COLOR
        // TEXT" and is placed above _bgColorText.
        _txtColor.item.gameObject.name = "_txtColor";
        _txtColor.item.isInteractive = false;
        _txtColor.item.mesh.isTrasparent = true;

        _txtColor.item.transform.parent = gameObject.transform;
        _txtColor.item.transform.localPosition = zOffset;

        txtCtrl = _txtColor.text;
        txtCtrl.text = "COLOR IMAGE";
        txtCtrl.color = txtColor;
        txtCtrl.fontSize = txtSize;

        // Image
        _txtImage = syvelinGui3dSystem.Create3dText().syvelinController;
        _txtImage.item.gameObject.name = "_txtImage";
        _txtImage.item.isInteractive = false;
        _txtImage.item.mesh.isTrasparent = true;

        _txtImage.item.transform.parent = gameObject.transform;
        _txtImage.item.transform.localPosition = zOffset;

        txtCtrl = _txtImage.text;
        txtCtrl.text = "COLOR TEXT";
        txtCtrl.color = txtColor;
        txtCtrl.fontSize = txtSize;
        

        // title
        _txtNameValue = syvelinGui3dSystem.Create3dText().syvelinController;
        // Value fields start empty and show only a placeholder; each sets its own keyboard
        // options.
        _txtNameValue.item.gameObject.name = "_txtNameValue";
        _txtNameValue.text.text = string.Empty;
        _txtNameValue.text.offset = colorPiker_offset;
        _txtNameValue.text.textPlaceholder = "Name e.g. jalrovex Office";
        _txtNameValue.text.editable = true;
        _txtNameValue.keyboadAlert = false;
        _txtNameValue.keyboadSecure = false;
        _txtNameValue.keyboadAutoCorrection = true;
        _txtNameValue.keyboadType = TouchScreenKeyboardType.Default;

        _txtNameValue.item.transform.parent = gameObject.transform;
        _txtNameValue.item.transform.localPosition = zOffset;

        _txtHostValue = syvelinGui3dSystem.Create3dText().syvelinController;
        _txtHostValue.item.gameObject.name = "_txtHostValue";
        _txtHostValue.text.text = string.Empty;
        _txtHostValue.text.offset = colorPiker_offset;
        _txtHostValue.text.textPlaceholder = "Host e.g. demo.jalrovex.example:18000";
        _txtHostValue.text.editable = true;
        _txtHostValue.keyboadAlert = false;
        _txtHostValue.keyboadSecure = false;
        _txtHostValue.keyboadAutoCorrection = false;
        // Host entry uses the URL keyboard with autocorrection off.
        _txtHostValue.keyboadType = TouchScreenKeyboardType.URL;

        _txtHostValue.item.transform.parent = gameObject.transform;
        _txtHostValue.item.transform.localPosition = zOffset;

        _txtUserValue = syvelinGui3dSystem.Create3dText().syvelinController;
        _txtUserValue.item.gameObject.name = "_txtUserValue";
        _txtUserValue.text.text = string.Empty;
        _txtUserValue.text.offset = colorPiker_offset;
        _txtUserValue.text.textPlaceholder = "User e.g. demo";
        _txtUserValue.text.editable = true;
        _txtUserValue.keyboadAlert = false;
        _txtUserValue.keyboadSecure = false;
        _txtUserValue.keyboadAutoCorrection = false;
        _txtUserValue.keyboadType = TouchScreenKeyboardType.Default;

        _txtUserValue.item.transform.parent = gameObject.transform;
        _txtUserValue.item.transform.localPosition = zOffset;

        _txtPasswordValue = syvelinGui3dSystem.Create3dText().syvelinController;
        _txtPasswordValue.item.gameObject.name = "_txtPasswordValue";
        _txtPasswordValue.text.text = string.Empty;
        _txtPasswordValue.text.offset = colorPiker_offset;
        _txtPasswordValue.text.textPlaceholder = "User password ?";
        _txtPasswordValue.text.editable = true;
        // Password field masks its text and asks for the secure keyboard.
        _txtPasswordValue.text.password = true;
        _txtPasswordValue.keyboadAlert = true;
        _txtPasswordValue.keyboadSecure = true;
        _txtPasswordValue.keyboadAutoCorrection = false;
        _txtPasswordValue.keyboadType = TouchScreenKeyboardType.Default;

        _txtPasswordValue.item.transform.parent = gameObject.transform;
        _txtPasswordValue.item.transform.localPosition = zOffset;

        // bgColor
        _bgColor = syvelinGui3dSystem.Create3dButton().syvelinController;
        // Both swatches use the same click handler, which tells them apart by reference.
        _bgColor.item.gameObject.name = "_bgColor";
        _bgColor.item.mesh.color = syvelinGui3dSystem.backgroundColorWidget;
        _bgColor.item.mesh.cornerResolution = syvelinGui3dSystem.cornerResolutionWidget;
        _bgColor.item.mesh.cornerRadius = syvelinGui3dSystem.cornerRadiusWidget;
        _bgColor.item.mesh.Update();

        _bgColor.item.selectionCallbacks.lostClickIfDragged = true;

        _bgColor.onClickedCallback += onColorPiker;

        _bgColor.item.transform.parent = gameObject.transform;
        _bgColor.item.transform.localPosition = zOffset;

        // bgColorText
        _bgColorText = syvelinGui3dSystem.Create3dButton().syvelinController;
        _bgColorText.item.gameObject.name = "_bgColorText";
        _bgColorText.item.mesh.color = syvelinGui3dSystem.backgroundColorWidget;
        _bgColorText.item.mesh.cornerResolution = syvelinGui3dSystem.cornerResolutionWidget;
        _bgColorText.item.mesh.cornerRadius = syvelinGui3dSystem.cornerRadiusWidget;
        _bgColorText.item.mesh.Update();

        _bgColorText.item.selectionCallbacks.lostClickIfDragged = true;

        _bgColorText.onClickedCallback += onColorPiker;

        _bgColorText.item.transform.parent = gameObject.transform;
        _bgColorText.item.transform.localPosition = zOffset;

        // bgImage
        _bgImage = syvelinGui3dSystem.Create3dButton().syvelinController;
        _bgImage.item.gameObject.name = "_bgImage";
        _bgImage.item.mesh.color = syvelinGui3dSystem.backgroundColorWidget;
        _bgImage.item.mesh.cornerResolution = syvelinGui3dSystem.cornerResolutionWidget;
        _bgImage.item.mesh.cornerRadius = syvelinGui3dSystem.cornerRadiusWidget;
        _bgImage.item.mesh.Update();

        _bgImage.item.transform.parent = gameObject.transform;
        _bgImage.item.transform.localPosition = zOffset;

        _bgImage.item.selectionCallbacks.lostClickIfDragged = true;
        // The image button hooks the item's selection callback rather than a button click
        // callback, so its handler receives selection data.
        _bgImage.item.selectionCallbacks.onClickedCallback += onImagePiker;

        // colorPiker
        _colorPiker = syvelinGui3dSystem.Create3dColor().syvelinController;
        _colorPiker.item.gameObject.name = "_colorPiker";
        // Picker starts hidden; onColorPiker shows it on demand.
        _colorPiker.item.isActive = false;

        _colorPiker.item.transform.parent = gameObject.transform;
        _colorPiker.item.transform.localPosition = zOffset;


        // The camera preview goes one more 0.01 step forward so it draws over the other children.
        zOffset.z -= 0.01f;


        _imageSnap = syvelinGui3dSystem.Create3dWebCameraImage().syvelinController;
        _imageSnap.item.gameObject.name = "_imageSnap";
        _imageSnap.Resize(320, 240, 30);
        _imageSnap.colorBars = Color.black * 0.9f;
        _imageSnap.item.isActive = false;

        _imageSnap.item.transform.parent = gameObject.transform;
        _imageSnap.item.transform.localPosition = zOffset;
    }

    /// <summary>
    /// Only the background item is terminated here.
    /// </summary>
    public void onDestroy()
    {
        _baseItem.Term();
    }


	private void onScreenChanged(float w, float h)
	{
        update_presentation();
	}

	/// <summary>
	/// Copies the host's new layer onto every child and the text mesh; a widget added in onAwake
	/// must also be added here or it stays on the old layer.
	/// </summary>
	private void onLayerChanged(GameObject oObj, int previousLayer)
	{
		GameObject		oTxt = _textItem.gameObject;

        int           	nLayer = oObj.layer;

		_colorPiker.item.layer = nLayer;

		_bgImage.item.layer = nLayer;
		_bgColorText.item.layer = nLayer;
		_bgColor.item.layer = nLayer;

		_txtPasswordValue.item.layer = nLayer;
		_txtUserValue.item.layer = nLayer;
		_txtHostValue.item.layer = nLayer;
		_txtNameValue.item.layer = nLayer;

		_txtImage.item.layer = nLayer;
		_txtColor.item.layer = nLayer;
		_txtPassword.item.layer = nLayer;
		_txtUser.item.layer = nLayer;
		_txtHost.item.layer = nLayer;
		_txtName.item.layer = nLayer;

		oTxt.layer = nLayer;
	}

	private void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
	{
        update_presentation();
	}

    /// <summary>
    /// Opening or closing the picker first commits a running capture: the current frame becomes the
    /// image texture and the camera stops.
    /// </summary>
    private void onColorPiker(syvelinIGui3dButtonController oBtn)
    {
        if (_imageSnap.item.isActive)
        {
            _bgImage.item.mesh.texture = _imageSnap.CreateTexture2D(true);

            _imageSnap.Stop();
            _imageSnap.item.isActive = false;
        }

        // Cleared before the toggle so the picker never drives both swatches and a closed picker
        // drives none.
        _colorPiker.onChangeCallback = null;

        // The toggle follows the picker's own state, so clicking either swatch while it is open
        // closes it instead of switching to the other swatch.
        if (_colorPiker.item.isActive)
        {
            _colorPiker.item.isActive = false;
        }
        else
        {
            _colorPiker.item.isActive = true;
            // Square picker 80% of panel width, centred on screen, then lifted so its y is the
            // button's y plus its height plus 0.01; a 1.5 wide panel gives a 1.2 square.
            _colorPiker.item.size = new Vector3(_baseItem.size.x * 0.8f, _baseItem.size.x * 0.8f, 0);
            _colorPiker.item.AlignToScreen(syvelinAlignUtility.EMode.Center);

            Vector3         p = _colorPiker.item.transform.position;

            p.y = oBtn.item.transform.position.y + _colorPiker.item.size.y + 0.01f;

            _colorPiker.item.transform.position = p;

            // The bound handler decides which swatch receives the picked colour.
            if (oBtn == _bgColor)
                _colorPiker.onChangeCallback += onChangeColorImage;
            else if (oBtn == _bgColorText)
                _colorPiker.onChangeCallback += onChangeColorText;

            // The picker starts from the button's current colour.
            _colorPiker.SetColor(oBtn.item.mesh.color);
            _colorPiker.Update();
        }
    }

    private void onChangeColorImage(Color color)
    {
        _bgColor.item.mesh.color = color;
    }

    private void onChangeColorText(Color color)
    {
        _bgColorText.item.mesh.color = color;
    }

    /// <summary>
    /// Closes the picker first so it and the camera preview are never both open.
    /// </summary>
    private void onImagePiker(syvelinSelectionManager.SelectionData oData)
    {
        if (_colorPiker.item.isActive)
        {
            _colorPiker.item.isActive = false;
        }

        // A second press saves the current frame as the image and stops capture; the first press
        // starts it.
        if (_imageSnap.item.isActive)
        {
            _bgImage.item.mesh.texture = _imageSnap.CreateTexture2D(true);

            _imageSnap.Stop();
            _imageSnap.item.isActive = false;
        }
        else
        {
            _imageSnap.item.isActive = true;
            // Reads _refItem, so it is valid only while an entry is shown; the preview takes the
            // entry's width and a height of 1.
            _imageSnap.item.size = new Vector3(_refItem.item.size.x, 1, 0);
            _imageSnap.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
            _imageSnap.visibleArea = new Vector2(0f, _refItem.item.size.y);
            _imageSnap.Update();
            _imageSnap.Play();
        }
    }

    /// <summary>
    /// Lays rows out from the top-left corner inset by the corner radius, moving down by each row's
    /// height, so every position depends on the rows above it.
    /// </summary>
    private void update_presentation()
    {
        _baseItem.mesh.Update();

        _textItem.containerSize = _baseItem.size;
        _textItem.Update();

        float               cr = _baseItem.mesh.cornerRadius;
        float               yOff = 0;
        float               yMargin = 0;
        Vector3             szTemp1;
        Vector3             posTemp1;

        // Rows are a sixteenth of panel height and gaps half that; a 1.6 high panel gives rows 0.1
        // high and gaps of 0.05.
        yOff = _baseItem.size.y / 8.0f * 0.5f;
        yMargin = yOff * 0.5f;

        // Rows span the panel width minus both corner radii, e.g. 1.5 wide with radius 0.05 gives
        // 1.4.
        szTemp1 = new Vector3(_baseItem.size.x - (_baseItem.mesh.cornerRadius * 2), yOff, 0);
        posTemp1 = new Vector3(cr, -cr, -0.01f);

        // title
        _txtName.item.size = _txtPasswordValue.item.size = _txtUserValue.item.size = _txtHostValue.item.size = _txtNameValue.item.size
            = _txtPassword.item.size = _txtUser.item.size = _txtHost.item.size
            = szTemp1;

        // With height 1.6 and radius 0.05 the four caption/value pairs start at y -0.05, -0.30,
        // -0.55 and -0.80, and after the password value y is -1.00.
        _txtName.item.transform.localPosition = posTemp1;
        posTemp1.y -= _txtName.item.size.y;

        _txtNameValue.item.transform.localPosition = posTemp1;
        posTemp1.y -= _txtNameValue.item.size.y;
        posTemp1.y -= yMargin;

        _txtHost.item.transform.localPosition = posTemp1;
        posTemp1.y -= _txtHost.item.size.y;

        _txtHostValue.item.transform.localPosition = posTemp1;
        posTemp1.y -= _txtHostValue.item.size.y;
        posTemp1.y -= yMargin;

        _txtUser.item.transform.localPosition = posTemp1;
        posTemp1.y -= _txtUser.item.size.y;

        _txtUserValue.item.transform.localPosition = posTemp1;
        posTemp1.y -= _txtUserValue.item.size.y;
        posTemp1.y -= yMargin;

        _txtPassword.item.transform.localPosition = posTemp1;
        posTemp1.y -= _txtPassword.item.size.y;

        _txtPasswordValue.item.transform.localPosition = posTemp1;
        posTemp1.y -= _txtPasswordValue.item.size.y;

        // Colour captions take half the row, and the swatches are another half radius narrower to
        // leave a gap: 0.7 captions, 0.675 swatches in the example.
        szTemp1.x *= 0.5f;
        _txtColor.item.size = _txtImage.item.size = szTemp1;

        szTemp1.x -= cr * 0.5f;

        posTemp1.y -= yMargin;

        _txtColor.item.transform.localPosition = posTemp1;
        posTemp1.y -= _txtColor.item.size.y;

        _bgColor.item.transform.localPosition = posTemp1;
        _bgColor.item.size = szTemp1;

        // Steps back up one caption height and right by a swatch width plus a radius to start the
        // second column, x 0.775 in the example.
        posTemp1.y += _txtColor.item.size.y;
        posTemp1.x += szTemp1.x + cr;

        _txtImage.item.transform.localPosition = posTemp1;
        posTemp1.y -= _txtImage.item.size.y;

        _bgColorText.item.transform.localPosition = posTemp1;
        _bgColorText.item.size = szTemp1;

        // Returns to the left edge and drops below the swatches by their height plus a gap; in the
        // example the image starts at y -1.30.
        posTemp1.x -= szTemp1.x + cr;
        posTemp1.y -= szTemp1.y + yMargin;

        _bgImage.item.transform.localPosition = posTemp1;

        szTemp1.x = _baseItem.size.x - (_baseItem.mesh.cornerRadius * 2);
        // The image fills the remaining height down to one radius above the bottom: 1.6 - 1.30 -
        // 0.05 = 0.25 in the example.
        szTemp1.y = _baseItem.size.y + posTemp1.y - cr;

        _bgImage.item.size = szTemp1;


        // Each layout pass resizes the picker to the full panel, overriding the 80% square that
        // onColorPiker sets when opening it.
        _colorPiker.item.size = _baseItem.size;
    }
}
