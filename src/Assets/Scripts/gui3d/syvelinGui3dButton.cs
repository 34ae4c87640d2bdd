/*
 * Hosts a button controller on a GameObject, passing it the object on Awake and releasing it on
 * OnDestroy. Each of the down, up, lost and clicked callbacks stops every running coroutine and
 * then starts one animation coroutine by name, so only one animation runs at a time. Each
 * coroutine counts frame time up to syvelinGui3dSystem.fadeTime and turns it into a 0–1 fraction.
 */
using System.Collections;
using UnityEngine;

public class syvelinGui3dButton : MonoBehaviour {

	#region PRIVATE

	// the widget's main controller
	private syvelinGui3dButtonController	_controller = new syvelinGui3dButtonController();
	
	#endregion
	
	#region GETTER/SETTER
	// gets the main controller
	public syvelinIGui3dButtonController syvelinController { get { return _controller; } }
	#endregion
	
	#region UNITY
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

	// on button down callback
	private void syvelin_on_down(syvelinIGui3dButtonController oBtn)  {
		// Stopping everything first means the newest event replaces any animation still in
		// progress.
		StopAllCoroutines();
		StartCoroutine("co_select");
	}
	
	// on button up callback
	private void syvelin_on_up(syvelinIGui3dButtonController oBtn) {
		StopAllCoroutines();
		StartCoroutine("co_unselect");
	}
	
	// on button lost callback
	private void syvelin_on_lost(syvelinIGui3dButtonController oBtn) {
		StopAllCoroutines();
		StartCoroutine("co_unselect");
	}
	
	// on button clicked callback
	private void syvelin_on_clicked(syvelinIGui3dButtonController oBtn) {
		StopAllCoroutines();
		StartCoroutine("co_clicked");
	}

	#region DEMO COROUTINES / EXAMPLE

	// animation for button select 
	private IEnumerator co_select() {
		float	time = 0;
		while (time <= syvelinGui3dSystem.fadeTime) {
			time += Time.deltaTime;

			// delta can pass 1 on the last frame, e.g. fadeTime 0.3 and time 0.28 plus a 0.05
			// frame gives 0.33/0.3 = 1.1.
			float	delta = time/syvelinGui3dSystem.fadeTime;

			yield return null;
		}
		yield return null;
	}
	// animation for button unselect 
	private IEnumerator co_unselect() {
		float	time = 0;
		while (time < syvelinGui3dSystem.fadeTime) {
			time += Time.deltaTime;
			float	delta = time/syvelinGui3dSystem.fadeTime;

			yield return null;
		}
		yield return null;
	}
	// animation for button clicked 
	private IEnumerator co_clicked() {
		float	time = 0;
		while (time < syvelinGui3dSystem.fadeTime) {
			time += Time.deltaTime;
			
			float	delta = time/syvelinGui3dSystem.fadeTime;
			yield return null;
		}
		yield return null;
	}
	#endregion
	
	#region EASING

	/// <summary>
	/// value is doubled so the first half of the 0–1 range follows the rising curve, e.g. 0.25
	/// becomes 0.5 and gives start plus half the span times 2^-5.
	/// </summary>
	private float easeInOutExpo(float start, float end, float value) {
		value /= .5f;
		end -= start;
		if (value < 1) return end * 0.5f * Mathf.Pow(2, 10 * (value - 1)) + start;
		value--;
		float val = end * 0.5f * (-Mathf.Pow(2, -10 * value) + 2) + start;
		if (val > end) val = end;
		if (val < start) val = start;
		return val;
	}
	/// <summary>
	/// value 0 returns start, and value 1 lands about 0.999 of the way because 2^-10 is not zero.
	/// </summary>
	private float easeOutExpo(float start, float end, float value) {
		end -= start;
		float val = end * (-Mathf.Pow(2, -10 * value) + 1) + start;
		if (val > end) val = end;
		if (val < start) val = start;
		return val;
	}
	/// <summary>
	/// value 1 gives exactly start plus the span, and value 0 sits about 0.001 of the span above
	/// start.
	/// </summary>
	private float easeInExpo(float start, float end, float value) {
		end -= start;
		float val = end * Mathf.Pow(2, 10 * (value - 1)) + start;
		if (val > end) val = end;
		if (val < start) val = start;
		return val;
	}
	#endregion
}
