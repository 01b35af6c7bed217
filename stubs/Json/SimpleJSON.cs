// Stand-in for the SimpleJSON library (not here): JSON.Parse and the JSONNode members the game reads
// (indexers by key and position, Value, AsInt, Count). A missing key or position reads as an empty node.
using System.Collections.Generic;
using System.Globalization;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string text)
		{
			return new JSONNode(StandIn.MiniJson.Parse(text));
		}
	}

	public class JSONNode
	{
		private readonly object value;

		internal JSONNode(object value)
		{
			this.value = value;
		}

		public JSONNode this[string key]
		{
			get
			{
				var obj = value as List<KeyValuePair<string, object>>;
				if (obj != null)
				{
					foreach (var pair in obj)
					{
						if (pair.Key == key) return new JSONNode(pair.Value);
					}
				}
				return new JSONNode(null);
			}
		}

		public JSONNode this[int index]
		{
			get
			{
				var list = value as List<object>;
				if (list != null && index >= 0 && index < list.Count) return new JSONNode(list[index]);
				return new JSONNode(null);
			}
		}

		public int Count
		{
			get
			{
				if (value is List<object>) return ((List<object>)value).Count;
				if (value is List<KeyValuePair<string, object>>) return ((List<KeyValuePair<string, object>>)value).Count;
				return 0;
			}
		}

		public string Value
		{
			get
			{
				if (value is string) return (string)value;
				if (value is double) return ((double)value).ToString(CultureInfo.InvariantCulture);
				if (value is bool) return (bool)value ? "true" : "false";
				return string.Empty;
			}
		}

		public int AsInt
		{
			get
			{
				double d;
				if (value is double) return (int)(double)value;
				if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return (int)d;
				return 0;
			}
		}
	}
}
