/*
 * Builds and runs a 3D control-panel scene from a stored project for one user. The scene has a
 * vertical main dock of icons, one tab list per dock icon, one background per tab, and components
 * on each background that are bound to parameters by uid. StartBuild creates the co_build
 * coroutine and runs its first step; each later Update call advances it one step, and a step that
 * fails logs the error and ends the build. Incoming frames are routed through m_edenParameters to
 * the bound controllers. A navigator position (x = tab, y = dock item) follows gestures, clicks
 * and navigator frames, is reported through onNavigatorChangeCallback, and is cleared again by
 * StopBuild or Term.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Call order: Init once, to set the parent transform and the gesture plumbing. Then StartBuild,
/// then Update every frame until the coroutine finishes. Pause, RefreshValues and DispatchData work
/// against the client given to StartBuild. StartBuild tears down any earlier scene itself, so it
/// can be called again to rebuild for another user or project.
/// </summary>
public class syvelinEdenScenePlantController : syvelinIEdenScenePlantController
{
    /// <summary>
    /// Called by scene_update_navigator and on_gesture_broadcast. After a build that found
    /// ui-navigator components it also holds on_navigator_change, which destroy_resources removes
    /// again. The other four callbacks are stored here and raised at build start, build end and
    /// logout.
    /// </summary>
    private PtrOnNavigatorChangeCallback m_onNavigatorChangeCallback = null;
    private PtrOnStartBuildCallback     m_onStartBuildCallback      = null;
    private PtrOnEndBuildCallback       m_onEndBuildCallback        = null;
    private PtrOnDestroyCallback        m_onDestroyCallback         = null;
    private PtrOnLogoutCallback         m_onLogoutCallback          = null;

    /// <summary>
    /// m_dbPath is passed to every syvelin.Storage.Data.Eden load during a build. m_userName picks
    /// the entry of the project's Users array whose name matches it exactly, including case.
    /// </summary>
    private String                      m_dbPath                    = String.Empty;
    private String                      m_userName                  = String.Empty;

    /// <summary>
    /// Read from the user's flipLeftBar and flipTopBar. m_mainDockFlip aligns the dock to the
    /// centred right of the camera and pins tab content at local x 0. m_tabFlip places the tab list
    /// from the camera's minimum y instead of the dock's y, and moves the tab driver to the other
    /// side.
    /// </summary>
    private bool                        m_mainDockFlip              = false;
    private bool                        m_tabFlip                   = false;

    /// <summary>
    /// m_currentTab is the only tab list left active. Every switch deactivates the previous list
    /// before activating the next one, so at most one tab list shows at a time.
    /// </summary>
    private syvelinGui3dList                m_mainDock                  = null;
    private syvelinGui3dTabList             m_currentTab                = null;
    /// <summary>
    /// Texture cache keyed by the resource path used at load time. Each path is loaded at most once
    /// per build, and every entry is destroyed in destroy_resources. Selected-state variants are
    /// stored even when loading returned nothing, so a missing variant is not looked up again.
    /// </summary>
    private Dictionary<String,Texture2D> m_mapTextures               = new Dictionary<String, Texture2D>();
    /// <summary>
    /// Controllers grouped by parameter uid, so one incoming frame can reach several widgets bound
    /// to the same parameter. m_edenSids holds each uid once, in order of first registration, and
    /// is what RefreshValues queries.
    /// </summary>
    private Dictionary<uint,List<syvelinIEdenParameterController>> m_edenParameters = new Dictionary<uint, List<syvelinIEdenParameterController>>();
    private List<uint>                  m_edenSids                  = new List<uint>();
    /// <summary>
    /// Uids of components whose ghost userdata protocol is ui-navigator. Frames on these uids move
    /// the navigator, and navigator changes made by the user are sent back to the same uids.
    /// </summary>
    private List<uint>                  m_uiNavigatorEdenSids       = new List<uint>();
    private syvelinIEdenClientController    m_client                    = null;
    /// <summary>
    /// co_build sets this to '{' and then adds 'dockNumber:tabCount,' for each dock item. For two
    /// items with three and two tabs it becomes '{1:3,2:2,'. on_navigator_change appends the
    /// current position to it.
    /// </summary>
    private String                      m_navigatorRanges           = String.Empty;                             
    /// <summary>
    /// Used as the dock's mesh colour and as each tab list's and tab bar's colour. Init zeroes its
    /// alpha, so the dock starts fully transparent; a barColor in the user data replaces the whole
    /// colour.
    /// </summary>
    private Color                       m_mainDockColor             = new Color(1f,1f,1f,0.1f);
    /// <summary>
    /// The whole vector becomes the dock list's size, 2 units tall like the 2-unit canvas height
    /// used in scene_begin. Its x, the dock width, is overwritten in scene_begin with the left bar
    /// width as a fraction of the canvas width.
    /// </summary>
    private Vector3                     m_mainDockSize              = new Vector3(0.3f,2f,0f);
    /// <summary>
    /// Multipliers of syvelinGui3dSystem.fontSize for dock labels and tab labels. co_build sets
    /// them from the bar sizes before any item is created.
    /// </summary>
    private float                       m_mainDockFontScale         = 1f;        
    /// <summary>
    /// Alpha given to dock item labels and icons when they are created.
    /// </summary>
    private float                       m_unselectedAlpha           = 1f;
    private float                       m_selectedAlpha             = 1f;
    /// <summary>
    /// Assigned whole as every tab list's tabsSize. Its y, the tab bar height as a fraction of the
    /// canvas height, is set in scene_begin and used for tab widths and tab list placement.
    /// </summary>
    private Vector3                     m_tabsSize                  = new Vector3(1f,0.3f,0f);
    private float                       m_tabFontScale              = 1f;
    /// <summary>
    /// x is the selected tab index and y the selected dock index; z is unused. (-1,-1) means
    /// nothing is selected yet, which lets scene_end's move to (0,0) get past the equality check in
    /// scene_set_navigator.
    /// </summary>
    private Vector3                     m_navigatorPosition         = new Vector3(-1f,-1f,-1f);
    private Transform                   m_parent                    = null;

    // keeps the reference for the tabs
    private Dictionary<GameObject,syvelinGui3dTabList> m_mapTabs        = new Dictionary<GameObject, syvelinGui3dTabList>();
    // keeps the reference for the background images' background
    private Dictionary<syvelinIGui3dItem,syvelinIGui3dItem> m_mapBackgroundImage
                                                                    = new Dictionary<syvelinIGui3dItem, syvelinIGui3dItem>();

    /// <summary>
    /// Texture shown behind tab content whose mesh is marked transparent; set in scene_begin from
    /// the user's background image or the system default.
    /// </summary>
    private Texture2D                   m_textureBackground         = null;   
    /// <summary>
    /// m_canvasPixelSize is the design canvas in pixels from the user's canvas entry; component
    /// pixel positions and sizes are divided by it. m_canvasAspect is width over height.
    /// m_canvasTabContent is the tab content area in world units, computed in scene_begin.
    /// </summary>
    private Vector2                     m_canvasPixelSize           = Vector2.zero;
    private float                       m_canvasAspect              = 1f;
    private Vector2                     m_canvasTabContent          = Vector2.zero;

    /// <summary>
    /// Both are created in Init. m_selectionBroadcastCallbacks forwards drag begin, move and end
    /// data to m_gestureCallbacks. m_gestureCallbacks raises on_gesture_broadcast when it
    /// recognises a swipe.
    /// </summary>
    private syvelinGestureCallbacks         m_gestureCallbacks          = null;
    private syvelinSelectionCallbacks       m_selectionBroadcastCallbacks    = null;

    /// <summary>
    /// Holds the current co_build enumerator. Update advances it one step per call and clears it
    /// when it finishes; StopBuild clears it to abandon a build part-way.
    /// </summary>
    private IEnumerator                 m_coroutine                 = null;

    /// <summary>
    /// Created by create_component for a component with valid ibeacon ghost data. It is started in
    /// scene_end, and detached, stopped and released through the factory in destroy_resources.
    /// </summary>
    private syvelinIIBeaconReceiverController m_oIBeaconReceiver        = null;

    /// <summary>
    /// False only while scene_set_navigator runs. Navigator reports raised by its own dock and tab
    /// selections then carry bUser false, so on_navigator_change does not echo them back to the
    /// ui-navigator parameters.
    /// </summary>
    private bool                        m_update_navigator_from_user= true;
    /// <summary>
    /// Extra width added after every tab button in the tab bar.
    /// </summary>
    private float                       m_tab_space_length          = 0.05f;
    private Color                       m_userZoneColor             = new Color(0.3f,0f,0f,1f);

    /// <summary>
    /// The setter replaces the whole delegate. After a build that registered on_navigator_change,
    /// assigning with = drops that internal handler; using += through the property keeps it,
    /// because the getter returns the combined delegate.
    /// </summary>
    public PtrOnNavigatorChangeCallback onNavigatorChangeCallback
    {
        get
        {           
            return m_onNavigatorChangeCallback;
        }
        set
        {
            m_onNavigatorChangeCallback = value;
        }
    }

    /// <summary>
    /// Raised at the end of scene_begin, once the dock exists and before any dock item or tab is
    /// added.
    /// </summary>
    public PtrOnStartBuildCallback onStartBuildCallback
    {
        get
        {           
            return m_onStartBuildCallback;
        }
        set
        {
            m_onStartBuildCallback = value;
        }
    }

    /// <summary>
    /// Raised from scene_end after every dock item, tab, component and the logout icon exist, just
    /// before the navigator moves to (0,0).
    /// </summary>
    public PtrOnEndBuildCallback onEndBuildCallback
    {
        get
        {           
            return m_onEndBuildCallback;
        }
        set
        {
            m_onEndBuildCallback = value;
        }
    }

    public PtrOnDestroyCallback onDestroyCallback
    {
        get
        {           
            return m_onDestroyCallback;
        }
        set
        {
            m_onDestroyCallback = value;
        }
    }

    /// <summary>
    /// Raised by on_logout_clicked when the logout dock item is clicked, with this controller as
    /// the argument.
    /// </summary>
    public PtrOnLogoutCallback onLogoutCallback
    {
        get
        {           
            return m_onLogoutCallback;
        }
        set
        {
            m_onLogoutCallback = value;
        }
    }

    /// <summary>
    /// Stores the inputs co_build reads and runs its first step at once: loading and parsing the
    /// project. The remaining steps run one per Update call. Exceptions are logged, not rethrown,
    /// so callers learn of a failed build only through the missing onEndBuildCallback.
    /// </summary>
    public void StartBuild(syvelinIEdenClientController client, String strDbPath, String strUser)
    {
        try
		{
            // Must come before the new values are stored: destroy_resources clears the parameter
            // maps, navigator state and texture cache that the new build fills.
            StopBuild();
            
            m_client    = client;
            m_dbPath    = strDbPath;
            m_userName  = strUser;
            
            m_coroutine = co_build(); 
            // Runs co_build up to its first yield, so a missing or unreadable project is logged
            // during this call rather than in a later Update.
            m_coroutine.MoveNext();
		}
		catch(System.Exception e)
		{
			syvelin.Console.WriteLine(e);
		}        
    }
    
    /// <summary>
    /// Drops the coroutine before releasing resources, so a later Update cannot carry on building
    /// into the cleared maps and released scene references.
    /// </summary>
    public void StopBuild()
    {
        try
		{
            m_coroutine = null;
            
            destroy_resources();
		}
		catch(System.Exception e)
		{
			syvelin.Console.WriteLine(e);
		}    
    }
    
    /// <summary>
    /// Sends the frame to every controller registered under its parameterID, in registration order;
    /// frames for unknown ids are ignored. A frame on a ui-navigator uid that has physical scope
    /// and a character-string value is also read as JSON with x and y and moves the navigator.
    /// </summary>
    public void DispatchData(syvelin.Eden.IFrame iFrame)
    {
        try
		{
            if(m_edenParameters.ContainsKey(iFrame.parameterID))
            {
                List<syvelinIEdenParameterController> l = m_edenParameters[iFrame.parameterID];
                foreach(syvelinIEdenParameterController iEdenController in l)
                {
                    iEdenController.onDataCallback(iFrame);
                }
            }

            // Update navigator
            if(m_uiNavigatorEdenSids.Contains(iFrame.parameterID)
                && iFrame.scope == syvelin.EProtocolDataFrameScope.Physical
                && iFrame.typeValue == syvelin.EValue.CharString)
            {
                try
                {
                    // Parse and field errors are caught here, so a bad navigator payload is logged
                    // without disturbing the routing above or the outer handler.
                    syvelin.JSONNode node = syvelin.JSON.Parse(iFrame.GetAsString());

                    int x = node["x"].AsInt;
                    int y = node["y"].AsInt;

                    // The payload counts from 1, tab and dock indices from 0. x 2 and y 1 select
                    // the second tab of the first dock item. Because this goes through
                    // scene_set_navigator, any resulting report has bUser false and is not sent
                    // back.
                    x--;
                    y--;
                    
                    scene_set_navigator(x, y);
                }
                catch(System.Exception e)
                {
                    Debug.Log(e);
                }                
            }
		}
		catch(System.Exception e)
		{
			syvelin.Console.WriteLine(e);
		}    
    }
    
    /// <summary>
    /// Asks the driver once for the current value of each uid in m_edenSids, even when several
    /// controllers share that uid. Does nothing while the driver is not ready. Without a client
    /// from StartBuild the null access is logged by the catch.
    /// </summary>
    public void RefreshValues()
    {
        try
        {
            if(m_client.driver.isReady)
            {
                for(int i=0;i<m_edenSids.Count;i++)
                {
                    m_client.driver.eve.QueryParameterValue(m_edenSids[i]);
                }
            }
		}
		catch(System.Exception e)
		{
			syvelin.Console.WriteLine(e);
		}
    }
    
    /// <summary>
    /// Has no try/catch, unlike the other public methods, so it needs the client given to
    /// StartBuild. A null client throws to the caller.
    /// </summary>
    public void Pause(bool bPause)
    {
        if(bPause)
        {
            m_client.driver.Pause();
        }
        else
        {
            m_client.driver.Resume();
        }
    }

    /// <summary>
    /// Must run before StartBuild. It sets the parent that scene_begin and
    /// scene_add_tablist_to_item_maindock attach the dock and tab lists to, and wires drag events
    /// into gesture parsing.
    /// </summary>
    public void Init(Transform oParent)
    {     
        m_parent        = oParent;
        m_gestureCallbacks = new syvelinGestureCallbacks();
        m_gestureCallbacks.onGestureCallback += new syvelinGestureCallbacks.syvelinGestureOnGestureCallback(on_gesture_broadcast);
        
        // Drag begin, drag end and drag move are each forwarded to the matching Parse call of the
        // gesture parser. The parser decides when a swipe is complete and raises
        // on_gesture_broadcast.
        m_selectionBroadcastCallbacks = new syvelinSelectionCallbacks(null,false);
        m_selectionBroadcastCallbacks.onDragStartCallback += delegate(syvelinSelectionManager.SelectionData oData) 
        {
            m_gestureCallbacks.ParseBegin(oData);
        };
        m_selectionBroadcastCallbacks.onDragEndCallback += delegate(syvelinSelectionManager.SelectionData oData) 
        {
            m_gestureCallbacks.ParseEnd(oData);
        };
        m_selectionBroadcastCallbacks.onDragCallback += delegate(syvelinSelectionManager.SelectionData oData) 
        {
            m_gestureCallbacks.ParseMove(oData);
        };
        // Makes the default dock colour fully transparent. co_build replaces the whole colour,
        // alpha included, only when the user has a barColor.
        m_mainDockColor.a = 0f;
    }
    
    public void Term()
    {
        try
		{
            StopBuild();
            
            destroy_resources();
		}
		catch(System.Exception e)
		{
			syvelin.Console.WriteLine(e);
		}    
    }

    /// <summary>
    /// Advances the build by one step per call. A step is a loading phase, one dock item's header,
    /// one tab's header and background, or one tab's components, so a large project is spread over
    /// many frames.
    /// </summary>
    public void Update()
    {
        if(m_coroutine != null)
            if(!m_coroutine.MoveNext()) m_coroutine = null;
    }
    
    /// <summary>
    /// Undoes a build. It stops the beacon receiver, empties the parameter and navigator maps,
    /// removes the internal navigator handler, forgets the scene references, restores the default
    /// camera background, and destroys every cached texture before asking Unity to unload unused
    /// assets.
    /// </summary>
    private void destroy_resources()
    {
        try
        {
            if(m_oIBeaconReceiver != null)
            {
                m_oIBeaconReceiver.onArrivedCallback    = null;
                m_oIBeaconReceiver.onOutOfRangeCallback = null;
                m_oIBeaconReceiver.onRangeChangedCallback = null;
                m_oIBeaconReceiver.Stop();
                syvelinFactory.DestroyIBeaconReceiver();
                m_oIBeaconReceiver = null;
            }
            m_edenParameters.Clear();
            m_edenSids.Clear();
            m_uiNavigatorEdenSids.Clear();
            // Removing a delegate that was never added leaves the invocation list unchanged, so
            // this is harmless when the build had no ui-navigator components.
            m_onNavigatorChangeCallback -= new PtrOnNavigatorChangeCallback(on_navigator_change);
            m_navigatorRanges = String.Empty;
            
            // Clears m_mainDock and m_currentTab, so the camera reset below is the last use of
            // scene objects here.
            scene_destroy();
            
            // set the defaults  window camera gui background color, item gui background image
            syvelinGui3dSystem.mainCamera.syvelinGui3dBackground.syvelinController.item.mesh.color	  = syvelinGui3dSystem.cameraColor;
	        syvelinGui3dSystem.mainCamera.syvelinGui3dBackground.syvelinController.item.mesh.texture  = syvelinGui3dSystem.defaultBackgroundTexture;            		
            
            // The textures were built from raw data during the build and are held only by this
            // cache, so they are destroyed here. Clearing the map afterwards makes the next build
            // load them again.
            foreach(KeyValuePair<String,Texture2D> pair in m_mapTextures)
            {
                UnityEngine.Object.Destroy(pair.Value);
            }
            m_mapTextures.Clear();
            // Runs after the cache is emptied, so the unload and the collection can reclaim the
            // destroyed textures and anything else the scene no longer references.
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
        catch(System.Exception e)
        {
            syvelin.Console.WriteLine(e);
        }
    }

    // manager gestures
    // ------------------------------------------------------------------------    
    void on_screen_change()
    {   
        if(m_currentTab != null)
        {
            scene_align_tab_to_screen(m_currentTab);
            // Finds the content item that belongs to the currently selected tab button.
            syvelinIGui3dItem oSelected = m_currentTab.syvelinIGui3dTabListController.Get3dItemTab(m_currentTab.syvelinIGui3dTabListController.tabsList.selectedItem);
            if(oSelected == null) return;
            scene_center_tab_content_onselect(oSelected);
        }
        scene_update_camera_background();
    }
    /// <summary>
    /// Left and Right raise and lower the tab index; Up and Down raise and lower the dock index.
    /// From (1,0), Left asks for (2,0). If that dock item has two tabs, the x clamp in
    /// scene_set_navigator keeps 1, the position stays (1,0), and nothing is reported.
    /// </summary>
    void on_gesture_broadcast(syvelinGestureCallbacks sender, syvelinGestureCallbacks.EGesture eGesture)
    {
        // Captured before the move, so a gesture that is clamped or ignored leaves the position
        // unchanged and raises no callback.
        Vector3 previous = m_navigatorPosition;
        switch (eGesture)
        {
        case syvelinGestureCallbacks.EGesture.Left:
            scene_set_navigator((int)m_navigatorPosition.x + 1, (int)m_navigatorPosition.y);
            break;
        case syvelinGestureCallbacks.EGesture.Right:
            scene_set_navigator((int)m_navigatorPosition.x - 1, (int)m_navigatorPosition.y);
            break;
        case syvelinGestureCallbacks.EGesture.Up:
            scene_set_navigator((int)m_navigatorPosition.x, (int)m_navigatorPosition.y + 1);
            break;
        case syvelinGestureCallbacks.EGesture.Down:
            scene_set_navigator((int)m_navigatorPosition.x, (int)m_navigatorPosition.y - 1);
            break;
        }
        // a swipe is the user's navigation: reported as a tap is
        if(m_onNavigatorChangeCallback != null && previous != m_navigatorPosition)
            m_onNavigatorChangeCallback(this, true, (int)m_navigatorPosition.x, (int)m_navigatorPosition.y);
    }

    // Functions

    void on_navigator_change(syvelinIEdenScenePlantController scene, bool bUser, int x, int y)
    {
        try
        {
            if(m_client.driver.isReady && bUser)
            {
                String strValue = m_navigatorRanges 
                                + "y:" + (y+1) + ","
                                + "x:" + (x+1) + "}";
                
                for(int i=0;i<m_uiNavigatorEdenSids.Count;i++)
                {
                    m_client.driver.eve.SendParameterValueAsString(m_uiNavigatorEdenSids[i],strValue,false);
                }
            }
        }
        catch(System.Exception e)
        {
            syvelin.Console.WriteLine(e);
        }
    }

    /// <summary>
    /// Forwards a click on the logout dock item to onLogoutCallback; nothing else is torn down
    /// here.
    /// </summary>
    void on_logout_clicked(syvelinSelectionManager.SelectionData oData)
    {
        if(m_onLogoutCallback != null)
        {
            m_onLogoutCallback(this);
        }           
    }

    /// <summary>
    /// Makes the tab list mapped to the clicked dock item current. It aligns the list to the screen
    /// and reselects its remembered tab, so content, camera background and navigator follow the
    /// click. The navigator report uses m_update_navigator_from_user, which is true outside
    /// scene_set_navigator, so clicks count as user changes.
    /// </summary>
    void scene_maindock_item_onClickedCallback(syvelinSelectionManager.SelectionData oData)
    {
        if(m_currentTab != null)
        {
            m_currentTab.syvelinIGui3dItem.isActive = false;
        }        
        if(m_mapTabs.ContainsKey(oData.objectOver))
        {
            m_currentTab = m_mapTabs[oData.objectOver];
            m_currentTab.syvelinIGui3dItem.isActive = true;
            scene_align_tab_to_screen(m_currentTab);
            // -1 means the list has nothing selected yet, as on its first visit, so the first tab
            // is chosen.
            if(m_currentTab.syvelinIGui3dTabListController.tabsList.selectedIndex == -1)
            {                
                m_currentTab.syvelinIGui3dTabListController.tabsList.SelectItemByIndex(0);
            }
            else
            {
                // The remembered index is selected again, so the tab list goes through its
                // selection for the tab it already shows.
                int n = m_currentTab.syvelinIGui3dTabListController.tabsList.selectedIndex;
                m_currentTab.syvelinIGui3dTabListController.tabsList.SelectItemByIndex(n);
            }
        }
        m_currentTab.syvelinIGui3dTabListController.tabsList.ForceUpdate();
        
        scene_update_camera_background();
        scene_update_navigator(m_update_navigator_from_user);        
    }
    
    /// <summary>
    /// Raised when a tab background changes size. Only backgrounds that have an image child in
    /// m_mapBackgroundImage are re-letterboxed, and only while some tab list is current.
    /// </summary>
    void scene_tab_content_onChangeSize(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
    {
        if(m_mapBackgroundImage.ContainsKey(oObj))
        {
            // It is a background image, update transform
            syvelinIGui3dItem oImage = m_mapBackgroundImage[oObj];
            if(m_currentTab != null)
            {
                scene_update_tab_image_transform(oObj,oImage);
            }
        }
    }
    
    /// <summary>
    /// Selects dock item y and tab x, clamping both into range, and stores the result. The early
    /// return compares the unclamped request, so a request that clamps to the current cell still
    /// runs the selection. With an empty m_mapTabs, y ends at -1, because the upper clamp runs
    /// after the lower one.
    /// </summary>
    void scene_set_navigator(int x, int y)
    {   
        if(m_navigatorPosition.x == x && m_navigatorPosition.y == y) return;
        if(m_mainDock != null)
        {
            // Held false during the whole selection, so any navigator report raised by the dock or
            // tab selection is marked as not coming from the user.
            m_update_navigator_from_user = false;

            if(y < 0)
                y = 0;
            
            if(y >= m_mapTabs.Count)
                y = m_mapTabs.Count - 1;
            
            // Only the dock list's own selection changes here. The tab list switch is done below
            // directly, not through scene_maindock_item_onClickedCallback.
            m_mainDock.syvelinIGui3dListController.SelectItemByIndex(y);
            syvelinIGui3dItem oSelected = m_mainDock.syvelinIGui3dListController.selectedItem;
            if(m_currentTab!=null)
            {
                m_currentTab.syvelinIGui3dItem.isActive = false;
            }

            // When the selected dock item has no tab list, nothing below runs. The navigator still
            // records the clamped values.
            if(oSelected!=null && m_mapTabs.ContainsKey(oSelected.gameObject))
            {
                m_currentTab = m_mapTabs[oSelected.gameObject];
                m_currentTab.syvelinIGui3dItem.isActive = true;
                scene_align_tab_to_screen(m_currentTab);

                if(x < 0)
                    x = 0;
                
                // The tab count comes from the chosen tab list's children, so x is clamped per
                // dock item: x 5 on an item with three tabs becomes 2.
                if(x >= m_currentTab.syvelinIGui3dTabListController.tabsList.children.Count)
                    x = m_currentTab.syvelinIGui3dTabListController.tabsList.children.Count - 1;
                
                m_currentTab.syvelinIGui3dTabListController.tabsList.SelectItemByIndex(x);
                m_currentTab.syvelinIGui3dTabListController.tabsList.ForceUpdate();
            }
            scene_update_camera_background();
            
            // update
            m_navigatorPosition.x = x;
            m_navigatorPosition.y = y;

            m_update_navigator_from_user = true;            
        }
    }
    
    /// <summary>
    /// Places the selected tab content. x is 0 when the dock is flipped; otherwise it is half the
    /// camera width minus the dock width minus half the content width, floored at 0. y is 0 and
    /// scale is 1. With a view 3.56 wide, a dock 0.3 wide and content 2 wide: 1.78 - 0.3 - 1 =
    /// 0.48.
    /// </summary>
    void scene_center_tab_content_onselect(syvelinIGui3dItem selected)
    {   
        // main dock offset
        Vector3 objPosition = selected.transform.localPosition;
        if(m_mainDockFlip)
        {
            objPosition.x = 0;
        }
        else
        {
            objPosition.x = syvelinGui3dSystem.mainCamera.syvelinCameraWorldViewDelta.x * 0.5f - m_mainDockSize.x - selected.size.x * 0.5f;
            if(objPosition.x < 0)
            {
                objPosition.x = 0;
            }
        }
        objPosition.y = 0;
        selected.transform.localPosition = objPosition;
        selected.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Positions and sizes the current tab list next to the dock; every caller passes m_currentTab,
    /// which is what the body uses. x is the camera's minimum x when the dock is flipped, otherwise
    /// the dock's right edge. The size is the camera view minus the dock width, at full camera
    /// height. Needs m_mainDock, so it only works after scene_begin.
    /// </summary>
    void scene_align_tab_to_screen(syvelinGui3dTabList oTab)
    {
        float yTabsSize = m_tabsSize.y;
        Vector3 vCameraDelta = syvelinGui3dSystem.mainCamera.syvelinCameraWorldViewDelta;
        Vector3 vCameraMin   = syvelinGui3dSystem.mainCamera.syvelinCameraWorldViewMin;
        
        Vector3 p = m_currentTab.transform.position;
        
        if(m_mainDockFlip)
        {
            p.x = vCameraMin.x;
            p.y = m_mainDock.transform.position.y;
        }
        else
        {
            p.x = m_mainDock.transform.position.x + m_mainDock.syvelinIGui3dItem.size.x;
            p.y = m_mainDock.transform.position.y;
        }
        
        if(m_tabFlip)
        {
            p.y = vCameraMin.y + yTabsSize;
            // With m_tabFlip the list is raised to camera minimum y plus the bar height, and the
            // tab driver goes to local y 1 + (1 - height): 1.8 for a bar height of 0.2. Otherwise
            // the driver sits one bar height below the origin, at -0.2.
            m_currentTab.syvelinIGui3dTabListController.driverLocalPosition = new Vector3(0f,1f + (1f - yTabsSize),0f);
        }
        else
        {
            m_currentTab.syvelinIGui3dTabListController.driverLocalPosition = new Vector3(0f, -yTabsSize, 0f);
        }
        
        m_currentTab.transform.position = p;

        m_currentTab.syvelinIGui3dTabListController.size = new Vector3(vCameraDelta.x - m_mainDock.syvelinIGui3dItem.size.x, vCameraDelta.y,0f);
        // Both the tab list and its tab bar are updated, so the new size and driver position apply
        // before anything is centred on them.
        m_currentTab.syvelinIGui3dTabListController.ForceUpdate();
        m_currentTab.syvelinIGui3dTabListController.tabsList.ForceUpdate();
    }
    
    /// <summary>
    /// Fits the image into its background with LetterBox, then centres it along the axis that has
    /// room to spare. If the returned width differs from the background's, x is offset by half the
    /// spare width; otherwise y is offset down by half the spare height. If LetterBox returned 2 x
    /// 2 for a 4 x 2 background, the image moves to x 1.
    /// </summary>
    void scene_update_tab_image_transform(syvelinIGui3dItem oBackground, syvelinIGui3dItem oImage)
    {
        Texture2D oTexture = oImage.mesh.texture;
        Vector3 newPosition = oImage.gameObject.transform.localPosition;
        Vector3 newSize = syvelinMathUtility.LetterBox(oBackground.size, new Vector3(oTexture.width, oTexture.height,0f));
        if(newSize.x != oBackground.size.x)
        {                        
            newPosition.x = (oBackground.size.x - newSize.x) * 0.5f;                    
        }
        else
        {
            newPosition.y = (oBackground.size.y - newSize.y) * -0.5f;                    
        }
        oImage.size = newSize;
        oImage.gameObject.transform.localPosition = newPosition;
    }
    
    /// <summary>
    /// Maps an item's world bounds into the camera's viewport. The offset is the viewport point of
    /// the bounds minimum, and the size is the difference to the viewport point of the bounds
    /// maximum; both out values start at zero.
    /// </summary>
    void transform_uvw(syvelinIGui3dItem oItem, Camera oCamera, out Vector2 textureOffset, out Vector2 textureSize)
    {
        textureOffset = Vector2.zero;
        textureSize = Vector2.zero;
        
        Bounds b            = oItem.bounds;
        Vector3 bBoundsMin  = oCamera.WorldToViewportPoint(b.min);
        Vector3 bBoundsMax  = oCamera.WorldToViewportPoint(b.max);
        textureOffset       = bBoundsMin;
        textureSize         = bBoundsMax - bBoundsMin;
    }
    
    /// <summary>
    /// Without an explicit item it uses the current tab's selected content, and returns if there is
    /// none. Opaque content gives the camera background its own colour and no texture. Transparent
    /// content shows the camera colour with m_textureBackground. The dock, and the tab bar when a
    /// tab list is current, are passed to SetBlurredBackground each time.
    /// </summary>
    void scene_update_camera_background(syvelinIGui3dItem selected = null)
    {
        syvelinIGui3dMesh oMeshBackground = syvelinGui3dSystem.mainCamera.syvelinGui3dBackground.syvelinController.item.mesh;
        
        if(selected == null && m_currentTab != null)
        {
            selected = m_currentTab.syvelinIGui3dTabListController.Get3dItemTab(m_currentTab.syvelinIGui3dTabListController.tabsList.selectedItem);
        }
        if(selected == null) return;

        // Uses m_mainDock, so this needs a built scene; it is reached only through handlers
        // registered during the build.
        syvelinGui3dSystem.SetBlurredBackground(m_mainDock.syvelinIGui3dListController.item);
        syvelinIGui3dItem oTabs = null;
        if(m_currentTab != null)
        {        
            oTabs = m_currentTab.syvelinIGui3dTabListController.tabsList.item;
            syvelinGui3dSystem.SetBlurredBackground(oTabs);
        }
        if(!selected.mesh.isTrasparent)
        {            
        	oMeshBackground.color		= selected.mesh.color;
            oMeshBackground.texture     = null;
        }
        else
        {
            oMeshBackground.color       = syvelinGui3dSystem.cameraColor;
	        oMeshBackground.texture     = m_textureBackground;
        }
    }
    
    /// <summary>
    /// Reads the dock and tab selections back into m_navigatorPosition and reports only when either
    /// index changed. x is -1 when there is no current tab. bUser is passed to the callback
    /// unchanged, which is how scene_set_navigator's selections are marked as not coming from the
    /// user.
    /// </summary>
    void scene_update_navigator(bool bUser = true)
    {
        int   x = -1;
        int   y = m_mainDock.syvelinIGui3dListController.selectedIndex;
        if(m_currentTab != null)
        {
            x = m_currentTab.syvelinIGui3dTabListController.tabsList.selectedIndex;
        }
        
        bool  bChanged = false;
        
        if(m_navigatorPosition.x != x)
        {
            m_navigatorPosition.x = x;
            bChanged = true;
        }
        
        if(m_navigatorPosition.y != y)
        {
            m_navigatorPosition.y = y;
            bChanged = true;
        }
        
        if(m_onNavigatorChangeCallback != null && bChanged)
        {
            m_onNavigatorChangeCallback(this,bUser,x,y);
        }
    }
    
    /// <summary>
    /// Animates a tab switch by comparing the previous index (lastIndex) with the new one. Moving
    /// to a lower index, the old content slides out towards the camera's maximum x and the new
    /// content enters from past the minimum x. Moving higher, both go the other way. Equal indices
    /// mean the first selection.
    /// </summary>
    void scene_tab_item_change(syvelinIGui3dTabListController oTabListController, syvelinIGui3dItem selected, syvelinIGui3dItem lost)
    {
        int n          = oTabListController.tabsList.lastIndex;
        int nSelected  = oTabListController.tabsList.selectedIndex;
        
        if(n > nSelected)
        {   
            // >
            if(lost != null)
            {
                // The outgoing item stays active and at unit scale while it slides, and is
                // deactivated only when its animation ends.
                lost.isActive = true;
                lost.transform.localScale = Vector3.one;
                syvelinIAnimatorPosition oAnimPos = lost.animator.syvelinIAnimatorPosition;
                Vector3 start = lost.transform.position;
                Vector3 end   = syvelinGui3dSystem.mainCamera.syvelinCameraWorldViewMax;
                // Only x changes during the slide; y and z are copied from the start.
                end.y = start.y;
                end.z = start.z;
                
                oAnimPos.start = start;
                oAnimPos.end   = end;
                // Added with +=, so a deactivate handler accumulates on this animator each time
                // the item leaves.
                oAnimPos.onEndCallback += delegate(syvelinIAnimatorBase sender) 
                {
                    lost.isActive = false;
                };
                oAnimPos.Start();
            }         
            if(selected != null)
            {
                // Centring first sets the position that the slide ends on.
                scene_center_tab_content_onselect(selected);
                syvelinIAnimatorPosition oAnimPos = selected.animator.syvelinIAnimatorPosition;
                Vector3 start = syvelinGui3dSystem.mainCamera.syvelinCameraWorldViewMin;
                Vector3 end   = selected.transform.position;
                // Starting one content width past the camera minimum puts the whole item outside
                // the view before it slides in.
                start.x -= selected.size.x;
                start.y = end.y;
                start.z = end.z;
                
                oAnimPos.start = start;
                oAnimPos.end   = end;
                // Assigning null drops any deactivate handler left by an earlier exit of the same
                // item, so content that arrives is not hidden when its animation ends.
                oAnimPos.onEndCallback = null;
                oAnimPos.Start();
            }   
        }
        else if(n < nSelected)
        {
            // <
            if(lost != null)
            {
                lost.isActive = true;
                lost.transform.localScale = Vector3.one;
                syvelinIAnimatorPosition oAnimPos = lost.animator.syvelinIAnimatorPosition;
                Vector3 start = lost.transform.position;
                Vector3 end   = syvelinGui3dSystem.mainCamera.syvelinCameraWorldViewMin;
                end.x -= lost.size.x;
                end.y = start.y;
                end.z = start.z;
                
                oAnimPos.start = start;
                oAnimPos.end   = end;
                oAnimPos.onEndCallback += delegate(syvelinIAnimatorBase sender) 
                {
                    lost.isActive = false;
                };
                oAnimPos.Start();
            }
            if(selected != null)
            {
                scene_center_tab_content_onselect(selected);
                syvelinIAnimatorPosition oAnimPos = selected.animator.syvelinIAnimatorPosition;
                Vector3 start = syvelinGui3dSystem.mainCamera.syvelinCameraWorldViewMax;
                Vector3 end   = selected.transform.position;
                start.y = end.y;
                start.z = end.z;
                
                oAnimPos.start = start;
                oAnimPos.end   = end;
                oAnimPos.onEndCallback = null;
                oAnimPos.Start();
            }  
        }
        else
        {
            // =, init state
            if(selected != null)
            {
                scene_center_tab_content_onselect(selected);
                syvelinIAnimatorPosition oAnimPos = selected.animator.syvelinIAnimatorPosition;
                // On the first selection, content at an index above 0 enters from the maximum
                // side; the first tab enters from past the minimum side.
                if(n > 0)
                {
                    Vector3 start = syvelinGui3dSystem.mainCamera.syvelinCameraWorldViewMax;
                    Vector3 end   = selected.transform.position;
                    start.y = end.y;
                    start.z = end.z;
                    
                    oAnimPos.start = start;
                    oAnimPos.end   = end;
                }
                else
                {
                    Vector3 start = syvelinGui3dSystem.mainCamera.syvelinCameraWorldViewMin;
                    Vector3 end   = selected.transform.position;
                    start.x -= selected.size.x;
                    start.y = end.y;
                    start.z = end.z;
                    
                    oAnimPos.start = start;
                    oAnimPos.end   = end;
                }
                oAnimPos.onEndCallback = null;
                oAnimPos.Start();
            }          
        }
    }
    // Main functions
    // ------------------------------------------------------------------------
    void scene_begin(Vector2 v2PixelCanvas, float mainDockWidth, float tabsHeight, Texture2D background = null)
    {   
        m_navigatorPosition = new Vector3(-1f,-1f,-1f);
        m_mainDockSize.x    = mainDockWidth;
        m_tabsSize.y        = tabsHeight;
        m_canvasPixelSize   = v2PixelCanvas;
        // A zero canvas height in the user data makes this division produce an infinite or NaN
        // aspect.
        m_canvasAspect      = m_canvasPixelSize.x / m_canvasPixelSize.y;
        
        Vector2 v2TabContentSize    = new Vector2(m_canvasAspect * 2 - m_mainDockSize.x , 2 - m_tabsSize.y);
        float   v2TabContentAspect  = v2TabContentSize.x / v2TabContentSize.y;
        
        m_canvasTabContent          = new Vector2(m_canvasAspect * 2, 2);
       
        // The branch keeps the full canvas aspect and shrinks it by whichever bar takes the larger
        // share. The tab bar's share of the height is used when the free area is relatively wide,
        // meaning dock / (2 x aspect) <= tabs / 2; otherwise the dock's share of the width is
        // used.
        if(v2TabContentAspect >= m_canvasAspect)
        {
            m_canvasTabContent *= (1f - (m_tabsSize.y / m_canvasTabContent.y));
        }
        else
        {
            m_canvasTabContent *= (1f - (m_mainDockSize.x / m_canvasTabContent.x));
        }

        m_textureBackground = background;
        // Shown on the camera background until a tab's opaque content replaces it in
        // scene_update_camera_background.
        syvelinGui3dSystem.mainCamera.syvelinGui3dBackground.syvelinController.item.mesh.texture = m_textureBackground;

        m_mainDock                                  = syvelinGui3dSystem.Create3dList(false);
        m_mainDock.syvelinIGui3dItem.layer              = syvelinGui3dSystem.layerNoBlurID;
        m_mainDock.name                             = "maindock";
        m_mainDock.syvelinIGui3dItem.mesh.color         = m_mainDockColor;
        syvelinIGui3dListController ctrl                = m_mainDock.syvelinIGui3dListController;
        ctrl.size                                   = m_mainDockSize;
        // The alignment mode depends on m_mainDockFlip, so scene_begin must run after co_build has
        // read the flips from the user data.
        ctrl.AttachAlignCamera(syvelinGui3dSystem.mainCamera.syvelinCamera, m_mainDockFlip 
            ? syvelinAlignUtility.EMode.CenterdRight 
            : syvelinAlignUtility.EMode.CenteredLeft, true);
        ctrl.scrollVertical                         = true;
        m_mainDock.transform.parent                 = m_parent;
        // The dock sits 1 unit along z. Tab lists are later placed 200 units further along from
        // their dock item, with their tab bar at the dock's z plus 0.5.
        m_mainDock.transform.Translate(0f,0f,1f);
        
        // Keeps button highlighting in step with the dock selection. The list cursor is hidden
        // when the newly selected button has a selected texture, and shown when it has none.
        m_mainDock.syvelinIGui3dListController.onSelectionChangeCallback += new syvelinGui3dListOnSelectionChangeCallback(delegate(syvelinIGui3dListController sender, syvelinIGui3dItem selected, syvelinIGui3dItem lost) 
        {
            syvelinIGui3dButtonController ctrlButton = null;
            if(selected != null)
            {
                ctrlButton = selected.controller.syvelinIGui3dButtonController;
                if(ctrlButton != null)
                {
                    ctrlButton.selected = true;
                    ctrlButton.Update();
                    if(ctrlButton.textureSelected != null)
                        sender.cursorEnabled = false;
                    else
                        sender.cursorEnabled = true;
                }
            }
            if(lost != null)
            {
                ctrlButton = lost.controller.syvelinIGui3dButtonController;
                if(ctrlButton != null) 
                {
                    ctrlButton.selected = false;
                    ctrlButton.Update();
                }
            }                    
        });
        
        if(m_onStartBuildCallback != null)
        {
            m_onStartBuildCallback(this);
        }
    }
    
    /// <summary>
    /// Unsubscribes the screen handler and forgets the dock, the current tab and both maps, so
    /// later lookups by dock object or background item find nothing. Removing a handler that was
    /// never added is harmless.
    /// </summary>
    void scene_destroy()
    {
        syvelin.Unity.syvelinSystem.onScreenChangedCallback -= new syvelin.Unity.syvelinSystem.PtrOnScreenChanged(on_screen_change);
        m_mainDock = null;
        m_currentTab = null;
        m_mapTabs.Clear();
        m_mapBackgroundImage.Clear();
    }

    /// <summary>
    /// Finishes a build. It starts the beacon receiver if a component created one, subscribes to
    /// screen changes, lays out the dock, raises onEndBuildCallback, and then selects the first tab
    /// of the first dock item.
    /// </summary>
    void scene_end()
    {
        if(m_oIBeaconReceiver != null)
        {
            m_oIBeaconReceiver.Start();
        }
        syvelin.Unity.syvelinSystem.onScreenChangedCallback += new syvelin.Unity.syvelinSystem.PtrOnScreenChanged(on_screen_change);
        m_mainDock.syvelinIGui3dListController.ForceUpdate();
        
        if(m_onEndBuildCallback != null)
        {
            m_onEndBuildCallback(this);
        }
        
        // scene_begin left the position at (-1,-1), so this move to (0,0) passes the equality
        // check unless a cell had already been selected.
        scene_set_navigator(0,0);
    }
    
    /// <summary>
    /// Creates a dock button labelled with its name below the icon. size is a multiple of the dock
    /// width: a scale factor of 0.5 on a 0.12 dock gives a 0.06 x 0.06 icon. The list slot is made
    /// taller by the label height, and the label is cut one character at a time until it fits the
    /// dock width. Returns null if anything throws.
    /// </summary>
    syvelinIGui3dItem scene_add_item_to_dock(String name, Vector3 size, Color color, Texture2D oTexture, Texture2D oTextureSelected = null)
    {
        syvelinIGui3dItem oItem = null;
        try
		{
            syvelinGui3dButton oButtonItem       = syvelinGui3dSystem.Create3dButton();
            syvelinIGui3dButtonController oCtrl  = oButtonItem.syvelinController;
            oCtrl.texture                    = oTexture;
            oCtrl.textureSelected            = oTextureSelected;
            size                            *= m_mainDock.syvelinIGui3dListController.size.x;
            size.z                           = 0f;
            
            oButtonItem.name                            = name;
            oButtonItem.syvelinController.text.text         = name;
            oButtonItem.syvelinController.text.anchor       = TextAnchor.LowerCenter;
            oButtonItem.syvelinController.text.editable     = false;
            oButtonItem.syvelinController.text.fontSize     = syvelinGui3dSystem.fontSize * m_mainDockFontScale;
            oButtonItem.syvelinController.text.Update();
            // The label is moved down by its own measured height, so the text must be set and
            // updated before this offset is computed.
            oButtonItem.syvelinController.text.offset       = new Vector3(0f,-oButtonItem.syvelinController.text.textBounds.size.y,0f);
            oButtonItem.syvelinController.text.color        = new Color(color.r,color.g,color.b,m_unselectedAlpha);                        
            
            oButtonItem.syvelinController.item.size         = size;
            oButtonItem.syvelinController.item.mesh.color   = oButtonItem.syvelinController.text.color;
            oButtonItem.syvelinController.item.mesh.texture = oTexture;
            // offset.y is negative, so this adds the label height to the slot size given to the
            // list.
            size.y -= oButtonItem.syvelinController.text.offset.y;
            
            // Each pass re-measures the text after Update, so the loop stops at the first length
            // that fits the dock width.
            while(oButtonItem.syvelinController.text.textBounds.size.x > m_mainDockSize.x)
            {
                String strName = oButtonItem.syvelinController.text.text;
                oButtonItem.syvelinController.text.text = strName.Remove(strName.Length-1);
                oButtonItem.syvelinController.text.Update();
            }
            
            // The item goes in at the list's current driverSize.y; ForceUpdate then lays the dock
            // out with it.
            m_mainDock.syvelinIGui3dListController.AddGui3dItem(oButtonItem.syvelinController.item,new Vector3(0f,m_mainDock.syvelinIGui3dListController.driverSize.y,0f), size);
            
            oButtonItem.gameObject.isStatic = true;
            
            m_mainDock.syvelinIGui3dListController.ForceUpdate();

            oItem = oButtonItem.syvelinController.item;
		}
		catch(System.Exception e)
		{
			syvelin.Console.WriteLine(e);
		}
		
		return oItem;
    }
    
    /// <summary>
    /// Creates the hidden tab list for a dock item and links the item's click to
    /// scene_maindock_item_onClickedCallback through m_mapTabs. It registers two tab-change
    /// handlers, the slide animation first and then the camera background and navigator update.
    /// Returns null if creation throws.
    /// </summary>
    syvelinIGui3dTabListController scene_add_tablist_to_item_maindock(syvelinIGui3dItem oMainDockItem)
    {
		syvelinIGui3dTabListController oTabListCtrl = null;
        try
		{
            float zoffset           = 200f;
            
            syvelinGui3dTabList oTabList       = syvelinGui3dSystem.Create3dTabList(false);
            oTabList.syvelinIGui3dItem.layer   = syvelinGui3dSystem.layerNoBlurID;
            oTabList.name                  = "tabs_" + oMainDockItem.gameObject.name;
            oTabList.syvelinIGui3dItem.mesh.color = m_mainDockColor;
            
            oTabListCtrl            = oTabList.syvelinIGui3dTabListController;
            oTabListCtrl.tabsSize   = m_tabsSize;
            
            oTabList.transform.parent                   = m_parent;
            oTabList.transform.position                 = oMainDockItem.transform.position;
            oTabList.transform.Translate(0f,0f,zoffset);

            // Placeholder size; scene_align_tab_to_screen sets the real size when the list becomes
            // current.
            oTabListCtrl.size                   = new Vector3(1f,2f,0f);            
            oTabListCtrl.tabContentCanvas       = m_canvasTabContent;           
            oTabList.syvelinIGui3dItem.mesh.isTrasparent    
                                                = true;            
            oTabListCtrl.tabsList.item.mesh.color
                                                = m_mainDockColor;
            oTabListCtrl.tabsList.scrollHorizontal
                                                = true;

            Vector3 position                = oTabListCtrl.tabsList.item.transform.position;
            // Puts the tab bar just past the dock in z, independent of the 200-unit offset given
            // to the list itself.
            position.z                      = m_mainDock.transform.position.z + 0.5f;
            oTabListCtrl.tabsList.item.transform.position
                                            = position;
            
            oTabListCtrl.onTabChangeCallback
                                            += new syvelinGui3dTabListOnTabChangeCallback(scene_tab_item_change);
            oTabListCtrl.ForceUpdate();
            
            
            // Starts inactive; only the current tab list is active, and clicks or
            // scene_set_navigator switch it on.
            oTabList.syvelinIGui3dItem.isActive  = false;
            
            syvelinSelectionCallbacks oSelectionCallbacks   = oMainDockItem.selectionCallbacks;
            oSelectionCallbacks.onClickedCallback       += new syvelinSelectionCallbacks.syvelinOnClickedCallback(scene_maindock_item_onClickedCallback);
            
            // Keyed by the dock item's GameObject, because click data and scene_set_navigator both
            // identify the dock item by that object.
            m_mapTabs.Add(oMainDockItem.gameObject, oTabList);

            // On change tab call scene_update_camera_background           
            oTabListCtrl.onTabChangeCallback += new syvelinGui3dTabListOnTabChangeCallback(delegate(syvelinIGui3dTabListController sender, syvelinIGui3dItem selected, syvelinIGui3dItem lost) 
			{
                scene_update_camera_background(selected);
                scene_update_navigator(m_update_navigator_from_user);
            });     
            
			// Same highlight and cursor handling as the dock, applied to the tab buttons.
			oTabListCtrl.tabsList.onSelectionChangeCallback += new syvelinGui3dListOnSelectionChangeCallback(delegate(syvelinIGui3dListController sender, syvelinIGui3dItem selected, syvelinIGui3dItem lost) 
			{
                syvelinIGui3dButtonController ctrlButton = null;
                if(selected != null)
                {
                    ctrlButton = selected.controller.syvelinIGui3dButtonController;
                    if(ctrlButton != null)
                    {
                        ctrlButton.selected = true;
                        ctrlButton.Update();
                        if(ctrlButton.textureSelected != null)
                            sender.cursorEnabled = false;
                        else
                            sender.cursorEnabled = true;
                    }
                }
                if(lost != null)
                {
                    ctrlButton = lost.controller.syvelinIGui3dButtonController;
                    if(ctrlButton != null) 
                    {
                        ctrlButton.selected = false;
                        ctrlButton.Update();
                    }
                }
			});
		}
		catch(System.Exception e)
		{
			syvelin.Console.WriteLine(e);
		}
        
        return oTabListCtrl;
    }    
    
    /// <summary>
    /// Adds a labelled tab button. The slot is as wide as the label when the label is wider than
    /// the bar height, otherwise a square of bar height, plus m_tab_space_length either way. With a
    /// bar height of 0.167, a 0.3 label gives 0.35 and a 0.1 label gives 0.217. The last argument
    /// is 1 minus label height over bar height, e.g. 1 - 0.04/0.167 = 0.76.
    /// </summary>
    syvelinIGui3dItem scene_add_tab_to_tabList(syvelinIGui3dTabListController oTabList, String name, Vector3 size, Color color, Texture2D oTexture, Texture2D oTextureSelected = null)
    {
        syvelinIGui3dItem oItem = null;
        try
		{
            syvelinGui3dButton oButtonItem      = syvelinGui3dSystem.Create3dButton();
            syvelinIGui3dButtonController ctrl  = oButtonItem.syvelinController;

            ctrl.texture                    = oTexture;
            ctrl.textureSelected            = oTextureSelected;            
            
            oButtonItem.name                                = name;
            oButtonItem.syvelinController.text.text             = name;
            oButtonItem.syvelinController.text.fontSize         = syvelinGui3dSystem.fontSize * m_tabFontScale;
            oButtonItem.syvelinController.text.anchor           = TextAnchor.LowerCenter;
            oButtonItem.syvelinController.text.Update();
            
            // Measured right after Update, so the bounds reflect the text and font size just set.
            Bounds b = oButtonItem.syvelinController.text.textBounds;
            Vector3 bsize = b.size;
            
            oButtonItem.syvelinController.text.editable         = false; 
            oButtonItem.syvelinController.text.offset           = new Vector3(0f,-bsize.y,0f);
            oButtonItem.syvelinController.text.color            = color;                        
            
            oButtonItem.syvelinController.item.mesh.color   = color;
            oButtonItem.syvelinController.item.mesh.texture = oTexture;

            float sizeX = oButtonItem.syvelinController.text.textBounds.size.x;
            
            if(sizeX > oTabList.tabsSize.y)
            {
                oTabList.AddGui3dItem(oButtonItem.syvelinController.item,
                    new Vector3(sizeX + m_tab_space_length,0f,0f), 1f - (bsize.y / oTabList.tabsSize.y));
            }
            else
            {
                oTabList.AddGui3dItem(oButtonItem.syvelinController.item, 
                    new Vector3(oTabList.tabsSize.y + m_tab_space_length,0f,0f), 1f - (bsize.y / oTabList.tabsSize.y));
            }
            
            oItem = oButtonItem.syvelinController.item;
		}
		catch(System.Exception e)
		{
			syvelin.Console.WriteLine(e);
		}        
        
        return oItem;
    }
    
    /// <summary>
    /// Creates a tab's content background, optionally with a letterboxed image child, and attaches
    /// an image manipulator so the content can be dragged, scaled and rotated. Returns the
    /// background item, not the image; m_mapBackgroundImage links the two for resizing.
    /// </summary>
    syvelinIGui3dItem scene_add_background_to_tab(syvelinIGui3dTabListController oTabList, syvelinIGui3dItem oTab, String name, Color color, bool bTrasparent, bool bVisible, Texture2D oTexture)
    {
        syvelinIGui3dItem oItem = null;
        try
		{
            syvelinGui3dBackground oBackgroundItem  = syvelinGui3dSystem.Create3dBackground();
            
            oBackgroundItem.name                        = name;
            
            oItem                                       = oBackgroundItem.syvelinController.item;
            oItem.mesh.color                            = color;
            oItem.mesh.isTrasparent                     = bTrasparent;
            // Resizing the background re-letterboxes its image through
            // scene_tab_content_onChangeSize.
            oItem.onSizeChangedCallback += new syvelinOnSizeChangedCallback(scene_tab_content_onChangeSize);
            
            if(oTexture != null)
            {
                syvelinGui3dBackground oBackgroundImage         = syvelinGui3dSystem.Create3dBackground();
                oBackgroundImage.name                       = name + "_image";
                
                oItem                                       = oBackgroundImage.syvelinController.item;
                oItem.isInteractive                         = false;
                oItem.mesh.color                            = Color.white;
                oItem.mesh.texture                          = oTexture;
                // bVisible false keeps the image in place but marks its mesh transparent.
                oItem.mesh.isTrasparent                     = !bVisible;

                oBackgroundImage.transform.parent           = oBackgroundItem.transform;
                // Local z -0.1 places the image between the background and the components, which
                // are placed from z -1 onwards.
                oBackgroundImage.transform.localPosition    = new Vector3(0f, 0f, -0.1f);
                
                m_mapBackgroundImage.Add(oBackgroundItem.syvelinController.item, oBackgroundImage.syvelinController.item);
            }
            syvelinImageManipulatorCallbacks oManipulator = new syvelinImageManipulatorCallbacks();
            // oItem is set back to the background here and not reassigned afterwards, so every
            // closure below, which captures the variable, acts on the background.
            oItem                                       = oBackgroundItem.syvelinController.item;
            oItem.selectable.onSelectionCallBack += new syvelinSelectable.syvelinOnSelection(delegate (syvelinSelectionManager.SelectionData oData)
			{
                oManipulator.Parse(oData);
            });
            
            // Clicking the tab button resets this manipulator, so each visit to the tab starts a
            // new manipulation.
            oTab.selectionCallbacks.onClickedCallback += new syvelinSelectionCallbacks.syvelinOnClickedCallback(delegate(syvelinSelectionManager.SelectionData oData) 
            {
                oManipulator.Reset();
            });
            
            oItem.selectable.onChildrenNotify += new syvelinSelectable.syvelinOnChildrenNotify(delegate(syvelinSelectionManager.SelectionData oData) 
            {
                oManipulator.Parse(oData);
            });
            
            // The manipulator works on the background GameObject, and its children report through
            // onChildrenNotify above.
            oManipulator.Init(oItem.gameObject);

            // Any running slide animation is stopped first, so it cannot overwrite the dragged
            // position; the item's own z is kept.
            oManipulator.onMoveCallback += new syvelinImageManipulatorCallbacks.syvelinImageManipulatorOnMoveCallback(delegate(syvelinImageManipulatorCallbacks sender, Vector3 position) 
            {                
                oItem.animator.syvelinIAnimatorPosition.Stop();
                position.z = oItem.transform.position.z;
                oItem.transform.position = position;
            });
            
            oManipulator.onTransformCallback += new syvelinImageManipulatorCallbacks.syvelinImageManipulatorOnTransformCallback(delegate(syvelinImageManipulatorCallbacks sender, Vector3 localScale, Quaternion rot, Vector3 position) 
            {
                oItem.animator.syvelinIAnimatorPosition.Stop();
                localScale.z = oItem.transform.localScale.z;
                position.z = oItem.transform.position.z;
                oItem.transform.localScale = localScale;
                oItem.transform.rotation = rot;
                oItem.transform.position = position;
            });
            
            // Applies the final transform when manipulation ends, again keeping the item's own
            // scale z and position z.
            oManipulator.onStopCallback += new syvelinImageManipulatorCallbacks.syvelinImageManipulatorOnStopCallback(delegate(syvelinImageManipulatorCallbacks sender, Vector3 localScale, Quaternion rot, Vector3 position) 
            {
                localScale.z = oItem.transform.localScale.z;
                position.z = oItem.transform.position.z;
                oItem.transform.localScale = localScale;
                oItem.transform.rotation = rot;
                oItem.transform.position = position;
            });
            
            oTabList.AddGui3dItemToTab(oItem, oTab);
		}
		catch(System.Exception e)
		{
			syvelin.Console.WriteLine(e);
		}        
        return oItem;
    }
    
    /// <summary>
    /// Parents a component to a tab background and converts design pixels into world units. With a
    /// 1920 x 1080 canvas and a 3.259 x 1.833 content area, pixel position (960, 540) becomes
    /// (1.63, -0.917): y is negated because pixels grow downward. A 192 x 108 size with all scale
    /// factors 1 becomes 0.326 x 0.183.
    /// </summary>
    void scene_add_component_to_tab_background(syvelinIGui3dItem oTabBackground, syvelinGui3dButton oItem, Vector2 pixelPosition, Vector2 pixelSize, float scaleFactor, float scaleFactorWidth, float scaleFactorHeight, float depth = -0.2f)  
    {
        try
		{
            oItem.gameObject.transform.parent           = oTabBackground.gameObject.transform;
            oItem.syvelinController.item.size               = new Vector3(m_canvasTabContent.x * (pixelSize.x / m_canvasPixelSize.x) * scaleFactor * scaleFactorWidth,
                                                                        m_canvasTabContent.y * (pixelSize.y / m_canvasPixelSize.y) * scaleFactor * scaleFactorHeight,
                                                                        0f);
            oItem.gameObject.transform.localPosition    = new Vector3(m_canvasTabContent.x * (pixelPosition.x / m_canvasPixelSize.x) , m_canvasTabContent.y * -(pixelPosition.y / m_canvasPixelSize.y), depth);
            // Set on every placed component; the selection system reads it when a press turns into
            // a drag.
            oItem.syvelinController.item.selectionCallbacks.lostClickIfDragged = true;
		}
		catch(System.Exception e)
		{
			syvelin.Console.WriteLine(e);		
		}
    }
    
    void scene_set_mesh_from_icon(Dictionary<String,String> resourceDictionary, syvelin.JSONNode iconNode, syvelinIGui3dButtonController oBtnController)
    {
        bool isColored = false;
        // Overload for callers that do not keep states per icon and so ignore the colour flag.
        scene_set_mesh_from_icon(resourceDictionary, iconNode, oBtnController, out isColored);
    }
    
    /// <summary>
    /// Applies one icon entry to a button by picking a pixel region of a cached texture and setting
    /// the colour of mesh and label; the colour is white unless enableColors is set. Errors are
    /// logged and leave the mesh unchanged. These include an srcId missing from resourceDictionary,
    /// where the indexer throws, and an empty path, which leaves the texture null. o_isColored may
    /// already be set when that happens.
    /// </summary>
    void scene_set_mesh_from_icon(Dictionary<String,String> resourceDictionary, syvelin.JSONNode iconNode, syvelinIGui3dButtonController oBtnController, out bool o_isColored)
    {   
        o_isColored = false;
        try
		{
            String  strSource       = (String)iconNode["srcId"];
            Vector2 v2Position      = new Vector2(iconNode["position"]["x"].AsInt,iconNode["position"]["y"].AsInt);
            Vector2 v2Size          = new Vector2(iconNode["size"]["w"].AsInt,iconNode["size"]["h"].AsInt);
            o_isColored    = iconNode["enableColors"].AsBool;
            Color   rgbColor        = new Color32((byte)iconNode["color"]["R"].AsInt, 
                                                    (byte)iconNode["color"]["G"].AsInt, 
                                                    (byte)iconNode["color"]["B"].AsInt, 
                                                    255);
            if(!o_isColored) rgbColor = Color.white;
            Texture2D oTexture      = null;
            
            // Icon entries name a sheet by id; resourceDictionary, filled in co_build, turns the
            // id into a storage path.
            String  strResourceTextureName = resourceDictionary[strSource];
            if(!String.IsNullOrEmpty(strResourceTextureName))
            {
                // Same cache as every other image in the build, so a sheet used by many icons is
                // loaded once.
                if(!m_mapTextures.ContainsKey(strResourceTextureName))
                {
                    byte[] data = syvelin.Storage.Data.Eden.LoadImage(m_dbPath,strResourceTextureName,true);
                    if(data == null)
                    {
                        throw new syvelin.syvelinException(syvelin.EError.Failed,"Image resource " + strResourceTextureName + " Not Found.");
                    }
                    oTexture = syvelinResourcesBuilder.BuildTexture2D(data);
                    m_mapTextures.Add(strResourceTextureName,oTexture);
                }
                else
                {
                    oTexture = m_mapTextures[strResourceTextureName];
                }
            }
           
            Vector2[] uv            = syvelinResourcesBuilder.BuildQuadUVCoordinatesFromEveManagerData(oTexture.width, oTexture.height, v2Position, v2Size);
            // The region as a fraction of the texture: 128 x 64 pixels of a 512 x 256 texture give
            // 0.25 x 0.25. The offset is uv[1] of the quad coordinates built for that region.
            oBtnController.item.mesh.textureSize     
                                                    = new Vector2(v2Size.x / oTexture.width,
                                                                  v2Size.y / oTexture.height);
            oBtnController.item.mesh.textureOffset  = uv[1];
            oBtnController.item.mesh.color          = rgbColor;
            oBtnController.item.mesh.texture        = oTexture;
            oBtnController.text.color               = rgbColor;
		}
		catch(System.Exception e)
		{
			syvelin.Console.WriteLine(e);
		}
    }
    
    /// <summary>
    /// Gives the controller the client, if StartBuild has set one, and registers it under its uid.
    /// A uid seen before is only appended to its list; a new uid also enters m_edenSids, so
    /// RefreshValues queries it once.
    /// </summary>
    void scene_add_eden_controller_to_map(syvelinIEdenParameterController edenController)
    {
        if(m_client != null)
            edenController.edenDriver = m_client;

        List<syvelinIEdenParameterController> l = null;
        
        if(m_edenParameters.ContainsKey(edenController.uid))
        {
            l = m_edenParameters[edenController.uid];
            l.Add(edenController);
        }
        else
        {
            l = new List<syvelinIEdenParameterController>();
            l.Add(edenController);
            m_edenParameters.Add(edenController.uid, l);
            m_edenSids.Add(edenController.uid);
        }
    }
    
    /// <summary>
    /// Builds one button-based component. compNode is the component definition found by reference;
    /// compNodeOverride is its placement on a map, which supplies the icons and UI overrides. The
    /// type string selects the controller added; most types then set view mode, read-only and
    /// circle flags, bind a uid and save one graphic state per icon. If anything throws, the partly
    /// built button is still returned and placed.
    /// </summary>
    syvelinGui3dButton create_component(Dictionary<String,String> resourceDictionary, Dictionary<String,syvelin.JSONNode> mapComponents, syvelin.JSONNode compNode, syvelin.JSONNode compNodeOverride, String name, Color color, float scaleFactor, float scaleFactorWidth, float scaleFactorHeight, syvelinEEdenConponentGuiViewMode viewMode)
    {
        syvelinGui3dButton oButtonItem = null;
	    try
		{
            bool bReadOnly      = false;
            bool bDisableCircle = false;
            
            // Without a placement entry, readOnly and circle stay at their false defaults.
            if(compNodeOverride != null)
            {
                bReadOnly = compNodeOverride["uiReadOnly"].AsBool;
                bDisableCircle = compNodeOverride["uiDisableCircle"].AsBool;
            }

		    // The Native skin always disables the circle, whatever uiDisableCircle says.
		    if(syvelinGui3dSystem.skin == syvelinGui3dSystem.ESkin.Native)
		    {
		        bDisableCircle = true;
		    }
            
            oButtonItem      = syvelinGui3dSystem.Create3dButton();
            oButtonItem.name = name;
            
		    
		    oButtonItem.syvelinController.item.mesh.color				            = color;
		    oButtonItem.syvelinController.text.anchor   = TextAnchor.LowerCenter;
            oButtonItem.syvelinController.text.fontSize = syvelinGui3dSystem.fontSize;
			oButtonItem.syvelinController.text.Update();
		    oButtonItem.syvelinController.text.editable = false;

		    syvelinIGui3dMeshText        oText             = oButtonItem.syvelinController.text;
		    float xo                = 0f;
		    Bounds  b               = oButtonItem.syvelinController.text.textBounds;
		    Vector3 fontTextSize    = b.size;
		    // The label is moved down by its own height, as for dock items; several types below
		    // reset this offset to zero.
		    oText.offset            = new Vector3(xo,-fontTextSize.y,0f);
		    
            uint u32Uid                                  = (uint)compNode["UId"].AsInt;
            syvelin.JSONArray     aIconsComp                 = compNodeOverride["icons"].AsArray;
            
            // read-only on the definition sets the item's readOnly, and uiReadOnly on the
            // placement sets the component GUI's readOnly, so both can apply at once.
            syvelin.JSONNode      jReadOnly                  = compNode["read-only"];
            if(jReadOnly != null)
            {
                oButtonItem.syvelinController.item.readOnly  = jReadOnly.AsBool;
            }
            
            // Each case adds a controller component to the button's GameObject, so the component
            // type is fixed when the scene is built.
            switch((String)compNode["type"])
            {
            case "switch":
                {
                    syvelinEdenSwitch           oEdenController         = oButtonItem.gameObject.AddComponent<syvelinEdenSwitch>();
                    syvelinIEdenParameterController
                                            oParameterController    = oEdenController.syvelinIEdenParameterController;
                    syvelinIEdenConponentGui    oCtrl                   = oEdenController.syvelinIEdenConponentGui;
		            
		            oCtrl.viewMode				        = viewMode;
			    	oCtrl.readOnly					    = bReadOnly;
	                oCtrl.enableCircle                  = !bDisableCircle;
                    oParameterController.uid            = u32Uid;
                    oParameterController.withoutCache   = compNode["cache"].AsBool;
                    oParameterController.tag            = (String)compNode["tag"];
                    
                    scene_add_eden_controller_to_map(oParameterController);
                    
                    bool bReversed       = compNode["reversed"].AsBool;
                    int  index           = 0;
            		// Each icon is applied to the mesh and then saved as graphic state 0, 1, ...
            		// with its isColored flag. The mesh is left showing the last icon applied.
            		foreach(syvelin.JSONNode icon in aIconsComp)
            		{
                        bool  isColored  = false;
            		    scene_set_mesh_from_icon(resourceDictionary, icon, oButtonItem.syvelinController,out isColored);
                        oButtonItem.syvelinController.item.mesh.SaveCurrentGraphicStateAs(index);
                        oButtonItem.syvelinController.item.mesh.GetGraphicState(index).isColored = isColored;
			    		index++;
			    	}            
			    	break;
			    }
            case "lock":
                {
                    syvelinEdenLock             oEdenController         = oButtonItem.gameObject.AddComponent<syvelinEdenLock>();
                    syvelinIEdenParameterController
                                            oParameterController    = oEdenController.syvelinIEdenParameterController;
                    syvelinIEdenConponentGui    oCtrl                   = oEdenController.syvelinIEdenConponentGui;
                    
                    // The lock keeps the definition's password on its controller.
                    oEdenController.syvelinPassword         = (String)compNode["password"];
		            oCtrl.viewMode				        = viewMode;
			    	oCtrl.readOnly					    = bReadOnly;
                    oCtrl.enableCircle                  = !bDisableCircle;
                    oParameterController.uid            = u32Uid;
                    oParameterController.withoutCache   = compNode["cache"].AsBool;
                    oParameterController.tag            = (String)compNode["tag"];
                    
                    scene_add_eden_controller_to_map(oParameterController);
                    
                    bool bReversed       = compNode["reversed"].AsBool;
                    int  index           = 0;
            		foreach(syvelin.JSONNode icon in aIconsComp)
            		{
                        bool  isColored  = false;
            		    scene_set_mesh_from_icon(resourceDictionary, icon, oButtonItem.syvelinController,out isColored);
                        oButtonItem.syvelinController.item.mesh.SaveCurrentGraphicStateAs(index);
                        oButtonItem.syvelinController.item.mesh.GetGraphicState(index).isColored = isColored;
			    		index++;
			    	}            
			    	break;
			    }
            case "pulse":
                {                    
                    syvelinEdenPulse            oEdenController         = oButtonItem.gameObject.AddComponent<syvelinEdenPulse>();
                    syvelinIEdenParameterController
                                            oParameterController    = oEdenController.syvelinIEdenParameterController;
                    syvelinIEdenConponentGui    oCtrl                   = oEdenController.syvelinIEdenConponentGui;
		            
		            oCtrl.viewMode				        = viewMode;
			    	oCtrl.readOnly					    = bReadOnly;
                    oCtrl.enableCircle                  = !bDisableCircle;
                    oParameterController.uid            = u32Uid;
                    oParameterController.withoutCache   = compNode["cache"].AsBool;
                    oParameterController.tag            = (String)compNode["tag"];
                    
                    scene_add_eden_controller_to_map(oParameterController);

                    // Pulse stores the definition's reversed flag on its controller.
                    oEdenController.syvelinReversed         = compNode["reversed"].AsBool;
                    int  index                          = 0;
            		foreach(syvelin.JSONNode icon in aIconsComp)
            		{
                        bool  isColored  = false;
            		    scene_set_mesh_from_icon(resourceDictionary, icon, oButtonItem.syvelinController,out isColored);
                        oButtonItem.syvelinController.item.mesh.SaveCurrentGraphicStateAs(index);
                        oButtonItem.syvelinController.item.mesh.GetGraphicState(index).isColored = isColored;
			    		index++;
			    	}            
			    	break;
            	}
            case "shutter":
                {                   
                    syvelinEdenShutter          oEdenController         = oButtonItem.gameObject.AddComponent<syvelinEdenShutter>();
                    syvelinIEdenParameterController
                                            oParameterController    = oEdenController.syvelinIEdenParameterController;
                    syvelinIEdenConponentGui    oCtrl                   = oEdenController.syvelinIEdenConponentGui;
		            
		            oCtrl.viewMode				        = viewMode;
			    	oCtrl.readOnly					    = bReadOnly;
                    oCtrl.enableCircle                  = !bDisableCircle;
                    oParameterController.uid            = u32Uid;
                    oParameterController.withoutCache   = compNode["cache"].AsBool;
                    oParameterController.tag            = (String)compNode["tag"];
                    
                    scene_add_eden_controller_to_map(oParameterController);
                    
                    int  index           = 0;
            		foreach(syvelin.JSONNode icon in aIconsComp)
            		{
                        bool  isColored  = false;
            		    scene_set_mesh_from_icon(resourceDictionary, icon, oButtonItem.syvelinController,out isColored);
                        oButtonItem.syvelinController.item.mesh.SaveCurrentGraphicStateAs(index);
                        oButtonItem.syvelinController.item.mesh.GetGraphicState(index).isColored = isColored;
			    		index++;
			    	}            
			    	break;
            	}
            case "slider":
                {
                    syvelinEdenSlider           oEdenController         = oButtonItem.gameObject.AddComponent<syvelinEdenSlider>();
                    syvelinIEdenParameterController
                                            oParameterController    = oEdenController.syvelinIEdenParameterController;
                    syvelinIEdenConponentGui    oCtrl                   = oEdenController.syvelinIEdenConponentGui;
		            
		            oCtrl.viewMode				        = viewMode;
			    	oCtrl.readOnly					    = bReadOnly;
                    oCtrl.enableCircle                  = !bDisableCircle;
                    oParameterController.uid            = u32Uid;
                    oParameterController.withoutCache   = compNode["cache"].AsBool;
                    oParameterController.tag            = (String)compNode["tag"];
                    
                    scene_add_eden_controller_to_map(oParameterController);
                    
                    int  index           = 0;
            		foreach(syvelin.JSONNode icon in aIconsComp)
            		{
                        bool  isColored  = false;
            		    scene_set_mesh_from_icon(resourceDictionary, icon, oButtonItem.syvelinController, out isColored);
                        oButtonItem.syvelinController.item.mesh.SaveCurrentGraphicStateAs(index);
                        oButtonItem.syvelinController.item.mesh.GetGraphicState(index).isColored = isColored;
			    		index++;
			    	}            
			    	break;
                }
            case "combo":
                {
                    syvelinEdenCombo            oEdenController         = oButtonItem.gameObject.AddComponent<syvelinEdenCombo>();
                    syvelinIEdenParameterController
                                            oParameterController    = oEdenController.syvelinIEdenParameterController;
                    syvelinIEdenConponentGui    oCtrl                   = oEdenController.syvelinIEdenConponentGui;
		            
		            oCtrl.viewMode				        = viewMode;
			    	oCtrl.readOnly					    = bReadOnly;
                    oCtrl.enableCircle                  = !bDisableCircle;
                    oParameterController.uid            = u32Uid;
                    oParameterController.withoutCache   = compNode["cache"].AsBool;
                    oParameterController.tag            = (String)compNode["tag"];
                    
                    scene_add_eden_controller_to_map(oParameterController);
                    
                    int  index           = 0;
            		foreach(syvelin.JSONNode icon in aIconsComp)
            		{
                        bool  isColored  = false;
            		    scene_set_mesh_from_icon(resourceDictionary, icon, oButtonItem.syvelinController, out isColored);
                        oButtonItem.syvelinController.item.mesh.SaveCurrentGraphicStateAs(index);
                        oButtonItem.syvelinController.item.mesh.GetGraphicState(index).isColored = isColored;
			    		index++;
			    	}            
			    	break;
            	}            
            case "info":
            {
                syvelinIGui3dButtonController oCtrl     = oButtonItem.syvelinController;
                
                // For info components the gateway chooses between plain text and a bound info
                // controller.
                switch((String)compNode["gateway"])
                {
                case "eve-gui":
                    {
                        // eve-gui info is text only: the mesh is empty and non-interactive, and
                        // the label sits at top left with no offset, sized by the placement scale.
                        oCtrl.item.mesh.isEmpty     = true;
                        oCtrl.item.isInteractive    = false;
                        oCtrl.item.mesh.Update();
                        oCtrl.text.color            = color;                        
                        oCtrl.text.anchor           = TextAnchor.UpperLeft;                        
                        oCtrl.text.offset           = Vector3.zero;
                        oCtrl.text.fontSize         = syvelinGui3dSystem.fontSize * scaleFactor;
                        
                        // Nothing to do
                    }
                    break;
                default:
                    {
                        oCtrl.item.isInteractive    = false;
                        // Bound info text starts with n.d. as its label.
                        oCtrl.text.text             = "n.d.";
                        oCtrl.text.fontSize         = syvelinGui3dSystem.fontSize * scaleFactor;
                        oCtrl.text.offset           = Vector3.zero;
                        
                        syvelinEdenInfoText         oEdenController         = oButtonItem.gameObject.AddComponent<syvelinEdenInfoText>();
                        syvelinIEdenParameterController
                                                oParameterController    = oEdenController.syvelinIEdenParameterController;
                        syvelinIEdenConponentGui    oEdenCtrl               = oEdenController.syvelinIEdenConponentGui;

                        oEdenCtrl.viewMode                              = viewMode;
                        oEdenCtrl.readOnly                              = bReadOnly;
                        oEdenCtrl.enableCircle                          = !bDisableCircle;
                        oParameterController.uid                        = u32Uid;
                        oParameterController.withoutCache               = compNode["cache"].AsBool;
                        oParameterController.tag                        = (String)compNode["tag"];

                        scene_add_eden_controller_to_map(oParameterController);

                        int  index           = 0;
                		foreach(syvelin.JSONNode icon in aIconsComp)
                		{
                            bool  isColored  = false;
                		    scene_set_mesh_from_icon(resourceDictionary, icon, oButtonItem.syvelinController, out isColored);
                            oButtonItem.syvelinController.item.mesh.SaveCurrentGraphicStateAs(index);
                            oButtonItem.syvelinController.item.mesh.GetGraphicState(index).isColored = isColored;
				    		index++;
				    	}            
                    }
                    break;
                }
            }
            break;
            case "info-color":
            {
                syvelinIGui3dButtonController oCtrl     = oButtonItem.syvelinController;
                oCtrl.item.isInteractive            = false;

                syvelinEdenInfoColor        oEdenController         = oButtonItem.gameObject.AddComponent<syvelinEdenInfoColor>();
                syvelinIEdenParameterController
                                        oParameterController    = oEdenController.syvelinIEdenParameterController;
                syvelinIEdenConponentGui    oEdenCtrl               = oEdenController.syvelinIEdenConponentGui;

                oEdenCtrl.viewMode                              = viewMode;
                oEdenCtrl.readOnly                              = bReadOnly;
                oEdenCtrl.enableCircle                          = !bDisableCircle;
                oParameterController.uid                        = u32Uid;
                oParameterController.withoutCache               = compNode["cache"].AsBool;
                oParameterController.tag                        = (String)compNode["tag"];

                scene_add_eden_controller_to_map(oParameterController);

                // Colours are six hex digits after an optional '#': '#FF8000' gives (255, 128, 0,
                // 255). color-0 and color-1 are converted the same way.
                String  color0                                  = ((String)compNode["color-0"]).Replace("#",String.Empty);
                oEdenController.syvelinColor0 
                                                                =  new Color32(Convert.ToByte(color0.Substring(0, 2), 16),
                                                                                   Convert.ToByte(color0.Substring(2, 2), 16),
                                                                                   Convert.ToByte(color0.Substring(4, 2), 16),
                                                                                   255);

                String  color1                                  = ((String)compNode["color-1"]).Replace("#",String.Empty);
                oEdenController.syvelinColor1                       = new Color32(Convert.ToByte(color1.Substring(0, 2), 16),
                                                                                   Convert.ToByte(color1.Substring(2, 2), 16),
                                                                                   Convert.ToByte(color1.Substring(4, 2), 16),
                                                                                   255);

                int  index           = 0;
        		foreach(syvelin.JSONNode icon in aIconsComp)
        		{
                    bool  isColored  = false;
        		    scene_set_mesh_from_icon(resourceDictionary, icon, oCtrl, out isColored);
                    oButtonItem.syvelinController.item.mesh.SaveCurrentGraphicStateAs(index);
                    oButtonItem.syvelinController.item.mesh.GetGraphicState(index).isColored = isColored;
		    		index++;
		    	}            
            }
            break;
            case "info-text":
            {
                syvelinIGui3dButtonController oCtrl     = oButtonItem.syvelinController;
                oCtrl.item.isInteractive            = false;

                syvelinEdenInfoTextColor    oEdenController         = oButtonItem.gameObject.AddComponent<syvelinEdenInfoTextColor>();
                syvelinIEdenParameterController
                                        oParameterController    = oEdenController.syvelinIEdenParameterController;
                syvelinIEdenConponentGui    oEdenCtrl               = oEdenController.syvelinIEdenConponentGui;

                oEdenCtrl.viewMode                              = viewMode;
                oEdenCtrl.readOnly                              = bReadOnly;
                oEdenCtrl.enableCircle                          = !bDisableCircle;
                oParameterController.uid                        = u32Uid;
                oParameterController.withoutCache               = compNode["cache"].AsBool;
                oParameterController.tag                        = (String)compNode["tag"];

                scene_add_eden_controller_to_map(oParameterController);
                
                int  index           = 0;
        		foreach(syvelin.JSONNode icon in aIconsComp)
        		{
                    bool  isColored  = false;
        		    scene_set_mesh_from_icon(resourceDictionary, icon, oButtonItem.syvelinController, out isColored);
                    oButtonItem.syvelinController.item.mesh.SaveCurrentGraphicStateAs(index);
                    oButtonItem.syvelinController.item.mesh.GetGraphicState(index).isColored = isColored;
                    
                    // For icon i, text-i and color-i give that state's label and label colour,
                    // which are saved as the label's own graphic state i alongside the mesh state.
                    String  text         = (String)compNode["text-" + index];
                    String  colorText    = ((String)compNode["color-" + index]).Replace("#",String.Empty);
                    
                    oButtonItem.syvelinController.text.text  = text;
                    oButtonItem.syvelinController.text.color = new Color32(Convert.ToByte(colorText.Substring(0, 2), 16),
                                                                           Convert.ToByte(colorText.Substring(2, 2), 16),
                                                                           Convert.ToByte(colorText.Substring(4, 2), 16),
                                                                           255);
                    oButtonItem.syvelinController.text.Update();
                    oButtonItem.syvelinController.text.SaveCurrentGraphicStateAs(index);
		    		index++;
		    	}            
            }
            break;
            case "tuner":
                {
                    syvelinEdenTuner            oEdenController         = oButtonItem.gameObject.AddComponent<syvelinEdenTuner>();
                    syvelinIEdenParameterController
                                            oParameterController    = oEdenController.syvelinIEdenParameterController;
                    syvelinIEdenConponentGui    oCtrl                   = oEdenController.syvelinIEdenConponentGui;
		            
		            oCtrl.viewMode				        = viewMode;
			    	oCtrl.readOnly					    = bReadOnly;
                    oCtrl.enableCircle                  = !bDisableCircle;
                    
                    // A gateway of eve-ghost, compared case-insensitively, together with
                    // ghost/updateonchange switches the tuner to update on change.
                    bool    bUpdateOnChange             = false;
                    String  strGatewayGui               = (String)compNode["gateway"];
                    if(String.Equals(strGatewayGui,"eve-ghost",StringComparison.CurrentCultureIgnoreCase))
                    {
                        bUpdateOnChange = compNode["ghost/updateonchange"].AsBool;
                        if(bUpdateOnChange)
                        {
                            oEdenController.syvelinSetUpdateOnChange(bUpdateOnChange);
                        }
                    }
                    
                    oParameterController.uid            = u32Uid;
                    oParameterController.withoutCache   = compNode["cache"].AsBool;
                    oParameterController.tag            = (String)compNode["tag"];
                    {
                        syvelinIGui3dTunerController
                                                        oTunerCtrl          = oEdenController.syvelinIGui3dTunerController;
                        bool                            bNoLabel            = compNode["nolabel"].AsBool;
                        oTunerCtrl.min                                      = compNode["min"].AsFloat;
                        oTunerCtrl.max                                      = compNode["max"].AsFloat;
                        oTunerCtrl.step                                     = compNode["step"].AsFloat;
                        oTunerCtrl.suffix                                   = (String)compNode["suffix"];
                        int  iDigit                                         = compNode["digits"].AsInt;
                        // With digits 1, value 21.456 and suffix '°C' the label reads '21.5 °C'.
                        // The suffix is read when a value is formatted, not when this delegate is
                        // created.
                        oTunerCtrl.tuner.onFormatInfoCallback               = 
                                                                            delegate(float value)
                                                                            {                                
                                                                                String strValue = value.ToString("F" + iDigit) + " " + oTunerCtrl.suffix;
                                                                                return strValue;
                                                                            };
                        // nolabel replaces the formatter with one that returns an empty string.
                        if(bNoLabel)
                        {
                            oTunerCtrl.tuner.onFormatInfoCallback           =
                                                                            delegate(float value)
                                                                            {         
                                                                                return String.Empty;
                                                                            };
                        }
                    }
                    
                    scene_add_eden_controller_to_map(oParameterController);
                    
                    int  index           = 0;
                    foreach(syvelin.JSONNode icon in aIconsComp)
                    {
                        bool  isColored  = false;
                        scene_set_mesh_from_icon(resourceDictionary, icon, oButtonItem.syvelinController, out isColored);
                        
                        oButtonItem.syvelinController.item.mesh.SaveCurrentGraphicStateAs(index);
                        oButtonItem.syvelinController.item.mesh.GetGraphicState(index).isColored = isColored;
						index++;
                    }
                    break;
                }
            
		    case "thermostat":
                {
                    syvelinEdenThermostat       oEdenController         = oButtonItem.gameObject.AddComponent<syvelinEdenThermostat>();
                    syvelinIEdenParameterController
                                            oParameterController    = oEdenController.syvelinIEdenParameterController;
                    syvelinIEdenConponentGui    oCtrl                   = oEdenController.syvelinIEdenConponentGui;
		            
		            oCtrl.viewMode				        = viewMode;
			    	oCtrl.readOnly					    = bReadOnly;
                    oCtrl.enableCircle                  = !bDisableCircle;
                    oParameterController.uid            = u32Uid;
                    oParameterController.withoutCache   = compNode["cache"].AsBool;
                    oParameterController.tag            = (String)compNode["tag"];
                    {
                        syvelinIGui3dTunerController    oTuner  = oEdenController.syvelinIGui3dTunerController;
                        // Thermostats always use a °C suffix; only the range and step come from
                        // the definition.
                        oTuner.suffix                       = "°C";
                        oTuner.min                          = compNode["min"].AsFloat;
                        oTuner.max                          = compNode["max"].AsFloat;
                        oTuner.step                         = compNode["step"].AsFloat;
                    }
                    
                    scene_add_eden_controller_to_map(oParameterController);
                    
                    int  index           = 0;
                    foreach(syvelin.JSONNode icon in aIconsComp)
                    {
                        bool  isColored  = false;
                        scene_set_mesh_from_icon(resourceDictionary, icon, oButtonItem.syvelinController, out isColored);
                        
                        oButtonItem.syvelinController.item.mesh.SaveCurrentGraphicStateAs(index);
                        oButtonItem.syvelinController.item.mesh.GetGraphicState(index).isColored = isColored;
						index++;
                    }
                    break;
                }
            case "timed-thermostat":
                {
                    syvelinEdenThermoWeek       oEdenController         = oButtonItem.gameObject.AddComponent<syvelinEdenThermoWeek>();
                    syvelinIEdenParameterController
                                            oParameterController    = oEdenController.syvelinIEdenParameterController;
                    syvelinIEdenConponentGui    oCtrl                   = oEdenController.syvelinIEdenConponentGui;
		            
		            oCtrl.viewMode				        = viewMode;
			    	oCtrl.readOnly					    = bReadOnly;
                    oCtrl.enableCircle                  = !bDisableCircle;
                    oParameterController.uid            = u32Uid;
                    oParameterController.withoutCache   = compNode["cache"].AsBool;
                    oParameterController.tag            = (String)compNode["tag"];
                    
                    scene_add_eden_controller_to_map(oParameterController);
                    
                    int  index           = 0;
            		foreach(syvelin.JSONNode icon in aIconsComp)
            		{
                        bool  isColored  = false;
            		    scene_set_mesh_from_icon(resourceDictionary, icon, oButtonItem.syvelinController,out isColored);
                        oButtonItem.syvelinController.item.mesh.SaveCurrentGraphicStateAs(index);
                        oButtonItem.syvelinController.item.mesh.GetGraphicState(index).isColored = isColored;
			    		index++;
			    	}            
			    	break;
			    }
            case "ipcamera":
                {
                    syvelinEdenVideoStream      oEdenController         = oButtonItem.gameObject.AddComponent<syvelinEdenVideoStream>();
                    syvelinIEdenParameterController
                                            oParameterController    = oEdenController.syvelinIEdenParameterController;
                    syvelinIEdenConponentGui    oCtrl                   = oEdenController.syvelinIEdenConponentGui;
		            
		            oCtrl.viewMode				        = viewMode;
			    	oCtrl.readOnly					    = bReadOnly;
                    oCtrl.enableCircle                  = !bDisableCircle;
                    oParameterController.uid            = u32Uid;
                    oParameterController.withoutCache   = compNode["cache"].AsBool;
                    oParameterController.tag            = (String)compNode["tag"];
                    
                    scene_add_eden_controller_to_map(oParameterController);
                    
                    int  index           = 0;
            		foreach(syvelin.JSONNode icon in aIconsComp)
            		{
                        bool  isColored  = false;
            		    scene_set_mesh_from_icon(resourceDictionary, icon, oButtonItem.syvelinController,out isColored);
                        oButtonItem.syvelinController.item.mesh.SaveCurrentGraphicStateAs(index);
                        oButtonItem.syvelinController.item.mesh.GetGraphicState(index).isColored = isColored;
			    		index++;
			    	}            
			    	break;
			    }
            case "rgb-light":
                {
                    syvelinEdenColor            oEdenController         = oButtonItem.gameObject.AddComponent<syvelinEdenColor>();
                    syvelinIEdenParameterController
                                            oParameterController    = oEdenController.syvelinIEdenParameterController;
                    syvelinIEdenConponentGui    oCtrl                   = oEdenController.syvelinIEdenConponentGui;
                    
                    oCtrl.viewMode				        = viewMode;
			    	oCtrl.readOnly					    = bReadOnly;
                    oCtrl.enableCircle                  = !bDisableCircle;
                    oParameterController.uid            = u32Uid;
                    
                    oParameterController.withoutCache   = compNode["cache"].AsBool;
                    oParameterController.tag            = (String)compNode["tag"];
                    
                    scene_add_eden_controller_to_map(oParameterController);
                    
                    int  index           = 0;
            		foreach(syvelin.JSONNode icon in aIconsComp)
            		{
                        bool  isColored  = false;
            		    scene_set_mesh_from_icon(resourceDictionary, icon, oButtonItem.syvelinController,out isColored);
                        oButtonItem.syvelinController.item.mesh.SaveCurrentGraphicStateAs(index);
                        oButtonItem.syvelinController.item.mesh.GetGraphicState(index).isColored = isColored;
			    		index++;
			    	}            
			    	break;
			    }
            case "scenario":
                {
                    syvelinIEdenParameterController
                                            oParameterController    = null;
                    syvelinIEdenConponentGui    oCtrl                   = null;
                    
                    // if ghost/list then HD
                    bool    bIsHD                       = false;
                    String  strGatewayGui               = (String)compNode["gateway"];
                    // HD when the ghost node has no entries and the gateway is not eve-ghost
                    // (ordinal, case-insensitive); any ghost entry or an eve-ghost gateway gives
                    // the VR variant. Both variants expose the parameter and GUI interfaces set
                    // below.
                    if((compNode["ghost"].Count == 0)
                        && !strGatewayGui.Equals("eve-ghost",StringComparison.OrdinalIgnoreCase))
                    {
                        bIsHD = true;
                        syvelinEdenHDScenario       oEdenController         = oButtonItem.gameObject.AddComponent<syvelinEdenHDScenario>();
                        oParameterController                             = oEdenController.syvelinIEdenParameterController;
                        oCtrl                                            = oEdenController.syvelinIEdenConponentGui;
                    }
                    else
                    {
                        bIsHD = false;
                        syvelinEdenVRScenario       oEdenController         = oButtonItem.gameObject.AddComponent<syvelinEdenVRScenario>();
                        oParameterController                             = oEdenController.syvelinIEdenParameterController;
                        oCtrl                                            = oEdenController.syvelinIEdenConponentGui;
                    }
		            
		            oCtrl.viewMode				        = viewMode;
			    	oCtrl.readOnly					    = bReadOnly;
                    oCtrl.enableCircle                  = !bDisableCircle; 
                    oParameterController.uid            = u32Uid;
                    oParameterController.withoutCache   = compNode["cache"].AsBool;
                    oParameterController.tag            = (String)compNode["tag"];
                    
                    scene_add_eden_controller_to_map(oParameterController);
                    
                    int  index           = 0;
            		foreach(syvelin.JSONNode icon in aIconsComp)
            		{
                        if(bIsHD)
                        {
                            // Its Init, No Concat
                            bool  isColored  = false;
                		    scene_set_mesh_from_icon(resourceDictionary, icon, oButtonItem.syvelinController,out isColored);
                            oButtonItem.syvelinController.item.mesh.SaveCurrentGraphicStateAs(index);
                            oButtonItem.syvelinController.item.mesh.GetGraphicState(index).isColored = isColored;
			    		    index++;
                        }
                        else
                        {
                            // Generic And Init, Concat
                            bool isColored   = false;
            		        scene_set_mesh_from_icon(resourceDictionary, icon, oButtonItem.syvelinController,out isColored);
                            oButtonItem.syvelinController.item.mesh.SaveCurrentGraphicStateAs(index);
                            oButtonItem.syvelinController.item.mesh.GetGraphicState(index).isColored = isColored;
                            index++;
                        }
			    	}            
			    	break;
			    }
            case "seeker":
                {
                    syvelinEdenSeeker           oEdenController         = oButtonItem.gameObject.AddComponent<syvelinEdenSeeker>();
                    syvelinIEdenConponentGui    oCtrl                   = oEdenController.syvelinIEdenConponentGui;
                    
                    oCtrl.viewMode				        = viewMode;
			    	oCtrl.readOnly					    = bReadOnly;
                    oCtrl.enableCircle                  = !bDisableCircle;
                    
                    // Needs at least two ids in widget/components. The first binds the Prev
                    // parameter and the second the Next parameter, both with this definition's
                    // cache and tag; with fewer ids neither is bound.
                    syvelin.JSONArray jIds                  = compNode["widget/components"].AsArray;
                    uint uIdNext = 0;
                    if(jIds.Count >= 2)
                    {
                        if(jIds[0] != null)
                        {
                            uIdNext = (uint)jIds[0].AsInt;
                            oEdenController.syvelinIEdenParameterControllerPrev.uid                = uIdNext;
                            oEdenController.syvelinIEdenParameterControllerPrev.withoutCache       = compNode["cache"].AsBool;
                            oEdenController.syvelinIEdenParameterControllerPrev.tag                = (String)compNode["tag"];
                            scene_add_eden_controller_to_map(oEdenController.syvelinIEdenParameterControllerPrev);
                        }
                        if(jIds[1] != null)
                        {
                            uIdNext = (uint)jIds[1].AsInt;
                            oEdenController.syvelinIEdenParameterControllerNext.uid                = uIdNext;
                            oEdenController.syvelinIEdenParameterControllerNext.withoutCache       = compNode["cache"].AsBool;
                            oEdenController.syvelinIEdenParameterControllerNext.tag                = (String)compNode["tag"];
                            scene_add_eden_controller_to_map(oEdenController.syvelinIEdenParameterControllerNext);
                        }
                    }
                    
                    int  index           = 0;
            		foreach(syvelin.JSONNode icon in aIconsComp)
            		{
                        bool  isColored  = false;
            		    scene_set_mesh_from_icon(resourceDictionary, icon, oButtonItem.syvelinController,out isColored);
                        oButtonItem.syvelinController.item.mesh.SaveCurrentGraphicStateAs(index);
                        oButtonItem.syvelinController.item.mesh.GetGraphicState(index).isColored = isColored;
			    		index++;
			    	}
			    	break;
			    }
            case "bargraph":
                {
                    syvelinEdenBarGraph         oEdenController         = oButtonItem.gameObject.AddComponent<syvelinEdenBarGraph>();
                    syvelinIEdenParameterController
                                            oParameterController    = oEdenController.syvelinIEdenParameterController;
                    syvelinIEdenConponentGui    oCtrl                   = oEdenController.syvelinIEdenConponentGui;
		            
		            oCtrl.viewMode				        = viewMode;
			    	oCtrl.readOnly					    = bReadOnly;
                    oCtrl.enableCircle                  = !bDisableCircle;
                    // Bound to the value of the first gui/components entry, not to the
                    // definition's UId.
                    oParameterController.uid            = (uint)compNode["gui/components"][0]["value"].AsInt;
                    oParameterController.withoutCache   = compNode["cache"].AsBool;
                    oParameterController.tag            = (String)compNode["tag"];
                    
                    scene_add_eden_controller_to_map(oParameterController);
                    
                    int  index           = 0;
            		foreach(syvelin.JSONNode icon in aIconsComp)
            		{
            		    scene_set_mesh_from_icon(resourceDictionary, icon, oButtonItem.syvelinController);
                        // States are saved through the component GUI's AddCurrentStateAs, without
                        // the isColored flag used by the other types.
                        oCtrl.AddCurrentStateAs(index);
			    		index++;
			    	}
			    	{
			    	    syvelinIGui3dBarGraphController     oBarGraphCtrl   = oEdenController.syvelinIGui3dBarGraphController;
			    	    
			    	    // The range and the bar mesh come from the definition: gui/number-bars
			    	    // bars, with gui/mode and gui/direction cast to their enums.
			    	    oBarGraphCtrl.min                               = compNode["gui/range-min"].AsFloat;
                        oBarGraphCtrl.max                               = compNode["gui/range-max"].AsFloat; 
                        oBarGraphCtrl.meshBarGraph.Rebuild(compNode["gui/number-bars"].AsInt, (EBarGraphVisual)compNode["gui/mode"].AsInt,(EBarGraphOrientation)compNode["gui/direction"].AsInt);
                        oBarGraphCtrl.meshBarGraph.SetDefaultColors();
                        oBarGraphCtrl.meshBarGraph.Update();
			    	}            
			    	break;
			    }
            case "chart":
                {
                    syvelinEdenChart            oEdenController         = oButtonItem.gameObject.AddComponent<syvelinEdenChart>();
                    syvelinIEdenParameterController
                                            oParameterController    = oEdenController.syvelinIEdenParameterController;
                    syvelinIEdenConponentGui    oCtrl                   = oEdenController.syvelinIEdenConponentGui;
		            
		            oCtrl.viewMode				        = viewMode;
			    	oCtrl.readOnly					    = bReadOnly;
                    oCtrl.enableCircle                  = !bDisableCircle;
                    oParameterController.uid            = u32Uid;
                    oParameterController.withoutCache   = compNode["cache"].AsBool;
                    oParameterController.tag            = (String)compNode["tag"];
                    
                    scene_add_eden_controller_to_map(oParameterController);
                    
                    int  index           = 0;
            		foreach(syvelin.JSONNode icon in aIconsComp)
            		{
            		    scene_set_mesh_from_icon(resourceDictionary, icon, oButtonItem.syvelinController);
                        oCtrl.AddCurrentStateAs(index);
			    		index++;
			    	}
			    	break;
			    }
            case "label":
            {
                // A label shows the placement name as unbounded text at top left, with its mesh
                // transparent and not interactive.
                oButtonItem.syvelinController.text.text         = name;
                oButtonItem.syvelinController.text.fontSize     = syvelinGui3dSystem.fontSize * scaleFactor;
                oButtonItem.syvelinController.text.anchor       = TextAnchor.UpperLeft;
                oButtonItem.syvelinController.text.offset       = Vector3.zero;
                oButtonItem.syvelinController.text.isInfinite   = true;
                oButtonItem.syvelinController.item.mesh.isTrasparent    = true; //we do not need it.
                oButtonItem.syvelinController.item.isInteractive        = false;
                
        		// Icons are applied without saving states, so only the last one stays on the mesh.
        		foreach(syvelin.JSONNode icon in aIconsComp)
        		{
        		    scene_set_mesh_from_icon(resourceDictionary, icon, oButtonItem.syvelinController);
			    }
            }
            break;
            case "browser":
                {
                    // With a URL, clicking opens it, and pressing and releasing set the icon alpha
                    // to 0.5 and back to 1. Without a URL the button only shows its icons.
                    String  strUrl              = (String)compNode["url/browser-url"];
                    if(!String.IsNullOrEmpty(strUrl))
                    {
                        oButtonItem.syvelinController.onClickedCallback += new syvelinButtonOnClickedCallback(delegate(syvelinIGui3dButtonController oBtn) 
                        {
                            Application.OpenURL(strUrl);
                        });
                        oButtonItem.syvelinController.onDownCallback	+= new syvelinButtonOnDownCallback(delegate(syvelinIGui3dButtonController oBtn) 
                        {
                            Color  c = oBtn.item.mesh.color;
                            c.a      = 0.5f;
                            oBtn.item.mesh.color = c;
                        });
                        oButtonItem.syvelinController.onUpCallback		+= new syvelinButtonOnUpCallback(delegate(syvelinIGui3dButtonController oBtn) 
                        {
                            Color  c = oBtn.item.mesh.color;
                            c.a      = 1f;
                            oBtn.item.mesh.color = c;
                        });
                    }
                    
                    bool isColored = false;
                    foreach(syvelin.JSONNode icon in aIconsComp)
            		{
            		    scene_set_mesh_from_icon(resourceDictionary, icon, oButtonItem.syvelinController, out isColored);
			    	}
			    	
			    	// Only the Eve skin adds the background button, placed 0.01 along z from the
			    	// browser button as its child.
			    	if(syvelinGui3dSystem.skin == syvelinGui3dSystem.ESkin.Eve)
			    	{
                        syvelinGui3dButton  oBackgroundButton       = syvelinGui3dSystem.Create3dButton();
		                oBackgroundButton.name                  = "_background";
		                oBackgroundButton.transform.parent      = oButtonItem.syvelinController.item.transform;
                        oBackgroundButton.transform.localPosition
                                                                = new Vector3(0f,0f,0.01f);

                        syvelinIGui3dButtonController    oCtrl      = oBackgroundButton.syvelinController;
                        oCtrl.item.isInteractive                = false;
                        // isColored comes from the last icon applied. A coloured icon moves its
                        // tint to the background, keeping the default background alpha, and is
                        // itself drawn white.
                        if(isColored)
                        {
                            // This is used for forks that require colored background
                            oCtrl.item.mesh.color               = new Color(oButtonItem.syvelinController.item.mesh.color.r,
                                                                            oButtonItem.syvelinController.item.mesh.color.g,
                                                                            oButtonItem.syvelinController.item.mesh.color.b,
                                                                            syvelinGui3dSystem.defaultItemBackgroundColor.a);
                            oButtonItem.syvelinController.item.mesh.color
                                                                = Color.white;
                        }
                        else
                        {
                            oCtrl.item.mesh.color               = syvelinGui3dSystem.defaultItemBackgroundColor;
                        }
                        oCtrl.item.mesh.texture                 = syvelinGui3dSystem.defaultItemBackgroundTexture;
                        // Keeps the background the same size as the browser button whenever the
                        // button is resized.
                        oButtonItem.syvelinController.item.onSizeChangedCallback += 
                                                                delegate(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
                                                                {
                                                                    oCtrl.item.size = newSize;
                                                                };
			    	}
            	}
			    break;
            case "time":
                {
                    // Time shows unbounded text with no offset and n.d. until set; only viewMode
                    // is applied to its GUI.
                    oButtonItem.syvelinController.text.fontSize     = syvelinGui3dSystem.fontSize * scaleFactor;
                    oButtonItem.syvelinController.text.offset       = Vector3.zero;
                    oButtonItem.syvelinController.text.isInfinite   = true;
                    oButtonItem.syvelinController.item.isInteractive = false;
                    oButtonItem.syvelinController.text.text          = "n.d.";
                    
                    syvelinEdenTime         oEdenController         = oButtonItem.gameObject.AddComponent<syvelinEdenTime>();
                    syvelinIEdenParameterController
                                            oParameterController = oEdenController.syvelinIEdenParameterController;
                    syvelinIEdenConponentGui    oCtrl               = oEdenController.syvelinIEdenConponentGui;

                    oCtrl.viewMode                              = viewMode;
                    oParameterController.uid                    = u32Uid;
                    oParameterController.withoutCache           = compNode["cache"].AsBool;
                    oParameterController.tag                    = (String)compNode["tag"];

                    scene_add_eden_controller_to_map(oParameterController);

                    int  index           = 0;
            		foreach(syvelin.JSONNode icon in aIconsComp)
            		{
                        bool  isColored  = false;
            		    scene_set_mesh_from_icon(resourceDictionary, icon, oButtonItem.syvelinController,out isColored);
                        oButtonItem.syvelinController.item.mesh.SaveCurrentGraphicStateAs(index);
                        oButtonItem.syvelinController.item.mesh.GetGraphicState(index).isColored = isColored;
    			    	index++;
    		    	}            
                }
                break;
            case "image":
                {
                    Texture2D oTexture = null;
                    // The path is loaded with its first two characters ('./') removed but cached
                    // under the full string. An empty src leaves the mesh without a texture.
                    String strResourceTextureName = (String)compNode["gui/src"];
                    if(!String.IsNullOrEmpty(strResourceTextureName))
                    {
                        if(!m_mapTextures.ContainsKey(strResourceTextureName))
                        {
                            byte[] data = syvelin.Storage.Data.Eden.LoadImage(m_dbPath,strResourceTextureName.Substring("./".Length),true);
                            if(data == null)
                            {
                                throw new syvelin.syvelinException(syvelin.EError.Failed,"Image resource " + strResourceTextureName + " Not Found.");
                            }
                            oTexture = syvelinResourcesBuilder.BuildTexture2D(data);
                            m_mapTextures.Add(strResourceTextureName,oTexture);
                        }
                        else
                        {
                            oTexture = m_mapTextures[strResourceTextureName];
                        }
                    }
                    oButtonItem.syvelinController.item.mesh.texture = oTexture;
                }
                break;
            case "w-thermostat":
                {
                    syvelinEdenWThermostat      oEdenController         = oButtonItem.gameObject.AddComponent<syvelinEdenWThermostat>();
                    syvelinIEdenConponentGui    oCtrl                   = oEdenController.syvelinIEdenConponentGui;

                    oCtrl.viewMode                                  = viewMode;
                    oCtrl.readOnly                                  = bReadOnly;
                    oCtrl.enableCircle                              = !bDisableCircle;
                    
                    // init mandatory components
                    syvelin.JSONNode      componentRefNode                = null;
                    // Looks through gui/components for entries with a nonzero gui/temperature uid.
                    // The referenced definition must be in mapComponents, because the indexer
                    // throws otherwise, and it supplies cache and tag. The widget's temperature
                    // text starts at '0.0 °C'.
                    syvelin.JSONArray jIds                                = compNode["gui/components"].AsArray;
                    uint uIdTemperature = 0;
                    foreach(syvelin.JSONNode jId in jIds)
                    {
                        //Temperature
                        if(jId["gui/temperature"] != null)
                        {
                            uIdTemperature = (uint)jId["gui/temperature"].AsInt;
                            if(uIdTemperature != 0)
                            {
                                componentRefNode = mapComponents[uIdTemperature.ToString()];

                                oEdenController.edenTemperature.uid                 = uIdTemperature;
                                oEdenController.edenTemperature.withoutCache        = componentRefNode["cache"].AsBool;
                                oEdenController.edenTemperature.tag                 = (String)componentRefNode["tag"];
                                scene_add_eden_controller_to_map(oEdenController.edenTemperature);
                                {
                                    syvelinIGui3dButtonController   oTempText   = oEdenController.widget.temperature;
                                    oTempText.item.isActive                 = true;
                                    oTempText.text.text                     = "0.0 °C";
                                    oTempText.Update();
                                }
                            }
                        }
                    }
                    
                    int  index           = 0;
            		foreach(syvelin.JSONNode icon in aIconsComp)
            		{
                        bool  isColored  = false;
                        scene_set_mesh_from_icon(resourceDictionary, icon, oButtonItem.syvelinController, out isColored);
                        oButtonItem.syvelinController.item.mesh.SaveCurrentGraphicStateAs(index);
                        oButtonItem.syvelinController.item.mesh.GetGraphicState(index).isColored = isColored;
                        index++;
			    	}
			    	break;
                }
            case "widget":
            {
                // Only the dimmer widget type is handled; any other widget/type gets no controller
                // and no icons.
                switch((String)compNode["widget/type"])
                {
                case "dimmer":
                    {
                        syvelinEdenWidgetDimmer         oEdenController         = oButtonItem.gameObject.AddComponent<syvelinEdenWidgetDimmer>();
                        syvelinIEdenConponentGui        oCtrl                   = oEdenController.syvelinIEdenConponentGui;
                        
                        oCtrl.viewMode                                      = viewMode;
                        oCtrl.readOnly                                      = bReadOnly;
                        oCtrl.enableCircle                                  = !bDisableCircle;
                        
                        
                        oEdenController.syvelinIGui3dDimmerController.text.text = name;
                        oEdenController.syvelinIGui3dDimmerController.text.Update();
                    
                        syvelin.JSONNode      componentRefNode                  = null;
                        
                        // init mandatory components
                        syvelin.JSONArray jIds                                  = compNode["widget/components"].AsArray;
                        // Each entry names either a switch uid, whose own definition also supplies
                        // the off and on icons (icons 0 and 1), or an intensity uid.
                        foreach(syvelin.JSONNode jId in jIds)
                        {
                            uint uIdWidget = 0;
                            // switch
                            if(jId["switch"] != null)
                            {
                                uIdWidget = (uint)jId["switch"].AsInt;
                                oEdenController.syvelinIEdenParameterControllerSwitch.uid                = uIdWidget;
                                oEdenController.syvelinIEdenParameterControllerSwitch.withoutCache       = compNode["cache"].AsBool;
                                oEdenController.syvelinIEdenParameterControllerSwitch.tag                = (String)compNode["tag"];
                                scene_add_eden_controller_to_map(oEdenController.syvelinIEdenParameterControllerSwitch);
                                
                                // read icons from JSON reference
                                componentRefNode                                                    = mapComponents[uIdWidget.ToString()];
                                if(componentRefNode != null)
                                {
                                    syvelin.JSONArray jIcons                                            = componentRefNode["icons"].AsArray;
                                    scene_set_mesh_from_icon(resourceDictionary, jIcons[0], oEdenController.syvelinIGui3dDimmerController.switchOff);
                                    scene_set_mesh_from_icon(resourceDictionary, jIcons[1], oEdenController.syvelinIGui3dDimmerController.switchOn);
                                }
                            }
                            // intensity
                            else if(jId["intensity"] != null)
                            {
                                uIdWidget = (uint)jId["intensity"].AsInt;
                                oEdenController.syvelinIEdenParameterControllerIntensity.uid             = uIdWidget;
                                oEdenController.syvelinIEdenParameterControllerIntensity.withoutCache    = compNode["cache"].AsBool;
                                oEdenController.syvelinIEdenParameterControllerIntensity.tag             = (String)compNode["tag"];
                                scene_add_eden_controller_to_map(oEdenController.syvelinIEdenParameterControllerIntensity);
                            }
                        }
                        
                        int  index           = 0;
                		foreach(syvelin.JSONNode icon in aIconsComp)
                		{
                    		// For each icon, the resulting texture, region, colours and isColored
                    		// flag are captured into a State and added at index i, instead of
                    		// saving mesh graphic states.
                    		syvelinEdenWidgetDimmer.State oState = new syvelinEdenWidgetDimmer.State();
                            scene_set_mesh_from_icon(resourceDictionary, icon, oButtonItem.syvelinController, out oState.isColored);
                            oState.textureOffset                = oButtonItem.syvelinController.item.mesh.textureOffset;
                            oState.textureSize                  = oButtonItem.syvelinController.item.mesh.textureSize;
                            oState.texture                      = oButtonItem.syvelinController.item.mesh.texture;
                            oState.color                        = oButtonItem.syvelinController.item.mesh.color;
                            oState.textColor                    = oButtonItem.syvelinController.text.color;
                            oCtrl.AddState(index,oState);
			    	        index++;
			    	    }            
			    	    break;
			    	}// end widget type
			    }
			    break;
            }
			default:
			    {
			        Debug.Log(compNode);
			        Debug.LogError("Unknown component type " + (String)compNode["type"]);
                }
				break;
			}

            // Ghost detection
            syvelin.JSONNode jGhostData      = null;
            // ghost/userdata holds JSON text whose data object names a protocol; text that fails
            // to parse is ignored.
            String strGhostData  = (String)compNode["ghost/userdata"];
            if(!String.IsNullOrEmpty(strGhostData))
            {
                try
                {
                    jGhostData       = syvelin.JSON.Parse(strGhostData);
                    jGhostData       = jGhostData["data"];
                }
                catch(System.Exception)
                {
                    jGhostData = null;
                }
            }
            if(jGhostData != null)
            {
                switch((String)jGhostData["protocol"])
                {
                case "ibeacon":
                    String strUUID   = (String)jGhostData["uuid"];
                    String strRegion = (String)jGhostData["region"];
                    int    iMinor    = jGhostData["minor"].AsInt;
                    int    iMajor    = jGhostData["major"].AsInt;

                    // uuid, region, minor and major are all required, and minor and major must be
                    // positive. The receiver is only created here; scene_end starts it.
                    if(!String.IsNullOrEmpty(strUUID) && !String.IsNullOrEmpty(strRegion) && iMinor > 0 && iMajor > 0)
                    {                        
                        // Only one instance of Eden IBeacon Receiver will be available at once
                        // This is a singleton
                        m_oIBeaconReceiver = syvelinFactory.CreateIBeaconReceiver(strUUID, strRegion).syvelinController;
                        oButtonItem.syvelinController.item.isInteractive = false;
                    }
                    break;
                case "ui-navigator":
                    // This uid both receives navigator frames in DispatchData and gets user
                    // navigation from on_navigator_change.
                    m_uiNavigatorEdenSids.Add(u32Uid);
                    break;
                }
            }
            jGhostData       = null;
		}
		catch(System.Exception e)
		{
            syvelin.Console.WriteLine(e);		
		}
		
		return oButtonItem;
    }

    /// <summary>
    /// Same layout as scene_add_item_to_dock, without label truncation, alpha or font scaling. It
    /// has no try/catch, so failures reach co_build's handler and end the build.
    /// </summary>
    syvelinIGui3dItem scene_add_logout_item_to_maindock(String name, Vector3 size, Color color, Texture2D oTexture)
    {
        syvelinGui3dButton oButtonItem       = syvelinGui3dSystem.Create3dButton();
        size                            *= m_mainDock.syvelinIGui3dListController.size.x;
        size.z                           = 0f;
        oButtonItem.name                = name;
        oButtonItem.syvelinController.text.text         = name;
        oButtonItem.syvelinController.text.anchor       = TextAnchor.LowerCenter;
        oButtonItem.syvelinController.text.editable     = false;
        oButtonItem.syvelinController.text.Update();
        oButtonItem.syvelinController.text.offset       = new Vector3(0f,-oButtonItem.syvelinController.text.textBounds.size.y,0f);
        oButtonItem.syvelinController.text.color        = color;
        oButtonItem.syvelinController.item.size         = size;
        oButtonItem.syvelinController.item.mesh.color   = color;
        oButtonItem.syvelinController.item.mesh.texture = oTexture;
        size.y -= oButtonItem.syvelinController.text.offset.y;
        
        m_mainDock.syvelinIGui3dListController.AddGui3dItem(oButtonItem.syvelinController.item,new Vector3(0f,m_mainDock.syvelinIGui3dListController.driverSize.y,0f), size);
        
        oButtonItem.gameObject.isStatic = true;

        m_mainDock.syvelinIGui3dListController.ForceUpdate();
        return oButtonItem.syvelinController.item;
    }

    /// <summary>
    /// Inserts 'selected_' before the file name and keeps the directory. 'home.png' gives
    /// 'selected_home.png'. 'icons/home.png' gives the directory part from Path.GetDirectoryName
    /// followed by '/selected_home.png'. If the path contains any backslash, a backslash is used as
    /// the separator instead.
    /// </summary>
    String created_selected_texture_name(String strTextureName)
    {
        String  o_strTextureName = String.Empty;
        
        String  s = "/";
        int idx = strTextureName.LastIndexOf("/");
        int idx2 = strTextureName.LastIndexOf("\\");               
        if(idx == -1 && idx2 == -1)
        {
            o_strTextureName = "selected_" + strTextureName;
        }
        else
        {
            if(idx2 != -1)
            {
                s = "\\";
            }  
            String path = Path.GetDirectoryName(strTextureName) + s;
            String file = "selected_" + Path.GetFileName(strTextureName);
            o_strTextureName = path + file;
        }
        
        return o_strTextureName;
    }
    /// <summary>
    /// Builds the scene in steps separated by yield return null. Each step has its own try/catch;
    /// on failure it logs and ends the coroutine, leaving whatever was already created until
    /// StopBuild or the next StartBuild. Order matters: project and user come first, then the
    /// resource and component indexes, then scene_begin, and only after that any dock item.
    /// </summary>
    IEnumerator co_build()
    {             
        // -----------------------------------------------------------------
        // Load project
        // -----------------------------------------------------------------
        syvelin.JSONNode jsonRoot           = null;
        try
        {
            // This step runs inside StartBuild itself, so a missing project is logged during that
            // call.
            jsonRoot                    = syvelin.JSON.Parse(syvelin.Storage.Data.Eden.LoadProject(m_dbPath));
            
            if(jsonRoot == null)
            {
                throw new syvelin.syvelinException(syvelin.EError.Failed,"No Main Data Found.");
            }            
		}
		catch(System.Exception e)
		{
            syvelin.Console.WriteLine(e);
            yield break;
		}
        yield return null;
        // get User ------------------------------------------------------
        syvelin.JSONNode jsonUser           = null;
        try
        {
            syvelin.JSONNode jsonUsers      = jsonRoot["Users"].AsArray;
            // Exact, case-sensitive match on name; entries with an empty name are skipped.
            // jsonUser stays null after the loop unless a match broke out of it.
            for(int i = 0;i<jsonUsers.Count;i++)
            {
                jsonUser                = jsonUsers[i];
                String strUsername      = (String)jsonUser["name"];
                if(!String.IsNullOrEmpty(strUsername))
                {
                    if(strUsername.Equals(m_userName))
                    {
                        break;
                    }
                    else
                    {
                        jsonUser        = null;
                    }
                }
                else
                {
                    jsonUser            = null;
                }
            }
            
            if(jsonUser == null)
            {
                throw new syvelin.syvelinException(syvelin.EError.Failed,"User " + m_userName + " Not Found.");
            }
		}
		catch(System.Exception e)
		{
            syvelin.Console.WriteLine(e);
            yield break;
		}
        yield return null;        
        
        // obtain resources stream
        // -----------------------------------------------------------------
        Dictionary<String,String>     
                                        resourcesDictionary     = new Dictionary<String, String>();       
        try
        {
            // Icon sheets map id to path; empty ids are skipped, and for a repeated id the first
            // path wins.
            syvelin.JSONArray jsonIconsPans = jsonRoot["Application"]["iconsPans"].AsArray; 
            for(int k = 0;k<jsonIconsPans.Count;k++)
            {
                syvelin.JSONNode jsonIconPan    = jsonIconsPans[k];
                String id                   = (String)jsonIconPan["id"];
                String path                 = (String)jsonIconPan["path"];
                if(id.Length == 0) continue;
                if(!resourcesDictionary.ContainsKey(id))
                {
                    resourcesDictionary.Add(id,path);
                }
            }
            
            // Map backgrounds are indexed too, keyed by their full './...' string and pointing to
            // the path with the leading two characters removed.
            syvelin.JSONArray jsonUINodes   = jsonUser["UI"].AsArray;
            int t                       = 0;
            while(t < jsonUINodes.Count)
            {
                // map backgrounds of the tabs
                syvelin.JSONNode jsonUINode     = jsonUINodes[t];
                syvelin.JSONArray jsonMaps      = jsonUINode["maps"].AsArray;
                for(int u=0;u<jsonMaps.Count;u++)
                {
                    syvelin.JSONNode jsonMap        = jsonMaps[u];
                    String strBackground        = (String)jsonMap["background"];
                    if(String.IsNullOrEmpty(strBackground)) continue;
                    String path                 = strBackground.Substring("./".Length);
                    if(strBackground.Length == 0) continue;
                    if(!resourcesDictionary.ContainsKey(strBackground))
                    {
                        resourcesDictionary.Add(strBackground,path);
                    }
                }
                t++;
            }
        }
        catch(System.Exception e)
        {
			syvelin.Console.WriteLine(e);	
			yield break;		
        }
        yield return null;
        // obtain components
        // -----------------------------------------------------------------
        Dictionary<String,syvelin.JSONNode> 
                                        mapComponents           = new Dictionary<string, syvelin.JSONNode>();
        try
        {
            syvelin.JSONArray   jsonComponents  = jsonRoot["Components"].AsArray;
            int             t               = 0;
            while(t < jsonComponents.Count)
            {
                syvelin.JSONNode jsonComponent  = jsonComponents[t];
                // Components are keyed by their UId as text; Add throws on a repeated UId, which
                // ends the build at this step.
                mapComponents.Add((String)jsonComponent["UId"], jsonComponent);
                t++;
            }
        }
        catch(System.Exception e)
        {
			syvelin.Console.WriteLine(e);	
			yield break;		
        }
        yield return null;        
        // -------------------------------------------------------------
        // obtain user's UI
        syvelin.JSONNode jsonLogout = null;
        syvelin.JSONArray jsonUserUI = null;
        try
        {
            // Get property defaults
            int leftBarPixel                = jsonUser["leftBar"].AsInt;
            int topBarPixel                 = jsonUser["topBar"].AsInt;
            // A missing or zero bar size falls back to 230 px for the left bar and 180 px for the
            // top bar.
            if(leftBarPixel == 0) leftBarPixel = 230;
            if(topBarPixel==0) topBarPixel = 180;
            
            m_mainDockFlip                  = jsonUser["flipLeftBar"].AsBool;
            m_tabFlip                       = jsonUser["flipTopBar"].AsBool;

            Color colorMask                 = Color.black;

            // barAlpha is a percentage turned into two hex digits: '50' gives (int)(255 x 0.5) =
            // 127, written '7F'. A missing or non-numeric value gives 'FF'.
            String strBarAlpha              = (String)jsonUser["barAlpha"];
            if(String.IsNullOrEmpty(strBarAlpha))
            {
                strBarAlpha  = "FF";
            }
            else
            {
                int val = 0;
                if(int.TryParse(strBarAlpha, out val))
                {
                    val = (int)(255f * (val/100f));
                    strBarAlpha  = val.ToString("X2");
                }
                else
                {
                    strBarAlpha  = "FF";
                }
            }

            String strBarColor              = (String)jsonUser["barColor"];
            if(!String.IsNullOrEmpty(strBarColor))
            {
                // The hex string is barColor followed by the alpha digits. A bar colour also sets
                // the blur mask weight to 0 with a black mask colour.
                colorMask                   = syvelinMathUtility.ColorFromHex(strBarColor + strBarAlpha);
                m_mainDockColor             = colorMask;
                syvelinGui3dSystem.blurMaskColorWeight  = 0f;
                syvelinGui3dSystem.blurMaskColor        = Color.black;
            }
            
            // Calculate padding for Tabs
            
            Vector2 canvas              = new Vector2(jsonUser["canvas"]["w"].AsInt,jsonUser["canvas"]["h"].AsInt);
            
            String  strBGImage          = (String)jsonUser["backgroundImage"];
            
            float mainDockSize          = m_mainDockSize.x;
            float tabsSize              = m_tabsSize.y;
            
            // Kept for the logout step at the end; a missing entry means no logout item is added.
            jsonLogout                  = jsonUser["logoutIcon"];
            
            // The system default background is used unless the user names an image that loads.
            Texture2D oTextureBackground     = syvelinGui3dSystem.defaultBackgroundTexture;
            if(!String.IsNullOrEmpty(strBGImage))
            {
                strBGImage = strBGImage.Replace("../","/");
                if(strBGImage.Length > 0) 
                {
                    if(!m_mapTextures.ContainsKey(strBGImage))
                    {
                        byte[] data = syvelin.Storage.Data.Eden.LoadImage(m_dbPath,strBGImage,true);
                        if(data == null)
                        {
                            throw new syvelin.syvelinException(syvelin.EError.Failed,"Image resource " + strBGImage + " Not Found.");
                        }
                        oTextureBackground = syvelinResourcesBuilder.BuildTexture2D(data);
                        m_mapTextures.Add(strBGImage,oTextureBackground);
                    }
                    else
                    {
                        oTextureBackground = m_mapTextures[strBGImage];
                    }
                }
            }
            
            // Bar sizes become fractions of the canvas, replacing the values copied above: 230 px
            // of 1920 gives 0.12, and 180 px of 1080 gives 0.167.
            mainDockSize                = leftBarPixel / canvas.x;
            tabsSize                    = topBarPixel / canvas.y;
            
            // Font scale is 1 for bars wider than a fifth of the canvas, otherwise Lerp(0, 0.8,
            // size / 0.2). A bar of 0.12 gives 0.48 and 0.167 gives 0.67; exactly 0.2 gives 0.8.
            if(mainDockSize / 0.2f > 1f)
            {
                m_mainDockFontScale     = 1f;
            }
            else
            {
                m_mainDockFontScale     = Mathf.Lerp(0f,0.8f,mainDockSize / 0.2f);
            }
            
            if(tabsSize / 0.2f > 1f)
            {
                m_tabFontScale          = 1f;
            }
            else
            {
                m_tabFontScale          = Mathf.Lerp(0f,0.8f,tabsSize / 0.2f);
            }
            
            // scene_begin needs the flips and dock colour set above, and it creates the dock that
            // every dock item below is added to.
            scene_begin(canvas, mainDockSize, tabsSize, oTextureBackground);

            // Get contained UI
            jsonUserUI                  = jsonUser["UI"].AsArray;
            if(jsonUserUI == null)
            {
                throw new syvelin.syvelinException(syvelin.EError.Failed, "No UI data for user " + m_userName);
            }
        }
        catch(System.Exception e)
        {
			syvelin.Console.WriteLine(e);
			yield break;		
        }
        yield return null;
        int iconsCount = 0; 
        // Started here and completed per dock item below, so it is ready before scene_end can
        // report navigator changes.
        m_navigatorRanges = "{";
        // Main dock
        for(int i=0;i<jsonUserUI.Count;i++)
        {
            syvelin.JSONNode jsonUINode = null;
            syvelin.JSONArray aMaps     = null;
            syvelinIGui3dTabListController 
                                    oTabListController = null;
                            
            String strResourceTextureName = null;
            String strResourceTextureSelectedName = null;

            float fScaleFactor              = 1f;
            
            try
            {
                jsonUINode                  = jsonUserUI[i];
                // iconsCount numbers dock items from 1 in the ranges string.
                iconsCount++;
                m_navigatorRanges           += iconsCount + ":";                
                // DOCK
                String strName              = (String)jsonUINode["name"];
                String strSource            = (String)jsonUINode["icon"]["srcId"];
                bool bEnableColors          = jsonUINode["icon"]["enableColors"].AsBool;
                fScaleFactor                = jsonUINode["icon"]["scaleFactor"].AsFloat;
                Color rgbColor              = new Color32((byte)jsonUINode["icon"]["color"]["R"].AsInt, 
                                                            (byte)jsonUINode["icon"]["color"]["G"].AsInt, 
                                                            (byte)jsonUINode["icon"]["color"]["B"].AsInt, 
                                                            255);
                if(!bEnableColors) rgbColor = Color.white;
                
                Vector2 v2Position          = new Vector2(jsonUINode["icon"]["position"]["x"].AsInt,
                                                          jsonUINode["icon"]["position"]["y"].AsInt);
                
                Vector2 v2Size              = new Vector2(jsonUINode["icon"]["size"]["w"].AsInt,
                                                          jsonUINode["icon"]["size"]["h"].AsInt);

                Texture2D oTexture = null;
                // srcId must be in resourcesDictionary; the indexer throws otherwise, and the
                // build ends.
                strResourceTextureName      = resourcesDictionary[strSource];
                strResourceTextureSelectedName = null;
                if(!String.IsNullOrEmpty(strResourceTextureName))
                {
                    // The selected-state variant sits next to the icon sheet with a 'selected_'
                    // prefix. It is optional: a failed load stores null instead of ending the
                    // build.
                    strResourceTextureSelectedName = created_selected_texture_name(strResourceTextureName);
                    if(!m_mapTextures.ContainsKey(strResourceTextureName))
                    {
                        byte[] data = syvelin.Storage.Data.Eden.LoadImage(m_dbPath,strResourceTextureName,true);
                        if(data == null)
                        {
                            throw new syvelin.syvelinException(syvelin.EError.Failed,"Image resource " + strResourceTextureName + " Not Found.");
                        }
                        oTexture = syvelinResourcesBuilder.BuildTexture2D(data);
                        m_mapTextures.Add(strResourceTextureName,oTexture);
                    }
                    else
                    {
                        oTexture = m_mapTextures[strResourceTextureName];
                    }
                }
                Texture2D oTextureSelected = null;
                if(!String.IsNullOrEmpty(strResourceTextureSelectedName))
                {
                    if(!m_mapTextures.ContainsKey(strResourceTextureSelectedName))
                    {
                        byte[] data = syvelin.Storage.Data.Eden.LoadImage(m_dbPath,strResourceTextureSelectedName,true);
                        if(data != null)
                        {
                            oTextureSelected = syvelinResourcesBuilder.BuildTexture2D(data);
                        }
                        // Cached even when nothing was loaded, so a missing selected texture is
                        // looked up only once per build.
                        m_mapTextures.Add(strResourceTextureSelectedName,oTextureSelected);
                    }
                    else
                    {
                        oTextureSelected = m_mapTextures[strResourceTextureSelectedName];
                    }
                }
                
                // Region of the icon sheet; it is applied to the dock item after creation,
                // overriding the full-texture mapping set there.
                Vector2[] uv                = syvelinResourcesBuilder.BuildQuadUVCoordinatesFromEveManagerData(oTexture.width, oTexture.height, v2Position, v2Size);
                
                Vector3 size                = new Vector3(fScaleFactor,fScaleFactor,0f);
		        syvelinIGui3dItem oItemDock     = scene_add_item_to_dock(strName,size,rgbColor, oTexture, oTextureSelected);
                oItemDock.mesh.textureSize  = new Vector2(v2Size.x / oTexture.width,
                                                          v2Size.y / oTexture.height);
                oItemDock.mesh.textureOffset
                                            = uv[1];
		        // The tab list is created right after its dock item, so m_mapTabs keys exist in
		        // dock order.
		        oTabListController          = scene_add_tablist_to_item_maindock(oItemDock);
		        
		        // TABS
                aMaps                       = jsonUINode["maps"].AsArray;
            }
            catch(System.Exception e)
            {
                syvelin.Console.WriteLine(e);
                yield break;
            }
            // Yields after each dock item's header, so its tabs are built in later frames.
            yield return null;
            int tabCount = 0;
            int t   = 0;
            while(t < aMaps.Count)
            {
                syvelin.JSONNode jsonMapNode    = null;
                syvelinIGui3dItem oTabBackground = null;
                try
                {                	
                    jsonMapNode             = aMaps[t];
                    // tabCount counts every map entry, including ones whose build fails, and ends
                    // up in the ranges string.
                    tabCount++;                    
                    // Tab map
                    String strMapName       = (String)jsonMapNode["name"];
                    String strMapBackground = (String)jsonMapNode["background"];
                    bool bMapTrasparent     = jsonMapNode["trasparent"].AsBool;
                    bool bMapImageVisible   = jsonMapNode["imageVisible"].AsBool;
                    Color rgbMapColor       = new Color32((byte)jsonMapNode["color"]["R"].AsInt, 
                                                          (byte)jsonMapNode["color"]["G"].AsInt, 
                                                          (byte)jsonMapNode["color"]["B"].AsInt, 
                                                          255);
                    
                    String strMapIconSource = (String)jsonMapNode["icon"]["srcId"];
                    float fMapIconScaleFactor
                                            = jsonMapNode["icon"]["scaleFactor"].AsFloat;
                    bool bMapIconEnableColors 
                                            = jsonMapNode["icon"]["enableColors"].AsBool;
                    Color rgbMapIconColor   = new Color32((byte)jsonMapNode["icon"]["color"]["R"].AsInt, 
                                                          (byte)jsonMapNode["icon"]["color"]["G"].AsInt, 
                                                          (byte)jsonMapNode["icon"]["color"]["B"].AsInt, 
                                                          255);
                    if(!bMapIconEnableColors) rgbMapIconColor = Color.white;
                                                          
                    Vector2 v2MapIconPosition
                                            = new Vector2(jsonMapNode["icon"]["position"]["x"].AsInt,
                                                          jsonMapNode["icon"]["position"]["y"].AsInt);
                    
                    Vector2 v2MapIconSize   = new Vector2(jsonMapNode["icon"]["size"]["w"].AsInt,
                                                          jsonMapNode["icon"]["size"]["h"].AsInt);
                    
                    Texture2D oTabTexture = null;
                    strResourceTextureSelectedName = null;
                    // Tab icons use the same id lookup as dock icons; a missing id throws and ends
                    // the build.
                    strResourceTextureName      = resourcesDictionary[strMapIconSource];
                    if(!String.IsNullOrEmpty(strResourceTextureName))
                    {
                        strResourceTextureSelectedName = created_selected_texture_name(strResourceTextureName);
                        if(!m_mapTextures.ContainsKey(strResourceTextureName))
                        {
                            byte[] data = syvelin.Storage.Data.Eden.LoadImage(m_dbPath,strResourceTextureName,true);
                            if(data == null)
                            {
                                throw new syvelin.syvelinException(syvelin.EError.Failed,"Image resource " + strResourceTextureName + " Not Found.");
                            }
                            oTabTexture = syvelinResourcesBuilder.BuildTexture2D(data);
                            m_mapTextures.Add(strResourceTextureName,oTabTexture);
                        }
                        else
                        {
                            oTabTexture = m_mapTextures[strResourceTextureName];
                        }
                    }
                    Texture2D oTabTextureSelected = null;
                    if(!String.IsNullOrEmpty(strResourceTextureSelectedName))
                    {
                        if(!m_mapTextures.ContainsKey(strResourceTextureSelectedName))
                        {
                            byte[] data = syvelin.Storage.Data.Eden.LoadImage(m_dbPath,strResourceTextureSelectedName,true);
                            if(data != null)
                            {
                                oTabTextureSelected = syvelinResourcesBuilder.BuildTexture2D(data);
                            }
                            m_mapTextures.Add(strResourceTextureSelectedName,oTabTextureSelected);
                        }
                        else
                        {
                            oTabTextureSelected = m_mapTextures[strResourceTextureSelectedName];
                        }
                    }                    
                    Vector2[] uvTab             = syvelinResourcesBuilder.BuildQuadUVCoordinatesFromEveManagerData(oTabTexture.width, oTabTexture.height, v2MapIconPosition, v2MapIconSize);
                    
                    Vector3 sizeTab             = new Vector3(fScaleFactor,fScaleFactor,0f);
		            syvelinIGui3dItem oTab          = scene_add_tab_to_tabList(oTabListController,strMapName,sizeTab,rgbMapIconColor, oTabTexture, oTabTextureSelected);
                    oTab.mesh.textureSize       = new Vector2(v2MapIconSize.x / oTabTexture.width,
                                                              v2MapIconSize.y / oTabTexture.height);
                    oTab.mesh.textureOffset     = uvTab[1];

                    Texture2D oBGTexture = null;
                    if(!String.IsNullOrEmpty(strMapBackground) 
                        && resourcesDictionary.ContainsKey(strMapBackground))
                    {
                        strResourceTextureName      = resourcesDictionary[strMapBackground];
                        if(!String.IsNullOrEmpty(strResourceTextureName))
                        {
                            if(!m_mapTextures.ContainsKey(strResourceTextureName))
                            {
                                byte[] data = syvelin.Storage.Data.Eden.LoadImage(m_dbPath,strResourceTextureName,true);
                                if(data == null)
                                {
                                    throw new syvelin.syvelinException(syvelin.EError.Failed,"Image resource " + strResourceTextureName + " Not Found.");
                                }
                                oBGTexture = syvelinResourcesBuilder.BuildTexture2D(data);
                                // Clamp keeps a background image from repeating at its edges.
                                oBGTexture.wrapMode = TextureWrapMode.Clamp;
                                m_mapTextures.Add(strResourceTextureName,oBGTexture);
                            }
                            else
                            {
                                oBGTexture = m_mapTextures[strResourceTextureName];
                            }
                        }
                    }

		            // The background is created even without an image; a map background missing
		            // from the index simply means no image child.
		            oTabBackground              = scene_add_background_to_tab(oTabListController, oTab, strMapName,rgbMapColor, bMapTrasparent, bMapImageVisible, oBGTexture);
		            
		        }
                catch(System.Exception e)
                {
                    syvelin.Console.WriteLine(e);
                    yield break;
                }
                yield return null;
		        
                // Each placed component takes the next z: -1, -2, -3, ... so components on one
                // background never share a depth. Skipped components use no depth.
                float Zdepth                = -1f;
                syvelin.JSONArray aComponents   = null;
                try
                {
                    aComponents                 = jsonMapNode["components"].AsArray;
                    for(int z=0;z<aComponents.Count;z++)
                    {
                        syvelin.JSONNode jsonCompNode   = aComponents[z];
                        
                        // COMPONENT OVERRIDE ------
                        // NAME
                        String strMapCompName       = (String)jsonCompNode["name"];
                        
                        // SCALE FACTOR
                        float fMapCompScaleFactor            = jsonCompNode["scaleFactor"].AsFloat;
                        float fMapCompScaleFactorWidth       = jsonCompNode["scaleFactorWidth"].AsFloat;
                        float fMapCompScaleFactorHeight      = jsonCompNode["scaleFactorHeight"].AsFloat;
                        
                        // VIEWMODE
                        int    iViewMode            = jsonCompNode["viewmode"].AsInt;

                        // REFERENCE
                        String strMapCompReference  = (String)jsonCompNode["reference"];
                        
                        // POSITION
                        Vector2 v2MapCompPixelPosition
                            = new Vector2(jsonCompNode["position"]["x"].AsInt,
                                          jsonCompNode["position"]["y"].AsInt);
                        
                        // COMPONENT ITEM --
                        syvelinGui3dButton oComponent = null;
                        // Placements whose reference is not among the project components are
                        // skipped without ending the build.
                        syvelin.JSONNode    componentRefNode = mapComponents.ContainsKey(strMapCompReference) ? mapComponents[strMapCompReference] : null;
                        
                        // The placement's pixel size and tint come from its first icon.
                        Vector2 v2MapCompPixelSize
                            = new Vector2(jsonCompNode["icons"][0]["size"]["w"].AsInt,
                                          jsonCompNode["icons"][0]["size"]["h"].AsInt);

                        bool bCompEnableColors          = jsonCompNode["icons"][0]["enableColors"].AsBool;
                        Color rgbCompColor              = new Color32((byte)jsonCompNode["icons"][0]["color"]["R"].AsInt, 
                                                                      (byte)jsonCompNode["icons"][0]["color"]["G"].AsInt, 
                                                                      (byte)jsonCompNode["icons"][0]["color"]["B"].AsInt, 
                                                                      255);
                        if(!bCompEnableColors) rgbCompColor = Color.white;
                                                                      
                        if(mapComponents.ContainsKey(strMapCompReference))
                        {                            
                            oComponent = create_component(resourcesDictionary,
                                                          mapComponents,
                                                          componentRefNode,
                                                          jsonCompNode, 
                                                          strMapCompName,
                                                          rgbCompColor,
                                                          fMapCompScaleFactor, 
                                                          fMapCompScaleFactorWidth,
                                                          fMapCompScaleFactorHeight, 
                                                          (syvelinEEdenConponentGuiViewMode)iViewMode);
                        }
                        
                        if(oComponent != null)
                        {
                            scene_add_component_to_tab_background(oTabBackground, oComponent,
                                                                  v2MapCompPixelPosition, v2MapCompPixelSize,
                                                                  fMapCompScaleFactor, fMapCompScaleFactorWidth, fMapCompScaleFactorHeight, Zdepth);
                            Zdepth--;
                        }
                    }
                }
                catch(System.Exception e)
                {
                    syvelin.Console.WriteLine(e);
                    yield break;
                }
                // Yields after each tab's components, so large maps are spread over several
                // frames.
                yield return null;
                t++;
            }
            // Closes this dock item's entry in the ranges string with its tab count.
            m_navigatorRanges += tabCount + ",";
		}
        
        // ADD LOGOUT ICON
        try
        {
            if(jsonLogout != null)
            {
                String strName              = "Logout";
                String strSource            = (String)jsonLogout["srcId"];
                // The logout icon is read the same way as a dock icon, but without a
                // selected-state variant.
                float  fScaleFactor         = jsonLogout["scaleFactor"].AsFloat;
                bool   bEnableColors        = jsonLogout["enableColors"].AsBool;
                Color rgbColor              = new Color32((byte)jsonLogout["color"]["R"].AsInt, 
                                                            (byte)jsonLogout["color"]["G"].AsInt, 
                                                            (byte)jsonLogout["color"]["B"].AsInt, 
                                                            255);
                if(!bEnableColors) rgbColor = Color.white;
                
                Vector2 v2Position          = new Vector2(jsonLogout["position"]["x"].AsInt,
                                                          jsonLogout["position"]["y"].AsInt);
                
                Vector2 v2Size              = new Vector2(jsonLogout["size"]["w"].AsInt,
                                                          jsonLogout["size"]["h"].AsInt);
                Texture2D oTexture          = null;
                String strResourceTextureName    = resourcesDictionary[strSource];
                if(!String.IsNullOrEmpty(strResourceTextureName))
                {
                    if(!m_mapTextures.ContainsKey(strResourceTextureName))
                    {
                        byte[] data = syvelin.Storage.Data.Eden.LoadImage(m_dbPath,strResourceTextureName,true);
                        if(data == null)
                        {
                            throw new syvelin.syvelinException(syvelin.EError.Failed,"Image resource " + strResourceTextureName + " Not Found.");
                        }
                        oTexture = syvelinResourcesBuilder.BuildTexture2D(data);
                        m_mapTextures.Add(strResourceTextureName,oTexture);
                    }
                    else
                    {
                        oTexture = m_mapTextures[strResourceTextureName];
                    }
                }
                
                Vector2[] uv                    = syvelinResourcesBuilder.BuildQuadUVCoordinatesFromEveManagerData(oTexture.width, oTexture.height, v2Position, v2Size);
                Vector3 size                    = new Vector3(fScaleFactor,fScaleFactor,0f);
                // Created with an empty label; only the GameObject is named Logout.
                syvelinIGui3dItem oItemDock         = scene_add_logout_item_to_maindock(String.Empty,size,rgbColor,oTexture);
                oItemDock.gameObject.name       = strName;
                oItemDock.mesh.textureSize      = new Vector2(v2Size.x / oTexture.width,
                                                              v2Size.y / oTexture.height);
                oItemDock.mesh.textureOffset    = uv[1];
                
                oItemDock.selectionCallbacks.onClickedCallback += new syvelinSelectionCallbacks.syvelinOnClickedCallback(on_logout_clicked);
            }
            
            // on_navigator_change is hooked only when navigator targets exist; without them,
            // navigator changes go to external listeners only.
            if(m_uiNavigatorEdenSids.Count > 0)
            {
                m_onNavigatorChangeCallback += new PtrOnNavigatorChangeCallback(on_navigator_change);
            }
                        
            // scene_end runs last, after the logout item, so the dock is laid out with every item
            // before the first selection.
            scene_end();
            
		}
		catch(System.Exception e)
		{
            syvelin.Console.WriteLine(e);
            yield break;
		}
        
        yield break;
    }
    
    public delegate void            PtrOnDestroyCallback(syvelinIEdenScenePlantController   scene);
    public delegate void            PtrOnEndBuildCallback(syvelinIEdenScenePlantController  scene);
    public delegate void            PtrOnLogoutCallback(syvelinIEdenScenePlantController   scene);
    /// <summary>
    /// x is the tab index and y the dock index, both from 0, with x -1 when there is no current
    /// tab. bUser is false for reports raised while scene_set_navigator runs, and true for clicks
    /// and gestures.
    /// </summary>
    public delegate void            PtrOnNavigatorChangeCallback(syvelinIEdenScenePlantController    scene, bool bUser, int x, int y);
    public delegate void            PtrOnStartBuildCallback(syvelinIEdenScenePlantController    scene);
}
