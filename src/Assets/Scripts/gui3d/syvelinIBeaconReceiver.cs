using UnityEngine;

// Stand-in for the Bluetooth iBeacon receiver: this host has no Bluetooth, so no beacon is ever in range
public class syvelinIBeaconReceiver : MonoBehaviour, syvelinIIBeaconReceiverController
{
	public delegate void syvelinOnBeaconCallback(syvelinIIBeaconReceiverController sender);
	public delegate void syvelinOnRangeChangedCallback(syvelinIIBeaconReceiverController sender, float distance);

	public string uuid;
	public string region;

	public syvelinIIBeaconReceiverController syvelinController { get { return this; } }
	public syvelinOnBeaconCallback onArrivedCallback { get; set; }
	public syvelinOnBeaconCallback onOutOfRangeCallback { get; set; }
	public syvelinOnRangeChangedCallback onRangeChangedCallback { get; set; }

	/// <summary>
	/// Start and Stop do nothing and no callback is ever raised here, so listeners are never
	/// called.
	/// </summary>
	public void Start() { }
	public void Stop() { }
}
