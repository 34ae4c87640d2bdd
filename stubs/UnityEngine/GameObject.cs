// Stand-in for Unity's engine: GameObject (components, activation down the hierarchy, destruction).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GameObject : Object
	{
		internal static readonly List<GameObject> s_all = new List<GameObject>();
		internal readonly List<Component> m_components = new List<Component>();
		bool m_activeSelf = true;
		public int layer { get; set; }
		public bool isStatic { get; set; }
		/// <summary>
		/// Any string is accepted as a tag here, while Unity throws for a tag not defined in the
		/// project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public Transform transform { get; private set; }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			s_all.Add(this);
			transform = (Transform)AddComponent(typeof(Transform));
			foreach (Type t in components) AddComponent(t);
		}

		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get { return !m_destroyed && m_activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (value == m_activeSelf) return;
			bool before = activeInHierarchy;
			m_activeSelf = value;
			if (before != activeInHierarchy) Propagate(!before);
		}

		// Awake/OnEnable or OnDisable down the hierarchy after a change of activeInHierarchy.
		internal void Propagate(bool active)
		{
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour mb) { if (active) mb.Activate(); else mb.Deactivate(true); }
			foreach (Transform child in transform.m_children.ToArray())
				if (child.gameObject.m_activeSelf) child.gameObject.Propagate(active);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			c.OnAttach();
			if (c is MonoBehaviour mb && activeInHierarchy) mb.Activate();
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_components) if (c is T t) return t;
			return default(T);
		}
		public T[] GetComponents<T>()
		{
			List<T> l = new List<T>();
			foreach (Component c in m_components) if (c is T t) l.Add(t);
			return l.ToArray();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> l = new List<T>();
			Collect(l, includeInactive);
			return l.ToArray();
		}
		void Collect<T>(List<T> l, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in m_components) if (c is T t) l.Add(t);
			foreach (Transform child in transform.m_children) child.gameObject.Collect(l, includeInactive);
		}

		// The first active object with that name.
		public static GameObject Find(string name)
		{
			// Matches the whole name only; Unity's Find also reads a name containing '/' as a path
			// down the hierarchy.
			foreach (GameObject g in s_all) if (g.name == name && g.activeInHierarchy) return g;
			return null;
		}

		internal override void DestroyNow()
		{
			if (m_destroyed) return;
			foreach (Transform child in transform.m_children.ToArray()) child.gameObject.DestroyNow();
			bool wasActive = activeInHierarchy;
			for (int i = m_components.Count - 1; i >= 0; i--) m_components[i].Remove(wasActive);
			transform.Detach();
			m_destroyed = true;
			s_all.Remove(this);
		}
	}
}
