using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;
using syvelin.Storage;
using UnityEngine;
using Xunit;

// A plant built from a project the test writes: the project file (its JSON and a small PNG for each .png it names),
// the gateway stand-in serving it on 127.0.0.1:18000, a fresh user data folder with one favourite login, then the
// program's start (syvelinEdenMain), which connects at once; the constructor runs frames until the plant is built.
public sealed class PlantFixture : IDisposable
{
	public const string USER = "plant", PASSWORD = "secret";
	public readonly string dir = Path.Combine(Path.GetTempPath(), "eden-plant-" + Guid.NewGuid().ToString("N"));
	public readonly EveServer.Gateway gateway;
	public syvelinIEdenScenePlantController plant { get { return GameObject.Find("m_scene_" + USER)?.GetComponent<syvelinEdenScenePlant>()?.syvelinController; } }

	// before: runs once the gateway is up, before the start (e.g. values the gateway already holds).
	public PlantFixture(string project, Action<PlantFixture> before = null)
	{
		// Player state left by an earlier test is dropped before anything is built.
		Player.Reset();
		Directory.CreateDirectory(dir);
		// The program takes its user data folder from this variable, so it only sees this test's
		// folder.
		Environment.SetEnvironmentVariable("EDEN_USER_DATA", dir);
		string file = Path.Combine(dir, "served.eden");
		using (SqliteConnection conn = new SqliteConnection("Data Source=" + file))
		{
			conn.Open();
			SqliteCommand cmd = conn.CreateCommand();
			// A single 'objects' row holds the project JSON; it has no blob.
			cmd.CommandText = "CREATE TABLE eve_project(type TEXT, info TEXT, data BLOB); INSERT INTO eve_project VALUES('objects', @p, NULL)";
			cmd.Parameters.AddWithValue("@p", project);
			cmd.ExecuteNonQuery();
			// One blank 64x64 PNG serves as the picture for every image the project names.
			byte[] png = new Texture2D(64, 64).EncodeToPNG();
			// Every quoted string ending in ".png" is stored once, under "./" plus the path with
			// its leading dots and slashes removed. For example, "./img/map.png" and "img/map.png"
			// both give "./img/map.png".
			foreach (string image in Regex.Matches(project, "\"([^\"]*\\.png)\"").Select(m => m.Groups[1].Value.TrimStart('.', '/')).Distinct())
			{
				cmd = conn.CreateCommand();
				cmd.CommandText = "INSERT INTO eve_project VALUES('image', @i, @d)";
				cmd.Parameters.AddWithValue("@i", "./" + image);
				cmd.Parameters.AddWithValue("@d", png);
				cmd.ExecuteNonQuery();
			}
		}
		// Port 0 lets the OS pick a free port. The listener is stopped at once so the gateway can
		// bind that port for HTTP.
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int httpPort = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		gateway = new EveServer.Gateway(file, USER, PASSWORD, "PLANT1", 18000, httpPort);
		gateway.Start();
		try
		{
			// The settings database sits in the temporary folder, so Dispose removes it with the
			// rest.
			Data.Setting.pathDb = Path.Combine(dir, "settings.db");
			Data.Setting.Create();
			Data.Setting.SaveLogin(new Data.Setting.Login { NAME = "Plant", HOST = "127.0.0.1", USER = USER, PASSWORD = PASSWORD, FAVORITE = 1 });
			if (before != null) before(this);
			new GameObject("Eden", typeof(syvelinEdenMain));
			// The plant only exists once the program has logged in and created "m_scene_" + USER.
			Until(() => plant != null);
			bool built = false;
			plant.onEndBuildCallback += p => built = true;
			Until(() => built);
		}
		catch { Dispose(); throw; }	// the next test needs the port
	}

	public void Dispose()
	{
		Player.Reset();
		gateway.Stop();
		// The variable is cleared so a later test never inherits this folder.
		Environment.SetEnvironmentVariable("EDEN_USER_DATA", null);
		Directory.Delete(dir, true);
	}

	// Runs frames (paced, so the network has time) until the condition holds; fails with the screen after ~10 s.
	public static void Until(Func<bool> condition)
	{
		// 60 rounds of 5 frames make at most 300 frames; the check fails on the 61st round.
		for (int i = 0; !condition(); i++)
		{
			Assert.True(i < 60, "timeout, the screen:\n" + Player.Execute("dump"));
			Player.Execute("frames 5");
		}
	}

	// Player commands; a command that finds no object fails.
	public static void Run(params string[] commands)
	{
		foreach (string c in commands) Assert.DoesNotContain("no object", Player.Execute(c));
	}

	// A value set on the gateway as a device sets it (byte: UChar, uint: UInt, float: Float, string: CharString,
	// byte[]: BinaryData): the app gets a Physical frame. Then a few frames.
	public void Set(uint id, object value)
	{
		(string type, byte[] data) = value switch
		{
			byte b => ("UChar", new[] { b }),
			uint u => ("UInt", BitConverter.GetBytes(u)),
			float f => ("Float", BitConverter.GetBytes(f)),
			string s => ("CharString", Encoding.UTF8.GetBytes(s)),
			_ => ("BinaryData", (byte[])value),
		};
		// BitConverter uses the machine's byte order for UInt and Float.
		gateway.Set(id, type, data);
		Player.Execute("frames 5");
	}

	// The value the gateway holds as "<type> <value>" ("UChar 1", "Float 21.5", "CharString {x:1}"), null when none.
	public string Get(uint id)
	{
		string held = gateway.Get(id);
		if (held == null) return null;
		// The held value is "<type> <base64>"; for example, "UChar AQ==" gives "UChar 1".
		string type = held.Split(' ')[0];
		byte[] d = Convert.FromBase64String(held.Split(' ')[1]);
		// Types other than UChar, UInt and Float, including BinaryData, are read as UTF-8 text.
		return type + " " + (type == "UChar" ? d[0].ToString() : type == "UInt" ? BitConverter.ToUInt32(d).ToString()
			: type == "Float" ? BitConverter.ToSingle(d).ToString(CultureInfo.InvariantCulture) : Encoding.UTF8.GetString(d));
	}

	// The smallest project co_build takes: user USER with its logout button (the dock's last item), then the rooms; by default one room "Room" with one map "Map"
	// holding every component of the list. `components`: the objects of the Components list, comma-separated.
	public static string Project(string components, params string[] rooms)
	{
		// The ids come from the "UId" fields, quoted or not, in list order; for example, "UId":"3"
		// gives 3.
		if (rooms.Length == 0) rooms = new[] { Room("Room", Map("Map", Regex.Matches(components, "\"UId\"\\s*:\\s*\"?(\\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToArray())) };
		return "{\"Application\":{\"iconsPans\":[{\"id\":\"icons\",\"path\":\"img/icons.png\"}]},\"Components\":[" + components
			+ "],\"Users\":[{\"name\":\"" + USER + "\",\"canvas\":{\"w\":1024,\"h\":768},\"logoutIcon\":" + ICON + ",\"UI\":[" + string.Join(",", rooms) + "]}]}";
	}

	// A room of the dock with its maps (tabs).
	public static string Room(string name, params string[] maps)
	{
		return "{\"name\":\"" + name + "\",\"icon\":" + ICON + ",\"maps\":[" + string.Join(",", maps) + "]}";
	}

	// A map with a background; the components of the given ids, 128x128 pixels each, five to a row.
	public static string Map(string name, params int[] uids)
	{
		// Slots are 180 px apart: 128 px for the component and a 52 px gap. The sixth component (i
		// = 5) starts a second row at (40, 220).
		return "{\"name\":\"" + name + "\",\"background\":\"./img/map.png\",\"imageVisible\":true,\"color\":{\"R\":30,\"G\":30,\"B\":40},\"icon\":" + ICON + ",\"components\":["
			+ string.Join(",", uids.Select((id, i) => "{\"name\":\"C" + id + "\",\"reference\":\"" + id + "\",\"scaleFactor\":1,\"scaleFactorWidth\":1,\"scaleFactorHeight\":1,"
				+ "\"position\":{\"x\":" + (40 + 180 * (i % 5)) + ",\"y\":" + (40 + 180 * (i / 5)) + "},\"icons\":[" + Icon(0) + "," + Icon(1) + "," + Icon(2) + "],\"uiDisableCircle\":true}")) + "]}";
	}

	// The icon of a component's state k, coloured (R = 100 k, G 50, B 200): the state shows in the item's colour.
	public static string Icon(int k) { return ICON.Insert(ICON.Length - 1, ",\"enableColors\":true,\"color\":{\"R\":" + 100 * k + ",\"G\":50,\"B\":200}"); }

	/// <summary>
	/// "icons" is the id of the icon pan that Project declares.
	/// </summary>
	const string ICON = "{\"srcId\":\"icons\",\"position\":{\"x\":0,\"y\":0},\"size\":{\"w\":128,\"h\":128},\"scaleFactor\":1}";
}
