/*
 * Unity component that creates a syvelinGui3dTunerController for its GameObject and hands Awake
 * and OnDestroy on to it; callers reach the controller through syvelinController.
 */
using UnityEngine;

public class syvelinGui3dTuner : MonoBehaviour {

	// the widget's main controller
	private syvelinGui3dTunerController	_controller = new syvelinGui3dTunerController();
	public syvelinIGui3dTunerController	syvelinController { get { return _controller; } }

	#region UNITY
	void Awake() {
		useGUILayout = false;
		_controller.onAwake(gameObject);
	}
	public void OnDestroy()	{
		_controller.onDestroy();
	}
	#endregion
}
