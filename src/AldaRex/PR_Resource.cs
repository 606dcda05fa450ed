using System;
using UnityEngine;
using System.Collections;
using System.Text;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	/// <summary>
	/// Base of the server records and the request helpers. Every answer of the game's web server is an
	/// object {"code": status, "data": object or array, ...}; the Load* parsers return the data part and
	/// give the status code (-1 when the body cannot be read).
	/// </summary>
	public class PR_Resource {
		public const int HTTP_OK = 200;

		public string my_id = string.Empty;
		public string id = string.Empty;
		public string title = string.Empty;
		public string description = string.Empty;
		public DateTime created_at;
		public DateTime updated_at;

		/// <summary>
		/// Caller's callback kept by requests that first handle the answer themselves.
		/// </summary>
		protected Func<WWW,int> callerCallback = null;

		static Runner s_Runner = null;

		public PR_Resource() {
		}

		public PR_Resource(JObject data) {
			SetData(data);
		}

		public string ID {
			get { return my_id; }
			set { my_id = value; }
		}

		public virtual void SetData(JObject data) {
			if (data == null)
				return;
			this.my_id = PR_Utility.ParseString(data, "_id");
			if (string.IsNullOrEmpty(this.my_id))
				this.my_id = PR_Utility.ParseString(data, "my_id");
			this.id = this.my_id;
			this.title = PR_Utility.ParseString(data, "title");
			this.description = PR_Utility.ParseString(data, "description");
			this.created_at = PR_Utility.ParseDate(data, "created_at");
			this.updated_at = PR_Utility.ParseDate(data, "updated_at");
		}

		public virtual void SetData(Hashtable data) {
			if (data == null)
				return;
			SetData(JObject.FromObject(data));
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Parsers
		//////////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// The data object of an answer as a Hashtable (the whole body when it has no "data" object).
		/// </summary>
		public static Hashtable LoadData(string text, out int statusCode) {
			Hashtable body = DecodeBody(text, out statusCode);
			if (body == null)
				return null;
			Hashtable data = body["data"] as Hashtable;
			return data != null ? data : body;
		}

		public static ArrayList LoadDataArray(string text, out int statusCode) {
			Hashtable body = DecodeBody(text, out statusCode);
			if (body == null)
				return null;
			ArrayList data = body["data"] as ArrayList;
			return data != null ? data : new ArrayList();
		}

		static Hashtable DecodeBody(string text, out int statusCode) {
			statusCode = -1;
			Hashtable body = MiniJSONL.jsonDecode(text) as Hashtable;
			if (body == null) {
				Debug.Log("Could not read the server's answer : " + text);
				return null;
			}
			statusCode = PR_Utility.ParseInt(body, "code");
			return body;
		}

		public static JObject LoadJData(string text, out int statusCode) {
			statusCode = -1;
			JObject body = ParseBody(text);
			if (body == null)
				return null;
			statusCode = PR_Utility.ParseInt(body, "code");
			JObject data = body["data"] as JObject;
			return data != null ? data : body;
		}

		public static JArray LoadJDataArray(string text, out int statusCode) {
			statusCode = -1;
			JObject body = ParseBody(text);
			if (body == null)
				return null;
			statusCode = PR_Utility.ParseInt(body, "code");
			JArray data = body["data"] as JArray;
			return data != null ? data : new JArray();
		}

		static JObject ParseBody(string text) {
			try {
				using (Newtonsoft.Json.JsonTextReader reader = new Newtonsoft.Json.JsonTextReader(new System.IO.StringReader(text))) {
					reader.DateParseHandling = Newtonsoft.Json.DateParseHandling.None;
					return JObject.Load(reader);
				}
			} catch (Exception) {
				Debug.Log("Could not read the server's answer : " + text);
				return null;
			}
		}

		//////////////////////////////////////////////////////////////////////////////////
		// Requests
		//////////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// What every request carries: the application, the platform, the version, the locale and the
		/// stored session.
		/// </summary>
		public static void AddAppDetails(ref Hashtable data) {
			if (data == null)
				data = new Hashtable();
			data["application"] = PR_Config.instance.appSKU;
			data["platform"] = PR_Config.Platform;
			data["version_code"] = PR_Config.versionCode;
			data["locale"] = PR_Profile.Locale;
			data["access_token"] = PR_Profile.AccessToken;
		}

		public static void Get(string path, Hashtable data, Func<WWW,int> callbackFunction) {
			StringBuilder url = new StringBuilder(PR_Config.ServerURL + path);
			if (data != null && data.Count > 0) {
				bool first = true;
				foreach (DictionaryEntry entry in data) {
					url.Append(first ? "?" : "&");
					first = false;
					url.Append(Uri.EscapeDataString(entry.Key.ToString()));
					url.Append("=");
					url.Append(Uri.EscapeDataString(ToField(entry.Value)));
				}
			}
			Send(new WWW(url.ToString()), callbackFunction);
		}

		public static void Post(string path, Hashtable data, Func<WWW,int> callbackFunction) {
			WWWForm form = new WWWForm();
			if (data != null) {
				foreach (DictionaryEntry entry in data) {
					form.AddField(entry.Key.ToString(), ToField(entry.Value));
				}
			}
			// A form needs one field at least.
			if (data == null || data.Count == 0)
				form.AddField("application", PR_Config.instance.appSKU);
			Send(new WWW(PR_Config.ServerURL + path, form), callbackFunction);
		}

		/// <summary>
		/// Asks the server for anything; the callback only looks at www.error.
		/// </summary>
		public static void CheckInternetConnection(Func<WWW,int> callbackFunction) {
			Hashtable data = new Hashtable();
			AddAppDetails(ref data);
			Get("/ping", data, callbackFunction);
		}

		/// <summary>
		/// Used when the caller passes no callback: logs the answer.
		/// </summary>
		public int callBackDefault(WWW www) {
			if (!string.IsNullOrEmpty(www.error)) {
				Debug.Log("Request failed : " + www.error);
			} else {
				Debug.Log("Server answered : " + www.text);
			}
			return 0;
		}

		static string ToField(object value) {
			if (value == null)
				return string.Empty;
			if (value is bool)
				return ((bool)value) ? "true" : "false";
			if (value is float)
				return ((float)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
			if (value is double)
				return ((double)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
			if (value is Hashtable)
				return ((Hashtable)value).toJson();
			return value.ToString();
		}

		static void Send(WWW www, Func<WWW,int> callbackFunction) {
			if (s_Runner == null) {
				GameObject go = new GameObject("PR_Resource");
				UnityEngine.Object.DontDestroyOnLoad(go);
				s_Runner = go.AddComponent<Runner>();
			}
			s_Runner.StartCoroutine(s_Runner.Wait(www, callbackFunction));
		}

		/// <summary>
		/// Runs the requests' coroutines; the answer is handed to the callback on the main thread.
		/// </summary>
		public class Runner : MonoBehaviour {
			public IEnumerator Wait(WWW www, Func<WWW,int> callbackFunction) {
				yield return www;
				if (callbackFunction != null) {
					callbackFunction(www);
				}
			}
		}
	}
}
