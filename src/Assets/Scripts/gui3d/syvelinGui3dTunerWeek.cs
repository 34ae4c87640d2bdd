/*
 * Unity component that hosts the week tuner controller: Awake turns off layout and hands the game
 * object to the controller, and OnDestroy releases it.
 */
using UnityEngine;

public class syvelinGui3dTunerWeek : MonoBehaviour {

	// the widget's main controller
	private syvelinGui3dTunerWeekController	_controller = new syvelinGui3dTunerWeekController();
	public syvelinIGui3dTunerWeekController	syvelinController { get { return _controller; } }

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
