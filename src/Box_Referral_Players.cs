/*
 * Lists up to 20 referred players, starting at offset 0. A refresh requests that page, and the
 * callback turns each JSON object into a player entry, replaces the box's data and reloads the
 * scroller. It shows a warning when the list comes back empty.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class Box_Referral_Players : DashboardBox
{
	static Box_Referral_Players s_Instance = null;

	public static Box_Referral_Players instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_Referral_Players)) as Box_Referral_Players;
				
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
	
	protected override void onRefresh()
	{
		if(!bCanInitialise) return;

		BusyIndicatorBox.instance.ShowWithoutBackground ();

		AldaRex.PR_Referral.GetReferralPlayers (0, 20, callbackRequests);
	}

	int callbackRequests (WWW www)
	{
		BusyIndicatorBox.instance.Hide ();

		if(string.IsNullOrEmpty (www.error))
		{
			int code = -1;
			JArray referrals = AldaRex.PR_Resource.LoadJDataArray(www.text, out code);
			
			if (code == (int)EResponse.OK)
			{
				// Both lists are cleared before filling, so each refresh replaces the previous
				// page instead of adding to it.
				this.itemsList.Clear ();
				this._data.Clear ();

				foreach(JObject json in referrals)
				{
					AldaRex.PR_Player player = new AldaRex.PR_Player(json);
					_data.Add(player);
				}

				scroller.ReloadData ();

				// Checked after the reload, so the scroller is emptied even when the warning
				// appears.
				if(referrals.Count <= 0)
					UI_MessageBox.instance.Show(this.gameObject, "ID_Warning", "ID_NoReferrals", MessageBoxType.OK_CANCEL, -1, true);
			}

			else
				UI_MessageBox.instance.Show(this.gameObject, "Error", www.text);
		}

		else
			UI_MessageBox.instance.Show(this.gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK, -1, true);

		return 0;
	}
}
