/*
 * Unity component that creates a scene controller in Awake and terminates and releases it in
 * OnDestroy. In Start it connects to the first favourite login through a coroutine, but only when
 * the controller's autoConnect is set.
 */
using UnityEngine;
using syvelin;
using System.Collections;

public class syvelinEdenScene : MonoBehaviour {
	
	private syvelinEdenSceneController m_controller;

	
	public syvelinIEdenSceneController syvelinController { get{ return m_controller;}}
	
	void Awake() {
		useGUILayout = false;
		m_controller = new syvelinEdenSceneController();
		m_controller.Init(transform);
	}
	
	void OnDestroy() {
		m_controller.Term();
		m_controller = null;
	}
	
	void Start () {
		
		// An exception thrown while checking autoConnect or starting the coroutine is written to
		// the syvelin console instead of escaping Start.
		try {
			if (m_controller.autoConnect){
				StartCoroutine("co_auto_connect");
			}
			
		}
		catch( System.Exception e) {
			syvelin.Console.WriteLine(e);	
		}
		
		
	}
	
	IEnumerator co_auto_connect() {
		
		m_controller.ConnectFirstFavoriteLogin();
		yield return null;
		
	}
	
}
