using UnityEngine;

public class syvelinGui3dBackground : MonoBehaviour {

	// the widget's main controller
	private syvelinGui3dBackgroundController	_controller = new syvelinGui3dBackgroundController();
	public syvelinIGui3dBackgroundController	syvelinController { get { return _controller; } }

	#region UNITY
	/// <summary>
	/// GUI layout is off, and the controller gets the GameObject in Awake, before any Start.
	/// </summary>
	void Awake() {
		useGUILayout = false;
		_controller.onAwake(gameObject);
	}
	/// <summary>
	/// Teardown is delegated to the controller.
	/// </summary>
	public void OnDestroy()	{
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
	
	void OnDisable() {
	}
	#endregion
}
