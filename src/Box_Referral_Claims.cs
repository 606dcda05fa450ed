/*
 * Shows the referral rewards the player can claim as coins or gems, and claims them all in the
 * chosen form. Start wires the toggles and the claim button and selects coins. Each refresh first
 * redraws from the cached counts, then asks the server for current counts; the callback stores
 * them, redraws and rewrites the amount line for the selected type. Claiming sends the selected
 * type, and a successful reply zeroes that count and redraws.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class Box_Referral_Claims : DashboardBox
{
	public FontSelector txtCoins;
	public FontSelector txtGems;
	public FontSelector txtClaimAmount;
	public UI_Button btnClaim;
	public UI_ToggleButton toggleCoin;
	public UI_ToggleButton toggleGems;
	int claimableCoins = 0;
	int claimableGems = 0;
	/// <summary>
	/// Sent to the server as it is. The callbacks act only on "coin" and "gem".
	/// </summary>
	string claimType = "coin";
	static Box_Referral_Claims s_Instance = null;

	public static Box_Referral_Claims instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_Referral_Claims)) as Box_Referral_Claims;
				
				if (s_Instance == null)
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit() 
	{
		s_Instance = null;
	}

	void Start()
	{
		toggleCoin.AddEventListener(this.gameObject, "onCoins");
		toggleGems.AddEventListener(this.gameObject, "onGems");

		btnClaim.AddEventListener (this.gameObject, "onClaim", "onSelectionChanged");

		onCoins ();
	}

	protected override void onRefresh()
	{
		if(!bCanInitialise) return;

		BusyIndicatorBox.instance.ShowWithoutBackground ();

		AssignInfo ();

		BusyIndicatorBox.instance.ShowWithoutBackground ();
		AldaRex.PR_Referral.GetReferralBrief (callbackBrief);
	}

	void AssignInfo()
	{
		txtCoins.SetText(Localisation.instance.GetText("ID_Coins") + " : " + claimableCoins);
		txtGems.SetText(Localisation.instance.GetText("ID_Gems") + " : " + claimableGems);

		// The button stays enabled if either count is positive. For example, 120 coins and 0 gems
		// still allows a claim of either type.
		if (claimableCoins <= 0 && claimableGems <= 0) {
			btnClaim.SetInteractable (false);
		} else {
			btnClaim.SetInteractable (true);
		}
	}

	void onCoins()
	{
		claimType = "coin";
		txtClaimAmount.SetText ("You'll receive " + claimableCoins.ToString () + " coins");
	}

	void onGems()
	{
		claimType = "gem";
		txtClaimAmount.SetText ("You'll receive " + claimableGems.ToString () + " gems");
	}

	void onClaim()
	{
		BusyIndicatorBox.instance.Show ();

		AldaRex.PR_Referral.ClaimAllReferralPoints (claimType, callbackReferalPoint);
	}

	protected int callbackBrief(WWW www)
	{
		BusyIndicatorBox.instance.Hide ();

		if (string.IsNullOrEmpty (www.error)) {
			try
			{
				var json = JObject.Parse(www.text);
				// A reply without a code field changes nothing and shows no message.
				if(json["code"] != null)
				{
					int code = AldaRex.PR_Utility.ParseInt(json, "code");

					if(code == (int)EResponse.OK)
					{
						claimableCoins = AldaRex.PR_Utility.ParseInt(json, "credits");
						claimableGems = AldaRex.PR_Utility.ParseInt(json, "gems");

						AssignInfo();

						// Rewrites the amount line so it shows the new count for whichever type is
						// selected.
						if(claimType == "coin")
							onCoins();
						else if(claimType == "gem")
							onGems();
					}
					else
						UI_MessageBox.instance.Show(null, "Error", www.text);
				}
			}

			catch(Exception e)
			{
				// A JObject.Parse failure on malformed text lands here, and the exception message
				// is shown.
				UI_MessageBox.instance.Show(null, "Error", e.Message);
			}
		}

		else
			UI_MessageBox.instance.Show(null, "Error", www.error);

		return 0;
	}

	protected int callbackReferalPoint(WWW www)
	{
		BusyIndicatorBox.instance.Hide ();

		if(string.IsNullOrEmpty (www.error))
		{
			BusyIndicatorBox.instance.Hide ();

			int code = -1;
			JObject result = AldaRex.PR_Resource.LoadJData(www.text, out code);

			if (code == (int)EResponse.OK)
			{
				string title = Localisation.instance.GetText("ID_Successful");
				string message = string.Format(Localisation.instance.GetText ("ID_CoinsAdded"), claimableCoins);

				if(claimType == "coin") {
					// The message is formatted before the count is zeroed, so it reports the
					// amount just claimed.
					message = string.Format(Localisation.instance.GetText ("ID_CoinsAdded"), claimableCoins);
					claimableCoins = 0;
				}
				else if(claimType == "gem") {
					message = string.Format(Localisation.instance.GetText ("ID_GemsAddeed"), claimableGems);
					claimableGems = 0;
				}

				UI_MessageBox.instance.Show(null, title, message); 

				AssignInfo();
			}

			else
				UI_MessageBox.instance.Show(null, "Error", www.text);
		}
		else
			UI_MessageBox.instance.Show(null, "Error", www.text);

		return 0;
	}
}
