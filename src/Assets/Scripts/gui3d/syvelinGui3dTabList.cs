/*
 * A Unity component that hosts a tab list controller. It forwards Awake and OnDestroy to the
 * controller and exposes the controller's item and interface.
 */
using UnityEngine;

public class syvelinGui3dTabList : MonoBehaviour
{
	syvelinGui3dTabListController _controller = new syvelinGui3dTabListController();

	public syvelinIGui3dItem syvelinIGui3dItem { get { return _controller.item; } }
	public syvelinIGui3dTabListController syvelinIGui3dTabListController { get { return _controller; } }

	void Awake()
	{
		useGUILayout = false;
		_controller.onAwake(gameObject);
	}
	public void OnDestroy()
	{
		_controller.onDestroy();
	}
}
