/*
 * Counts finished turns on the dealer's client in a Koe Mee round. Each player's
 * MarkMyTurnCompleted sends an RPC to the dealer, which adds to the room's NumCompletedTurns.
 * Marks that arrive during a two-second window after an update are queued and added later. After
 * each update the dealer restarts the round if only one player is active, or finishes it once
 * completed turns reach the active player count. A 20-second timeout ends the round if the count
 * never gets there.
 */
using UnityEngine;
using System.Collections;
using ExitGames.Client.Photon;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using AldaRex;

public class PhotonKoeMeeGameManager : PhotonShanKoeMeeManager
{
    protected bool    bIncreasingCompletedCount;
    /// <summary>
    /// Set once the round has ended through the count or the timeout; the timeout reads it to
    /// decide whether to act.
    /// </summary>
    protected bool    bIncreaseCountCompleted;
    protected bool    bStartIncreaseCount;
    int     curActivePlayers;
    /// <summary>
    /// Marks received while an update window was open, waiting to be added.
    /// </summary>
    int     tempIncreaseCount;
    static PhotonKoeMeeGameManager s_Instance = null;
    public static PhotonKoeMeeGameManager instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(PhotonKoeMeeGameManager)) as PhotonKoeMeeGameManager;
                if (s_Instance == null)
                    Debug.Log("Could not locate an PhotonKoeMeeGameManager object. \n You have to have exactly one PhotonKoeMeeGameManager in the scene.");
            }
            return s_Instance;
        }
    }

    void OnApplicationQuit()
    {
        s_Instance = null;
    }

    /////////////////////////////////////////////////////
    /////          Public Functions               ///////
    /////////////////////////////////////////////////////
    public void MarkMyTurnCompleted () {
        // The RPC goes only to the dealer player, not to every client.
        photonView.RPC(PhotonEnums.RPC.MarkMyTurnCompletedRPC, PhotonNetworkManager.instance.GetDealerPlayer(), new object[] {});
    }

    /////////////////////////////////////////////////////
    /////           RPC Functions                 ///////
    /////////////////////////////////////////////////////

    //Real MasterClient(Dealer) triggers this RPC
    [PunRPC]
    protected virtual void MarkMyTurnCompletedRPC () {
        ResetIdleTime ();
        // While no bet placing has started, each mark starts a fresh 20-second timeout.
        if (!bStartPlaceBet) {
            bStartIncreaseCount = true;
            bIncreaseCountCompleted = false;
            StartCoroutine (MakeIncreaseCountsCompleted (20f));
        }
        if (!bPlacingBet) {
            // Queued marks are added along with this one; with two queued, the count rises by 3.
            IncreaseCompletedCount (1 + tempIncreaseCount);
        } else {
            tempIncreaseCount++;
        }
        // Three seconds later any marks still queued are flushed.
        Invoke ("IncreaseTempCount", 3f);
    }

    void IncreaseCompletedCount (int amount) {
        // Opens a busy window that CheckIncreaseCounts closes two seconds later; marks arriving in
        // between are queued.
        bPlacingBet = true;

        int numCompleted = PhotonUtility.GetRoomProperties<int> (PhotonEnums.Room.NumCompletedTurns);
        numCompleted += amount;
        tempIncreaseCount = 0;
        PhotonUtility.SetRoomProperties (PhotonEnums.Room.NumCompletedTurns, numCompleted);
        StartCoroutine (CheckIncreaseCounts (2.0f));

    }

    IEnumerator CheckIncreaseCounts (float delay) {
        yield return new WaitForSeconds (delay);
        bPlacingBet = false;
        int numCompletedTurns = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.NumCompletedTurns);
        int numActivePlayer = GetNumActivePlayers();
        Debug.Log("Num Completed Bets - " + numCompletedTurns + " : Active Players - " + numActivePlayer);
        // For example, 3 completed turns with 3 active players end the round.
        if (numCompletedTurns >= numActivePlayer)
        {
            // Stopping all coroutines also cancels any pending timeout, so the round end cannot
            // fire twice.
            StopAllCoroutines();
            if (numActivePlayer == 1) {
                RestartGameRound ();
            } else {
                MakeGameRoundFinished ();
            }
            bStartIncreaseCount = false;
            bIncreaseCountCompleted = true;

        }
    }

    void IncreaseTempCount () {
        if (tempIncreaseCount > 0) {
            IncreaseCompletedCount (tempIncreaseCount);
        }
            
    }

    protected virtual IEnumerator	MakeIncreaseCountsCompleted(float delay)
    {
        yield return new WaitForSeconds (delay);
        Debug.Log("MakeIncreaseCountsCompleted : " + bIncreaseCountCompleted);
        // The timeout acts only if the count has not already ended the round.
        if (bIncreaseCountCompleted == false) {
            int active_player_count = GetNumActivePlayers ();
            StopAllCoroutines ();
            if (active_player_count == 1) {
                RestartGameRound ();
            } else {
                MakeGameRoundFinished ();
            }
            bStartIncreaseCount = false;
            bIncreaseCountCompleted = true;
        }

    }
}
