/// <summary>
/// Common controls of an animation: its duration, its end callback, start and stop.
/// </summary>
public interface syvelinIAnimatorBase
{
	float duration { get; set; }
	syvelinAnimator.syvelinOnEndCallback onEndCallback { get; set; }
	void Start();
	void Stop();
}
