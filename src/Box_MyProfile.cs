/*
 * Shows the local player's profile from the shared globals: `Show` and every refresh path end in
 * `InitialiseData`, which reads `GlobalVariables.User` and `GlobalVariables.Player` and fills the
 * name, status date and avatar. A refresh can come from the refresh button, which asks `PR_Player`
 * for fresh data and redraws in the callback, or from the player and user refresh events. Those
 * events are subscribed while the script is enabled. Their handlers copy `PR_Player.Player` into
 * the globals before redrawing, but only while the box is active. Other buttons open related boxes
 * for more profile info, referrals and gifts.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using AldaRex;

public class Box_MyProfile : HUDBox {

	private static Box_MyProfile s_Instance = null;
	/// <summary>
	/// Looks up the scene object on first use and caches it. `OnApplicationQuit` clears the cache
	/// so no stale reference survives.
	/// </summary>
	public static Box_MyProfile instance {
		get {
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(Box_MyProfile)) as Box_MyProfile;
				if (s_Instance == null)
					Debug.Log ("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
			}
			return s_Instance;
		}
	}
	public Sprite defaultSprite;

	public UI_Image imgBadge;
	public UI_Image imgIcon;
	public UI_Image imgCoverImage;
	public UI_Button btnRefresh;
	
	public Sprite iconAvater;
	public Sprite placeholderCover;

	public FontSelector txtTitle;
	public FontSelector txtName;
	public FontSelector txtStatus;
	
	public FontSelector txtCoins;
	public FontSelector txtGems;
	public FontSelector txtMoneyPoints;
	public FontSelector txtTickets;
	
	void OnApplicationQuit() {
		s_Instance = null;
	}
	
	protected override void Started ()
	{
		base.Started ();
		btnRefresh.AddEventListener(gameObject, "onRefresh", "onSelectionChanged");
	}
	
	protected override void onBack ()
	{
		base.onBack ();
		MainMenuManager.instance.CreateBox (MenuType.MainMenu);
	}

	void onMore() {
		Box_MoreProfile.instance.Show ();
	}
	
	void onReferralCodeInfo() {
		Box_RefereeInfo.instance.Show ();
	}
	
	void onEnterReferralCode() {
		// A player with no stored referee code can still enter one. Once a code is set, the same
		// button shows the referee info instead.
		if (string.IsNullOrEmpty (GlobalVariables.Player.referee_code)) {
			Box_EnterReferralCode.instance.Show ();
		} else {
			Box_RefereeInfo.instance.Show ();
		}
	}

	void onGetGifts() {
		Box_ClaimGifts.instance.Show ();
	}


	void onViewGifts() {
		Box_Gifts.instance.Show ();
	}

	protected override void OnScriptEnable ()
	{
		base.OnScriptEnable ();
		// Each `+=` here has a matching `-=` in `OnScriptDisable`, so a disabled box never
		// receives refresh events.
		PR_Events.onPlayerRefresh += onPlayerRefresh;
		PR_Events.onUserRefresh += onUserRefresh;
	}
	
	protected override void OnScriptDisable ()
	{
		base.OnScriptDisable ();
		PR_Events.onPlayerRefresh -= onPlayerRefresh;
		PR_Events.onUserRefresh -= onUserRefresh;
	}
	
	void onUserRefresh (bool val)
	{
		if(!bActive)
			return;
		BusyIndicatorBox.instance.Hide ();
		GlobalVariables.Player = PR_Player.Player;
		InitialiseData ();
	}
	
	protected virtual void onRefresh() {
		BusyIndicatorBox.instance.Show ();
		PR_Player.RefreshPlayerData (callbackPlayerInfo);
	}
	
	int callbackPlayerInfo (WWW www)
	{
		BusyIndicatorBox.instance.Hide ();
		InitialiseData ();
		return 0;
	}
	
	/// <summary>
	/// Virtual so a subclass can stop global player refreshes from redrawing this box with the
	/// local player's data.
	/// </summary>
	protected virtual void onPlayerRefresh (bool val)
	{
		if(!bActive)
			return;
		BusyIndicatorBox.instance.Hide ();
		GlobalVariables.Player = PR_Player.Player;
		InitialiseData ();
	}
	
	public override void Show()
	{
		base.Show();

		InitialiseData();
	}
	
	protected virtual void InitialiseData ()
	{
		PR_User user = GlobalVariables.User;
		string name = GlobalVariables.Player.name;

		// A name detected as Zawgyi is converted to Unicode and then passed through `MMText`
		// before display. Any other name is shown as stored.
		if (PR_CodeConverter.DetectEncoding (name) == PR_CodeConverter.MyanmarFontType.Zawgyi) {
			name = Lordatec.MMText.MMText.processText(PR_CodeConverter.ConvertZawgyiToUnicode(name), 1, true, false);
		}
		
		if (txtName != null) {
			txtName.SetText (name, false, ELanguage.None, false);
		}
		txtTitle.SetText (name, false, ELanguage.None, false);
		txtStatus.SetText (GlobalVariables.User.updated_at.ToShortDateString(), false, ELanguage.None, false);
		imgIcon.AssignDefault (iconAvater);
		
		// Prefers the 100-pixel profile image URL from the user's image data. When that is empty,
		// the icon loads from the `fb_id` with the flag set to true.
		string social_url = PR_Utility.ParseString (GlobalVariables.User.images, "profile_con_url_100", false);
		if (social_url != string.Empty) {
			imgIcon.LoadImage (social_url, false, null);
		} else {
			imgIcon.LoadImage (GlobalVariables.Player.fb_id, true, null);
		}
	}
}
