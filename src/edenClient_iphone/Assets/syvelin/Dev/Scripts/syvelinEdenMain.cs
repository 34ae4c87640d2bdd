using UnityEngine;
using System.IO;

// The start: the user data folder, the settings database, the toolkit, then the Eden scene.
public class syvelinEdenMain : MonoBehaviour {

	void Awake() {
		useGUILayout = false;
		Globals.DirectoryUserData = Application.persistentDataPath;
		Directory.CreateDirectory(Globals.DirectoryUserData);
		syvelin.Storage.Data.Setting.pathDb = Globals.DirectoryUserData + Globals.DirectorySeparatorChar + "settings.db";
		syvelin.Storage.Data.Setting.Create();

		syvelinGui3dSystem.SetSkin(syvelinGui3dSystem.ESkin.Eve);
		syvelinGui3dSystem.Init();
		syvelinGui3dSystem.BuildSharedResources();

		gameObject.AddComponent<syvelinEdenScene>().syvelinController.autoConnect = true;
	}
}
