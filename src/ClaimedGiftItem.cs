using UnityEngine;
using AldaRex;

/// <summary>
/// One claimed gift of the player's list: its name, price in Ks and gift code; tapping it opens the
/// gift's details.
/// </summary>
public class ClaimedGiftItem : PoolObject
{
	public FontSelector txtName;
	public FontSelector txtPrice;
	public FontSelector txtCode;
	public UI_Button btnDetails;

	[System.NonSerialized]
	public PR_Gift gift;

	protected override void Started()
	{
		base.Started();
		btnDetails.AddEventListener(gameObject, "onDetails", "onSelectionChanged");
	}

	public void Initialise(PR_Gift gift)
	{
		this.gift = gift;
		txtName.SetText(gift.name, false, ELanguage.None, false);
		txtPrice.SetText(gift.amount.ToString() + "Ks", false, ELanguage.None, false);
		txtCode.SetText(gift.gift_code, false, ELanguage.None, false);
	}

	void onDetails()
	{
		Box_GiftDetails.instance.Show(gift);
	}
}
