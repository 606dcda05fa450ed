/*
 * Runs BuGyi rounds on the Photon show manager. The deck leaves out Jacks, Queens and Kings. The
 * round end is a timed sequence: card points, final scores, win/loss display and payout. Winners
 * from AvaterCardManager are converted to poker hand comparers for the base AddWinningMoney. Then
 * the master client clears the pot and restarts the round.
 */
using System.Collections.Generic;
using UnityEngine;
using AldaRex;
using System.Linq;
using System.Collections;

public class PhotonBuGyeeGameManager : PhotonShowManager
{
    private static PhotonBuGyeeGameManager s_Instance = null;

    /// <summary>
    /// Same lazy scene lookup as the other managers; with none present it logs and returns null.
    /// </summary>
    public static PhotonBuGyeeGameManager instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(PhotonBuGyeeGameManager)) as PhotonBuGyeeGameManager;

                if (s_Instance == null)
                {
                    Debug.Log("Could not locate an PhotonBuGyeeGameManager object. \n You have to have exactly one PhotonBuGyeeGameManager in the scene.");
                }
            }
            return s_Instance;
        }
    }

    void OnApplicationQuit()
    {
        s_Instance = null;
    }

    /// <summary>
    /// Walks enum indices 0..NUMBER_OF_CARDS-1, skips any card whose name contains Jack, Queen or
    /// King, then shuffles the rest.
    /// </summary>
    protected override List<CardInfoType> Shuffle()
    {
        List<CardInfoType> cards = new List<CardInfoType>();
        for (int i = 0; i < NUMBER_OF_CARDS; i++)
        {
            string strType = ((CardInfoType)i).ToString();
            if (strType.Contains("Jack") || strType.Contains("Queen") || strType.Contains("King"))
            {
                continue;
            }
            cards.Add((CardInfoType)i);
        }

        cards.Shuffle();
        return cards;
    }

    protected override IEnumerator RoundEndBehavior()
    {
        // This is scheduled before the guard, so every call, even a rejected repeat, queues
        // ResetRoundEndBehaviour in 15 s, once the master has cleared the paid pot (13.5 s in).
        Invoke("ResetRoundEndBehaviour", 15);
        if (bRoundEndBehaviourStarting)
        {
            yield break;
        }

        // The guard is set before the first wait, so a repeat call during the sequence is
        // rejected.
        PhotonUtility.SetRoomProperties(PhotonEnums.Room.IsDistributingCards, false);
        bRoundEndBehaviourStarting = true;

        Debug.Log("Round End behavior");
        PhotonUtility.SetPlayerProperties(PhotonNetwork.player, PhotonEnums.Player.NumCards, 0);
        bool bActive = PhotonUtility.GetPlayerProperties<bool>(PhotonNetwork.player, PhotonEnums.Player.Active);
        bool bNextRoundIn = PhotonUtility.GetPlayerProperties<bool>(PhotonNetwork.player, PhotonEnums.Player.NextRoundIn);
        bool bFolded = PhotonUtility.GetPlayerProperties<bool>(PhotonNetwork.player, PhotonEnums.Player.Folded);

        // Players who sat out or aren't joining next round only hide the waiting box after 2 s;
        // this path leaves bRoundEndBehaviourStarting set.
        if (!bActive || !bNextRoundIn)
        {
            yield return new WaitForSeconds(2);
            Box_WaitingNextRound.instance.Hide();
            yield break;
        }

        if (!bFolded)
        {
            AvaterCardManager.instance.ShowAllCardPoints();
        }
        // The scores string is built now and shown 2.5 s later.
        string strFinalScores = GetFinalScoresString();
        yield return new WaitForSeconds(2.5f);

        if (!bFolded)
        {
            AvaterManager.instance.ShowAvaterFinalScores(strFinalScores);
        }
        yield return new WaitForSeconds(3);

        List<BuGyiHandComparer> winnersList = AvaterCardManager.instance.CalculateWinnersBuGyi();
        foreach (BuGyiHandComparer comparer in winnersList)
        {
            LogHand(comparer.userID, comparer.handValue.ToString(), comparer.totalHandVal);
        }
        yield return new WaitForSeconds(0.5f);

        // bActive is already true here, so only folded players skip the win/loss display.
        if (!bFolded && bActive)
        {
            AvaterManager.instance.CalculateWinLostBuGyi(winnersList);
        }

        // Payout runs on every client that gets this far, folded or not.
        AddWinningMoney(ConvertToPokerHandComparer(winnersList));

        yield return new WaitForSeconds(3.5f);
        AvaterCardManager.instance.HideAllCards();
        yield return new WaitForSeconds(1);

        // Placeholder cards reset only when gameType differs from the enum's default value.
        if (GlobalVariables.gameType != default(GameType))
        {
            ResetPlaceholderCards();
        }

        yield return new WaitForSeconds(3);
        txtTotalBet.AnimateValue(0);

        if(!CanPlayNextRound())
        {
            yield break;
        }

        if (PhotonNetwork.isMasterClient)
        {
            // the pot is paid out
            PhotonUtility.SetRoomPropertiesArray(new string[] { PhotonEnums.Room.CurCardIndex, PhotonEnums.Room.BankMoney }, new object[] { 0, 0 });
            ResetRoomProperties(false);
            yield return new WaitForSeconds(1);
            RestartGameRound();
        }

        // The guard clears about 18.5 s after the start, or 19.5 s on the master with its extra
        // second.
        yield return new WaitForSeconds(5);
        bRoundEndBehaviourStarting = false;
    }

    /// <summary>
    /// Copies each BuGyi result into a PokerHandComparer field by field, keeping the list order.
    /// </summary>
    List<PokerHandComparer> ConvertToPokerHandComparer(List<BuGyiHandComparer> comparers)
    {
        List<PokerHandComparer> bestList = new List<PokerHandComparer>();

        foreach (BuGyiHandComparer comparer in comparers)
        {
            bestList.Add(new PokerHandComparer(comparer.userID, comparer.playerID, comparer.totalHandVal, comparer.handValue, comparer.rankOrders));
        }
        return bestList;
    }
}
