/*
 * Colour picker interface: black and white buttons, SetColor, three change callbacks (change,
 * change-down, change-up) and Update.
 */
using UnityEngine;

public interface syvelinIGui3dColorController : syvelinIGui3dBaseController
{
	syvelinIGui3dButtonController black { get; }
	syvelinIGui3dButtonController white { get; }
	System.Action<Color> onChangeCallback { get; set; }
	System.Action<Color> onChangeDownCallback { get; set; }
	System.Action<Color> onChangeUpCallback { get; set; }

	void SetColor(Color color);
	void Update();
}
