/*
 * Creates its own GameObject and draws a row or ring of bars as one mesh, a level indicator whose
 * fill is shown through vertex alpha. Init makes the object and components, calls Rebuild for 20
 * bars and paints a default colour gradient. Rebuild gets quad geometry from syvelin3dMeshBuilder,
 * and update_mesh, reached through Update(), then places each bar's four vertices according to the
 * visual mode and orientation. Bar i owns vertices 4i to 4i+3 and the matching colour entries.
 * SetPosition, SetAlpha and SetColor edit only the colour array and share _lastIndex, the count of
 * lit bars that get _maxAlpha while the rest get _minAlpha.
 */
using UnityEngine;

public class syvelinGui3dMeshBarGraph : syvelinIGui3dMeshBarGraph
{
    //-------------------------------------------------------------------------
    GameObject    	_obj;
    Transform     	_transform;

    MeshFilter      _meshFilter;
    MeshRenderer    _meshRender;

    Vector3         _size = Vector3.zero;

    /// <summary>
    /// Mode, orientation and bar count are set only through Rebuild, and update_mesh reads
    /// orientation only in Square mode.
    /// </summary>
    EBarGraphVisual _eMode = EBarGraphVisual.Square;
    EBarGraphOrientation _eOrientation;
    int             _barsCount;

    /// <summary>
    /// Alpha for unlit and lit bars; both stay zero until SetAlpha or SetDefaultColors sets them.
    /// </summary>
    float			_minAlpha;
    float			_maxAlpha;

    bool            _isEmpty;
    /// <summary>
    /// Number of lit bars, bars 0 to _lastIndex - 1; Rebuild resets it to 0.
    /// </summary>
    int				_lastIndex;
    //-------------------------------------------------------------------------
    #region properties
    public GameObject gameObject
    {
        get { return _obj; }
    }

    public Transform transform
    {
        get { return _transform; }
    }

    /// <summary>
    /// Stored only: Rebuild and isEmpty use it for the builder's gap, and Update() uses it for
    /// vertex placement.
    /// </summary>
    public Vector3 size
    {
        get { return _size; }
        set { _size = value; }
    }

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
            // Leaving the empty state rebuilds geometry, since the cleared mesh has no bars, and
            // repaints the default gradient, overwriting any custom colours; update_mesh then lays
            // out the vertices, or clears the mesh when it is becoming empty.
            if (_isEmpty != value)
            {
                _isEmpty = value;
                if (!_isEmpty)
                {
                    // The last argument is the gap handed to the builder, half a bar slot: size.x
                    // 10 with 20 bars gives 10 / 40 = 0.25.
                    _meshFilter.mesh = syvelin3dMeshBuilder.BarGraph(_size.x, _size.y, _barsCount, _size.x / (_barsCount * 2), _meshFilter.mesh);
                    SetDefaultColors();
                }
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

    public EBarGraphVisual eMode
    {
        get { return _eMode; }
    }

    public EBarGraphOrientation eOrientation
    {
        get { return _eOrientation; }
    }
    
    public int barsCount
    {
        get { return _barsCount; }
    }

    public Mesh mesh
    {
        get { return _meshFilter.mesh; }
    }
    #endregion properties

    //-------------------------------------------------------------------------
    #region public methods
    // Rebuild mesh
    public void Rebuild(int nBars, EBarGraphVisual eMode = EBarGraphVisual.Square, EBarGraphOrientation eOrientation = EBarGraphOrientation.Horizontal)
    {
        // The builder supplies the quads, but they are laid out for the chosen mode only when
        // Update() runs, and the colours are not repainted here; Init calls SetDefaultColors right
        // after this.
        _barsCount = nBars;
        _eMode = eMode;
        _eOrientation = eOrientation;
        // After a rebuild every bar counts as unlit.
        _lastIndex = 0;

        if (_isEmpty)
        {
            _meshFilter.mesh.Clear();
            _meshFilter.mesh.RecalculateBounds();
        }
        else
            _meshFilter.mesh = syvelin3dMeshBuilder.BarGraph(_size.x, _size.y, _barsCount, _size.x / (_barsCount * 2), _meshFilter.mesh);                
    }

    // Set Alpha
    public void SetAlpha(float min,float max)
    {
    	// Nothing is written when both values are unchanged or the mesh is empty; otherwise every
    	// bar is repainted, those below _lastIndex with the max alpha and the rest with the min
    	// alpha, keeping their RGB.
    	bool isDirty = false;
    	
		if (_minAlpha != min) 
		{
			_minAlpha = min;
			isDirty = true;
		}
		
		if (_maxAlpha != max)
		{
			_maxAlpha = max;
			isDirty = true;
		}
        if (_isEmpty || !isDirty)
            return;

		// colors returns a copy that must be assigned back, and it needs four entries per bar, so
		// its length has to match what the builder made for _barsCount.
		Color[] arrColors = _meshFilter.mesh.colors;
		
		for (int i=0; i<_barsCount; ++i)
		{
			int index = i * 4;
			
			if (i<_lastIndex) 
			{
				arrColors[index].a = 
				arrColors[index + 1].a = 
				arrColors[index + 2].a = 
				arrColors[index + 3].a = _maxAlpha;
			}
			else
			{
				arrColors[index].a = 
				arrColors[index + 1].a = 
				arrColors[index + 2].a = 
				arrColors[index + 3].a = _minAlpha;
			}
		}
		
		_meshFilter.mesh.colors = arrColors;
    }
    
    // Установка цвета заполнения
    public void SetColor(Color color, int startBar)
    {
        // Paints RGB on bar startBar and on every bar after it, while alpha follows the lit state;
        // SetDefaultColors relies on each later call overwriting that tail, so each bar ends up
        // with its own gradient colour.
        if (_isEmpty)
            return;
            
		Color[] arrColors = _meshFilter.mesh.colors;
		for (int i=startBar; i<_barsCount; ++i)
		{
			int index = i * 4;
			
			arrColors[index].r = 
			arrColors[index + 1].r = 
			arrColors[index + 2].r = 
			arrColors[index + 3].r = color.r;

			arrColors[index].g = 
			arrColors[index + 1].g = 
			arrColors[index + 2].g = 
			arrColors[index + 3].g = color.g;

			arrColors[index].b = 
			arrColors[index + 1].b = 
			arrColors[index + 2].b = 
			arrColors[index + 3].b = color.b;

			arrColors[index].a = 
			arrColors[index + 1].a = 
			arrColors[index + 2].a = 
			arrColors[index + 3].a = (i < _lastIndex) ? _maxAlpha : _minAlpha;
		}
		
		_meshFilter.mesh.colors = arrColors;        
    }

    // Set position
    public void SetPosition(float position)
    {
        // Clamps position to 0..1 and turns it into a lit count by truncation: with 20 bars, 0.47
        // gives 9.4 and so 9 lit bars, and 1 lights all 20.
        if (position > 1f)
            position = 1;
        if (position < 0f)
            position = 0f;

        int newIndex = (int)(position * _barsCount);
        int start = 0;
        int end = _barsCount;

        // Only bars between the old and new counts change: going from 9 to 12 raises bars 9, 10
        // and 11 to _maxAlpha, going from 12 to 5 lowers bars 5 to 11 to _minAlpha, and an
        // unchanged count returns without touching the mesh.
        if (newIndex > _lastIndex)
        {
            start = _lastIndex;
            end = newIndex;
        }
        else
            if (newIndex < _lastIndex)
            {
                start = newIndex;
                end = _lastIndex;
            }
            else
                return;

        // An empty mesh has no colours to edit, but the new count is still kept, and SetAlpha and
        // SetColor use it once the mesh is back.
        if (_isEmpty)
        {
            _lastIndex = newIndex;
            return;
        }
		
		Color[] arrColors = _meshFilter.mesh.colors;
		
		for (int i=start; i<end; ++i)
		{
			int index = i * 4;
			
			if (i<newIndex) 
			{
				arrColors[index].a = 
				arrColors[index + 1].a = 
				arrColors[index + 2].a = 
				arrColors[index + 3].a = _maxAlpha;

			}
			else
			{
				arrColors[index].a = 
				arrColors[index + 1].a = 
				arrColors[index + 2].a = 
				arrColors[index + 3].a = _minAlpha;

			}
		}
		
		_meshFilter.mesh.colors = arrColors;
		
		_lastIndex = newIndex;
    }
    #endregion public methods

    //-------------------------------------------------------------------------
    #region package methods
    // Создание меша
    public void Init()
    {
        // The object gets a fixed name and no parent; callers place it through transform.
        _obj = new GameObject("syvelinIGui3dMeshBarGraph");
        _transform = _obj.transform;
        _meshFilter = _obj.AddComponent<MeshFilter>();
        _meshRender = _obj.AddComponent<MeshRenderer>();

        _meshRender.castShadows = false;
        _meshRender.receiveShadows = false;
        _meshRender.enabled = true;

        _meshRender.material = syvelinGui3dSystem.materialRgbaUV;
        _meshRender.material.SetTexture("_Texture0", null);

        // Unless size was set before Init it is still zero here, so the builder gets a gap of 0 /
        // 40 = 0; the real layout comes from a later Rebuild and Update() once size is known.
        Rebuild(20, EBarGraphVisual.Square, EBarGraphOrientation.Horizontal);
        SetDefaultColors();
    }

    // Установка цветов по умолчанию
    public void SetDefaultColors()
    {
        // Gives unlit bars alpha 0.2 and lit bars 1, then colours bar i by the gradient at weight
        // i / (nBars - 1), so the first bar samples 0 and the last 1. With 20 bars the step is
        // 1/19, about 0.053, and bar 12 samples about 0.632. At least two bars are needed for the
        // step to be finite.
        int nBars = _barsCount;

        SetAlpha(0.2f,1);

		Color colorLast = new Color32(255,165,0,255);
        // Colours pair by index with the positions below, in which 0.6 and 0.85 each appear twice.
        Color[] arrGradColors = new Color[] { Color.green, Color.yellow, Color.yellow, colorLast, colorLast, Color.red };
        float[] arrGradPositions = new float[] {0f, 0.6f, 0.6f, 0.85f, 0.85f, 1f};
        float pos = 1f / (nBars - 1);
        for (int i = 0; i < nBars; ++i)
        {
            float weight = pos * i;
            SetColor(syvelinMathUtility.Gradient(arrGradColors, arrGradPositions, weight), i);
        }
    }
    
	// Обновление атрибутов меша
    public void Update() 
    {
        // Lays out vertices for the current mode and size; the geometry from Rebuild is not placed
        // until this runs.
        update_mesh();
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
            // Works on copies of the vertex and UV arrays and writes both back at the end;
            // vertexCount / 4 is the number of bars laid out.
            Vector3 rcSize = _size;

            Vector3[] arrVertices = _meshFilter.mesh.vertices;
            Vector2[] arrUV = _meshFilter.mesh.uv;
            int	vertexCount = _meshFilter.mesh.vertexCount;
            int currBar = 0;
            
            switch (_eMode) 
            {
                case EBarGraphVisual.Square:
                    switch (_eOrientation)
                    {
                        case EBarGraphOrientation.Horizontal:
                            // Each slot is intervalX wide and the bar fills it minus the gap addX;
                            // the addX / n padding puts the last bar's right edge exactly on
                            // size.x, since (n - 1) * interval + width = n * interval - addX =
                            // size.x. With size.x 10 and 20 bars: addX 0.25, interval 0.5125,
                            // width 0.2625, and bar 19 spans 9.7375 to 10.
                            float addX = rcSize.x / (_barsCount * 2);
                            float intervalX = rcSize.x / _barsCount + addX / _barsCount;
                            float widthX = intervalX - addX;

                            for (int i=0; i<vertexCount; i+=4)
                            {
                                float currX = intervalX * currBar;
                                
                                // Vertex order per bar: i top-left, i+1 top-right, i+2
                                // bottom-left, i+3 bottom-right; the bar runs from y 0 down to
                                // -size.y, UV u is x / size.x, and v is 0 at the top and -1 at the
                                // bottom.
                                arrUV[i] = new Vector2(currX / rcSize.x, 0);
                                arrVertices[i] = new Vector3(currX, 0);

                                arrUV[i + 2] = new Vector2(arrUV[i].x, -1);
                                arrVertices[i + 2] = new Vector3(currX, -rcSize.y); 
                                
                                currX += widthX;
                                
                                arrUV[i + 1] = new Vector2(currX / rcSize.x, 0);
                                arrVertices[i + 1] = new Vector3(currX, 0);

                                arrUV[i + 3] = new Vector2(arrUV[i + 1].x, -1);
                                arrVertices[i + 3] = new Vector3(currX, -rcSize.y); 
                                
                                ++currBar;
                            }
                            break;
                            
                        case EBarGraphOrientation.Vertical:
                            // Same spacing along y: bars stack upward from -size.y, bar b starting
                            // at -size.y + interval * b, and the last ends at 0. Here i and i+1
                            // sit at x 0, i+2 and i+3 at x size.x, and UV v is y / size.y.
                            float addY = rcSize.y / (_barsCount * 2);
                            float intervalY = rcSize.y / _barsCount + addY / _barsCount;
                            float widthY = intervalY - addY;
                            
                            for (int i=0; i<vertexCount; i+=4)
                            {
                                float currY = -rcSize.y - intervalY * -currBar;
                                
                                arrUV[i] = new Vector2(0, currY / rcSize.y);
                                arrVertices[i] = new Vector3(0, currY);

                                arrUV[i + 2] = new Vector2(1, arrUV[i].y);
                                arrVertices[i + 2] = new Vector3(rcSize.x, currY); 

                                currY += widthY;

                                arrUV[i + 1] = new Vector2(0, currY / rcSize.y);
                                arrVertices[i + 1] = new Vector3(0, currY);

                                arrUV[i + 3] = new Vector2(1, arrUV[i + 1].y);
                                arrVertices[i + 3] = new Vector3(rcSize.x, currY);

                                ++currBar;
                            }                         
                            break;
                    }
                    break;
                    
                case EBarGraphVisual.SquareIncrease:
                    // The gap is a quarter slot, size.x / (4n), with the same padding, so the last
                    // bar still ends at size.x; all bars share the bottom at -size.y while their
                    // tops rise with the vertex index.
                    float addX2 = rcSize.x / (_barsCount * 4);
                    float intervalX2 = rcSize.x / _barsCount + addX2 / _barsCount;
                    float widthX2 = intervalX2 - addX2;
                    
                    // heightCurr is -size.y / vertexCount, so the top of the bar starting at
                    // vertex i is -size.y + size.y * (i + 3) / vertexCount. With 20 bars (80
                    // vertices) and size.y 1, bar 0's top is at -0.9625 and bar 19's (i = 76) at
                    // -0.0125.
                    float heightCurr = rcSize.y / -vertexCount;
					float currHeight = 0;
                    
                    for (int i = 0; i < vertexCount; i += 4)
                    {
                        float currX = intervalX2 * currBar;
						currHeight = -rcSize.y - heightCurr * (i + 3);
                        
                        arrUV[i] = new Vector2(currX / rcSize.x, currHeight / rcSize.y);
                        arrVertices[i] = new Vector3(currX, currHeight);

                        arrUV[i + 2] = new Vector2(arrUV[i].x, -1);
                        arrVertices[i + 2] = new Vector3(currX, -rcSize.y);

                        currX += widthX2;

                        arrUV[i + 1] = new Vector2(currX / rcSize.x, arrUV[i].y);
                        arrVertices[i + 1] = new Vector3(currX, currHeight);

                        arrUV[i + 3] = new Vector2(arrUV[i + 1].x, -1);
                        arrVertices[i + 3] = new Vector3(currX, -rcSize.y);

                        ++currBar;
                    }
                    break;
                    
                case EBarGraphVisual.SquareDecrease:
                    // Half-slot gap as in Square mode, but the tops fall from 0 as the vertex
                    // index grows, top = -size.y * i / vertexCount. With 20 bars and size.y 1, bar
                    // 0 is full height and bar 19 (i = 76) tops out at -0.95, a height of 0.05.
                    float addX3 = rcSize.x / (_barsCount * 2);
                    float intervalX3 = rcSize.x / _barsCount + addX3 / _barsCount;
                    float widthX3 = intervalX3 - addX3;

                    float heightCurr2 = rcSize.y / -vertexCount;
                    float currHeight2 = 0;

                    for (int i = 0; i < vertexCount; i += 4)
                    {
                        float currX = intervalX3 * currBar;
                        currHeight2 = heightCurr2 * (i);

                        arrUV[i] = new Vector2(currX / rcSize.x, currHeight2 / rcSize.y);
                        arrVertices[i] = new Vector3(currX, currHeight2);

                        arrUV[i + 2] = new Vector2(arrUV[i].x, -1);
                        arrVertices[i + 2] = new Vector3(currX, -rcSize.y);

                        currX += widthX3;

                        arrUV[i + 1] = new Vector2(currX / rcSize.x, arrUV[i].y);
                        arrVertices[i + 1] = new Vector3(currX, currHeight2);

                        arrUV[i + 3] = new Vector2(arrUV[i + 1].x, -1);
                        arrVertices[i + 3] = new Vector3(currX, -rcSize.y);

                        ++currBar;
                    }
                    break;
                    
                case EBarGraphVisual.Circle:
                    // Halving the size gives the ellipse radii; bars are placed by angle rather
                    // than along x, and in this mode the UV array is written back unchanged.
                    rcSize *= 0.5f;
                    
                    float addX4 = rcSize.x / (_barsCount * 2);
                    float intervalX4 = rcSize.x / _barsCount + addX4 / _barsCount;
                    float widthX4 = intervalX4 - addX4;
                    
                    Vector3 center = new Vector3(rcSize.x * 0.5f, rcSize.y * -0.5f); 
                    
                    // The bars sweep 2 pi minus pi/2, three quarters of a turn, in n equal steps,
                    // and each bar covers 0.8 of its step, leaving 0.2 as the gap.
                    float fullAngle = 6.2831855f;

                    fullAngle -= 1.5707964f;
                    
                    float step = fullAngle / _barsCount;
                    float baseLen0 = 0.8f;
                    float baseLen = step * baseLen0;
                    
                    float angle = 0.7853982f;
                    Vector2 sinCos = Vector2.zero;
                    
                    for (int i = 0; i < vertexCount; i += 4)
                    {
                        float currX4 = intervalX4 * currBar;
                        // Bar b starts at angle b * step + pi + pi/4, with x = sin and y = cos.
                        // Bar 0 starts at 5pi/4, lower left, and the sweep runs through left, top
                        // and right to end at lower right, leaving the bottom quarter open.
                        float currAngle0 = currBar * step + Mathf.PI + angle;
                        
                        sinCos.x = Mathf.Sin(currAngle0);
                        sinCos.y = Mathf.Cos(currAngle0);
                        
                        // The outer vertices i and i+1 lie on the unit circle and the inner ones,
                        // i+2 and i+3, at 0.7 of it; the Vector2 becomes a Vector3 with z 0.
                        arrVertices[i] = sinCos;

                        arrVertices[i + 2] = sinCos * 0.7f;

                        sinCos.x = Mathf.Sin(currAngle0 + baseLen);
                        sinCos.y = Mathf.Cos(currAngle0 + baseLen);
                        
                        arrVertices[i + 1] = sinCos;

                        arrVertices[i + 3] = sinCos * 0.7f;
                        
                        // Scaling by the radii turns the circle into an ellipse, and shifting by
                        // (+rx, -ry) moves its centre to (size.x / 2, -size.y / 2), the middle of
                        // the graph's box.
                        arrVertices[i].x *= rcSize.x;
                        arrVertices[i].y *= rcSize.y;
                        
                        arrVertices[i + 1].x *= rcSize.x;
                        arrVertices[i + 1].y *= rcSize.y;
                        
                        arrVertices[i + 2].x *= rcSize.x;
                        arrVertices[i + 2].y *= rcSize.y;
                        
                        arrVertices[i + 3].x *= rcSize.x;
                        arrVertices[i + 3].y *= rcSize.y;
                        
                        arrVertices[i].x += rcSize.x;
                        arrVertices[i].y -= rcSize.y;
                        
                        arrVertices[i + 1].x += rcSize.x;
                        arrVertices[i + 1].y -= rcSize.y;
                        
                        arrVertices[i + 2].x += rcSize.x;
                        arrVertices[i + 2].y -= rcSize.y;
                        
                        arrVertices[i + 3].x += rcSize.x;
                        arrVertices[i + 3].y -= rcSize.y;
                
                        ++currBar;
                    }
                    break;
            }
            
            // Both arrays are copies and must be assigned back for the new layout to show.
            _meshFilter.mesh.vertices = arrVertices;
            _meshFilter.mesh.uv = arrUV;  
        }
    }
	#endregion private methods
}
