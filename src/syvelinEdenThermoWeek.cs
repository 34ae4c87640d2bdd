/*
 * Connects a week-schedule editor to an Eden parameter. Clicking the button on this object opens a
 * full-width modal tuner-week panel. Losing focus closes the panel and sends a 673-byte packet:
 * one mode byte followed by 168 floats. Incoming frames fill _mode and _values, push them into the
 * panel and restyle the button. A send is skipped while the panel still matches that cache.
 */
using System;
using System.Linq;
using UnityEngine;

public class syvelinEdenThermoWeek : MonoBehaviour
{
	private syvelinEdenParameterController _edenController = new syvelinEdenParameterController();
	private syvelinEdenConponentGui _componentGui = new syvelinEdenConponentGui();
	private syvelinIGui3dButtonController _background;
	private syvelinIGui3dButtonController _btn;
	private syvelinIGui3dTunerWeekController _tunerWeek;
	/// <summary>
	/// Last received mode byte. 255 equals neither 0 nor 1, so until a frame arrives is_data_equal
	/// returns false and closing the panel always sends.
	/// </summary>
	private byte _mode = 255;
	/// <summary>
	/// Last received values: 168 floats, or 672 bytes, the part of the packet after the mode byte.
	/// </summary>
	private float[] _values = new float[168];

	public syvelinIEdenParameterController syvelinIEdenParameterController { get { return _edenController; } }
	public syvelinIEdenConponentGui syvelinIEdenConponentGui { get { return _componentGui; } }

	//---------------------------------------------------------------//
	//-- PRIVATE
	//------------------------------------------------//
	private void Awake()
	{
		useGUILayout = false;
		_edenController.onDataCallback += new syvelinEdenParameterController.PtrOnData(syvelin_eden_OnData);

		_btn = GetComponent<syvelinGui3dButton>().syvelinController;
		_btn.item.selectionCallbacks.onClickedCallback += new syvelinSelectionCallbacks.syvelinOnClickedCallback(syvelin_OnClicked);
		// Each graphic state saved on this button's mesh is copied onto a matching button of the
		// panel.
		_btn.item.mesh.onGraphicStateSaved += new syvelinGui3dMeshOnGraphicStateSavedCallback(syvelin_OnSaveCurrentState);

		_tunerWeek = syvelinGui3dSystem.Create3dTunerWeek().syvelinController;
		_tunerWeek.item.transform.parent = transform;
		_tunerWeek.item.transform.localPosition = new Vector3(0, 0, syvelinGui3dSystem.mainCamera.transform.position.z + 1);
		_tunerWeek.text.text = name;
		Debug.LogWarning("Remove these lines when get from project");
		_tunerWeek.SetParameters(5, 40, 0.5f, string.Empty, new syvelinSliderFormatInfoCallback(syvelin_OnFormatSliderValue));
		// Manual corresponds to mode byte 0 when both reading and sending.
		_tunerWeek.manual = true;
		_tunerWeek.edit = false;
		_tunerWeek.onModeChangeCallback += new syvelinTunerWeekOnModeChangeCallback(syvelin_onModeChange);
		_tunerWeek.Update();
		_tunerWeek.item.isActive = false;


		_background = syvelinGui3dSystem.Create3dButton().syvelinController;
		_background.item.gameObject.name = "_background";
		_background.item.transform.parent = transform;
		// The background sits 0.01 behind the button on local z and follows the button's size
		// through the callback below.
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

	//------------------------------------------------//
	private void syvelin_OnSaveCurrentState(syvelinIGui3dMesh sender, int state)
	{
		// States 0 to 4 select the panel's off, on, copy, paste and edit buttons, which receive
		// the saved color, texture, size and offset.
		syvelinGui3dMeshGraphicState gState = _btn.item.mesh.GetGraphicState(state);
		syvelinIGui3dButtonController btn = null;
		switch (state)
		{
		case 0:btn = _tunerWeek.btnOff; break;
		case 1:btn = _tunerWeek.btnOn; break;
		case 2:btn = _tunerWeek.btnCopy; break;
		case 3:btn = _tunerWeek.btnPaste; break;
		case 4:btn = _tunerWeek.btnEdit; break;
		}

		//-----------------//
		btn.item.mesh.color = gState.color;
		btn.item.mesh.texture = gState.texture;
		btn.item.mesh.textureSize = gState.textureSize;
		btn.item.mesh.textureOffset = gState.textureOffset;
	}

	//------------------------------------------------//
	private string syvelin_OnFormatSliderValue(float val)
	{
		return val.ToString("F1");
	}

	//-----------------------------//
	private void syvelin_OnClicked(syvelinSelectionManager.SelectionData oData)
	{
		if (_componentGui.readOnly)
		{
			return;
		}
		switch (_componentGui.viewMode)
		{
		case syvelinEEdenConponentGuiViewMode.Classic:
		case syvelinEEdenConponentGuiViewMode.Modal:
		case syvelinEEdenConponentGuiViewMode.Hidden:
			{
				//-----------------//
				Vector3 cwcd = syvelinGui3dSystem.mainCamera.syvelinCameraWorldViewDelta;
				_tunerWeek.item.isActive = true;
				// Dividing local scale by lossy scale gives a world scale of 1 under an unrotated
				// parent: local 1 under lossy 0.5 becomes 2, and 2 × 0.5 = 1.
				Vector3 lScale = _tunerWeek.item.transform.lossyScale;
				Vector3 tScale = _tunerWeek.item.transform.localScale;
				tScale.x = tScale.x / lScale.x;
				tScale.y = tScale.y / lScale.y;
				tScale.z = tScale.z / lScale.z;
				_tunerWeek.item.transform.localScale = tScale;
				_tunerWeek.item.size = new Vector3(cwcd.x - 0.1f, 1.5f, 0.0f);
				_tunerWeek.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
				Vector3 pos = _tunerWeek.item.transform.position;
				// Centering can change z, so world z is forced back to 0.
				pos.z = 0.0f;
				_tunerWeek.item.transform.position = pos;
				_tunerWeek.Update();
				_tunerWeek.SelectToday();
				syvelinGui3dSystem.ShowModalRegionUnder(_tunerWeek.item, true, false, new syvelinModalRegionFocusCallback(syvelin_OnLostFocus));
			}
			break;
		}
		// Runs for every click that is not read-only, even in view modes that skip the block
		// above.
		syvelinGui3dSystem.SetBlurredBackground(_tunerWeek.item);
	}

	//-----------------------------------------------//
	private void syvelin_OnLostFocus()
	{
		_tunerWeek.edit = false;
		_tunerWeek.item.isActive = false;
		// The panel is hidden and editing is off before the panel is compared with the cache.
		send_all_data();
	}

	//-----------------------------------------------//
	private void syvelin_onModeChange(int state)
	{
		// Odd states select graphic state 0 and even states select 1, the same mapping refresh_gui
		// uses for manual and non-manual.
		if ((state & 0x1) == 1)
		{
			_btn.item.mesh.SetGraphicState(0);
		}
		else
		{
			_btn.item.mesh.SetGraphicState(1);
		}
	}

	//-----------------------------//
	private void syvelin_eden_OnData(syvelin.Eden.IFrame iFrame)
	{
		switch (iFrame.typeValue)
		{
		case syvelin.EValue.UChar:
			_mode = iFrame.GetAsUChar();
			// Only 0 means manual; 1, 255 or any other value does not.
			_tunerWeek.manual = _mode == 0 ? true : false;
			break;
		case syvelin.EValue.BinaryData:
			{
				int size = iFrame.dataSize;
				int index = iFrame.dataPtrIndex;
				// A frame with no mode byte or an out-of-range index changes nothing, but
				// refresh_status still runs.
				if (size < 1 || index < 0 || index >= iFrame.bufferPtr.Length)
				{
					break;
				}
				_mode = iFrame.bufferPtr[index];
				_tunerWeek.manual = _mode == 0 ? true : false;

				// Takes the smallest of the bytes after the mode byte, the 672-byte cache and the
				// bytes left in the buffer. Size 673 at index 0 gives 672, a full refresh; size 5
				// gives 4 and replaces only the first float.
				int count = Math.Min(size - 1, Math.Min(System.Buffer.ByteLength(_values), iFrame.bufferPtr.Length - index - 1));
				if (count > 0)
				{
					System.Buffer.BlockCopy(iFrame.bufferPtr, index + 1, _values, 0, count);
				}
				_tunerWeek.SetData(_values);
			}
			break;
		}

		refresh_status();
	}

	//--------------------------//
	private void send_all_data()
	{
		// Sends only when the panel's mode or any value differs from the last received frame.
		if (!is_data_equal())
		{
			var b = new byte[673];
			b[0] = (_tunerWeek.manual ? (byte)0 : (byte)1);
			System.Buffer.BlockCopy(_tunerWeek.hoursWeekValues, 0, b, 1, 168 * 4);
			_edenController.SendValue(b);
			// _mode and _values are not updated here; they change only when a frame arrives.
			refresh_status();
		}
	}

	//------------------------------------------------//
	private bool is_data_equal()
	{
		//-----------------//
		byte b = _tunerWeek.manual ? (byte)0 : (byte)1;
		if (b != _mode)
		{
			return false;
		}

		//-----------------//
		float[] v = _tunerWeek.hoursWeekValues;
		// Uses exact float equality and reads v at every cache index, so hoursWeekValues needs at
		// least 168 entries.
		for (int i = 0; i < _values.Length; i++)
		{
			if (_values[i] != v[i])
			{
				return false;
			}
		}

		//-----------------//
		return true;
	}

	//-----------------------------//
	private void waiting_state()
	{
		Color c = _btn.item.mesh.color;
		Color cT = _btn.text.color;

		// While a reply is pending, the button and its text drop to alpha 0.25; refresh_gui
		// restores the text alpha to 1.
		c.a = cT.a = 0.25f;
		_btn.item.mesh.color = c;
		_btn.text.color = cT;
	}

	//------------------------------------------------//
	private void refresh_gui()
	{
		Color cT = _btn.text.color;
		cT.a = 1.0f;
		_btn.text.color = cT;
		// If the mesh has no graphic state for the mode, nothing is restyled.
		int iState = _tunerWeek.manual ? (0) : (1);
		syvelinGui3dMeshGraphicState gState = _btn.item.mesh.GetGraphicState(iState);
		if (gState != null)
		{
			_btn.item.mesh.SetGraphicState(iState);
			_background.item.isActive = _componentGui.enableCircle;
			// With a colored state, the button turns white and the circle takes the state's color
			// at the default background alpha.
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
			// Transparency is only ever switched on in this class.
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
