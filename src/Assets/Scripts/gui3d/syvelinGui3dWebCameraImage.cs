/*
 * Unity component that hosts the device camera widget: Awake hands over the game object, OnDestroy
 * releases the controller, and OnDisable stops the camera whenever the object is disabled.
 */
using UnityEngine;

public class syvelinGui3dWebCameraImage : MonoBehaviour {

	// the widget's main controller
	private syvelinGui3dWebCameraImageController	_controller = new syvelinGui3dWebCameraImageController();
	public syvelinIGui3dWebCameraImageController	syvelinController { get { return _controller; } }

	#region UNITY
	void Awake() {
		useGUILayout = false;
		_controller.onAwake(gameObject);
	}
	public void OnDestroy()	{
		_controller.onDestroy();
	}
	void OnDisable() {
		_controller.Stop();
	}
	#endregion
}
