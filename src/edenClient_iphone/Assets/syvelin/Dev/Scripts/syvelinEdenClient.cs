/*
 * Shows the state of an Eden connection driver as a small coloured text label in the bottom-right
 * corner of the screen. Awake builds the controller, which creates both the label and the driver,
 * then attaches a handler to each driver callback; every handler ends in print, which sets the
 * label's text, width and colour. Update drains the driver's event queue once per frame. App pause
 * and component disable pause the driver, unpause and enable resume it, and quit stops it. Two
 * coroutines animate the label's alpha: co_start pulses while the driver is starting, and co_frame
 * fades in after each received frame.
 */
using UnityEngine;
using System.Collections;
using syvelin;

public class syvelinEdenClient : MonoBehaviour {
	
	private syvelinEdenClientController m_controller;
	
	public syvelinIEdenClientController syvelinController { get{ return m_controller;}}

	void Awake () {
		useGUILayout = false;
		
		m_controller = new syvelinEdenClientController();
		m_controller.Init(transform);
		// StopCoroutine before StartCoroutine restarts the pulse from zero, so two copies never
		// run at once and fight over the mesh colour.
		m_controller.driver.onStartCallback += delegate(syvelin.Eden.DriverEve sender) {
			print(string.Empty, m_controller.colorInit);
			StopCoroutine("co_start");
			StartCoroutine("co_start");
		};
		
		m_controller.driver.onStopCallback += delegate(syvelin.Eden.DriverEve sender) {
			print(string.Empty, m_controller.colorInit);
			StopCoroutine("co_start");
		};
		
		// A connection result in any state ends the starting pulse; any state other than Opened
		// shows its info text in the error colour.
		m_controller.driver.onConnectedCallback += delegate(syvelin.Eden.DriverEve sender, syvelin.Eden.TcpClient.EState eState, object info) {
			StopCoroutine("co_start");
			if(eState == syvelin.Eden.TcpClient.EState.Opened){
				print(string.Empty, m_controller.colorOk);
			}
			else {
				print(info.ToString(), m_controller.colorError);
			}
		};
		
		
		m_controller.driver.onDonwloadingDbCallback += delegate(syvelin.Eden.DriverEve sender, syvelin.Eden.TcpClientEve.IDownloadConfiguration iDonwload) {
			if (iDonwload.isEnd){
				if( iDonwload.error == syvelin.Eden.TcpClientEve.EDownloadError.None){
					print(string.Empty, m_controller.colorOk);
				}
				else {
					print(iDonwload.errorInfo, m_controller.colorError);
				}
			}
			else {
				Color color = m_controller.colorDownload;
				// The alpha grows with progress from a floor of 0.3. With the default download
				// alpha of 0.5 and percentage 0.25, alpha is 0.3 + 0.25 * 0.2 = 0.35 and the label
				// reads "25 %".
				color.a = Mathf.Lerp(0.3f, m_controller.colorDownload.a, iDonwload.percentage);
				print(((int)(iDonwload.percentage*100)).ToString() + " %", color);
			}
		};
		
		m_controller.driver.onDbReadyCallback += delegate(syvelin.Eden.DriverEve sender, string strDbFile, string strUser) {
			print(string.Empty, m_controller.colorOk);
		};
		
		
		m_controller.driver.onRefreshCallback +=  delegate(syvelin.Eden.DriverEve sender){
			print(string.Empty, m_controller.colorOk);	
		};
		
		m_controller.driver.onErrorCallback += delegate(syvelin.Eden.DriverEve sender, syvelin.Eden.TcpClient.EType eType, syvelin.Eden.TcpClient.EState eState, object info) {
			print(info.ToString(), m_controller.colorError);
		};
		
		// Each frame restarts co_frame, so a steady stream of frames keeps restarting the fade
		// from zero.
		m_controller.driver.onFrameCallback += delegate(syvelin.Eden.DriverEve sender, syvelin.Eden.IFrame iFrame) {
			print(string.Empty, m_controller.colorOk);
			StopCoroutine("co_frame");
			StartCoroutine("co_frame");
		};
		

	}
	
	
	void Start () {
		
	}
	
	void Update () {
		// The callbacks attached in Awake are subscribed to this driver, and this class drains the
		// driver's queue here once per frame.
		m_controller.driver.UpdateQueueEvents();
	}
	
	void OnApplicationPause(bool pause) {
		
		if (pause){
			m_controller.driver.Pause();
		}
		else {
			m_controller.driver.Resume();
		}
	}
	
	void OnApplicationQuit() {
		m_controller.driver.Stop();
	}
	
	/// <summary>
	/// Disable and enable mirror OnApplicationPause, so hiding the component has the same effect on
	/// the driver as backgrounding the app.
	/// </summary>
	void OnDisable() {
		m_controller.driver.Pause();
	}
	
	void OnEnable() {
		m_controller.driver.Resume();
	}
	 
    
	/// <summary>
	/// Prefixes the driver's connection address to the text. It then fits the label's width to the
	/// rendered text plus 0.1 while keeping the configured height and depth, and re-aligns the
	/// label because its width changed.
	/// </summary>
	private void print(string text, Color color) {
	
		text = "[" + m_controller.driver.connectionAddress + "] " + text;
		if( string.IsNullOrEmpty(text)){
			m_controller.view.text.text = string.Empty;
			m_controller.view.item.size = m_controller.size;	
			m_controller.view.text.Update();
		}
		else {
			m_controller.view.text.text = text;
			// The text must be updated before textBounds is read, or the width would be measured
			// from the previous string.
			m_controller.view.text.Update();
			m_controller.view.item.size = new Vector3(m_controller.view.text.textBounds.size.x + 0.1f, m_controller.size.y, m_controller.size.z);
			m_controller.view.item.mesh.color = color;
		}

		m_controller.view.item.AlignToScreen(syvelinAlignUtility.EMode.BottomRight);
		
	}
	
	/// <summary>
	/// Loops until stopped: delta climbs from 0 to 1 over one second, then falls back to 0, and
	/// turns around at each bound. The driver's connected and stop callbacks are what end it.
	/// </summary>
	IEnumerator co_start() {
		
		float duration = 1.0f;
		float delta = 0.0f;
		
		bool bSwap = true;
		
		Color colorBlend = m_controller.colorInit;
		
		while(true) {
			
			if( bSwap) {
				delta += Time.deltaTime / duration;
				// Clamping before turning keeps the ease input within 0..1 after a long frame,
				// e.g. 0.98 + 0.05 becomes 1.
				if ( delta >= 1.0f){
					delta = 1.0f;
					bSwap = false;
				}
			}
			else{
				delta -= Time.deltaTime / duration;
				if (delta <= 0.0f) {
					delta = 0.0f;
					bSwap = true;
				}
			}
			colorBlend.a = syvelinAnimatorEase.OutExpo( 0, m_controller.colorInit.a, delta);
			m_controller.view.item.mesh.color = colorBlend;
			yield return null; 
		}
		 
	}
	
	
	IEnumerator co_frame() {
		
		float duration = 1.0f;
		float delta = 0.0f;
		
		Color colorBlend = m_controller.colorOk;
		
		// delta is checked before it is incremented, so the last pass can ease with a delta
		// slightly above 1, such as 1.01.
		while(delta <= 1.0f) {
		
			delta += Time.deltaTime / duration;
			
			colorBlend.a = syvelinAnimatorEase.OutExpo( 0, m_controller.colorOk.a, delta);
			m_controller.view.item.mesh.color = colorBlend;
			yield return null; 
			
		}
			
	}
	
	/// <summary>
	/// Posts the serial as a JSON "data" form field to the driver's resolve URL and waits for the
	/// reply. It calls onResolveIP only when the reply parses, its remoteip value is non-empty and
	/// a handler is set.
	/// </summary>
	IEnumerator co_resolve_public_ip(object data ) {
		
		WWWForm form = new WWWForm();
		
		form.AddField("data", "{\"serial\":\"" + (string)data + "\"}");
		
		WWW www = new WWW(m_controller.driver.urlResolveIP, form);
		
		yield return www;
		
		
		// Single quotes become double quotes, so a reply written with single-quoted JSON still
		// parses.
		JSONNode jsData = JSON.Parse( www.text.Replace("'","\"") );
		
		www.Dispose();
		www = null;
		
		if ( jsData != null) {
			
			string strRemoteIP = (string)jsData["remoteip"];
				
			if ( !string.IsNullOrEmpty( strRemoteIP) && m_controller.onResolveIP != null) {
					
				m_controller.onResolveIP(m_controller, strRemoteIP);
					
			}
				
				
		}
		
		yield return null;
	}
	
}
