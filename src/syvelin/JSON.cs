using System;
using System.Globalization;
using System.Text;

namespace syvelin
{
	// Reads JSON text: objects (keys quoted or bare words), arrays, strings (with escapes), numbers, true, false, null.
	// Empty text gives the "nothing" node (== null); malformed text throws a syvelinException.
	public static class JSON
	{
		public static JSONNode Parse(string text)
		{
			Reader r = new Reader(text ?? string.Empty);
			if (r.Peek() == '\0') return JSONNode.none;
			JSONNode node = r.Value();
			if (r.Peek() != '\0') throw r.Error();
			return node;
		}

		private class Reader
		{
			private readonly string m_s;
			private int m_i;

			public Reader(string s) { m_s = s; }

			// next char after blanks, '\0' at the end
			public char Peek()
			{
				while (m_i < m_s.Length && char.IsWhiteSpace(m_s[m_i])) m_i++;
				return m_i < m_s.Length ? m_s[m_i] : '\0';
			}
			public Exception Error()
			{
				return new syvelinException(EError.Failed, "JSON: unexpected " + (m_i < m_s.Length ? "'" + m_s[m_i] + "'" : "end") + " at " + m_i);
			}
			private void Expect(char c)
			{
				if (Peek() != c) throw Error();
				m_i++;
			}
			// after an item: true on ',', false on the closing char
			private bool Next(char close)
			{
				char c = Peek();
				if (c != ',' && c != close) throw Error();
				m_i++;
				return c == ',';
			}

			public JSONNode Value()
			{
				char c = Peek();
				if (c == '{')
				{
					JSONClass obj = new JSONClass();
					m_i++;
					if (Peek() == '}') { m_i++; return obj; }
					do { string key = Peek() == '"' ? Text() : Word(); Expect(':'); obj.m_items[key] = Value(); } while (Next('}'));
					return obj;
				}
				if (c == '[')
				{
					JSONArray arr = new JSONArray();
					m_i++;
					if (Peek() == ']') { m_i++; return arr; }
					do arr.m_items.Add(Value()); while (Next(']'));
					return arr;
				}
				if (c == '"') return new JSONData(Text());
				int start = m_i;
				string word = Word();
				double d;
				if (word == "null") return JSONNode.none;
				if (word == "true" || word == "false" || double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return new JSONData(word);
				m_i = start;
				throw Error();
			}

			// a bare word: a number, true, false, null, or an unquoted key ({x:2,y:1}, as the plant's navigator sends)
			private string Word()
			{
				int start = m_i;
				while (m_i < m_s.Length && (char.IsLetterOrDigit(m_s[m_i]) || m_s[m_i] == '-' || m_s[m_i] == '+' || m_s[m_i] == '.')) m_i++;
				if (m_i == start) throw Error();
				return m_s.Substring(start, m_i - start);
			}

			private string Text()
			{
				Expect('"');
				StringBuilder sb = new StringBuilder();
				while (m_i < m_s.Length)
				{
					char c = m_s[m_i++];
					if (c == '"') return sb.ToString();
					if (c != '\\') { sb.Append(c); continue; }
					if (m_i >= m_s.Length) break;
					c = m_s[m_i++];
					switch (c)
					{
					case '"': case '\\': case '/': sb.Append(c); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'u':
						ushort u;
						if (m_i + 4 > m_s.Length || !ushort.TryParse(m_s.Substring(m_i, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out u)) throw Error();
						sb.Append((char)u);
						m_i += 4;
						break;
					default: m_i--; throw Error();
					}
				}
				throw Error();
			}
		}
	}
}
