using UnityEngine;

public class syvelinGui3dButtonsBox : MonoBehaviour {
	
	// the widget's main controller
	private syvelinGui3dButtonsBoxController	_controller = new syvelinGui3dButtonsBoxController();
	/// <summary>
	/// Exposes the concrete controller type, not an interface.
	/// </summary>
	public syvelinGui3dButtonsBoxController		syvelinController { get { return _controller; } }

	/// <summary>
	/// GUI layout is off; the controller is set up from the GameObject.
	/// </summary>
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
}
