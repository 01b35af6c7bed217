// Part of the stand-ins for the JSONObject and SimpleJSON libraries (neither is here): a small JSON reader
// and writer over plain values (ordered key/value lists, lists, strings, doubles, bools, null).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace StandIn
{
	public static class MiniJson
	{
		/// <summary>Reads one JSON value: List&lt;KeyValuePair&lt;string, object&gt;&gt; for an object,
		/// List&lt;object&gt; for an array, string, double, bool or null.</summary>
		public static object Parse(string text)
		{
			int i = 0;
			object value = ReadValue(text, ref i);
			SkipSpace(text, ref i);
			if (i != text.Length) throw new FormatException("JSON: text after the value at " + i);
			return value;
		}

		static void SkipSpace(string s, ref int i)
		{
			while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
		}

		static object ReadValue(string s, ref int i)
		{
			SkipSpace(s, ref i);
			if (i >= s.Length) throw new FormatException("JSON: value expected at " + i);
			char c = s[i];
			if (c == '{')
			{
				var obj = new List<KeyValuePair<string, object>>();
				i++;
				SkipSpace(s, ref i);
				if (i < s.Length && s[i] == '}') { i++; return obj; }
				while (true)
				{
					SkipSpace(s, ref i);
					string key = ReadString(s, ref i);
					SkipSpace(s, ref i);
					Expect(s, ref i, ':');
					obj.Add(new KeyValuePair<string, object>(key, ReadValue(s, ref i)));
					SkipSpace(s, ref i);
					if (i < s.Length && s[i] == ',') { i++; continue; }
					Expect(s, ref i, '}');
					return obj;
				}
			}
			if (c == '[')
			{
				var list = new List<object>();
				i++;
				SkipSpace(s, ref i);
				if (i < s.Length && s[i] == ']') { i++; return list; }
				while (true)
				{
					list.Add(ReadValue(s, ref i));
					SkipSpace(s, ref i);
					if (i < s.Length && s[i] == ',') { i++; continue; }
					Expect(s, ref i, ']');
					return list;
				}
			}
			if (c == '"') return ReadString(s, ref i);
			if (Word(s, ref i, "true")) return true;
			if (Word(s, ref i, "false")) return false;
			if (Word(s, ref i, "null")) return null;
			// Unlike strict JSON, any run of sign, digit, dot and exponent characters is taken as
			// the number, so a leading plus passes. A malformed run such as 1-2 fails only in
			// double.Parse, with its own FormatException.
			int start = i;
			while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) i++;
			if (start == i) throw new FormatException("JSON: unexpected '" + c + "' at " + i);
			return double.Parse(s.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		static bool Word(string s, ref int i, string word)
		{
			if (string.CompareOrdinal(s, i, word, 0, word.Length) != 0) return false;
			i += word.Length;
			return true;
		}

		static void Expect(string s, ref int i, char c)
		{
			if (i >= s.Length || s[i] != c) throw new FormatException("JSON: '" + c + "' expected at " + i);
			i++;
		}

		static string ReadString(string s, ref int i)
		{
			Expect(s, ref i, '"');
			var sb = new StringBuilder();
			while (true)
			{
				if (i >= s.Length) throw new FormatException("JSON: unterminated string");
				char c = s[i++];
				if (c == '"') return sb.ToString();
				if (c != '\\') { sb.Append(c); continue; }
				char e = s[i++];
				switch (e)
				{
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'u': sb.Append((char)Convert.ToInt32(s.Substring(i, 4), 16)); i += 4; break;
					// Strict JSON allows only the listed escapes plus \", \\ and \/. This stub
					// keeps the character after any other backslash instead of rejecting it.
					default: sb.Append(e); break;
				}
			}
		}

		/// <summary>Writes a value of the kinds Parse gives (and ints, and dictionaries) as JSON text.</summary>
		public static string Write(object value)
		{
			var sb = new StringBuilder();
			Write(sb, value);
			return sb.ToString();
		}

		static void Write(StringBuilder sb, object value)
		{
			if (value == null) { sb.Append("null"); return; }
			if (value is string) { WriteString(sb, (string)value); return; }
			if (value is bool) { sb.Append((bool)value ? "true" : "false"); return; }
			if (value is IEnumerable<KeyValuePair<string, object>>)
			{
				sb.Append('{');
				bool first = true;
				foreach (var pair in (IEnumerable<KeyValuePair<string, object>>)value)
				{
					if (!first) sb.Append(',');
					first = false;
					WriteString(sb, pair.Key);
					sb.Append(':');
					Write(sb, pair.Value);
				}
				sb.Append('}');
				return;
			}
			if (value is System.Collections.IEnumerable)
			{
				sb.Append('[');
				bool first = true;
				foreach (object item in (System.Collections.IEnumerable)value)
				{
					if (!first) sb.Append(',');
					first = false;
					Write(sb, item);
				}
				sb.Append(']');
				return;
			}
			sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
		}

		static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}
	}
}
