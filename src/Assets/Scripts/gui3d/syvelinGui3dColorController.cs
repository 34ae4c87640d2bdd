/*
 * Builds a 64 x 64 hue map texture once, shared by every instance, then lays out the map, the
 * cursor and the two buttons on each presentation update. The pick position _pick, in 0..1 map
 * coordinates from the top left, links input and display. pick() reads it from the pointer,
 * update_presentation places the cursor from it, ColorAt turns it into a colour and SetColor works
 * it back out from a colour.
 */
using UnityEngine;

// A colour picker: a map of the hues (left to right) from white (top) through the pure hue (middle) to black (bottom),
// a cursor on the picked colour, and a black and a white button under the map.
// Touching the map reports the colour: onChangeCallback on every change, and first onChangeDownCallback / onChangeUpCallback
// when the finger goes down / up.
public class syvelinGui3dColorController : syvelinGui3dWidgetController, syvelinIGui3dColorController
{
	static Texture2D						s_map;

	private syvelinIGui3dButtonController	_map;
	private syvelinIGui3dButtonController	_cursor;
	private syvelinIGui3dButtonController	_black;
	private syvelinIGui3dButtonController	_white;
	private Vector2							_pick = new Vector2(0f, 0.5f);

	public syvelinIGui3dButtonController black { get { return _black; } }
	public syvelinIGui3dButtonController white { get { return _white; } }
	public System.Action<Color> onChangeCallback { get; set; }
	public System.Action<Color> onChangeDownCallback { get; set; }
	public System.Action<Color> onChangeUpCallback { get; set; }

	// the colour of the map at (u, v), both 0..1 from the top left corner
	public static Color ColorAt(Vector2 uv)
	{
		// h spans 0..6 across the width and each channel is a clamped tent: u 0 gives red, 1/6
		// yellow, 1/3 green (h 2), 2/3 blue (h 4) and 1 red again.
		float h = uv.x * 6f;
		Color hue = new Color(Mathf.Clamp01(Mathf.Abs(h - 3f) - 1f), Mathf.Clamp01(2f - Mathf.Abs(h - 2f)), Mathf.Clamp01(2f - Mathf.Abs(h - 4f)), 1f);
		// The upper half fades from white at v 0 to the pure hue at v 0.5, and the lower half
		// fades from the hue to black at v 1.
		return (uv.y < 0.5f) ? Color.Lerp(Color.white, hue, uv.y * 2f) : Color.Lerp(hue, Color.black, (uv.y - 0.5f) * 2f);
	}

	// places the cursor on the colour
	public void SetColor(Color color)
	{
		float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
		float min = Mathf.Min(color.r, Mathf.Min(color.g, color.b));
		float h = 0f;
		if (max > min)
		{
			if (max == color.r) { h = (color.g - color.b) / (max - min); }
			else if (max == color.g) { h = 2f + (color.b - color.r) / (max - min); }
			else { h = 4f + (color.r - color.g) / (max - min); }
			// The hue comes out in the range -1..5, so a negative value (between magenta and red)
			// wraps up by 6 before it is scaled to 0..1.
			h = ((h < 0f) ? h + 6f : h) / 6f;
		}
		// A colour with a channel at 1 lies in the upper half at v = (1 - min) / 2, and any other
		// colour is a darkened hue at v = 1 - max / 2. Example: (1, 0.5, 0.5) gives h 0 and v
		// 0.25, and (0.5, 0, 0) gives h 0 and v 0.75.
		_pick = new Vector2(h, (max >= 1f) ? (1f - min) * 0.5f : 1f - max * 0.5f);
		update_presentation();
	}

	public void Update()
	{
		update_presentation();
	}

	protected override void onAwakeWidget(GameObject oObj)
	{
		_baseItem.mesh.color = syvelinGui3dSystem.backgroundColorWidget;
		if (s_map == null)
		{
			s_map = new Texture2D(64, 64);
			for (int y = 0; y < 64; y++)
			{
				// Texture rows count from the bottom, so v is flipped: row 0 is the bottom of the
				// map (v 1, black).
				for (int x = 0; x < 64; x++) { s_map.SetPixel(x, y, ColorAt(new Vector2(x / 63f, 1f - y / 63f))); }
			}
			// Apply uploads the pixels set above; until it runs the texture shows none of them.
			s_map.Apply();
		}

		_map = create_button("_map");
		_map.item.mesh.color = Color.white;
		_map.item.mesh.texture = s_map;
		_map.item.selectionCallbacks.onDownCallback += delegate { pick(onChangeDownCallback); };
		_map.item.selectionCallbacks.onMoveCallback += delegate { pick(null); };
		_map.item.selectionCallbacks.onDragCallback += delegate { pick(null); };
		_map.item.selectionCallbacks.onUpCallback += delegate { pick(onChangeUpCallback); };

		_cursor = create_button("_cursor");
		_cursor.item.isInteractive = false;
		_cursor.item.mesh.texture = syvelinGui3dSystem.defaultCursorTexture;
		_cursor.item.mesh.color = syvelinGui3dSystem.cursorColor;

		_black = create_button("_black");
		_black.item.mesh.color = Color.black;
		_white = create_button("_white");
		_white.item.mesh.color = Color.white;

		// The default 1 x 1.2 size leaves room under the map for the button row.
		_baseItem.size = new Vector3(1f, 1.2f, 0f);
	}

	protected override void update_presentation()
	{
		base.update_presentation();
		Vector3 size = _baseItem.size;
		// m is a 3% margin and r is the 15% high button row, and the map fills what is left. A 1 x
		// 1.2 widget gives m 0.03, r 0.18 and a 0.94 x 0.93 map.
		float m = size.x * 0.03f;
		float r = size.y * 0.15f;
		_map.item.size = new Vector3(size.x - 2f * m, size.y - r - 3f * m, 0f);
		_map.item.transform.localPosition = new Vector3(m, -m, -0.02f);
		// Each button is half the width less 1.5 m, so that m + button + m + button + m fills the
		// full width.
		_black.item.size = _white.item.size = new Vector3(size.x * 0.5f - 1.5f * m, r, 0f);
		_black.item.transform.localPosition = new Vector3(m, -(size.y - r - m), -0.02f);
		_white.item.transform.localPosition = new Vector3(size.x * 0.5f + 0.5f * m, -(size.y - r - m), -0.02f);
		Vector3 map = _map.item.size;
		float c = r * 0.5f;
		_cursor.item.size = new Vector3(c, c, 0f);
		// The cursor is a square half the row high, centred on the pick point: it moves back half
		// its size in x and forward in y, because downward is negative y.
		_cursor.item.transform.localPosition = new Vector3(m + _pick.x * map.x - c * 0.5f, -m - _pick.y * map.y + c * 0.5f, -0.03f);
		_map.Update();
		_black.Update();
		_white.Update();
		_cursor.Update();
	}

	void pick(System.Action<Color> callback)
	{
		// A read-only widget ignores touches and raises no callbacks.
		if (_baseItem.readOnly) { return; }
		// Uses the slider's pointer mapping, so _pick is clamped to 0..1 with (0, 0) at the map's
		// top left, as ColorAt expects.
		_pick = syvelinGui3dSliderController.PointerInItem(_map.item);
		// The presentation updates before the callbacks, so the cursor is already in place when
		// the handlers run.
		update_presentation();
		Color color = ColorAt(_pick);
		if (callback != null) { callback(color); }
		if (onChangeCallback != null) { onChangeCallback(color); }
	}
}
