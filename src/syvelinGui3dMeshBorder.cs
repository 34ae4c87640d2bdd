/*
 * Adds a MeshFilter and MeshRenderer to a caller's GameObject and draws a rectangular frame built
 * by syvelin3dMeshBuilder.Border. The builder gets size times scale, the line thickness, the inner
 * flag, the corner settings and the fade value. Init must run before any other member, because
 * every property reaches through the two components. Geometry fields are only stored until
 * Update() rebuilds, while isEmpty rebuilds at once when it changes; colour, mask and texture
 * properties go straight to the renderer's material.
 */
using UnityEngine;
public class syvelinGui3dMeshBorder : syvelinIGui3dMeshBorder
{
    //-------------------------------------------------------------------------
    MeshFilter      _meshFilter;
    MeshRenderer    _meshRender;

    Vector3         _size = Vector3.zero;
    Vector3         _scale = Vector3.one;

    bool            _isEmpty;
    /// <summary>
    /// _isInner, _thickness and _fade are passed to the builder as they stand, together with the
    /// three corner fields.
    /// </summary>
    bool            _isInner = true;

    int             _cornerResolution = 0;
    float           _cornerRadius = 0f;
    int             _cornersMask = 15;

    float           _thickness = 0.05f;
    int             _fade = 0;
    //-------------------------------------------------------------------------
    #region properties
    public GameObject gameObject
    {
        get { return _meshFilter.gameObject; }
    }

    public Vector3 size
    {
        get { return _size; }
        set
        {
            _size = value;
        }
    }

    public Vector3 scale
    {
        get { return _scale; }
        set
        {
            _scale = value;
        }
    }

    /// <summary>
    /// Hides the frame by disabling the renderer, keeping mesh and material values for when it is
    /// shown again.
    /// </summary>
    public bool isTrasparent
    {
        get { return !_meshRender.enabled; }
        set { _meshRender.enabled = !value; }
    }

    public bool isEmpty
    {
        get { return _isEmpty; }
        set
        {
            // The comparison skips the rebuild when the value is unchanged; a real change either
            // clears the mesh or builds the frame from the current fields.
            if (_isEmpty != value)
            {
                _isEmpty = value;
                update_mesh();
            }
        }
    }

    public Color color
    {
        get { return _meshRender.material.color; }
        set { _meshRender.material.color = value; }
    }

    public Color alphaColor
    {
        get { return _meshRender.material.GetColor("_alphaColor"); }
        set { _meshRender.material.SetColor("_alphaColor", value); }
    }

    public Color maskColor
    {
        get { return _meshRender.material.GetColor("_maskColor"); }
        set { _meshRender.material.SetColor("_maskColor", value); }
    }

    public float maskColorWeight
    {
        get { return _meshRender.material.GetFloat("_maskColorWeight"); }
        set { _meshRender.material.SetFloat("_maskColorWeight", value); }
    }

    public Vector2[] uv
    {
        get { return _meshFilter.mesh.uv; }
        set { _meshFilter.mesh.uv = value; }
    }

    public Vector2[] uv1
    {
        get { return _meshFilter.mesh.uv2; }
        set { _meshFilter.mesh.uv2 = value; }
    }

    /// <summary>
    /// The three texture properties share the _Texture0 slot; each getter casts with as, so only
    /// the one matching the assigned texture's type returns non-null.
    /// </summary>
    public Texture2D texture
    {
        get { return _meshRender.material.GetTexture("_Texture0") as Texture2D; }
        set { _meshRender.material.SetTexture("_Texture0", value); }
    }

    public WebCamTexture textureWebCam
    {
        get { return _meshRender.material.GetTexture("_Texture0") as WebCamTexture; }
        set { _meshRender.material.SetTexture("_Texture0", value); }
    }

    public RenderTexture textureRender
    {
        get { return _meshRender.material.GetTexture("_Texture0") as RenderTexture; }
        set { _meshRender.material.SetTexture("_Texture0", value); }
    }

    public Vector2 textureSize
    {
        get { return _meshRender.material.GetTextureScale("_Texture0"); }
        set { _meshRender.material.SetTextureScale("_Texture0", value); }
    }

    public Vector2 textureOffset
    {
        get { return _meshRender.material.GetTextureOffset("_Texture0"); }
        set { _meshRender.material.SetTextureOffset("_Texture0", value); }
    }

    public Mesh mesh
    {
        get { return _meshFilter.mesh; }
    }

    public int cornerMask
    {
        get { return _cornersMask; }
        set { _cornersMask = value; }
    }

    public int cornerResolution
    {
        get { return _cornerResolution; }
        set { _cornerResolution = value; }
    }

    public float cornerRadius
    {
        get { return _cornerRadius; }
        set { _cornerRadius = value; }
    }

    /// <summary>
    /// isInner, thickness and fade only store their values, which reach the mesh at the next
    /// Update().
    /// </summary>
    public bool isInner
    {
        get { return _isInner; }
        set { _isInner = value; }
    }

    public float thickness
    {
        get { return _thickness; }
        set { _thickness = value; }
    }

    public int fade
    {
        get { return _fade;  }
        set { _fade = value; }
    }

    #endregion properties
    //-------------------------------------------------------------------------
    #region public methods
    // Обновление атрибутов меша
    public void Update()
    {
        update_mesh();
    }
    #endregion public methods

    //-------------------------------------------------------------------------
    #region package methods
    // Создание меша
    public void Init(GameObject oObj)
    {
        // Every other member dereferences these two components, so nothing else may be called
        // before Init.
        _meshFilter = oObj.AddComponent<MeshFilter>();
        _meshRender = oObj.AddComponent<MeshRenderer>();

        _meshRender.castShadows = false;
        _meshRender.receiveShadows = false;
        _meshRender.enabled = true;

        _meshRender.material = syvelinGui3dSystem.materialRgbaUV;
        _meshRender.material.SetTexture("_Texture0", null);
    }

    // Уничтожение меша
    public void Term()
    {
        // Empties the geometry; the components and material stay on the GameObject.
        _meshFilter.mesh.Clear();
        _meshFilter.mesh.RecalculateBounds();
    }
    #endregion package methods

    //-------------------------------------------------------------------------
    #region private methods
    // Обновление атрибутов меша
    void update_mesh()
    {
        if (_isEmpty)
        {
            _meshFilter.mesh.Clear();
            _meshFilter.mesh.RecalculateBounds();
        }
        else
        {
            float scaleX = _size.x * _scale.x;
            float scaleY = _size.y * _scale.y;

            // One builder call serves every case, so the corner settings are passed even when they
            // are zero.
            _meshFilter.mesh = syvelin3dMeshBuilder.Border(
                scaleX,
                scaleY,
                _thickness,
                _isInner,
                _cornerRadius,
                _cornerResolution,
                _cornersMask,
                _fade,
                _meshFilter.mesh);

            // Centres the shrunken frame the same way as the plain mesh: size (8, 6) with scale
            // 0.5 builds a 4 by 3 frame and moves it by offX (8 - 4) * 0.5 = 2 and offY (6 - 3) *
            // -0.5 = -1.5.
            if (_scale != Vector3.one)
            {
                float offX = 0;
                float offY = 0;

                if (scaleX != _size.x)
                    offX = (_size.x - scaleX) * 0.5f;
                if (scaleY != _size.y)
                    offY = (_size.y - scaleY) * -0.5f;

                // vertices returns a copy, so the shifted array must be assigned back.
                Vector3[] vArray = _meshFilter.mesh.vertices;
                for (int i = 0; i < vArray.Length; ++i)
                {
                    vArray[i].x += offX;
                    vArray[i].y += offY;
                }


                _meshFilter.mesh.vertices = vArray;
            }
        }
    }
    #endregion private methods
}
