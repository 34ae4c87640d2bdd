/*
 * Wraps a MeshFilter and MeshRenderer added to a caller's GameObject and draws one rectangle,
 * optionally with rounded corners, through syvelin3dMeshBuilder. Init must run first, because
 * every property reaches through the two components. Size, scale and the corner settings are only
 * stored until Update() rebuilds the mesh, while isEmpty rebuilds at once whenever its value
 * changes. Colour, mask and texture properties go straight to the renderer's material.
 * SaveCurrentGraphicStateAs and SetGraphicState copy those material values to and from a
 * dictionary of snapshots keyed by an integer id.
 */
using UnityEngine;
using System.Collections.Generic;

public class syvelinGui3dMesh : syvelinIGui3dMesh
{
    //-------------------------------------------------------------------------
    MeshFilter      _meshFilter;
    MeshRenderer    _meshRender;

    Vector3         _size = Vector3.zero;
    Vector3         _scale = Vector3.one;

    /// <summary>
    /// While true the mesh is kept cleared instead of built, so nothing is drawn even though the
    /// renderer stays enabled.
    /// </summary>
    bool            _isEmpty;
    bool            _isColored;

    /// <summary>
    /// A rounded rectangle is built only when both _cornerResolution and _cornerRadius are above
    /// zero, so with these defaults update_mesh takes the plain rectangle path; _cornersMask is
    /// handed to the builder as it stands.
    /// </summary>
    int             _cornerResolution = 0;
    float           _cornerRadius = 0f;
    int             _cornersMask = 15;

    /// <summary>
    /// Created on the first save, so it stays null until SaveCurrentGraphicStateAs runs, and every
    /// reader checks for null first.
    /// </summary>
    Dictionary<int, syvelinGui3dMeshGraphicState>     _mapStates;

    syvelinGui3dMeshOnGraphicStateSavedCallback _onGraphicStateSaved = null;

    //-------------------------------------------------------------------------
    #region properties
    public GameObject gameObject
    {
        get { return _meshFilter.gameObject; }
    }

    /// <summary>
    /// Setting size, scale or any corner property only stores the value; the mesh keeps its old
    /// shape until Update() is called.
    /// </summary>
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
    /// Hides the object by disabling the renderer, so the mesh and the material values are kept and
    /// come back when it is enabled again.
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
            // clears the mesh or builds it from the current size, scale and corner settings.
            if (_isEmpty != value)
            {
                _isEmpty = value;
                update_mesh();
            }
        }
    }

    public bool isColored
    {
        get { return _isColored; }
        set
        {
            _isColored = value;
        }
    }

    public Color color
    {
        get { return _meshRender.material.color; }
        set { _meshRender.material.color = value; }
    }

    /// <summary>
    /// alphaColor, maskColor and maskColorWeight read and write the named properties of the
    /// material assigned in Init.
    /// </summary>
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

    /// <summary>
    /// Each get returns the mesh's array as a copy, so an edited element only takes effect once the
    /// whole array is assigned back through the setter.
    /// </summary>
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
    /// texture, textureWebCam and textureRender share the single _Texture0 slot; each getter casts
    /// with as, so only the one matching the assigned texture's type returns non-null, and any
    /// setter replaces whatever was there.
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

    /// <summary>
    /// This is the material's texture scale for _Texture0, not the pixel size of the image.
    /// </summary>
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
    #endregion properties

    //-------------------------------------------------------------------------
    #region public methods
    public void Update() 
    {
        // Rebuilds the geometry from the stored size, scale and corner fields.
        update_mesh();
	}

    // Сохранить текущее графическое состояние
    public void SaveCurrentGraphicStateAs(int id)
    {
        // Snapshots the material-backed look plus isColored; an existing entry with the same id is
        // overwritten, and the callback fires only after the entry is stored, receiving this mesh
        // and the id.
        if (_mapStates == null)
            _mapStates = new Dictionary<int, syvelinGui3dMeshGraphicState>();

        syvelinGui3dMeshGraphicState gs = new syvelinGui3dMeshGraphicState();
        gs.isColored = this.isColored;
        gs.color = this.color;
        gs.alphaColor = this.alphaColor;
        gs.maskColor = this.maskColor;
        gs.maskColorWeight = this.maskColorWeight;
        gs.texture = this.texture;
        gs.textureWebCam = this.textureWebCam;
        gs.textureRender = this.textureRender;
        gs.textureOffset = this.textureOffset;
        gs.textureSize = this.textureSize;
        
        _mapStates[id] = gs;

        if (_onGraphicStateSaved != null)
            _onGraphicStateSaved(this, id);
    }

    // Установить графическое состояние
    public void SetGraphicState(int id)
    {
        // An unknown id, or a mesh that has never saved a state, leaves everything untouched.
        if (_mapStates != null && _mapStates.ContainsKey(id))
        {
            syvelinGui3dMeshGraphicState gs = _mapStates[id];
            this.isColored = gs.isColored;
            this.color = gs.color;
            this.alphaColor = gs.alphaColor;
            this.maskColor = gs.maskColor;
            this.maskColorWeight = gs.maskColorWeight;
            // This first writes the saved Texture2D, or null, to the shared slot; the checks below
            // then restore a saved webcam or render texture, and at most one of the three can be
            // non-null because the snapshot read them all from that one slot.
            this.texture = gs.texture;
            if (gs.texture != null)
                this.texture = gs.texture;
            if (gs.textureWebCam != null)
                this.textureWebCam = gs.textureWebCam;
            if (gs.textureRender != null)
                this.textureRender = gs.textureRender;
            this.textureOffset = gs.textureOffset;
            this.textureSize = gs.textureSize;

            // The rebuild also applies any size, scale or corner change made since the last
            // Update.
            Update();
        }
    }

    // Получить графическое состояние
    public syvelinGui3dMeshGraphicState GetGraphicState(int id)
    {
        // Returns the stored snapshot object itself, or null when the id was never saved.
        syvelinGui3dMeshGraphicState gs = null;

        if (_mapStates == null)
            return gs;

        if (_mapStates.ContainsKey(id))
            gs = _mapStates[id];

        return gs;
    }

    public syvelinGui3dMeshOnGraphicStateSavedCallback onGraphicStateSaved
    {
        get { return _onGraphicStateSaved; }
        set { _onGraphicStateSaved = value; }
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
        // The texture slot starts empty, so the texture getters return null until one is assigned.
        _meshRender.material.SetTexture("_Texture0", null);
    }

    // Уничтожение меша
    public void Term()
    {
        // Empties the geometry and forgets every saved state, but the components and material stay
        // on the GameObject.
        _meshFilter.mesh.Clear();
        _meshFilter.mesh.RecalculateBounds();
        if (_mapStates != null)
            _mapStates.Clear();
    }
    #endregion package methods

    //-------------------------------------------------------------------------
    #region private methods
    // Обновление атрибутов меша
    void update_mesh()
    {
        // Recalculating bounds after Clear makes them match the now empty mesh.
        if (_isEmpty)
        {
            _meshFilter.mesh.Clear();
            _meshFilter.mesh.RecalculateBounds();
        }
        else
        {
            // The rectangle is built at the scaled size: size (10, 4) with scale (0.5, 1) gives a
            // 5 by 4 rectangle.
            float scaleX = _size.x * _scale.x;
            float scaleY = _size.y * _scale.y;

            if (_cornerRadius > 0 && _cornerResolution > 0)
            {
                // The builder receives the current mesh, and whatever it returns becomes the
                // filter's mesh.
                _meshFilter.mesh = syvelin3dMeshBuilder.Rectangle(
                    scaleX,
                    scaleY,
                    _cornerRadius,
                    _cornerResolution,
                    _cornersMask,
                    _meshFilter.mesh);
            }
            else
            {
                _meshFilter.mesh = syvelin3dMeshBuilder.Rectangle(
                    scaleX,
                    scaleY,
                    _meshFilter.mesh);
            }

            // When scaled, every vertex moves right by half the lost width and down (negative y)
            // by half the lost height. With size.x 10 and scale.x 0.5, scaleX is 5 and offX is (10
            // - 5) * 0.5 = 2.5; with size.y 4 and scale.y 0.5, offY is (4 - 2) * -0.5 = -1. A
            // scale above one gives negative losses, so the mesh moves left and up instead.
            if (_scale != Vector3.one)
            {
                float offX = 0;
                float offY = 0;

                if (scaleX != _size.x)
                    offX = (_size.x - scaleX) * 0.5f;
                if (scaleY != _size.y)
                    offY = (_size.y - scaleY) * -0.5f;

                // vertices returns a copy, so the shifted array has to be assigned back.
                Vector3[] vArray = _meshFilter.mesh.vertices;
                for (int i=0; i<vArray.Length; ++i)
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
