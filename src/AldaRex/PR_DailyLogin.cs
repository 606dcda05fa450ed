using Newtonsoft.Json.Linq;

namespace AldaRex {
	/// <summary>
	/// One day of the monthly login bonus calendar: the day, what it gives (coins, gems, a car or a
	/// house) and how much or which item.
	/// </summary>
	public class PR_DailyLogin {
		public int day_index = 0;
		public string bonus_type = string.Empty;
		public int bonus_credits = 0;
		public string car_id = string.Empty;
		public string house_id = string.Empty;

		public PR_DailyLogin() {
		}

		public PR_DailyLogin(JObject data) {
			this.day_index = PR_Utility.ParseInt(data, "day_index");
			this.bonus_type = PR_Utility.ParseString(data, "bonus_type");
			this.bonus_credits = PR_Utility.ParseInt(data, "bonus_credits");
			this.car_id = PR_Utility.ParseString(data, "car_id");
			this.house_id = PR_Utility.ParseString(data, "house_id");
		}
	}
}
