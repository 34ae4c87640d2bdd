/*
 * Tests the slider, tuner, weekly tuner, colour picker, bar graph and chart by driving them with
 * Player commands and reading back their values, label texts and mesh data. Each test starts from
 * a reset Player, an initialised system with the Eve skin and one frame. Place sizes an item,
 * centres it one unit in front of the camera's z and runs a frame, so its layout is current before
 * At turns fractions of it into screen points. Child looks up a named component anywhere under an
 * item.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// The toolkit's value widgets, created by syvelinGui3dSystem and driven by the player's input
public class Gui3dValueWidgetTests : IDisposable
{
	public Gui3dValueWidgetTests()
	{
		Player.Reset();
		syvelinGui3dSystem.Init();
		syvelinGui3dSystem.SetSkin(syvelinGui3dSystem.ESkin.Eve);
		Player.Frame();
	}
	public void Dispose() { Player.Reset(); }

	static void Place(syvelinIGui3dItem item, Vector3 size)
	{
		item.size = size;
		// A top-left corner at (-w/2, h/2) centres the item on x = 0, y = 0; for a 1.5 x 0.3
		// slider that is (-0.75, 0.15).
		item.transform.position = new Vector3(-size.x * 0.5f, size.y * 0.5f, syvelinGui3dSystem.mainCamera.transform.position.z + 1f);
		Player.Frame();
	}
	// the screen point at (u, v) of the item, from its top left corner
	static string At(syvelinIGui3dItem item, float u, float v)
	{
		Vector3 p = syvelinGui3dSystem.mainCamera.syvelinCamera.WorldToScreenPoint(item.transform.TransformPoint(new Vector3(item.size.x * u, -item.size.y * v, 0f)));
		return p.x.ToString(CultureInfo.InvariantCulture) + " " + p.y.ToString(CultureInfo.InvariantCulture);
	}
	static void Tap(syvelinIGui3dItem item) { Player.Execute("tap " + At(item, 0.5f, 0.5f)); }
	/// <summary>
	/// Passing true includes inactive children; First throws when no child has the name.
	/// </summary>
	static T Child<T>(syvelinIGui3dItem item, string name) where T : Component { return item.gameObject.GetComponentsInChildren<T>(true).First(c => c.name == name); }

	[Fact]
	public void SliderDragSetsTheValueOnItsSteps()
	{
		syvelinIGui3dSliderController slider = syvelinGui3dSystem.Create3dSlider().syvelinController;
		Place(slider.item, new Vector3(1.5f, 0.3f, 0f));
		slider.min = 10f;
		slider.max = 20f;
		slider.step = 2f;
		float reported = float.NaN;
		slider.onChangedCallback += v => reported = v;

		// The release at 0.74 of the width is expected to map linearly onto min..max: 10 + 0.74 ×
		// (20 − 10) = 17.4.
		Player.Execute("drag " + At(slider.item, 0.1f, 0.5f) + " " + At(slider.item, 0.74f, 0.5f));
		Assert.Equal(18f, slider.value);	// 17.4 on the steps of 2 from 10
		Assert.Equal(18f, reported);
		Assert.Equal("18", slider.text.text);
	}

	[Fact]
	public void TunerStaysWithinMinAndMax()
	{
		syvelinIGui3dTunerController tuner = syvelinGui3dSystem.Create3dTuner().syvelinController;
		Place(tuner.item, new Vector3(2f, 0.3f, 0f));
		tuner.min = 5f;
		tuner.max = 40f;
		tuner.step = 0.5f;
		tuner.suffix = "°C";
		tuner.value = 39.5f;
		// Update runs after the property writes so the tuner shows 39.5 before any input reaches
		// it.
		tuner.Update();

		Tap(tuner.add.item);
		Tap(tuner.add.item);
		// The first tap gives 39.5 + 0.5 = 40; the second would give 40.5 and must be held at max.
		Assert.Equal(40f, tuner.value);
		Assert.Equal("40 °C", tuner.tuner.text.text);
		// Dragging from the middle almost to the left edge of the inner tuner is expected to pull
		// the value all the way down to min.
		Player.Execute("drag " + At(tuner.tuner.item, 0.5f, 0.5f) + " " + At(tuner.tuner.item, 0.005f, 0.5f));
		Assert.Equal(5f, tuner.value);
		Tap(tuner.sub.item);
		Assert.Equal(5f, tuner.value);
	}

	[Fact]
	public void TunerWeekKeepsTheValueOfEachHour()
	{
		syvelinIGui3dTunerWeekController week = syvelinGui3dSystem.Create3dTunerWeek().syvelinController;
		Place(week.item, new Vector3(2.4f, 1.6f, 0f));
		week.SetParameters(5, 40, 0.5f, "°C", null);
		float[] values = new float[168];
		// Hour h of every day holds 5 + h, so day 2, hour 5 is index 2 × 24 + 5 = 53 with value
		// 10.
		for (int i = 0; i < values.Length; i++) { values[i] = 5f + i % 24; }
		week.SetData(values);
		syvelinIGui3dTunerController tuner = Child<syvelinGui3dTuner>(week.item, "_tuner").syvelinController;

		Tap(Child<syvelinGui3dButton>(week.item, "day2").syvelinController.item);
		Tap(Child<syvelinGui3dButton>(week.item, "hour5").syvelinController.item);
		Assert.Equal(10f, tuner.value);
		// Outside edit mode the add button must leave the stored week values untouched.
		Tap(tuner.add.item);	// not in edit mode
		Assert.Equal(10f, week.hoursWeekValues[2 * 24 + 5]);

		Tap(week.btnEdit.item);
		Assert.True(week.edit);
		Tap(tuner.add.item);
		Assert.Equal(10.5f, week.hoursWeekValues[2 * 24 + 5]);
		// Only the selected slot changes: day 1, hour 5 keeps 10, and day 2, hour 6 keeps 5 + 6 =
		// 11.
		Assert.Equal(10f, week.hoursWeekValues[1 * 24 + 5]);
		Assert.Equal(11f, week.hoursWeekValues[2 * 24 + 6]);

		// Switching days reloads the tuner from the stored array, which shows the edit was kept
		// per hour.
		Tap(Child<syvelinGui3dButton>(week.item, "day1").syvelinController.item);
		Assert.Equal(10f, tuner.value);
		Tap(Child<syvelinGui3dButton>(week.item, "day2").syvelinController.item);
		Assert.Equal(10.5f, tuner.value);
		// Day index 2 reads as Wed, so index 0 is Monday.
		Assert.StartsWith("Wed 05:00", tuner.tuner.text.text);
	}

	[Fact]
	public void ColorPickerReportsThePickedColor()
	{
		syvelinIGui3dColorController picker = syvelinGui3dSystem.Create3dColor().syvelinController;
		Place(picker.item, new Vector3(1f, 1.2f, 0f));
		Color down = Color.clear, up = Color.clear;
		picker.onChangeDownCallback += c => down = c;
		picker.onChangeUpCallback += c => up = c;

		Player.Execute("tap " + At(Child<syvelinGui3dButton>(picker.item, "_map").syvelinController.item, 0.5f, 0.25f));
		// the cyan hue, halfway from white
		Assert.Equal(0.5f, up.r, 1);
		Assert.Equal(1f, up.g, 1);
		Assert.Equal(1f, up.b, 1);
		// A tap presses and releases at one point, so both callbacks must report the same colour.
		Assert.Equal(up, down);
	}

	[Fact]
	public void BarGraphLightsTheBarsOfItsValue_AlsoAfterARebuildWithFewerBars()
	{
		syvelinIGui3dBarGraphController bars = syvelinGui3dSystem.Create3dBarGraph().syvelinController;
		Place(bars.item, new Vector3(2f, 0.5f, 0f));
		bars.value = 0.7f;	// 14 of the 20 bars
		// Rebuilding to 10 bars after the value was set checks that the lit count is worked out
		// again for the new bar count and not kept at 14.
		bars.meshBarGraph.Rebuild(10);
		bars.meshBarGraph.SetDefaultColors();
		bars.value = 0.5f;

		// Each bar is one quad of four vertices, and alpha 1 marks a lit bar, so counts of vertex
		// colours come in fours.
		Color[] colors = bars.item.gameObject.GetComponentsInChildren<MeshFilter>().Single(f => f.gameObject.name == "syvelinIGui3dMeshBarGraph").mesh.colors;
		Assert.Equal(10 * 4, colors.Length);
		Assert.Equal(5 * 4, colors.Count(c => c.a == 1f));
		// 0.5 of 10 bars lights 5, and they must be the first five quads.
		Assert.True(colors.Take(5 * 4).All(c => c.a == 1f));
	}

	[Fact]
	public void BarGraphKeepsItsValueThroughEmptyingRecolouringAndNewLimits()
	{
		syvelinIGui3dBarGraphController bars = syvelinGui3dSystem.Create3dBarGraph().syvelinController;
		Place(bars.item, new Vector3(2f, 0.5f, 0f));
		syvelinGui3dMeshBarGraph mesh = (syvelinGui3dMeshBarGraph)bars.meshBarGraph;
		Func<int> lit = () => mesh.mesh.colors.Count(c => c.a == 1f) / 4;

		// The value is set while the graph is empty; clearing isEmpty must rebuild all 20 bars and
		// apply the held value.
		mesh.isEmpty = true;
		bars.value = 0.5f;	// 10 of the 20 bars, shown once the graph is back
		mesh.isEmpty = false;
		Assert.Equal(20 * 4, mesh.mesh.vertexCount);
		Assert.Equal(10, lit());
		// Recolouring must keep the lit and unlit alpha pattern.
		mesh.SetColor(Color.blue, 0);
		Assert.Equal(10, lit());
		// With max 2 the test expects 0.5 to be a quarter of the range: 20 / 4 = 5 bars.
		bars.max = 2f;
		Assert.Equal(5, lit());
	}

	[Fact]
	public void ChartFedBarsDrawsOneColumnPerBar()
	{
		syvelinIGui3dChartController chart = syvelinGui3dSystem.Create3dChart().syvelinController;
		Place(chart.item, new Vector3(2f, 1f, 0f));
		// The doubled braces are string.Format escapes; {0} receives each bar's single step value.
		string bar = "{{\"w\":\"0.2\",\"x\":\"0.1\",\"steps\":[\"{0}\"],\"rgba\":[\"FF0000FF\"]}}";
		chart.BuildFromJsonData("{\"data\":[{\"name\":\"c\",\"type\":\"column\",\"min\":\"0\",\"max\":\"1\",\"bg_rgba\":\"00000000\",\"bars\":["
			+ string.Format(bar, "0.25") + "," + string.Format(bar, "0.5") + "," + string.Format(bar, "0.75") + "]}]}");

		// the columns in the chart's item: side by side, standing on its bottom edge, as high as their values
		syvelinGui3dMeshChart mesh = (syvelinGui3dMeshChart)((syvelinGui3dChartController)chart).meshChart;
		Vector3[] v = mesh.gameObject.GetComponent<MeshFilter>().mesh.vertices;
		// Three bars with one step each give three quads, 12 vertices.
		Assert.Equal(3 * 4, v.Length);
		Vector3 size = chart.item.size;
		float previousRight = 0f;
		for (int i = 0; i < 3; i++)
		{
			float left = float.MaxValue, right = float.MinValue, top = float.MinValue, bottom = float.MaxValue;
			for (int k = i * 4; k < i * 4 + 4; k++)
			{
				// Each vertex goes from the mesh's local space through world space into the chart
				// item's space, where the item spans 0..size.x and 0..-size.y.
				Vector3 q = chart.item.transform.InverseTransformPoint(mesh.transform.TransformPoint(v[k]));
				left = Mathf.Min(left, q.x); right = Mathf.Max(right, q.x);
				bottom = Mathf.Min(bottom, q.y); top = Mathf.Max(top, q.y);
			}
			// The 1e-4 tolerance absorbs float error; each column must start at or to the right of
			// the previous column's right edge.
			Assert.True(left >= previousRight - 1e-4f && right <= size.x + 1e-4f);
			Assert.Equal(-size.y, bottom, 3);
			// The heights are the step values over the range 0..1 times the item height: 0.25, 0.5
			// and 0.75 of size.y.
			Assert.Equal(0.25f * (i + 1) * size.y, top - bottom, 3);
			previousRight = right;
		}
	}
}
