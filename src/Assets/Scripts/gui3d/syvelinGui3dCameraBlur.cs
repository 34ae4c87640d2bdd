using UnityEngine;

public class syvelinGui3dCameraBlur : MonoBehaviour {

	#region PRIVATE
	// the widget's main controller
	private syvelinGui3dCameraBlurController	_controller = new syvelinGui3dCameraBlurController();
	private Material						m_mat;
	private float			m_alpha = 1;
	#endregion	
	
	#region GETTER/SETTER
	// gets the main controller
	public syvelinIGui3dCameraBlurController syvelinController { get { return _controller; } }
	#endregion	
	
	#region UNITY
	void Awake() {
		_controller.onAwake(GetComponent<Camera>());
	}
	void OnDestroy() {
		_controller.onDestroy();
		Destroy(m_mat);
	}
	void OnEnable() {
		
	}
	void OnDisable() {
	}
	// Use this for initialization
	void Start () {
		// Writes only alpha (ColorMask A), as the constant _Alpha, with depth test, depth write
		// and culling off.
		m_mat = new Material(@"Shader ""Syvelin./Camera Blur Color"" {Properties { _Alpha(""Alpha"", Float)=1.0 } SubShader {    Pass {        ZTest Always Cull Off ZWrite Off        ColorMask A        SetTexture [_Dummy] {            constantColor(0,0,0,[_Alpha]) combine constant        }    }}}");
	}
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// After the camera renders, sets the alpha of its whole target.
	/// </summary>
	void OnPostRender()
	{
		GL.PushMatrix ();
		// LoadOrtho maps 0..1 onto the target, so the quad from (0,0) to (1,1) covers it.
		GL.LoadOrtho ();
		m_mat.SetFloat("_Alpha", m_alpha);
		// activate the first shader pass (in this case we know it is the only pass)
		m_mat.SetPass (0);
		// draw a quad over whole screen
		GL.Begin (GL.QUADS);
		GL.Vertex3 (0, 0, 0.1f);
		GL.Vertex3 (1, 0, 0.1f);
		GL.Vertex3 (1, 1, 0.1f);
		GL.Vertex3 (0, 1, 0.1f);
		GL.End ();
		GL.PopMatrix ();
	}
	#endregion
}
