/// <summary>
/// The store's tabs. Gems (the default) and Coins list the configuration's packs; None names no tab.
/// </summary>
public enum ShopItemType
{
	Gems,
	Coins,
	Badges,
	Houses,
	Cars,
	Stickers,
	None
}
