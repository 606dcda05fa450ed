/*
 * Panel shown while this client waits for the next round, offering a friend invite and a leave
 * button. When the player is logged in, an invite goes to Facebook; otherwise it starts the login
 * and sets bSharing. A successful request grants 50 credits per invited friend, and the server
 * result appears in a message box. Moderators and admins who leave get the pause box. Other
 * players confirm first; on confirm, the bank is settled if too few players remain, the seat is
 * cleared, the room is left and the menu loads.
 */
using UnityEngine;
using System.Collections.Generic;
using AldaRex;
using Facebook.Unity;
using System.Linq;

public class Box_WaitingNextRound : HUDBox 
{
	public UI_Button btnInviteFriends;
	public UI_Button btnLeaveGame;

	/// <summary>
	/// Marks that an invite was interrupted by a Facebook login.
	/// </summary>
	private bool bSharing;	

	static Box_WaitingNextRound s_Instance = null;
	public static Box_WaitingNextRound instance
	{
		get
		{
			if ( s_Instance == null )
			{
				s_Instance = FindObjectOfType(typeof(Box_WaitingNextRound)) as Box_WaitingNextRound;
				if (Box_WaitingNextRound.s_Instance == null)
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	public override void Show ()
	{
		base.Show ();

		Debug.Log ("Showing Waiting next round box");
	}

	protected override void Started ()
	{

	}

	void onInviteFriends()
	{
		if (FB.IsLoggedIn) {
			BusyIndicatorBox.instance.Show ();
			string message = Localisation.instance.GetText ("ID_SharingMessage");
			// Limits the request to friends who do not yet use the app.
			List<object> filters = new List<object>() { "app_non_users" };

			FB.AppRequest(message, null, filters, null, 0, string.Empty, string.Empty, onInviteResult);
		} else {
			AldaRex.AldaRex.LoginWithFacebook();
			bSharing = true;
		}
	}

	void onInviteResult (Facebook.Unity.IAppRequestResult result)
	{
		if (!result.Cancelled && string.IsNullOrEmpty (result.Error)) {
			AnalyticsManager.instance.AddFacebookFriendsInvited ();
			// Credits scale with the number of recipients: three invited friends give 150.
			int total = result.To.Count ();
			PR_PlayerBase.AddCredits (50 * total, "facebook_invite", "facebook_invite", callbackUpdateCreditsFBInvite );
		} else {
			// A cancelled or failed request only hides the busy indicator and gives no reward.
			BusyIndicatorBox.instance.Hide ();
		}
	}

	/// <summary>
	/// Runs when the credit request completes; it hides the busy indicator in both outcomes and
	/// returns 0.
	/// </summary>
	private int callbackUpdateCreditsFBInvite( WWW www )
	{
		BusyIndicatorBox.instance.Hide ();
		if ( string.IsNullOrEmpty( www.error ) )
		{
			UI_MessageBox.instance.Show(gameObject, Localisation.instance.GetText("ID_Congratulations"), string.Format(Localisation.instance.GetText("ID_Reward_ShareFacebook"), 200), MessageBoxType.OK, -1);
		}
		else
		{
			UI_MessageBox.instance.Show(gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK, ( int )UI_MessageBox.EReturnedCode.eButton1, true);
		}

		return 0;
	}

	void onLeaveGame()
	{
		// The role string alone decides the path: moderators and admins get the pause box without
		// a leave confirmation.
		if (GlobalVariables.Player.role == "moderator" || GlobalVariables.Player.role == "admin") {
			Box_Pause.instance.Show ();
		} else {
			UI_MessageBox.instance.Show (gameObject, "ID_Warning", "ID_DisconnectConfirm", MessageBoxType.OK_CANCEL, (int)UI_MessageBox.EReturnedCode.eButton2, true);
		}
	}

	void onMessageBoxOKClicked( int returnedCode )
	{
		if (returnedCode == ( int )UI_MessageBox.EReturnedCode.eButton2) {

			// For these game types, leaving can end the bank when too few players remain.
			if (GlobalVariables.gameType == GameType.ShanKoeMee || GlobalVariables.gameType == GameType.Blackjack || GlobalVariables.gameType == GameType.KoeMee) {

				int numPlayers = PhotonNetworkManager.instance.GetNumActivePlayers ();
				string bankerID = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.CurDealer);

				// With fewer than two active players, the banker (if this is the banker) gets the
				// room's bank money back as credits. The master client records an offline game
				// event, and the dealer slot is cleared.
				if (numPlayers < 2) {
					if (PhotonNetwork.player.UserId == bankerID) {
						int bankMoney = PhotonUtility.GetRoomProperties<int> (PhotonEnums.Room.BankMoney);
						PR_PlayerBase.AddCredits (bankMoney, PhotonNetwork.room.Name, "players_left");
					}

					if (PhotonNetwork.isMasterClient) {
						PhotonUtility.AddOfflineGameEvent (PhotonNetwork.player);
					}
					PhotonUtility.SetRoomProperties (PhotonEnums.Room.CurDealer, string.Empty);
				}
			}

			if (PhotonNetwork.player != null) {
				// Frees this player's slot index property before the room is left.
				PhotonNetworkManager.instance.ClearPlayerProperties (PhotonNetwork.player, "slot_index");
			}

			if ( PhotonNetwork.room != null )
			{
				PhotonNetwork.LeaveRoom( true );
			}
			FadeManager.instance.FadeIn();
			GlobalVariables.bShowAds = true;

			// Load with delay
			StartCoroutine(Box_Pause.instance.LoadMenu(1f));
		}
	}
}
