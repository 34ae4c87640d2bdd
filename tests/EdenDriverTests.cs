/*
 * Each test gets its own folder holding a settings database and a served SQLite project (an
 * objects row and a map image blob), and an EveServer.Gateway that serves the project on two free
 * loopback ports. Each Probe is a DriverEve client that records its callbacks into lists. Wait
 * pumps the driver's event queue with UpdateQueueEvents while polling, so the lists fill only
 * during waits. Dispose stops every probe, then the gateway, then deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Mono.Data.Sqlite;
using syvelin.Eden;
using syvelin.Storage;
using Xunit;

// syvelin.Eden.DriverEve against the gateway stand-in (stubs/EveServer), started in the test.
public class EdenDriverTests : IDisposable
{
	const string JSON_PROJECT = "{\"maps\":[]}";
	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets a fresh folder under a random
	/// name.
	/// </summary>
	readonly string m_dir = Path.Combine(Path.GetTempPath(), "eden-driver-" + Guid.NewGuid().ToString("N"));
	readonly string m_project;
	readonly int m_port = FreePort(), m_httpPort = FreePort();
	readonly List<Probe> m_probes = new List<Probe>();
	EveServer.Gateway m_gateway;

	class Probe
	{
		public readonly DriverEve driver = new DriverEve(true, true);
		public readonly List<string> log = new List<string>();
		public readonly List<TcpClientEve.IDownloadConfiguration> downloads = new List<TcpClientEve.IDownloadConfiguration>();
		public readonly List<IFrame> frames = new List<IFrame>();
		public string dbFile;

		public Probe()
		{
			driver.onConnectedCallback += (d, state, info) => log.Add("connected " + state);
			driver.onErrorCallback += (d, type, state, info) => log.Add("error " + type + " " + state);
			driver.onDonwloadingDbCallback += (d, iDownload) => downloads.Add(iDownload);
			driver.onDbReadyCallback += (d, file, user) => { dbFile = file; log.Add("ready " + user); };
			driver.onRefreshCallback += d => log.Add("refresh");
			driver.onFrameCallback += (d, iFrame) => frames.Add(iFrame);
		}

		public void Wait(Func<bool> until)
		{
			DateTime end = DateTime.Now.AddSeconds(10);
			while (!until())
			{
				Assert.True(DateTime.Now < end, "timeout: " + string.Join(", ", log));
				driver.UpdateQueueEvents();
				Thread.Sleep(10);
			}
		}
	}

	public EdenDriverTests()
	{
		Directory.CreateDirectory(m_dir);
		// Points the user data and the settings database into the folder before
		// Data.Setting.Create runs.
		Globals.DirectoryUserData = m_dir;
		Data.Setting.pathDb = Path.Combine(m_dir, "settings.db");
		Data.Setting.Create();
		m_project = Path.Combine(m_dir, "served.eden");
		using (SqliteConnection conn = new SqliteConnection("Data Source=" + m_project))
		{
			conn.Open();
			SqliteCommand cmd = conn.CreateCommand();
			cmd.CommandText = "CREATE TABLE eve_project(type TEXT, info TEXT, data BLOB);"
				+ "INSERT INTO eve_project VALUES('objects', '" + JSON_PROJECT + "', NULL);"
				+ "INSERT INTO eve_project VALUES('image', 'map.png', zeroblob(30000));";
			cmd.ExecuteNonQuery();
		}
		StartGateway();
	}

	public void Dispose()
	{
		foreach (Probe p in m_probes) p.driver.Stop();
		m_gateway.Stop();
		Directory.Delete(m_dir, true);
	}

	static int FreePort()
	{
		// Port 0 lets the system pick a free port, which is read back and released for the gateway
		// to bind.
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	void StartGateway()
	{
		// The user and password must match the ones Ready passes to Start.
		m_gateway = new EveServer.Gateway(m_project, "admin", "secret", "S1", m_port, m_httpPort);
		m_gateway.Start();
	}

	Probe Ready()
	{
		Probe p = new Probe();
		m_probes.Add(p);
		p.driver.Start("127.0.0.1", m_port, "admin", "secret");
		p.Wait(() => p.driver.isReady);
		return p;
	}

	[Fact]
	public void Project_IsNotDownloadedAgainUnlessTheFileIsGone()
	{
		Probe p = Ready();
		// same MD5: no download
		p = Ready();
		Assert.Empty(p.downloads);
		// the file is gone: downloaded again
		File.Delete(p.dbFile);
		p = Ready();
		// The last download report marks the end of the transfer, and the file exists again.
		Assert.True(p.downloads.Last().isEnd);
		Assert.True(File.Exists(p.dbFile));
	}


	[Fact]
	public void SentValue_ReachesEveryClientAsPhysical_AndQueryReturnsIt()
	{
		Probe a = Ready(), b = Ready();
		// Sent with the default echo, so both clients, sender included, get a Physical frame for
		// 12.
		a.driver.eve.SendParameterValueAsByte(12, 7);
		b.Wait(() => b.frames.Count == 1);
		Assert.Equal(syvelin.EProtocolDataFrameScope.Physical, b.frames[0].scope);
		Assert.Equal(syvelin.EValue.UChar, b.frames[0].typeValue);
		Assert.Equal(12u, b.frames[0].parameterID);
		Assert.Equal(7, b.frames[0].GetAsUChar());

		// without echo the sender gets no Physical frame; its query is answered with the held value
		a.driver.eve.SendParameterValueAsString(13, "{x:2,y:1}", false);
		b.Wait(() => b.frames.Count == 2);
		Assert.Equal("{x:2,y:1}", b.frames[1].GetAsString());
		a.driver.eve.QueryParameterValue(13);
		a.Wait(() => a.frames.Count == 2);
		// The sender's frames are the echo of 12 and the Response for 13, with no Physical frame
		// for 13.
		Assert.Equal(new[] { 12u, 13u }, a.frames.Select(f => f.parameterID));
		Assert.Equal(syvelin.EProtocolDataFrameScope.Response, a.frames[1].scope);
		Assert.Equal("{x:2,y:1}", a.frames[1].GetAsString());
	}

	[Fact]
	public void LostLink_IsReportedThenRetriedWithRefresh()
	{
		Probe p = Ready();
		m_gateway.Stop();
		p.Wait(() => !p.driver.isReady);
		Assert.Equal("error Link Lost", p.log.Last());
		// Restarts on the same ports, so the driver's retries reach it.
		StartGateway();
		p.Wait(() => p.driver.isReady);
		Assert.Equal(new[] { "connected Opened", "refresh" }, p.log.Skip(p.log.Count - 2));
		// Exactly one completed download across the reconnect: the refresh did not fetch the
		// unchanged project again.
		Assert.Equal(1, p.downloads.Count(c => c.isEnd));
	}
}
