/*
 * Shows another player's profile and the social actions on it. It reuses the layout of
 * `Box_MyProfile` but takes its data from a server lookup instead of the globals. `Show(player)`
 * stores the target, blanks the currency fields and requests that player's info. `callbackInfo`
 * builds a `PR_Player` from the JSON reply, fills the view and sets the friend and block buttons.
 * Add or remove friend, block and unblock go to the server with the busy indicator shown. Most of
 * those callbacks fetch the player again so the buttons match the new state. Reporting is limited
 * by the time of the last report saved in `PR_Profile`.
 */
using System;
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;
using AldaRex;

public class Box_OtherPlayerProfile : Box_MyProfile
{

	private static Box_OtherPlayerProfile s_Instance = null;

	public static Box_OtherPlayerProfile instance {
		get {
			if (s_Instance == null) {
				s_Instance = FindObjectOfType (typeof(Box_OtherPlayerProfile)) as Box_OtherPlayerProfile;
				if (s_Instance == null)
					Debug.Log ("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
			}
			return s_Instance;
		}
	}
	/// <summary>
	/// The target player, set by `Show(PR_Player)`. Every action handler and callback reads its
	/// ids, so it must be assigned before any of them runs.
	/// </summary>
	PR_Player player;

	public Sprite defaultHouse;
	public Sprite defaultCar;
	
	public UI_Image imgHouse;
	public UI_Image imgCar;

	public UI_Button btnAddFriend;
	public UI_Button btnRemoveFriend;
	public UI_Button btnSendGift;
	public UI_Button btnPrivateMessage;
	public UI_Button btnReport;
	public UI_Button btnBlock;
	public UI_Button btnRemoveBlock;

	public FontSelector txtRank;
	public UnityEngine.UI.Image imgIconRank;
	public Sprite[] ranks;
	public Transform[] objStars;
	
	void OnApplicationQuit ()
	{
		s_Instance = null;
	}
	
	protected override void Started ()
	{
		base.Started ();
		btnAddFriend.AddEventListener (gameObject, "onAddFriend", "onSelectionChanged");
		btnRemoveFriend.AddEventListener (gameObject, "onRemoveFriend", "onSelectionChanged");
		btnSendGift.AddEventListener (gameObject, "onSendGift", "onSelectionChanged");
		btnPrivateMessage.AddEventListener (gameObject, "onPrivateMessage", "onSelectionChanged");
		btnReport.AddEventListener (gameObject, "onReport", "onSelectionChanged");
		btnBlock.AddEventListener (gameObject, "onBlock", "onSelectionChanged");
		btnRemoveBlock.AddEventListener (gameObject, "onRemoveBlock", "onSelectionChanged");
	}
	
	/// <summary>
	/// This override does not call the base version, so leaving this box never opens the main menu.
	/// It goes back to chat only when the chat menu was the last menu.
	/// </summary>
	protected override void onBack ()
	{
		Hide ();
		if (GlobalVariables.lastMenu == MenuType.ChatMenu) {
			Box_Chat.instance.Show ();
		}
	}

	/// <summary>
	/// Puts dashes in the four currency fields while the request is in flight. The lookup uses
	/// `my_id` when present and falls back to `user_id`.
	/// </summary>
	void RefreshData ()
	{
		BusyIndicatorBox.instance.ShowWithoutBackground ();
		imgIcon.AssignDefault (defaultSprite);
		
		txtCoins.SetText ("----", true, ELanguage.None, false);
		txtGems.SetText ("----", true, ELanguage.None, false);
		txtMoneyPoints.SetText ("----", true, ELanguage.None, false);
		txtTickets.SetText ("----", true, ELanguage.None, false);
		
			if (string.IsNullOrEmpty (player.my_id)) {
				PR_Player.GetPlayerInfo (player.user_id, callbackInfo);
			} else {
				PR_Player.GetPlayerInfo (player.my_id, callbackInfo);
			}
	}
	
	/// <summary>
	/// Overridden without redrawing, so a refresh of the local player never replaces the profile
	/// shown here.
	/// </summary>
	protected override void onPlayerRefresh (bool val)
	{
		if(!bActive)
			return;
	}
	
	protected override void onRefresh ()
	{
		RefreshData ();
	}
	
	/// <summary>
	/// `base.Show()` runs the parameterless `InitialiseData` from `Box_MyProfile`, which draws the
	/// local player's name and icon. `RefreshData` then blanks the fields and `callbackInfo` later
	/// overwrites them with the target's data.
	/// </summary>
	public void Show (PR_Player player) {
		base.Show ();
		this.player = player;
		RefreshData ();
		CheckPlayer ();
	}

	/// <summary>
	/// Shows exactly one of each pair of buttons, add or remove friend and block or unblock, based
	/// on the local friend and block lists.
	/// </summary>
	private void CheckPlayer ()
	{
		if (PR_User.IsFriend (player.user_id)) {
			btnAddFriend.gameObject.SetActive (false);
			btnRemoveFriend.gameObject.SetActive (true);
		} else {
			btnAddFriend.gameObject.SetActive (true);
			btnRemoveFriend.gameObject.SetActive (false);
		}
		
		if (PR_User.IsBlocked (player.user_id)) {
			btnBlock.gameObject.SetActive (false);
			btnRemoveBlock.gameObject.SetActive (true);
		} else {
			btnBlock.gameObject.SetActive (true);
			btnRemoveBlock.gameObject.SetActive (false);
		}
	}
	
	void onAddFriend() {
		BusyIndicatorBox.instance.ShowWithoutBackground ();
		PR_Friend.AddFriend (player.user_id, callbackAddFriend);

		// The push to the target uses the localised request text with the sender's name. It is
		// skipped when the local player has no name.
		if (!string.IsNullOrEmpty(GlobalVariables.Player.name)) {
			string body = String.Format (Localisation.instance.GetText("ID_NewFriendRequestMessage"), GlobalVariables.Player.name);
			PR_PushNotification.SendPushToPlayer (player.user_id, body, string.Empty, string.Empty, null);
		}
	}
	
	void onRemoveFriend() {
		BusyIndicatorBox.instance.ShowWithoutBackground ();
		PR_Friend.RemoveFriend (player.user_id, callbackRemoveFriend);
	}
	
	void onSendGift() {
		if (string.IsNullOrEmpty (player.my_id)) {
            Box_CreditsTransfer.instance.Show(player.user_id, false);
		} else {
            Box_CreditsTransfer.instance.Show(player.my_id, false);
		}
	}
	
	void onPrivateMessage() {
		Hide ();
		GlobalVariables.lastMenu = MenuType.OtherProfileMenu;
		Box_PrivateChat.instance.Show(player);
	}
	
	void onReport() {
		
		// The default is one hour ago. If the stored time is missing or does not parse, it counts
		// as older than 30 minutes and the report box opens.
		DateTime lastReportTime = System.DateTime.Now.AddHours (-1);
		try {
			lastReportTime = System.DateTime.Parse (PR_Profile.LastReportTime);
		} catch (Exception) {
		}
		// The stored time comes from `Box_Report` after a successful report. For example, a report
		// made 20 minutes ago shows the warning, while one made 31 minutes ago allows a new
		// report.
		if ((System.DateTime.Now - lastReportTime).TotalMinutes > 30) {
			Box_Report.instance.Show (player);
		} else {
			UI_MessageBox.instance.Show (gameObject, "ID_Warning", "ID_ReportExceed", MessageBoxType.OK, -1, true);
		}
	}
	
	void onBlock() {
		BusyIndicatorBox.instance.ShowWithoutBackground ();
		PR_User.BlockUser (player.user_id, callbackBlock);
	}
	
	void onRemoveBlock() {
		BusyIndicatorBox.instance.ShowWithoutBackground ();
		PR_User.RemoveBlockUser (player.user_id, callbackRemoveBlock);
	}
	
	/// <summary>
	/// An overload, not an override of the base `InitialiseData`, so only `callbackInfo` reaches
	/// it.
	/// </summary>
	protected void InitialiseData (PR_Player player)
	{
		string name = player.name;
		if (PR_CodeConverter.DetectEncoding (name) == PR_CodeConverter.MyanmarFontType.Zawgyi) {
			name = Lordatec.MMText.MMText.processText(PR_CodeConverter.ConvertZawgyiToUnicode(name), 1, true, false);
		}
		if (txtName != null) {
			txtName.SetText (name, false, ELanguage.None, false);
		}
		txtTitle.SetText (name, false, ELanguage.None, false);
		txtCoins.SetText (MyUtility.toShortCurrency(player.credits, true), false, ELanguage.None, false);
		txtGems.SetText (MyUtility.toShortCurrency(player.gems, true), false, ELanguage.None, false);
		txtMoneyPoints.SetText (player.money_points.ToString(), false, ELanguage.None, false);
		txtTickets.SetText (player.tickets.ToString(), false, ELanguage.None, false);

		imgIcon.AssignDefault (iconAvater);
		imgIcon.LoadImage (MyUtility.ProfileIconURL (player), false, null);

		// An empty status falls back to a fixed English message. That message is set with the same
		// `true` flag as other non-name texts here.
		if (player.status_message != string.Empty) {
			txtStatus.SetText (player.status_message, true, ELanguage.None, false);
		} else {
			txtStatus.SetText ("This player is too lazy to write custom message!", true, ELanguage.None, false);
		}

		// The default car stays when `car_url` is missing or empty. The badge is given its URL
		// with no such check.
		imgCar.AssignDefault (defaultCar);
		string imgCarUrl = PR_Utility.ParseString(player.key_value_data, "car_url", false);
		if(!string.IsNullOrEmpty(imgCarUrl)) {
			imgCar.LoadImage (imgCarUrl, false, null);
		}

		imgBadge.AssignDefault (defaultSprite);
		imgBadge.LoadImage (PR_Utility.ParseString(player.key_value_data, "icon_url_300", false), false, null);

		CheckRankings (player);
	}

	/// <summary>
	/// Turns the `rank_points` integer into three values. For 47 points the icon index is 47/45 =
	/// 1, the `RankType` is 47/5 = 9 and 47 % 5 = 2 stars are lit.
	/// </summary>
	void CheckRankings (PR_Player player) {
		int rankPoints = PR_Utility.ParseInt(player.custom_data, "rank_points");
		// Integer division already floors, so FloorToInt changes nothing for non-negative points.
		// A point total at or above 45 times ranks.Length keeps the last icon.
		int rank = Mathf.Min (Mathf.FloorToInt(rankPoints / 45), ranks.Length - 1);
		RankType rankType = (RankType)(rankPoints / 5);
		imgIconRank.sprite = ranks[rank];
		txtRank.SetText (rankType.ToString(), false, ELanguage.English, false);
		// `objStars` must hold at least five transforms. Each star is hidden by scaling it to zero
		// before the lit count is shown.
		for (int i = 0; i < 5; i++) {
			objStars[i].localScale = Vector3.zero;
		}
		int litStars = rankPoints % 5;
		for (int i = 0; i < litStars; i++) {
			objStars[i].localScale = Vector3.one;
		}
	}

	/// <summary>
	/// A reply with an HTTP error shows a connection error. A server result other than OK shows the
	/// raw response text instead.
	/// </summary>
	protected int callbackInfo (WWW www)
	{
		BusyIndicatorBox.instance.Hide ();
		if (string.IsNullOrEmpty (www.error)) {
			int result = -1;
			JObject data = PR_Resource.LoadJData (www.text, out result);
			if (result == PR_Resource.HTTP_OK) {
				InitialiseData (new PR_Player(data));
				CheckPlayer ();
			} else {
				UI_MessageBox.instance.Show (null, "Error", www.text, MessageBoxType.OK, -1, false);
			}
		} else {
			UI_MessageBox.instance.Show (gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK, 1, true);
		}
		return 0;
	}
	
	private int callbackAddFriend (WWW www)
	{
		BusyIndicatorBox.instance.Hide ();
		if (string.IsNullOrEmpty (www.error)) {
			int result = -1;
			Hashtable data = PR_Resource.LoadData (www.text, out result);
			if (result == PR_Resource.HTTP_OK) {
				ToastBox.instance.Show ("ID_FriendRequestSent", false);
			} else {
				UI_MessageBox.instance.Show (gameObject, "Error", www.text, MessageBoxType.OK, -1, false);
			}
		} else {
			UI_MessageBox.instance.Show (gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK, 1, true);
		}
		return 0;
	}
	
	private int callbackRemoveFriend (WWW www)
	{
		BusyIndicatorBox.instance.Hide ();
		if (string.IsNullOrEmpty (www.error)) {
			int result = -1;
			Hashtable data = PR_Resource.LoadData (www.text, out result);
			if (result == PR_Resource.HTTP_OK) {
				ToastBox.instance.Show ("ID_FriendRemoved", false);
				// Fetching the player again sends the reply through `callbackInfo`, which calls
				// `CheckPlayer` so the friend and block buttons match the new state.
				PR_Player.GetPlayerInfo (player.my_id, callbackInfo);
			} else {
				UI_MessageBox.instance.Show (gameObject, "Error", www.text, MessageBoxType.OK, -1, false);
			}
		} else {
			UI_MessageBox.instance.Show (gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK, 1, true);
		}
		return 0;
	}
	
	private int callbackReport (WWW www)
	{
		BusyIndicatorBox.instance.Hide ();
		if (string.IsNullOrEmpty (www.error)) {
			int result = -1;
			Hashtable data = PR_Resource.LoadData (www.text, out result);
			if (result == PR_Resource.HTTP_OK) {
				ToastBox.instance.Show ("ID_PlayerReported", false);
			} else {
				UI_MessageBox.instance.Show (gameObject, "Error", www.text, MessageBoxType.OK, -1, false);
			}
		} else {
			UI_MessageBox.instance.Show (gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK, 1, true);
		}
		return 0;
	}
	
	private int callbackBlock (WWW www)
	{
		BusyIndicatorBox.instance.Hide ();
		if (string.IsNullOrEmpty (www.error)) {
			int result = -1;
			Hashtable data = PR_Resource.LoadData (www.text, out result);
			if (result == PR_Resource.HTTP_OK) {
				ToastBox.instance.Show ("ID_UserBlocked", false);
				PR_Player.GetPlayerInfo (player.my_id, callbackInfo);
			} else {
				UI_MessageBox.instance.Show (gameObject, "Error", www.text, MessageBoxType.OK, -1, false);
			}
		} else {
			UI_MessageBox.instance.Show (gameObject,  "ID_Error", "ID_ConnectionError", MessageBoxType.OK, 1, true);
		}
		return 0;
	}
	
	private int callbackRemoveBlock (WWW www)
	{
		BusyIndicatorBox.instance.Hide ();
		if (string.IsNullOrEmpty (www.error)) {
			int result = -1;
			Hashtable data = PR_Resource.LoadData (www.text, out result);
			if (result == PR_Resource.HTTP_OK) {
				ToastBox.instance.Show ("ID_BlockRemoved", false);
				PR_Player.GetPlayerInfo (player.my_id, callbackInfo);
			} else {
				UI_MessageBox.instance.Show (gameObject, "Error", www.text, MessageBoxType.OK, -1, false);
			}
		} else {
			UI_MessageBox.instance.Show (gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK, 1, true);
		}
		return 0;
	}
	
}
