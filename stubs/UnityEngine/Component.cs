// Stand-in for Unity's engine: Component, Behaviour.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;
		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }

		// Called when added to / removed from its GameObject.
		internal virtual void OnAttach() { }
		internal virtual void OnDetach() { }

		// Destroying a Transform destroys its GameObject.
		internal override void DestroyNow()
		{
			if (m_destroyed) return;
			// Unity instead refuses to destroy a Transform component and logs an error.
			if (this is Transform) m_gameObject.DestroyNow();
			else Remove(m_gameObject.activeInHierarchy);
		}
		internal void Remove(bool wasActive)
		{
			if (this is MonoBehaviour mb)
			{
				if (wasActive) mb.Deactivate(true);
				if (mb.m_awake) mb.Send("OnDestroy");
			}
			m_destroyed = true;
			m_gameObject.m_components.Remove(this);
			OnDetach();
		}
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (this is MonoBehaviour mb && m_gameObject.activeInHierarchy) { if (value) mb.Activate(); else mb.Deactivate(false); }
			}
		}
		public bool isActiveAndEnabled { get { return m_enabled && m_gameObject.activeInHierarchy; } }
	}
}
