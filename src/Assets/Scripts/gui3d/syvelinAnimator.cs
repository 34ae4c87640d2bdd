/*
 * Plays a position animation for its item. Each frame, Update advances the single Position by the
 * frame time, which moves the transform along an eased path from start to end and calls the end
 * callback once.
 */
using UnityEngine;

// The animations of an item, played each frame
public class syvelinAnimator : MonoBehaviour
{
	public delegate void syvelinOnEndCallback(syvelinIAnimatorBase sender);

	class Position : syvelinIAnimatorPosition
	{
		float _time;
		bool _running;
		public Transform transform { get; set; }
		public Vector3 start { get; set; }
		public Vector3 end { get; set; }
		public float duration { get; set; }
		public syvelinOnEndCallback onEndCallback { get; set; }

		public void Start()
		{
			_time = 0f;
			_running = true;
			transform.position = start;
		}
		public void Stop() { _running = false; }

		public void Step(float dt)
		{
			if (!_running) return;
			_time += dt;
			// A duration of zero or less jumps straight to the end (t = 1) on the first step.
			float t = duration > 0f ? Mathf.Clamp01(_time / duration) : 1f;
			transform.position = Vector3.Lerp(start, end, syvelinAnimatorEase.OutExpo(0f, 1f, t));
			if (t < 1f) return;
			// Cleared before the callback, so a callback that calls Start again leaves the new run
			// going.
			_running = false;
			if (onEndCallback != null) onEndCallback(this);
		}
	}

	Position _position = new Position();

	public syvelinIAnimatorPosition syvelinIAnimatorPosition { get { return _position; } }

	void Update() { _position.Step(Time.deltaTime); }
}
