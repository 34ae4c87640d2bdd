/*
 * Binds one remote parameter, addressed by uid, to a client controller's driver so that string,
 * float, uint, byte and byte-array values can be sent to it. Each SendValue raises a waiting flag.
 * The default data handler lowers that flag when a frame with Physical or Response scope is passed
 * to onDataCallback. The flag changes only when a caller invokes onDataCallback with frames.
 */
using UnityEngine;
using syvelin;
using syvelin.Eden;


public interface syvelinIEdenParameterController {
	uint uid { get;set;}
	string tag { get; set;}
	syvelinIEdenClientController edenDriver {get;set;}
	void SendValue( string value);
	void SendValue( float value);
	void SendValue(uint value);
	void SendValue(byte value);
	void SendValue(byte[] value);
	bool waitingResponse { get; }
	bool withoutCache { get; set;}
	syvelinEdenParameterController.PtrOnData onDataCallback { get; set;}
}

public class syvelinEdenParameterController : syvelinIEdenParameterController {
	
	public delegate void PtrOnData(IFrame iFrame);
	
	
	private syvelinIEdenClientController _edenDriver;
	private uint _uid;
	private bool _withoutCache;
	/// <summary>
	/// Starts true, so a parameter counts as waiting until its first Physical or Response frame
	/// arrives, even before anything is sent.
	/// </summary>
	private bool _bWaitingResponse = true;
	private PtrOnData _onDataCallback;
	private string _tag = string.Empty;
	
	public syvelinEdenParameterController() {
		// The default handler is attached at construction, so the waiting flag is maintained even
		// when no callback is ever assigned.
		_onDataCallback += _onData;	
	}
	
	public syvelinIEdenClientController edenDriver { 
		get { return _edenDriver;}
		set { _edenDriver = value;}
	}
	
	public uint uid { 
		get {return _uid;}
		set {_uid = value;}
	}
	
	public string tag { 
		get {return _tag;}
		set {_tag = value;}
	}
	
	
	public bool withoutCache {
		get {return _withoutCache;}
		set {_withoutCache = value;} 
	}
	
	public bool waitingResponse { get { return _bWaitingResponse;}}
	
	public PtrOnData onDataCallback { 
		get {return _onDataCallback;} 
		// Assigning null adds the default handler to the current chain again instead of clearing
		// it. Assigning a delegate replaces the whole chain, including the default handler, so
		// waitingResponse no longer drops unless the new delegate includes it.
		set { if( value == null) { _onDataCallback += _onData; }else {_onDataCallback = value; } }
	}
	
	/// <summary>
	/// With no edenDriver the value is dropped and the flag is left unchanged; otherwise the flag
	/// is raised before the value is sent.
	/// </summary>
	public void SendValue( string value) { if ( _edenDriver != null) { _bWaitingResponse = true; _edenDriver.driver.eve.SendParameterValueAsString( _uid, value); } }
	public void SendValue( float value) { if ( _edenDriver != null) { _bWaitingResponse = true; _edenDriver.driver.eve.SendParameterValueAsFloat( _uid, value);  } }
	public void SendValue(uint value) { if ( _edenDriver != null){ _bWaitingResponse = true; _edenDriver.driver.eve.SendParameterValueAsUint( _uid, value); } }
	public void SendValue(byte value) {  if( _edenDriver != null){ _bWaitingResponse = true; _edenDriver.driver.eve.SendParameterValueAsByte( _uid, value); } }
	public void SendValue(byte[] value) {  if( _edenDriver != null) { _bWaitingResponse = true; _edenDriver.driver.eve.SendParameterValueAsArray( _uid, value); } }
	
	/// <summary>
	/// Frames with any other scope leave the flag as it is.
	/// </summary>
	private void _onData(syvelin.Eden.IFrame iFrame) {
		if ( iFrame.scope == syvelin.EProtocolDataFrameScope.Physical 
			|| iFrame.scope == syvelin.EProtocolDataFrameScope.Response) {
			_bWaitingResponse = false;
		}
	}
	

	
}
