// Replacement of Photon's client library (PUN): ExitGames.Client.Photon.Hashtable, the key/value table used for
// room and player properties. A missing key reads as null, as in Photon.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		public Hashtable() { }

		public Hashtable(int capacity) : base(capacity) { }

		public new object this[object key]
		{
			get
			{
				object value;
				TryGetValue(key, out value);
				return value;
			}
			set { base[key] = value; }
		}

		public object Clone()
		{
			Hashtable copy = new Hashtable();
			foreach (KeyValuePair<object, object> pair in this)
				copy[pair.Key] = pair.Value;
			return copy;
		}

		public static implicit operator Hashtable(System.Collections.Hashtable table)
		{
			if (table == null)
				return null;
			Hashtable copy = new Hashtable();
			foreach (System.Collections.DictionaryEntry entry in table)
				copy[entry.Key] = entry.Value;
			return copy;
		}

		public override string ToString()
		{
			List<string> parts = new List<string>();
			foreach (KeyValuePair<object, object> pair in this)
				parts.Add("(" + (pair.Key == null ? "null" : pair.Key.GetType().Name) + ")" + pair.Key + "=" + (pair.Value == null ? "null" : "(" + pair.Value.GetType().Name + ")" + pair.Value));
			return "{" + string.Join(", ", parts) + "}";
		}
	}
}
