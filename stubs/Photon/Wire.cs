// Replacement of Photon's client library (PUN): the wire format shared with stubs/PhotonServer. Messages are JSON
// objects, one per line. Values in Hashtables and RPC arguments carry a type tag ({"t":"int","v":5}) so that an
// int comes back as an int and an int[] as an int[]; a PhotonPlayer travels as its actor number.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;
using UnityEngine;

internal static class Wire
{
	private static readonly Dictionary<Type, string> s_Tags = new Dictionary<Type, string>
	{
		{ typeof(int), "int" }, { typeof(long), "long" }, { typeof(short), "short" }, { typeof(byte), "byte" },
		{ typeof(float), "float" }, { typeof(double), "double" }, { typeof(bool), "bool" }, { typeof(string), "string" },
		{ typeof(object), "object" }, { typeof(PhotonPlayer), "player" }, { typeof(ExitGames.Client.Photon.Hashtable), "hashtable" },
		{ typeof(Vector2), "v2" }, { typeof(Vector3), "v3" }, { typeof(Quaternion), "q" },
	};

	private static Dictionary<string, Type> s_Types;

	public static JsonNode Encode(object value)
	{
		if (value == null)
			return null;
		Type type = value.GetType();
		if (value is PhotonPlayer)
			return Tagged("player", JsonValue.Create(((PhotonPlayer)value).ID));
		if (type.IsEnum)
		{
			JsonObject e = Tagged("enum", JsonValue.Create(Convert.ToInt64(value, CultureInfo.InvariantCulture)));
			e["type"] = type.AssemblyQualifiedName;
			return e;
		}
		switch (value)
		{
			case int i: return Tagged("int", JsonValue.Create(i));
			case long l: return Tagged("long", JsonValue.Create(l));
			case short s: return Tagged("short", JsonValue.Create(s));
			case byte b: return Tagged("byte", JsonValue.Create(b));
			case bool b: return Tagged("bool", JsonValue.Create(b));
			case string s: return Tagged("string", JsonValue.Create(s));
			case float f: return Tagged("float", Number(f));
			case double d: return Tagged("double", Number(d));
			case Vector2 v: return Tagged("v2", new JsonArray(Number(v.x), Number(v.y)));
			case Vector3 v: return Tagged("v3", new JsonArray(Number(v.x), Number(v.y), Number(v.z)));
			case Quaternion q: return Tagged("q", new JsonArray(Number(q.x), Number(q.y), Number(q.z), Number(q.w)));
			case ExitGames.Client.Photon.Hashtable h: return Tagged("hashtable", EncodeTable(h));
		}
		if (type.IsArray)
		{
			Type elementType = type.GetElementType();
			JsonArray items = new JsonArray();
			foreach (object item in (Array)value)
				items.Add(Encode(item));
			JsonObject a = Tagged("array", items);
			string tag;
			if (s_Tags.TryGetValue(elementType, out tag))
				a["e"] = tag;
			else
				a["etype"] = elementType.AssemblyQualifiedName;
			return a;
		}
		Debug.LogWarning("Photon: cannot serialize a value of type " + type + "; it is sent as its text.");
		return Tagged("string", JsonValue.Create(value.ToString()));
	}

	public static object Decode(JsonNode node)
	{
		if (node == null)
			return null;
		JsonObject o = node as JsonObject;
		if (o == null)
			return null;
		string t = (string)o["t"];
		JsonNode v = o["v"];
		switch (t)
		{
			case "int": return (int)v;
			case "long": return (long)v;
			case "short": return (short)v;
			case "byte": return (byte)v;
			case "bool": return (bool)v;
			case "string": return (string)v;
			case "float": return (float)ToDouble(v);
			case "double": return ToDouble(v);
			case "v2": return new Vector2((float)ToDouble(v[0]), (float)ToDouble(v[1]));
			case "v3": return new Vector3((float)ToDouble(v[0]), (float)ToDouble(v[1]), (float)ToDouble(v[2]));
			case "q": return new Quaternion((float)ToDouble(v[0]), (float)ToDouble(v[1]), (float)ToDouble(v[2]), (float)ToDouble(v[3]));
			case "player": return PhotonNetwork.FindPlayer((int)v);
			case "hashtable": return DecodeTable(v as JsonArray);
			case "enum":
			{
				Type enumType = FindType((string)o["type"]);
				long raw = (long)v;
				return enumType != null ? Enum.ToObject(enumType, raw) : (int)raw;
			}
			case "array":
			{
				Type elementType = o["e"] != null ? TagType((string)o["e"]) : FindType((string)o["etype"]);
				if (elementType == null)
					elementType = typeof(object);
				JsonArray items = v as JsonArray;
				Array array = Array.CreateInstance(elementType, items == null ? 0 : items.Count);
				for (int i = 0; i < array.Length; i++)
				{
					object item = Decode(items[i]);
					object converted;
					if (PhotonNetwork.TryConvert(item, elementType, out converted))
						array.SetValue(converted, i);
				}
				return array;
			}
		}
		return null;
	}

	public static JsonArray EncodeTable(IDictionary table)
	{
		JsonArray pairs = new JsonArray();
		if (table == null)
			return pairs;
		foreach (DictionaryEntry entry in table)
			pairs.Add(new JsonArray(Encode(entry.Key), Encode(entry.Value)));
		return pairs;
	}

	public static ExitGames.Client.Photon.Hashtable DecodeTable(JsonArray pairs)
	{
		ExitGames.Client.Photon.Hashtable table = new ExitGames.Client.Photon.Hashtable();
		if (pairs == null)
			return table;
		foreach (JsonNode pair in pairs)
		{
			object key = Decode(pair[0]);
			if (key != null)
				table[key] = Decode(pair[1]);
		}
		return table;
	}

	public static JsonArray EncodeArgs(object[] args)
	{
		JsonArray list = new JsonArray();
		if (args != null)
			foreach (object arg in args)
				list.Add(Encode(arg));
		return list;
	}

	public static object[] DecodeArgs(JsonArray list)
	{
		if (list == null)
			return new object[0];
		object[] args = new object[list.Count];
		for (int i = 0; i < args.Length; i++)
			args[i] = Decode(list[i]);
		return args;
	}

	private static JsonObject Tagged(string tag, JsonNode value)
	{
		JsonObject o = new JsonObject();
		o["t"] = tag;
		o["v"] = value;
		return o;
	}

	private static JsonNode Number(double d)
	{
		if (double.IsNaN(d) || double.IsInfinity(d))
			return JsonValue.Create(d.ToString(CultureInfo.InvariantCulture));
		return JsonValue.Create(d);
	}

	private static double ToDouble(JsonNode v)
	{
		JsonValue value = v as JsonValue;
		string text;
		if (value != null && value.TryGetValue(out text))
			return double.Parse(text, CultureInfo.InvariantCulture);
		return (double)v;
	}

	private static Type TagType(string tag)
	{
		if (s_Types == null)
		{
			s_Types = new Dictionary<string, Type>();
			foreach (KeyValuePair<Type, string> pair in s_Tags)
				s_Types[pair.Value] = pair.Key;
		}
		Type type;
		s_Types.TryGetValue(tag, out type);
		return type;
	}

	private static Type FindType(string name)
	{
		if (string.IsNullOrEmpty(name))
			return null;
		Type type = Type.GetType(name, false);
		if (type != null)
			return type;
		string shortName = name.Split(',')[0].Trim();
		foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
		{
			type = assembly.GetType(shortName, false);
			if (type != null)
				return type;
		}
		return null;
	}
}
