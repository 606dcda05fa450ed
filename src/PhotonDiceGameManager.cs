/*
 * Runs a networked dice round over Photon. The roller's client picks random dice rotations and
 * broadcasts them so every active client animates the same roll. The master client then broadcasts
 * the score and final rotations and passes the turn on. At round end each client compares scores
 * to find the winners. Shared state lives in Photon room and player custom properties such as
 * LastDecidingPlayer, IsDistributingCards, Scores, Active and BankMoney, most of which the master
 * writes. The master also handles disconnects, ending the round early when fewer than two active
 * players remain.
 */
using UnityEngine;
using System.Collections;

public class PhotonDiceGameManager : PhotonNetworkManager
{
    /// <summary>
    /// Cached singleton, filled lazily on first access of instance.
    /// </summary>
    static PhotonDiceGameManager s_Instance = null;
    public static  PhotonDiceGameManager  instance
    {
        get
        {
            if (s_Instance == null)
            {
                // The scene search runs only while the cache is null; if nothing is found it logs
                // and returns null, so callers must have one manager in the scene.
                s_Instance = FindObjectOfType(typeof(PhotonDiceGameManager)) as PhotonDiceGameManager;
                if (s_Instance == null)
                    Debug.Log("Could not locate an PhotonDiceGameManager object. \n You have to have exactly one PhotonDiceGameManager in the scene.");
            }
            return s_Instance;
        }
    }

    void OnApplicationQuit()
    {
        // Clears the cache on quit so a destroyed object is not handed out afterwards.
        s_Instance = null;
    }

    /////////////////////////////////////////////////////
    /////          Public Functions               ///////
    /////////////////////////////////////////////////////

    public void RollDice() {
        // One rotation per die, three dice.
        Vector3[] rotations = new Vector3[3];

        for (int i = 0; i < rotations.Length; i++) {
            // The int overload of Random.Range excludes its maximum, so each axis gets a whole
            // number of degrees from 0 to 179.
            rotations [i] = new Vector3 (Random.Range (0, 180), Random.Range (0, 180), Random.Range (0, 180));
        }

        AvaterManager.instance.StopTimer (PhotonNetwork.player);
        // While this room flag is true, the disconnect handler will not advance the turn for this
        // roller; RollDiceEnded clears it.
        PhotonUtility.SetRoomProperties(PhotonEnums.Room.IsDistributingCards, true);
        PhotonUtility.SetPlayerProperties (PhotonNetwork.player, PhotonEnums.Player.Finished, true);
        
        // The rotations travel with the RPC, so every client, the sender included, rolls identical
        // dice.
        photonView.RPC (PhotonEnums.RPC.RollDiceRPC, PhotonTargets.All, new object[] { PhotonNetwork.player, rotations });
    }

    public void RollDiceEnded(int scores) {
        // Only the master broadcasts the result; on any other client this call does nothing.
        if (PhotonNetwork.isMasterClient) {            
            // The roller is taken from LastDecidingPlayer, which GameStartedRPC or
            // GoToNextPlayerTurnRPC set, not from whoever called this method.
            string last_dicing_playerId = PhotonUtility.GetRoomProperties<string> (PhotonEnums.Room.LastDecidingPlayer);
            PhotonPlayer last_dicing_player = PhotonUtility.GetPhotonPlayerFromID (last_dicing_playerId);
            // The master's settled rotations are sent so all clients show the same final faces.
            photonView.RPC (PhotonEnums.RPC.RollDiceEndedRPC, PhotonTargets.All, new object[] {last_dicing_player, scores, DiceManager.instance.GetRotations () });
            PhotonUtility.SetRoomProperties (PhotonEnums.Room.IsDistributingCards, false);
            PhotonUtility.SetRoomProperties (PhotonEnums.Room.LastDecidingPlayer, string.Empty);
        } 
    }

    /// <summary>
    /// Inactive players only hide their waiting box. Active ones collect every player's score, pick
    /// all players tied on the highest score as winners, settle win and loss, reset their own round
    /// properties, and the master moves the bank into RoundMoney and restarts the round.
    /// </summary>
    protected override IEnumerator RoundEndBehavior ()
    {
        bool	bActive 	= PhotonUtility.GetPlayerProperties<bool> (PhotonNetwork.player, PhotonEnums.Player.Active);
        if (bActive == false) {
            Box_WaitingNextRound.instance.Hide ();
            yield break;
        }
        int index = 0;
        int[] scoreArray = new int[PhotonNetwork.playerList.Length];
        ArrayList maxPlayerScoresList = new ArrayList ();
        ArrayList winnerList = new ArrayList();
        foreach (PhotonPlayer p in PhotonNetwork.playerList) {
            // This tests the local bActive, which is already true past the early exit, so every
            // listed player's score goes into the array.
            if (bActive) {
                int scores = PhotonUtility.ParseInt (p.CustomProperties, PhotonEnums.Player.Scores);
                scoreArray [index] = scores;
                index++;
            }
        }
        // The list always contains the local player, so the array is never empty here.
        int highest_scores = Mathf.Max(scoreArray);
        foreach (PhotonPlayer p in PhotonNetwork.playerList) {
            int scores = PhotonUtility.GetPlayerProperties<int> (p, PhotonEnums.Player.Scores);
            bool bActiveInner = PhotonUtility.GetPlayerProperties<bool> (p, PhotonEnums.Player.Active);
            // Ties all win; for example, scores 7, 9 and 9 give a highest score of 9 and two
            // winners.
            if (bActiveInner && scores == highest_scores) {
                Debug.Log ("Winner : " + p.NickName);
                maxPlayerScoresList.Add (p.UserId);
                winnerList.Add (p);
            }
        }
        Debug.Log ("Number of winners : " + winnerList.Count);
        if (PhotonNetwork.isMasterClient) {
            // Only the master publishes the winner count and keeps the winner list.
            PhotonUtility.SetRoomProperties (PhotonEnums.Room.WinnerCount, maxPlayerScoresList.Count);
            roundWinners = winnerList;
        }
        yield return new WaitForSeconds (1.0f);
        AvaterManager.instance.CalculateWinLost (winnerList, -1);
        yield return new WaitForSeconds (2.0f);
        // Each client resets its own Active, Finished and Scores properties for the next round.
        PhotonUtility.SetPlayerPropertiesArray (PhotonNetwork.player, new string[]{ PhotonEnums.Player.Active, PhotonEnums.Player.Finished, PhotonEnums.Player.Scores }, new object[]{ true, false, 0 });
        if (PhotonNetwork.isMasterClient) {
            int curBankAmount 	= PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney);
            // The bank total becomes the round payout and the bank is then zeroed before the
            // restart.
            PhotonUtility.SetRoomProperties(PhotonEnums.Room.RoundMoney, curBankAmount);
            PhotonUtility.SetRoomProperties(PhotonEnums.Room.BankMoney, 0);
            PhotonNetworkManager.instance.RestartGameRound ();
        }
        if (CanPlayNextRound () == false) {
            yield break;
        }
    }

    /// <summary>
    /// Shorter round end that only zeroes the bank and restarts, without working out winners or
    /// moving money into RoundMoney.
    /// </summary>
    protected IEnumerator	ResumeRoundEndBehavior()
    {
        yield return new WaitForSeconds (0.5f);
        if (PhotonNetwork.isMasterClient) {
            PhotonUtility.SetRoomProperties(PhotonEnums.Room.BankMoney, 0);
            PhotonNetworkManager.instance.RestartGameRound ();
        }
        if (CanPlayNextRound () == false) {
            yield break;
        }
    }

    protected IEnumerator RollDiceEndBehaviors(PhotonPlayer curPlayer, int scores) {
        // Gives the dice time to settle before logging, fading and resetting them.
        yield return new WaitForSeconds (1.0f);
        // (a player waiting for the next round has not rolled the dice here)
        if (PhotonUtility.GetPlayerProperties<bool> (PhotonNetwork.player, PhotonEnums.Player.Active))
            Debug.Log (string.Format ("{0} rolls {1}: {2}", curPlayer != null ? curPlayer.NickName : string.Empty, string.Join (", ", System.Array.ConvertAll (DiceManager.instance.dices, d => (int)d.diceFace)), scores));
        DiceManager.instance.FadeOutDices ();
        yield return new WaitForSeconds (1f);
        DiceManager.instance.ResetDices ();
        yield return new WaitForSeconds (0.5f);

        // Only the master advances the turn, so each roll moves play on exactly once.
        if (PhotonNetwork.isMasterClient) {
            GoToNextPlayerTurn ();
        }
    }

    /////////////////////////////////////////////////////
    /////           RPC Functions                 ///////
    /////////////////////////////////////////////////////

    [PunRPC]
    protected void RollDiceRPC(PhotonPlayer player, Vector3[] rotations) {
        bool	bActive 	= PhotonUtility.GetPlayerProperties<bool> (PhotonNetwork.player, PhotonEnums.Player.Active);
        // Players waiting for the next round get no roll sound, status or dice animation.
        if (bActive == false) 
            return;
        SoundManager.instance.PlaySFX(SFXType.SFX_DiceRolling, Vector3.zero, 1.0f);
        Box_Status.instance.Show(string.Format(Localisation.instance.GetText("ID_PlayerIsRolling"), player.NickName));
        DiceManager.instance.RollDices (rotations);
    }

    [PunRPC]
    protected void RollDiceEndedRPC(PhotonPlayer curPlayer, int scores, Vector3[] rotations) {
        // When curPlayer is null, the score steps are skipped but the dice still settle and the
        // end sequence still runs.
        if (curPlayer != null) {
            // Only the roller's own client writes its Scores property and shows its avatar score.
            if (PhotonNetwork.player.UserId == curPlayer.UserId) {
                PhotonUtility.SetPlayerProperties (curPlayer, PhotonEnums.Player.Scores, scores);
                AvaterManager.instance.ShowAvaterScores (scores);
            }
            Box_PlayerScore.instance.Show (null, curPlayer.NickName, scores);
        }

        // Dice snap to the master's rotations before the fade-out sequence starts.
        DiceManager.instance.SetRotations (rotations);
        StartCoroutine (RollDiceEndBehaviors (curPlayer, scores));      
    }

    [PunRPC]
    protected void GoToNextPlayerTurnRPC(PhotonPlayer player) {
        // Only the client whose turn it is starts the timer, marks itself Finished and opens the
        // bet box.
        if (PhotonNetwork.player == player) {
            Debug.Log ("GoToNextPlayerTurnRPC StartTimerRPC");
            photonView.RPC (PhotonEnums.RPC.StartTimerRPC, PhotonTargets.All, new object[]{ player });
            ExitGames.Client.Photon.Hashtable	hash = player.CustomProperties;
            hash [PhotonEnums.Player.Finished] = true;
            player.SetCustomProperties (hash);
            // Recording the roller here is what lets RollDiceEnded and the disconnect handler know
            // whose turn it is.
            PhotonUtility.SetRoomProperties (PhotonEnums.Room.LastDecidingPlayer, player.UserId);
            Box_DiceBet.instance.Show (1f);
        }
        int player_slot_index 	= PhotonUtility.GetPlayerProperties<int> (player, PhotonEnums.Player.SlotIndex);
    }   

    [PunRPC]
    protected void GameStartedRPC(PhotonPlayer startingPlayer) {
        // A round needs at least two players; otherwise the bet box is hidden and nothing starts.
        if (PhotonNetwork.playerList.Length <= 1) {
            Box_DiceBet.instance.Hide ();
            return;
        }
        // Only the starting player's client writes the round-start flags and takes the first turn.
        if (PhotonNetwork.player.UserId == startingPlayer.UserId) {
            ExitGames.Client.Photon.Hashtable hash = PhotonNetwork.room.CustomProperties;
            hash [PhotonEnums.Room.GameStarted] = true;
            hash [PhotonEnums.Room.RoundCompleted] = false;
            hash [PhotonEnums.Room.LastDecidingPlayer] = startingPlayer.UserId;
            PhotonNetwork.room.SetCustomProperties (hash);            

            PhotonUtility.SetPlayerProperties(startingPlayer, PhotonEnums.Player.Finished, true);
            photonView.RPC (PhotonEnums.RPC.StartTimerRPC, PhotonTargets.All, new object[]{ startingPlayer });

            Debug.Log ("Is Starting player active : " + PhotonUtility.GetPlayerProperties<bool>(startingPlayer, PhotonEnums.Player.Active));
            Box_DiceBet.instance.Show (1f);
        }
        // A player waiting for the next round sits this one out and pays no stake.
        if (PhotonUtility.GetPlayerProperties<bool> (PhotonNetwork.player, PhotonEnums.Player.Active) == false) {
            return;
        }
        // Each active client pays the stake from its own data; for example, 1000 credits and a
        // minimum bet of 100 set Money to 900 and CurBetMoney to 100.
        PhotonUtility.SetPlayerPropertiesArray (PhotonNetwork.player, new string[]{ PhotonEnums.Player.Money, PhotonEnums.Player.CurBetMoney }, new object[]{ GlobalVariables.Player.credits - GlobalVariables.MinBetAmount, GlobalVariables.MinBetAmount });
        Debug.Log ("Stake " + GlobalVariables.MinBetAmount + " paid, round started by " + startingPlayer.NickName);
        int cur_credits = PlayerUtility.GetPlayerCreditsLeft ();
        // Local credits are recomputed from the credits left minus the stake, so 1000 left becomes
        // 900.
        GlobalVariables.Player.credits = cur_credits - GlobalVariables.MinBetAmount;
        AldaRex.PR_Events.FirePlayerRefreshEvent(true);
        // The same stake is also charged through AddCredits, with callbackUpdateCredits handling
        // the reply.
        PlayerUtility.AddCredits (-GlobalVariables.MinBetAmount, GlobalVariables.gameType.ToString(), PhotonNetwork.room.Name, callbackUpdateCredits);
        PhotonNetworkManager.instance.AddChips (AvaterManager.instance.GetTextSpawnpointPosition (), -1);
        int player_slot_index 	= PhotonUtility.GetPlayerProperties<int> (startingPlayer, PhotonEnums.Player.SlotIndex);
        if (PhotonNetwork.isMasterClient) {
            // The master totals the bank one second later, after the stake properties above have
            // been sent.
            Invoke ("SetTotalBankMoney", 1.0f);
        }
    }



    public override void OnPhotonPlayerDisconnected (PhotonPlayer disconnetedPlayer)
    {
        // Runs as a coroutine because the cleanup steps are spaced out with waits.
        StartCoroutine (DisconnectedPlayerBehavior (disconnetedPlayer));
    }

    IEnumerator	DisconnectedPlayerBehavior(PhotonPlayer disconnetedPlayer)
    {
        // The slot index is read first, because the leaver's properties are cleared at the end.
        int player_slot_index 	= PhotonUtility.GetPlayerProperties<int> (disconnetedPlayer, PhotonEnums.Player.SlotIndex);
        if (PhotonNetwork.isMasterClient) {
            
            RemovePlayerFromSlot(player_slot_index);
            PhotonUtility.AddDisconnectedPlayer(disconnetedPlayer);

            photonView.RPC (PhotonEnums.RPC.RemoveAvaterFromSlotRPC, PhotonTargets.All, player_slot_index);
            yield return new WaitForSeconds(1.0f);   

            photonView.RPC (PhotonEnums.RPC.ShowDisconnectedBoxRPC, PhotonTargets.All, disconnetedPlayer.NickName);
            // The client handling this is the master, which may be new after the disconnect, so it
            // records itself as MasterClientID.
            PhotonUtility.SetRoomProperties (PhotonEnums.Room.MasterClientID, PhotonNetwork.player.UserId);            

            yield return new WaitForSeconds (1.0f);
            int numPlayers = GetNumActivePlayers ();
            Debug.Log ("Active Players left : " + numPlayers);
            // With fewer than two active players the master is the sole winner and takes the whole
            // bank: WinnerCount 1, RoundMoney set to BankMoney, then BankMoney 0.
            if (numPlayers < 2) {
                ArrayList winner_list	= new ArrayList();
                winner_list.Add(PhotonNetwork.player);
                AvaterManager.instance.CalculateWinLost (winner_list);
                roundWinners = winner_list;
                PhotonUtility.SetRoomPropertiesArray (new string[]{ PhotonEnums.Room.WinnerCount, PhotonEnums.Room.RoundMoney, PhotonEnums.Room.BankMoney }, new object[]{ 1, PhotonUtility.GetRoomProperties<int> (PhotonEnums.Room.BankMoney), 0 });
                PayRoundMoney ();
                Box_DiceBet.instance.Hide ();
                Invoke ("CheckPlayersDelay", 1.5f);
                yield break;
            }

            string last_dicing_player_id = PhotonUtility.GetRoomProperties<string> (PhotonEnums.Room.LastDecidingPlayer);
            bool is_distributing_cards = PhotonUtility.GetRoomProperties<bool> (PhotonEnums.Room.IsDistributingCards);

            // If the leaver held the turn and no roll was being resolved, play moves on now; if a
            // roll was in progress, its end sequence moves the turn instead.
            if (disconnetedPlayer.UserId == last_dicing_player_id && is_distributing_cards == false) {
                GoToNextPlayerTurn ();
            }
            ClearPlayerProperties (disconnetedPlayer, "slot_index");
        }
    }
}
