using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	/// <summary>
	/// Reads typed values out of the server's JSON (JObject, or the Hashtable that MiniJSONL gives).
	/// A missing key or a value of another kind gives the type's empty value, never an exception.
	/// </summary>
	public static class PR_Utility {

		//////////////////////////////////////////////////////////////////////////////////
		// JObject
		//////////////////////////////////////////////////////////////////////////////////
		static JToken Token(JObject data, string key) {
			// Folds a missing key, a JSON null and an undefined token into one null result, so
			// callers need only one check.
			if (data == null || key == null)
				return null;
			JToken token = data[key];
			if (token == null || token.Type == JTokenType.Null || token.Type == JTokenType.Undefined)
				return null;
			return token;
		}

		/// <summary>
		/// bLogMissing: log when the key is absent.
		/// </summary>
		public static string ParseString(JObject data, string key, bool bLogMissing = false) {
			JToken token = Token(data, key);
			if (token == null) {
				if (bLogMissing)
					UnityEngine.Debug.Log("Missing value : " + key);
				return string.Empty;
			}
			// Strings come back as they are. Dates are written in round-trip ISO form with the
			// invariant culture, so a value the JSON reader already turned into a DateTime still
			// reads as text.
			if (token.Type == JTokenType.String)
				return (string)token;
			if (token.Type == JTokenType.Date)
				return ((DateTime)token).ToString("o", CultureInfo.InvariantCulture);
			// Objects and arrays come back as compact JSON, for example {"a":1}.
			if (token.Type == JTokenType.Object || token.Type == JTokenType.Array)
				return token.ToString(Newtonsoft.Json.Formatting.None);
			// Numbers and booleans use the invariant culture, so 2.5 gives "2.5" on any device
			// locale; true gives "True".
			return Convert.ToString(((JValue)token).Value, CultureInfo.InvariantCulture);
		}

		public static int ParseInt(JObject data, string key) {
			// Narrowed from long without a range check, so values outside the int range wrap
			// around: 4294967297 becomes 1.
			return (int)ParseLong(data, key);
		}

		public static long ParseLong(JObject data, string key) {
			JToken token = Token(data, key);
			// Only a JValue carries a scalar. An object or array token passes null to ToLong and
			// reads as 0.
			return token == null ? 0 : ToLong(token is JValue ? ((JValue)token).Value : null);
		}

		public static float ParseFloat(JObject data, string key) {
			return (float)ParseDouble(data, key);
		}

		public static double ParseDouble(JObject data, string key) {
			JToken token = Token(data, key);
			return token == null ? 0 : ToDouble(token is JValue ? ((JValue)token).Value : null);
		}

		public static bool ParseBool(JObject data, string key) {
			JToken token = Token(data, key);
			// A missing key is false.
			return token != null && ToBool(token is JValue ? ((JValue)token).Value : null);
		}

		/// <summary>
		/// The nested object (an empty one when absent, or a JSON text of an object).
		/// </summary>
		public static JObject ParseHashtable(JObject data, string key) {
			JToken token = Token(data, key);
			// Accepts a real nested object or a string holding object JSON. Text that does not
			// parse falls through to the empty object.
			if (token is JObject)
				return (JObject)token;
			if (token != null && token.Type == JTokenType.String) {
				try {
					return JObject.Parse((string)token);
				} catch (Exception) {
				}
			}
			return new JObject();
		}

		/// <summary>
		/// The nested array from startIndex on (an empty one when absent).
		/// </summary>
		public static JArray ParseArray(JObject data, string key, int startIndex = 0) {
			JToken token = Token(data, key);
			JArray array = token as JArray;
			if (array == null && token != null && token.Type == JTokenType.String) {
				try {
					array = JArray.Parse((string)token);
				} catch (Exception) {
				}
			}
			if (array == null)
				return new JArray();
			// With startIndex 0 or less, the array inside data itself is returned, so edits to it
			// change the source. Otherwise a new array holds the items from startIndex on:
			// startIndex 2 on five items keeps items 2 to 4, and a startIndex past the end gives
			// an empty array.
			if (startIndex <= 0)
				return array;
			JArray rest = new JArray();
			for (int i = startIndex; i < array.Count; i++)
				rest.Add(array[i]);
			return rest;
		}

		/// <summary>
		/// A date given as ISO text (kept as UTC) or as Unix seconds; DateTime.MinValue when absent.
		/// </summary>
		public static DateTime ParseDate(JObject data, string key) {
			JToken token = Token(data, key);
			if (token == null)
				return DateTime.MinValue;
			// Date tokens come from the JSON reader's own date parsing and are converted to UTC.
			// Any other token goes to ToDate as a raw value.
			if (token.Type == JTokenType.Date)
				return ((DateTime)token).ToUniversalTime();
			return ToDate(((JValue)token).Value);
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Hashtable
		//////////////////////////////////////////////////////////////////////////////////
		public static string ParseString(Hashtable data, string key, bool bLogMissing = false) {
			// A key that is present with a null value counts as missing, as Token does for a
			// JObject.
			if (data == null || key == null || !data.ContainsKey(key) || data[key] == null) {
				if (bLogMissing)
					UnityEngine.Debug.Log("Missing value : " + key);
				return string.Empty;
			}
			object value = data[key];
			// Nested MiniJSONL tables and lists are written back as JSON text, matching the
			// JObject overload.
			if (value is Hashtable || value is ArrayList)
				return Newtonsoft.Json.JsonConvert.SerializeObject(value);
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public static int ParseInt(Hashtable data, string key) {
			return (int)ParseLong(data, key);
		}

		public static long ParseLong(Hashtable data, string key) {
			// A key present with a null value reaches ToLong, which returns 0.
			if (data == null || key == null || !data.ContainsKey(key))
				return 0;
			return ToLong(data[key]);
		}

		public static double ParseDouble(Hashtable data, string key) {
			if (data == null || key == null || !data.ContainsKey(key))
				return 0;
			return ToDouble(data[key]);
		}

		public static bool ParseBool(Hashtable data, string key) {
			if (data == null || key == null || !data.ContainsKey(key))
				return false;
			return ToBool(data[key]);
		}

		public static Hashtable ParseHashtable(Hashtable data, string key) {
			if (data == null || key == null || !data.ContainsKey(key))
				return new Hashtable();
			// A value of any other type gives an empty table rather than null.
			Hashtable value = data[key] as Hashtable;
			return value != null ? value : new Hashtable();
		}

		public static DateTime ParseDate(Hashtable data, string key) {
			if (data == null || key == null || !data.ContainsKey(key) || data[key] == null)
				return DateTime.MinValue;
			return ToDate(data[key]);
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Others
		//////////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// "just now", "5 minutes ago", "3 hours ago", "2 days ago", else the date. bUtc: the time is
		/// in UTC.
		/// </summary>
		public static string GetPrettyDate(DateTime time, bool bUtc) {
			// The clock matches the kind of time passed in: comparing a UTC time with local now
			// would be off by the time-zone offset.
			TimeSpan span = (bUtc ? DateTime.UtcNow : DateTime.Now) - time;
			// The thresholds cascade and truncate. 90 seconds gives "1 minutes ago", 90 minutes
			// gives "1 hours ago", 25 hours gives "1 days ago" and 6.9 days gives "6 days ago". A
			// time in the future gives a negative span and "just now".
			if (span.TotalMinutes < 1)
				return "just now";
			if (span.TotalHours < 1)
				return string.Format("{0} minutes ago", (int)span.TotalMinutes);
			if (span.TotalDays < 1)
				return string.Format("{0} hours ago", (int)span.TotalHours);
			if (span.TotalDays < 7)
				return string.Format("{0} days ago", (int)span.TotalDays);
			// From seven days on, the date is shown in the current culture's short form.
			return time.ToShortDateString();
		}

		/// <summary>
		/// Puts the separator only between items: [1,2,3] with ", " gives "1, 2, 3". A null array
		/// gives an empty string, and null items add nothing.
		/// </summary>
		public static string GetSeperatedValues<T>(T[] values, string separator) {
			if (values == null)
				return string.Empty;
			StringBuilder text = new StringBuilder();
			for (int i = 0; i < values.Length; i++) {
				if (i > 0)
					text.Append(separator);
				text.Append(values[i]);
			}
			return text.ToString();
		}

		static long ToLong(object value) {
			if (value == null)
				return 0;
			if (value is bool)
				return ((bool)value) ? 1 : 0;
			// Text is tried as an integer first, then as a float truncated toward zero: "42" gives
			// 42 and "3.9" gives 3. Any other text gives 0.
			if (value is string) {
				long l;
				if (long.TryParse((string)value, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
					return l;
				double d;
				if (double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
					return (long)d;
				return 0;
			}
			try {
				// Floating values are truncated toward zero first, because Convert.ToInt64 alone
				// rounds to the nearest even number (2.5 to 2, 3.5 to 4). A type it cannot
				// convert, or a value out of range, gives 0.
				return Convert.ToInt64(value is double || value is float ? Math.Truncate(Convert.ToDouble(value)) : value, CultureInfo.InvariantCulture);
			} catch (Exception) {
				return 0;
			}
		}

		static double ToDouble(object value) {
			if (value == null)
				return 0;
			if (value is string) {
				double d;
				return double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
			}
			try {
				return Convert.ToDouble(value, CultureInfo.InvariantCulture);
			} catch (Exception) {
				return 0;
			}
		}

		static bool ToBool(object value) {
			if (value is bool)
				return (bool)value;
			// Only "true" in any letter case, or "1", is true; "yes" and "2" are false.
			if (value is string)
				return ((string)value).ToLowerInvariant() == "true" || (string)value == "1";
			// A number is true when its truncated value is non-zero, so 0.5 is false.
			return ToLong(value) != 0;
		}

		static DateTime ToDate(object value) {
			if (value is DateTime)
				return ((DateTime)value).ToUniversalTime();
			if (value is string) {
				DateTime date;
				// Text without an offset is taken as UTC, and the result always has kind UTC.
				if (DateTime.TryParse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out date))
					return date;
				return DateTime.MinValue;
			}
			if (value == null || value is bool)
				return DateTime.MinValue;
			// Any other value is read as Unix seconds: 86400 gives one day after the Unix epoch. A
			// value outside the supported range throws.
			return DateTimeOffset.FromUnixTimeSeconds(ToLong(value)).UtcDateTime;
		}

		/// <summary>
		/// Five cards of consecutive points among the cards (the Ace also counts after the King);
		/// highestCard is the top card of the highest such run.
		/// </summary>
		public static bool IsSequential(Card[] cards, ref Card highestCard) {
			// Keeps the first card seen for each point value. Null cards, cards with points of
			// zero or less, and duplicate points are skipped, so none of them can add to a run.
			Dictionary<int, Card> byPoints = new Dictionary<int, Card>();
			foreach (Card card in cards) {
				if (card != null && card.points > 0 && !byPoints.ContainsKey(card.points))
					byPoints[card.points] = card;
			}
			// Points 1 is copied to 14, so that card can close a run after 13 as well as open the
			// lowest run, 1 to 5.
			if (byPoints.ContainsKey(1))
				byPoints[14] = byPoints[1];
			// Tops are tried from 14 down to 5, so the first complete five-point window found is
			// the highest. With points 1 to 6, the run 2 to 6 wins over 1 to 5 and highestCard is
			// the 6.
			for (int top = 14; top >= 5; top--) {
				bool run = true;
				for (int p = top; p > top - 5; p--) {
					if (!byPoints.ContainsKey(p)) {
						run = false;
						break;
					}
				}
				if (run) {
					highestCard = byPoints[top];
					return true;
				}
			}
			// highestCard is left unchanged when no run exists.
			return false;
		}
	}
}
