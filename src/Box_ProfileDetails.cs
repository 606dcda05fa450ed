/*
 * Opens a detail view for a `PR_User`, then fills it from a `PR_Player` lookup by that user's id.
 * When the reply succeeds, `callbackPlayerInfo` passes the parsed player to `InitialiseData`. On
 * failure it closes the box and shows the error. Going back forces landscape mode before the base
 * back handling. A message-box return code of 2 logs the user out and returns to the main menu.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using AldaRex;

public class Box_ProfileDetails : HUDBox {

	private static Box_ProfileDetails s_Instance = null;
	public static Box_ProfileDetails instance {
		get {
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(Box_ProfileDetails)) as Box_ProfileDetails;
				if (s_Instance == null)
					Debug.Log ("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
			}
			return s_Instance;
		}
	}
	[Header("Images")]
	public UI_Image imgIcon;
	public UI_Image coverPhoto;
	public UI_Image imgClan;

	[Header("Texts")]
	public FontSelector txtTitle;
	public FontSelector txtName;
	public FontSelector txtCountry;
	public FontSelector txtClan;
	public FontSelector txtCoins;
	public FontSelector txtGems;

	PR_User user;
	string cover_photourl = string.Empty;

	void OnApplicationQuit() {
		s_Instance = null;
	}
	
	public void Show (PR_User user) {
		base.Show ();
		
		this.user = user;
		
		if (user != null) {
			// With a null player this call returns at once, so the fields keep their previous
			// contents until the lookup answers.
			InitialiseData (null);
			
			BusyIndicatorBox.instance.Show ();
			// Prefers `player_id`. It falls back to `my_id` only when `player_id` is exactly the
			// empty string.
			if (user.player_id == string.Empty) {
				PR_Player.GetPlayerInfo (user.my_id, callbackPlayerInfo);
			} else {
				PR_Player.GetPlayerInfo (user.player_id, callbackPlayerInfo);
			}
		} else {
			Debug.Log ("User can't be null");
		}
	}

	/// <summary>
	/// Chooses 1600x900 when the current display is wider than 1300 pixels, for example 1920.
	/// Otherwise it chooses 1280x720, always fullscreen.
	/// </summary>
	void ChangeToLandscapeMode () {
		int deviceWidth = Screen.currentResolution.width;
		if (deviceWidth > 1300) {
			Screen.SetResolution (1600, 900, true);
		} else {
			Screen.SetResolution (1280, 720, true);
		}
		Screen.orientation = ScreenOrientation.Landscape;
	}

	protected override void onBack ()
	{
		if(!bActive)
			return;
		ChangeToLandscapeMode ();
		base.onBack ();
	}

	protected virtual void InitialiseData (PR_Player player)
	{
		// A reply that arrives after the box was hidden draws nothing.
		if(!bActive || player == null)
			return;

		string name = player.name;
		if (PR_CodeConverter.DetectEncoding (name) == PR_CodeConverter.MyanmarFontType.Zawgyi) {
			name = Lordatec.MMText.MMText.processText(PR_CodeConverter.ConvertZawgyiToUnicode(name), 1, true, false);
		}
		txtName.SetText (name, false, ELanguage.None, false);
		
		txtCountry.SetText (player.country_code, false, ELanguage.None, false);			
		imgIcon.LoadImage (player.fb_id, true, null);
		coverPhoto.LoadImage (PR_Utility.ParseString(user.cover, "source", false), false, null);

		if (player != null) {
			txtClan.SetText (PR_Utility.ParseString(player.clan_info, "name", false), false, ELanguage.None, false);
			imgClan.AssignDefault (IconManager.instance.GetClanLogoFromString(PR_Utility.ParseString(player.clan_info, "logo_type", false)));
			txtTitle.SetText (name + "'s profile", false, ELanguage.None, false);
			txtCoins.SetText (player.credits.ToString(), false, ELanguage.None, false);
			txtGems.SetText (player.gems.ToString(), false, ELanguage.None, false);
			// This second country assignment replaces the first one, so the visible country is the
			// user's `country_code`, not the player's.
			txtCountry.SetText (user.country_code, false, ELanguage.None, false);
	}
	}

	/// <summary>
	/// Only return code 2 acts. It hides the box, logs out, fires a player refresh and opens the
	/// main menu, in that order.
	/// </summary>
	void onMessageBoxOKClicked (int returnedCode)
	{
		if (returnedCode == 2) {
			Hide ();
			PR_User.Logout (null);
			PR_Events.FirePlayerRefreshEvent (true);
			MainMenuManager.instance.CreateBox (MenuType.MainMenu);
		}
	}

	/// <summary>
	/// The busy indicator is hidden on every path before any error message, so it never stays over
	/// a failed request.
	/// </summary>
	protected virtual int callbackPlayerInfo (WWW www)
	{
		if (string.IsNullOrEmpty (www.error)) {
			int result = -1;
			JObject data = PR_Resource.LoadJData (www.text, out result);
			BusyIndicatorBox.instance.Hide ();
			if (result == PR_Resource.HTTP_OK) {
				InitialiseData (new PR_Player(data));
			} else {
				Hide ();
				UI_MessageBox.instance.Show (null, "Warning!", www.text, MessageBoxType.OK, -1, false);
			}
		} else {
			BusyIndicatorBox.instance.Hide ();
			Hide ();
			UI_MessageBox.instance.Show (null, "Error!", www.error, MessageBoxType.OK, -1, false);
		}
		return 0;
	}
}
