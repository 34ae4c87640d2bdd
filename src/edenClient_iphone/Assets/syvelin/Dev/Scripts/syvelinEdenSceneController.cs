/*
 * Runs the path from the login list to a built scene: a 3D login list backed by stored settings, a
 * network client, and one scene plant built from the database the client downloads. Init connects
 * the login view and client callbacks and must run before any other member, since they all use
 * m_loginView and m_client. Picking a login starts the driver; progress is shown on that login's
 * label; when the database is ready its address is saved and a scene is built from the file, and
 * incoming frames are then passed into that scene. Logout or stop halts the driver, destroys the
 * scene and shows the login list again.
 */
using System;
using System.Collections.Generic;
using syvelin;
using syvelin.Unity;
using UnityEngine;
using syvelin.Eden;

public class syvelinEdenSceneController : syvelinIEdenSceneController
{
	// Private Members
	syvelinIGui3dLogin2ItemController m_firstFavoriteLogin = null;
	/// <summary>
	/// Parent transform for the login view, the client object and every scene object created here.
	/// </summary>
	Transform m_parent = null;
	syvelinEdenClient m_client = null;
	/// <summary>
	/// The one live scene, or null; scene_create replaces it and the frame handler checks it before
	/// dispatching.
	/// </summary>
	syvelinEdenScenePlant m_scene = null;
	syvelinIGui3dLogin2Controller m_loginView = null;
	/// <summary>
	/// Off by default; ConnectFirstFavoriteLogin connects only when this is true.
	/// </summary>
	bool m_bAutoConnect = false;

	// Public Methods
	public syvelinEdenSceneController()
	{
	}
	public syvelinIGui3dLogin2Controller login
	{
		get { return m_loginView; }
	}
	public syvelinIEdenClientController client
	{
		get { return m_client.syvelinController; }
	}
	public bool autoConnect
	{
		get { return m_bAutoConnect; }
		set { m_bAutoConnect = value; }
	}
	/// <summary>
	/// Connects with the saved host, user and password of the single favorite login on fixed port
	/// 18000; needs Init to have run and autoConnect set.
	/// </summary>
	public void ConnectFirstFavoriteLogin()
	{
		try
		{
			if (m_bAutoConnect == true)
			{
				if (m_firstFavoriteLogin != null)
				{
					m_client.syvelinController.driver.Start(m_firstFavoriteLogin.properties.host, 18000,
														m_firstFavoriteLogin.properties.user, m_firstFavoriteLogin.properties.password);
				}
			}
		}
		catch (Exception e)
		{
			syvelin.Console.WriteLine(e);
		}
	}
	/// <summary>
	/// Builds a scene straight from a database file in the user data folder under the user name
	/// "demomap", with no network download.
	/// </summary>
	public void BuildDemoScene()
	{
		try
		{
			string text = Globals.DirectoryUserData + Globals.DirectorySeparatorChar;
			scene_create(text + "0f69f3fa20a5ee314cef38e8845c9d675f0b78a9.eden", "demomap");
		}
		catch (Exception e)
		{
			syvelin.Console.WriteLine(e);
		}
	}
	/// <summary>
	/// Each step runs inside one try, so an exception part way through is only logged and leaves
	/// the later members null.
	/// </summary>
	public void Init(Transform oParent)
	{	
		try
		{
			m_parent = oParent;
			m_loginView = syvelinGui3dSystem.Create3dLogin2().syvelinController;
			m_loginView.item.gameObject.name = "m_loginView";
			m_loginView.item.transform.parent = m_parent;
			// Height 2 and depth 0; the width comes from login_width, at most 1.5.
			m_loginView.item.size = new Vector3(login_width(), 2.0f, 0.0f);
			m_loginView.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
			m_loginView.onAddCallback += login_onAddLogin;
			m_loginView.onRemoveCallback += login_onRemoveLogin;
			m_loginView.onChangedCallback += login_onChangeLogin;
			m_loginView.onFavoriteCallback += login_onFavorite;
			m_loginView.onStartLoginCallback += login_onStart;
			m_loginView.onStopLoginCallback += login_onStop;
			// parse db for logins
			login_load_from_db();

			m_client = syvelinBuilder.BuildEdenClient();
			m_client.gameObject.name = "m_client";
			m_client.gameObject.transform.parent = m_parent;
			// z of -1 in the parent's space, one unit apart from the login view.
			m_client.gameObject.transform.localPosition = new Vector3(0, 0, -1);			
			syvelinIEdenClientController driver = m_client.syvelinController;
			driver.onResolveIP += client_onResolveIP;
			driver.driver.onStartCallback += client_onStartCallback;
			driver.driver.onStopCallback += client_onStopCallback;
			driver.driver.onConnectedCallback += client_onConnectedCallback;
			driver.driver.onDonwloadingDbCallback += client_onDonwloadingDbCallback;
			driver.driver.onDbReadyCallback += client_onDbReadyCallback;
			driver.driver.onRefreshCallback += client_onRefreshCallback;
			driver.driver.onErrorCallback += client_onErrorCallback;
			driver.driver.onFrameCallback += client_onFrameCallback;
		}
		catch (Exception e)
		{
			syvelin.Console.WriteLine(e);
		}
	}
	public void Term()
	{
		m_client.syvelinController.driver.Stop();
		
		scene_destroy();
		UnityEngine.Object.Destroy(m_loginView.item.gameObject);
		UnityEngine.Object.Destroy(m_client.gameObject);
		m_client = null;
	}

	// Private Methods
	void client_onResolveIP(syvelinIEdenClientController oObj, string ip)
	{
		if (m_client.syvelinController.driver.isConnected == false)
		{
			m_client.syvelinController.driver.Stop();
			m_client.syvelinController.driver.Start(ip, 18000, m_client.syvelinController.driver.user, m_client.syvelinController.driver.password);
		}
	}
	// NETWORK
	void client_onStartCallback(DriverEve sender)
	{
		// The login started before the current one gets a "Stop ?" label, and the current one
		// shows "Connecting...".
		if (m_loginView.previousLogin != null)
		{
			m_loginView.previousLogin.slideItem.text.text = "Stop ?";
		}
		if (m_loginView.currentLogin != null)
		{
			m_loginView.currentLogin.slideItem.text.text = "Connecting...";
			m_loginView.currentLogin.slideItem.text.Update();
		}
	}
	void client_onStopCallback(DriverEve sender)
	{
	}
	void client_onConnectedCallback(DriverEve sender, TcpClient.EState eState, object info)
	{
	}

	// DOWNLOAD DB
	void client_onDonwloadingDbCallback(DriverEve sender, TcpClientEve.IDownloadConfiguration iDonwload)
	{
		// The percentage is a fraction: 0.437 becomes 43.7, and the int cast cuts it to "Sync 43
		// %".
		if (m_loginView.currentLogin != null)
		{
			m_loginView.currentLogin.slideItem.text.text = "Sync " + (int)(iDonwload.percentage*100.0f) + " %";
			m_loginView.currentLogin.slideItem.text.Update();
		}
	}
	/// <summary>
	/// Runs once the database file is downloaded: stores how to reach this server under the login's
	/// name, hides the login list, then builds the scene from that file for the reported user.
	/// </summary>
	void client_onDbReadyCallback(DriverEve sender, string strDbFile, string strUser)
	{
		try
		{
			if (m_loginView.currentLogin != null)
			{
				// Saved under the login name so login_onStart can read back the serial later.
				db_save_data(m_loginView.currentLogin.properties.name, m_client.syvelinController.driver.serial, 
							 m_client.syvelinController.driver.address, m_client.syvelinController.driver.port);
				m_loginView.currentLogin.slideItem.text.text = "Building Scene...";
				m_loginView.currentLogin.slideItem.text.Update();
				// The label is pushed through Update twice: first with "Building Scene...", then
				// back to the plain login name.
				m_loginView.currentLogin.slideItem.text.text = m_loginView.currentLogin.properties.name;
				m_loginView.currentLogin.slideItem.text.Update();
				m_loginView.item.isActive = false;
			}
			// Runs even when no current login is set; only the label and saved data depend on it.
			scene_create(strDbFile, strUser);
		}
		catch (Exception e)
		{
			syvelin.Console.WriteLine(e);
		}
	}
	void client_onRefreshCallback(DriverEve sender)
	{
		m_scene.syvelinController.RefreshValues();
	}
	void client_onErrorCallback(DriverEve sender, TcpClient.EType eType, TcpClient.EState eState, object info)
	{
	}
	/// <summary>
	/// Frames that arrive while no scene exists are dropped; scene_destroy clears m_scene at once,
	/// so frames stop before Unity removes the object at frame end.
	/// </summary>
	void client_onFrameCallback(DriverEve sender, IFrame iFrame)
	{
		try
	 	{
			if (m_scene != null)
			{
				m_scene.syvelinController.DispatchData(iFrame);
			}
		}
		catch (Exception e)
		{
			syvelin.Console.WriteLine(e);
		}
	}

	/// <summary>
	/// Only one scene exists at a time, because the previous one is destroyed first. AddComponent
	/// on a new active GameObject runs the plant's Awake at once, so its controller is ready for
	/// the callbacks and StartBuild right away.
	/// </summary>
	void scene_create(string strDbPath, string strUserName="unknown")
	{
		try
		{
			scene_destroy();
			// The object is named after the user, for example "m_scene_demomap".
			GameObject oTemp = new GameObject("m_scene_"+strUserName);
			oTemp.transform.parent = m_parent;
			m_scene = oTemp.AddComponent<syvelinEdenScenePlant>();
			syvelinIEdenScenePlantController driver = m_scene.syvelinController;
			driver.onStartBuildCallback += scene_onStartBuild;
			driver.onEndBuildCallback += scene_onEndBuild;
			driver.onLogoutCallback += scene_onLogout;
			driver.StartBuild(m_client.syvelinController, strDbPath, strUserName);
		}
		catch (Exception e)
		{
			syvelin.Console.WriteLine(e);
		}
	}
	/// <summary>
	/// Object.Destroy is deferred to the end of the frame, while m_scene is cleared now so later
	/// code sees no scene.
	/// </summary>
	void scene_destroy()
	{
		try
		{
			if (m_scene != null)
			{
				UnityEngine.Object.Destroy(m_scene.gameObject);
				m_scene = null;
			}
		}
		catch (Exception e)
		{
			syvelin.Console.WriteLine(e);
		}
	}
	/// <summary>
	/// The screen may have changed while the scene was up, so the login view is sized and aligned
	/// again before it is shown.
	/// </summary>
	void scene_onLogout(syvelinIEdenScenePlantController scene)
	{
		m_loginView.item.isActive = true;
		m_loginView.item.size = new Vector3(login_width(), 2.0f, 0.0f);
		m_loginView.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
		m_loginView.Update();
		syvelinGui3dSystem.HideModalRegion();
		try
		{
			// Stops the driver before the scene is destroyed, so no more frames are sent to it.
			m_client.syvelinController.driver.Stop();
			scene_destroy();
		}
		catch (Exception e)
		{
			syvelin.Console.WriteLine(e);
		}
	}
	void scene_onStartBuild(syvelinIEdenScenePlantController scene)
	{
	}
	/// <summary>
	/// Once the scene is built, the login view, modal region and message box are hidden and the
	/// scene gets its first value refresh.
	/// </summary>
	void scene_onEndBuild(syvelinIEdenScenePlantController scene)
	{
		m_loginView.item.isActive = false;
		syvelinGui3dSystem.HideModalRegion();
		syvelinGui3dSystem.HideMessageBox(false);
		scene.RefreshValues();
	}
	void db_save_data(string name, string serial, string ip, ushort port)
	{
		try
		{
			// serial + ip+":"+port
			string strData = "{";
			strData += "\"serial\":\""+serial+"\",";
			strData += "\"ip\":\"" + ip + ":" + port+"\"";
			strData += "}";

			syvelin.Storage.Data.Setting.LoginResolve oResolve = new syvelin.Storage.Data.Setting.LoginResolve();
			oResolve.NAME = name;
			oResolve.DATA = strData;
			
			syvelin.Storage.Data.Setting.SaveLoginResolve(oResolve);
		}
		catch (Exception e)
		{
			syvelin.Console.WriteLine(e);
		}
	}
	/// <summary>
	/// Width of the login view in world units, capped at 1.5. The first value is twice the world x
	/// of the screen point at the shorter screen side (for 1136x640, x = 640), on desktop it is
	/// 1.5, and when bView is true it is replaced by the camera's world view width. Both callers
	/// use the default true; a view width of 2.4 returns 1.5 and 1.2 returns 1.2.
	/// </summary>
	float login_width(bool bView = true)
	{
		// hard limit of the login width size
		float textLimit = 1.5f;

		// compute the project Min.Value
		int resolutionMinValue = Mathf.Min(Screen.width, Screen.height);

		// compute the world position of the (resolutionMinValue, 0, 0) --> delta 3d2 login view
		Vector3 screenDelta3d2ViewPos = syvelinGui3dSystem.mainCamera.syvelinCamera.ScreenToWorldPoint(new Vector3(resolutionMinValue, 0.0f, 0.0f));
		float delta3d2ViewWidth = screenDelta3d2ViewPos.x*2.0f;
		
		switch (syvelinSystem.type)
        {
			case DeviceType.Desktop:
				delta3d2ViewWidth = textLimit;
				break;
			default:
				break;
		}
		
		// only view port
		if (bView)
		{
			delta3d2ViewWidth = syvelinGui3dSystem.mainCamera.syvelinCameraWorldViewDelta.x;
		}
		
		if (delta3d2ViewWidth > textLimit)
		{
			delta3d2ViewWidth = textLimit;
		}
		return delta3d2ViewWidth;
	}
	/// <summary>
	/// Hides the login view only while a scene exists.
	/// </summary>
	void login_modal_lost_focus()
	{
		if (m_scene != null)
		{
			m_loginView.item.isActive = false;
		}
	}
	

	/// <summary>
	/// Fills the login view from stored logins: favorites first, then the rest, each group sorted
	/// by name. Names are dictionary keys, so a repeated name makes Add throw; the catch then logs
	/// it and the remaining logins are not added.
	/// </summary>
	void login_load_from_db()
	{
		try
		{
			List<syvelin.Storage.Data.Setting.Login> listLogins = syvelin.Storage.Data.Setting.LoadAllLogins();
			List<syvelin.Storage.Data.Setting.LoginResources> listLoginResources = syvelin.Storage.Data.Setting.LoadAllLoginsResources();
			
			List<String> favoritesKeys = new List<String>();
			List<String> keys = new List<String>();
			
			Dictionary<string, syvelin.Storage.Data.Setting.Login> favoriteLogins = new Dictionary<string, syvelin.Storage.Data.Setting.Login>();
			Dictionary<string, syvelin.Storage.Data.Setting.Login> nativeLogins = new Dictionary<string, syvelin.Storage.Data.Setting.Login>();
			Dictionary<string, syvelin.Storage.Data.Setting.LoginResources> loginResources = new Dictionary<string, syvelin.Storage.Data.Setting.LoginResources>();

			// no logins yet: offer the live demo
			if (listLogins.Count == 0)
			{
				syvelinLogin2ItemProperties properties = new syvelinLogin2ItemProperties();
				properties.name = "Live Demo";
				properties.host = "demo.example";
				properties.user = "demomap";
				properties.password = "<demo-password>";
				properties.favorite = true;
				properties.color = Color.white;
				properties.nameColor = Color.white;
				properties.texture = syvelinGui3dSystem.defaultBackgroundTexture;

				m_loginView.AddLogin(properties);
				throw new syvelinException(EError.NoError, "Live Demo!");
			}

			for (int i = 0; i < listLogins.Count; i++)
			{
				syvelin.Storage.Data.Setting.Login n = listLogins[i];
				syvelinLogin2ItemProperties p = new syvelinLogin2ItemProperties();

				if (n.FAVORITE > 0)
				{
					favoriteLogins.Add(n.NAME, n);
					favoritesKeys.Add(n.NAME);
				}
				else
				{
					nativeLogins.Add(n.NAME, n);
					keys.Add(n.NAME);
				}
			}

			// Resources are matched to logins by name; a login without one gets white colors and
			// the default texture.
			for (int i = 0; i < listLoginResources.Count; i++)
			{
				syvelin.Storage.Data.Setting.LoginResources o = listLoginResources[i];
				loginResources.Add(o.NAME, o);
			}

			favoritesKeys.Sort();
			keys.Sort();

			// favorite logins
			for (int i = 0; i < favoritesKeys.Count; i++)
			{
				syvelin.Storage.Data.Setting.Login n = favoriteLogins[favoritesKeys[i]];
				// colors
				Color lineColor = syvelinMathUtility.CreateRandomColor();
				lineColor.a = 1.0f;
				lineColor = Color.white;

				syvelinLogin2ItemProperties p = new syvelinLogin2ItemProperties();
				p.name = n.NAME;
				p.host = n.HOST;
				p.user = n.USER;
				p.password = n.PASSWORD;
				p.favorite = (n.FAVORITE > 0) ? true : false;
				if (loginResources.ContainsKey(n.NAME))
				{
					// take resources
					syvelin.Storage.Data.Setting.LoginResources o = loginResources[n.NAME];
					p.color = syvelinMathUtility.ColorFromHex(o.COLOR);
					p.nameColor = syvelinMathUtility.ColorFromHex(o.COLORNAME);
					// resources found with null content => default
					if (o.TEXTURE == null)
					{
						p.texture = syvelinGui3dSystem.defaultBackgroundTexture;
					}
					// resources found with content 
					else if (o.TEXTURE.Length > 0)
					{
						p.texture = new Texture2D(0, 0, TextureFormat.RGB24, false);
						p.texture.LoadImage(o.TEXTURE);
					}
					// resources found with empty content => default
					else
					{
						p.texture = syvelinGui3dSystem.defaultBackgroundTexture;
					}
				}
				else
				{	// no resources, default color
					p.color = lineColor;
					p.nameColor = lineColor;
					p.texture = syvelinGui3dSystem.defaultBackgroundTexture;
				}

				// create graphic resources, add login
				syvelinIGui3dLogin2ItemController item = m_loginView.AddLogin(p);
				// remember the first favorite login
				if (m_firstFavoriteLogin == null)
				{
					m_firstFavoriteLogin = item;
				}
			}

			// Remove m_FirstFavoriteLogin unless there is exactly one
			if (favoritesKeys.Count != 1)
			{
				m_firstFavoriteLogin = null;
			}

			// other logins
			for (int i = 0; i < keys.Count; i++)
			{
				syvelin.Storage.Data.Setting.Login n = nativeLogins[keys[i]];
				// colors
				Color lineColor = syvelinMathUtility.CreateRandomColor();
				lineColor.a = 1.0f;
				lineColor = Color.white;

				syvelinLogin2ItemProperties p = new syvelinLogin2ItemProperties();
				p.name = n.NAME;
				p.host = n.HOST;
				p.user = n.USER;
				p.password = n.PASSWORD;
				p.favorite = (n.FAVORITE > 0) ? true : false;
				if (loginResources.ContainsKey(n.NAME))
				{
					syvelin.Storage.Data.Setting.LoginResources o = loginResources[n.NAME];
					p.color = syvelinMathUtility.ColorFromHex(o.COLOR);
					p.nameColor = syvelinMathUtility.ColorFromHex(o.COLORNAME);
					if (o.TEXTURE == null)
					{
						p.texture = syvelinGui3dSystem.defaultBackgroundTexture;
					}
					else if (o.TEXTURE.Length > 0)
					{
						p.texture = new Texture2D(0, 0, TextureFormat.RGB24, false);
						p.texture.LoadImage(o.TEXTURE);
					}
					else
					{
						p.texture = syvelinGui3dSystem.defaultBackgroundTexture;
					}
				}
				else
				{
					p.color = lineColor;
					p.nameColor = lineColor;
					p.texture = syvelinGui3dSystem.defaultBackgroundTexture;
				}

				m_loginView.AddLogin(p);
			}

			keys.Clear();
			favoriteLogins.Clear();
			favoritesKeys.Clear();
			nativeLogins.Clear();
		}
		catch (Exception e)
		{
			syvelin.Console.WriteLine(e);
		}
	}
	/// <summary>
	/// Saves the new login and its look; the texture is stored as PNG only when it is set and is
	/// not the default, otherwise as null, which loading turns back into the default.
	/// </summary>
	void login_onAddLogin(syvelinIGui3dLogin2Controller sender, syvelinIGui3dLogin2ItemController item)
	{
		try
		{
			syvelin.Storage.Data.Setting.Login o = new syvelin.Storage.Data.Setting.Login();
			o.FAVORITE = (item.favoriteItem.selected == true) ? 1 : 0;
			o.NAME = item.properties.name;
			o.HOST = item.properties.host;
			o.USER = item.properties.user;
			o.PASSWORD = item.properties.password;
			
			syvelin.Storage.Data.Setting.SaveLogin(o, false);

			syvelin.Storage.Data.Setting.LoginResources p = new syvelin.Storage.Data.Setting.LoginResources();
			p.NAME = item.properties.name;
			p.COLOR = syvelinMathUtility.ColorToHex(item.properties.color);
			p.COLORNAME = syvelinMathUtility.ColorToHex(item.properties.nameColor);
			p.TEXTURE = null;
			if (item.properties.texture != syvelinGui3dSystem.defaultBackgroundTexture && item.properties.texture != null)
			{
				p.TEXTURE = item.properties.texture.EncodeToPNG();
			}

			syvelin.Storage.Data.Setting.SaveLoginResources(p);
		}
		catch (Exception e)
		{
			syvelin.Console.WriteLine(e);
		}
	}
	/// <summary>
	/// The records under the old name are deleted first, so a rename leaves no stale login,
	/// resources or saved address; the saved address is then gone until the next database download
	/// stores it again.
	/// </summary>
	void login_onChangeLogin(syvelinIGui3dLogin2Controller sender, syvelinIGui3dLogin2ItemController item, syvelinLogin2ItemProperties oldProperties)
	{
		try
		{
			syvelin.Storage.Data.Setting.DeleteLogin(oldProperties.name);
			syvelin.Storage.Data.Setting.DeleteLoginResources(oldProperties.name);
			syvelin.Storage.Data.Setting.DeleteLoginResolve(oldProperties.name);

			syvelin.Storage.Data.Setting.Login o = new syvelin.Storage.Data.Setting.Login();
			o.FAVORITE = (item.favoriteItem.selected == true) ? 1 : 0;
			o.NAME = item.properties.name;
			o.HOST = item.properties.host;
			o.USER = item.properties.user;
			o.PASSWORD = item.properties.password;
			
			syvelin.Storage.Data.Setting.SaveLogin(o, false);

			syvelin.Storage.Data.Setting.LoginResources p = new syvelin.Storage.Data.Setting.LoginResources();
			p.NAME = item.properties.name;
			p.COLOR = syvelinMathUtility.ColorToHex(item.properties.color);
			p.COLORNAME = syvelinMathUtility.ColorToHex(item.properties.nameColor);
			p.TEXTURE = null;
			if (item.properties.texture != syvelinGui3dSystem.defaultBackgroundTexture && item.properties.texture != null)
			{
				p.TEXTURE = item.properties.texture.EncodeToPNG();
			}

			syvelin.Storage.Data.Setting.SaveLoginResources(p);
		}
		catch (Exception e)
		{
			syvelin.Console.WriteLine(e);
		}
	}
	void login_onRemoveLogin(syvelinIGui3dLogin2Controller sender, syvelinIGui3dLogin2ItemController item)
	{
		try
		{
			syvelin.Storage.Data.Setting.DeleteLogin(item.properties.name);
			syvelin.Storage.Data.Setting.DeleteLoginResources(item.properties.name);
			syvelin.Storage.Data.Setting.DeleteLoginResolve(item.properties.name);
		}
		catch (Exception e)
		{
			syvelin.Console.WriteLine(e);
		}
	}
	void login_onFavorite(syvelinIGui3dLogin2Controller sender, syvelinIGui3dLogin2ItemController item)
	{
		try
		{
			syvelin.Storage.Data.Setting.SetFavoriteLogin(item.properties.name, item.properties.favorite);			
		}
		catch (Exception e)
		{
			syvelin.Console.WriteLine(e);
		}
	}
	/// <summary>
	/// Starts the driver with the stored host at once. If an address record with a non-empty serial
	/// exists for this login, the client's co_resolve_public_ip coroutine also gets that serial,
	/// and a later onResolveIP can move an unfinished connection to the resolved IP.
	/// </summary>
	void login_onStart(syvelinIGui3dLogin2Controller sender, syvelinIGui3dLogin2ItemController item)
	{
		try
		{
			m_client.syvelinController.driver.Start(item.properties.host, 18000, item.properties.user, item.properties.password);
			// resolve 
			syvelin.Storage.Data.Setting.LoginResolve o = syvelin.Storage.Data.Setting.LoadLoginResolve(item.properties.name);
			if (o != null)
			{
				syvelin.JSONNode data = syvelin.JSON.Parse(o.DATA);
				// we got a data
				if (data != null)
				{
					string id = (string)data["serial"];
					if (string.IsNullOrEmpty(id) == false)
					{
						m_client.StartCoroutine("co_resolve_public_ip", id);
					}
				}
			}
		}
		catch (Exception e)
		{
			syvelin.Console.WriteLine(e);
		}
	}
	/// <summary>
	/// Puts the plain name back on the item's label, then stops the driver and drops the scene; a
	/// null item only skips the label.
	/// </summary>
	void login_onStop(syvelinIGui3dLogin2Controller sender, syvelinIGui3dLogin2ItemController item)
	{
		try
		{
			if (item != null)
			{
				item.slideItem.text.text = item.properties.name;
				item.slideItem.text.Update();
			}
			m_client.syvelinController.driver.Stop();
			scene_destroy();
		}
		catch (Exception e)
		{
			syvelin.Console.WriteLine(e);
		}
	}
}
