/*
 * Unity component that hands its lifecycle to a syvelinGui3dNodeController: Awake passes this
 * GameObject to onAwake and OnDestroy forwards to onDestroy, while the other hooks stay empty.
 */
using UnityEngine;

//==============================================================================
public class syvelinGui3dNode : MonoBehaviour
{
	private	syvelinGui3dNodeController			_controller = new syvelinGui3dNodeController();
	//--------------------------------------------------------------------------
	public	syvelinIGui3dNodeController	syvelinController
	{
		get	{ return _controller; }
	}
	//--------------------------------------------------------------------------
	// MonoBehaviour
	void	Awake()
	{
		// Turns off OnGUI layout passes before the controller sets up.
		useGUILayout = false;
		_controller.onAwake(this.gameObject);
	}
	public void OnDestroy()
	{
		_controller.onDestroy();
	}
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
	
	void OnEnable()
	{
	}
	
	void OnDisable()
	{
	}
}
