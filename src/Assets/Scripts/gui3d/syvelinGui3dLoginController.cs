/*
 * Builds a login form widget. On awake it creates four editable text fields and four buttons as
 * children of the base item. update_presentation then splits the height into five equal rows, puts
 * the fields in the first four and shares the last row among the buttons. s_fields supplies both
 * the object name suffix and the placeholder, so its order must match the textName, textHost,
 * textUser and textPassword getters.
 */
using UnityEngine;

// The login form: the name, host, user and password fields over a row of previous, cancel, ok and next buttons
public class syvelinGui3dLoginController : syvelinGui3dWidgetController, syvelinIGui3dLoginController
{
	static readonly string[]				s_fields = { "Name", "Host", "User", "Password" };

	private syvelinIGui3dTextController[]	_fields = new syvelinIGui3dTextController[4];
	private syvelinIGui3dButtonController[]	_buttons = new syvelinIGui3dButtonController[4];

	public syvelinIGui3dTextController textName { get { return _fields[0]; } }
	public syvelinIGui3dTextController textHost { get { return _fields[1]; } }
	public syvelinIGui3dTextController textUser { get { return _fields[2]; } }
	public syvelinIGui3dTextController textPassword { get { return _fields[3]; } }
	public syvelinIGui3dButtonController btnPrev { get { return _buttons[0]; } }
	public syvelinIGui3dButtonController btnCancel { get { return _buttons[1]; } }
	public syvelinIGui3dButtonController btnOk { get { return _buttons[2]; } }
	public syvelinIGui3dButtonController btnNext { get { return _buttons[3]; } }

	protected override void onAwakeWidget(GameObject oObj)
	{
		_baseItem.mesh.color = syvelinGui3dSystem.backgroundColorWidget;
		_baseItem.mesh.cornerResolution = syvelinGui3dSystem.cornerResolutionWidget;
		_baseItem.mesh.cornerRadius = syvelinGui3dSystem.cornerRadiusWidget;

		for (int i = 0; i < _fields.Length; i++)
		{
			syvelinIGui3dTextController oText = syvelinGui3dSystem.Create3dText().syvelinController;
			oText.item.gameObject.name = "_text" + s_fields[i];
			oText.item.transform.parent = _baseItem.transform;
			oText.item.layer = _baseItem.layer;
			oText.text.editable = true;
			oText.text.textPlaceholder = s_fields[i];
			_childItems.Add(oText.item);
			_fields[i] = oText;
		}
		// The host field asks for a URL keyboard; the password field hides its text and opens a
		// secure keyboard.
		textHost.keyboadType = TouchScreenKeyboardType.URL;
		textPassword.text.password = true;
		textPassword.keyboadSecure = true;

		string[] labels = { "<", "Cancel", "Ok", ">" };
		for (int i = 0; i < _buttons.Length; i++)
		{
			// Labels double as object names, and indices 0 to 3 line up with btnPrev, btnCancel,
			// btnOk and btnNext.
			_buttons[i] = create_button("_btn" + labels[i]);
			_buttons[i].text.text = labels[i];
		}
		// A default size only; the layout is derived from whatever size is set later.
		_baseItem.size = new Vector3(1.5f, 1.2f, 0f);
	}

	protected override void update_presentation()
	{
		base.update_presentation();
		Vector3 size = _baseItem.size;
		// Each row is a fifth of the height, with a margin of a tenth of a row on every side.
		// Example: the default height of 1.2 gives rows of 0.24 and margins of 0.024.
		float r = size.y / 5f;
		float m = r * 0.1f;
		for (int i = 0; i < _fields.Length; i++)
		{
			_fields[i].item.size = new Vector3(size.x - 2f * m, r - 2f * m, 0f);
			// Row i starts i rows below the top. The z of -0.02 places the fields in front of the
			// background.
			_fields[i].item.transform.localPosition = new Vector3(m, -i * r - m, -0.02f);
			_fields[i].Update();
		}
		// previous and next are squares at the ends, cancel and ok share the middle
		float w = (size.x - 2f * r) * 0.5f;
		// Example: at width 1.5 with r = 0.24, w is 0.51, so the buttons start at 0, 0.24, 0.75
		// and 1.26.
		float[] x = { 0f, r, r + w, size.x - r };
		float[] widths = { r, w, w, r };
		for (int i = 0; i < _buttons.Length; i++)
		{
			_buttons[i].item.size = new Vector3(widths[i] - 2f * m, r - 2f * m, 0f);
			// The buttons fill the fifth row, four rows down from the top.
			_buttons[i].item.transform.localPosition = new Vector3(x[i] + m, -4f * r - m, -0.02f);
			_buttons[i].Update();
		}
	}
}
