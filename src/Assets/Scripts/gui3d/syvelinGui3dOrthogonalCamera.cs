/*
 * Sets up a background item attached to the camera and tracks the camera's visible world
 * rectangle. Awake creates the background, parents it to the camera near the far clip plane,
 * subscribes to its screen-change and focus events, and records the world corners of the viewport.
 * Each screen change recomputes those corners, moves the background to the top-left of the view
 * and resizes it to the view's extent. The screen helpers convert pixels at the near clip
 * distance.
 */
using syvelin;
using syvelin.Unity;
using UnityEngine;

//==============================================================================
public class syvelinGui3dOrthogonalCamera : MonoBehaviour
{
	private	syvelinGui3dBackground		_bg;
	private	Camera					_camera = null;

	/// <summary>
	/// World positions of viewport corners (0,0) and (1,1) at depth zero; for an unrotated
	/// orthographic camera with size 5 and aspect 1.6, the delta is (16, 10, 0).
	/// </summary>
	private	Vector3					_worldViewMin = Vector3.zero;
	private	Vector3					_worldViewMax = Vector3.zero;
	private	Vector3					_worldViewDelta = Vector3.zero;
	//--------------------------------------------------------------------------
	public	syvelinGui3dBackground	syvelinGui3dBackground
	{
		get	{ return _bg; }
	}
	public	Camera	syvelinCamera
	{
		get	{ return _camera; }
	}
	public	Vector3	syvelinCameraWorldViewMin
	{ get { return _worldViewMin; } }
	public	Vector3	syvelinCameraWorldViewMax
	{ get { return _worldViewMax; } }
	public	Vector3	syvelinCameraWorldViewDelta
	{ get { return _worldViewDelta; } }
	
	public	Vector3	syvelinScreenToViewportPoint(Vector2 pixel)
	{
		// The depth is the near clip distance, so the point lies on the near plane.
		return _camera.ScreenToViewportPoint(new Vector3(pixel.x, pixel.y, _camera.nearClipPlane));
	}
	public	Vector3	syvelinScreenToWorldPoint(Vector2 pixel)
	{
		return _camera.ScreenToWorldPoint(new Vector3(pixel.x, pixel.y, _camera.nearClipPlane));
	}
	//--------------------------------------------------------------------------
	// MonoBehaviour
	void	Awake()
	{
		// Needs a Camera on the same GameObject; every later step reads it.
		_camera = GetComponent<Camera>();
		
		_bg = syvelinGui3dSystem.Create3dBackground();
		_bg.transform.parent = this.transform;
		Vector3	p = _bg.transform.localPosition;
		// One unit in front of the far clip plane keeps the background behind nearer content but
		// still inside the clip range.
		p.z = _camera.farClipPlane - 1.0f;
		_bg.transform.localPosition = p;
		syvelinIGui3dItem	i = _bg.syvelinController.item;
		i.mesh.color = Color.white;
		i.onScreenChangedCallback	+= this.syvelinOnScreenChanged;
		i.selectionCallbacks.onFocusCallback += this.syvelinOnFocus;
		i.selectionCallbacks.onLostFocusCallback += this.syvelinOnLostFocus;
		_worldViewMin = _camera.ViewportToWorldPoint(new Vector3(0.0f,0.0f,0.0f));
		_worldViewMax = _camera.ViewportToWorldPoint(new Vector3(1.0f,1.0f,0.0f));
		_worldViewDelta = _worldViewMax - _worldViewMin;
	}
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
	
	public	void	OnDestroy()
	{
	}
	
	private void	syvelinOnScreenChanged(float w, float h)
	{
		_worldViewMin = _camera.ViewportToWorldPoint(new Vector3(0.0f,0.0f,0.0f));
		_worldViewMax = _camera.ViewportToWorldPoint(new Vector3(1.0f,1.0f,0.0f));
		_worldViewDelta = _worldViewMax - _worldViewMin;
		// Aligns the background's collider bounds to the top-left of the screen.
		Vector3	pos = syvelinAlignUtility.ObjectBoundsToScreen( syvelinAlignUtility.EMode.TopLeft, this,
		                                                _bg.transform.position,
		                                                _bg.GetComponent<Collider>().bounds);
		_bg.transform.position = pos;
		// Depth is zeroed so the background is sized only in x and y.
		_worldViewDelta.z = 0.0f;
		_bg.syvelinController.item.size = _worldViewDelta;
	}
	
	private void	syvelinOnFocus(syvelinSelectionManager.SelectionData oData)
	{
	}
	private void	syvelinOnLostFocus(syvelinSelectionManager.SelectionData oData)
	{
	}
}
