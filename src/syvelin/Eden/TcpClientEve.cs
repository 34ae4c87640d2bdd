using System;
using System.Globalization;
using System.Text;

namespace syvelin.Eden
{
	// The Eve protocol over a TcpClient. Wire format: text lines ended by '\n', fields split by one space,
	// user, password and values in Base64:
	//   client                                 gateway
	//   LOGIN <user64> <password64>            OK <serial>  |  DENIED
	//   MD5                                    MD5 <md5 of the project file, hex>
	//   GET                                    DB <length>, then <length> raw bytes: the project file
	//   SET <id> <type> <value64> <echo>       FRAME Physical <id> <type> <value64> to every client, to the
	//                                          sender too only when <echo> is 1
	//   QUERY <id>                             FRAME Response <id> <type> <value64> (nothing for a value it does not hold)
	// <type> is a syvelin.EValue name. Value bytes: UChar 1 byte, UInt and Float 4 bytes little-endian,
	// CharString UTF-8, BinaryData as is. A FRAME may come between a request and its answer.
	public class TcpClientEve : TcpClient
	{
		public enum EDownloadError { None, Failed }

		public interface IDownloadConfiguration
		{
			bool isEnd { get; }
			EDownloadError error { get; }
			string errorInfo { get; }
			float percentage { get; }
		}

		private class DownloadConfiguration : IDownloadConfiguration
		{
			public bool isEnd { get; set; }
			public EDownloadError error { get; set; }
			public string errorInfo { get; set; }
			public float percentage { get; set; }
		}

		private class Frame : IFrame
		{
			public uint parameterID { get; set; }
			public syvelin.EProtocolDataFrameScope scope { get; set; }
			public syvelin.EValue typeValue { get; set; }
			public byte[] bufferPtr { get; set; }
			public int dataPtrIndex { get; set; }
			public int dataSize { get; set; }

			public string GetAsString()
			{
				switch (typeValue)
				{
				case syvelin.EValue.CharString:
				case syvelin.EValue.BinaryData: return Encoding.UTF8.GetString(bufferPtr, dataPtrIndex, dataSize);
				case syvelin.EValue.Float: return GetAsFloat().ToString(CultureInfo.InvariantCulture);
				default: return GetAsUInt().ToString(CultureInfo.InvariantCulture);
				}
			}
			public byte GetAsUChar() { return (byte)number(); }
			public uint GetAsUInt() { return (uint)number(); }
			public float GetAsFloat() { return (float)number(); }

			private double number()
			{
				switch (typeValue)
				{
				case syvelin.EValue.UInt: return BitConverter.ToUInt32(bufferPtr, dataPtrIndex);
				case syvelin.EValue.Float: return BitConverter.ToSingle(bufferPtr, dataPtrIndex);
				case syvelin.EValue.CharString: return double.Parse(GetAsString(), CultureInfo.InvariantCulture);
				default: return dataSize > 0 ? bufferPtr[dataPtrIndex] : 0;
				}
			}
		}

		private const int CHUNK = 4096;

		// The gateway's serial, or null when it denies the login.
		public string Login(string user, string password)
		{
			WriteLine("LOGIN " + b64(user) + " " + b64(password));
			string[] reply = ReadReply("OK", "DENIED");
			return reply[0] == "OK" ? reply[1] : null;
		}

		public string QueryProjectMd5()
		{
			WriteLine("MD5");
			return ReadReply("MD5")[1];
		}

		// The project file; onProgress gets each whole percent, then the end.
		public byte[] DownloadProject(Action<IDownloadConfiguration> onProgress)
		{
			int percent = 0;
			try
			{
				WriteLine("GET");
				byte[] data = new byte[int.Parse(ReadReply("DB")[1])];
				int done = 0;
				while (done < data.Length)
				{
					done += Read(data, done, Math.Min(CHUNK, data.Length - done));
					if (done * 100L / data.Length != percent)
					{
						percent = (int)(done * 100L / data.Length);
						onProgress(new DownloadConfiguration { percentage = (float)done / data.Length });
					}
				}
				onProgress(new DownloadConfiguration { isEnd = true, percentage = 1 });
				return data;
			}
			catch (Exception e)
			{
				onProgress(new DownloadConfiguration { isEnd = true, error = EDownloadError.Failed, errorInfo = e.Message, percentage = percent / 100f });
				throw;
			}
		}

		// The next value frame (blocking).
		public IFrame ReadFrame()
		{
			string[] f = ReadReply("FRAME");
			byte[] value = Convert.FromBase64String(f[4]);
			return new Frame {
				scope = Enum.Parse<syvelin.EProtocolDataFrameScope>(f[1]), parameterID = uint.Parse(f[2]),
				typeValue = Enum.Parse<syvelin.EValue>(f[3]), bufferPtr = value, dataSize = value.Length
			};
		}

		public void QueryParameterValue(uint id) { WriteLine("QUERY " + id); }

		public void SendParameterValueAsString(uint id, string value, bool bEcho = true) { send(id, syvelin.EValue.CharString, Encoding.UTF8.GetBytes(value), bEcho); }
		public void SendParameterValueAsFloat(uint id, float value) { send(id, syvelin.EValue.Float, BitConverter.GetBytes(value), true); }
		public void SendParameterValueAsUint(uint id, uint value) { send(id, syvelin.EValue.UInt, BitConverter.GetBytes(value), true); }
		public void SendParameterValueAsByte(uint id, byte value) { send(id, syvelin.EValue.UChar, new byte[] { value }, true); }
		public void SendParameterValueAsArray(uint id, byte[] value) { send(id, syvelin.EValue.BinaryData, value, true); }

		private void send(uint id, syvelin.EValue type, byte[] value, bool bEcho)
		{
			WriteLine("SET " + id + " " + type + " " + Convert.ToBase64String(value) + (bEcho ? " 1" : " 0"));
		}

		// The next line whose first field is one of the keywords (other lines are skipped).
		private string[] ReadReply(params string[] keywords)
		{
			while (true)
			{
				string[] f = ReadLine().Split(' ');
				if (Array.IndexOf(keywords, f[0]) >= 0) return f;
			}
		}

		private static string b64(string s) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(s ?? string.Empty)); }
	}
}
