// Stand-in for Unity's engine: Collider, BoxCollider, MeshCollider, Physics raycasts (against world bounding boxes).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		// The box around a local box once placed in the world.
		internal static Bounds ToWorld(Transform t, Bounds local)
		{
			Vector3 a = local.min, b = local.max;
			Bounds w = new Bounds(t.TransformPoint(a), Vector3.zero);
			for (int i = 1; i < 8; i++)
				w.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? b.x : a.x, (i & 2) != 0 ? b.y : a.y, (i & 4) != 0 ? b.z : a.z)));
			return w;
		}

		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			// Tests only the world bounding box, so a MeshCollider or rotated box is hit anywhere
			// in its box, unlike Unity, which tests the real shape.
			if (!bounds.IntersectRay(ray, out float d) || d > maxDistance) return false;
			hit = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = this };
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		// Fits the mesh already there, as Unity does.
		internal override void OnAttach()
		{
			MeshFilter f = GetComponent<MeshFilter>();
			if (f != null && f.sharedMesh != null && f.sharedMesh.vertexCount > 0) { center = f.sharedMesh.bounds.center; size = f.sharedMesh.bounds.size; }
		}
		public override Bounds bounds { get { return ToWorld(transform, new Bounds(center, size)); } }
	}

	public class MeshCollider : Collider
	{
		Mesh m_mesh;
		public Mesh sharedMesh
		{
			get { if (m_mesh == null) { MeshFilter f = GetComponent<MeshFilter>(); if (f != null) return f.sharedMesh; } return m_mesh; }
			set { m_mesh = value; }
		}
		public override Bounds bounds { get { Mesh m = sharedMesh; return m != null ? ToWorld(transform, m.bounds) : base.bounds; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		// Every enabled collider of an active object in the mask that the ray meets, in no set order (as in Unity;
		// here the order the objects were made).
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (GameObject g in GameObject.s_all)
			{
				if ((layerMask & (1 << g.layer)) == 0 || !g.activeInHierarchy) continue;
				foreach (Collider c in g.GetComponents<Collider>())
					if (c.enabled && c.Raycast(ray, out RaycastHit h, maxDistance)) hits.Add(h);
			}
			return hits.ToArray();
		}
	}
}
