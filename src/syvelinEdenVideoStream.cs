/*
 * Shows a video stream over a 3d button whose own mesh is emptied and made non-interactive. The
 * parameter controller delivers an XML fragment naming the stream's url and format, which is
 * applied to a child video stream item kept the same size as the button. While the first frame
 * loads, the item shows a percentage and fades its alpha in; when loading completes, the label
 * clears and a coroutine fades the mesh colour to transparent black.
 */
using UnityEngine;
using System;

/**
	Script that controls a video stream
*/
public class syvelinEdenVideoStream : MonoBehaviour 
{
	public syvelinIEdenParameterController syvelinIEdenParameterController
	{
		get
		{
			return _edenController;
		}
	}
	
	public syvelinIEdenConponentGui syvelinIEdenConponentGui
	{
		get
		{
			return _componentGui;
		}
	}
	
	private syvelinEdenParameterController _edenController = new syvelinEdenParameterController();	
	private syvelinEdenConponentGui _componentGui = new syvelinEdenConponentGui();
	private syvelinIGui3dButtonController 	_btn;
	
	private syvelinGui3dVideoStream _image;
	
	private string _valueUrl = string.Empty;
	private string _valueFormat = string.Empty;
	
	/**
		Implementation of the MonoBehaviour interface
	*/
	
	/** called automatically by unity3d **/
	private void Awake() 
	{
		useGUILayout = false;
		_edenController.onDataCallback += new syvelinEdenParameterController.PtrOnData(syvelin_eden_OnData);

		// store the button component
		_btn = this.GetComponent<syvelinGui3dButton>().syvelinController; 
		_btn.item.onSizeChangedCallback += new syvelinOnSizeChangedCallback(syvelin_on_size_change);	
		_btn.item.isInteractive = false;	
		_btn.item.mesh.isEmpty = true;
		_btn.item.mesh.Update();
		
		_image = syvelinGui3dSystem.Create3dVideoStream();
		_image.syvelinController.item.isInteractive = false;	
		_image.syvelinController.onFirstFrameCallback += new syvelinVideoStreamOnFirstFrameCallback(syvelin_onFirstFrame);	
		_image.transform.parent = this.transform;
		// A local z of -0.01 puts the video just in front of the button.
		_image.transform.localPosition = new Vector3(0,0,-0.01f);
	}

	/** called automatically by unity3d **/
	private void Start () 
	{
		
	}
	
	/** called automatically by unity3d **/
	private void Update () 
	{
		
	}
	
	/** called automatically by unity3d when the object is enable **/
	void OnEnable()
    {
		refresh_status();
    }
	
	/** called automatically by unity3d when the object is disable **/
	void OnDisable()
    {
		
    }
	
	/**
		Generic events callback section
	*/
	private void syvelin_eden_OnData( syvelin.Eden.IFrame iFrame )
	{
		// Wrapping the payload in one root lets sibling elements such as url and format parse as a
		// single document; other elements are ignored, and an empty or missing one keeps the
		// previous value.
		string xml = "<a>" + iFrame.GetAsString() + "</a>";
		
		try
		{
			System.Xml.XmlDocument oXml = new System.Xml.XmlDocument();
			// A null resolver keeps the parser from fetching external resources.
			oXml.XmlResolver = null;
			oXml.LoadXml(xml);

			System.Xml.XmlNodeList list = oXml.DocumentElement.ChildNodes;

			foreach(System.Xml.XmlNode elem in list)
			{
				if(elem.Name == "url")
				{
					if(elem.FirstChild  != null )
					{
						_valueUrl = elem.FirstChild.Value;
					}
				}
				else if(elem.Name == "format")
				{
					if(elem.FirstChild != null )
					{
						_valueFormat = elem.FirstChild.Value;
					}
				}
			}

			oXml = null;
			_image.syvelinController.url = _valueUrl;
			_image.syvelinController.format = _valueFormat;
			// Playback starts only while this object's renderer is visible.
			if( GetComponent<Renderer>().isVisible == true )
			{
				_image.syvelinController.Start();
			}
		}
		catch(System.Exception exc) 
		{
			// Malformed XML lands here and is logged before url or format reach the stream.
			syvelin.Console.WriteLine(exc);
		}
	}
	
	private void syvelin_on_size_change(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
	{
		_image.syvelinController.item.size = _btn.item.size;
	}
	
	private void syvelin_onFirstFrame( syvelinIGui3dVideoStreamController sender, float progress )
	{
		Color labelColor = _image.syvelinController.item.mesh.color;
		labelColor.a = Mathf.Lerp( labelColor.a, 1.0f, progress);
		_image.syvelinController.item.mesh.color = labelColor;
		
		// The integer cast truncates, so progress 0.456 shows as "45 %".
		_image.syvelinController.text.text = (int)( progress * 100.0f) + " %";
		// Only an exact 1.0 ends loading: the label clears and the fade starts.
		if( progress == 1.0f )
		{
			_image.syvelinController.text.text = string.Empty;
			_image.syvelinController.item.mesh.isTrasparent = true;
			StartCoroutine("co_fade_out");
		}
		_image.syvelinController.text.Update();
	}
	
	/** Private members */
	
	private void refresh_gui()
	{
	}
	
	private void refresh_status()
	{
		int state = 0;
		_btn.item.mesh.SetGraphicState(state);
		syvelinGui3dMeshGraphicState oState = _btn.item.mesh.GetGraphicState(state);
	}
	
	System.Collections.IEnumerator co_fade_out()
	{
		Color cOut = new Color(0.0f, 0.0f, 0.0f, 0.0f);
		float time = 0.0f;
		while(true)
		{
			time += Time.deltaTime;
			// Lerp starts from the current colour each frame with a growing time factor, so the
			// colour reaches transparent black once one second has passed.
			_image.syvelinController.item.mesh.color = Color.Lerp(_image.syvelinController.item.mesh.color, cOut, time);
			if( time >= 1.0f )
			{
				break;
			}
			
			yield return null;
		}
	}
}
