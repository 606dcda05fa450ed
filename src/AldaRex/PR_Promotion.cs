using System;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	/// <summary>
	/// A promotion package on sale: title, prices in kyats and dollars, banners and its end date.
	/// </summary>
	public class PR_Promotion : PR_Resource {
		public double price_mm = 0;
		public double price_en = 0;
		public DateTime end_date;
		public JObject images = new JObject();
		public JObject images_mm = new JObject();

		private JObject data = new JObject();

		public PR_Promotion() : base() {
		}

		public PR_Promotion(JObject data) {
			SetData(data);
		}

		public override void SetData(JObject data) {
			base.SetData(data);
			if (data == null)
				return;
			this.data = data;
			this.price_mm = PR_Utility.ParseDouble(data, "price_mm");
			this.price_en = PR_Utility.ParseDouble(data, "price_en");
			this.end_date = PR_Utility.ParseDate(data, "end_date");
			this.images = PR_Utility.ParseHashtable(data, "images");
			this.images_mm = PR_Utility.ParseHashtable(data, "images_mm");
		}

		/// <summary>
		/// The promotion as the server sent it.
		/// </summary>
		public string toJSON() {
			return data.ToString(Newtonsoft.Json.Formatting.None);
		}
	}
}
