/*
 * Runs the Texas poker table on Photon, reusing PhotonShowManager and replacing the deck and the
 * dealing. The master client reads the shared card and round positions from room properties, deals
 * community cards from the shuffled deck and broadcasts them through BankerCardReceivedRPC. Every
 * client then animates them and recomputes scores. Round index 1 deals three cards and other
 * rounds one, and reaching round 4 ends the game round. The resume path rebuilds dealing from the
 * stored properties.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AldaRex;

public class PhotonTexasPokerManager : PhotonShowManager
{
    #region Singleton

    private static PhotonTexasPokerManager s_Instance = null;
    /// <summary>
    /// Looks the manager up once with FindObjectOfType and caches it; if none exists it logs and
    /// returns null, and the next access searches again.
    /// </summary>
    public static PhotonTexasPokerManager instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(PhotonTexasPokerManager)) as PhotonTexasPokerManager;
                if (s_Instance == null)
                    Debug.Log("Could not locate an PhotonTexasPokerManager object. \n You have to have exactly one PhotonTexasPokerManager in the scene.");
            }

            return s_Instance;
        }
    }

    void OnApplicationQuit()
    {
        // Clears the cached instance on quit so a stale reference is not returned.
        s_Instance = null;
    }

    #endregion // Singleton

    #region Shuffle Cards

    /// <summary>
    /// Builds one of each card value from 0 to NUMBER_OF_CARDS - 1 and shuffles in place, so no
    /// card repeats in the deck.
    /// </summary>
    protected override List<CardInfoType> Shuffle()
    {
        List<CardInfoType> cards = new List<CardInfoType>();

        for (int i = 0; i < NUMBER_OF_CARDS; i++)
        {
            cards.Add((CardInfoType)i);
        }
        cards.Shuffle();
        return cards;
    }



    #endregion

    #region Card Distribution

    protected override IEnumerator DistributeCardsForNextRound()
    {
        // Steps outside the isMasterClient blocks run on every client that starts this coroutine.
        PhotonUtility.SetRoomProperties(PhotonEnums.Room.IsDistributingCards, true);
        UpdateBankMoney();
        PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurBetAmount, GlobalVariables.MinBetAmount);
        ResetMoneyPaid();
        SerialiseCards();

        if (PhotonNetwork.isMasterClient)
        {
            curRoundIndex = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.CurRoundIndex);
            yield return new WaitForSeconds(0.5f);

            // All community cards have been dealt
            if (curRoundIndex == 4)
            {
                photonView.RPC(PhotonEnums.RPC.GameRoundFinishedRPC, PhotonTargets.All);
                yield break;
            }

            string strDealerID = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.CurDealer);
            curDealer = PhotonUtility.GetPhotonPlayerFromID(strDealerID);
            // Falls back to the first active player when the stored dealer ID no longer resolves,
            // e.g. after that player left.
            if (curDealer == null)
            {
                curDealer = PhotonUtility.GetFirstActivePlayer();
            }

            int[] indexes = GetnextDealerIndexes(curDealer);
            PhotonUtility.SetRoomProperties(PhotonEnums.Room.Indexes, indexes);

            // Skip the dealer if he has folded
            bool bPlayerFolded = PhotonUtility.GetPlayerProperties<bool>(curDealer, PhotonEnums.Player.Folded);
            if (bPlayerFolded)
            {
                int slotIndex = PhotonUtility.GetPlayerProperties<int>(curDealer, PhotonEnums.Player.SlotIndex);
                // GetNextActivePlayer advances slotIndex by ref, and the advanced slot becomes the
                // current player index.
                curDealer = GetNextActivePlayer(indexes, ref slotIndex);
                PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurPlayerIndex, slotIndex);
            }

            curCardIndex = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.CurCardIndex);

            // The flop deals three cards, the other rounds one
            int numCards = 1;
            if (curRoundIndex == 1)
            {
                numCards = 3;
            }

            // Joins the dealt cards with commas and no trailing comma: three cards from index 5
            // give cards 5, 6 and 7 and leave curCardIndex at 8.
            string strCards = string.Empty;
            for (int i = 0; i < numCards; i++)
            {
                if (i + 1 >= numCards)
                {
                    strCards += cardsWthType[curCardIndex];
                }
                else
                {
                    strCards = strCards + cardsWthType[curCardIndex] + ",";
                }
                curCardIndex++;
            }

            photonView.RPC(PhotonEnums.RPC.BankerCardReceivedRPC, PhotonTargets.All, strCards);
            // Persists the advanced card index and the next round index so the following call
            // deals from the right card.
            PhotonUtility.SetRoomPropertiesArray(new string[] { PhotonEnums.Room.CurCardIndex, PhotonEnums.Room.CurRoundIndex },
                                                 new object[] { curCardIndex, curRoundIndex + 1, 0 });
        }

        yield return new WaitForSeconds(2f);
        // Each client clears only its own NextRoundIn flag after the 2 s pause.
        PhotonUtility.SetPlayerProperties(PhotonNetwork.player, PhotonEnums.Player.NextRoundIn, false);

        if (PhotonNetwork.isMasterClient)
        {
            // The turn starts with curDealer, who is also recorded as the last deciding player.
            // The distributing flag is cleared last, once the timer and raise/fold prompt are out.
            photonView.RPC(PhotonEnums.RPC.StartTimerRPC, PhotonTargets.All, curDealer);
            PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurCardIndex, curCardIndex);
            PhotonUtility.SetRoomProperties(PhotonEnums.Room.LastDecidingPlayer, curDealer.UserId);
            photonView.RPC(PhotonEnums.RPC.ShowRaiseFoldRPC, PhotonTargets.All, curDealer, false);
            PhotonUtility.SetRoomProperties(PhotonEnums.Room.IsDistributingCards, false);
        }
    }

    /// <summary>
    /// Unlike the normal path this has no master-client check and sends each card in its own RPC,
    /// pausing cardTime between them. BankerCardIndex and CurCardIndex are saved after every card,
    /// so an interrupted resume continues at the next undealt card. It clears NextRoundIn for every
    /// player and resets the current player index to 0.
    /// </summary>
    protected override IEnumerator ResumeDistributeCardsForNextRound()
    {
        Debug.Log("Resume distributing cards for next round");
        PhotonUtility.SetRoomProperties(PhotonEnums.Room.IsDistributingCards, true);
        SerialiseCards();

        curRoundIndex = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.CurRoundIndex);
        if (curRoundIndex == 4)
        {
            MakeGameRoundFinished();
            yield break;
        }

        string strDealerID = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.CurDealer);
        curDealer = PhotonUtility.GetPhotonPlayerFromID(strDealerID);
        if (curDealer == null)
        {
            curDealer = PhotonUtility.GetFirstActivePlayer();
        }

        int[] indexes = GetnextDealerIndexes(curDealer);
        PhotonUtility.SetRoomProperties(PhotonEnums.Room.Indexes, indexes);

        curCardIndex = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.CurCardIndex);
        int bankerCardIndex = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankerCardIndex);

        int numCards = 1;
        if (curRoundIndex == 1)
        {
            numCards = 3;
        }

        for (int i = 0; i < numCards; i++)
        {
            photonView.RPC(PhotonEnums.RPC.BankerCardReceivedRPC, PhotonTargets.All, cardsWthType[curCardIndex].ToString());
            bankerCardIndex++;
            curCardIndex++;
            PhotonUtility.SetRoomProperties(PhotonEnums.Room.BankerCardIndex, bankerCardIndex);
            PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurCardIndex, curCardIndex);
            yield return new WaitForSeconds(cardTime);
        }

        yield return new WaitForSeconds(2f);

        foreach (PhotonPlayer player in PhotonNetwork.playerList)
        {
            PhotonUtility.SetPlayerProperties(player, PhotonEnums.Player.NextRoundIn, false);
        }

        PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurRoundIndex, curRoundIndex + 1);
        PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurPlayerIndex, 0);
        photonView.RPC(PhotonEnums.RPC.StartTimerRPC, PhotonTargets.All, curDealer);
        PhotonUtility.SetRoomProperties(PhotonEnums.Room.LastDecidingPlayer, curDealer.UserId);
        photonView.RPC(PhotonEnums.RPC.ShowRaiseFoldRPC, PhotonTargets.All, curDealer, false);
        PhotonUtility.SetRoomProperties(PhotonEnums.Room.IsDistributingCards, false);
    }

    /// <summary>
    /// Also zeroes the round and banker card indexes so the next game starts again at round 0 with
    /// no community cards.
    /// </summary>
    protected override void ResetRoomProperties(bool bResetSlots = true)
    {
        base.ResetRoomProperties(bResetSlots);
        PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurRoundIndex, 0);
        PhotonUtility.SetRoomProperties(PhotonEnums.Room.BankerCardIndex, 0);
    }

    #endregion

    #region RPC

    /// <summary>
    /// Accepts either a single card or a comma-joined list, since Split on ',' yields one entry for
    /// a lone card. Only the master appends the cards to the BankerCards room property, so each
    /// card is stored once. Scores are recomputed by name one second after the deal coroutine
    /// starts.
    /// </summary>
    [PunRPC]
    protected void BankerCardReceivedRPC(string cardInfos)
    {
        Debug.Log("Community cards : " + cardInfos);
        string[] cards = cardInfos.Split(new char[] { ',' });
        StartCoroutine(ClientDistributeBankerCards(cards));

        if (PhotonNetwork.isMasterClient)
        {
            PhotonUtility.AddToRoomProperties(PhotonEnums.Room.BankerCards, cardInfos, ",");
        }

        Invoke("UpdatePokerScores", 1f);
    }

    private void UpdatePokerScores()
    {
        AvaterCardManager.instance.CalculateScoresTexasPoker(false, string.Empty);
    }

    #endregion
}
