using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	/// <summary>
	/// Requests that could not reach the server are kept, one JSON line each
	/// ({"cache_type", "data"}), in cache files under the persistent data folder, and sent again once
	/// the session is authorised.
	/// </summary>
	public class PR_OfflineCacheManager : MonoBehaviour {
		static readonly string[] s_CacheFiles = { "level-caches.data" };

		private static PR_OfflineCacheManager s_Instance = null;

		public static PR_OfflineCacheManager instance {
			get {
				if (s_Instance == null) {
					s_Instance = FindObjectOfType(typeof(PR_OfflineCacheManager)) as PR_OfflineCacheManager;
					if (s_Instance == null) {
						GameObject go = new GameObject("PR_OfflineCacheManager");
						DontDestroyOnLoad(go);
						s_Instance = go.AddComponent<PR_OfflineCacheManager>();
					}
				}
				return s_Instance;
			}
		}

		void OnApplicationQuit() {
			s_Instance = null;
		}

		static string CachePath(string fileName) {
			return Path.Combine(Application.persistentDataPath, fileName);
		}

		public static void AddToOfflineCache(string fileName, string json) {
			File.AppendAllText(CachePath(fileName), json + "\n");
		}

		/// <summary>
		/// Sends every kept request and empties the cache files.
		/// </summary>
		public void SyncAllOfflineCaches() {
			foreach (string fileName in s_CacheFiles) {
				string path = CachePath(fileName);
				if (!File.Exists(path))
					continue;
				string[] lines = File.ReadAllLines(path);
				File.Delete(path);
				foreach (string line in lines) {
					Hashtable cache = MiniJSONL.jsonDecode(line) as Hashtable;
					if (cache == null)
						continue;
					if (PR_Utility.ParseString(cache, "cache_type") == "level_scores") {
						Hashtable data = PR_Utility.ParseHashtable(cache, "data");
						PR_Resource.AddAppDetails(ref data);
						PR_Resource.Post("/player/level_scores", data, null);
					}
				}
			}
		}
	}
}
