/*
 * Decodes JSON through Json.NET into plain Hashtable and ArrayList trees and encodes objects back
 * with JsonConvert; jsonDecode reads one token and ToObject converts it recursively.
 */
using System;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// MiniJSON variant that decodes to Hashtable (objects), ArrayList (arrays), string, long, double,
/// bool and null. A text that is not JSON decodes to null.
/// </summary>
public static class MiniJSONL
{
	public static object jsonDecode(string json)
	{
		if (string.IsNullOrEmpty(json))
			return null;
		try
		{
			using (JsonTextReader reader = new JsonTextReader(new System.IO.StringReader(json)))
			{
				// Keeps date-like strings as strings rather than DateTime values.
				reader.DateParseHandling = DateParseHandling.None;
				JToken token = JToken.ReadFrom(reader);
				// Text after the first value, as in "1 2", makes the whole result null.
				if (reader.Read())
					return null;
				return ToObject(token);
			}
		}
		catch (Exception)
		{
			return null;
		}
	}

	public static string jsonEncode(object json)
	{
		return JsonConvert.SerializeObject(json);
	}

	static object ToObject(JToken token)
	{
		switch (token.Type)
		{
		case JTokenType.Object:
			Hashtable table = new Hashtable();
			foreach (JProperty property in ((JObject)token).Properties())
				table[property.Name] = ToObject(property.Value);
			return table;
		case JTokenType.Array:
			ArrayList list = new ArrayList();
			foreach (JToken item in (JArray)token)
				list.Add(ToObject(item));
			return list;
		case JTokenType.Integer:
			// An integer beyond the range of long makes this throw, and jsonDecode then returns
			// null.
			return Convert.ToInt64(((JValue)token).Value);
		case JTokenType.Float:
			return Convert.ToDouble(((JValue)token).Value);
		case JTokenType.Null:
		case JTokenType.Undefined:
			return null;
		default:
			return ((JValue)token).Value;
		}
	}
}
