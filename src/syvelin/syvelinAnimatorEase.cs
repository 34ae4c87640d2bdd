using UnityEngine;

// Easing curves: the value between start and end at time t in [0,1].
public static class syvelinAnimatorEase
{
	public static float OutExpo(float start, float end, float t)
	{
		return t >= 1f ? end : start + (end - start) * (1f - Mathf.Pow(2f, -10f * t));
	}
}
