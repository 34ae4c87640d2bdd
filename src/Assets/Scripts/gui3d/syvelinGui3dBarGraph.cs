using UnityEngine;
using System.Collections;

public class syvelinGui3dBarGraph : MonoBehaviour {
	
	// the widget's main controller
	private syvelinGui3dBarGraphController	_controller = new syvelinGui3dBarGraphController();
	public syvelinIGui3dBarGraphController	syvelinController { get { return _controller; } }
	
	#region UNITY
	/// <summary>
	/// The controller gets the GameObject in Awake, with GUI layout turned off.
	/// </summary>
	void Awake() {
		useGUILayout = false;
		_controller.onAwake(gameObject);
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
	
	/// <summary>
	/// Co_test this instance.
	/// </summary>
	private IEnumerator co_test() {
		// Ramps the value from 0 up past 1.1, then wraps to 0.
		float time = 0;
		while (1 == 1) {
			if (time > 1.1f)
				time = 0;
			
			_controller.value = time;
			
			// Advances by frame time even though each step waits 0.01 seconds.
			time += Time.deltaTime;
			yield return new WaitForSeconds(0.01f);
		}
	}
}
