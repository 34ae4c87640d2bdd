// Stand-in for Unity's engine: Camera (orthographic and perspective projections over its viewport rect).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3 }

	public class Camera : Behaviour
	{
		internal static readonly List<Camera> s_all = new List<Camera>();
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public int cullingMask { get; set; } = -1;
		public float depth { get; set; }
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public bool useOcclusionCulling { get; set; } = true;
		public RenderTexture targetTexture { get; set; }

		internal override void OnAttach() { s_all.Add(this); }
		internal override void OnDetach() { s_all.Remove(this); }

		// The enabled active cameras, by depth (the order they render in).
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> l = s_all.FindAll(c => c.isActiveAndEnabled);
				l.Sort((a, b) => a.depth.CompareTo(b.depth));
				return l.ToArray();
			}
		}
		// The first enabled active camera tagged "MainCamera", else the first enabled active camera.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in s_all)
					if (c.isActiveAndEnabled)
					{
						if (c.tag == "MainCamera") return c;
						if (first == null) first = c;
					}
				// Falls back to the first active enabled camera when none is tagged MainCamera,
				// unlike Unity, whose Camera.main then gives null.
				return first;
			}
		}

		/// <summary>
		/// Scales rect by the fixed screen size even when targetTexture is set, unlike Unity, which
		/// uses the texture's size for a camera rendering into one.
		/// </summary>
		public Rect pixelRect { get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } }
		/// <summary>
		/// This stub only computes aspect; Unity also lets it be set.
		/// </summary>
		public float aspect { get { Rect p = pixelRect; return p.height > 0 ? p.width / p.height : 1f; } }
		// Half extents of the view at distance z (camera space).
		Vector2 Half(float z)
		{
			float h = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Vector2 h = Half(l.z);
			return new Vector3((l.x / h.x + 1f) * 0.5f, (l.y / h.y + 1f) * 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector2 h = Half(v.z);
			return transform.position + transform.rotation * new Vector3((v.x * 2f - 1f) * h.x, (v.y * 2f - 1f) * h.y, v.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect p = pixelRect; return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { Rect p = pixelRect; return new Vector3((s.x - p.x) / p.width, (s.y - p.y) / p.height, s.z); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		// The screen rectangle that a world box covers (its 8 corners projected).
		internal Rect BoundsToScreen(Bounds b)
		{
			Vector3 a = b.min, c = b.max;
			float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
			for (int i = 0; i < 8; i++)
			{
				Vector3 s = WorldToScreenPoint(new Vector3((i & 1) != 0 ? c.x : a.x, (i & 2) != 0 ? c.y : a.y, (i & 4) != 0 ? c.z : a.z));
				x0 = Math.Min(x0, s.x); y0 = Math.Min(y0, s.y); x1 = Math.Max(x1, s.x); y1 = Math.Max(y1, s.y);
			}
			return new Rect(x0, y0, x1 - x0, y1 - y0);
		}
		public Ray ViewportPointToRay(Vector3 v)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return new Ray(near, orthographic ? transform.forward : near - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }
	}
}
