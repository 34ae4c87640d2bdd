/*
 * Holds what the Eden client component works with: a non-interactive 3D button used as a status
 * label, the DriverEve connection driver, the label size, four status colours and a resolve-IP
 * callback. The interface exposes the driver and view read-only and leaves the rest settable. Both
 * driver and view stay null until Init runs.
 */
using UnityEngine;
using syvelin;
using syvelin.Eden;

public interface syvelinIEdenClientController {
	DriverEve driver { get;}
	syvelinIGui3dButtonController view { get;}
	Vector3 size { get; set; }
	Color colorInit { get; set; }
	Color colorDownload { get; set; }
	Color colorError { get;	set; }
	Color colorOk { get; set; }
	PtrEdenClientControllerOnResolveIP onResolveIP { get; set;}
	
}

public class syvelinEdenClientController : syvelinIEdenClientController {
	private DriverEve m_driver;
	private syvelinIGui3dButtonController m_view;
	private PtrEdenClientControllerOnResolveIP m_onResolveIP;
	
	
	/// <summary>
	/// Starting label size; print keeps this height and depth when it widens the label to fit text.
	/// </summary>
	private Vector3 m_size = new Vector3(0.05f, 0.05f, 0f);
	/// <summary>
	/// Every colour but one has alpha 0.5; colorOk uses 0.1, so a healthy state shows only as faint
	/// green. colorInit and colorDownload are the same orange.
	/// </summary>
	private Color m_colorInit = new Color(1, 0.5f,0, 0.5f);
	private Color m_colorDownload = new Color(1, 0.5f,0, 0.5f);
	private Color m_colorError = new Color(1, 0,0, 0.5f);
	private Color m_colorOk = new Color(0,1,0, 0.1f);
		
	public DriverEve driver { get { return m_driver; } }
	public syvelinIGui3dButtonController view { get { return m_view; } }
	public Vector3 size { 
		get { return m_size;} 
		set { m_size = value;}
	}
	
	public Color colorInit { 
		get { return m_colorInit;} 
		set { m_colorInit = value;} 
	}
	public Color colorDownload {
		 get { return m_colorDownload;} 
		 set { m_colorDownload = value;} 
	}
	public Color colorError { 
		get { return m_colorError;} 
		set { m_colorError = value;} 
	}
	public Color colorOk { 
		get { return m_colorOk;} 
		set { m_colorOk = value;} 
	}
	public PtrEdenClientControllerOnResolveIP onResolveIP {
		 get{ return m_onResolveIP;} 
		 set { m_onResolveIP = value;}
	}
	
	
	/// <summary>
	/// Creates, parents, shapes and colours the button, and creates the driver last. Callers can
	/// subscribe to driver callbacks only after Init returns.
	/// </summary>
	public void Init(Transform oParent) {
		
		m_view = syvelinGui3dSystem.Create3dButton().syvelinController;
		
		m_view.item.transform.parent = oParent.transform;
		m_view.item.gameObject.name = "syvelinEdenClientView";
		m_view.item.isInteractive = false;
		
		m_view.item.size = m_size;
		
		m_view.item.mesh.cornerResolution = 10; 
		m_view.item.mesh.cornerRadius = 0.025f; 
		m_view.item.mesh.cornerMask = 1 | 2 | 8 ;
		m_view.item.mesh.Update();
		
		// Re-aligns on every screen-size change, using the same corner that print uses after each
		// resize.
		m_view.item.onScreenChangedCallback += delegate(float w, float h) {
			m_view.item.AlignToScreen(syvelinAlignUtility.EMode.BottomRight);
		};
		
		m_view.item.mesh.color = m_colorInit;
		
		// The text is 70% of the system font size, centred, and starts empty.
		m_view.text.fontSize = syvelinGui3dSystem.fontSize * 0.70f;
		m_view.text.anchor = TextAnchor.MiddleCenter;
		m_view.text.text = string.Empty;
		m_view.text.Update();

		
		m_driver = new DriverEve(true, true);

	}
	
	
}
