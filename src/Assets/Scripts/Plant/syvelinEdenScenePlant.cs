/*
 * Unity component that owns one syvelinEdenScenePlantController and passes its lifecycle to it:
 * the controller is created in Awake, gets Update and pause calls, and is ended in OnDestroy.
 */
using syvelin;
using syvelin.Eden;
using UnityEngine;
using syvelin.Unity;

public class syvelinEdenScenePlant : MonoBehaviour
{
	// Private Members
	syvelinEdenScenePlantController m_controller = null;
	
	// Public Methods
	public syvelinIEdenScenePlantController syvelinController
	{
		get { return m_controller; }
	}

	// Private Methods
	void Awake()
	{
		useGUILayout = false;
		// Created in Awake, so the controller exists right after AddComponent, before Start runs.
		m_controller = new syvelinEdenScenePlantController();
		m_controller.Init(this.transform);
	}
	void OnDestroy()
	{
		m_controller.Term();
		m_controller = null;
	}
	void OnApplicationPause(bool bPause)
	{
		m_controller.Pause(bPause);
	}
	void Start()
	{
	}
	void Update()
	{
		m_controller.Update();
	}
}
