// Stand-in for Unity's engine: MonoBehaviour (messages found by reflection, life cycle, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal static readonly List<MonoBehaviour> s_all = new List<MonoBehaviour>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal bool m_awake, m_onEnabled, m_started;
		internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();
		public bool useGUILayout { get; set; } = true;

		internal override void OnAttach() { s_all.Add(this); }
		internal override void OnDetach() { s_all.Remove(this); }

		internal void Activate()
		{
			if (!m_awake) { m_awake = true; Send("Awake"); }
			if (enabled && !m_onEnabled && !m_destroyed && m_gameObject.activeInHierarchy) { m_onEnabled = true; Send("OnEnable"); }
		}
		internal void Deactivate(bool gameObjectInactive)
		{
			if (gameObjectInactive) StopAllCoroutines();
			if (m_onEnabled) { m_onEnabled = false; Send("OnDisable"); }
		}

		// A method of this name, any visibility, declared on this class or a base, taking at most argc arguments.
		static MethodInfo Method(Type type, string name, int argc)
		{
			var key = (type, name, argc);
			if (s_methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == name && !m.IsGenericMethod && m.GetParameters().Length <= argc && (found == null || m.GetParameters().Length > found.GetParameters().Length)) found = m;
			return s_methods[key] = found;
		}

		// Calls a Unity message; an exception is logged, as Unity does.
		internal object Send(string message, params object[] args)
		{
			MethodInfo m = Method(GetType(), message, args.Length);
			if (m == null) return null;
			try { return m.Invoke(this, m.GetParameters().Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); return null; }
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Method(GetType(), methodName, 1);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return Begin((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value }), methodName);
		}
		Coroutine Begin(IEnumerator routine, string name)
		{
			if (!m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine, name);
			m_coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(string methodName) { Stop(c => c.m_name == methodName); }
		public void StopCoroutine(Coroutine routine) { Stop(c => c == routine); }
		public void StopAllCoroutines() { Stop(c => true); }
		void Stop(Predicate<Coroutine> match)
		{
			foreach (Coroutine c in m_coroutines) if (match(c)) c.m_done = true;
			m_coroutines.RemoveAll(c => c.m_done);
		}

		// Resumes each coroutine whose wait is over (once a frame).
		internal void RunCoroutines()
		{
			foreach (Coroutine c in m_coroutines.ToArray())
				if (!c.m_done && !m_destroyed && m_gameObject.activeInHierarchy && c.Ready()) c.Step();
			m_coroutines.RemoveAll(c => c.m_done);
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		internal readonly IEnumerator m_routine;
		internal readonly string m_name;
		internal bool m_done;
		object m_wait;
		float m_until;
		int m_frame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name) { m_owner = owner; m_routine = routine; m_name = name; }

		internal bool Ready()
		{
			if (m_frame >= Time.frameCount) return false;
			if (m_wait is Coroutine c) return c.m_done;
			if (m_wait is WaitForSeconds) return Time.time >= m_until - 1e-4f;
			if (m_wait is WWW w) return w.isDone;
			// Any other yielded value resumes the coroutine on the next frame. That includes an
			// AsyncOperation, which Unity would instead wait on until the operation completes.
			return true;
		}

		internal void Step()
		{
			m_frame = Time.frameCount;
			bool more;
			try { more = m_routine.MoveNext(); }
			catch (Exception e) { Debug.LogError(e); more = false; }
			if (!more) { m_done = true; return; }
			object y = m_routine.Current;
			if (y is IEnumerator nested) y = m_owner.StartCoroutine(nested);
			if (y is WaitForSeconds s) m_until = Time.time + s.m_seconds;
			m_wait = y;
		}
	}
}
