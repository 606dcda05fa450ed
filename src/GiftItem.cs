using UnityEngine;
using UnityEngine.UI;
using AldaRex;

/// <summary>
/// One gift of the claim-gifts list: its icon, name, price in Ks and the gift points it needs.
/// Claim opens the confirmation (a phone-bill gift's top-up, or the carrier gift) for the player's
/// number with that carrier, or tells how many points are missing.
/// </summary>
public class GiftItem : PoolObject
{
	public Image imgIcon;
	public FontSelector txtName;
	public FontSelector txtPrice;
	public FontSelector txtPoints;
	public UI_Button btnClaim;

	[System.NonSerialized]
	public PR_Gift gift;

	protected override void Started()
	{
		base.Started();
		btnClaim.AddEventListener(gameObject, "onClaim", "onSelectionChanged");
	}

	public void Initialise(PR_Gift gift)
	{
		this.gift = gift;
		imgIcon.sprite = IconManager.instance.Icons[gift.icon_type];
		txtName.SetText(gift.name, false, ELanguage.None, false);
		txtPrice.SetText(gift.amount.ToString() + "Ks", false, ELanguage.None, false);
		txtPoints.SetText(gift.required_credits.ToString(), false, ELanguage.None, false);
	}

	void onClaim()
	{
		if (PR_Utility.ParseInt(GlobalVariables.Player.custom_data, "gift_points") < gift.required_credits)
		{
			Box_GiftPointsNeeded.instance.Show(gift);
			return;
		}

		string phoneNum = GlobalVariables.User.ph_mpt;
		if (gift.type.Contains("ooredoo"))
			phoneNum = GlobalVariables.User.ph_ooredoo;
		else if (gift.type.Contains("telenor"))
			phoneNum = GlobalVariables.User.ph_telenor;

		if (gift.type.Contains("ph_bill"))
			Box_ConfirmClaimBills.instance.Show(gift, phoneNum);
		else
			Box_ConfirmClaimGifts.instance.Show(gift, phoneNum);
	}
}
