/*
 * Shows a date and time received from an Eden parameter as button text; the button is
 * display-only. Each frame holds a JSON string. Any field set to -1 is filled from the local
 * clock, and the result is formatted as a short date and time. Parse failures are logged, and the
 * text is still replaced.
 */
using System;
using UnityEngine;

public class syvelinEdenTime : MonoBehaviour
{
	private syvelinIGui3dButtonController _background;
	private syvelinIGui3dButtonController _btn;
	private syvelinEdenParameterController _edenController = new syvelinEdenParameterController();
	private syvelinEdenConponentGui _componentGui = new syvelinEdenConponentGui();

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
		// No click handler is registered, so the button only displays text.
		_btn.item.isInteractive = false;
		_btn.item.mesh.onGraphicStateSaved += new syvelinGui3dMeshOnGraphicStateSavedCallback(syvelin_OnSaveCurrentState);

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
		switch (_componentGui.viewMode)
		{
		case syvelinEEdenConponentGuiViewMode.TextOnly:
		{
			// TextOnly empties the button mesh so that only the text shows, anchored upper-left.
			_btn.item.mesh.isEmpty = true;
			_btn.item.isInteractive = false;
			_btn.item.mesh.Update();
			_btn.text.anchor = TextAnchor.UpperLeft;
			_btn.text.Update();
		}
		break;
		}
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
	}

	//-----------------------------//
	private void syvelin_eden_OnData(syvelin.Eden.IFrame iFrame)
	{
		string s = iFrame.GetAsString();
		try
		{
			// An empty frame string leaves the text blank.
			if (!string.IsNullOrEmpty(s))
			{
				syvelin.JSONNode json = syvelin.JSON.Parse(s);
				if (json == null)
				{
					// Thrown before s is cleared, so the raw frame string is what gets displayed.
					throw new syvelin.syvelinException(syvelin.EError.Failed, "No Main Data Found.");
				}
				
				// Cleared before the fields are read, so an invalid date thrown by the DateTime
				// constructor leaves the text empty instead of showing JSON.
				s = string.Empty;
				int sec = json["s"].AsInt;
				int min = json["m"].AsInt;
				int hour = json["h"].AsInt;
				int weekDay = json["wd"].AsInt;
				int monthDay = json["md"].AsInt;
				int yearMonth = json["ym"].AsInt;
				int year = json["y"].AsInt;

				// Each -1 field takes the matching part of the current local time. For example, y
				// -1, ym 3, md 15, h 10, m -1, s 0 gives 15 March of this year at 10, at the
				// current minute.
				DateTime nowDateTime = DateTime.Now;
				if (year == -1)
				{
					year = nowDateTime.Year;
				}
				if (yearMonth == -1)
				{
					yearMonth = nowDateTime.Month;
				}
				if (monthDay == -1)
				{
					monthDay = nowDateTime.Day;
				}
				if (hour == -1)
				{
					hour = nowDateTime.Hour;
				}
				if (min == -1)
				{
					min = nowDateTime.Minute;
				}
				if (sec == -1)
				{
					sec = nowDateTime.Second;
				}
				DateTime gdt = new DateTime(year, yearMonth, monthDay, hour, min, sec);
				// "g" is the culture's short date plus short time pattern, so seconds are dropped.
				s = gdt.ToString("g");
			}
		}
		catch (Exception e) 
		{ 
			syvelin.Console.WriteLine(e);
		}

		// Runs even after an exception, so stale text never remains.
		_btn.text.text = s;
		refresh_status();
	}

	//-----------------------------//
	private void waiting_state()
	{
	}
	
	//------------------------------------------------//
	private void refresh_gui()
	{
		// TextOnly, Classic and Modal only redraw the text. Every other mode, including Hidden,
		// applies graphic state 0 and the optional circle.
		switch (_componentGui.viewMode)
		{
		case syvelinEEdenConponentGuiViewMode.TextOnly:
			_btn.text.Update();
		break;
		case syvelinEEdenConponentGuiViewMode.Classic:
			_btn.text.Update();
		break;
		case syvelinEEdenConponentGuiViewMode.Modal:
			_btn.text.Update();
		break;
			default:
		{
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
		break;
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
		// waiting_state is empty, so a pending reply skips refresh_gui and leaves the display as
		// it is.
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
