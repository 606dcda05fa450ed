using UnityEngine;
using AldaRex;

/// <summary>
/// One offer on a store list: its title and price. Buying it makes it the item being bought and opens the
/// choice of how to pay.
/// </summary>
public class ShopItem : MonoBehaviour
{
	public FontSelector txtTitle;
	public FontSelector txtPrice;
	public UI_Button btnBuy;

	[System.NonSerialized]
	public IAPItem iapItem;
	[System.NonSerialized]
	public PR_Resource resource;

	void Start()
	{
		btnBuy.AddEventListener(gameObject, "onBuy", "onSelectionChanged");
	}

	void onBuy()
	{
		GlobalVariables.iapItem = iapItem;
		Box_PaymentProviders.instance.Show();
	}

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
