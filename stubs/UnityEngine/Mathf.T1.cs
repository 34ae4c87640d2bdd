// Stand-in for Unity's engine: Mathf members that the image manipulator needs.
using System;

namespace UnityEngine
{
	public static partial class Mathf
	{
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
	}
}
