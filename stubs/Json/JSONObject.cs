// Stand-in for the JSONObject library (not here), with the members its two users call: PaymentWallManager
// (new JSONObject(text), GetField, HasField, str, n, list, Create, Add, ToString) and CouponID
// (JSONObject.Parse, the string indexer, reading a field as a string).
using System.Collections.Generic;
using System.Globalization;

public class JSONObject
{
	enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	Type type = Type.NULL;
	List<string> keys;
	bool b;

	/// <summary>The items of an array, or the values of an object's fields.</summary>
	public List<JSONObject> list;
	public string str;
	public float n;

	public JSONObject()
	{
	}

	public JSONObject(string text)
	{
		From(StandIn.MiniJson.Parse(text));
	}

	JSONObject(object value)
	{
		From(value);
	}

	public static JSONObject Create()
	{
		return new JSONObject();
	}

	public static JSONObject Parse(string text)
	{
		return new JSONObject(text);
	}

	void From(object value)
	{
		if (value == null)
		{
			type = Type.NULL;
		}
		else if (value is string)
		{
			type = Type.STRING;
			str = (string)value;
		}
		else if (value is double)
		{
			type = Type.NUMBER;
			n = (float)(double)value;
		}
		else if (value is bool)
		{
			type = Type.BOOL;
			b = (bool)value;
		}
		else if (value is List<KeyValuePair<string, object>>)
		{
			type = Type.OBJECT;
			list = new List<JSONObject>();
			keys = new List<string>();
			foreach (var pair in (List<KeyValuePair<string, object>>)value)
			{
				keys.Add(pair.Key);
				list.Add(new JSONObject(pair.Value));
			}
		}
		else
		{
			type = Type.ARRAY;
			list = new List<JSONObject>();
			foreach (object item in (List<object>)value)
			{
				list.Add(new JSONObject(item));
			}
		}
	}

	public JSONObject GetField(string name)
	{
		if (type == Type.OBJECT)
		{
			int i = keys.IndexOf(name);
			if (i >= 0) return list[i];
		}
		return null;
	}

	public bool HasField(string name)
	{
		return type == Type.OBJECT && keys.Contains(name);
	}

	public JSONObject this[string name]
	{
		get { return GetField(name); }
	}

	/// <summary>Adds a string to this array (a null object becomes an empty array first).</summary>
	public void Add(string value)
	{
		if (type == Type.NULL)
		{
			type = Type.ARRAY;
			list = new List<JSONObject>();
		}
		JSONObject item = new JSONObject();
		item.type = Type.STRING;
		item.str = value;
		list.Add(item);
	}

	/// <summary>The field read as text: a string's own text, a number or bool as written, else null.</summary>
	public static implicit operator string(JSONObject o)
	{
		if (ReferenceEquals(o, null)) return null;
		switch (o.type)
		{
			case Type.STRING: return o.str;
			case Type.NUMBER: return o.n.ToString(CultureInfo.InvariantCulture);
			case Type.BOOL: return o.b ? "true" : "false";
			default: return null;
		}
	}

	public override string ToString()
	{
		return StandIn.MiniJson.Write(ToValue());
	}

	object ToValue()
	{
		switch (type)
		{
			case Type.STRING: return str;
			case Type.NUMBER: return (double)n;
			case Type.BOOL: return b;
			case Type.OBJECT:
				var obj = new List<KeyValuePair<string, object>>();
				for (int i = 0; i < keys.Count; i++) obj.Add(new KeyValuePair<string, object>(keys[i], list[i].ToValue()));
				return obj;
			case Type.ARRAY:
				var items = new List<object>();
				foreach (JSONObject item in list) items.Add(item.ToValue());
				return items;
			default: return null;
		}
	}
}
