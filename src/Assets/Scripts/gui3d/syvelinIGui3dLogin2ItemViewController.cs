/// <summary>
/// Shows one login item through Show, hides it through Hide, and reports currentItem.
/// </summary>
public interface syvelinIGui3dLogin2ItemViewController : syvelinIGui3dBaseController
{
	syvelinIGui3dLogin2ItemController currentItem { get; }

	void Show(syvelinIGui3dLogin2ItemController item);
	void Hide();
}
