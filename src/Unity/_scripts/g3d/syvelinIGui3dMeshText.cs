using UnityEngine;

public interface syvelinIGui3dMeshText
{
	GameObject gameObject { get; }
	Transform transform { get; }
	Rect visibleZone { get; set; }
	Vector3 containerSize { get; set; }
	Bounds textBounds { get; }
	Vector3 offset { get; set; }
	Color color { get; set; }
	Color colorPlaceholder { get; set; }
	bool editable { get; set; }
	bool password { get; set; }
	string textPlaceholder { get; set; }
	string text { get; set; }
	float fontSize { get; set; }
	float fontResolution { get; set; }
	FontStyle fontStyle { get; set; }
	FontStyle fontStylePlaceholder { get; set; }
	TextAnchor anchor { get; set; }
	bool isInfinite { get; set; }
	syvelinGui3dMeshTextOnGraphicStateSavedCallback onGraphicStateSaved { get; set; }

	Vector3 MeasureText(string text);
	float MeasureSpace();
	void ResetVisibleZone();
	void Update();
	void SaveCurrentGraphicStateAs(int id);
	void SetGraphicState(int id);
	syvelinGui3dMeshTextGraphicState GetGraphicState(int id);
}
