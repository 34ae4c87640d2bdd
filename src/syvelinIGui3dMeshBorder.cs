using UnityEngine;

public interface syvelinIGui3dMeshBorder
{
	GameObject gameObject { get; }
	Vector3 size { get; set; }
	Vector3 scale { get; set; }
	bool isTrasparent { get; set; }
	bool isEmpty { get; set; }
	Color color { get; set; }
	Texture2D texture { get; set; }
	int cornerMask { get; set; }
	int cornerResolution { get; set; }
	float cornerRadius { get; set; }
	bool isInner { get; set; }
	float thickness { get; set; }
	int fade { get; set; }

	void Update();
}
