// The Eden scene as its MonoBehaviour (syvelinEdenScene) hands it on: the auto connection to the only
// favourite login, and the demo plant.
public interface syvelinIEdenSceneController
{
	/// <summary>
	/// When set, ConnectFirstFavoriteLogin connects only if exactly one favourite exists.
	/// </summary>
	bool autoConnect { get; set; }
	void BuildDemoScene();
}
