/*
 * Unity component that hosts the video stream controller, passing itself so that the controller
 * can run its polling coroutine on this behaviour.
 */
using UnityEngine;

public class syvelinGui3dVideoStream : MonoBehaviour {

	// the widget's main controller
	private syvelinGui3dVideoStreamController	_controller = new syvelinGui3dVideoStreamController();
	public syvelinIGui3dVideoStreamController	syvelinController { get { return _controller; } }

	#region UNITY
	void Awake() {
		useGUILayout = false;
		_controller.onAwake(this);
	}
	public void OnDestroy()	{
		_controller.onDestroy();
	}
	#endregion
}
