/*
 * Button interface: normal and selected textures, the selected flag, down, up and click callbacks,
 * and Update to redraw.
 */
using UnityEngine;

public interface syvelinIGui3dButtonController : syvelinIGui3dBaseController
{
	Texture2D texture { get; set; }
	Texture2D textureSelected { get; set; }
	bool selected { get; set; }
	syvelinButtonOnDownCallback onDownCallback { get; set; }
	syvelinButtonOnUpCallback onUpCallback { get; set; }
	syvelinButtonOnClickedCallback onClickedCallback { get; set; }

	void Update();
}
