// A stand-in for the Eve gateway, the home-automation gateway that the Eden client (syvelin.Eden.DriverEve)
// talks to. It listens on 127.0.0.1 only, checks the user and password, serves one project file (.eden) and
// its MD5, keeps the parameter values in memory and sends each change to every connected client. It also
// answers the public-IP resolve request (HTTP POST, form field data={"serial":"..."}) with
// {'remoteip': '<its own listening address>'} for its own serial, {} otherwise.
//
//   EveServer --project FILE.eden --user U --password P [--port 18000] [--serial S] [--http-port 18080]
//
// Wire format (as in syvelin.Eden.TcpClientEve): text lines ended by '\n', fields split by one space,
// user, password and values in Base64:
//   client                                 gateway
//   LOGIN <user64> <password64>            OK <serial>  |  DENIED
//   MD5                                    MD5 <md5 of the project file, hex>
//   GET                                    DB <length>, then <length> raw bytes: the project file
//   SET <id> <type> <value64> <echo>       FRAME Physical <id> <type> <value64> to every client, to the
//                                          sender too only when <echo> is 1
//   QUERY <id>                             FRAME Response <id> <type> <value64> (nothing for a value it does not hold)
// <type> is a syvelin.EValue name (UChar, UInt, Float, CharString, BinaryData); the stand-in keeps it as sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace EveServer
{
	public class Gateway
	{
		private readonly byte[] m_project;
		private readonly string m_md5, m_user, m_password, m_serial;
		private readonly int m_httpPort;
		private readonly TcpListener m_listener;
		private readonly HttpListener m_http = new HttpListener();
		private readonly List<NetworkStream> m_clients = new List<NetworkStream>();
		private readonly Dictionary<string, string> m_values = new Dictionary<string, string>();

		public Gateway(string project, string user, string password, string serial, int port, int httpPort)
		{
			m_project = File.ReadAllBytes(project);
			m_md5 = Convert.ToHexStringLower(MD5.HashData(m_project));
			m_user = user;
			m_password = password;
			m_serial = serial;
			m_httpPort = httpPort;
			m_listener = new TcpListener(IPAddress.Loopback, port);
		}

		public int port { get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; } }

		public void Start()
		{
			m_listener.Start();
			m_http.Prefixes.Add("http://127.0.0.1:" + m_httpPort + "/");
			m_http.Start();
			thread(accept);
			thread(resolve);
		}

		public void Stop()
		{
			m_listener.Stop();
			m_http.Close();
			lock (m_clients) { foreach (NetworkStream c in m_clients) c.Socket.Close(); }
		}

		private static void thread(ThreadStart f) { new Thread(f) { IsBackground = true }.Start(); }

		private void accept()
		{
			try
			{
				while (true)
				{
					System.Net.Sockets.TcpClient c = m_listener.AcceptTcpClient();
					thread(delegate { serve(c.GetStream()); });
				}
			}
			catch (Exception) { }
		}

		private void serve(NetworkStream client)
		{
			try
			{
				StreamReader reader = new StreamReader(client, Encoding.UTF8);
				bool bLogged = false;
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					string[] f = line.Split(' ');
					if (!bLogged)
					{
						if (f[0] != "LOGIN") continue;
						bLogged = f.Length == 3 && text(f[1]) == m_user && text(f[2]) == m_password;
						send(client, bLogged ? "OK " + m_serial : "DENIED");
						if (bLogged) lock (m_clients) { m_clients.Add(client); }
						continue;
					}
					string value;
					switch (f[0])
					{
					case "MD5":
						send(client, "MD5 " + m_md5);
						break;
					case "GET":
						lock (client)
						{
							byte[] head = Encoding.UTF8.GetBytes("DB " + m_project.Length + "\n");
							client.Write(head, 0, head.Length);
							client.Write(m_project, 0, m_project.Length);
						}
						break;
					case "SET":
						set(f[1], f[2] + " " + f[3], f[4] == "1" ? null : client);
						break;
					case "QUERY":
						value = get(f[1]);
						if (value != null) send(client, "FRAME Response " + f[1] + " " + value);
						break;
					}
				}
			}
			catch (Exception) { }
			lock (m_clients) { m_clients.Remove(client); }
			client.Socket.Close();
		}

		// A value as a device sets it: kept, then sent as a Physical frame to every client.
		public void Set(uint id, string type, byte[] value) { set(id.ToString(), type + " " + Convert.ToBase64String(value), null); }

		// The value held for the id: "<type> <value64>", null when none.
		public string Get(uint id) { return get(id.ToString()); }
		private string get(string id)
		{
			string value;
			lock (m_values) { m_values.TryGetValue(id, out value); }
			return value;
		}

		// Keeps the value and sends it to every client but `skip`.
		private void set(string id, string value, NetworkStream skip)
		{
			lock (m_values) { m_values[id] = value; }
			NetworkStream[] clients;
			lock (m_clients) { clients = m_clients.ToArray(); }
			foreach (NetworkStream c in clients) if (c != skip) send(c, "FRAME Physical " + id + " " + value);
		}

		private static void send(NetworkStream client, string line)
		{
			byte[] data = Encoding.UTF8.GetBytes(line + "\n");
			try
			{
				lock (client) { client.Write(data, 0, data.Length); }
			}
			catch (Exception) { }
		}

		private static string text(string b64) { return Encoding.UTF8.GetString(Convert.FromBase64String(b64)); }

		private void resolve()
		{
			try
			{
				while (true)
				{
					HttpListenerContext ctx = m_http.GetContext();
					string reply = "{}";
					try
					{
						string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
						JsonElement data = JsonDocument.Parse(HttpUtility.ParseQueryString(body)["data"]).RootElement;
						if (data.GetProperty("serial").GetString() == m_serial) reply = "{'remoteip': '" + ((IPEndPoint)m_listener.LocalEndpoint).Address + "'}";
					}
					catch (Exception) { }
					byte[] b = Encoding.UTF8.GetBytes(reply);
					ctx.Response.OutputStream.Write(b, 0, b.Length);
					ctx.Response.Close();
				}
			}
			catch (Exception) { }
		}

		public static int Main(string[] args)
		{
			Dictionary<string, string> a = new Dictionary<string, string> { { "--port", "18000" }, { "--serial", "EVE0001" }, { "--http-port", "18080" } };
			for (int i = 0; i + 1 < args.Length; i += 2) a[args[i]] = args[i + 1];
			if (!a.ContainsKey("--project") || !a.ContainsKey("--user") || !a.ContainsKey("--password"))
			{
				Console.Error.WriteLine("usage: EveServer --project FILE.eden --user U --password P [--port 18000] [--serial S] [--http-port 18080]");
				return 1;
			}
			Gateway g = new Gateway(a["--project"], a["--user"], a["--password"], a["--serial"], int.Parse(a["--port"]), int.Parse(a["--http-port"]));
			g.Start();
			Console.WriteLine("Eve gateway stand-in: serial " + a["--serial"] + ", md5 " + g.m_md5 + ", on 127.0.0.1:" + g.port
				+ ", resolve on http://127.0.0.1:" + a["--http-port"] + "/");
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
