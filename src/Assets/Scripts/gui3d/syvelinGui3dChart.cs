/*
 * Hosts a chart controller on a GameObject and holds private routines that fill it with sample
 * data: a column chart read from embedded JSON text, random and sine-wave columns, random, wave
 * and saw area lines, and a wave line. Each routine sets the controller's min, max and background
 * color, picks the mesh chart type and feeds the data. It then calls meshChart.Update before the
 * controller's own Update. co_show grows the chart's scale from 0 to 1 over
 * syvelinGui3dSystem.fadeTime.
 */
using System;
using UnityEngine;
using System.Collections;

public class syvelinGui3dChart : MonoBehaviour {
	
	#region PRIVATE
	// the widget's main controller
	private syvelinGui3dChartController	_controller = new syvelinGui3dChartController();
	#endregion
	
	#region GETTER/SETTER
	// gets the main controller
	public syvelinIGui3dChartController syvelinController { get { return _controller; } }
	#endregion
	
	#region UNITY
	void Awake() {
		useGUILayout = false;
		_controller.onAwake(gameObject);
	}
	void OnDestroy() {
		_controller.onDestroy();
	}
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnEnable() {
	}
	void OnDisable() {
	}
	#endregion
	
	private IEnumerator co_show() {
		float	time = 0;
		while (time < syvelinGui3dSystem.fadeTime) {
			time += Time.deltaTime;
			float	delta = time/syvelinGui3dSystem.fadeTime;
			// Mathf.Lerp(0,1,x) clamps x to 0–1 and returns it, so scale is just the clamped eased
			// fraction.
			_controller.scale = Mathf.Lerp(0,1,syvelinAnimatorEase.OutExpo(0,1,delta));
			_controller.Update();
			yield return null;
		}
		// Frame steps rarely land exactly on fadeTime, so scale is pinned to exactly 1 once the
		// loop ends.
		_controller.scale = 1;
		_controller.Update();
		yield return null;
	}
	
	/// <summary>
	/// The JSON gives type, min, max and a background rgba at the top level, plus a bars array
	/// whose entries each hold w, s, a steps list and a parallel rgba list.
	/// </summary>
	private void demo_load_column_json() {
		string jso = 	"{"
							+ "\t\"name\":\"Random from file\","
							+ "\t\"type\":\"column\","
							+ "\t\"min\":\"0\","
							+ "\t\"max\":\"2\","
							+ "\t\"rgba\":\"FF00FF22\","
							+ "\t\"bars\":["
							+ "\t  { \"w\":\"0.1\", \"s\":\"0.01\" , \"steps\":[ \"0.1\",\"0.01\",\"0.1\" ], \"rgba\":[ \"FF0000FF\",\"00FF00FF\",\"0000FFFF\" ] },"
							+ "\t  { \"w\":\"0.1\", \"s\":\"0.02\" , \"steps\":[ \"0.1\",\"0.02\",\"0.2\" ], \"rgba\":[ \"FF0000EE\",\"00FF00EE\",\"0000FFEE\" ] },"
							+ "\t  { \"w\":\"0.1\", \"s\":\"0.03\" , \"steps\":[ \"0.1\",\"0.03\",\"0.3\" ], \"rgba\":[ \"FF0000DD\",\"00FF00DD\",\"0000FFDD\" ] },"
							+ "\t  { \"w\":\"0.1\", \"s\":\"0.04\" , \"steps\":[ \"0.1\",\"0.04\",\"0.4\" ], \"rgba\":[ \"FF0000CC\",\"00FF00CC\",\"0000FFCC\" ] },"
							+ "\t  { \"w\":\"0.1\", \"s\":\"0.05\" , \"steps\":[ \"0.1\",\"0.05\",\"0.5\" ], \"rgba\":[ \"FF0000BB\",\"00FF00BB\",\"0000FFBB\" ] },"
							+ "\t  { \"w\":\"0.1\", \"s\":\"0.06\" , \"steps\":[ \"0.1\",\"0.06\",\"0.6\" ], \"rgba\":[ \"FF0000AA\",\"00FF00AA\",\"0000FFAA\" ] },"
							+ "\t  { \"w\":\"0.1\", \"s\":\"0.07\" , \"steps\":[ \"0.1\",\"0.07\",\"0.7\" ], \"rgba\":[ \"FF000099\",\"00FF0099\",\"0000FF99\" ] },"
							+ "\t  { \"w\":\"0.1\", \"s\":\"0.08\" , \"steps\":[ \"0.1\",\"0.08\",\"0.8\" ], \"rgba\":[ \"FF000088\",\"00FF0088\",\"0000FF88\" ] },"
							+ "\t  { \"w\":\"0.1\", \"s\":\"0.09\" , \"steps\":[ \"0.1\",\"0.09\",\"0.9\" ], \"rgba\":[ \"FF000077\",\"00FF0077\",\"0000FF77\" ] },"
							+ "\t  { \"w\":\"0.1\", \"s\":\"0.10\" , \"steps\":[ \"0.1\",\"0.10\",\"1.0\" ], \"rgba\":[ \"FF000066\",\"00FF0066\",\"0000FF66\" ] },"
							+ "\t  { \"w\":\"0.1\", \"s\":\"0.11\" , \"steps\":[ \"0.1\",\"0.11\",\"1.1\" ], \"rgba\":[ \"FF000055\",\"00FF0055\",\"0000FF55\" ] },"
							+ "\t  { \"w\":\"0.1\", \"s\":\"0.12\" , \"steps\":[ \"0.1\",\"0.12\",\"1.2\" ], \"rgba\":[ \"FF000044\",\"00FF0044\",\"0000FF44\" ] },"
							+ "\t  { \"w\":\"0.1\", \"s\":\"0.13\" , \"steps\":[ \"0.1\",\"0.13\",\"1.3\" ], \"rgba\":[ \"FF000033\",\"00FF0033\",\"0000FF33\" ] },"
							+ "\t  { \"w\":\"0.1\", \"s\":\"0.14\" , \"steps\":[ \"0.1\",\"0.14\",\"1.4\" ], \"rgba\":[ \"FF000022\",\"00FF0022\",\"0000FF22\" ] },"
							+ "\t  { \"w\":\"0.1\", \"s\":\"0.15\" , \"steps\":[ \"0.1\",\"0.15\",\"1.5\" ], \"rgba\":[ \"FF000011\",\"00FF0011\",\"0000FF11\" ] }"
							+ "\t]"
						+ "}";

		
		// Any exception from parsing or lookups is written to syvelin.Console, and whatever was
		// already applied to the controller stays as it is.
		try {
		syvelin.JSONNode json = syvelin.JSON.Parse( jso );
		if (json != null) {
			EChartType	chartType = EChartType.Column;
			// A type other than column or arealine keeps the Column default.
			string		chartTypeStr = json["type"];
			if (chartTypeStr.Equals("column"))
				chartType = EChartType.Column;
			else if (chartTypeStr.Equals("arealine"))
				chartType = EChartType.AreaLine;

			_controller.min = json["min"].AsFloat;
			_controller.max = json["max"].AsFloat;
			_controller.backgroundColor = syvelinMathUtility.ColorFromHex(json["rgba"]);
			_controller.meshChart.eType = chartType;
			
			syvelin.JSONNode jsobjArray = json["bars"].AsArray;
			int length = jsobjArray.Count;
			// The bar list is sized before the per-bar setters below address bars by index 0 to
			// length-1.
			_controller.meshChart.SetBars(length);
			for (int cnt = 0; cnt < length; cnt++) {
				syvelin.JSONNode jsTemp = jsobjArray[cnt]["steps"].AsArray;
				syvelin.JSONNode jsTempColors = jsobjArray[cnt]["rgba"].AsArray;
				
				int length2 = jsTemp.Count;
				// Each bar gets its w, s and step count before its steps are filled by index.
				_controller.meshChart.SetBarProperties(cnt,jsobjArray[cnt]["w"].AsFloat,jsobjArray[cnt]["s"].AsFloat, length2);
				for (int cnt2 = 0; cnt2 < length2; cnt2++) {
					// Steps and colors are read at the same index, so each bar's rgba list needs
					// at least as many entries as its steps list; every bar in the embedded data
					// has three of each.
					_controller.meshChart.SetBarStepProperties(cnt,cnt2, jsTemp[cnt2].AsFloat, syvelinMathUtility.ColorFromHex(jsTempColors[cnt2]));
				}
				
			}
			// meshChart.Update runs before the controller's Update, the same order every demo here
			// uses.
			_controller.meshChart.Update();
			_controller.Update();
		}
		} catch (Exception ex) {
			syvelin.Console.WriteLine(ex);
		}
	}
	
	// demo of arealine chart
	private void demo_arealine(int count = 1440) {
		Vector3[] step = new Vector3[count];
		step[0] = Vector3.zero;
		step[0].y = 1;
		float offset_limit = UnityEngine.Random.Range(0,1.0f);
		for (int cnt = 1; cnt < count; cnt++) {
			step[cnt].x = offset_limit;
			step[cnt].y = UnityEngine.Random.Range(0,1.0f);
			step[cnt].z = 0;
			offset_limit = offset_limit + UnityEngine.Random.Range(0,1.0f);
		}
		_controller.backgroundColor = Color.blue * 0.5f;
		_controller.meshChart.eType = EChartType.AreaLine;
		_controller.min = 0;
		_controller.max = 1;
		_controller.meshChart.SetAreaLine(step,Color.white);
		_controller.meshChart.Update();
		_controller.Update();
	}

	// demo of arealine chart
	private void demo_arealine_wave(int count = 100) {
		
		// count+1 samples are requested and index 0 is skipped, so point cnt takes sample cnt+1,
		// and its x is simply cnt.
		float[] step = syvelinMathUtility.CreateWave(count + 1, 2);
		Vector3[] step2 = new Vector3[count];
		
		for (int cnt = 0; cnt < count; cnt++) {
			step2[cnt].x = cnt;
			step2[cnt].y = step[cnt+1];
			step2[cnt].z = 0;
		}
		
		_controller.backgroundColor = Color.blue * 0.5f;
		_controller.meshChart.eType = EChartType.AreaLine;
		_controller.min = 0;
		_controller.max = 1;
		_controller.meshChart.SetAreaLine(step2,Color.white);
		_controller.meshChart.Update();
		_controller.Update();
	}

	// demo of arealine chart
	private void demo_arealine_saw(int count = 10) {
		
		Vector3[] step2 = new Vector3[count];
		
		// Even indices go to y 1 and odd ones to y -1, e.g. count 4 gives
		// (0,1),(1,-1),(2,1),(3,-1), while min and max stay 0 and 1.
		for (int cnt = 0; cnt < count; cnt++) {
			if (cnt % 2 == 0) {
				step2[cnt] = new Vector3( cnt, 1, 0);
			} else {
				step2[cnt] = new Vector3( cnt, -1,0);
			}
		}
		
		_controller.backgroundColor = Color.red * 0.5f;
		_controller.meshChart.eType = EChartType.AreaLine;
		_controller.min = 0;
		_controller.max = 1;
		_controller.meshChart.SetAreaLine(step2,Color.white);
		_controller.meshChart.Update();
		_controller.Update();
	}

	// demo of columns with random bars
	private void demo_ramdom(int bars = 180) {
		// Bar cnt gets cnt+1 steps, so percent and colors end with bars*(bars+1)/2 entries laid
		// end to end; the default 180 bars gives 16290.
		int[] step_no = new int[bars];
		float[] limit = new float[bars];
		float[] limit2 = new float[bars];
		float[] percent = new float[0];
		Color[] colors = new Color[0];
		// uni is half of 1/bars, e.g. 180 bars gives 1/360 ≈ 0.00278, and it fills both per-bar
		// arrays.
		float	uni = 1.0f/(bars*2.0f);
		int		offset = 0;
		for (int cnt = 0; cnt < bars; cnt++) {
			limit[cnt] = limit2[cnt] = uni;

			step_no[cnt] = cnt + 1;
			// Both flat arrays grow by this bar's step count on each pass, and offset marks where
			// this bar's block starts.
			System.Array.Resize<float>(ref percent, percent.Length + step_no[cnt]);
			System.Array.Resize<Color>(ref colors, colors.Length + step_no[cnt]);

			for (int cnt2 = 0; cnt2 < step_no[cnt]; cnt2++) {
				percent[offset + cnt2] = syvelinMathUtility.CreateRandomFloat(0.05f,0.4f);
				colors[offset + cnt2] = syvelinMathUtility.CreateRandomColor();
				colors[offset + cnt2].a = 1;
			}
			offset += step_no[cnt];
		}
		_controller.min = 0;
		_controller.max = 1;
		_controller.meshChart.eType = EChartType.Column;
		// All bars are passed at once: the step count per bar, the two per-bar arrays, and the
		// flattened percent and color blocks in bar order.
		_controller.meshChart.SetColumn(bars,step_no,limit,limit2,percent,colors);
		// Black scaled by 0 has every channel at 0, so the background is fully transparent.
		_controller.backgroundColor = Color.black * 0;
		_controller.meshChart.Update();
		_controller.Update();
	}
	
	// demo of columns using sinewave data
	private void demo_wave(int bars = 365) {		
		
		_controller.min = 0;
		_controller.max = 1;
		_controller.meshChart.eType = EChartType.Column;
		_controller.meshChart.SetBars(bars);
		
		float[] step = syvelinMathUtility.CreateWave(bars + 1, 2);
		
		for (int cnt = 0; cnt < bars; cnt++) {
			
			// Each bar gets two steps with the same wave value, the first black and the second the
			// system selection color.
			_controller.meshChart.SetBarProperties(cnt,0.1f,0.01f,2);
			_controller.meshChart.SetBarStepProperties(cnt, 0, step[cnt+1], Color.black);
			_controller.meshChart.SetBarStepProperties(cnt, 1, step[cnt+1], syvelinGui3dSystem.selectionColor);
		}
		
		_controller.backgroundColor = Color.white * 0.5f;
		
		_controller.meshChart.Update();
		_controller.Update();
		
	}

	// demo of line chart
	private void demo_line(int count = 100) {		
		
		// Samples the wave the same way as demo_arealine_wave, and gives each point its own random
		// opaque color for SetLine.
		float[] step = syvelinMathUtility.CreateWave(count + 1, 2);
		Vector3[] step2 = new Vector3[count];
		Color[] color = new Color[count];
		
		for (int cnt = 0; cnt < count; cnt++) {
			step2[cnt].x = cnt;
			step2[cnt].y = step[cnt+1];
			step2[cnt].z = 0;
			color[cnt] = syvelinMathUtility.CreateRandomColor();
			color[cnt].a = 1;
		}
		
		_controller.backgroundColor = Color.black;
		_controller.meshChart.eType = EChartType.Line;
		_controller.min = 0;
		_controller.max = 1;
		_controller.meshChart.SetLine(step2,color);
		_controller.meshChart.Update();
		_controller.Update();
	}
}
