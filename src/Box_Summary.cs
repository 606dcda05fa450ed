/*
 * Drives the end-of-round summary panel. Showing it limits the restart button to the master
 * client, despawns the previous round's score rows and sets this player's networked score to 0.
 * Button clicks arrive as named messages registered in Started. A leave request goes through a
 * confirm box whose answer returns to onMessageBoxOKClicked. A player disconnect rechecks, after
 * half a second, whether this client became master and may start the next round.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AldaRex;
using UnityEngine.SceneManagement;


public class Box_Summary : HUDBox 
{
	public RectTransform parentItem;
	public UI_Button btnRestart;
	public UI_Button btnLeaveGame;
	/// <summary>
	/// Filled lazily by the instance getter through a scene search, and cleared on quit so a stale
	/// reference is not reused.
	/// </summary>
	static Box_Summary s_Instance = null;
	public static Box_Summary instance
	{
		get
		{
			if ( s_Instance == null )
			{
				s_Instance = FindObjectOfType(typeof(Box_Summary)) as Box_Summary;
				if (Box_Summary.s_Instance == null)
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	/// <summary>
	/// Holds the score rows spawned for the round; each is treated as a DiceScoreItem and despawned
	/// on the next Show.
	/// </summary>
	public ArrayList scoresItemList;

	protected override void Started()
	{
		btnRestart.AddEventListener(gameObject, "onRestart");
		btnLeaveGame.AddEventListener(gameObject, "onLeaveGame");

		scoresItemList = new ArrayList ();
	}

	protected override void OnScriptEnable()
	{
	}

	protected override void OnScriptDisable()
	{
	}

	void onPhotonPlayerDisconnected (bool val)
	{
		// The half-second delay gives the network time to reassign the master client before the
		// role is read.
		Invoke ("CheckForRoomLeft", 0.5f);
	}

	void CheckForRoomLeft()
	{
		if (PhotonNetwork.isMasterClient) {
			Box_PlayerConnected.instance.Show( Localisation.instance.GetText("ID_YoureMasterClient"));
			btnRestart.SetInteractable(true);
			btnRestart.SetText("ID_GoToNextRound", true);
		} else {
			btnRestart.SetInteractable(false);
			btnRestart.SetText("ID_WaitingForPlayers_Title", true);
		}
	}

	public override void Show()
	{
		base.Show ();
		AnalyticsManager.instance.AddPlayGameSession ();

		if (PhotonNetwork.isMasterClient) {
			btnRestart.SetInteractable(true);
		} else {
			btnRestart.SetInteractable(false);
		}
		foreach(DiceScoreItem item in scoresItemList)
		{
			item.DeSpawn();
		}
		scoresItemList.Clear ();

		PhotonUtility.SetPlayerProperties (PhotonNetwork.player, PhotonEnums.Player.Scores, 0);
	}

	void onRestart()
	{
		Hide ();
	}

	void onLeaveGame()
	{
		// eButton2 is passed as the code that counts as confirm, and onMessageBoxOKClicked checks
		// for the same value.
		UI_MessageBox.instance.Show(gameObject, "ID_Warning", "ID_DisconnectConfirm", MessageBoxType.OK_CANCEL, ( int )UI_MessageBox.EReturnedCode.eButton2, true );
	}

	void onMessageBoxOKClicked( int returnedCode )
	{
		if (returnedCode == ( int )UI_MessageBox.EReturnedCode.eButton2) {
			GlobalVariables.bShowAds = true;
			PhotonNetwork.LeaveRoom(true);
			// The fade starts before the menu load is scheduled through the pause box's coroutine.
			FadeManager.instance.FadeIn();
			StartCoroutine(Box_Pause.instance.LoadMenu(1f));
		}
	}

	IEnumerator LoadMenu()
	{
		yield return new WaitForSeconds (0.6f);
		SceneManager.LoadSceneAsync ("Menu");
	}
}
