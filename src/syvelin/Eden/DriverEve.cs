/*
 * Each link belongs to a session number: close() raises m_session, and every thread started by
 * run() keeps the number it began with. post() drops any event for an old session, and
 * UpdateQueueEvents checks again, so nothing from a stopped or paused link reaches the callbacks.
 * The serial, the address and the flags set true on login or database load are written inside
 * posted delegates. With queued events, they change on the thread that calls UpdateQueueEvents.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace syvelin.Eden
{
	// The client of the Eve gateway. The link runs on a background thread: login, the project database
	// (downloaded when its MD5 differs from the one saved for the gateway's serial, or the file is gone), then
	// the value frames. Events are queued and raised by UpdateQueueEvents (main thread). A lost link is
	// opened again and raises onRefresh once back.
	public class DriverEve
	{
		/// <summary>
		/// The wait before each new connection attempt after a lost link.
		/// </summary>
		private const int RETRY_MS = 1000;

		public event Action<DriverEve> onStartCallback;
		public event Action<DriverEve> onStopCallback;
		public event Action<DriverEve, TcpClient.EState, object> onConnectedCallback;
		public event Action<DriverEve, TcpClientEve.IDownloadConfiguration> onDonwloadingDbCallback;
		public event Action<DriverEve, string, string> onDbReadyCallback;
		public event Action<DriverEve> onRefreshCallback;
		public event Action<DriverEve, TcpClient.EType, TcpClient.EState, object> onErrorCallback;
		public event Action<DriverEve, IFrame> onFrameCallback;

		private readonly bool m_bQueueEvents;
		private readonly bool m_bReconnect;
		/// <summary>
		/// Each queued event paired with the session it was posted for.
		/// </summary>
		private readonly ConcurrentQueue<KeyValuePair<int, Action>> m_events = new ConcurrentQueue<KeyValuePair<int, Action>>();
		/// <summary>
		/// Guards m_session, the session check in post() and the swap of m_eve during a
		/// reconnection. A client installed by a reconnection is therefore the one a later close()
		/// closes.
		/// </summary>
		private readonly object m_lock = new object();
		/// <summary>
		/// Volatile because the worker thread also reads it outside the lock.
		/// </summary>
		private volatile int m_session;
		private TcpClientEve m_eve = new TcpClientEve();
		private bool m_bRunning, m_bPaused, m_bOpenedOnce, m_bDbReady, m_bConnected, m_bReady;
		private string m_host, m_address = string.Empty, m_serial = string.Empty, m_user, m_password;
		private ushort m_port;

		// bQueueEvents: events wait for UpdateQueueEvents, else they are raised on the link's thread.
		// bReconnect: a lost link is opened again.
		public DriverEve(bool bQueueEvents, bool bReconnect)
		{
			m_bQueueEvents = bQueueEvents;
			m_bReconnect = bReconnect;
			urlResolveIP = Environment.GetEnvironmentVariable("EDEN_RESOLVE_URL") ?? "http://127.0.0.1:18080/";
		}

		public TcpClientEve eve { get { return m_eve; } }
		public bool isConnected { get { return m_bConnected; } }
		public bool isReady { get { return m_bReady; } }
		public string address { get { return m_address; } }
		public ushort port { get { return m_port; } }
		/// <summary>
		/// Empty until an address is known, otherwise host and port joined by a colon, as in
		/// "gateway:4000".
		/// </summary>
		public string connectionAddress { get { return m_address == string.Empty ? string.Empty : m_address + ":" + m_port; } }
		public string serial { get { return m_serial; } }
		public string user { get { return m_user; } }
		public string password { get { return m_password; } }
		public string urlResolveIP { get; private set; }

		public void Start(string host, int port, string user, string password)
		{
			// Any running link is closed first and its onStopCallback posted, then the saved
			// serial and database state are reset.
			Stop();
			m_host = m_address = host;
			m_port = (ushort)port;
			m_user = user;
			m_password = password;
			m_serial = string.Empty;
			m_bOpenedOnce = m_bDbReady = false;
			m_bRunning = true;
			// Posted before the thread starts, so with queued events onStartCallback comes before
			// any link event.
			post(m_session, delegate { if (onStartCallback != null) onStartCallback(this); });
			run();
		}

		public void Stop()
		{
			if (!m_bRunning) return;
			m_bRunning = m_bPaused = false;
			close();
			// Posted after close() raised the session, so this event carries the new session and
			// still reaches the callbacks.
			post(m_session, delegate { if (onStopCallback != null) onStopCallback(this); });
		}

		public void Pause()
		{
			if (!m_bRunning || m_bPaused) return;
			m_bPaused = true;
			// No event is raised. Closing the socket makes the worker's read throw, and the
			// changed session then ends it quietly.
			close();
		}

		public void Resume()
		{
			if (!m_bPaused) return;
			m_bPaused = false;
			run();
		}

		public void UpdateQueueEvents()
		{
			KeyValuePair<int, Action> e;
			while (m_events.TryDequeue(out e))
			{
				// Events posted for a session that has since been closed are discarded.
				if (e.Key == m_session) e.Value();
			}
		}

		private void close()
		{
			// The session is raised before the socket closes, so the worker's failing read finds
			// the session changed and exits without reporting a loss.
			lock (m_lock) { m_session++; }
			m_eve.Close();
			m_bConnected = m_bReady = false;
		}

		private void run()
		{
			TcpClientEve eve = m_eve = new TcpClientEve();
			int session = m_session;
			// The thread gets copies of these flags. After a pause, Resume resumes as a
			// reconnection, with no new download if the database was already ready.
			bool bOpenedOnce = m_bOpenedOnce, bDbReady = m_bDbReady;
			new Thread(delegate() { work(session, eve, bOpenedOnce, bDbReady); }) { IsBackground = true }.Start();
		}

		private void work(int session, TcpClientEve eve, bool bOpenedOnce, bool bDbReady)
		{
			// Reports a lost link only once per outage. It is reset by the next successful login.
			bool bLost = false;
			while (true)
			{
				try
				{
					eve.Open(m_host, m_port);
					string serial = eve.Login(m_user, m_password);
					if (serial == null)
					{
						// A denied login ends the thread without retrying, even with reconnection
						// on.
						fail(session, TcpClient.EType.Login, TcpClient.EState.Denied, "Wrong user or password");
						eve.Close();
						return;
					}
					string address = eve.remoteAddress;
					bOpenedOnce = true;
					bLost = false;
					post(session, delegate {
						m_serial = serial;
						m_address = address;
						m_bConnected = m_bOpenedOnce = true;
						if (onConnectedCallback != null) onConnectedCallback(this, TcpClient.EState.Opened, connectionAddress);
					});
					// On a reconnection with the database already loaded, only onRefreshCallback
					// is raised and nothing is downloaded.
					if (bDbReady)
					{
						post(session, delegate { m_bReady = true; if (onRefreshCallback != null) onRefreshCallback(this); });
					}
					else
					{
						bDbReady = load_db(session, eve, serial);
					}
					// Reads frames until an exception, such as a closed link, leaves the loop.
					while (true)
					{
						IFrame iFrame = eve.ReadFrame();
						post(session, delegate { if (onFrameCallback != null) onFrameCallback(this, iFrame); });
					}
				}
				catch (Exception e)
				{
					eve.Close();
					// The link was closed by Stop, Pause or Start, so the thread ends silently.
					if (m_session != session) return;
					// If the first connection fails, the host is reported as unreachable and
					// nothing is retried.
					if (!bOpenedOnce)
					{
						fail(session, TcpClient.EType.Connection, TcpClient.EState.Unreachable, e.Message);
						return;
					}
					if (!bLost) fail(session, TcpClient.EType.Link, TcpClient.EState.Lost, e.Message);
					bLost = true;
					if (!m_bReconnect) return;
					Thread.Sleep(RETRY_MS);
					lock (m_lock)
					{
						if (m_session != session) return;
						// The new client is published under the lock, so a close() racing this
						// step either stops the thread at the check above or closes this client.
						eve = m_eve = new TcpClientEve();
					}
				}
			}
		}

		// The project database in the user data folder, downloaded when needed; false when it cannot be saved
		// (the link stays open, not ready).
		private bool load_db(int session, TcpClientEve eve, string serial)
		{
			string md5 = eve.QueryProjectMd5();
			// The file name is the lowercase hex SHA-1 of the serial plus ".eden", so each gateway
			// serial gets its own file.
			string file = Path.Combine(Globals.DirectoryUserData, Convert.ToHexStringLower(SHA1.HashData(Encoding.UTF8.GetBytes(serial))) + ".eden");
			syvelin.Storage.Data.Setting.LocalDbMb5 local = syvelin.Storage.Data.Setting.LoadLocalDbMd5(serial);
			if (local == null || local.MD5 != md5 || !File.Exists(file))
			{
				// An exception here leaves load_db and reaches the catch in work, where it is
				// handled like a lost link.
				byte[] data = eve.DownloadProject(delegate(TcpClientEve.IDownloadConfiguration iDownload) {
					post(session, delegate { if (onDonwloadingDbCallback != null) onDonwloadingDbCallback(this, iDownload); });
				});
				try
				{
					File.WriteAllBytes(file, data);
				}
				catch (Exception e)
				{
					post(session, delegate { if (onErrorCallback != null) onErrorCallback(this, TcpClient.EType.Download, TcpClient.EState.Opened, e.Message); });
					// The thread keeps reading frames with m_bReady false. Since bDbReady stays
					// false, the next successful login tries the database again.
					return false;
				}
				// The MD5 is saved only after the file is written, so a failed write never marks a
				// stale file as current.
				syvelin.Storage.Data.Setting.SaveLocalDbMd5(new syvelin.Storage.Data.Setting.LocalDbMb5 { SERVER = serial, MD5 = md5 });
			}
			post(session, delegate {
				m_bReady = m_bDbReady = true;
				if (onDbReadyCallback != null) onDbReadyCallback(this, file, m_user);
			});
			return true;
		}

		private void fail(int session, TcpClient.EType eType, TcpClient.EState eState, string info)
		{
			post(session, delegate {
				// A failure reaches both callbacks. onConnectedCallback gets the state, with the
				// message as its info.
				m_bConnected = m_bReady = false;
				if (onConnectedCallback != null) onConnectedCallback(this, eState, info);
				if (onErrorCallback != null) onErrorCallback(this, eType, eState, info);
			});
		}

		private void post(int session, Action a)
		{
			lock (m_lock)
			{
				// Checked under the lock, so an event cannot be queued or raised after close() has
				// moved to another session.
				if (session != m_session) return;
				if (m_bQueueEvents)
				{
					m_events.Enqueue(new KeyValuePair<int, Action>(session, a));
					return;
				}
			}
			// Without queuing, the action runs on the calling thread after the lock is released.
			a();
		}
	}
}
