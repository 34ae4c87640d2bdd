/*
 * Unity component that creates a syvelinGui3dSliderController for its GameObject and hands Awake
 * and OnDestroy on to it; callers reach the controller through syvelinController.
 */
using UnityEngine;

public class syvelinGui3dSlider : MonoBehaviour {

	// the widget's main controller
	private syvelinGui3dSliderController	_controller = new syvelinGui3dSliderController();
	public syvelinIGui3dSliderController	syvelinController { get { return _controller; } }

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
