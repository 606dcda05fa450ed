using UnityEngine;
using AldaRex;

/// <summary>
/// One offer on a store list: its title and price.
/// </summary>
public class ShopItem : MonoBehaviour
{
	public FontSelector txtTitle;
	public FontSelector txtPrice;

	[System.NonSerialized]
	public IAPItem iapItem;
	[System.NonSerialized]
	public PR_Resource resource;

	public void Initialise(IAPItem iapItem)
	{
		this.iapItem = iapItem;
		txtTitle.SetText(iapItem.title, false);
		txtPrice.SetText(iapItem.localised_price.ToString(), false);
	}

	/// <summary>
	/// A sticker group or a sellable item, sold as the store item it makes.
	/// </summary>
	public void Initialise(PR_Resource resource, IAPItem iapItem)
	{
		this.resource = resource;
		Initialise(iapItem);
	}

	public void DeSpawn()
	{
		SpawnManager.instance.DeSpawn(this);
	}
}
