// Stand-in for Unity's engine: Renderer, MeshRenderer, MeshFilter, Mesh, Material, Shader, GL (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material m_material;
		bool m_own;
		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		public Material sharedMaterial { get { return m_material; } set { m_material = value; m_own = false; } }
		// Like Unity: the first read makes this renderer's own copy of a shared material.
		public Material material
		{
			get { if (!m_own && m_material != null) { m_material = new Material(m_material); m_own = true; } return m_material; }
			set { sharedMaterial = value; }
		}
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		// Enabled, active and inside the view of a camera that renders its layer.
		public bool isVisible
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy) return false;
				// Visibility is worked out on every read from each camera's culling mask and
				// screen rectangle. In Unity it reports whether the renderer was actually drawn,
				// shadows included.
				foreach (Camera c in Camera.allCameras)
					if ((c.cullingMask & (1 << gameObject.layer)) != 0 && c.pixelRect.Overlaps(c.BoundsToScreen(bounds))) return true;
				return false;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
		// The text's box when there is a TextMesh, else the mesh's, in world space.
		public override Bounds bounds
		{
			get
			{
				TextMesh t = GetComponent<TextMesh>();
				if (t != null) return Collider.ToWorld(transform, t.LocalBounds());
				MeshFilter f = GetComponent<MeshFilter>();
				return f != null && f.sharedMesh != null ? Collider.ToWorld(transform, f.sharedMesh.bounds) : base.bounds;
			}
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		/// <summary>
		/// This gives back the shared mesh itself and creates an empty one only when there is none.
		/// Unity's getter instead makes this filter its own copy of the shared mesh on first
		/// access.
		/// </summary>
		public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
	}

	public class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];
		public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = value ?? new Vector3[0]; RecalculateBounds(); } }
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector2[] uv2 { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public int[] triangles { get; set; } = new int[0];
		public int vertexCount { get { return m_vertices.Length; } }
		public Bounds bounds { get; set; }

		public void RecalculateBounds()
		{
			Bounds b = new Bounds(m_vertices.Length > 0 ? m_vertices[0] : Vector3.zero, Vector3.zero);
			foreach (Vector3 v in m_vertices) b.Encapsulate(v);
			bounds = b;
		}
		public void Clear()
		{
			m_vertices = new Vector3[0];
			uv = new Vector2[0]; uv2 = new Vector2[0]; colors = new Color[0]; triangles = new int[0];
			bounds = new Bounds();
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, while Unity returns null when no shader of that name
		/// exists.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	// Properties are kept by name; a colour not set reads white, a scale one.
	public class Material : Object
	{
		readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> m_scales = new Dictionary<string, Vector2>();
		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;

		public Material(string contents) { shader = new Shader { name = contents }; }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			renderQueue = source.renderQueue;
			m_colors = new Dictionary<string, Color>(source.m_colors);
			m_floats = new Dictionary<string, float>(source.m_floats);
			m_textures = new Dictionary<string, Texture>(source.m_textures);
			m_offsets = new Dictionary<string, Vector2>(source.m_offsets);
			m_scales = new Dictionary<string, Vector2>(source.m_scales);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public Color GetColor(string n) { return m_colors.TryGetValue(n, out Color c) ? c : Color.white; }
		public void SetColor(string n, Color c) { m_colors[n] = c; }
		public float GetFloat(string n) { return m_floats.TryGetValue(n, out float f) ? f : 0f; }
		public void SetFloat(string n, float f) { m_floats[n] = f; }
		public Texture GetTexture(string n) { return m_textures.TryGetValue(n, out Texture t) ? t : null; }
		public void SetTexture(string n, Texture t) { m_textures[n] = t; }
		public Vector2 GetTextureOffset(string n) { return m_offsets.TryGetValue(n, out Vector2 v) ? v : Vector2.zero; }
		public void SetTextureOffset(string n, Vector2 v) { m_offsets[n] = v; }
		public Vector2 GetTextureScale(string n) { return m_scales.TryGetValue(n, out Vector2 v) ? v : Vector2.one; }
		public void SetTextureScale(string n, Vector2 v) { m_scales[n] = v; }
		public bool SetPass(int pass) { return true; }
	}

	public static class GL
	{
		public const int QUADS = 7;
		public static void Begin(int mode) { }
		public static void End() { }
		public static void LoadOrtho() { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void Vertex3(float x, float y, float z) { }
	}
}
