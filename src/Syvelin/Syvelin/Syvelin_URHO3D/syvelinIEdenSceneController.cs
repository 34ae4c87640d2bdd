// The Eden scene as its MonoBehaviour (syvelinEdenScene) hands it on: the login view, the client, the
// auto connection to the only favourite login, and the demo plant.
public interface syvelinIEdenSceneController
{
	syvelinIGui3dLogin2Controller login { get; }
	syvelinIEdenClientController client { get; }
	bool autoConnect { get; set; }
	void BuildDemoScene();
}
