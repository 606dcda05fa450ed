using Newtonsoft.Json.Linq;

namespace AldaRex {
	/// <summary>
	/// The application record the server keeps: its keys, the newest bundle code and the CODA
	/// payment key.
	/// </summary>
	public class PR_Application : PR_Resource {
		public string app_id = string.Empty;
		public string app_key = string.Empty;
		public string app_secret = string.Empty;
		public string coda_api_key = string.Empty;
		public double bundle_code = 0;

		public PR_Application() : base() {
		}

		public PR_Application(JObject data) {
			SetData(data);
		}

		public override void SetData(JObject data) {
			base.SetData(data);
			this.app_id = PR_Utility.ParseString(data, "app_id");
			this.app_key = PR_Utility.ParseString(data, "app_key");
			this.app_secret = PR_Utility.ParseString(data, "app_secret");
			this.coda_api_key = PR_Utility.ParseString(data, "coda_api_key");
			this.bundle_code = PR_Utility.ParseDouble(data, "bundle_code");
		}
	}
}
