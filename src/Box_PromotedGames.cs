/*
 * Dashboard panel showing advertised games not installed on the device. onRefresh, gated by
 * bCanInitialise, shows the busy indicator and loads advertisements. callbackAdvertisements hides
 * the indicator, replaces _data with the non-installed entries and reloads the scroller.
 */
using UnityEngine;

using Newtonsoft.Json.Linq;

using AldaRex;

public class Box_PromotedGames : DashboardBox 
{
	private static Box_PromotedGames s_Instance = null;
	public static Box_PromotedGames instance {  
		get {
			if(s_Instance == null)
			{
				s_Instance = (Box_PromotedGames) FindObjectOfType(typeof(Box_PromotedGames));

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

	protected override void 	onRefresh ()
	{
		if (!bCanInitialise)
			return;

		BusyIndicatorBox.instance.Show ();
		PR_Advertisement.LoadAdvertisements (callBack: callbackAdvertisements);
	}

	int 	callbackAdvertisements (WWW www)
	{
		BusyIndicatorBox.instance.Hide ();

		// Any non-null error, even an empty string, shows the localised connection-error box and
		// stops.
		if (www.error != null) {
			UI_MessageBox.instance.Show (gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK, 1, true);
			return 0;	
		}

		int responseCode = -1;
		JArray jarr = PR_Resource.LoadJDataArray (www.text, out responseCode);
		// _data is replaced only on HTTP_OK; otherwise the old list stays.
		if (responseCode == PR_Resource.HTTP_OK) 
		{
			_data.Clear();
			foreach (JObject jObj in jarr) 
			{
				PR_Advertisement advertisement = new PR_Advertisement (jObj);
				if(advertisement.IsInstalled == false)
					_data.Add(advertisement);
			}
			scroller.ReloadData (0);
		}
		return 0;
	}
}
