// A message (its text) with up to three buttons; bit i of enableButtonsMask shows button i (0 left, 1 centre, 2 right)
public interface syvelinIGui3dMessageBoxController : syvelinIGui3dBaseController
{
	syvelinIGui3dButtonController buttonLeft { get; }
	syvelinIGui3dButtonController buttonCenter { get; }
	syvelinIGui3dButtonController buttonRight { get; }
	/// <summary>
	/// Example: 5 (binary 101) shows the left and right buttons and hides the centre.
	/// </summary>
	int enableButtonsMask { get; set; }
	int selectedButton { get; set; }
	syvelinMessageBoxOnButtonCallback onButtonCallback { get; set; }

	void Update();
}
