/*
 * Dashboard panel that lists the games not installed on the device. onRefresh is gated by the
 * inherited bCanInitialise flag; it shows the busy indicator and requests games from the server.
 * callbackRequests then rebuilds the inherited _data list and reloads the scroller from its first
 * item. The instance accessor finds the scene object and caches it.
 */
using UnityEngine;


using Newtonsoft.Json.Linq;

using AldaRex;

public class Box_AllGames : DashboardBox 
{
	private static Box_AllGames s_Instance = null;
	/// <summary>
	/// Returns the cached instance, searching the scene with FindObjectOfType on first use or after
	/// the cache is cleared; if no object is found it logs a message and returns null.
	/// </summary>
	public static Box_AllGames instance {  
		get {
			if(s_Instance == null)
			{
				s_Instance = (Box_AllGames) FindObjectOfType(typeof(Box_AllGames));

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
		PR_Game.GetGames (
			string.Empty, 
			"updated_at",
			-1,
			0, 
			20, 
			callbackRequests);
	}

	/// <summary>
	/// Hides the busy indicator first on every path. _data is replaced only when the request
	/// succeeds and the code is HTTP_OK; otherwise the previous list and scroller stay as they were
	/// and no message is shown.
	/// </summary>
	int 	callbackRequests (WWW www)
	{
		BusyIndicatorBox.instance.Hide ();

		if (string.IsNullOrEmpty (www.error)) 
		{
			int responseCode = -1;
			JArray jarr = PR_Resource.LoadJDataArray (www.text, out responseCode);
			if (responseCode == PR_Resource.HTTP_OK) 
			{
				_data.Clear ();
				foreach (JObject jData in jarr) 
				{
					PR_Game game = new PR_Game (jData);
					if(game.IsInstalled == false)
						_data.Add (game);
				}
				scroller.ReloadData(0);
			}
		}
		return 0;
	}
}
