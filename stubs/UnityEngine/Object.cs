// Stand-in for Unity's engine: Object (names, Destroy, the "destroyed is null" rule).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string m_name = "";
		internal bool m_destroyed;
		internal static readonly List<Object> s_toDestroy = new List<Object>();

		public virtual string name { get { return m_name; } set { m_name = value; } }

		// Destroyed at the end of the frame, as Unity does.
		public static void Destroy(Object obj) { if (obj && !s_toDestroy.Contains(obj)) s_toDestroy.Add(obj); }
		internal virtual void DestroyNow() { m_destroyed = true; }

		internal static void DestroyPending()
		{
			while (s_toDestroy.Count > 0)
			{
				Object o = s_toDestroy[0];
				s_toDestroy.RemoveAt(0);
				if (o) o.DestroyNow();
			}
		}

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.m_destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = !a, bn = !b;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object u ? this == u : o == null && !this; }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Uses the short type name, e.g. "Cube (GameObject)", unlike Unity, which prints "Cube
		/// (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
	}
}
