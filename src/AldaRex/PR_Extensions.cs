/*
 * Extension methods that let JSON containers be used fluently: conversions between Hashtable,
 * JObject, JSON text and typed lists, plus thin wrappers that forward to PR_Utility's lenient
 * readers. On missing or undecodable input the conversions return empty containers rather than
 * null, so callers can chain calls without null checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	/// <summary>
	/// Extension forms of the JSON helpers.
	/// </summary>
	public static class PR_Extensions {
		public static string toJson(this Hashtable data) {
			return JsonConvert.SerializeObject(data);
		}

		public static Hashtable toHashtable(this JObject data) {
			if (data == null)
				return new Hashtable();
			// The JObject is written out as compact text and decoded again by MiniJSONL, so the
			// table holds MiniJSONL's own value types rather than JTokens. A decode that is not an
			// object yields an empty table.
			Hashtable table = MiniJSONL.jsonDecode(data.ToString(Formatting.None)) as Hashtable;
			return table != null ? table : new Hashtable();
		}

		public static Hashtable toHashtable(this string json) {
			Hashtable table = MiniJSONL.jsonDecode(json) as Hashtable;
			return table != null ? table : new Hashtable();
		}

		public static List<string> toList(this ArrayList list) {
			return toList<string>(list);
		}

		/// <summary>
		/// Items keep their order. An item that is neither a T nor a JValue wrapping a T is
		/// skipped, except when T is string: then any non-null item becomes its ToString text. For
		/// example, the JArray ["a", 3] read as strings gives ["a", "3"].
		/// </summary>
		public static List<T> toList<T>(this IEnumerable list) {
			List<T> result = new List<T>();
			if (list == null)
				return result;
			foreach (object item in list) {
				if (item is T)
					result.Add((T)item);
				else if (item is JValue && ((JValue)item).Value is T)
					result.Add((T)((JValue)item).Value);
				else if (item != null && typeof(T) == typeof(string))
					result.Add((T)(object)item.ToString());
			}
			return result;
		}

		public static string ParseString(this Hashtable data, string key) {
			return PR_Utility.ParseString(data, key);
		}

		public static string ParseString(this JObject data, string key, bool bLogMissing = false) {
			return PR_Utility.ParseString(data, key, bLogMissing);
		}

		/// <summary>
		/// The time from now until this UTC date as hours:minutes:seconds, 00:00:00 once it has passed.
		/// </summary>
		public static string toHumanReadableTimeLeft(this DateTime date) {
			TimeSpan left = date - DateTime.UtcNow;
			if (left < TimeSpan.Zero)
				left = TimeSpan.Zero;
			// TotalHours fills the first field so spans over a day keep counting hours: 26 h 5 min
			// 9 s shows as 26:05:09.
			return string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
		}

		public static int ParseInt(this JObject data, string key) {
			return PR_Utility.ParseInt(data, key);
		}

		public static JObject ParseHashtable(this JObject data, string key) {
			return PR_Utility.ParseHashtable(data, key);
		}

		public static JArray ParseArray(this JObject data, string key, int startIndex = 0) {
			return PR_Utility.ParseArray(data, key, startIndex);
		}
	}
}
