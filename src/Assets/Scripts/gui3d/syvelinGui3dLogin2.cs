/*
 * Thin MonoBehaviour that hands its GameObject to a login controller on Awake and notifies it on
 * destruction; behaviour lives in the controller.
 */
using syvelin;
using syvelin.Unity;
using UnityEngine;

public class syvelinGui3dLogin2 : MonoBehaviour
{
	syvelinGui3dLogin2Controller _controller = new syvelinGui3dLogin2Controller();

	public syvelinIGui3dLogin2Controller syvelinController { get { return _controller; } }

	/// -------------------------------------------

	void Awake()
	{
		useGUILayout = false;
		_controller.onAwake(gameObject);
	}
	public void OnDestroy()
	{
		_controller.onDestroy();
	}
	void Start() { }
	void Update() { }
}
