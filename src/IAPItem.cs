using Newtonsoft.Json.Linq;
using AldaRex;

/// <summary>
/// Something the store sells: its sku, title, type (coin, gem, vip, car, ticket...), price in the
/// player's currency and what it gives (credits: coins, gems or tickets).
/// </summary>
public class IAPItem
{
	public string sku = string.Empty;
	public string title = string.Empty;
	public string iap_type = string.Empty;
	public double localised_price = 0;
	public long credits = 0;

	public IAPItem()
	{
	}

	public IAPItem(JObject data)
	{
		sku = PR_Utility.ParseString(data, "sku");
		title = PR_Utility.ParseString(data, "title");
		iap_type = PR_Utility.ParseString(data, "iap_type");
		localised_price = PR_Utility.ParseDouble(data, "localised_price");
		credits = PR_Utility.ParseLong(data, "credits");
	}
}
