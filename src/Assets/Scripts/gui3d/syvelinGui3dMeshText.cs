/*
 * Wraps a Unity TextMesh so a text field can be laid out inside a rectangular container.
 * Properties only buffer values. Update copies them onto the TextMesh: it chooses placeholder or
 * masked text, derives the font size from screen height, places the text by its anchor within the
 * container and passes clip limits to the font material. Init must run first to create the
 * GameObject, renderer and TextMesh. Named graphic states store a color and text under an integer
 * id so they can be restored later, with an optional callback on each save.
 */
using System.Collections.Generic;
using syvelin.Unity;
using UnityEngine;

//==============================================================================
public class syvelinGui3dMeshText : syvelinIGui3dMeshText
{
	private GameObject			_obj;
	private Transform			_transform;
	private TextMesh			_meshText;
	private MeshRenderer		_meshRender;
	
	/// <summary>
	/// Init sets this to the widest float range through ResetVisibleZone.
	/// </summary>
	private	Rect				_visibleZone = new Rect();
	/// <summary>
	/// Layout treats the container's top-left as the local origin, with its height extending into
	/// negative y.
	/// </summary>
	private	Vector3				_containerSize = Vector3.zero;
	/// <summary>
	/// x and y shift the local position after anchoring; z goes to the TextMesh offsetZ.
	/// </summary>
	private	Vector3				_textOffset = Vector3.zero;
	private Color				_textColor = Color.white;
	private Color				_placeholderColor = Color.white;
	private	string				_placeholderText = string.Empty;
	private string				_text = string.Empty;
	
	/// <summary>
	/// Fraction of screen height; together with _resolution it sets the pixel font size in
	/// _update_text_mesh.
	/// </summary>
	private	float				_fontSize = 0.05f;
	private	float				_resolution = 0.5f;
	private	FontStyle			_fontStyle = FontStyle.Normal;
	private	FontStyle			_placeholderFontStyle = FontStyle.Italic;
	
	private	bool				_bEditable = false;
	private	bool				_bPassword = false;
	private bool				_isInfinite = false;
	
	/// <summary>
	/// Created on the first save and null until then.
	/// </summary>
	private	Dictionary<int, syvelinGui3dMeshTextGraphicState>	_mapStates = null;
	private	syvelinGui3dMeshTextOnGraphicStateSavedCallback		_onGraphicStateSaved = null;
	//--------------------------------------------------------------------------
	public GameObject gameObject
	{
		get	{ return _obj; }
	}
	public Transform transform
	{
		get	{ return _transform; }	
	}
	//----------------------------------------------------------
	public	Rect visibleZone
	{
		get	{ return _visibleZone; }
		set	{ _visibleZone = value;	}
	}
	public	Vector3	containerSize
	{
		get	{ return _containerSize; }
		set	{ _containerSize = value; }
	}
	//----------------------------------------------------------
	public	Bounds	textBounds
	{
		// World-space renderer bounds, so they reflect the text last applied to the TextMesh, not
		// the buffered text property.
		get	{ return _meshRender.bounds; }
	}
	public	Vector3	offset
	{
		get	{ return _textOffset; }
		set	{ _textOffset = value; }
	}
	public	Color	color
	{
		get	{ return _textColor; }
		set	{ _textColor = value; }
	}
	public	Color	colorPlaceholder
	{
		get	{ return _placeholderColor; }
		set	{ _placeholderColor = value; }
	}
	public	bool	editable
	{
		get	{ return _bEditable; }
		set	{ _bEditable = value; }
	}
	public	bool	password
	{
		get	{ return _bPassword; }
		set	{ _bPassword = value; }
	}
	public	string	textPlaceholder
	{
		get	{ return _placeholderText; }
		set	{ _placeholderText = value; }
	}
	public	string	text
	{
		get	{ return _text; }
		set	{ _text = value; }
	}
	public	float	fontSize
	{
		get	{ return _fontSize; }
		set	{ _fontSize = value; }
	}
	public	float	fontResolution
	{
		get	{ return _resolution; }
		set	{ _resolution = value; }
	}
	public	FontStyle	fontStyle
	{
		get	{ return _fontStyle; }
		set	{ _fontStyle = value; }
	}
	public	FontStyle	fontStylePlaceholder
	{
		get	{ return _placeholderFontStyle; }
		set	{ _placeholderFontStyle = value; }
	}
	public	TextAnchor	anchor
	{
		get	{ return _meshText.anchor; }
		set	{ _meshText.anchor = value; }
	}
	public	bool		isInfinite
	{
		get	{ return _isInfinite; }
		set
		{
			_isInfinite = value;
		}
	}
	//--------------------------------------------------------------------------
	public Vector3 MeasureText(string text)
	{
		// Swaps the string in, reads the renderer bounds and puts the old string back. The result
		// uses the current font size and transform, so call Update first if those changed.
		string	old = _meshText.text;
		_meshText.text = text;
		Vector3 ret = _meshRender.bounds.size;
		_meshText.text = old;
		return ret;
	}
	//----------------------------------------------------------
	public float MeasureSpace()
	{
		// Width of a space is the width of "a a" minus twice that of "a": if "a" is 0.1 wide and
		// "a a" is 0.25, the space is 0.05.
		string	old = _meshText.text;
		_meshText.text = "a";
		float a = _meshRender.bounds.size.x;
		_meshText.text = "a a";
		float b = _meshRender.bounds.size.x - 2.0f * a;
		_meshText.text = old;
		return b;
	}
	//----------------------------------------------------------
	public void ResetVisibleZone()
	{
		// Spreads the zone over the full float range on both axes.
		_visibleZone.y = float.MinValue;
		_visibleZone.x = float.MinValue;
		_visibleZone.height = float.MaxValue;
		_visibleZone.width = float.MaxValue;
	}
	//--------------------------------------------------------------------------
	public void Update()
	{
		_update_text_mesh();
	}
	//--------------------------------------------------------------------------
	public void SaveCurrentGraphicStateAs(int id)
	{
		// Stores only color and text; saving under an existing id replaces it, and the callback
		// runs after the state is stored.
		if (_mapStates == null)
		{ 
			_mapStates = new Dictionary<int, syvelinGui3dMeshTextGraphicState>();
		}
		var g = new syvelinGui3dMeshTextGraphicState();
		g.color = this.color;
		g.text = this.text;
		_mapStates[id] = g;
		if (_onGraphicStateSaved != null)
		{
			_onGraphicStateSaved(this,id);
		}
	}
	/// <summary>
	/// Restores color and text and rebuilds at once; an id never saved is ignored.
	/// </summary>
	public void SetGraphicState(int id)
	{
		if (_mapStates != null && _mapStates.ContainsKey(id))
		{
			var g = _mapStates[id];
			this.color = g.color;
			this.text = g.text;
			Update();
		}
	}
	/// <summary>
	/// Returns the stored object itself, so changes to it alter what a later SetGraphicState
	/// restores; returns null when the id is unknown.
	/// </summary>
	public syvelinGui3dMeshTextGraphicState GetGraphicState(int id)
	{
		syvelinGui3dMeshTextGraphicState ret = null;
		if (_mapStates == null) { return ret; }
		if (_mapStates.ContainsKey(id))
		{
			ret = _mapStates[id];
		}
		return ret;
	}
	//--------------------------------------------------------------------------
	public	syvelinGui3dMeshTextOnGraphicStateSavedCallback	onGraphicStateSaved
	{
		get	{ return _onGraphicStateSaved; }
		set
		{
			// Holds a single delegate; setting replaces any earlier one rather than adding to it.
			if (value == null)
			{
				_onGraphicStateSaved = null;
				return;
			}
			_onGraphicStateSaved = value;
		}
	}
	//--------------------------------------------------------------------------
	public void Init()
	{
		// The renderer and font material are set before the TextMesh is added; the defaults are
		// MiddleLeft anchor, left alignment and rich text on.
		_obj = new GameObject("syvelinGui3dMeshText");
		_transform = _obj.transform;
		_meshRender = _obj.AddComponent<MeshRenderer>();
		_meshRender.castShadows = false;
		_meshRender.receiveShadows	= false;
		_meshRender.enabled	= true;
		_meshRender.material = syvelinGui3dSystem.fontMaterial;
		ResetVisibleZone();
		_meshText = _obj.AddComponent<TextMesh>();
		_meshText.font = syvelinGui3dSystem.font;
		_meshText.richText = true;
		_meshText.alignment = TextAlignment.Left;
		_meshText.anchor = TextAnchor.MiddleLeft;
	}

	//--------------------------------------------------------------------------
	private	void	_update_text_mesh()
	{
		// Pixel font size is font size times screen height times resolution, clamped to 1..300:
		// 0.05 × 1080 × 0.5 gives 27.
		int   fs = (int)(_fontSize * syvelinSystem.height * _resolution);
		if (fs > 300)
		{
			fs = 300;
		}
		if (fs < 1)
		{
			fs = 1;
		}
		// Character size scales the glyphs back so fs × cs stays fontSize × 10; for fs 27 that is
		// about 0.0185. The 0.01 floor can break that product, e.g. fs 54 gives 0.0093, which is
		// raised to 0.01.
		float cs = _fontSize * 10.0f/fs;
		if (cs < 0.01F)
		{
			cs = 0.01F;
		}
		// Assigned only when either value differs from what the TextMesh holds.
		if (fs != _meshText.fontSize || cs != _meshText.characterSize)
		{
			_meshText.fontSize = fs;
			_meshText.characterSize = cs;
		}
		// An empty string shows the placeholder with its own color and style.
		if (_text == string.Empty)
		{
			_meshText.color		= _placeholderColor;
			_meshText.fontStyle	= _placeholderFontStyle;
			_meshText.text		= _placeholderText;
		}
		else
		{
			_meshText.color		= _textColor;
			_meshText.fontStyle	= _fontStyle;
			
			// Masked text keeps the length but shows only the system's password character.
			if (_bPassword)
			{
				_meshText.text = new string(syvelinGui3dSystem.fontPasswordChar, _text.Length);
			}
			else
			{
				_meshText.text = _text;
			}
		}
		// Places the text at the container's anchor point, with y negative downward: MiddleCenter
		// in a 2 by 1 container gives (1, -0.5). z keeps its current value.
		Vector3	pos = _transform.localPosition;
		switch (_meshText.anchor)
		{
			case TextAnchor.UpperLeft:
				pos.x = 0.0f;
				pos.y = 0.0f;
				break;
			case TextAnchor.UpperCenter:
				pos.x = _containerSize.x *  0.5f;
				pos.y = 0.0f;
				break;
			case TextAnchor.UpperRight:
				pos.x = _containerSize.x;
				pos.y = 0.0f;
				break;
			case TextAnchor.MiddleLeft:
				pos.x = 0.0f;
				pos.y = _containerSize.y *  -0.5f;
				break;
			case TextAnchor.MiddleCenter:
				pos.x = _containerSize.x *  0.5f;
				pos.y = _containerSize.y *  -0.5f;
				break;
			case TextAnchor.MiddleRight:
				pos.x = _containerSize.x;
				pos.y = _containerSize.y *  -0.5f;
				break;
			case TextAnchor.LowerLeft:
				pos.x = 0.0f;
				pos.y = - _containerSize.y;
				break;
			case TextAnchor.LowerCenter:
				pos.x = _containerSize.x *  0.5f;
				pos.y = - _containerSize.y;
				break;
			case TextAnchor.LowerRight:
				pos.x = _containerSize.x;
				pos.y = - _containerSize.y;
				break;
		}
		pos += new Vector3(_textOffset.x, _textOffset.y, 0.0f);
		_transform.localPosition = pos;
		
		_meshText.offsetZ = _textOffset.z;
		
		// Infinite mode passes the widest float range, with the Y limits in the same reversed
		// order as below.
		if (_isInfinite)
		{
			_meshText.GetComponent<Renderer>().material.SetFloat("_MinX", float.MinValue);
			_meshText.GetComponent<Renderer>().material.SetFloat("_MaxX", float.MaxValue);
			_meshText.GetComponent<Renderer>().material.SetFloat("_MinY", float.MaxValue);
			_meshText.GetComponent<Renderer>().material.SetFloat("_MaxY", float.MinValue);
		}
		else
		{
			// Limits are relative to the text's own position: in a 2-wide container with pos.x 1,
			// X runs from -1 to 1. For pos.y -0.5 in a container 1 high, MinY is 0.5 and MaxY is
			// -0.5, because container y is negative.
			_meshText.GetComponent<Renderer>().material.SetFloat("_MinX", -pos.x);
			_meshText.GetComponent<Renderer>().material.SetFloat("_MaxX", _containerSize.x - pos.x);
			_meshText.GetComponent<Renderer>().material.SetFloat("_MinY", -pos.y);
			_meshText.GetComponent<Renderer>().material.SetFloat("_MaxY", -_containerSize.y - pos.y);			
		}
	}
}
