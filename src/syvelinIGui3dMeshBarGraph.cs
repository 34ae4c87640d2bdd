using UnityEngine;

public interface syvelinIGui3dMeshBarGraph
{
	GameObject gameObject { get; }
	Vector3 size { get; set; }
	bool isTrasparent { get; set; }
	bool isEmpty { get; set; }
	Color color { get; set; }
	EBarGraphVisual eMode { get; }
	EBarGraphOrientation eOrientation { get; }
	int barsCount { get; }

	void Rebuild(int nBars, EBarGraphVisual eMode = EBarGraphVisual.Square, EBarGraphOrientation eOrientation = EBarGraphOrientation.Horizontal);
	void SetAlpha(float min, float max);
	void SetColor(Color color, int startBar);
	void SetPosition(float position);
	void SetDefaultColors();
	void Update();
}
