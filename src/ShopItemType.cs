/// <summary>
/// The store's tabs. None (the default) opens the store on the coins tab.
/// </summary>
public enum ShopItemType
{
	None,
	Coins,
	Gems,
	Stickers,
	Badges,
	Cars,
	Houses
}
