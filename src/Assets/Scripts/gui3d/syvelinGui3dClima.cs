using UnityEngine;

public class syvelinGui3dClima : MonoBehaviour {
	
	// the widget's main controller
	private syvelinGui3dClimaController	_controller = new syvelinGui3dClimaController();
	public syvelinIGui3dClimaController	syvelinController { get { return _controller; } }
	
	#region UNITY
	/// <summary>
	/// The controller receives this component, not its GameObject, with GUI layout turned off.
	/// </summary>
	void Awake() {
		useGUILayout = false;
		_controller.onAwake(this);
	}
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
