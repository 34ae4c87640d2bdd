/*
 * A Unity component for a text widget. It forwards Awake, OnDestroy and each frame's Update to its
 * controller, which polls the keyboard.
 */
using UnityEngine;

public class syvelinGui3dText : MonoBehaviour
{
	syvelinGui3dTextController _controller = new syvelinGui3dTextController();

	public syvelinIGui3dTextController syvelinController { get { return _controller; } }

	void Awake()
	{
		useGUILayout = false;
		_controller.onAwake(gameObject);
	}
	public void OnDestroy()
	{
		_controller.onDestroy();
	}
	void Update()
	{
		_controller.onUpdate();
	}
}
