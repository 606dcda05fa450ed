using Newtonsoft.Json.Linq;

namespace AldaRex {
	/// <summary>
	/// A daily quest from the server: its type (a DailyQuestType name) and how often it must be done.
	/// </summary>
	public class PR_DailyQuest : PR_Resource {
		public string type = string.Empty;
		public int count = 0;

		public PR_DailyQuest() : base() {
		}

		public PR_DailyQuest(JObject data) {
			SetData(data);
		}

		public override void SetData(JObject data) {
			base.SetData(data);
			this.type = PR_Utility.ParseString(data, "type");
			this.count = PR_Utility.ParseInt(data, "count");
		}
	}
}
