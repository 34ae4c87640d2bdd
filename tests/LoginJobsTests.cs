/*
 * Drives the Eden login screen end to end. Each test writes logins into a fresh settings database,
 * starts the program through syvelinEdenMain, acts through Player commands, then checks the screen
 * dump, the saved settings and the client's connection. The constructor points EDEN_USER_DATA at a
 * unique temp folder, picks a free port for the resolve URL, starts EveServer.Gateway with a
 * project from the UserData folder on port 18000 and creates the database. Dispose stops the
 * gateway, clears both variables and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using syvelin.Storage;
using UnityEngine;
using Xunit;

// The jobs J1-J8 of the login screen from the program's start (syvelinEdenMain), through the player's input,
// against the gateway stand-in on 127.0.0.1:18000 (the port that syvelinEdenSceneController connects to).
public class LoginJobsTests : IDisposable
{
	const string USER = "demomap", PASSWORD = "secret", SERIAL = "EVE0001", NOWHERE = "127.0.0.2";
	/// <summary>
	/// xUnit creates a new instance for each test, so the Guid gives every test its own user data
	/// folder.
	/// </summary>
	readonly string m_dir = Path.Combine(Path.GetTempPath(), "eden-login-" + Guid.NewGuid().ToString("N"));
	readonly EveServer.Gateway m_gateway;

	public LoginJobsTests()
	{
		Player.Reset();
		Directory.CreateDirectory(m_dir);
		Environment.SetEnvironmentVariable("EDEN_USER_DATA", m_dir);
		// Binding to port 0 lets the system choose a free port; the listener stops at once so the
		// gateway can take that port for HTTP.
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int httpPort = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		Environment.SetEnvironmentVariable("EDEN_RESOLVE_URL", "http://127.0.0.1:" + httpPort + "/");
		string project = Path.Combine(AppContext.BaseDirectory, "UserData", "0f69f3fa20a5ee314cef38e8845c9d675f0b78a9.eden");
		m_gateway = new EveServer.Gateway(project, USER, PASSWORD, SERIAL, 18000, httpPort);
		m_gateway.Start();
		// pathDb is set before Create so the database is made inside the test folder.
		Data.Setting.pathDb = Path.Combine(m_dir, "settings.db");
		Data.Setting.Create();
	}

	public void Dispose()
	{
		Player.Reset();
		m_gateway.Stop();
		Environment.SetEnvironmentVariable("EDEN_USER_DATA", null);
		Environment.SetEnvironmentVariable("EDEN_RESOLVE_URL", null);
		Directory.Delete(m_dir, true);
	}

	// The start as the program runs it, after its first frame
	static syvelinEdenSceneController Start()
	{
		new GameObject("Eden", typeof(syvelinEdenMain));
		Player.Frame();
		// The cast to the concrete controller gives tests access to its login view and client.
		return (syvelinEdenSceneController)GameObject.Find("Eden").GetComponent<syvelinEdenScene>().syvelinController;
	}

	/// <summary>
	/// Every seeded login shares USER and the same two colours, so a dump can be searched for a
	/// name in its colour.
	/// </summary>
	static void Seed(string name, string host = "127.0.0.1", string password = PASSWORD, int favorite = 0)
	{
		Data.Setting.SaveLogin(new Data.Setting.Login { NAME = name, HOST = host, USER = USER, PASSWORD = password, FAVORITE = favorite }, false);
		Data.Setting.SaveLoginResources(new Data.Setting.LoginResources { NAME = name, COLOR = "FF0000FF", COLORNAME = "00FF00FF" });
	}

	static void Run(params string[] commands)
	{
		// A reply containing "no object" means a name or point hit nothing; failing here keeps a
		// test from passing on a tap that did nothing.
		foreach (string c in commands) Assert.DoesNotContain("no object", Player.Execute(c));
	}

	static void Until(Func<bool> condition)
	{
		for (int i = 0; !condition(); i++)
		{
			// Sixty rounds of five frames bound the wait; the dump in the message shows what the
			// screen held when it gave up.
			Assert.True(i < 60, "timeout, the screen:\n" + Player.Execute("dump"));
			Player.Execute("frames 5");
		}
	}

	// The plant is built: its last item, the logout button, is there and the login list is hidden
	static bool Built() { return GameObject.Find("Logout") != null && GameObject.Find("m_loginView") == null; }

	static syvelinIGui3dLogin2ItemController Login(string name)
	{
		// First throws when no row in the list has the name.
		return GameObject.Find("m_loginView").GetComponentsInChildren<syvelinGui3dLogin2Item>().Select(i => i.syvelinController).First(c => c.properties.name == name);
	}

	// The screen point of an item, moved by dx pixels
	static string At(syvelinIGui3dItem item, float dx = 0f)
	{
		Vector3 p = syvelinGui3dSystem.mainCamera.syvelinCamera.WorldToScreenPoint(item.bounds.center);
		return string.Format(CultureInfo.InvariantCulture, "{0} {1}", p.x + dx, p.y);
	}

	// A swipe to the left shows the edit button of the login, then its view
	static void Edit(string name)
	{
		syvelinIGui3dItem item = Login(name).slideItem.item;
		// The drag runs from 150 px right of the row's centre to 250 px left of it; ten frames let
		// the edit button slide in before the tap.
		Run("drag " + At(item, 150f) + " " + At(item, -250f), "frames 10", "tap _editItem");
	}

	// Replaces the text of a field of the login view
	static void Type(string field, int erase, string text)
	{
		Run("tap " + field);
		for (int i = 0; i < erase; i++) Run("key backspace");
		Run("type " + text, "key return");
	}

	/// <summary>
	/// Alpha is left out, so colours compare on red, green and blue only.
	/// </summary>
	static string Rgb(Color c) { return c.r + " " + c.g + " " + c.b; }

	[Fact]
	public void J1_ListShowsTheLoginsFavouritesFirst_OrTheLiveDemo()
	{
		Start();
		// With no saved logins the list is expected to offer the Live Demo entry.
		Assert.Contains("text=\"Live Demo\"", Player.Execute("dump"));
		// the skin's picture behind the list from the first frame
		Assert.Same(syvelinGui3dSystem.defaultBackgroundTexture, syvelinGui3dSystem.mainCamera.syvelinGui3dBackground.syvelinController.item.mesh.texture);

		Player.Reset();
		// The logins are seeded after Reset and before the second Start, so that start reads all
		// four.
		Seed("B");
		Seed("A");
		Seed("Z", favorite: 1);
		Seed("Y", favorite: 1);
		Start();

		string[] names = GameObject.Find("m_loginView").GetComponentsInChildren<syvelinGui3dLogin2Item>().Select(i => i.syvelinController.properties.name).ToArray();
		// The favourites Y and Z come first, then A and B; within each group the names are in
		// order.
		Assert.Equal(new[] { "Y", "Z", "A", "B" }, names);
		string dump = Player.Execute("dump");
		Assert.DoesNotContain("Live Demo", dump);
		Assert.Contains("text=\"Z\" color=#00FF00FF", dump);
	}

	[Fact]
	public void J2_AddedLoginIsListedAndSaved()
	{
		Seed("Login");	// a saved login with the new row's default name: the new row is "Login*"
		syvelinIGui3dLogin2Controller view = Start().login;
		List<string> added = new List<string>(), changed = new List<string>();
		view.onAddCallback += (s, item) => added.Add(item.properties.name);
		view.onChangedCallback += (s, item, old) => changed.Add(item.properties.name);
		Run("tap _right", "frames 2");
		// The name field starts as "Login*", so that many backspaces clear it before the new name
		// is typed.
		Type("_txtNameValue", "Login*".Length, "Home");
		Type("_txtHostValue", 0, "127.0.0.1");
		Type("_txtUserValue", 0, USER);
		Type("_txtPasswordValue", 0, PASSWORD);
		// Each colour button is tapped to open, a point on screen is picked, and the button is
		// tapped again; the two picks are at different points, so the saved colours are expected
		// to differ.
		Run("tap _bgColor", "tap 400 400", "tap _bgColor", "tap _bgColorText", "tap 600 500", "tap _bgColorText");
		// After the image pick, _left ends the edit; the checks below expect the login saved by
		// then.
		Run("tap _bgImage", "frames 3", "tap _bgImage", "tap _left", "frames 2");
		// reported as an add, not as a change of the row "Login*"
		Assert.Equal(new[] { "Home" }, added);
		Assert.Empty(changed);

		Assert.Equal(new[] { "Home", "Login" }, Data.Setting.LoadAllLogins().Select(l => l.NAME).OrderBy(n => n));
		Data.Setting.Login login = Data.Setting.LoadLogin("Home");
		Assert.Equal(new[] { "Home", "127.0.0.1", USER, PASSWORD }, new[] { login.NAME, login.HOST, login.USER, login.PASSWORD });
		Data.Setting.LoginResources res = Data.Setting.LoadAllLoginsResources().Single(r => r.NAME == "Home");
		Assert.NotEqual("FFFFFFFF", res.COLOR);
		Assert.NotEqual("FFFFFFFF", res.COLORNAME);
		Assert.NotEqual(res.COLOR, res.COLORNAME);
		// The saved texture must start with the PNG file signature.
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, res.TEXTURE.Take(4));
		Assert.Contains("text=\"Home\" color=#" + res.COLORNAME, Player.Execute("dump"));
	}

	[Fact]
	public void J3_EditedLoginIsSavedUnderItsNewValues()
	{
		Seed("Home");
		Data.Setting.SaveLoginResolve(new Data.Setting.LoginResolve { NAME = "Home", DATA = "{}" });
		Start();
		// the edit button where it is put, its icon a step in front of it
		Assert.Equal(2e-2f, Login("Home").editItem.item.transform.localPosition.z, 5);
		Assert.Equal(-1e-2f, GameObject.Find("_editIcon").transform.localPosition.z, 5);
		Edit("Home");
		Type("_txtNameValue", "Home".Length, "Office");
		// USER.Length backspaces erase the seeded user name.
		Type("_txtUserValue", USER.Length, "guest");
		Run("tap _left", "frames 10");

		Data.Setting.Login login = Assert.Single(Data.Setting.LoadAllLogins());
		Assert.Equal(new[] { "Office", "guest" }, new[] { login.NAME, login.USER });
		Assert.Equal("Office", Assert.Single(Data.Setting.LoadAllLoginsResources()).NAME);
		// Renaming must drop the resolve record saved under the old name.
		Assert.Null(Data.Setting.LoadLoginResolve("Home"));
		string dump = Player.Execute("dump");
		Assert.Contains("text=\"Office\"", dump);
		Assert.DoesNotContain("text=\"Home\"", dump);
	}

	[Fact]
	public void J4_RemovedLoginIsGone()
	{
		Seed("Home");
		Data.Setting.SaveLoginResolve(new Data.Setting.LoginResolve { NAME = "Home", DATA = "{}" });
		Start();
		Edit("Home");
		// _right, which adds a login from the list, removes the login while its edit view is open.
		Run("tap _right", "frames 2");

		Assert.Empty(Data.Setting.LoadAllLogins());
		Assert.Empty(Data.Setting.LoadAllLoginsResources());
		Assert.Null(Data.Setting.LoadLoginResolve("Home"));
		Assert.DoesNotContain("text=\"Home\"", Player.Execute("dump"));
	}

	[Fact]
	public void J5_TheOnlyFavouriteConnectsAtStart()
	{
		Seed("Home");
		Start();
		Run("tap _favoriteItem", "frames 2");
		Assert.Equal(1, Data.Setting.LoadLogin("Home").FAVORITE);

		Player.Reset();
		// With exactly one favourite, the new start connects on its own, with no tap.
		syvelinEdenSceneController scene = Start();
		Until(Built);
		Assert.True(scene.client.driver.isConnected);
	}

	[Fact]
	public void J6_StartedLoginSyncsAndBuildsThePlant()
	{
		Seed("Home");
		syvelinEdenSceneController scene = Start();
		syvelinIGui3dLogin2ItemController home = Login("Home");
		List<string> texts = new List<string>();
		scene.client.driver.onStartCallback += d => texts.Add(home.slideItem.text.text);
		// Both callbacks record the row's text, so texts holds the sequence of statuses the row
		// showed.
		scene.client.driver.onDonwloadingDbCallback += (d, iDownload) => texts.Add(home.slideItem.text.text);
		Run("tap " + At(home.slideItem.item));
		Until(Built);

		Assert.Equal("Connecting...", texts[0]);
		Assert.Equal("Sync 100 %", texts.Last());
		Assert.All(texts.Skip(1), t => Assert.StartsWith("Sync ", t));
		// After the connection, the resolve record holds the gateway's serial and address.
		Assert.Equal("{\"serial\":\"" + SERIAL + "\",\"ip\":\"127.0.0.1:18000\"}", Data.Setting.LoadLoginResolve("Home").DATA);
		Assert.Equal("[127.0.0.1:18000] ", scene.client.view.text.text);
		Assert.Equal(Rgb(scene.client.colorOk), Rgb(scene.client.view.item.mesh.color));
	}

	[Fact]
	public void J6_WrongPasswordOrNoGatewayShowsTheErrorOnTheList()
	{
		Seed("Bad", password: "wrong");
		Seed("Nowhere", host: NOWHERE);
		syvelinEdenSceneController scene = Start();
		foreach (string name in new[] { "Bad", "Nowhere" })
		{
			string text = scene.client.view.text.text;
			Run("tap " + At(Login(name).slideItem.item));
			// The wait lasts until the status line changes and is longer than a short status, as
			// an error message is.
			Until(() => scene.client.view.text.text != text && scene.client.view.text.text.Length > 20);
			Assert.Equal(Rgb(scene.client.colorError), Rgb(scene.client.view.item.mesh.color));
			Assert.NotNull(GameObject.Find("m_loginView"));
			Assert.Null(GameObject.Find("m_scene_" + USER));
		}
		// Nothing listens on NOWHERE at port 18000, so the last status is the refused connection.
		Assert.Equal("[" + NOWHERE + ":18000] Connection refused", scene.client.view.text.text);
	}

	[Fact]
	public void J7_SavedSerialResolvesTheAddressToReconnect()
	{
		Seed("Home", host: NOWHERE);
		Data.Setting.SaveLoginResolve(new Data.Setting.LoginResolve { NAME = "Home", DATA = "{\"serial\":\"" + SERIAL + "\",\"ip\":\"" + NOWHERE + ":18000\"}" });
		syvelinEdenSceneController scene = Start();
		Run("tap " + At(Login("Home").slideItem.item));
		Until(Built);

		Assert.Equal("127.0.0.1", scene.client.driver.address);
	}

	[Fact]
	public void J8_StopFromTheListAndLogoutFromThePlant()
	{
		Seed("Away", host: NOWHERE);
		Seed("Home");
		syvelinEdenSceneController scene = Start();
		// Away cannot connect, so its row still reads Connecting... when Home is tapped.
		Run("tap " + At(Login("Away").slideItem.item), "frames 2");
		Assert.Equal("Connecting...", Login("Away").slideItem.text.text);
		Run("tap " + At(Login("Home").slideItem.item));
		Until(Built);
		// Starting Home must end Away's attempt and change its row text.
		Assert.NotEqual("Connecting...", scene.login.previousLogin.slideItem.text.text);
		Assert.Equal("127.0.0.1", scene.client.driver.address);

		// Logout must disconnect, remove the plant scene and bring the login list back.
		Run("tap Logout", "frames 2");
		Assert.False(scene.client.driver.isConnected);
		Assert.Null(GameObject.Find("m_scene_" + USER));
		Assert.NotNull(GameObject.Find("m_loginView"));
		Assert.Contains("text=\"Home\"", Player.Execute("dump"));
	}
}
