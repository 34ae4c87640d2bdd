/*
 * Text mesh of a widget: its content, placeholder, colours, font, anchor and edit or password
 * flags, with textBounds and offset. Graphic states are saved under an integer id and can later be
 * restored or read back.
 */
using UnityEngine;

public interface syvelinIGui3dMeshText
{
	GameObject gameObject { get; }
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
	TextAnchor anchor { get; set; }
	bool isInfinite { get; set; }

	void Update();
	void SaveCurrentGraphicStateAs(int id);
	void SetGraphicState(int id);
	syvelinGui3dMeshTextGraphicState GetGraphicState(int id);
}
