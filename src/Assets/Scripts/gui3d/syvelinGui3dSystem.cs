/*
 * Static hub for a GameObject-based 3D GUI. It holds the shared style values (colors, font,
 * textures, materials, layers) and creates the GUI root object, main orthographic camera,
 * selection manager, one modal region and one message box. It also provides a factory for each
 * widget type. Init must run before BuildSharedResources, the Show/Hide methods and any Create3d*
 * method, because they use _parent, _mainCamera, _modalRegion or _selectionManager. SetSkin fills
 * the skin textures and icon atlases; Init copies the camera color and texture only once, so a
 * skin's background reaches the main camera only if SetSkin runs first. Viewport cameras and lists
 * take layers counting down from _viewportID; all other widgets go on _layerID.
 */
using UnityEngine;

public class syvelinGui3dSystem
{
  // masks to improve performance in raycasting system

  private static     int              _layerNoBlurID                     = 31;     // good for items that do not need to be blurred (child of the blurred background item)
  /// <summary>
  /// Layer of the main GUI camera and of every item built by the Create3d* factories. It is also
  /// the top of the viewport range: _layerID - _maxViewports = 10 is the lowest layer a viewport
  /// may take.
  /// </summary>
  private static     int              _layerID                           = 30;     // good for items as layer under UI elements
  /// <summary>
  /// Root that every created object is parented to. It stays null until Init, and each factory
  /// dereferences it.
  /// </summary>
  private static     GameObject       _parent                            = null;

  /// <summary>
  /// Built once by CreateMainCamera; later calls return the same instance.
  /// </summary>
  private static     syvelinGui3dOrthogonalCamera   _mainCamera              = null;
  /// <summary>
  /// Set only when Init finds an object named "blur_camera"; every use checks it for null, so the
  /// GUI works without it.
  /// </summary>
  private static     syvelinGui3dCameraBlur         _mainCameraBlur          = null;   // backgrounds blur effect

  /// <summary>
  /// Single shared full-screen region, shown and hidden by ShowModalRegionUnder and HideModalRegion
  /// and resized on screen changes.
  /// </summary>
  private static     syvelinGui3dBackground         _modalRegion             = null;
  /// <summary>
  /// Written by ShowModalRegionUnder and read in onFocusModalRegion to decide whether a click on
  /// the region closes it.
  /// </summary>
  private static     bool                       _modalRegionExitOnFocus  = false;
  /// <summary>
  /// One-shot: onFocusModalRegion invokes it, then sets it back to null.
  /// </summary>
  private static     syvelinModalRegionFocusCallback     _modalRegionCallback = null;        // callback that will be called on touch inside modal region 

  /// <summary>
  /// Component added to the main camera's GameObject in Init; Create3dPerspectiveCamera registers
  /// its cameras with it.
  /// </summary>
  private static     syvelinSelectionManager        _selectionManager        = null;

  /// <summary>
  /// Single message box reused by every ShowMessageBox call; only its texts, buttons and callback
  /// change between calls.
  /// </summary>
  private static     syvelinGui3dMessageBox         _messageBox              = null;

  /// <summary>
  /// Filled by BuildSharedResources with an inactive tuner-week controller; null until then.
  /// </summary>
  public static      syvelinIGui3dTunerWeekController  _sharedTunerWeek      = null;

  /// <summary>
  /// Screen alignment applied by ShowMessageBox. Both skin branches of SetSkin set it to
  /// BottomCenter.
  /// </summary>
  private static     syvelinAlignUtility.EMode _messageBoxAlign = syvelinAlignUtility.EMode.Center;

  private static     Color _colorEmpty            = new Color(0.0f, 0.0f, 0.0f, 0.0f);
  /// <summary>
  /// Init applies this to the modal region once, so assigning modalRegionColor after Init leaves
  /// the existing region unchanged.
  /// </summary>
  private static     Color _modalRegionColor      = new Color(0.0f, 0.0f, 0.0f, 0.8f);
  private static     Color _fontColor             = new Color(0.0f, 0.0f, 0.0f, 1.0f);
  private static     Color _selectionFontColor    = new Color(1.0f, 1.0f, 1.0f, 1.0f);
  private static     Color _cursorColor           = new Color(0.0f, 0.0f, 0.0f, 1.0f);
  private static     Color _selectionColor        = new Color(1.0f, 0.6f, 0.0f, 0.6f);
  /// <summary>
  /// Copied into the mesh color of list, tab list, background, node, anchor point, text, button,
  /// slider and dimmer items when they are created; later changes affect only items made
  /// afterwards.
  /// </summary>
  private static     Color _backgroundColor       = new Color(1.0f, 1.0f, 1.0f, 0.8f);
  /// <summary>
  /// _cameraColor and _cameraTexture are copied onto the main camera's background mesh only inside
  /// Init.
  /// </summary>
  private static     Color _cameraColor           = Color.white;
  private static     Texture2D _cameraTexture     = null;

  private static     Color _backgroundColorWidget = new Color(1.0f, 1.0f, 1.0f, 0.8f);
  private static     float _cornerRadiusWidget    = 0.02f;
  private static     int   _cornerResolutionWidget= 6;
  /// <summary>
  /// These four textures are null until SetSkin loads them for Quadera or Eve.
  /// </summary>
  private static     Texture2D _defaultBackgroundTexture   = null;
  private static     Texture2D _defaultCursorTexture       = null;
  private static     Texture2D _defaultCircleShadowTexture = null;
  private static     Texture2D _defaultItemBackgroundTexture = null;
  private static     Color _defaultItemBackgroundColor    = new Color(0.0f, 0.0f, 0.0f, 0.8f);

  /// <summary>
  /// Loaded from resources in Init; exposed read-only through colorMapTexture.
  /// </summary>
  private static     Texture2D _colorMapTexture = null;

  /// <summary>
  /// Icon atlases rebuilt by every SetSkin call from sheets cut into 128x128 cells.
  /// </summary>
  private static     syvelinGui3dAtlas _generalIcons          = null;
  private static     syvelinGui3dAtlas _generalIconsSelected  = null;
  private static     float         _fadeTime              = 1.0f;

  /// <summary>
  /// Native has no case in SetSkin's switch, so choosing it stores the value, keeps the previous
  /// colors and textures, and still builds the atlases.
  /// </summary>
  public   enum ESkin { Quadera, Eve, Native };
  private static  ESkin _eSkin = ESkin.Eve;

  private static     Font                  _font           = null;
  /// <summary>
  /// Used in Init as the resource name for both the Font and the Material that supplies the font
  /// texture.
  /// </summary>
  private static     string                _fontName       = "syvelinDefault";
  private static     Material              _fontMaterial   = null;
  private static     TextAnchor            _fontAnchor     = TextAnchor.MiddleLeft;
  private static     FontStyle             _fontStyle      = FontStyle.Normal;
  private static     FontStyle             _fontStylePlaceholder = FontStyle.Italic; 
  private static     Color                 _fontColorStatic = new Color32(150,150,150,255);
  private static     Color                 _fontColorPlaceholder = new Color32(150,150,150,255);
  /// <summary>
  /// _fontSize and _fontResolution are copied into the text mesh of each text and button item at
  /// creation.
  /// </summary>
  private static     float                 _fontSize       = 0.05f;
  private static     float                 _fontResolution = 0.5f;
  private static     char                  _fontPasswordChar = '●';      // default symbol used for renedering password chars

  /// <summary>
  /// Default tint and weight that SetBlurredBackground gives a mesh; SetSkin overrides them per
  /// skin.
  /// </summary>
  private static     Color                 _blurMaskColor  = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
  private static     float                 _blurMaskColorWeight = 0.1f;

  private static     Color                 _fieldColor     = new Color(0.0f, 0.0f, 0.0f, 0.8f);
  private static     Color                 _innerBorderColor = new Color( 0.0f, 0.0f, 1.0f, 1.0f );
  private static     Color                 _borderColor    = new Color(0.0f, 0.0f, 1.0f, 0.0f);
  private static     Color                 _sliderColor    = new Color(1.0f, 1.0f, 0.0f, 0.8f);

  /// <summary>
  /// Read-only style values exposed through the borderSize, cornerRadius and cornerResolution
  /// properties.
  /// </summary>
  private static     float                 _borderSize     = 0.01f;
  private static     float                 _cornerRadius   = 0.01f;
  private static     int                   _cornerResolution = 0;

  /// <summary>
  /// Next layer handed to a viewport, counting down. With _layerID 30 and _maxViewports 20,
  /// allocation runs while it is at least 10, giving layers 29 down to 10 (twenty layers); after
  /// that, callers fall back to _layerID.
  /// </summary>
  private static     int                   _viewportID     = 29;
  private static     int                   _maxViewports   = 20;

  /// <summary>
  /// The three materials stay null until Init loads them from resources.
  /// </summary>
  private static     Material              _materialColorUV        = null;
  private static     Material              _materialRgbaUV         = null;
  private static     Material              _materialBorder         = null;

  //! public parameters

  public static syvelinIGui3dTunerWeekController sharedTunerWeek
  { get { return _sharedTunerWeek; } }

  public static syvelinAlignUtility.EMode messageBoxAlign
  { get { return _messageBoxAlign; } set { _messageBoxAlign = value; } }

  public static Color colorEmpty
  { get { return _colorEmpty; } set { _colorEmpty = value; } }

  /// <summary>
  /// Dereferences _modalRegion, so it can only be read after Init. It reports the region's own
  /// active flag, not its parents'.
  /// </summary>
  public static bool isModalRegionActive
  { get { return _modalRegion.gameObject.activeSelf; } }

  public static Color modalRegionColor
  { get { return _modalRegionColor; } set { _modalRegionColor = value; } }

  public static Color fontColor
  { get { return _fontColor; } set { _fontColor = value; } }

  public static Color selectionFontColor
  { get { return _selectionFontColor; } set { _selectionFontColor = value; } }

  public static Color cursorColor
  { get { return _cursorColor; } set { _cursorColor = value; } }

  public static Color selectionColor
  { get { return _selectionColor; } set { _selectionColor = value; } }

  public static Color backgroundColor
  { get { return _backgroundColor; } set { _backgroundColor = value; } }

  public static Color cameraColor
  { get { return _cameraColor; } set { _cameraColor = value; } }

  public static Texture2D cameraTexture
  { get { return _cameraTexture; } set { _cameraTexture = value; } }

  public static Color backgroundColorWidget
  { get { return _backgroundColorWidget; } set { _backgroundColorWidget = value; } }

  public static float cornerRadiusWidget
  { get { return _cornerRadiusWidget; } set { _cornerRadiusWidget = value; } }

  public static int cornerResolutionWidget
  { get { return _cornerResolutionWidget; } set { _cornerResolutionWidget = value; } }

  public static Texture2D defaultBackgroundTexture
  { get { return _defaultBackgroundTexture; } } 

  public static Texture2D defaultCursorTexture
  { get { return _defaultCursorTexture; } } 

  public static Texture2D defaultCircleShadowTexture
  { get { return _defaultCircleShadowTexture; } } 

  public static Texture2D defaultItemBackgroundTexture
  { get { return _defaultItemBackgroundTexture; } } 

  public static Color defaultItemBackgroundColor
  { get { return _defaultItemBackgroundColor; } set { _defaultItemBackgroundColor = value; } }

  public static Texture2D colorMapTexture
  { get { return _colorMapTexture; } }

  public static syvelinGui3dAtlas generalIcons
  { get { return _generalIcons; } }

  public static syvelinGui3dAtlas generalIconsSelected
  { get { return _generalIconsSelected; } }

  public static float fadeTime
  { get { return _fadeTime; } set { _fadeTime = value; } }

  //! methods

    public static void Init( GameObject oParent = null )
    {
        // Builds the GUI scene. It creates or adopts the root, loads materials, font and color
        // map, creates the main camera with its selection manager, the hidden modal region and the
        // hidden message box, picks up an optional blur camera, and subscribes to screen changes.
        // Calling it again would create a second modal region and message box and add another
        // screen-change handler.
        if (oParent == null) 
        {
            // Without a caller-supplied parent, a new root object is created and marked static.
            _parent = new GameObject( "syvelinGuiScene" );
            _parent.isStatic = true;
        }
        else _parent = oParent;

        _materialColorUV   = Resources.Load<Material>( "syvelin/materials/syvelin_cg_color_uv" );
        _materialRgbaUV    = Resources.Load<Material>( "syvelin/materials/syvelin_cg_rgba_uv" );
        _materialBorder    = Resources.Load<Material>( "syvelin/materials/syvelin_cg_gui_border" );

        // The font texture is taken from a Material resource stored at the same path as the font,
        // so both assets must exist under that name.
        _font              = Resources.Load<Font>( "syvelin/fonts/" + _fontName );
        _fontMaterial      = Resources.Load<Material>( "syvelin/materials/syvelin_cg_text" );

        _fontMaterial.SetTexture( "_Texture0", Resources.Load<Material>( "syvelin/fonts/" + _fontName ).mainTexture );     

        _colorMapTexture   = Resources.Load<Texture2D>( "syvelin/textures/rgb" );

        // The camera must exist before the steps below, which parent it and read its position and
        // view size.
        CreateMainCamera();
        _mainCamera.transform.parent = _parent.transform;

        // Copies the current camera color and texture into the camera's background mesh; later
        // setter calls do not update this mesh.
        _mainCamera.syvelinGui3dBackground.syvelinController.item.mesh.color   = _cameraColor;
        _mainCamera.syvelinGui3dBackground.syvelinController.item.mesh.texture = _cameraTexture;

        // Adding the manager to the camera object ties selection handling to that camera's
        // lifetime.
        _selectionManager = _mainCamera.gameObject.AddComponent<syvelinSelectionManager>();

        // The region is created hidden; ShowModalRegionUnder activates it. Its click callback
        // routes every tap on it to onFocusModalRegion.
        _modalRegion = Create3dBackground();
        _modalRegion.name = "_modalRegion";
        _modalRegion.syvelinController.item.mesh.color = _modalRegionColor;
        _modalRegion.gameObject.SetActive( false );
        
        _modalRegion.syvelinController.item.selectionCallbacks.onClickedCallback = onFocusModalRegion;

        _messageBox = Create3dMessageBox();
        _messageBox.name = "_messageBox";
        // Placing the box one unit beyond the camera along z keeps it inside the view; Update
        // refreshes its layout before it is hidden.
        _messageBox.transform.position = new Vector3( 0.0f, 0.0f, _mainCamera.transform.position.z+1.0f );
        _messageBox.syvelinController.Update();
        _messageBox.gameObject.SetActive( false );
        
        // The blur camera is looked up by name only; if none exists, _mainCameraBlur stays null
        // and blurred backgrounds fall back to mask colors.
        GameObject syvelinTempGo = GameObject.Find( "blur_camera" );
        if ( syvelinTempGo != null ) 
        {
            _mainCameraBlur = syvelinTempGo.GetComponent<syvelinGui3dCameraBlur>();
            _mainCameraBlur.transform.position = _mainCamera.transform.position;
        }
        
        //! callbacks

        syvelin.Unity.syvelinSystem.onScreenChangedCallback += delegate() {
            // On every screen change, the modal region is refitted to cover the camera's world
            // view: its top-left corner is aligned to the screen's top-left while its current z is
            // kept, and its size becomes the view delta with z flattened to 0.
            Vector3 syvelinTempSize = _mainCamera.syvelinCameraWorldViewDelta;

            Vector3 syvelinTempPosition = _modalRegion.gameObject.transform.position;

            Vector3 syvelinTempAlignedFromOrigin = syvelinAlignUtility.ObjectBoundsToScreen( syvelinAlignUtility.EMode.TopLeft, _mainCamera.syvelinCamera, syvelinTempPosition, _modalRegion.GetComponent<Collider>().bounds );
            syvelinTempAlignedFromOrigin.z = syvelinTempPosition.z;

            _modalRegion.gameObject.transform.position = syvelinTempAlignedFromOrigin;

            syvelinTempSize.z = 0.0f;
            _modalRegion.syvelinController.item.size = syvelinTempSize;
        };
    }

  public static void BuildSharedResources() 
  { 
      // Needs Init first, since the factory parents to _parent. The shared tuner week starts
      // inactive and is reached through sharedTunerWeek.
      _sharedTunerWeek = Create3dTunerWeek().syvelinController;
      _sharedTunerWeek.item.gameObject.name = "_sharedTunerWeek";
      _sharedTunerWeek.item.isActive = false;
  }

  public static ESkin skin 
  { 
      get { return _eSkin; }
  }

  /// <summary>
  /// Switches the style set. It records the skin, loads textures and colors for the Quadera or Eve
  /// case, and rebuilds both icon atlases. Values the chosen branch leaves alone keep their earlier
  /// settings.
  /// </summary>
  public static void SetSkin( ESkin eSkin )
  {
    _eSkin = eSkin;

    // Both atlases receive this same name list and 128x128 cell size, so each name is paired with
    // cells in the normal and the selected sheets in the same order.
    string[] generalIconsSequence = { "logo", "add", "remove", "delete", "starred", "setting", "duplicate",
                                      "menu", "back_to", 
                                      "arrow_left", "arrow_right", "arrow_up", "arrow_down", 
                                      "edit", "save", "saved", "rotate_left", "rotate_right",
                                      "more", "search", "about", "help" };

    switch ( eSkin )
    {
      case ESkin.Quadera:
      {
          messageBoxAlign = syvelinAlignUtility.EMode.BottomCenter;

          _defaultBackgroundTexture   = Resources.Load<Texture2D>( "syvelin/textures/app/quadera/backgrounds/bg_01" );
          _defaultCursorTexture       = Resources.Load<Texture2D>( "syvelin/textures/app/jalrovex/gui_items/cursor_01" );
          _defaultCircleShadowTexture = Resources.Load<Texture2D>( "syvelin/textures/app/jalrovex/gui_items/circle_shadow" );

          _defaultItemBackgroundTexture = Resources.Load<Texture2D>( "syvelin/textures/app/jalrovex/gui_items/item_background" );
          _defaultItemBackgroundColor = new Color(0.0f, 0.0f, 0.0f, 0.8f);

          _cameraColor      = Color.white;
          // Setting the camera texture here only reaches the main camera if SetSkin runs before
          // Init.
          _cameraTexture    = _defaultBackgroundTexture;
          
          _backgroundColor  = new Color(1.0f, 1.0f, 1.0f, 0.8f);

          _backgroundColorWidget   = new Color(1.0f, 1.0f, 1.0f, 0.8f);

          _selectionColor    = new Color(1.0f, 0.6f, 0.0f, 0.6f);
          _fontColor         = new Color(0.0f, 0.0f, 0.0f, 1.0f);
          _selectionFontColor = Color.white;

          _blurMaskColor        = Color.white;
          // A weight of 0 here, against 0.8 for Eve, sets how strongly the mask color is applied
          // to blurred backgrounds.
          _blurMaskColorWeight  = 0.0f;
      }
      break;
      case ESkin.Eve:
      {
          Color azureBlue = new Color32(55,60,250, 255);
          azureBlue = new Color32(43,179,255, 200);

          messageBoxAlign = syvelinAlignUtility.EMode.BottomCenter;

          _defaultBackgroundTexture   = Resources.Load<Texture2D>( "syvelin/textures/app/jalrovex/backgrounds/bg_01" );
          _defaultCursorTexture       = Resources.Load<Texture2D>( "syvelin/textures/app/jalrovex/gui_items/cursor_01" );
          _defaultCircleShadowTexture = Resources.Load<Texture2D>( "syvelin/textures/app/jalrovex/gui_items/circle_shadow" );

          _defaultItemBackgroundTexture = Resources.Load<Texture2D>( "syvelin/textures/app/jalrovex/gui_items/item_background" );
          _defaultItemBackgroundColor = new Color(0.0f, 0.0f, 0.0f, 0.8f);

          _cameraColor      = Color.white;
          _cameraTexture    = _defaultBackgroundTexture;
          
          _backgroundColor  = new Color(1.0f, 1.0f, 1.0f, 0.8f);

          _backgroundColorWidget   = new Color(1.0f, 1.0f, 1.0f, 0.8f);
          // Eve's selection color is the RGBA value (43,179,255,200) assigned to azureBlue just
          // above.
          _selectionColor    = azureBlue; 
          _selectionFontColor = Color.white;

          _blurMaskColor        = Color.black;
          _blurMaskColorWeight  = 0.8f;
      }
      break;
    }

    // The atlases are rebuilt on each call, replacing the previous instances referenced by
    // generalIcons and generalIconsSelected.
    _generalIcons         = syvelinResourcesBuilder.BuildAtlas( Resources.Load<Texture2D>( "syvelin/textures/app/jalrovex/gui_items/general_icons" ),
                                                            new Vector2( 128.0f, 128.0f ),
                                                            generalIconsSequence );
    _generalIconsSelected = syvelinResourcesBuilder.BuildAtlas( Resources.Load<Texture2D>( "syvelin/textures/app/jalrovex/gui_items/general_icons_selected" ),
                                                            new Vector2( 128.0f, 128.0f ),
                                                            generalIconsSequence );  
  }

  /// <summary>
  /// Reuses the single message box. It activates it, fills the body and three button labels,
  /// enables buttons by mask, sizes it to 1.5 by 0.3, aligns it with messageBoxAlign, resets the
  /// selected button to 0, stores the callback and refreshes it. A second call overwrites the first
  /// call's texts and callback.
  /// </summary>
  public static void ShowMessageBox( string strBody, bool bShowModalRegion = false, int buttonMask = 0, 
                    string left = "", string center = "", string right = "",
                    syvelinMessageBoxOnButtonCallback buttonCallback = null )
  {
    _messageBox.gameObject.SetActive( true );
    syvelinIGui3dMessageBoxController syvelinTempCnt = _messageBox.syvelinController;
    syvelinTempCnt.enableButtonsMask = buttonMask;

    syvelinTempCnt.text.text = strBody;

    syvelinTempCnt.buttonLeft.text.text   = left;
    syvelinTempCnt.buttonCenter.text.text = center;
    syvelinTempCnt.buttonRight.text.text  = right;

    syvelinTempCnt.item.size = new Vector3( 1.5f, 0.3f, 0.0f );
    syvelinTempCnt.item.AlignToScreen( _messageBoxAlign ); 
    syvelinTempCnt.selectedButton = 0;
    syvelinTempCnt.onButtonCallback = buttonCallback;
    syvelinTempCnt.Update();

    // The modal region is shown with bHideOnFocus false, so tapping outside the box leaves the
    // region up until HideMessageBox(true) or HideModalRegion runs.
    if ( bShowModalRegion ) 
    { ShowModalRegionUnder( _messageBox.syvelinController.item, false, false, null ); }
  }

  public static void HideMessageBox( bool bHideModalRegion = false )
  {
    // Clearing the callback prevents a later box from firing the previous caller's handler.
    _messageBox.gameObject.SetActive( false );
    _messageBox.syvelinController.onButtonCallback = null;
    if ( bHideModalRegion ) { HideModalRegion(); }
  }

  public static void ShowModalRegionUnder( syvelinIGui3dItem oItem, bool bHideOnFocus = true, 
                                           bool bTrasparent = false,
                                           syvelinModalRegionFocusCallback callback = null )
  {
    // Hides the full-screen region behind oItem. The blur camera is turned off while it is up. The
    // region is stretched over the camera's view and placed at the item's z plus 0.001 so it lies
    // just past the item.
    if ( _mainCameraBlur != null ) _mainCameraBlur.gameObject.SetActive( false );

    // When this is true, a tap on the region hides it; ShowMessageBox passes false.
    _modalRegionExitOnFocus = bHideOnFocus;

    _modalRegion.gameObject.SetActive( true );
    _modalRegion.syvelinController.item.mesh.isTrasparent = bTrasparent;

    Vector3 syvelinTempSize = _mainCamera.syvelinCameraWorldViewDelta;

    // The alignment starts from the region's current position and collider bounds, snapping its
    // top-left corner to the screen's top-left; only z is then replaced.
    Vector3 syvelinTempAlignedFromOrigin = syvelinAlignUtility.ObjectBoundsToScreen( syvelinAlignUtility.EMode.TopLeft, _mainCamera.syvelinCamera, _modalRegion.transform.position, _modalRegion.GetComponent<Collider>().bounds );
    syvelinTempAlignedFromOrigin.z = oItem.gameObject.transform.position.z+0.001f;
    _modalRegion.gameObject.transform.position = syvelinTempAlignedFromOrigin;
    
    syvelinTempSize.z = 0.0f;
    _modalRegion.syvelinController.item.size = syvelinTempSize;

    // Each call replaces the callback, and passing null clears it.
    _modalRegionCallback = callback;
  }

  public static void HideModalRegion()
  {
    // Turns the blur camera back on, undoing ShowModalRegionUnder. The stored callback is left in
    // place.
    if ( _mainCameraBlur != null ) _mainCameraBlur.gameObject.SetActive( true );

    _modalRegion.gameObject.SetActive( false );
  }

  private static void onFocusModalRegion( syvelinSelectionManager.SelectionData oData )
  {
    // Hides first (if requested), then calls the callback, then clears it. A callback therefore
    // fires at most once per show, and any callback the callback itself installs is also cleared.
    if ( _modalRegionExitOnFocus ) HideModalRegion();

    if ( _modalRegionCallback != null ) _modalRegionCallback();

    _modalRegionCallback = null;
  }

  //! public parameters continue...

  public static Font font
  { get { return _font; } }

  public static string fontName
  { get { return _fontName; } }

  public static Material fontMaterial
  { get { return _fontMaterial; } }

  public static TextAnchor fontAnchor
  { get { return _fontAnchor; } }

  public static FontStyle fontStyle
  { get { return _fontStyle; } }

  public static FontStyle fontStylePlaceholder
  { get { return _fontStylePlaceholder; } }

  public static Color fontColorStatic
  { get { return _fontColorStatic; } }

  public static Color fontColorPlaceholder
  { get { return _fontColorPlaceholder; } }

  public static float fontSize
  { get { return _fontSize; } }

  public static float fontResolution
  { get { return _fontResolution; } }

  public static char fontPasswordChar
  { get { return _fontPasswordChar; } }

  public static Color blurMaskColor
  { get { return _blurMaskColor; } set { _blurMaskColor = value; } }

  public static float blurMaskColorWeight
  { get { return _blurMaskColorWeight; } set { _blurMaskColorWeight = value; } }

  public static int layerID
  { get { return _layerID; } }

  public static int layerNoBlurID
  { get { return _layerNoBlurID; } }

  public static Material materialColorUV
  { get { return _materialColorUV; } }

  public static Material materialRgbaUV
  { get { return _materialRgbaUV; } }

  public static Material materialBorder
  { get { return _materialBorder; } }

  public static float borderSize
  { get { return _borderSize; } }

  public static Color borderColor
  { get { return _borderColor; } }

  public static float cornerRadius
  { get { return _cornerRadius; } }

  public static int cornerResolution
  { get { return _cornerResolution; } }

  public static Color innerBorderColor
  { get { return _innerBorderColor; } }

  public static Color fieldColor
  { get { return _fieldColor; } }

  public static syvelinGui3dOrthogonalCamera mainCamera
  { get { return _mainCamera; } }

  /// <summary>
  /// Looks up the Camera component on every read. New orthographic and crop cameras copy this
  /// depth.
  /// </summary>
  public static float mainCameraDepth
  { get { return _mainCamera.GetComponent<Camera>().depth; } }

  public static syvelinSelectionManager mainSelectionManager
  { get { return _selectionManager; } }

  //! public methods

  public static void SetBlurredBackground( syvelinIGui3dItem oItem )
  {
    // With a blur camera, ComputeTextureBounds gives the offset and size of the item's area inside
    // the blur render texture. The mesh then shows that part of the texture, tinted by the skin's
    // mask color and weight; its color is set to white so the texture is not darkened. A null item
    // changes nothing.
    if ( oItem != null && _mainCameraBlur != null )
    { // creare l'overlay equivalente al oItem
      Vector2 offset, size;
      _mainCameraBlur.syvelinController.ComputeTextureBounds( oItem, out offset, out size );

      oItem.mesh.maskColor  = _blurMaskColor;
      oItem.mesh.maskColorWeight  = _blurMaskColorWeight;
      oItem.mesh.color          = Color.white;
      oItem.mesh.textureRender  = _mainCameraBlur.syvelinController.texture;
      oItem.mesh.textureOffset  = offset;
      oItem.mesh.textureSize    = size;
    }
    else if ( oItem != null ) // fill it with Grey, blurred background color
    {
      // Without a blur camera, only the mask color and weight are set, and the mesh keeps its
      // current texture and color.
      oItem.mesh.maskColor  = _blurMaskColor;
      oItem.mesh.maskColorWeight  = _blurMaskColorWeight;
    }
  }

    /// <summary>
    /// Same as the single-argument overload, but with caller-chosen mask values. In the
    /// no-blur-camera branch it uses the global _blurMaskColor and _blurMaskColorWeight, not the
    /// arguments.
    /// </summary>
    public static void SetBlurredBackground(syvelinIGui3dItem oItem, Color maskColor, float maskColorWeight )
    {
        if ( oItem != null && _mainCameraBlur != null )
        { // creare l'overlay equivalente al oItem
            Vector2 offset, size;
            _mainCameraBlur.syvelinController.ComputeTextureBounds(oItem, out offset, out size);

            oItem.mesh.maskColor = maskColor;
            oItem.mesh.maskColorWeight = maskColorWeight;
            oItem.mesh.color = Color.white;
            oItem.mesh.textureRender = _mainCameraBlur.syvelinController.texture;
            oItem.mesh.textureOffset = offset;
            oItem.mesh.textureSize = size;
        }
        else if ( oItem != null ) // fill it with Grey, blurred background color
        {
            oItem.mesh.maskColor = _blurMaskColor;
            oItem.mesh.maskColorWeight = _blurMaskColorWeight;
        }
    }

    //! private methods

    private static syvelinGui3dOrthogonalCamera CreateMainCamera()
    {
        // Creates the GUI camera only once. It renders _layerID, and the no-blur layer is OR-ed
        // into its mask; the & 31 keeps the shift count within an int's 32 bits.
        if ( _mainCamera == null ) 
    {
      _mainCamera = syvelinBuilder.BuildGuiOrthographicCamera( _layerID, 1.0f );

      _mainCamera.syvelinCamera.cullingMask |= ( 1 << (_layerNoBlurID & 31 ) );// NO BLUR LAYER

      _mainCamera.name = "syvelinGuiMainCamera";
    }
        return _mainCamera;
    }

    private static syvelinGui3dCameraBlur CreateMainCameraBlur()
    {
    // Creates a blur camera only if none exists. It is orthographic, placed at z -10, clears depth
    // only, and has depth 1.
    if ( _mainCameraBlur == null ) 
    {
      Camera syvelinTempCamera = syvelinFactory.CreateCamera( "syvelinGui3dCameraBlur" );
      GameObject syvelinTempGameObject = syvelinTempCamera.gameObject;
      
      syvelinTempCamera.transform.position = new Vector3( 0.0f, 0.0f, -10.0f );
      syvelinTempCamera.orthographic       = true;
      syvelinTempCamera.orthographicSize   = 1.0f;
      syvelinTempCamera.clearFlags         = CameraClearFlags.Depth;
      syvelinTempCamera.backgroundColor    = Color.black;
      syvelinTempCamera.rect               = new Rect( 0.0f, 0.0f, 1.0f, 1.0f );
      syvelinTempCamera.depth              = 1.0f;  // between scene and GUI
      syvelinTempCamera.useOcclusionCulling= false;         
            
      _mainCameraBlur                     = syvelinTempGameObject.AddComponent<syvelinGui3dCameraBlur>();
      return _mainCameraBlur; 
    }
        return _mainCameraBlur;
    }

    /// <summary>
    /// Makes an orthographic camera that renders only its own layer. Each call takes the next
    /// viewport layer: the first call gets 29 and leaves _viewportID at 28. After twenty calls (29
    /// down to 10), _viewportID is 9, the test fails, and the camera uses _layerID 30.
    /// </summary>
    public static Camera Create3dOrthographicCamera()
  {                  
    int syvelinTempLayer = _layerID;
    if ( _viewportID >= _layerID-_maxViewports )
    {
      syvelinTempLayer = _viewportID;
      _viewportID--;
    }

    Camera syvelinTempCamera = syvelinFactory.CreateCamera( "syvelin3dOrthographicCamera"  );
    syvelinTempCamera.transform.position = Vector3.zero;
    syvelinTempCamera.orthographic       = true;
    syvelinTempCamera.orthographicSize   = 1.0f;
    syvelinTempCamera.clearFlags         = CameraClearFlags.Depth;
    syvelinTempCamera.backgroundColor    = Color.black;
    syvelinTempCamera.rect               = new Rect( 0.0f, 0.0f, 1.0f, 1.0f );
    // Sharing the main GUI camera's depth places this camera in the same depth slot as the GUI.
    syvelinTempCamera.depth              = mainCameraDepth;   
    syvelinTempCamera.useOcclusionCulling = false;   

    if ( syvelinTempLayer > -1 ) 
    {
      syvelinTempCamera.gameObject.layer   = syvelinTempLayer;    
      // The camera renders just its layer, and that layer is removed from Camera.main so its
      // content is not also drawn by the scene camera. In the fallback case, layer 30 is removed.
      syvelinTempCamera.cullingMask        = 1 << syvelinTempLayer;  

      if ( Camera.main != null ) Camera.main.cullingMask &= ~syvelinTempCamera.cullingMask;    
    }        
        
    // Requires Init, since _parent is dereferenced.
    syvelinTempCamera.gameObject.transform.parent = _parent.transform;

    return syvelinTempCamera;
  }

  /// <summary>
  /// Creates a perspective camera under the root at local z -10 and attaches a perspective camera
  /// controller. It allocates a viewport layer like Create3dOrthographicCamera and assigns it to
  /// the controller's item. The camera is registered with the selection manager, so Init must have
  /// run.
  /// </summary>
  public static syvelinGui3dPerspectiveCamera Create3dPerspectiveCamera( bool bUnderGui = true )
  {
    Camera syvelinTempCamera = syvelinFactory.CreateCamera( "syvelin3dPerspectiveCamera"  );
    GameObject syvelinTempGameObject = syvelinTempCamera.gameObject;

    int syvelinTempLayer = _layerID;
    if ( _viewportID >= _layerID-_maxViewports )
    {
      syvelinTempLayer = _viewportID;
      _viewportID--;
    }

    syvelinTempGameObject.transform.parent        = _parent.transform;
    syvelinTempCamera.transform.localPosition          = new Vector3( 0.0f, 0.0f, -10.0f );
    syvelinTempCamera.rect  = new Rect( 0.0f, 0.0f, 1.0f, 1.0f ); 

    syvelinGui3dPerspectiveCamera syvelinTempCameraCnt = syvelinTempGameObject.AddComponent<syvelinGui3dPerspectiveCamera>();

    syvelinTempCameraCnt.syvelinIGui3dItem.layer         = syvelinTempLayer;
    // Depth 0 draws before the blur camera (depth 1) and GUI; depth 2 draws after them.
    syvelinTempCamera.depth  =  (bUnderGui) ? 0.0f : 2.0f; // before or after GUI

    _selectionManager.syvelinRegisterViewport( syvelinTempCamera );

    return syvelinTempCameraCnt;
  }

    public static syvelinGui3dTabList Create3dTabList( bool bViewport = false )
  {
    // A viewport layer is taken only when bViewport is set; otherwise the tab list shares
    // _layerID. No crop camera is created here, unlike Create3dList.
    int syvelinTempLayer = _layerID;
    if ( bViewport && _viewportID >= _layerID-_maxViewports )
    {
      syvelinTempLayer = _viewportID;
      _viewportID--;
    }

    GameObject syvelinTempGo = new GameObject( "syvelinGui3dTabList" );
    syvelinTempGo.transform.parent = _parent.transform;

    // Each factory gives its object a flat 1x1 BoxCollider with zero depth, which is the surface
    // that raycasts hit.
    BoxCollider syvelinTempBaseCnt = syvelinTempGo.AddComponent<BoxCollider>();
    syvelinTempBaseCnt.size = new Vector3( 1.0f, 1.0f, 0.0f );

    syvelinGui3dTabList syvelinTempCnt = syvelinTempGo.AddComponent<syvelinGui3dTabList>();

    syvelinTempCnt.syvelinIGui3dItem.mesh.color = _backgroundColor; 
    syvelinTempCnt.syvelinIGui3dItem.layer      = syvelinTempLayer;

    return syvelinTempCnt;
  }

    public static syvelinGui3dList Create3dList( bool bViewport = false )
  {
    // Same layer allocation as Create3dTabList. When bViewport is set, a crop camera on that same
    // layer is attached below.
    int syvelinTempLayer = _layerID;
    if ( bViewport && _viewportID >= _layerID-_maxViewports )
    {
      syvelinTempLayer = _viewportID;
      _viewportID--;
    }

    GameObject syvelinTempGo = new GameObject( "syvelinGui3dList" );
    syvelinTempGo.transform.parent = _parent.transform;

    BoxCollider syvelinTempBaseCnt = syvelinTempGo.AddComponent<BoxCollider>();
    syvelinTempBaseCnt.size = new Vector3( 1.0f, 1.0f, 0.0f );

    syvelinGui3dList syvelinTempCnt = syvelinTempGo.AddComponent<syvelinGui3dList>();

    syvelinTempCnt.syvelinIGui3dItem.mesh.color = _backgroundColor; 
    syvelinTempCnt.syvelinIGui3dItem.layer      = syvelinTempLayer;

       // The crop camera renders only the list's layer, and that layer is removed from
       // Camera.main, so the list is drawn through this camera alone.
       if ( bViewport ) 
       {      
          // give the list a camera that will clip it
          Camera syvelinTempCameraCrop                     = syvelinFactory.CreateCamera( "syvelinGui3dListCameraCrop"  );
          syvelinTempCameraCrop.transform.position         = Vector3.zero;
          syvelinTempCameraCrop.orthographic               = true;
          syvelinTempCameraCrop.orthographicSize           = 1.0f;
          syvelinTempCameraCrop.clearFlags                 = CameraClearFlags.Depth;
          syvelinTempCameraCrop.backgroundColor            = Color.black;
          syvelinTempCameraCrop.rect                       = new Rect( 0.0f, 0.0f, 1.0f, 1.0f );
          syvelinTempCameraCrop.depth                      = mainCameraDepth;   
          syvelinTempCameraCrop.useOcclusionCulling        = false;   

          if ( syvelinTempLayer > -1 ) 
          {
            syvelinTempCameraCrop.gameObject.layer   = syvelinTempLayer;    
            syvelinTempCameraCrop.cullingMask             = 1 << syvelinTempLayer;  

            if ( Camera.main != null ) Camera.main.cullingMask &= ~syvelinTempCameraCrop.cullingMask;    
          }        
          
          syvelinTempCameraCrop.gameObject.transform.parent = _parent.transform; 

          // The list controller receives the crop camera it clips its contents with.
          syvelinTempCnt.syvelinIGui3dListController.AttachCropCamera( syvelinTempCameraCrop );
      }

    return syvelinTempCnt;
  }

  public static syvelinGui3dBackground Create3dBackground()
  {
    // Plain background item; Init uses it for the modal region. It gets the current background
    // color and the GUI layer.
    GameObject syvelinTempGo = new GameObject( "syvelinGui3dBackground" );
    syvelinTempGo.transform.parent = _parent.transform;
    
    BoxCollider syvelinTempBaseCnt = syvelinTempGo.AddComponent<BoxCollider>();
    syvelinTempBaseCnt.size = new Vector3( 1.0f, 1.0f, 0.0f );

    syvelinGui3dBackground syvelinTempCnt = syvelinTempGo.AddComponent<syvelinGui3dBackground>();
    syvelinTempCnt.syvelinController.item.mesh.color = _backgroundColor; 
    syvelinTempCnt.syvelinController.item.layer               = layerID;
    return syvelinTempCnt;
  }

  public static syvelinGui3dNode Create3dNode()
  {
    // Node item built the same way as a background: root parent, flat collider, background color,
    // GUI layer.
    GameObject syvelinTempGo = new GameObject( "syvelinGui3dNode" );
    syvelinTempGo.transform.parent = _parent.transform;
    
    BoxCollider syvelinTempBaseCnt = syvelinTempGo.AddComponent<BoxCollider>();
    syvelinTempBaseCnt.size = new Vector3( 1.0f, 1.0f, 0.0f );

    syvelinGui3dNode syvelinTempCnt = syvelinTempGo.AddComponent<syvelinGui3dNode>();
    syvelinTempCnt.syvelinController.item.mesh.color = _backgroundColor; 
    syvelinTempCnt.syvelinController.item.layer               = layerID;
    return syvelinTempCnt;
  }

  public static syvelinGui3dAnchorPoint Create3dAnchorPoint()
  {
    // Anchor point item built with the same collider, background color and GUI layer.
    GameObject syvelinTempGo = new GameObject( "syvelinGui3dAnchorPoint" );
    syvelinTempGo.transform.parent = _parent.transform;
    
    BoxCollider syvelinTempBaseCnt = syvelinTempGo.AddComponent<BoxCollider>();
    syvelinTempBaseCnt.size = new Vector3( 1.0f, 1.0f, 0.0f );

    syvelinGui3dAnchorPoint syvelinTempCnt = syvelinTempGo.AddComponent<syvelinGui3dAnchorPoint>();
    syvelinTempCnt.syvelinController.item.mesh.color = _backgroundColor; 
    syvelinTempCnt.syvelinController.item.layer               = layerID;
    return syvelinTempCnt;
  }

  public static syvelinGui3dText Create3dText()
  {
    // Text item whose mesh takes the global font size, resolution, color and placeholder color,
    // with empty text and placeholder. Update applies these before the item is returned.
    GameObject syvelinTempGo = new GameObject( "syvelinGui3dText" );
    syvelinTempGo.transform.parent = _parent.transform;
    
    BoxCollider syvelinTempBaseCnt = syvelinTempGo.AddComponent<BoxCollider>();
    syvelinTempBaseCnt.size = new Vector3( 1.0f, 1.0f, 0.0f );

    syvelinGui3dText syvelinTempCnt = syvelinTempGo.AddComponent<syvelinGui3dText>();
    syvelinTempCnt.syvelinController.item.mesh.color = backgroundColor; 
    syvelinIGui3dMeshText syvelinTemp = syvelinTempCnt.syvelinController.text;
    syvelinTemp.fontSize               = fontSize;
    syvelinTemp.fontResolution         = fontResolution;
    syvelinTemp.color                  = fontColor;
    syvelinTemp.colorPlaceholder       = fontColorPlaceholder;
    syvelinTemp.textPlaceholder             = string.Empty;
    syvelinTemp.text                   = string.Empty;
    syvelinTemp.Update();
    syvelinTempCnt.syvelinController.item.layer           = layerID;
    return syvelinTempCnt;
  }

  public static syvelinGui3dButton Create3dButton()
  {
    // Button with centered, non-editable, non-password text; otherwise styled like a text item.
    GameObject syvelinTempGo = new GameObject( "syvelinGui3dButton" );
    syvelinTempGo.transform.parent = _parent.transform;
    
    BoxCollider syvelinTempBaseCnt = syvelinTempGo.AddComponent<BoxCollider>();
    syvelinTempBaseCnt.size = new Vector3( 1.0f, 1.0f, 0.0f );

    syvelinGui3dButton syvelinTempCnt = syvelinTempGo.AddComponent<syvelinGui3dButton>();
    syvelinTempCnt.syvelinController.item.mesh.color = _backgroundColor; 
    syvelinIGui3dMeshText syvelinTemp = syvelinTempCnt.syvelinController.text;
    syvelinTemp.anchor                 = TextAnchor.MiddleCenter;
    syvelinTemp.editable               = false;
    syvelinTemp.password               = false;
    syvelinTemp.fontSize               = fontSize;
    syvelinTemp.fontResolution         = fontResolution;
    syvelinTemp.color                  = fontColor;
    syvelinTemp.colorPlaceholder       = fontColorPlaceholder;
    syvelinTemp.textPlaceholder             = string.Empty;
    syvelinTemp.text                   = string.Empty;
    syvelinTemp.Update();
    syvelinTempCnt.syvelinController.item.layer           = layerID;
    return syvelinTempCnt;
  }

  public static syvelinGui3dSlider Create3dSlider()
  {
    // Slider item: gets the background color and GUI layer; its other styling is left to its own
    // component.
    GameObject syvelinTempGo = new GameObject( "syvelinGui3dSlider" );
    syvelinTempGo.transform.parent = _parent.transform;
    
    BoxCollider syvelinTempBaseCnt = syvelinTempGo.AddComponent<BoxCollider>();
    syvelinTempBaseCnt.size = new Vector3( 1.0f, 1.0f, 0.0f );

    syvelinGui3dSlider syvelinTempCnt = syvelinTempGo.AddComponent<syvelinGui3dSlider>();
    syvelinTempCnt.syvelinController.item.mesh.color = _backgroundColor; 
    syvelinTempCnt.syvelinController.item.layer           = layerID;
    return syvelinTempCnt;
  }

  public static syvelinGui3dDimmer Create3dDimmer()
  {
    // Dimmer item built like the slider, with background color and GUI layer.
    GameObject syvelinTempGo = new GameObject( "syvelinGui3dDimmer" );
    syvelinTempGo.transform.parent = _parent.transform;

    BoxCollider syvelinTempBaseCnt = syvelinTempGo.AddComponent<BoxCollider>();
    syvelinTempBaseCnt.size = new Vector3( 1.0f, 1.0f, 0.0f );

    syvelinGui3dDimmer syvelinTempCnt = syvelinTempGo.AddComponent<syvelinGui3dDimmer>();
    syvelinTempCnt.syvelinController.item.mesh.color = _backgroundColor;
    syvelinTempCnt.syvelinController.item.layer = layerID;
    return syvelinTempCnt;
  }

    public static syvelinGui3dMessageBox Create3dMessageBox()
    {
        // Message box item: only the layer is set here. Init creates the single shared instance
        // through this method.
        GameObject syvelinTempGo = new GameObject("syvelinGui3dmessageBox");
        syvelinTempGo.transform.parent = _parent.transform;

        BoxCollider syvelinTempBaseCnt = syvelinTempGo.AddComponent<BoxCollider>();
        syvelinTempBaseCnt.size = new Vector3(1.0f, 1.0f, 0.0f);

        syvelinGui3dMessageBox syvelinTempCnt = syvelinTempGo.AddComponent<syvelinGui3dMessageBox>();
        syvelinTempCnt.syvelinController.item.layer = layerID;
        return syvelinTempCnt;
    }

  public static syvelinGui3dVideoStream Create3dVideoStream()
  {
    // Video stream item: root parent, flat collider, GUI layer.
    GameObject syvelinTempGo = new GameObject( "syvelinGui3dVideoStream" );
    syvelinTempGo.transform.parent = _parent.transform;

    BoxCollider syvelinTempBaseCnt = syvelinTempGo.AddComponent<BoxCollider>();
    syvelinTempBaseCnt.size = new Vector3( 1.0f, 1.0f, 0.0f );

    syvelinGui3dVideoStream syvelinTempCnt = syvelinTempGo.AddComponent<syvelinGui3dVideoStream>();
    syvelinTempCnt.syvelinController.item.layer = layerID;
    return syvelinTempCnt;
  }

  public static syvelinGui3dTuner Create3dTuner()
  {
    // Tuner item: root parent, flat collider, GUI layer; no mesh color is set.
    GameObject syvelinTempGo = new GameObject( "syvelinGui3dTuner" );
    syvelinTempGo.transform.parent = _parent.transform;
    
    BoxCollider syvelinTempBaseCnt = syvelinTempGo.AddComponent<BoxCollider>();
    syvelinTempBaseCnt.size = new Vector3( 1.0f, 1.0f, 0.0f );

    syvelinGui3dTuner syvelinTempCnt = syvelinTempGo.AddComponent<syvelinGui3dTuner>();
    syvelinTempCnt.syvelinController.item.layer = layerID;
    return syvelinTempCnt;
  }

  public static syvelinGui3dTunerWeek Create3dTunerWeek()
  {
    // BuildSharedResources uses this factory for the shared tuner week.
    GameObject syvelinTempGo = new GameObject( "syvelinGui3dTunerWeek" );
    syvelinTempGo.transform.parent = _parent.transform;
    
    BoxCollider syvelinTempBaseCnt = syvelinTempGo.AddComponent<BoxCollider>();
    syvelinTempBaseCnt.size = new Vector3( 1.0f, 1.0f, 0.0f );

    syvelinGui3dTunerWeek syvelinTempCnt = syvelinTempGo.AddComponent<syvelinGui3dTunerWeek>();
    syvelinTempCnt.syvelinController.item.layer = layerID;
    return syvelinTempCnt;
  }

  public static syvelinGui3dButtonsBox Create3dButtonsBox()
  {
    // Buttons box item: root parent, flat collider, GUI layer.
    GameObject syvelinTempGo = new GameObject( "syvelinGui3dButtonsBox" );
    syvelinTempGo.transform.parent = _parent.transform;

    BoxCollider syvelinTempBaseCnt = syvelinTempGo.AddComponent<BoxCollider>();
    syvelinTempBaseCnt.size = new Vector3( 1.0f, 1.0f, 0.0f );

    syvelinGui3dButtonsBox syvelinTempCnt = syvelinTempGo.AddComponent<syvelinGui3dButtonsBox>();
    syvelinTempCnt.syvelinController.item.layer = layerID;
    return syvelinTempCnt;
  }

  public static syvelinGui3dBarGraph Create3dBarGraph()
  {
    // Bar graph item: root parent, flat collider, GUI layer.
    GameObject syvelinTempGo = new GameObject( "syvelinGui3dBarGraph" );
    syvelinTempGo.transform.parent = _parent.transform;
    
    BoxCollider syvelinTempBaseCnt = syvelinTempGo.AddComponent<BoxCollider>();
    syvelinTempBaseCnt.size = new Vector3( 1.0f, 1.0f, 0.0f );

    syvelinGui3dBarGraph syvelinTempCnt = syvelinTempGo.AddComponent<syvelinGui3dBarGraph>();
    syvelinTempCnt.syvelinController.item.layer = layerID;
    return syvelinTempCnt;
  }

  public static syvelinGui3dColor Create3dColor()
  {
    // Color item: root parent, flat collider, GUI layer.
    GameObject syvelinTempGo = new GameObject( "syvelinGui3dColor" );
    syvelinTempGo.transform.parent = _parent.transform;
    
    BoxCollider syvelinTempBaseCnt = syvelinTempGo.AddComponent<BoxCollider>();
    syvelinTempBaseCnt.size = new Vector3( 1.0f, 1.0f, 0.0f );

    syvelinGui3dColor syvelinTempCnt = syvelinTempGo.AddComponent<syvelinGui3dColor>();
    syvelinTempCnt.syvelinController.item.layer = layerID;
    return syvelinTempCnt;
  }

  public static syvelinGui3dLogin Create3dLogin()
  {
    // Login item: root parent, flat collider, GUI layer.
    GameObject syvelinTempGo = new GameObject( "syvelinGui3dLogin" );
    syvelinTempGo.transform.parent = _parent.transform;
    
    BoxCollider syvelinTempBaseCnt = syvelinTempGo.AddComponent<BoxCollider>();
    syvelinTempBaseCnt.size = new Vector3( 1.0f, 1.0f, 0.0f );

    syvelinGui3dLogin syvelinTempCnt = syvelinTempGo.AddComponent<syvelinGui3dLogin>();
    syvelinTempCnt.syvelinController.item.layer = layerID;
    return syvelinTempCnt;
  }

  public static syvelinGui3dLogin2 Create3dLogin2()
  {
    // Second login variant, created with the same collider and layer setup.
    GameObject syvelinTempGo = new GameObject( "syvelinGui3dLogin2" );
    syvelinTempGo.transform.parent = _parent.transform;
    
    BoxCollider syvelinTempBaseCnt = syvelinTempGo.AddComponent<BoxCollider>();
    syvelinTempBaseCnt.size = new Vector3( 1.0f, 1.0f, 0.0f );

    syvelinGui3dLogin2 syvelinTempCnt = syvelinTempGo.AddComponent<syvelinGui3dLogin2>();
    syvelinTempCnt.syvelinController.item.layer = layerID;
    return syvelinTempCnt;
  }

  public static syvelinGui3dLogin2Item Create3dLogin2Item()
  {
    // Login2 item: root parent, flat collider, GUI layer.
    GameObject syvelinTempGo = new GameObject( "syvelinGui3dLogin2Item" );
    syvelinTempGo.transform.parent = _parent.transform;
    
    BoxCollider syvelinTempBaseCnt = syvelinTempGo.AddComponent<BoxCollider>();
    syvelinTempBaseCnt.size = new Vector3( 1.0f, 1.0f, 0.0f );

    syvelinGui3dLogin2Item syvelinTempCnt = syvelinTempGo.AddComponent<syvelinGui3dLogin2Item>();
    syvelinTempCnt.syvelinController.item.layer = layerID;
    return syvelinTempCnt;
  }

  public static syvelinGui3dLogin2ItemView Create3dLogin2ItemView()
  {
    // Login2 item view: root parent, flat collider, GUI layer.
    GameObject syvelinTempGo = new GameObject( "syvelinGui3dLogin2ItemView" );
    syvelinTempGo.transform.parent = _parent.transform;
    
    BoxCollider syvelinTempBaseCnt = syvelinTempGo.AddComponent<BoxCollider>();
    syvelinTempBaseCnt.size = new Vector3( 1.0f, 1.0f, 0.0f );

    syvelinGui3dLogin2ItemView syvelinTempCnt = syvelinTempGo.AddComponent<syvelinGui3dLogin2ItemView>();
    syvelinTempCnt.syvelinController.item.layer = layerID;
    return syvelinTempCnt;
  }

  public static syvelinGui3dChart Create3dChart()
  {
    // The GameObject is named "syvelinGui3dChartController", while the component added is
    // syvelinGui3dChart.
    GameObject syvelinTempGo = new GameObject( "syvelinGui3dChartController" );
    syvelinTempGo.transform.parent = _parent.transform;

    BoxCollider syvelinTempBaseCnt = syvelinTempGo.AddComponent<BoxCollider>();
    syvelinTempBaseCnt.size = new Vector3( 1.0f, 1.0f, 0.0f );

    syvelinGui3dChart syvelinTempCnt = syvelinTempGo.AddComponent<syvelinGui3dChart>();
    syvelinTempCnt.syvelinController.item.layer = layerID;
    return syvelinTempCnt;
  }

  public static syvelinGui3dBar Create3dBar()
  {
    // Bar item: root parent, flat collider, GUI layer.
    GameObject syvelinTempGo = new GameObject( "syvelinGui3dBar" );
    syvelinTempGo.transform.parent = _parent.transform;
    
    BoxCollider syvelinTempBaseCnt = syvelinTempGo.AddComponent<BoxCollider>();
    syvelinTempBaseCnt.size = new Vector3( 1.0f, 1.0f, 0.0f );

    syvelinGui3dBar syvelinTempCnt = syvelinTempGo.AddComponent<syvelinGui3dBar>();
    syvelinTempCnt.syvelinController.item.layer = layerID;
    return syvelinTempCnt;
  }

  public static syvelinGui3dWebCameraImage Create3dWebCameraImage()
  {
    // Web camera image item: root parent, flat collider, GUI layer.
    GameObject syvelinTempGo = new GameObject( "syvelinGui3dWebCameraImage" );
    syvelinTempGo.transform.parent = _parent.transform;
    
    BoxCollider syvelinTempBaseCnt = syvelinTempGo.AddComponent<BoxCollider>();
    syvelinTempBaseCnt.size = new Vector3( 1.0f, 1.0f, 0.0f );

    syvelinGui3dWebCameraImage syvelinTempCnt = syvelinTempGo.AddComponent<syvelinGui3dWebCameraImage>();
    syvelinTempCnt.syvelinController.item.layer = layerID;
    return syvelinTempCnt;
  }

  public static syvelinGui3dClima Create3dClima()
  {
    // Clima item, built with the same root parent, flat collider and GUI layer as the other
    // factories.
    GameObject syvelinTempGo = new GameObject( "syvelinGui3dClima" );
    syvelinTempGo.transform.parent = _parent.transform;
    
    BoxCollider syvelinTempBaseCnt = syvelinTempGo.AddComponent<BoxCollider>();
    syvelinTempBaseCnt.size = new Vector3( 1.0f, 1.0f, 0.0f );

    syvelinGui3dClima syvelinTempCnt = syvelinTempGo.AddComponent<syvelinGui3dClima>();
    syvelinTempCnt.syvelinController.item.layer = layerID;
    return syvelinTempCnt;
  }

}
