using System;
using System.Text;

namespace syvelin.Storage
{
	// Strings kept in the settings database are not stored in clear: CryptString gives the stored form,
	// DecryptString gives back the clear string. The stored form of a string is always the same, so it
	// can be looked up in a WHERE clause.
	public static class Utility
	{
		private static readonly byte[] _KEY = Encoding.UTF8.GetBytes("syvelin.Eden");

		public static string CryptString(string str)
		{
			// null and empty both store as empty, and DecryptString returns empty for both.
			if (str == null) return string.Empty;
			return Convert.ToBase64String(Mask(Encoding.UTF8.GetBytes(str)));
		}
		public static string DecryptString(string str)
		{
			if (string.IsNullOrEmpty(str)) return string.Empty;
			return Encoding.UTF8.GetString(Mask(Convert.FromBase64String(str)));
		}
		private static byte[] Mask(byte[] data)
		{
			// A repeating-key XOR: applying it twice restores the input, so both directions share
			// it. It changes the array in place.
			for (int i = 0; i < data.Length; ++i) data[i] ^= _KEY[i % _KEY.Length];
			return data;
		}
	}
}
