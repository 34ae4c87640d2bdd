using UnityEngine;

// Moves a transform from start to end in duration seconds
public interface syvelinIAnimatorPosition : syvelinIAnimatorBase
{
	Transform transform { get; set; }
	Vector3 start { get; set; }
	Vector3 end { get; set; }
}
