/// <summary>
/// A widget controller that builds its content from JSON data passed as a string.
/// </summary>
public interface syvelinIGui3dChartController : syvelinIGui3dBaseController
{
	void BuildFromJsonData(string strJsonData);
}
