/*
 * Drives a 3D GUI chart widget. onAwake builds a transparent, clickable base item and a text mesh.
 * The widget also keeps a list of chart meshes and a list of free text labels, all parented under
 * the same GameObject. BuildFromJsonData reads a "text" array into labels and a "data" array into
 * one chart mesh per entry. It selects each chart with SetCurrentChart before filling it, because
 * meshChart, eOrientation, scale, min and max all act on the chart chosen by _currentChart.
 * update_presentation lays out charts and labels against the base item's size and runs on Update
 * and on screen or size changes.
 */
using System.Collections.Generic;

using UnityEngine;

using syvelin;

/// <summary>
/// The base item's mesh is the one background shared by all charts. Each chart and each label is
/// its own child object, so layer changes have to be pushed to them by hand in onLayerChanged.
/// </summary>
public class syvelinGui3dChartController : syvelinIGui3dBaseController, syvelinIGui3dChartController
{
	#region Attributes
	/// <summary>
	/// Created in onAwake; most methods dereference it, so nothing here may be called before
	/// onAwake.
	/// </summary>
	syvelinGui3dItem _baseItem = null;
	syvelinGui3dMeshText _textItem = null; // double pass text to draw the text over the chart
	
	/// <summary>
	/// One entry per chart mesh; from onAwake until onDestroy it holds at least one entry, since
	/// SetChartsCount never goes below 1.
	/// </summary>
	List< ChartData > _charts = new List< ChartData >();
	/// <summary>
	/// Labels added by AddText; ClearText destroys them all.
	/// </summary>
	List< ChartTextData > _texts = new List< ChartTextData >();
	
	/// <summary>
	/// Index into _charts read by every current-chart property; SetCurrentChart clamps ids at or
	/// past the end.
	/// </summary>
	int _currentChart = 0;
	#endregion
	#region Properties
	public syvelinIGui3dItem item{ get{ return _baseItem; } }
	public syvelinIGui3dMeshText text{ get{ return _textItem; } }
	
	/// <summary>
	/// Each typed accessor below returns null; callers reach this widget through item, text and the
	/// chart members.
	/// </summary>
	public syvelinIGui3dBackgroundController syvelinIGui3dBackgroundController{ get{ return null; } }
	public syvelinIGui3dBarGraphController syvelinIGui3dBarGraphController{ get{ return null; } }
	public syvelinIGui3dNodeController syvelinIGui3dNodeController{ get{ return null; } }
	public syvelinIGui3dAnchorPointController syvelinIGui3dAnchorPointController{ get{ return null; } }
	public syvelinIGui3dButtonController syvelinIGui3dButtonController{ get{ return null; } }
	public syvelinIGui3dTextController syvelinIGui3dTextController{ get{ return null; } }
	public syvelinIGui3dLoginController syvelinIGui3dLoginController{ get{ return null; } }
	public syvelinIGui3dLogin2Controller syvelinIGui3dLogin2Controller{ get{ return null; } }
	public syvelinIGui3dLogin2ItemController syvelinIGui3dLogin2ItemController{ get{ return null; } }
	public syvelinIGui3dSliderController syvelinIGui3dSliderController{ get{ return null; } }
	public syvelinIGui3dTunerController syvelinIGui3dTunerController{ get{ return null; } }
	public syvelinIGui3dTunerWeekController syvelinIGui3dTunerWeekController{ get{ return null; } }
	public syvelinIGui3dButtonsBoxController syvelinIGui3dButtonsBoxController{ get{ return null; } }
	public syvelinIGui3dDimmerController syvelinIGui3dDimmerController{ get{ return null; } }
	public syvelinIGui3dMessageBoxController syvelinIGui3dMessageBoxController{ get{ return null; } }
	public syvelinIGui3dImageSnapshotController syvelinIGui3dImageSnapshotController{ get{ return null; } }
	public syvelinIGui3dColorController syvelinIGui3dColorController{ get{ return null; } }
	public syvelinIGui3dListController syvelinIGui3dListController{ get{ return null; } }
	public syvelinIGui3dTabListController syvelinIGui3dTabListController{ get{ return null; } }
	public syvelinIGui3dVideoStreamController syvelinIGui3dVideoStreamController{ get{ return null; } }
	#endregion
	#region Methods
	/// <summary>
	/// Grows or shrinks _charts to count, with counts below 2 clamped to 1, so 0 or -3 still give
	/// one chart. Each new chart is placed 0.001 further toward negative local z per index: index 0
	/// at -0.020, index 2 at -0.022. Removed charts come off the end and have their meshes
	/// destroyed. The selection is always reset to chart 0, so callers must reselect afterward.
	/// </summary>
	public void SetChartsCount( int count )
	{
		if( count < 2 ) count = 1;
		if( _charts.Count != count )
		{
			if( count > _charts.Count )
			{
				// add
				for( int i = _charts.Count; i < count ; ++i )
				{
					ChartData oData = new ChartData( _baseItem.gameObject, new Vector3(0.0f,0.0f,-(0.020f+0.001f*i)) );
					// Appending the index gives each sibling chart object a distinct name.
					oData.mesh.gameObject.name += i;
					// New meshes take the widget's current layer; later changes reach them through
					// onLayerChanged.
					oData.mesh.gameObject.layer = _baseItem.layer;
					
					_charts.Add( oData );
				}
			}
			else
			{
				// remove
				int iRemove = _charts.Count - count;
				// Charts are terminated from the last one backwards, and the nulled slots are then
				// dropped in one RemoveRange starting at count. Example: going from 5 to 2
				// terminates indices 4, 3 and 2, then removes range (2, 3).
				int iCurrent = _charts.Count - 1;
				for( int i = 0; i < iRemove ; ++i )
				{
					ChartData oData = _charts[ iCurrent ];
					oData.Term();
					_charts[ iCurrent ] = null;
					
					--iCurrent;
				}
				_charts.RemoveRange( count, iRemove );
			}
		}
		SetCurrentChart( 0 );
	}
	/// <summary>
	/// Creates a label whose position is kept as fractions of the widget size, converted later in
	/// update_presentation, with rotation in Euler degrees. A positive fontSize scales the default
	/// size by fontSize / 17: 17 keeps it and 34 doubles it, while 0 or -1 leave it unchanged.
	/// Every label's font resolution is raised by half.
	/// </summary>
	public void AddText( string strText, Vector3 position, Color color, Vector3 rotation, TextAnchor eAnchor, FontStyle eStyle, int fontSize = -1 )
	{
		ChartTextData oChartTextData = new ChartTextData( _baseItem.gameObject, position, rotation );
		oChartTextData.text.editable = false;
		oChartTextData.text.color = color;
		oChartTextData.text.fontStyle = eStyle;
		oChartTextData.text.anchor = eAnchor;
		oChartTextData.text.text = strText;
		oChartTextData.text.fontResolution *= 1.5f;
		if( fontSize > 0 ) oChartTextData.text.fontSize *= fontSize / 17.0f;
		// Update runs first so that textBounds reflects the text, style and size just set, and the
		// container is then fitted to it.
		oChartTextData.text.Update();
		oChartTextData.text.containerSize = oChartTextData.text.textBounds.size;
		oChartTextData.text.gameObject.layer = _baseItem.layer;
		
		_texts.Add( oChartTextData );
	}
	/// <summary>
	/// Destroys each label's GameObject, then empties the list; runs at the start of every JSON
	/// rebuild and from onDestroy.
	/// </summary>
	public void ClearText()
	{
		for( int i = 0; i < _texts.Count; ++i )
		{
			ChartTextData oData = _texts[ i ];
			oData.Term(); _texts[ i ] = null;
		}
		_texts.Clear();
	}
	
	/// <summary>
	/// Id 0 is always accepted, even with no charts. Ids at or past the end clamp to the last
	/// chart, e.g. id 7 with 3 charts selects 2. Any other id is stored as given.
	/// </summary>
	public void SetCurrentChart( int id )
	{
		if( id == 0 )
		{
			// ok
			_currentChart = id;
		}
		else
		if( id >= _charts.Count )
		{
			// out
			_currentChart = _charts.Count - 1;
			return;
		}
		
		_currentChart = id;
	}
	/// <summary>
	/// These read or write the chart selected by _currentChart, so select the chart first.
	/// </summary>
	public syvelinIGui3dMeshChart meshChart{ get{ return _charts[ _currentChart ].mesh; } }
	public EChartOrientation eOrientation{ get{ return _charts[ _currentChart ].eOrientation; } set{ _charts[ _currentChart ].eOrientation = value; } }
	
	/// <summary>
	/// Lives on the base item, not per chart: all charts share it, and each write replaces the
	/// previous one.
	/// </summary>
	public Color backgroundColor{ get{ return _baseItem.mesh.color; } set{ _baseItem.mesh.color = value; } }
	
	/// <summary>
	/// Clamped to [0, 1] after the write: 1.5 stores 1, -0.2 stores 0.
	/// </summary>
	public float scale{ get{ return _charts[ _currentChart ].scale; } set{ _charts[ _currentChart ].scale = value; if( _charts[ _currentChart ].scale > 1.0f ) _charts[ _currentChart ].scale = 1.0f; if( _charts[ _currentChart ].scale < 0.0f ) _charts[ _currentChart ].scale = 0.0f; } }
	/// <summary>
	/// min and max feed only the layout in update_presentation; equal values make it use a span of
	/// 1.
	/// </summary>
	public float min{ get{ return _charts[ _currentChart ].min; } set{ _charts[ _currentChart ].min = value; } }
	public float max{ get{ return _charts[ _currentChart ].max; } set{ _charts[ _currentChart ].max = value; } }
	#endregion
	#region Unity Methods
	/// <summary>
	/// Runs the full layout; BuildFromJsonData also calls it after filling each chart.
	/// </summary>
	public void Update()
	{
		update_presentation();
	}
	#region syvelinGui3dBaseController
	/// <summary>
	/// Must run before any other member. It builds the base item from the object's BoxCollider and
	/// places the text mesh at local z -0.010, between the widget's own plane and the first chart
	/// at -0.020. It then hooks the screen, layer, size and click callbacks and creates the single
	/// default chart.
	/// </summary>
	public void onAwake( GameObject oObj )
	{
		// add itself as controller
		_baseItem = new syvelinGui3dItem();
		_baseItem.Init( oObj, oObj.GetComponent<BoxCollider>(), this );
		
		
		// base item to build the link and be receptive to the mouse
		_baseItem.mesh.color = Color.clear;
		_baseItem.mesh.cornerResolution = syvelinGui3dSystem.cornerResolutionWidget;
		_baseItem.mesh.cornerRadius = syvelinGui3dSystem.cornerRadiusWidget;
		_baseItem.mesh.Update();
		_baseItem.onScreenChangedCallback += onScreenChanged;
		_baseItem.onLayerChangedCallback += onLayerChanged;
		_baseItem.onSizeChangedCallback += onSizeChanged;
		
		_textItem = new syvelinGui3dMeshText();
		_textItem.Init();
		_textItem.color = syvelinGui3dSystem.fontColor;
		_textItem.gameObject.transform.parent = oObj.transform;
		_textItem.gameObject.transform.localPosition = new Vector3(0.0f,0.0f,-0.010f);
		
		SetChartsCount( 1 );
		SetCurrentChart( 0 );
		
		_baseItem.selectionCallbacks.onClickedCallback += onClicked;
	}
	/// <summary>
	/// Terminates every chart mesh, then the base item, then the labels. Afterward the chart list
	/// is empty, so the current-chart properties must not be used.
	/// </summary>
	public void onDestroy()
	{
		for( int i = 0; i < _charts.Count; ++i )
		{
			ChartData oData = _charts[ i ];
			oData.Term(); oData = null; _charts[ i ] = null;
		}
		_charts.Clear();
		
		_baseItem.Term();
		ClearText();
	}
	
	
	/// <summary>
	/// Screen and size changes both force a relayout, because chart canvases and label positions
	/// are derived from _baseItem.size.
	/// </summary>
	void onScreenChanged( float w, float h )
	{
		update_presentation();
	}
	/// <summary>
	/// Unity layers are not inherited by child objects, so the text item, every chart mesh and
	/// every label are each set to the new layer.
	/// </summary>
	void onLayerChanged( GameObject oObj, int previousLayer )
	{
		_textItem.gameObject.layer = oObj.layer;
		for( int i = 0; i < _charts.Count; ++i )
		{
			_charts[ i ].mesh.gameObject.layer = oObj.layer;
		}
		for( int i = 0; i < _texts.Count; ++i )
		{
			_texts[ i ].text.gameObject.layer = oObj.layer;
		}
	}
	void onSizeChanged( syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize )
	{
		update_presentation();
	}
	void onClicked( syvelinSelectionManager.SelectionData oData )
	{
		RaycastHit oHitInfo = oData.selectionManager.syvelinHitInfo;
		Vector3 pos = _baseItem.transform.InverseTransformPoint( oHitInfo.point );
		
		ChartData oChartData = _charts[ _currentChart ];
	}
	#endregion
	/// <summary>
	/// First sizes the text item to the widget. Then, for each chart, it derives delta = max - min
	/// (1 when the two are equal) and shift = min / delta, and sizes and places the mesh by
	/// orientation. Each chart keeps the z it was created with.
	/// </summary>
	void update_presentation()
	{
		// text
		_textItem.containerSize = _baseItem.size;
		_textItem.Update();
		
		// charts
		float z_num = 0.0f;
		for( int i = 0; i < _charts.Count ; ++i )
		{
			ChartData oChartData = _charts[ i ];
			float z = oChartData.mesh.gameObject.transform.localPosition.z;
			float min = oChartData.min;
			float max = oChartData.max;
			// Example: min -1 and max 2 give delta 3 and shift -1/3. A vertical chart on a widget
			// 6 wide and 3 tall then gets canvas (6, 1) and is moved along x by Lerp(0, 6, 1/3) =
			// 2.
			float delta = (max != min) ? max - min : 1.0f;
			float shift = oChartData.min / delta;
			switch( oChartData.eOrientation )
			{
			// The horizontal layout is the vertical one turned 90 degrees about z, so the canvas
			// axes are swapped: width is size.y / delta and height is size.x. The offset runs
			// along local y from -size.y at |shift| 0 to 0 at |shift| 1; Mathf.Lerp clamps |shift|
			// above 1 to 1.
			case EChartOrientation.Horizontal:
				{
					// Rotation is reset before Rotate so the 90 degrees do not pile up across
					// repeated layouts.
					oChartData.mesh.transform.localRotation = Quaternion.identity;
					oChartData.mesh.transform.Rotate( 0.0f, 0.0f, 90.0f );
					oChartData.mesh.canvasSize = new Vector3( _baseItem.size.y / delta, _baseItem.size.x, 0.0f );
					oChartData.mesh.Update();
					
					float x = 0.0f;
					float y = Mathf.Lerp( -_baseItem.size.y, 0, Mathf.Abs( shift ) );
					oChartData.mesh.transform.localPosition = new Vector3( x, y, z );
				}
				break;
			case EChartOrientation.Vertical:
				{
					oChartData.mesh.transform.localRotation = Quaternion.identity;
					oChartData.mesh.canvasSize = new Vector3( _baseItem.size.x, _baseItem.size.y / delta, 0.0f );
					oChartData.mesh.Update();
					
					float x = 0.0f;
					float y = Mathf.Lerp( 0, _baseItem.size.x, Mathf.Abs( shift ) );
					// The lerped value named y goes into the x component, and the constant 0 named
					// x goes into y.
					oChartData.mesh.transform.localPosition = new Vector3( y, x, z );
				}
				break;
			}
			// After the loop this holds the z of the last chart in the list, e.g. -0.022 with
			// three charts, so the labels land at -0.023.
			z_num = z;
		}
		z_num += -0.001f;
		
		Vector3 size = _baseItem.size;
		for( int i = 0; i < _texts.Count ; ++i )
		{
			ChartTextData oChartTextData = _texts[ i ];
			
			// Rotation is reset before Rotate so the stored Euler angles apply absolutely instead
			// of accumulating on each pass.
			oChartTextData.text.transform.localRotation = Quaternion.identity;
			oChartTextData.text.containerSize = oChartTextData.text.textBounds.size;
			// Maps the normalized coordinates onto the widget: x is scaled by width, y 0 sits at
			// -size.y and y 1 at 0. For example, y 0.5 on height 2 gives -1.
			oChartTextData.text.transform.localPosition = new Vector3( oChartTextData.position.x * size.x, oChartTextData.position.y * size.y - size.y, z_num );
			oChartTextData.text.transform.Rotate( oChartTextData.rotation );
		}
	}
	
	#region Debug
	/// <summary>
	/// Builds a sample document in the shape BuildFromJsonData reads: a "text" array of labels and
	/// a "data" array of five charts. The charts are one column, one arealine, two of type line
	/// (the second with per-point colors) and one mixedline. Label keys are x and y for normalized
	/// position, r for rotation in degrees, s for style code, a for anchor code, pt for font size
	/// and rgba for a hex color.
	/// </summary>
	public static string BuildDemoJson()
	{
		string text = @"""text"":["+
		@"	{ ""name"":""Origin 0	"","+
		@"""x"":""0"",""y"":""0"",""r"":""45"",""s"":""b"",""a"":""mr"",""pt"":""17"",""rgba"":""FFFFFFFF"" },"+
		@"	{ ""name"":""Threshold (10)	"","+
		@"""x"":""0"",""y"":""0.1"",""r"":""0"",""s"":""n"",""a"":""mr"",""pt"":""17"",""rgba"":""FFFFFF44"" },"+
		@"	{ ""name"":""Average   (50)	"","+
		@"""x"":""0"",""y"":""0.5"",""r"":""0"",""s"":""n"",""a"":""mr"",""pt"":""17"",""rgba"":""FFFFFFAA"" },"+
		@"	{ ""name"":""Max      (100)	"","+
		@"""x"":""0"",""y"":""1"",""r"":""0"",""s"":""n"",""a"":""mr"",""pt"":""17"",""rgba"":""FF000099"" },"+
		@"	{ ""name"":""Bar 1"","+
		@"""x"":""0"",""y"":""0"",""r"":""90"",""s"":""n"",""a"":""ur"",""pt"":""17"",""rgba"":""FF000099"" },"+
		@"	{ ""name"":""Bar 2"","+
		@"""x"":""0.3"",""y"":""0"",""r"":""90"",""s"":""n"",""a"":""ur"",""pt"":""17"",""rgba"":""FF000099"" },"+
		@"	{ ""name"":""Bar 3"","+
		@"""x"":""0.5"",""y"":""0"",""r"":""90"",""s"":""n"",""a"":""ur"",""pt"":""17"",""rgba"":""FF000099"" },"+
		@"	{ ""name"":""Bar 4"","+
		@"""x"":""0.8"",""y"":""0"",""r"":""90"",""s"":""n"",""a"":""ur"",""pt"":""17"",""rgba"":""FF000099"" },"+
		@"	{ ""name"":""Bar 5"","+
		@"""x"":""0.9"",""y"":""0"",""r"":""90"",""s"":""n"",""a"":""ur"",""pt"":""17"",""rgba"":""FF000099"" },"+
		@"	{ ""name"":""Bar 6"","+
		@"""x"":""1"",""y"":""0"",""r"":""90"",""s"":""n"",""a"":""ur"",""pt"":""17"",""rgba"":""FF000099"" }]";
		// Each bar has a width w, a position x, and parallel steps and rgba arrays read by the
		// same index.
		string column = @"{"+
		@"	""name"":""Random Column"","+
		@"	""type"":""column"","+
		@"	""min"":""-1"","+
		@"	""max"":""2"","+
		@"	""bg_rgba"":""FF00FF22"","+
		@"	""bars"":["+
		@"	  { ""w"":""0.1"", ""x"":""0."" , ""steps"":[ ""0.1"",""0.4"",""0.5"" ], ""rgba"":[ ""FF0000FF"",""00FF00FF"",""0000FFFF"" ] },"+
		@"	  { ""w"":""0.1"", ""x"":""0.3"" , ""steps"":[ ""-0.1"",""-0.4"",""-0.5"" ], ""rgba"":[ ""FF0000EE"",""00FF00EE"",""0000FFEE"" ] },"+
		@"	  { ""w"":""0.1"", ""x"":""0.5"" , ""steps"":[ ""0.1"",""0.03"",""0.3"" ], ""rgba"":[ ""FF0000DD"",""00FF00DD"",""0000FFDD"" ] },"+
		@"	  { ""w"":""0.1"", ""x"":""0.8"" , ""steps"":[ ""0.1"",""0.04"",""0.4"" ], ""rgba"":[ ""FF0000CC"",""00FF00CC"",""0000FFCC"" ] },"+
		@"	  { ""w"":""0.1"", ""x"":""0.9"" , ""steps"":[ ""0.1"",""0.05"",""0.5"" ], ""rgba"":[ ""FF0000BB"",""00FF00BB"",""0000FFBB"" ] },"+
		@"	  { ""w"":""0.1"", ""x"":""1"" , ""steps"":[ ""0.1"",""0.06"",""0.6"" ], ""rgba"":[ ""FF0000AA"",""00FF00AA"",""0000FFAA"" ] }"+
		@"	]}";
		string arealine = @"{"+
		@"	""name"":""Random AreaLine"","+
		@"	""type"":""arealine"","+
		@"	""min"":""0"","+
		@"	""max"":""1"","+
		@"	""bg_rgba"":""FF000022"","+
		@"	""rgba"":""FFFFFF22"","+
		@"	""points"":["+
		@"	  { ""x"":""0."", ""y"":""0"" },"+
		@"	  { ""x"":""1"", ""y"":""1"" }"+
		@"	]}";
		string line = @"{"+
		@"	""name"":""Random Line"","+
		@"	""type"":""line"","+
		@"	""min"":""0"","+
		@"	""max"":""1"","+
		@"	""bg_rgba"":""FF000022"","+
		@"	""rgba"":""00FF00BB"","+
		@"	""points"":["+
		@"	  { ""x"":""0"", ""y"":""0.1"" },"+
		@"	  { ""x"":""0.5"", ""y"":""0.8"" },"+
		@"	  { ""x"":""0.75"", ""y"":""0"" },"+
		@"	  { ""x"":""1"", ""y"":""1"" }"+
		@"	]}";
		string colorline = @"{"+
		@"	""name"":""Random Line"","+
		@"	""type"":""line"","+
		@"	""min"":""0"","+
		@"	""max"":""1"","+
		@"	""bg_rgba"":""FF000022"","+
		@"	""rgba"":""00FF00BB"","+
		@"	""points"":["+
		@"	  { ""x"":""0"", ""y"":""0.9"" },"+
		@"	  { ""x"":""0.1"", ""y"":""0.8"" },"+
		@"	  { ""x"":""0.3"", ""y"":""0.7"" },"+
		@"	  { ""x"":""1"", ""y"":""0"" }"+
		@"	],"+
		@"	""colors"":["+
		@"	 ""FF0000FF"","+
		@"    ""FF000066"","+
		@"	 ""110000AA"","+
		@"	 ""0F00F0FF"""+
		@"	]}";
		// Each mixedline point holds two endpoints, x0,y0 and x1,y1, and takes one color from
		// colors at the same index.
		string mixedline = @"{"+
		@"	""name"":""Mixed Line"","+
		@"	""type"":""mixedline"","+
		@"	""min"":""0"","+
		@"	""max"":""1"","+
		@"	""bg_rgba"":""0000FF11"","+
		@"	""rgba"":""FFFFFFAA"","+
		@"	""points"":["+
		@"	  { ""x0"":""0"", ""y0"":""0"",""x1"":""1"", ""y1"":""0"" },"+
		@"	  { ""x0"":""0"", ""y0"":""0.5"",""x1"":""1"", ""y1"":""0.5"" },"+
		@"	  { ""x0"":""0"", ""y0"":""1"",""x1"":""1"", ""y1"":""1"" }"+
		@"	]," +
		@"	""colors"":["+
		@"	 ""FFFF00FF"","+
		@"    ""FFFFFFFF"","+
		@"	 ""FF0000FF"""+
		@"	]}";
		// The fragments are joined with commas inside one outer object, so each chart string must
		// stay a complete JSON object.
		return "{" + text + @",""data"":[" + column +"," + arealine +"," + line +"," + colorline +"," + mixedline + "]}";
	}
	/// <summary>
	/// Replaces all labels and charts from the JSON text. A null parse, a missing "data" array or
	/// any exception resets the widget to one cleared chart with a transparent background. Labels
	/// read before such a reset remain.
	/// </summary>
	public void BuildFromJsonData( string strJsonData )
	{
		try{
		ClearText();
		
		JSONNode fullchart = JSON.Parse( strJsonData );
		if( fullchart != null )
		{
			JSONNode texts = fullchart["text"];
			if( texts != null )
			{
				// texts
				JSONArray texts_array = texts.AsArray;
				for( int idx_text = 0; idx_text < texts_array.Count; ++idx_text )
				{
					JSONNode text = texts_array[ idx_text ];
					// Each label starts as normal style, middle-center anchor and cursorColor;
					// unrecognised s or a codes keep those defaults.
					FontStyle eStyle = FontStyle.Normal;
					TextAnchor eAnchor = TextAnchor.MiddleCenter;
					int pt = -1;
					
					Vector3 rotation = Vector3.zero;
					Vector3 position = Vector3.zero;
					position.x = text["x"].AsFloat;
					position.y = text["y"].AsFloat;
					rotation.z = text["r"].AsFloat;
					// Passed on to AddText, which ignores values of 0 or less.
					pt = text["pt"].AsInt;
						
					Color color = syvelinGui3dSystem.cursorColor;
					if( text["rgba"] != null ) color = syvelinMathUtility.ColorFromHex( text["rgba"] );
					
					switch( text["s"] )
					{
					case "n"  : eStyle = FontStyle.Normal; break;
					case "b"  : eStyle = FontStyle.Bold; break;
					case "i"  : eStyle = FontStyle.Italic; break;
					case "bi" : eStyle = FontStyle.BoldAndItalic; break;
					}
					switch( text["a"] )
					{
					case "ul" : eAnchor = TextAnchor.UpperLeft; break;
					case "uc" : eAnchor = TextAnchor.UpperCenter; break;
					case "ur" : eAnchor = TextAnchor.UpperRight; break;
					case "ml" : eAnchor = TextAnchor.MiddleLeft; break;
					case "mc" : eAnchor = TextAnchor.MiddleCenter; break;
					case "mr" : eAnchor = TextAnchor.MiddleRight; break;
					case "ll" : eAnchor = TextAnchor.LowerLeft; break;
					case "lc" : eAnchor = TextAnchor.LowerCenter; break;
					case "lr" : eAnchor = TextAnchor.LowerRight; break;
					}
					
					AddText( text["name"], position, color, rotation, eAnchor, eStyle, pt );
				}
			}
			
			// data
			JSONNode chartsdata = fullchart["data"];
			JSONArray charts_array = null;
			if( chartsdata != null ) charts_array = chartsdata.AsArray;
			if( charts_array != null )
			{
				// data 1
				SetChartsCount( charts_array.Count );
				for( int idx_chart = 0; idx_chart < charts_array.Count; ++idx_chart )
				{
					SetCurrentChart( idx_chart );
					JSONNode chart = charts_array[ idx_chart ];
					
					EChartType eType = EChartType.Column;
					// Any type string other than the four names falls back to Column.
					string type = chart["type"];
					if( type.Equals("column") ) eType = EChartType.Column;
					else
					if( type.Equals("arealine") ) eType = EChartType.AreaLine;
					else
					if( type.Equals("line") ) eType = EChartType.Line;
					else
					if( type.Equals("mixedline") ) eType = EChartType.MixedLine;
					
					// chart properties
					min = chart["min"].AsFloat;
					max = chart["max"].AsFloat;
					// Writes the shared base background, so the bg_rgba of the last chart read is
					// the one that stays.
					backgroundColor = syvelinMathUtility.ColorFromHex( chart["bg_rgba"] );
					
					meshChart.eType = eType;
					switch( eType )
					{
					case EChartType.Column:
						{
							JSONNode bars = chart["bars"].AsArray;
							// The bar count is set first, then each bar's width, position and step
							// count, then each step's value and color.
							meshChart.SetBars( bars.Count );
							for( int i = 0; i < bars.Count; ++i )
							{
								JSONNode steps = bars[ i ]["steps"].AsArray;
								JSONNode rgbas = bars[ i ]["rgba"].AsArray;
								int num_steps = steps.Count;
								meshChart.SetBarProperties( i, bars[ i ]["w"].AsFloat, bars[ i ]["x"].AsFloat, num_steps );
								for( int s = 0; s < num_steps; ++s )
								{
									meshChart.SetBarStepProperties( i, s,
											steps[ s ].AsFloat,
											syvelinMathUtility.ColorFromHex( rgbas[ s ] )
									);
								}
							}
						}
						break;
					case EChartType.AreaLine:
						{
							JSONNode points = chart["points"].AsArray;
							
							string strArealineColor = chart["rgba"];
							Color arealineColor = Color.white;
							// A missing or empty rgba leaves the area color white.
							if( !string.IsNullOrEmpty(strArealineColor) ) arealineColor = syvelinMathUtility.ColorFromHex( chart["rgba"] );
							
							Vector3[] positions = new Vector3[ points.Count ];
							for( int i = 0; i < points.Count; ++i )
							{
								JSONNode p = points[ i ];
								positions[ i ] = new Vector3( p["x"].AsFloat, p["y"].AsFloat, 0.0f );
							}
							meshChart.SetAreaLine( positions, arealineColor );
						}
						break;
					case EChartType.Line:
						{
							JSONNode points = chart["points"].AsArray;
							
							string strLineColor = chart["rgba"];
							Color LineColor = Color.white;
							if( !string.IsNullOrEmpty(strLineColor) ) LineColor = syvelinMathUtility.ColorFromHex( chart["rgba"] );
							
							Color[] colors = new Color[points.Count];
							Vector3[] positions = new Vector3[points.Count];
							
							var color_section = chart["colors"];
							// With a colors array, point i takes colors[i] and falls back to the
							// line color where that entry is null. Without one, every point uses
							// the line color.
							if( color_section != null )
							{
								var colors_array = chart["colors"].AsArray;
								for( int i = 0; i < points.Count; ++i )
								{
									JSONNode p = points[ i ];
									positions[ i ] = new Vector3( p["x"].AsFloat, p["y"].AsFloat, 0.0f );
									JSONNode c = colors_array[ i ];
									if( c != null )
									{
										colors[ i ] = syvelinMathUtility.ColorFromHex( c );
									}
									else
									{
										colors[ i ] = LineColor;
									}
								}
							}
							else
							{
								for( int i = 0; i < points.Count; ++i )
								{
									JSONNode p = points[ i ];
									positions[ i ] = new Vector3( p["x"].AsFloat, p["y"].AsFloat, 0.0f );
									colors[ i ] = LineColor;
								}
							}
							
							meshChart.SetLine( positions, colors );
						}
						break;
					case EChartType.MixedLine:
						{
							JSONNode points = chart["points"].AsArray;
							
							string strLineColor = chart["rgba"];
							Color LineColor = Color.white;
							if( !string.IsNullOrEmpty(strLineColor) ) LineColor = syvelinMathUtility.ColorFromHex( chart["rgba"] );
							// Two positions and two colors per entry: entry i fills slots 2i and
							// 2i+1. Three entries give six slots, with the last entry in slots 4
							// and 5, and both endpoints share one color.
							Color[] colors = new Color[points.Count * 2];
							Vector3[] positions = new Vector3[points.Count * 2];
							
							var color_section = chart["colors"];
							int ppi = 0;
							if( color_section != null )
							{
								var colors_array = chart["colors"].AsArray;
								for( int i = 0; i < points.Count; ++i )
								{
									JSONNode p = points[ i ];
									positions[ppi] = new Vector3( p["x0"].AsFloat, p["y0"].AsFloat, 0.0f );
									positions[ppi+1] = new Vector3( p["x1"].AsFloat, p["y1"].AsFloat, 0.0f );
									
									JSONNode c = colors_array[ i ];
									if( c != null )
									{
										colors[ppi] = syvelinMathUtility.ColorFromHex( c );
										colors[ppi+1] = colors[ppi];
									}
									else
									{
										colors[ppi] = colors[ppi+1] = LineColor;
									}
									
									ppi += 2;
								}
							}
							else
							{
								for( int i = 0; i < points.Count; ++i )
								{
									JSONNode p = points[ i ];
									positions[ppi] = new Vector3( p["x0"].AsFloat, p["y0"].AsFloat, 0.0f );
									positions[ppi+1] = new Vector3( p["x1"].AsFloat, p["y1"].AsFloat, 0.0f );
									
									colors[ppi] = colors[ppi+1] = LineColor;
									
									ppi += 2;
								}
							}
							
							meshChart.SetMixedLine( positions, colors );
						}
						break;
					}
					
					// The mesh is rebuilt and the whole layout rerun after each chart, so charts
					// filled earlier are laid out again on each pass.
					meshChart.Update();
					Update();
				}
			}
			else
			{
				// no data
				SetChartsCount( 1 );
				backgroundColor = Color.clear;
				meshChart.Clear();
				meshChart.Update();
				Update();
			}
		}
		else
		{
			// no data
			SetChartsCount( 1 );
			backgroundColor = Color.clear;
			meshChart.Clear();
			meshChart.Update();
			Update();
		}
		
		}catch( System.Exception e ){
			// The exception is written out, then the same reset as the no-data paths runs; these
			// reset calls sit outside the try.
			Console.WriteLine( e ); 
			
			// no data
			SetChartsCount( 1 );
			backgroundColor = Color.clear;
			meshChart.Clear();
			meshChart.Update();
			Update();
		}
	}
	#endregion
	#endregion
	#region Classes
	/// <summary>
	/// Per-chart state: the mesh plus the value range and orientation read by update_presentation.
	/// Defaults span 0 to 1 at full scale.
	/// </summary>
	class ChartData
	{
		public syvelinGui3dMeshChart mesh = null;
		public EChartOrientation eOrientation;
		public float min = 0.0f;
		public float scale = 1.0f;
		public float max = 1.0f;
		
		/// <summary>
		/// Creates a white chart mesh parented to oParent at the given local position;
		/// update_presentation later keeps its z.
		/// </summary>
		public ChartData( GameObject oParent, Vector3 position )
		{
			mesh = new syvelinGui3dMeshChart();
			mesh.Init();
			mesh.color = Color.white;
			
			mesh.gameObject.transform.parent = oParent.transform;
			mesh.gameObject.transform.localPosition = position;
		}
		
		/// <summary>
		/// Terminates the mesh, destroys its GameObject and drops the reference, so the entry must
		/// not be used afterward.
		/// </summary>
		public void Term()
		{
			mesh.Term();
			GameObject.Destroy( mesh.gameObject );
			mesh = null;
		}
	}
	/// <summary>
	/// position holds normalized x and y and rotation holds Euler degrees; update_presentation
	/// converts them on each layout pass.
	/// </summary>
	class ChartTextData
	{
		public syvelinGui3dMeshText text = null;
		public Vector3 position = Vector3.zero;
		public Vector3 rotation = Vector3.zero;
		
		/// <summary>
		/// The container is fitted to the still-empty text here; AddText refits it after setting
		/// the content.
		/// </summary>
		public ChartTextData( GameObject oParent, Vector3 vPosition, Vector3 vRotation )
		{
			position = vPosition;
			rotation = vRotation;
			
			text = new syvelinGui3dMeshText();
			text.Init();
			text.transform.parent = oParent.transform;
			text.containerSize = text.textBounds.size;
		}
		
		/// <summary>
		/// Destroys the label's GameObject and drops the reference.
		/// </summary>
		public void Term()
		{
			GameObject.Destroy( text.gameObject );
			text = null;
		}
	}
	#endregion
}
