using UnityEngine;

public class syvelinGui3dBar : MonoBehaviour {	

	// the widget's main controller
	private syvelinGui3dBarController	_controller = new syvelinGui3dBarController();
	public syvelinIGui3dBarController	syvelinController { get { return _controller; } }

	#region UNITY
	/// <summary>
	/// Unlike most widgets, the controller receives this component itself, not its GameObject.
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
	#endregion
}
