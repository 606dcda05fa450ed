/*
 * Lists up to 20 referral sales from offset 0. When the server answers OK, it builds one sale
 * entry per JSON object and reloads the scroller.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class Box_Referral_Sales : DashboardBox
{
	static Box_Referral_Sales s_Instance = null;
	
	public static Box_Referral_Sales instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_Referral_Sales)) as Box_Referral_Sales;
				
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
		AldaRex.PR_Referral.GetReferralSales (0, 20, callbackRequests);
	}

	int callbackRequests (WWW www)
	{
		BusyIndicatorBox.instance.Hide ();
		
		if(string.IsNullOrEmpty (www.error))
		{
			var json = JObject.Parse(www.text);
			int code = AldaRex.PR_Utility.ParseInt(json, "code");

			// The out parameter overwrites the code read just above, so this call decides whether
			// the list is refreshed.
			JArray sales = AldaRex.PR_Resource.LoadJDataArray(www.text, out code);
			
			// Non-OK replies and connection errors leave the current list untouched and show no
			// message.
			if (code == (int)EResponse.OK)
			{
				this.itemsList.Clear ();
				this._data.Clear ();
				
				foreach(JObject j in sales)
				{
					AldaRex.PR_Sale sale = new AldaRex.PR_Sale(j);
					_data.Add(sale);
				}

				scroller.ReloadData ();
			}
		}

		return 0;
	}
}
