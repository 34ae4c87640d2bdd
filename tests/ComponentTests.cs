/*
 * Each test writes a project of one or more components, builds the plant from it through
 * PlantFixture and waits for the map to stop moving. It then pushes gateway values with fx.Set and
 * checks what the component shows through its button controller's mesh colour, text or parts. It
 * drives the user's side as Player command strings (tap, drag, type, key) through Run, then reads
 * back what reached the gateway with fx.Get, or with the frames captured from the client driver.
 * Components are found by the GameObject name "C" followed by their UId, so ids must stay unique
 * within one plant.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using UnityEngine;
using Xunit;

// J11: each component type of the plant, built from a project the test writes, both ways: the gateway's value
// shows on it (state icon, text, colour, level), and the user's action sends the new value, which the gateway
// stand-in holds and echoes.
public class ComponentTests
{
	static GameObject Go(uint id) { return GameObject.Find("C" + id); }
	/// <summary>
	/// The controller of the syvelinGui3dButton on the component's own object; its item and text
	/// are what State and the text asserts read.
	/// </summary>
	static syvelinIGui3dButtonController Btn(uint id) { return Go(id).GetComponent<syvelinGui3dButton>().syvelinController; }
	/// <summary>
	/// The true argument includes inactive children, so parts of a panel that is still closed can
	/// be reached; First throws when the component has no such part.
	/// </summary>
	static T Part<T>(uint id) { return Go(id).GetComponentsInChildren<T>(true).First(); }

	// The state a component shows: the map's icon k is coloured R = 100 k (PlantFixture.Icon), not dimmed (waiting)
	static int State(uint id)
	{
		// Undoes the icon colouring: icon 2 has c.r = 200 / 255, and 200 / 255 * 255 / 100 = 2.0.
		// Rounding absorbs the float error, and alpha 1 rules out a state that is still dimmed.
		Color c = Btn(id).item.mesh.color;
		Assert.Equal(1f, c.a);
		return (int)Math.Round(c.r * 255f / 100f);
	}

	// A component of the Components list; `more`: its other keys
	static string C(uint id, string type, string more = "") { return "{\"UId\":\"" + id + "\",\"type\":\"" + type + "\"" + more + "}"; }
	// The plant of these components on one map, once the map stands still (it slides into place after the build
	// and after a swipe; an item that moves under the finger loses its click)
	static PlantFixture Plant(params string[] components)
	{
		// Joining with commas lays the components side by side in one list; for example, C(101,
		// "switch") gives {"UId":"101","type":"switch"}.
		PlantFixture fx = new PlantFixture(PlantFixture.Project(string.Join(",", components)));
		Settle();
		return fx;
	}
	static void Settle()
	{
		Transform map = GameObject.Find("Map_image").transform;
		// Starts at zero, so a map that already rests at the origin counts as settled on the first
		// check.
		Vector3 p = Vector3.zero;
		// The left p is read before the assignment stores the new position, so each check compares
		// the previous and current positions; it ends once two checks in a row agree within
		// Vector3's == tolerance.
		PlantFixture.Until(() => p == (p = map.position));
	}

	// The screen point at (u, v) of an item, (0, 0) its bottom left corner
	static string At(syvelinIGui3dItem item, float u = 0.5f, float v = 0.5f)
	{
		Bounds b = item.bounds;
		// Interpolates across the bounds at the box's middle depth, for example u = 0.75 on x from
		// 2 to 6 gives 5, then projects the point to screen pixels.
		Vector3 p = syvelinGui3dSystem.mainCamera.syvelinCamera.WorldToScreenPoint(new Vector3(Mathf.Lerp(b.min.x, b.max.x, u), Mathf.Lerp(b.min.y, b.max.y, v), b.center.z));
		// The invariant culture keeps '.' as the decimal point in the command text, whatever the
		// machine's culture.
		return string.Format(CultureInfo.InvariantCulture, "{0} {1}", p.x, p.y);
	}

	// The frames the app gets for the id from now on, "<scope> <value>"
	static List<string> Frames(uint id)
	{
		List<string> l = new List<string>();
		// Only frames for this id are kept, and only those arriving after the handler is added, so
		// call this before the action under test; the handler stays attached for the rest of the
		// test.
		GameObject.Find("m_client").GetComponent<syvelinEdenClient>().syvelinController.driver.onFrameCallback += (d, f) => { if (f.parameterID == id) l.Add(f.scope + " " + f.GetAsString()); };
		return l;
	}

	/// <summary>
	/// The five extra frames let the app handle the gateway's echo before the asserts read the
	/// state.
	/// </summary>
	static void Run(params string[] commands) { PlantFixture.Run(commands); Player.Execute("frames 5"); }

	[Fact]
	public void Switch_ShowsTheGatewaysStateAndATapTogglesIt()
	{
		using (PlantFixture fx = Plant(C(101, "switch")))
		{
			fx.Set(101, (byte)1);
			Assert.Equal(1, State(101));
			Run("tap C101");
			// fx.Get gives the held value as "<type> <value>"; the tap toggled 1 to 0.
			Assert.Equal("UChar 0", fx.Get(101));
			Assert.Equal(0, State(101));
		}
	}

	[Fact]
	public void Lock_TogglesOnlyAfterItsPassword()
	{
		using (PlantFixture fx = Plant(C(102, "lock", ",\"password\":\"1234\"")))
		{
			fx.Set(102, (byte)1);
			Assert.Equal(1, State(102));
			// The wrong code leaves the held value at 1.
			Run("tap C102", "type 9999", "key return");
			Assert.Equal("UChar 1", fx.Get(102));
			Run("tap C102", "type 1234", "key return");
			Assert.Equal("UChar 0", fx.Get(102));
			Assert.Equal(0, State(102));
			Assert.Equal(1f, Btn(102).text.color.a);	// no longer dimmed once the gateway answered
		}
	}

	[Fact]
	public void Pulse_SendsOneWhilePressedThenZero()
	{
		using (PlantFixture fx = Plant(C(103, "pulse")))
		{
			fx.Set(103, (byte)1);
			Assert.Equal(1, State(103));
			// Resetting to 0 before the frames are captured means the frames seen next come from
			// the tap alone.
			fx.Set(103, (byte)0);
			List<string> frames = Frames(103);
			syvelinIGui3dMesh box = Part<syvelinGui3dButtonsBox>(103).syvelinController.item.mesh;
			float mask = box.maskColorWeight;
			Run("tap C103");
			// One tap sends both values as Physical frames, 1 and then 0, so the held value ends
			// at 0.
			Assert.Equal(new[] { "Physical 1", "Physical 0" }, frames);
			Assert.Equal(mask, box.maskColorWeight);	// the box stays hidden: nothing blurred around it
			Assert.Equal("UChar 0", fx.Get(103));
		}
	}

	[Fact]
	public void ShutterAndCombo_ShowTheStateAndTheBoxButtonSendsItsIndex()
	{
		using (PlantFixture fx = Plant(C(104, "shutter"), C(106, "combo")))
		{
			// Only the combo is hidden, so the assert at the end of the loop expects a transparent
			// mesh for 106 and an opaque one for 104.
			Go(106).GetComponent<syvelinEdenCombo>().syvelinIEdenConponentGui.viewMode = syvelinEEdenConponentGuiViewMode.Hidden;
			foreach (uint id in new uint[] { 104, 106 })
			{
				fx.Set(id, (byte)1);
				Assert.Equal(1, State(id));
				List<string> frames = Frames(id);
				Run("tap C" + id);
				Assert.Empty(frames);	// opening the box sends nothing
				// _button2 is the box's button with index 2, and that index is the value that gets
				// sent and then shown.
				Run("tap _button2", "tap 1000 20");
				Assert.Equal("UChar 2", fx.Get(id));
				Assert.Equal(2, State(id));
				Assert.Equal(id == 106, Btn(id).item.mesh.isTrasparent);	// hidden stays hidden when the box closes
			}
		}
	}

	[Fact]
	public void Slider_ShowsTheLevelAndADragSendsIt()
	{
		using (PlantFixture fx = Plant(C(105, "slider")))
		{
			fx.Set(105, 0.42f);
			Assert.Equal("0.42", Btn(105).text.text);
			Run("tap C105");
			syvelinIGui3dItem slider = Part<syvelinGui3dSlider>(105).syvelinController.item;
			// The drag ends at three quarters of the slider's width and 0.75 is sent, so the value
			// follows the finger's place along the slider.
			Run("drag " + At(slider, 0.1f) + " " + At(slider, 0.75f));
			Assert.Equal("Float 0.75", fx.Get(105));
			Assert.Equal("0.75", Btn(105).text.text);
		}
	}

	[Fact]
	public void InfoTypes_ShowTheValueAsTextColourOrTextState()
	{
		using (PlantFixture fx = Plant(C(107, "info", ",\"gateway\":\"eve\""), C(108, "info-color", ",\"color-0\":\"#00FF00\",\"color-1\":\"#FF0000\""),
			C(109, "info-text", ",\"text-0\":\"Closed\",\"color-0\":\"#FFFFFF\",\"text-1\":\"Open\",\"color-1\":\"#FF8800\"")))
		{
			fx.Set(107, "21.5 kWh");
			fx.Set(108, (byte)1);
			fx.Set(109, (byte)1);
			Assert.Equal("21.5 kWh", Btn(107).text.text);
			// Value 1 picks color-1, #FF0000.
			Assert.Equal(Color.red, Btn(108).item.mesh.color);
			Assert.Equal("Open", Btn(109).text.text);
			// color-1 #FF8800 is 255, 136, 0 in bytes, since 0x88 is 136.
			Assert.Equal((Color)new Color32(255, 136, 0, 255), Btn(109).text.color);
		}
	}

	[Fact]
	public void TunerAndThermostat_ShowTheValueAndPlusSendsOneStepMore()
	{
		using (PlantFixture fx = Plant(C(110, "tuner", ",\"gateway\":\"eve\",\"min\":0,\"max\":100,\"step\":0.5,\"suffix\":\"%\",\"digits\":1"),
			C(111, "thermostat", ",\"min\":5,\"max\":40,\"step\":0.5")))
		{
			fx.Set(110, 20f);
			fx.Set(111, 21f);
			// With step 0.5, digits 1 and suffix %, 20 shows as "20.0 %"; the thermostat has no
			// such keys and shows "21 °C".
			Assert.Equal("20.0 %", Part<syvelinGui3dTuner>(110).syvelinController.tuner.text.text);
			Assert.Equal("21 °C", Part<syvelinGui3dTuner>(111).syvelinController.tuner.text.text);
			Run("tap C110", "tap _add");
			// One press of _add adds one step: 20 + 0.5.
			Assert.Equal("Float 20.5", fx.Get(110));
			Assert.Equal(1f, Btn(110).text.color.a);	// no longer dimmed once the gateway answered
			Run("tap 1000 20", "tap C111", "tap _add");
			Assert.Equal("Float 21.5", fx.Get(111));
			Assert.Equal(1f, Btn(111).text.color.a);
		}
	}

	[Fact]
	public void TimedThermostat_ShowsTheModeAndSendsTheWeekWhenClosed()
	{
		using (PlantFixture fx = Plant(C(112, "timed-thermostat")))
		{
			// One mode byte followed by 168 hourly floats of 4 bytes each: 1 + 672 = 673 bytes,
			// with every hour set to 20.
			byte[] week = new byte[673];
			week[0] = 1;
			Buffer.BlockCopy(Enumerable.Repeat(20f, 168).ToArray(), 0, week, 1, 672);
			fx.Set(112, week);
			Assert.Equal(1, State(112));
			Run("tap C112", "tap btnOff", "tap btnEdit", "tap _add", "tap 1000 5");
			// The gateway holds binary values as "BinaryData <base64>".
			string[] held = fx.gateway.Get(112).Split(' ');
			byte[] sent = Convert.FromBase64String(held[1]);
			Assert.Equal("BinaryData", held[0]);
			Assert.Equal(0, sent[0]);
			// Shifts DayOfWeek so that Monday is 0 and Sunday is 6; for example, Tuesday at 14:00
			// gives 1 * 24 + 14 = 38, which the next line reads at byte 1 + 4 * 38 = 153.
			int hour = (((int)DateTime.Now.DayOfWeek + 6) % 7) * 24 + DateTime.Now.Hour;
			// The current hour was raised one step, from 20 to 20.5, and the mode byte went to 0
			// after btnOff.
			Assert.Equal(20.5f, BitConverter.ToSingle(sent, 1 + 4 * hour));
			Assert.Equal(0, State(112));
		}
	}

	[Fact]
	public void IpCamera_StartsTheStreamFromTheUrlItReceives()
	{
		using (PlantFixture fx = Plant(C(113, "ipcamera")))
		using (HttpListener http = new HttpListener())
		{
			http.Prefixes.Add("http://127.0.0.1:18091/");
			http.Start();
			byte[] png = new Texture2D(8, 8).EncodeToPNG();
			// Answers a single request with an 8 by 8 PNG, so the width checked below proves that
			// the served image reached the mesh.
			http.BeginGetContext(r => { HttpListenerContext c = http.EndGetContext(r); c.Response.OutputStream.Write(png, 0, png.Length); c.Response.Close(); }, null);
			// The value carries the stream address and its format in tags.
			fx.Set(113, "<url>http://127.0.0.1:18091/snap</url><format>png</format>");
			syvelinIGui3dButtonController image = Go(113).GetComponentsInChildren<syvelinGui3dButton>(true).First(b => b.name == "_image").syvelinController;
			PlantFixture.Until(() => !image.item.mesh.isTrasparent);
			Assert.Equal(8, image.item.mesh.texture.width);
		}
	}

	[Fact]
	public void RgbLight_ShowsTheColourAndThePickerSendsIt()
	{
		using (PlantFixture fx = Plant(C(114, "rgb-light")))
		{
			fx.Set(114, 0xFF0000u);
			Assert.Equal(1, State(114));
			Run("tap C114", "tap _black");
			// The expected value comes from the app's own colour packing, so the test does not fix
			// the byte order.
			Assert.Equal("UInt " + syvelinMathUtility.ColorUint32FromColor(Color.black), fx.Get(114));
			Assert.Equal(0, State(114));
		}
	}

	[Fact]
	public void Scenario_HdShowsAndSendsOnAndVrTogglesOnAndOff()
	{
		using (PlantFixture fx = Plant(C(115, "scenario", ",\"gateway\":\"eve\""), C(116, "scenario", ",\"gateway\":\"eve-ghost\"")))
		{
			fx.Set(115, (byte)0);
			fx.Set(116, (byte)1);
			Assert.Equal(0, State(115));
			Run("tap C115", "tap C116");
			// Each tap sends the opposite of the shown state: 115 goes from 0 to 1 and 116 from 1
			// to 0.
			Assert.Equal("UChar 1", fx.Get(115));
			Assert.Equal(1, State(115));
			Assert.Equal("UChar 0", fx.Get(116));
			Assert.Equal(0, State(116));
			Go(116).GetComponent<syvelinEdenVRScenario>().syvelinIEdenConponentGui.viewMode = syvelinEEdenConponentGuiViewMode.Modal;
			Run("tap C116", "tap _button0");
			Assert.Equal("UChar 0", fx.Get(116));	// the box's button of the current state keeps it
		}
	}

	[Fact]
	public void Seeker_ShowsTheLastDirectionAndSendsAPulseOnTheChosenOne()
	{
		using (PlantFixture fx = Plant(C(117, "seeker", ",\"widget/components\":[118,119]"), C(118, "pulse"), C(119, "pulse")))
		{
			fx.Set(119, (byte)1);
			// The value of 119, the second entry of widget/components, shows as state 1 on the
			// seeker; after _button0 pulses 118, the first entry, the state becomes 0.
			Assert.Equal(1, State(117));
			Run("tap C117", "tap _button0");
			Assert.Equal("UChar 1", fx.Get(118));
			Assert.Equal(0, State(117));
		}
	}

	[Fact]
	public void BarGraph_ShowsTheLevelAndATouchSetsIt()
	{
		using (PlantFixture fx = Plant(C(120, "bargraph", ",\"gui/components\":[{\"value\":121}],\"gui/range-min\":0,\"gui/range-max\":100,\"gui/number-bars\":10,\"gui/mode\":0,\"gui/direction\":1"), C(121, "slider")))
		{
			syvelinIGui3dBarGraphController bars = Part<syvelinGui3dBarGraph>(120).syvelinController;
			fx.Set(121, 70f);
			Assert.Equal(70f, bars.value);
			// A tap at 30 % of the height over a range of 0 to 100 is expected to set 30.
			Run("tap " + At(bars.item, 0.5f, 0.3f));
			// Precision 0 compares after rounding to whole numbers, so 29.6 or 30.4 also pass.
			Assert.Equal(30f, float.Parse(fx.Get(121).Split(' ')[1], CultureInfo.InvariantCulture), 0);
			Assert.Equal(30f, bars.value, 0);
		}
	}

	[Fact]
	public void Chart_DrawsTheDataAndATouchAsksForItAgain()
	{
		using (PlantFixture fx = Plant(C(122, "chart")))
		{
			fx.Set(122, syvelinGui3dChartController.BuildDemoJson());
			// A "Bar 6" label among the text meshes shows that the demo data was drawn.
			Assert.Contains(Go(122).GetComponentsInChildren<TextMesh>(), t => t.text == "Bar 6");
			List<string> frames = Frames(122);
			Run("tap C122");
			// The tap queries the value, and exactly one Response frame comes back carrying the
			// held JSON.
			Assert.Equal("Response " + syvelinGui3dChartController.BuildDemoJson(), Assert.Single(frames));
		}
	}

	[Fact]
	public void LabelImageAndBrowser_ShowTheProjectAndTheBrowserOpensItsUrl()
	{
		using (PlantFixture fx = Plant(C(123, "label"), C(127, "image", ",\"gui/src\":\"./img/photo.png\""), C(124, "browser", ",\"url/browser-url\":\"http://127.0.0.1/cam\"")))
		{
			Assert.Equal("C123", Btn(123).text.text);
			Assert.Equal(64, Btn(127).item.mesh.texture.width);
			// Player.Execute returns the app's output for the command, which includes the opened
			// URL.
			Assert.Contains("OpenURL http://127.0.0.1/cam", Player.Execute("tap C124"));
		}
	}

	[Fact]
	public void Time_ShowsTheGatewaysDate()
	{
		using (PlantFixture fx = Plant(C(125, "time")))
		{
			fx.Set(125, "{\"s\":0,\"m\":30,\"h\":8,\"wd\":1,\"md\":2,\"ym\":3,\"y\":2024}");
			// The expected date is built from h, m, md, ym and y and formatted with "g" in the
			// current culture, so the assert does not depend on the machine's culture.
			Assert.Equal(new DateTime(2024, 3, 2, 8, 30, 0).ToString("g"), Btn(125).text.text);
		}
	}

	[Fact]
	public void WThermostat_ShowsTheTemperatureAndATapOpensItsPanel()
	{
		using (PlantFixture fx = Plant(C(130, "w-thermostat", ",\"gui/components\":[{\"gui/temperature\":126}]"), C(126, "info", ",\"gateway\":\"eve\"")))
		{
			fx.Set(126, "21.5");
			// The info component 126 feeds the panel's temperature, shown as "21°" for 21.5.
			Assert.Equal("21°", Btn(130).text.text);
			Run("tap C130");
			Assert.True(Part<syvelinGui3dClima>(130).syvelinController.item.isActive);
		}
	}

	[Fact]
	public void Dimmer_ShowsSwitchAndIntensityAndSendsBoth()
	{
		// Two icons let the switch's value 0 or 1 show as a state, which the dimmer takes over.
		string icons = ",\"icons\":[" + PlantFixture.Icon(0) + "," + PlantFixture.Icon(1) + "]";
		using (PlantFixture fx = Plant(C(131, "widget", ",\"widget/type\":\"dimmer\",\"widget/components\":[{\"switch\":128},{\"intensity\":129}]"), C(128, "switch", icons), C(129, "slider")))
		{
			syvelinGui3dDimmerController dimmer = Part<syvelinGui3dDimmer>(131).syvelinController;
			fx.Set(128, (byte)1);
			fx.Set(129, 40f);
			Assert.Equal(1, State(131));
			Assert.Equal("40 %", Btn(131).text.text);
			Run("tap C131");
			Run("drag " + At(dimmer.intensity.item, 0.2f) + " " + At(dimmer.intensity.item, 0.6f));
			Settle(); // the drag is a swipe for the plant too: the map bounces back
			Run("tap _switchOff");
			// The drag ended at 0.6 of the intensity slider, and 60 was sent.
			Assert.Equal("Float 60", fx.Get(129));
			Assert.Equal("UChar 0", fx.Get(128));
			Assert.Equal(0, State(131));
			Assert.Equal("Off", Btn(131).text.text);
		}
	}

	[Fact]
	public void IBeaconGhost_StartsTheReceiverForItsRegion()
	{
		// The ghost data is a JSON string inside a JSON string value, hence the escaped quotes.
		string ghost = "{\\\"data\\\":{\\\"protocol\\\":\\\"ibeacon\\\",\\\"uuid\\\":\\\"B9407F30\\\",\\\"region\\\":\\\"home\\\",\\\"minor\\\":1,\\\"major\\\":1}}";
		using (PlantFixture fx = Plant(C(133, "switch", ",\"gateway\":\"eve-ghost\",\"ghost/userdata\":\"" + ghost + "\"")))
		{
			Assert.NotNull(GameObject.Find("syvelinIBeaconReceiver"));
			// Besides starting the receiver, the ghost component is not interactive.
			Assert.False(Btn(133).item.isInteractive);
		}
	}
}
