using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The plant (J9, J10) built from projects the tests write, served by the gateway stand-in (PlantFixture); the demo
// scene (J12) from the shipped project.
public class PlantJobsTests
{
	static string Info(int id, string type = "info") { return "{\"UId\":\"" + id + "\",\"type\":\"" + type + "\",\"tag\":\"t\"}"; }
	/// <summary>
	/// The user data is JSON inside a JSON string, hence the double escaping. UId 3 is the id the
	/// tests read with Get(3).
	/// </summary>
	const string NAVIGATOR = "{\"UId\":\"3\",\"type\":\"info\",\"tag\":\"nav\",\"gateway\":\"eve-ghost\",\"ghost/userdata\":\"{\\\"data\\\": {\\\"protocol\\\": \\\"ui-navigator\\\"}}\"}";

	// The screen box (x, y from the bottom, width, height) of the n-th active object so named, read from the dump
	static float[] Box(string name, int n = 0)
	{
		// Dump lines read "name [x,y wxh]", and x and y may be negative. An n past the last match
		// throws.
		Match m = Regex.Matches(Player.Execute("dump"), "^ *" + Regex.Escape(name) + " \\[(-?\\d+),(-?\\d+) (\\d+)x(\\d+)\\]", RegexOptions.Multiline)[n];
		return Enumerable.Range(1, 4).Select(i => float.Parse(m.Groups[i].Value)).ToArray();
	}

	static string Text(string name) { return GameObject.Find(name).GetComponentsInChildren<TextMesh>()[0].text; }

	[Fact]
	public void J9_DockTabsAndSwipesChangeTheMap_TheNavigatorFollowsAndDrivesIt()
	{
		// C4: a slider; 999: a map component that the Components lack, skipped
		string project = PlantFixture.Project(Info(1, "switch") + "," + Info(2, "switch") + "," + NAVIGATOR + "," + Info(4, "slider"),
			PlantFixture.Room("A", PlantFixture.Map("A1", 1, 3, 4), PlantFixture.Map("A2", 2, 999)), PlantFixture.Room("B", PlantFixture.Map("B1")));
		using (PlantFixture fx = new PlantFixture(project))
		{
			Player.Execute("frames 30");	// the first map slides in
			// Two objects are named "A1": the first match is the tab and the second is the map.
			float[] a = Box("A"), b = Box("B"), logout = Box("Logout"), a1 = Box("A1"), a2 = Box("A2"), map = Box("A1", 1), image = Box("A1_image"), c1 = Box("C1");
			// the dock on the left: the rooms, then the logout button
			Assert.True(a[0] == 0 && b[0] == 0 && logout[0] == 0 && a[1] > b[1] && b[1] > logout[1]);
			// the tabs of the room in a row on top, right of the dock; the map under them, with the canvas' aspect
			Assert.True(a1[0] == a[2] && a2[0] > a1[0] && a2[1] == a1[1] && a1[1] >= map[1] + map[3] - 1);
			Assert.Equal(a[2], map[0]);
			Assert.Equal(1024f / 768f, map[2] / map[3], 2);
			// the background colour of the map, its image fitted into it, the component at its canvas place and size
			Assert.Matches("syvelinGuiMainCamera\n *syvelinGui3dBackground [^\n]* color=#1E1E28FF", Player.Execute("dump"));
			Func<float, float, bool> near = (x, y) => Math.Abs(x - y) <= 1;
			// The image is a square as high as the map, centred across it. With a 1024x768 map it
			// starts 128 px in.
			Assert.Equal(new[] { map[0] + (map[2] - map[3]) / 2, map[1], map[3], map[3] }, image, near);
			float s = map[2] / 1024f;
			// A component at canvas y 40 and 128 high ends 168 canvas px below the top, and screen
			// y counts from the bottom.
			Assert.Equal(new[] { map[0] + 40 * s, map[1] + map[3] - 168 * s, 128 * s, 128 * s }, c1, near);
			// Nothing has been reported on the navigator before the first tap.
			Assert.Null(fx.Get(3));

			// a room of the dock, a tab: the map changes and the navigator (ranges 1:2,2:1, then y, x) follows
			PlantFixture.Run("tap B");
			// The room goes in y and the map in x, both counted from 1: room B, map 1 gives
			// y:2,x:1.
			PlantFixture.Until(() => GameObject.Find("tabs_B") != null && GameObject.Find("C1") == null && fx.Get(3) == "CharString {1:2,2:1,y:2,x:1}");
			PlantFixture.Run("tap A", "frames 10", "tap A2");
			PlantFixture.Until(() => GameObject.Find("C2") != null && GameObject.Find("C1") == null && fx.Get(3) == "CharString {1:2,2:1,y:1,x:2}");
			// a swipe to the right: the previous map, reported as a tap is
			PlantFixture.Run("drag 300 300 800 300");
			PlantFixture.Until(() => GameObject.Find("C1") != null && GameObject.Find("C2") == null && fx.Get(3) == "CharString {1:2,2:1,y:1,x:1}");
			// a drag in the slider's box is no swipe
			PlantFixture.Run("frames 30", "tap C4");
			syvelinIGui3dItem slider = GameObject.Find("C4").GetComponentsInChildren<syvelinGui3dSlider>(true)[0].syvelinController.item;
			Vector3 from = syvelinGui3dSystem.mainCamera.syvelinCamera.WorldToScreenPoint(slider.bounds.max), to = syvelinGui3dSystem.mainCamera.syvelinCamera.WorldToScreenPoint(slider.bounds.min);
			// The drag runs from near the slider's right edge to near its left edge at one height.
			// Invariant formatting keeps '.' as the decimal point.
			PlantFixture.Run(FormattableString.Invariant($"drag {from.x - 5} {from.y - 5} {to.x + 5} {from.y - 5}"), "frames 5");
			Assert.True(GameObject.Find("C1") != null && GameObject.Find("C2") == null);
			// The drag set the slider's value on the gateway instead of changing the map.
			Assert.NotNull(fx.Get(4));
			PlantFixture.Run("tap 1000 20");
			// the navigator set on the gateway moves the view
			fx.Set(3, "{1:2,2:1,y:2,x:1}");
			PlantFixture.Until(() => GameObject.Find("tabs_B") != null && GameObject.Find("tabs_A") == null);
		}
	}

	[Fact]
	public void J10_ValuesAreQueriedAfterTheBuildAndAgainAfterAReconnect()
	{
		// Both values are on the gateway before the start, so they only reach the screen through
		// the query after the build.
		using (PlantFixture fx = new PlantFixture(PlantFixture.Project(Info(1) + "," + Info(2)), f => { f.Set(1, 21.5f); f.Set(2, "open"); }))
		{
			PlantFixture.Until(() => Text("C1") == "21.5" && Text("C2") == "open");
			fx.Set(2, "closed");
			PlantFixture.Until(() => Text("C2") == "closed");
			// changed while the link is down: queried when it is back
			PlantFixture.Run("pause");
			fx.Set(1, 18f);
			fx.Set(2, "ajar");
			PlantFixture.Run("resume");
			PlantFixture.Until(() => Text("C1") == "18" && Text("C2") == "ajar");
		}
	}

	[Fact]
	public void J12_DemoSceneIsBuiltFromTheShippedProjectWithoutAGateway()
	{
		// This must match the name of the file shipped in UserData.
		const string DEMO = "0f69f3fa20a5ee314cef38e8845c9d675f0b78a9.eden";
		string dir = Path.Combine(Path.GetTempPath(), "eden-demo-" + Guid.NewGuid().ToString("N"));
		Player.Reset();
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("EDEN_USER_DATA", dir);
		try
		{
			File.Copy(Path.Combine(AppContext.BaseDirectory, "UserData", DEMO), Path.Combine(dir, DEMO));
			syvelinEdenSceneController scene = (syvelinEdenSceneController)new GameObject("Eden", typeof(syvelinEdenMain)).GetComponent<syvelinEdenScene>().syvelinController;
			Player.Frame();
			scene.BuildDemoScene();
			bool built = false;
			GameObject.Find("m_scene_demomap").GetComponent<syvelinEdenScenePlant>().syvelinController.onEndBuildCallback += p => built = true;
			PlantFixture.Until(() => built);

			// The demo is built without ever connecting.
			Assert.False(scene.client.driver.isConnected);
			Assert.Null(GameObject.Find("m_loginView"));
			foreach (string name in new[] { "Home", "Garden", "Logout", "Living", "Kitchen", "Light", "Door", "Bell", "Shutter", "Volume", "Mode", "Status", "Alarm", "Window", "Level set", "Thermostat", "Week" })
				Assert.NotNull(GameObject.Find(name));
			PlantFixture.Run("tap Garden");
			PlantFixture.Until(() => GameObject.Find("Outside") != null && GameObject.Find("Navigator") != null);
		}
		finally
		{
			Player.Reset();
			Environment.SetEnvironmentVariable("EDEN_USER_DATA", null);
			Directory.Delete(dir, true);
		}
	}
}
