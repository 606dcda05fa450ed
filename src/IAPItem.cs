using Newtonsoft.Json.Linq;
using AldaRex;

/// <summary>
/// Something the store sells: its sku, title, price and what it gives (coins, gems...).
/// </summary>
public class IAPItem
{
	public string sku = string.Empty;
	public string title = string.Empty;
	public string type = string.Empty;
	public double price = 0;
	public long amount = 0;

	public IAPItem()
	{
	}

	public IAPItem(JObject data)
	{
		sku = PR_Utility.ParseString(data, "sku");
		title = PR_Utility.ParseString(data, "title");
		type = PR_Utility.ParseString(data, "type");
		price = PR_Utility.ParseDouble(data, "price");
		amount = PR_Utility.ParseLong(data, "amount");
	}
}
