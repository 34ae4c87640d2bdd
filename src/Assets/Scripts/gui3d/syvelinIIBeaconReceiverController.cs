// The iBeacon receiver of the ghost component (Bluetooth)
public interface syvelinIIBeaconReceiverController
{
	syvelinIBeaconReceiver.syvelinOnBeaconCallback onArrivedCallback { get; set; }
	syvelinIBeaconReceiver.syvelinOnBeaconCallback onOutOfRangeCallback { get; set; }
	/// <summary>
	/// onRangeChangedCallback passes the distance along with the sender.
	/// </summary>
	syvelinIBeaconReceiver.syvelinOnRangeChangedCallback onRangeChangedCallback { get; set; }
	void Start();
	void Stop();
}
