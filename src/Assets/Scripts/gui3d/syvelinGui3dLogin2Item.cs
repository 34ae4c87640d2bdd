/*
 * MonoBehaviour for a login entry that passes itself to its controller and holds two coroutines
 * sliding the controller's slide item along local X over fadeTime. co_open raises the start-edit
 * callback, then moves the item left by the edit item's width. co_close moves it back to 0 and
 * only then raises the end-edit callback.
 */
using System.Collections;
using syvelin;
using syvelin.Unity;
using UnityEngine;

public class syvelinGui3dLogin2Item : MonoBehaviour
{
	syvelinGui3dLogin2ItemController _controller = new syvelinGui3dLogin2ItemController();

	public syvelinIGui3dLogin2ItemController syvelinController { get { return _controller; } }

	/// -------------------------------------------

	void Awake()
	{
		useGUILayout = false;
		_controller.onAwake(this);
	}
	public void OnDestroy()
	{
		_controller.onDestroy();
	}
	void Start() { }
	void Update() { }

	/// --------------------

	IEnumerator co_open()
	{
		_controller.onStartEditModeCallback();

		var pos = _controller.slideItem.item.transform.localPosition;
		// The open target lies one edit-item width left of 0, the rest position that co_close
		// returns to.
		float end = -_controller.editItem.item.size.x;
		float time = 0;
		// If fadeTime is zero or less the loop is skipped and the item jumps straight to the end
		// value.
		while (time < syvelinGui3dSystem.fadeTime)
		{
			time += Time.deltaTime;
			float delta = (time / syvelinGui3dSystem.fadeTime);
			// Each frame lerps from the current x, not the starting x, so progress compounds on
			// top of the ease; the exact end value is assigned after the loop.
			pos.x = Mathf.Lerp(pos.x, end, syvelinAnimatorEase.OutExpo(0.0f, 1.0f, delta));
			_controller.slideItem.item.transform.localPosition = pos;
			yield return null;
		}
		pos.x = end;
		_controller.slideItem.item.transform.localPosition = pos;

		yield return null;
	}

	IEnumerator co_close()
	{
		var pos = _controller.slideItem.item.transform.localPosition;
		float end = 0.0f;
		float time = 0;
		while (time < syvelinGui3dSystem.fadeTime)
		{
			time += Time.deltaTime;
			float delta = (time / syvelinGui3dSystem.fadeTime);
			pos.x = Mathf.Lerp(pos.x, end, syvelinAnimatorEase.OutExpo(0.0f, 1.0f, delta));
			_controller.slideItem.item.transform.localPosition = pos;
			yield return null;
		}
		pos.x = 0;
		_controller.slideItem.item.transform.localPosition = pos;

		// Raised only after the slide item is back at 0, so handlers see the closed position.
		_controller.onEndEditModeCallback();
		yield return null;
	}
}
