// Stand-in for the Unity engine: PlayerPrefs kept in a JSON file in the folder named by PREFS_DIR (default ./.prefs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public class PlayerPrefsException : Exception { public PlayerPrefsException(string error) : base(error) { } }

	public static class PlayerPrefs
	{
		static readonly object s_Lock = new object();
		static Dictionary<string, KeyValuePair<char, string>> s_Values;  // key -> (type i/f/s, value)
		static string s_File;

		static string FilePath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("PREFS_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), ".prefs");
				return Path.Combine(dir, "playerprefs.json");
			}
		}

		static Dictionary<string, KeyValuePair<char, string>> Values
		{
			get
			{
				string file = FilePath;
				if (s_Values != null && s_File == file) return s_Values;
				s_File = file;
				s_Values = new Dictionary<string, KeyValuePair<char, string>>();
				try
				{
					if (File.Exists(file))
					{
						using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
							foreach (JsonProperty p in doc.RootElement.EnumerateObject())
							{
								string t = p.Value.GetProperty("t").GetString();
								s_Values[p.Name] = new KeyValuePair<char, string>(string.IsNullOrEmpty(t) ? 's' : t[0], p.Value.GetProperty("v").GetString());
							}
					}
				}
				catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not read " + file + ": " + e.Message); }
				return s_Values;
			}
		}

		internal static void Unload() { lock (s_Lock) { s_Values = null; s_File = null; } }

		static void Write()
		{
			string file = FilePath;
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			Dictionary<string, Dictionary<string, string>> stored = new Dictionary<string, Dictionary<string, string>>();
			foreach (KeyValuePair<string, KeyValuePair<char, string>> p in s_Values)
				stored[p.Key] = new Dictionary<string, string> { { "t", p.Value.Key.ToString() }, { "v", p.Value.Value } };
			string tmp = file + ".tmp";
			File.WriteAllText(tmp, JsonSerializer.Serialize(stored, new JsonSerializerOptions { WriteIndented = true }));
			File.Move(tmp, file, true);
		}

		static void Set(string key, char type, string value)
		{
			if (key == null) throw new ArgumentNullException("key");
			lock (s_Lock)
			{
				Values[key] = new KeyValuePair<char, string>(type, value ?? "");
				// Each change rewrites the whole file at once through a temporary file, where
				// Unity keeps changes in memory until Save or quit.
				try { Write(); } catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not save: " + e.Message); }
			}
		}

		static bool TryGet(string key, char type, out string value)
		{
			lock (s_Lock)
			{
				KeyValuePair<char, string> v;
				if (key != null && Values.TryGetValue(key, out v) && v.Key == type) { value = v.Value; return true; }
			}
			value = null;
			return false;
		}

		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, 's', value); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string s; int v; return TryGet(key, 'i', out s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { string s; float v; return TryGet(key, 'f', out s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string s; return TryGet(key, 's', out s) ? s : defaultValue; }
		public static bool HasKey(string key) { lock (s_Lock) return key != null && Values.ContainsKey(key); }
		public static void DeleteKey(string key)
		{
			lock (s_Lock)
			{
				if (key != null && Values.Remove(key)) { try { Write(); } catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not save: " + e.Message); } }
			}
		}
		public static void DeleteAll()
		{
			lock (s_Lock)
			{
				Values.Clear();
				try { Write(); } catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not save: " + e.Message); }
			}
		}
		/// <summary>
		/// Does nothing here because every set and delete already wrote the file; in Unity this
		/// call is what writes pending changes to disk.
		/// </summary>
		public static void Save() { }
	}
}
