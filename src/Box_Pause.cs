/*
 * In-game pause panel showing the room name, version, build code, the table's minimum bet, a
 * currency icon and a quit button. Show picks the quit label from the same conditions onQuitGame
 * later tests. LoadMenu does the actual leaving and is also started by the round restart box. In
 * the Menu scene it tears down the table UI, chips, avatars and card scripts, settles refunds,
 * leaves the room and opens the main menu.
 */
using UnityEngine;
using System.Collections;
using AldaRex;

public class Box_Pause : HUDBox
{
    public FontSelector                                txtRoomTitle;
    public FontSelector                                txtVersion;
    public FontSelector                                txtBuildCode;
    public FontSelector                                txtCredits;
    public FontSelector                                txtQuitGame;
    public GameObject                                  objCoins;
    public GameObject                                  objGems;
    public UI_Button                                   btnQuitGame;

    private static Box_Pause                            s_Instance = null;

    public static Box_Pause instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_Pause)) as Box_Pause;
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

    /// <summary>
    /// The handler is bound by its name string, so onQuitGame must keep that exact name.
    /// </summary>
    protected override void Started()
    {
        btnQuitGame.AddEventListener(this.gameObject, "onQuitGame", "onSelectionChanged");
    }

    public override void Show()
    {
        base.Show();

        // The room name is set only inside a room; outside one the text keeps its previous value.
        if (PhotonNetwork.room != null)
        {
            txtRoomTitle.SetText(PhotonNetwork.room.Name, false);
        }

        // Both icons are switched off first so that exactly one ends active: coins when bIsCoins
        // is set, gems otherwise.
        objCoins.SetActive(false);
        objGems.SetActive(false);
        if (GlobalVariables.bIsCoins)
        {
            objCoins.SetActive(true);
        }
        else
        {
            objGems.SetActive(true);
        }

        txtVersion.SetText("Version : " + AldaRex.PR_NativeWrapper.GetCurAppVersion(), false, ELanguage.English);
        txtBuildCode.SetText("Build Code : " + AldaRex.PR_Config.instance.curBundleVersion.ToString(), false, ELanguage.English);
        txtCredits.SetText(MyUtility.toShortCurrency(GlobalVariables.MinBetAmount));

        // The quit label follows a fixed order of checks. A player who is not active gets plain
        // quit. A pending deferred leave offers cancelling it. More than one active player offers
        // leaving next round. Anything else gets plain quit.
        bool bActive = PhotonUtility.GetPlayerProperties<bool>(PhotonNetwork.player, PhotonEnums.Player.Active);

        if (PhotonNetwork.room != null)
        {
            if(!bActive)
            {
                txtQuitGame.SetText("ID_QuitGame");
            }
            else if(GlobalVariables.bQuitOnNextRound)
            {
                txtQuitGame.SetText("ID_CancelLeaveOnNextRound");
            }
            else if(PhotonNetworkManager.instance != null && PhotonNetworkManager.instance.GetNumActivePlayers() > 1)
            {
                txtQuitGame.SetText("ID_LeaveOnNextRound");
            }
            else
            {
                txtQuitGame.SetText("ID_QuitGame");
            }
        }
        else
        {
            txtQuitGame.SetText("ID_QuitGame");
        }
    }

    /// <summary>
    /// A player in the round, with more than one active player, has leaving deferred to the next
    /// round (the round restart acts on the flag); pressing again cancels it. Otherwise, as the
    /// label says, the menu loads after one second.
    /// </summary>
    void onQuitGame()
    {
        // The branches test the same conditions in the same order as the label chosen in Show. A
        // player who is not active always falls through to the immediate leave.
        if(PhotonNetwork.room != null)
        {
            bool bActive = PhotonUtility.GetPlayerProperties<bool>(PhotonNetwork.player, PhotonEnums.Player.Active);

            if(bActive && GlobalVariables.bQuitOnNextRound)
            {
                Hide();

                GlobalVariables.bQuitOnNextRound = false;
            }
            else if(bActive && PhotonNetworkManager.instance != null && PhotonNetworkManager.instance.GetNumActivePlayers() > 1)
            {
                Hide();

                GlobalVariables.bQuitOnNextRound = true;

                ToastBox.instance.Show("ID_WillLeaveGameOnNextRound", false);
            }
            else
            {
                Hide();

                // Clearing the flag keeps a later round restart from starting a second LoadMenu
                // while this one runs.
                GlobalVariables.bQuitOnNextRound = false;

                StartCoroutine(LoadMenu(1));
            }
        }
        else
        {
            Hide();

            StartCoroutine(LoadMenu(1));
        }
    }

    /// <summary>
    /// Everything waits delay seconds first. In the Menu scene, the busy indicator goes up before
    /// the teardown. Player properties are reset and refunds settled while still in the room. The
    /// room is left only after a further wait and avatar removal, and the main menu box is created
    /// once bInGame is cleared.
    /// </summary>
    public IEnumerator LoadMenu(float delay = 1)
    {
        Debug.Log("Loading Menu");
        yield return new WaitForSeconds(delay);

        // a table of its own scene (roulette) goes back by loading the Menu scene, which puts up the main menu
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Menu")
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
            yield break;
        }

        Box_RoundRestart.instance.Hide();
        Box_Cards.instance.Hide();
        MainMenuManager.instance.DestroyBox();

        BusyIndicatorBox.instance.Show();

        Box_WaitingPlayers.instance.Hide();
        Box_WaitingNextRound.instance.Hide();
        Box_MyAvater.instance.Hide();
        Box_ShowRaise.instance.Hide();
        Box_CardDecision.instance.Hide();
        Box_CardDecisionDealer.instance.Hide();
        AvaterCardManager.instance.HideAllCards();

        // Chips are sent to the avatar manager's text spawn point before avatars are destroyed
        // further down.
        ChipsManager.instance.RemoveChips(AvaterManager.instance.GetTextSpawnpointPosition());

        if (PhotonNetworkManager.instance != null)
        {
            PhotonNetworkManager.instance.ResetPlayerProperties(PhotonNetwork.player);
        }        

        // A refund is requested for the current game type only when temporary credits or gems are
        // above zero.
        if(GlobalVariables.Player.temporary_credits > 0 || GlobalVariables.Player.temporary_gems > 0)
        {
            PR_Player.RefundTemporaryCredits("refund_temporaResetCardPropertiesry_credits", GlobalVariables.gameType.ToString(), null);
        }

        // A dealer who leaves others at the table gets his bank back from the master that stays, so the main
        // menu's refund check is not to give it again.
        if (PhotonNetwork.room != null && PhotonNetwork.room.PlayerCount > 1 && PR_Profile.CurRoomID == PhotonNetwork.room.Name)
        {
            PR_MultiplayerRoom.MarkAsRefunded(PR_Profile.CurRoomID, GlobalVariables.Player.my_id);
        }

        if(GlobalVariables.gameType == GameType.TexasPoker)
        {
            CardsTexasManager.instance.HideCardPoints();
        }

        // Both waits use scaled time, so with Time.timeScale at zero the coroutine stalls here.
        yield return new WaitForSeconds(0.6f);

        Debug.Log("Removing avaters");
        AvaterManager.instance.GetAllAvatersLeft();

        AvaterManager.instance.DestroyAllAvaters();

        PhotonRoomInfoManager.instance.RemoveCardGameScripts();

        // LoadMenu is also reached from outside any room, so leaving is guarded.
        if (PhotonNetwork.room != null)
            PhotonNetwork.LeaveRoom(true);

        GlobalVariables.bInGame = false;

        MainMenuManager.instance.CreateBox(MenuType.MainMenu);

        BusyIndicatorBox.instance.Hide();
    }
}
