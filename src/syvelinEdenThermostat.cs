/*
 * Connects a single temperature-style float parameter to a popup tuner. Clicking the button opens
 * the tuner either anchored over the button or centred as a modal. Releasing the slider, or
 * clicking add or sub, passes the tuner value to set_value. set_value sends the value only when it
 * differs from the last one sent or received. Incoming frames overwrite both the cache and the
 * tuner.
 */
using UnityEngine;

public class syvelinEdenThermostat : MonoBehaviour
{
	private syvelinEdenParameterController _edenController = new syvelinEdenParameterController();
	private syvelinEdenConponentGui _componentGui = new syvelinEdenConponentGui();
	private syvelinIGui3dButtonController _background;
	private syvelinIGui3dButtonController _btn;
	private syvelinIGui3dTunerController _tuner;
	/// <summary>
	/// Shared by set_value and syvelin_eden_OnData; a value equal to it is never resent.
	/// </summary>
	private float _value;

	public syvelinIEdenParameterController syvelinIEdenParameterController { get { return _edenController; } }
	public syvelinIEdenConponentGui syvelinIEdenConponentGui { get { return _componentGui; } }
	public syvelinIGui3dTunerController syvelinIGui3dTunerController { get { return _tuner; } }
	
	//---------------------------------------------------------------//
	//-- PRIVATE
	//------------------------------------------------//
	private void Awake()
	{
		useGUILayout = false;
		_edenController.onDataCallback += new syvelinEdenParameterController.PtrOnData(syvelin_eden_OnData);

		_btn = GetComponent<syvelinGui3dButton>().syvelinController;
		_btn.item.selectionCallbacks.onClickedCallback += new syvelinSelectionCallbacks.syvelinOnClickedCallback(syvelin_OnClicked);

		_tuner = syvelinGui3dSystem.Create3dTuner().syvelinController;
		_tuner.item.transform.parent = transform;
		_tuner.item.transform.position = new Vector3(0, 0, syvelinGui3dSystem.mainCamera.transform.position.z + 1);
		// The slider sends only on release, not while it is being dragged.
		_tuner.tuner.item.selectionCallbacks.onUpCallback += new syvelinSelectionCallbacks.syvelinOnUpCallback(syvelin_OnUp);
		_tuner.add.item.selectionCallbacks.onClickedCallback += new syvelinSelectionCallbacks.syvelinOnClickedCallback(syvelin_OnClickedAddSub);
		_tuner.sub.item.selectionCallbacks.onClickedCallback += new syvelinSelectionCallbacks.syvelinOnClickedCallback(syvelin_OnClickedAddSub);
		_tuner.suffix = "°C";
		// The tuner range is 5 to 40 in steps of 0.5, with a °C suffix.
		_tuner.min = 5;
		_tuner.max = 40;
		_tuner.step = 0.5f;
		_tuner.value = _value;
		_tuner.Update();
		_tuner.item.isActive = false;


		_background = syvelinGui3dSystem.Create3dButton().syvelinController;
		_background.item.gameObject.name = "_background";
		_background.item.transform.parent = transform;
		_background.item.transform.localPosition = new Vector3(0.0f, 0.0f, 0.01f);
		_background.item.isInteractive = false;
		_background.item.mesh.color = syvelinGui3dSystem.defaultItemBackgroundColor;
		_background.item.mesh.texture = syvelinGui3dSystem.defaultItemBackgroundTexture;

		_btn.item.onSizeChangedCallback +=
			delegate(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
			{
				_background.item.size = newSize;
			};
		_background.item.isActive = false;
	}

	//------------------------------------------------//
	private void Start()
	{
		refresh_gui();
	}

	//------------------------------------------------//
	private void Update()
	{

	}

	//------------------------------------------------//
	private void OnEnable()
	{
		refresh_status();
	}

	//------------------------------------------------//
	private void OnDisable()
	{

	}

	//-----------------------------//
	private void syvelin_OnClicked (syvelinSelectionManager.SelectionData oData)
	{
		if (_componentGui.readOnly)
		{
			return;
		}
		switch (_componentGui.viewMode)
		{
		case syvelinEEdenConponentGuiViewMode.Classic:
		case syvelinEEdenConponentGuiViewMode.Hidden:
		{
			// The button is hidden behind the popup until syvelin_OnLostFocus makes it opaque
			// again.
			_btn.item.mesh.isTrasparent = true;
			_tuner.item.isActive = true;
			_tuner.item.size = new Vector3(1, 0.2f, 0.0f);
			Vector3 center = _btn.item.gameObject.GetComponent<Renderer>().bounds.center;
			// Offsets the position by half the tuner size from the renderer centre: a size of 1 ×
			// 0.2 at centre (2, 3) gives (1.5, 3.1, 0).
			_tuner.item.transform.position = new Vector3(center.x - _tuner.item.size.x * 0.5f, center.y + _tuner.item.size.y * 0.5f, 0.0f);
			_tuner.Update();
			// Runs after Update has laid the tuner out, so the final size is kept inside the
			// screen.
			_tuner.item.MoveInsideScreen();
			syvelinGui3dSystem.ShowModalRegionUnder(_tuner.item, true, true, new syvelinModalRegionFocusCallback(syvelin_OnLostFocus));
		}
		break;
		case syvelinEEdenConponentGuiViewMode.Modal:
		{
			_tuner.item.isActive = true;
			_tuner.item.size = new Vector3(1.5f, 0.5f, 0.0f);
			_tuner.Update();
				// Local ÷ lossy scale gives a world scale of 1 under an unrotated parent; for
				// example, local 1 under lossy 0.5 becomes 2.
				Vector3 lScale = _tuner.item.transform.lossyScale;
				Vector3 tScale = _tuner.item.transform.localScale;
				tScale.x = tScale.x / lScale.x;
				tScale.y = tScale.y / lScale.y;
				tScale.z = tScale.z / lScale.z;
			_tuner.item.transform.localScale = tScale;
			_tuner.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
			Vector3 pos = _tuner.item.transform.position;
			pos.z = 0.0f;
			_tuner.item.transform.position = pos;
			syvelinGui3dSystem.ShowModalRegionUnder(_tuner.item, true, false, new syvelinModalRegionFocusCallback(syvelin_OnLostFocus));
		}
		break;
		}
		// Runs for any click that is not read-only, including modes that open no tuner, and blurs
		// around the slider item.
		syvelinGui3dSystem.SetBlurredBackground(_tuner.tuner.item);
	}

	//-----------------------------------------------//
	private void syvelin_OnLostFocus()
	{
		// Ignores the view mode, so a Hidden button stays opaque until refresh_status runs again.
		_btn.item.mesh.isTrasparent = false;
		_tuner.item.isActive = false;
	}

	//-----------------------------------------------//
	private void syvelin_OnClickedAddSub(syvelinSelectionManager.SelectionData oData)
	{
		set_value(_tuner.value);
	}

	//-----------------------------------------------//
	private void syvelin_OnUp(syvelinSelectionManager.SelectionData oData)
	{
		set_value(_tuner.value);
	}

	//-----------------------------//
	private void syvelin_eden_OnData (syvelin.Eden.IFrame iFrame)
	{
		// Every frame is read as a float. Storing it in _value means a later release at the same
		// value sends nothing.
		float val = iFrame.GetAsFloat();
		_value = val;
		_tuner.value = val;
		refresh_status();
	}

	//-----------------------------//
	private void set_value(float value)
	{
		// Exact comparison: a cached 21.5 with the tuner at 21.5 sends nothing, while 22.0 sends
		// and dims the button until the reply.
		if (value != _value)
		{
			_value = value;
			_edenController.SendValue(_value);
			refresh_status();
		}
	}

	//-----------------------------//
	private void waiting_state()
	{
		Color c = _btn.item.mesh.color;
		Color cT = _btn.text.color;

		c.a = cT.a = 0.25f;
		_btn.item.mesh.color = c;
		_btn.text.color = cT;
	}
	
	//-----------------------------//
	private void refresh_gui()
	{
		Color cT = _btn.text.color;
		cT.a = 1.0f;
		_btn.text.color = cT;
		// Always uses graphic state 0, because this component has no mode switch.
		int iState = (0);
		syvelinGui3dMeshGraphicState gState = _btn.item.mesh.GetGraphicState(iState);
		if (gState != null)
		{
			_btn.item.mesh.SetGraphicState(iState);
			_background.item.isActive = _componentGui.enableCircle;
			if (_componentGui.enableCircle)
			{
				if (gState.isColored)
				{
					_btn.item.mesh.color = Color.white;
					_background.item.mesh.color = new Color(gState.color.r, gState.color.g, gState.color.b,
						syvelinGui3dSystem.defaultItemBackgroundColor.a);
				}
				else
				{
					_background.item.mesh.color = syvelinGui3dSystem.defaultItemBackgroundColor;
				}
			}
		}
	}

	//-----------------------------//
	private void refresh_status()
	{
		if (_componentGui.viewMode == syvelinEEdenConponentGuiViewMode.Hidden)
		{
			_btn.item.mesh.isTrasparent = true;
			_background.item.mesh.isTrasparent = true;
		}
		if (_edenController.waitingResponse)
		{
			waiting_state();
		}
		else
		{
			refresh_gui();
		}
	}
}
