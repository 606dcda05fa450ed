/*
 * Runs the countdown between rounds. The coroutine first clears chips and avatar info. It then
 * leaves for the menu if a leave is pending or the AI should quit. It stops if the network manager
 * rules out a next round. Otherwise it resets the table UI, counts 3, 2, 1, GO one second apart,
 * and lets the master client start the round or wait for players.
 */
using UnityEngine;
using System.Collections;
using AldaRex;
using System.Collections.Generic;

public class Box_RoundRestart : HUDBox
{
    public FontSelector                                txtTimer;

    private static Box_RoundRestart                    s_Instance = null;

    public static Box_RoundRestart instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_RoundRestart)) as Box_RoundRestart;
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

    public override void Show()
    {
        // bActive is set here, before base.Show, so repeated shows during the countdown do not
        // start a second timer.
        if (!bActive)
        {
            StartCoroutine(StartRoundTimer());
            bActive = true;
        }

        base.Show();
    }

    IEnumerator StartRoundTimer()
    {
        ChipsManager.instance.RemoveChips(Vector3.zero, -1, true);
        AvaterManager.instance.HideAllAvaterInfos();

        bool bAIQuit = AIGameController.instance.AIShouldQuit();
        // The flag is cleared before LoadMenu starts so the next restart does not fire it again.
        // The box hides after one second, matching LoadMenu's own delay.
        if (GlobalVariables.bQuitOnNextRound || bAIQuit)
        {
            GlobalVariables.bQuitOnNextRound = false;
            StartCoroutine(Box_Pause.instance.LoadMenu(1));

            yield return new WaitForSeconds(1f);

            Hide();

            yield break;
        }

        // When no next round may be played, the coroutine ends here without hiding the box.
        if (!PhotonNetworkManager.instance.CanPlayNextRound())
        {
            yield break;
        }

        Box_BetWindow.instance.Hide();
        Box_CardBet.instance.Hide();
        Box_ViewCard.instance.ResetCards();
        Box_ViewCard.instance.Hide();
        Box_WaitingPlayers.instance.Hide();
        Box_WaitingNextRound.instance.Hide();
        Box_ShowRaise.instance.Hide();
        Box_DiceBet.instance.Hide();

        AvaterCardManager.instance.HideAllCards();
        AvaterManager.instance.HideAvaterFold();
        AvaterManager.instance.HideAvaterScores();

        // Only the master client resets the room: cards to empty, started to true, the current bet
        // to the minimum bet and the round index to zero. The two arrays pair by index.
        if (PhotonNetwork.isMasterClient)
        {
            PhotonUtility.SetRoomPropertiesArray(new string[] { PhotonEnums.Room.Cards, 
                PhotonEnums.Room.GameStarted, 
                PhotonEnums.Room.CurBetAmount,
                PhotonEnums.Room.CurRoundIndex}, new object[] { string.Empty, 
                true, 
                GlobalVariables.MinBetAmount, 
                0});
        }

        if(PhotonNetworkManager.instance != null)
        {
            PhotonNetworkManager.instance.ResetIdleTime();    
        }
        

        txtTimer.SetText("3", false);
        yield return new WaitForSeconds(1);
        // One second into the countdown, the local bet is zeroed and the player is marked active
        // and in for the next round. This happens before the master counts active players at GO.
        GlobalVariables.playerBetMoney = 0;

        PhotonUtility.SetPlayerPropertiesArray(PhotonNetwork.player, 
            new string[] { PhotonEnums.Player.Active, PhotonEnums.Player.NextRoundIn }, 
            new object[] { true, true });

        txtTimer.SetText("2", false);
        yield return new WaitForSeconds(1);
        txtTimer.SetText("1", false);
        yield return new WaitForSeconds(1);
        txtTimer.SetText("GO", false);
        yield return new WaitForSeconds(1);

        Hide();

        // With two players where one has left, the count is 1, so the master shows the waiting box
        // instead of starting the round.
        if (PhotonNetwork.isMasterClient)
        {
            if (PhotonNetworkManager.instance.GetNumActivePlayers() > 1)
            {
                PhotonNetworkManager.instance.StartRound();
            }
            else
            {
                Box_WaitingPlayers.instance.Show();
                Box_CatchDraw.instance.Hide();
                Box_BetWindow.instance.Hide();
            }
        }
    }
}
