/*
 * Box that lists advertised games not yet installed. Show displays the box, turns on the busy
 * indicator and loads advertisements. callbackAdvertisements fills rows with the non-installed
 * entries and reloads the scroller. Going back returns to the main menu through MainMenuManager.
 */
using UnityEngine;
using System.Collections;

using Newtonsoft.Json.Linq;
using AldaRex;
public class Box_MoreGames : HUDBox 
{
	private static Box_MoreGames s_Instance = null;
	/// <summary>
	/// Returns the cached instance, found once with FindObjectOfType; it logs a message and returns
	/// null when the scene has none.
	/// </summary>
	public static Box_MoreGames 	instance {  
		get {
			if(s_Instance == null)
			{
				s_Instance = (Box_MoreGames) FindObjectOfType(typeof(Box_MoreGames));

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

	#region Other
	public Transform parentItem;
	public ArrayList itemList;
	public EnhancedUI.EnhancedScroller.EnhancedScroller scroller;
	private EnhancedUI.SmallList<PR_Advertisement> rows = new EnhancedUI.SmallList<PR_Advertisement>();
	#endregion

	#region Override
	protected override void Started ()
	{
		itemList = new ArrayList ();
	}

	/// <summary>
	/// The busy indicator stays up until callbackAdvertisements hides it.
	/// </summary>
	public override void Show ()
	{
		base.Show ();
		BusyIndicatorBox.instance.Show ();

		PR_Advertisement.LoadAdvertisements (callBack:callbackAdvertisements);
	}

	protected override void onBack ()
	{
		base.onBack ();
		MainMenuManager.instance.CreateBox (MenuType.MainMenu);
	}

	/// <summary>
	/// Empty overrides: nothing runs here when the script is enabled or disabled.
	/// </summary>
	protected override void OnScriptEnable ()
	{
	}

	protected override void OnScriptDisable ()
	{
	}
	#endregion

	#region Callback
	int 	callbackAdvertisements (WWW www)
	{
		BusyIndicatorBox.instance.Hide ();

		// On a network error an error box appears and rows is left untouched.
		if (string.IsNullOrEmpty (www.error) == false) {
			UI_MessageBox.instance.Show (gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK, 1, true);
			return 0;	
		}

		int responseCode = -1;
		JArray jarr = PR_Resource.LoadJDataArray (www.text, out responseCode);

		// rows is cleared before the code is checked; the scroller is reloaded from index 0 only
		// on HTTP_OK.
		rows.Clear ();
		if (responseCode == PR_Resource.HTTP_OK) {
			foreach (JObject jObj in jarr) {

				PR_Advertisement advertisement = new PR_Advertisement (jObj);
				if(advertisement.IsInstalled == false)
					rows.Add (advertisement);
			}
			scroller.ReloadData (0);
		}
		return 0;
	}
	#endregion
}
