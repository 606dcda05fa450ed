using System;
using System.Text;
using UnityEngine;

namespace AldaRex {
	/// <summary>
	/// The application's settings. The web server's address comes from the GAME_SERVER_URL setting.
	/// </summary>
	public class PR_Config {
		private static PR_Config s_Instance = null;

		public static PR_Config instance {
			get {
				if (s_Instance == null) {
					s_Instance = new PR_Config();
				}
				return s_Instance;
			}
		}

		public static PR_Config Instance {
			get { return instance; }
		}

		public static bool bReleaseVersion = true;
		public static int versionCode = 1;
		public static int REMOVE_FORCE_VERSION = 0;
		public static string ServerLocale = "mm";
		public static string SecretCode = "shankoemee";
		public static string Platform = "android";

		public string appSKU = "shankoemee_tournaments";
		public int curBundleVersion = 1;

		/// <summary>
		/// The web server's address without a trailing slash, read from GAME_SERVER_URL each time.
		/// </summary>
		public static string ServerURL {
			get {
				string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
				if (string.IsNullOrEmpty(url)) {
					Debug.Log("GAME_SERVER_URL is not set");
					return string.Empty;
				}
				return url.TrimEnd('/');
			}
		}

		static readonly string s_IDCharacters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
		static System.Random s_Random = new System.Random();

		/// <summary>
		/// A random code of the given length (capital letters and digits, no look-alikes).
		/// </summary>
		public static string GenerateUniqueID(int length) {
			StringBuilder id = new StringBuilder(length);
			for (int i = 0; i < length; i++) {
				id.Append(s_IDCharacters[s_Random.Next(s_IDCharacters.Length)]);
			}
			return id.ToString();
		}
	}
}
