/*
 * Unity component that hands its lifecycle to a syvelinGui3dMessageBoxController: Awake calls
 * onAwake with this GameObject and OnDestroy calls onDestroy, while the other hooks do nothing.
 */
using UnityEngine;

//==============================================================================
public class syvelinGui3dMessageBox : MonoBehaviour
{
	/// <summary>
	/// Created with the component, so syvelinController is never null.
	/// </summary>
	private	syvelinGui3dMessageBoxController			_controller = new syvelinGui3dMessageBoxController();
	//--------------------------------------------------------------------------
	public	syvelinIGui3dMessageBoxController	syvelinController
	{
		get	{ return _controller; }
	}
	//--------------------------------------------------------------------------
	// MonoBehaviour
	void	Awake()
	{
		useGUILayout = false;
		_controller.onAwake(this.gameObject);
	}
	public	void	OnDestroy()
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
