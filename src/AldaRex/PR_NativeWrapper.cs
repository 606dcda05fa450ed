using UnityEngine;
using NativePlugin;

namespace AldaRex {
	/// <summary>
	/// The game's door to the phone's native side (permissions, network country, app version, payments
	/// set-up, SMS, app settings). Every call hands on to the native plug-in.
	/// </summary>
	public class PR_NativeWrapper {

		public static void Initialise(string appId, string appName) {
			NativeBridge.Initialise(appId, appName);
		}

		public static void InitialiseCODAPayment(string apiKey, string environment, string country, string currency, short countryCode, short currencyCode) {
			NativeBridge.InitialiseCODAPayment(apiKey, environment, country, currency, countryCode, currencyCode);
		}

		// an AndroidPermissions.StatusResponse value
		public static int GetPermissionStatus(string permission) {
			return NativeBridge.GetPermissionStatus(permission);
		}

		public static void RequestPermission(string permission) {
			NativeBridge.RequestPermission(permission);
		}

		// the ISO code of the mobile network's country, lower case ("mm" for Myanmar)
		public static string NetworkCountryISO {
			get { return NativeBridge.NetworkCountryISO; }
		}

		public static bool IsDeviceRooted() {
			return NativeBridge.IsRooted;
		}

		public static string GetCurAppVersion() {
			return NativeBridge.GetCurAppVersion();
		}

		// the app's version code, compared with the server's bundle_code
		public static double GetCurAppBundleVersion() {
			return NativeBridge.GetCurAppVersionCode();
		}

		public static void GotoAppSettings() {
			NativeBridge.OpenAppSettings();
		}

		public static void SendSMS(string phoneNumber, string message) {
			NativeBridge.SendSMS(phoneNumber, message);
		}
	}
}
