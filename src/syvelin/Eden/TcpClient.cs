using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace syvelin.Eden
{
	// A TCP link carrying text lines ('\n' ended, UTF-8) and raw blocks. Reads are blocking (background thread);
	// writes may come from any thread.
	public class TcpClient
	{
		// The state of the link, as reported by DriverEve.
		public enum EState { Opened, Unreachable, Denied, Lost }
		// What went wrong.
		public enum EType { Connection, Login, Link, Download }

		protected const int CONNECT_TIMEOUT_MS = 5000;

		private System.Net.Sockets.TcpClient m_socket;
		private Stream m_in;
		private NetworkStream m_out;
		private readonly object m_lock = new object();

		// an IPv4 peer as such (the socket is dual-mode)
		public string remoteAddress { get { IPAddress a = ((IPEndPoint)m_socket.Client.RemoteEndPoint).Address; return (a.IsIPv4MappedToIPv6 ? a.MapToIPv4() : a).ToString(); } }

		public void Open(string host, int port)
		{
			m_socket = new System.Net.Sockets.TcpClient();
			m_socket.NoDelay = true;
			m_socket.ConnectAsync(host, port, new CancellationTokenSource(CONNECT_TIMEOUT_MS).Token).AsTask().GetAwaiter().GetResult();
			m_out = m_socket.GetStream();
			m_in = new BufferedStream(m_out);
		}

		public void Close()
		{
			if (m_socket != null) m_socket.Close();
		}

		protected string ReadLine()
		{
			MemoryStream line = new MemoryStream();
			int b;
			while ((b = m_in.ReadByte()) != '\n')
			{
				if (b < 0) throw new IOException("The link was closed");
				line.WriteByte((byte)b);
			}
			return Encoding.UTF8.GetString(line.ToArray());
		}

		protected int Read(byte[] buffer, int offset, int count)
		{
			int n = m_in.Read(buffer, offset, count);
			if (n <= 0) throw new IOException("The link was closed");
			return n;
		}

		// A line that cannot be written is dropped: the reader finds the lost link.
		protected void WriteLine(string line)
		{
			try
			{
				byte[] data = Encoding.UTF8.GetBytes(line + "\n");
				lock (m_lock) { m_out.Write(data, 0, data.Length); }
			}
			catch (Exception e)
			{
				syvelin.Console.WriteLine(e.Message);
			}
		}
	}
}
