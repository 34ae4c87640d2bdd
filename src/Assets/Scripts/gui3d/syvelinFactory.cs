/*
 * Creates bare cameras on new GameObjects and keeps at most one syvelinIBeaconReceiver alive. The
 * receiver is held in a static field so that a later create or destroy call finds it.
 */
using UnityEngine;

public static class syvelinFactory
{
	static syvelinIBeaconReceiver _iBeaconReceiver;

	public static Camera CreateCamera(string name)
	{
		return new GameObject(name).AddComponent<Camera>();
	}

	// One receiver at once: a new one replaces the previous
	public static syvelinIBeaconReceiver CreateIBeaconReceiver(string uuid, string region)
	{
		DestroyIBeaconReceiver();
		_iBeaconReceiver = new GameObject("syvelinIBeaconReceiver").AddComponent<syvelinIBeaconReceiver>();
		_iBeaconReceiver.uuid = uuid;
		_iBeaconReceiver.region = region;
		return _iBeaconReceiver;
	}

	public static void DestroyIBeaconReceiver()
	{
		if (_iBeaconReceiver == null) return;
		Object.Destroy(_iBeaconReceiver.gameObject);
		// Clearing the field makes a second destroy call do nothing.
		_iBeaconReceiver = null;
	}
}
