using UnityEngine;
using System.IO;

// The start: the user data folder and the settings database.
public class syvelinEdenMain : MonoBehaviour {

	void Awake() {
		useGUILayout = false;
		Globals.DirectoryUserData = Application.persistentDataPath;
		Directory.CreateDirectory(Globals.DirectoryUserData);
		syvelin.Storage.Data.Setting.pathDb = Globals.DirectoryUserData + Globals.DirectorySeparatorChar + "settings.db";
		syvelin.Storage.Data.Setting.Create();
	}
}
