using UnityEngine;

// A 3d view under (or over) the gui: its item's layer is the one its camera shows
public class syvelinGui3dPerspectiveCamera : MonoBehaviour
{
	syvelinGui3dItem _gui3d = new syvelinGui3dItem();

	public syvelinIGui3dItem syvelinIGui3dItem { get { return _gui3d; } }

	void Awake()
	{
		useGUILayout = false;
		_gui3d.Init(gameObject, gameObject.AddComponent<BoxCollider>(), null);
		_gui3d.isInteractive = false;
		_gui3d.mesh.isTrasparent = true;
		_gui3d.onLayerChangedCallback += syvelin_OnLayerChanged;
	}
	public void OnDestroy()
	{
		_gui3d.Term();
	}

	void syvelin_OnLayerChanged(GameObject oObj, int previousLayer)
	{
		GetComponent<Camera>().cullingMask = 1 << oObj.layer;
	}
}
