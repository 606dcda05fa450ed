// Stand-in for the phone's native plug-in behind the game's PR_NativeWrapper: answers what an Android phone
// would. Settings: NATIVE_PERMISSIONS ("permission=granted|can_request|denied" or "=0|1|2", comma-separated,
// "*" for the rest; by default every permission can be requested), NATIVE_COUNTRY_ISO (default "mm"),
// NATIVE_DEVICE_ID (default derived from PREFS_DIR or the machine), NATIVE_APP_VERSION and
// NATIVE_APP_VERSION_CODE (default 1). The phone is not rooted. Payments (CODA, carrier and store billing)
// answer unpaid on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NativePlugin
{
	public static class NativeBridge
	{
		public const int PERMISSION_RESPONSE_GRANTED = 0;
		public const int PERMISSION_RESPONSE_CAN_REQUEST = 1;
		public const int PERMISSION_RESPONSE_DENIED = 2;

		static Dictionary<string, int> permissions;

		static Dictionary<string, int> Permissions
		{
			get
			{
				if (permissions != null) return permissions;
				permissions = new Dictionary<string, int>();
				string setting = Environment.GetEnvironmentVariable("NATIVE_PERMISSIONS") ?? string.Empty;
				foreach (string entry in setting.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string[] pair = entry.Split('=');
					if (pair.Length != 2) continue;
					string v = pair[1].Trim().ToLowerInvariant();
					int status = v == "granted" || v == "0" ? PERMISSION_RESPONSE_GRANTED
						: v == "denied" || v == "2" ? PERMISSION_RESPONSE_DENIED : PERMISSION_RESPONSE_CAN_REQUEST;
					permissions[pair[0].Trim()] = status;
				}
				return permissions;
			}
		}

		static string Setting(string name, string fallback)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? fallback : value;
		}

		public static void Initialise(string appId, string appName)
		{
			Debug.Log("Native: initialised for " + appId + " (" + appName + ")");
		}

		public static int GetPermissionStatus(string permission)
		{
			int status;
			if (Permissions.TryGetValue(permission, out status) || Permissions.TryGetValue("*", out status)) return status;
			return PERMISSION_RESPONSE_CAN_REQUEST;
		}

		// The user answers the permission dialog with "allow"; a permission denied for good stays denied.
		public static void RequestPermission(string permission)
		{
			if (GetPermissionStatus(permission) == PERMISSION_RESPONSE_DENIED)
			{
				Debug.Log("Native: permission " + permission + " is denied; no dialog shown");
				return;
			}
			Permissions[permission] = PERMISSION_RESPONSE_GRANTED;
			Debug.Log("Native: permission " + permission + " granted");
		}

		public static string NetworkCountryISO
		{
			get { return Setting("NATIVE_COUNTRY_ISO", "mm"); }
		}

		public static string DeviceID
		{
			get
			{
				string seed = Environment.GetEnvironmentVariable("PREFS_DIR") ?? Environment.MachineName;
				ulong hash = 14695981039346656037UL;
				foreach (char c in seed) hash = (hash ^ c) * 1099511628211UL;
				return Setting("NATIVE_DEVICE_ID", hash.ToString("x16"));
			}
		}

		public static bool IsRooted
		{
			get { return false; }
		}

		public static string GetCurAppVersion()
		{
			return Setting("NATIVE_APP_VERSION", "1");
		}

		public static int GetCurAppVersionCode()
		{
			int code;
			return int.TryParse(Environment.GetEnvironmentVariable("NATIVE_APP_VERSION_CODE"), out code) ? code : 1;
		}

		public static void ShowToast(string message)
		{
			Debug.Log("Native toast: " + message);
		}

		public static void OpenAppSettings()
		{
			Debug.Log("Native: app settings opened");
		}

		// Opens the phone's SMS app with the number and text filled in; the user sends it, or not.
		public static void SendSMS(string phoneNumber, string message)
		{
			Debug.Log("Native: SMS app opened for " + phoneNumber + ": " + message);
		}

		public static void InitialiseCODAPayment(string apiKey, string environment, string country, string currency, short countryCode, short currencyCode)
		{
			Debug.Log("Native: CODA payment set up for " + country + " (" + currency + ")");
		}

		// Any payment (method e.g. "coda", "mpt", "ooredoo", "mytel", "telenor", "store"): onResult(paid, message)
		// comes on the next frame and is always unpaid.
		public static void RequestPayment(string method, string productId, string phoneNumber, double amount, Action<bool, string> onResult)
		{
			Debug.Log("Native: payment " + method + " " + productId + " " + amount + " not made");
			if (onResult != null) Host.Post(() => onResult(false, "Payment not completed"));
		}
	}
}
