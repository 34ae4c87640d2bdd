/*
 * MonoBehaviour shell that passes itself to its view controller on Awake and forwards OnDestroy;
 * the controller holds all state.
 */
using syvelin;
using syvelin.Unity;
using UnityEngine;


public class syvelinGui3dLogin2ItemView : MonoBehaviour
{
	syvelinGui3dLogin2ItemViewController _controller = new syvelinGui3dLogin2ItemViewController();

	public syvelinIGui3dLogin2ItemViewController syvelinController { get { return _controller; } }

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
}
