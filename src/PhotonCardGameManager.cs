/*
 * Runs the shared round flow of a networked card table over Photon. A deck owner shuffles 52
 * cards, publishes them as one comma-separated room property, and every draw reads the card at a
 * shared room counter and then advances it. Round state is kept in room properties (dealer, bank
 * money, bet count, card index) and in per-player custom properties (active, next-round-in, card
 * count, bet money), so all clients read the same values. Public calls and timers broadcast RPCs,
 * and each handler starts a coroutine or shows a panel on each client. Branches on
 * GlobalVariables.gameType set hand sizes and score thresholds, and the empty virtual coroutines
 * leave dealing details to derived managers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AldaRex;
using System.Linq;
using System;


/// <summary>
/// Singleton-style table manager that extends PhotonNetworkManager. Most work runs either on the
/// dealer's client or on the master client, selected by IsDealer or PhotonNetwork.isMasterClient,
/// and the other clients only react to RPCs.
/// </summary>
public class PhotonCardgameManager : PhotonNetworkManager
{
    public bool offlineMode;
	private static PhotonCardgameManager s_Instance = null;

    /// <summary>
    /// Finds the instance in the scene on first access and caches it in s_Instance. If no manager
    /// exists, it logs and returns null, and every later access searches the scene again until one
    /// appears.
    /// </summary>
    public static PhotonCardgameManager instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(PhotonCardgameManager)) as PhotonCardgameManager;

                if (s_Instance == null)
                    Debug.Log("Could not locate an PhotonCardgameManager object. \n You have to have exactly one PhotonCardgameManager in the scene.");
            }
            return s_Instance;
        }
    }

    protected UnityEngine.Random rndNum;
    /// <summary>
    /// Shuffle casts each integer from 0 to 51 to CardInfoType, so a full deck is always this many
    /// entries.
    /// </summary>
    protected const int NUMBER_OF_CARDS = 52;
    protected int curCardIndex;
    /// <summary>
    /// This client's copy of the deck, in the same order as the Cards room property.
    /// DrawCardBehavior clears and rebuilds it before each draw so that the shared CurCardIndex
    /// points to the same card on every client.
    /// </summary>
    protected List<CardInfoType> cardsWthType = new List<CardInfoType>();
    protected PhotonPlayer curDealer;

    /// <summary>
    /// Maps a user ID to that player's first-cards string. GetFirstCards reads from it and returns
    /// an empty string for unknown IDs.
    /// </summary>
    protected Hashtable storedCards = new Hashtable();
    protected int curRoundIndex;
    /// <summary>
    /// Names of cards already placed for the local player. ClientDistributeCards and
    /// SyncFirstTimeCards check it so the same card is not placed twice. GameStartedRPC and
    /// ResetPlaceholderCardsRPC clear it.
    /// </summary>
    protected List<string> assignedCards = new List<string>();
    /// <summary>
    /// Bets that arrive while a bet-count update is pending. CheckPlaceBet adds them to NumBets in
    /// one step.
    /// </summary>
    protected int tempBet = 0;
    /// <summary>
    /// Number of dealer handoffs in a row that failed because the chosen player could not afford
    /// the bank. After two failures with fewer than two players, ChangeDealerBehaviour sends the
    /// player back to the menu.
    /// </summary>
    protected int dealerRetryCount = 0;
    /// <summary>
    /// Set once the first multi-card deal has been assigned early in CardReceivedRPC. After that,
    /// ClientDistributeCards ignores deals larger than the opening hand.
    /// </summary>
    protected bool earlyCardsAssigned = false;
    protected bool bFolded = false;
    /// <summary>
    /// True for the 2-second window after IncreaseBetCount writes NumBets. Bets received during the
    /// window go to tempBet instead of a new write.
    /// </summary>
    protected bool bPlacingBet = false;
    private PR_Player player = null;
    /// <summary>
    /// Shared by CheckPlaceBet and MakePlaceBetCompleted so that only one of them moves the round
    /// on for a given betting phase.
    /// </summary>
    protected bool bPlaceBetCompleted = false;
    protected bool bStartPlaceBet = false;

    /// <summary>
    /// Clears the cached singleton so a stale reference is not returned after quitting.
    /// </summary>
    private void OnApplicationQuit()
    {
        s_Instance = null;
    }

    protected override void Started()
    {
        base.Started();

        Box_BottomBar.instance.Hide();
    }

    /// <summary>
    /// Reads the dealer's user ID from the room and resolves it to a player, who is sent as the
    /// starting player in GameStartedRPC. The player index is reset to 0 first, so turn order
    /// starts again from the beginning of the index list.
    /// </summary>
    public override void StartRound()
    {
        string curDealerID = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.CurDealer);
        PhotonPlayer firstCallPlayer = PhotonUtility.GetPhotonPlayerFromID(curDealerID);
        PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurPlayerIndex, 0);

        // Only the dealer seeds the room's bank money, using its local offlineBankMoney value.
        if (IsDealer())
        {
            PhotonUtility.SetRoomProperties(PhotonEnums.Room.BankMoney, offlineBankMoney);
        }


        photonView.RPC(PhotonEnums.RPC.GameStartedRPC, PhotonTargets.All, firstCallPlayer);
    }

    /// <summary>
    /// SyncCardsWithServer writes a comma after every card, so the last element here is always
    /// empty. For example, "A,B," gives ["A","B",""], and callers skip empty entries.
    /// </summary>
    protected string[] GetCardsFromServer()
    {
        return PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.Cards).Split(new char[] { ',' });
    }

    public string GetFirstCards(string userID)
    {
        if (storedCards.Contains(userID))
            return (string)storedCards[userID];
        else
            return string.Empty;
    }

    /// <summary>
    /// Publishes the local deck to the room, but only from the client that owns the deck. In
    /// ShanKoeMee, Blackjack and KoeMee the owner is the dealer; in every other game it is the
    /// master client.
    /// </summary>
    protected void SyncCardsWithServer()
    {
        bool bDealer = false;

        if (GlobalVariables.gameType == GameType.ShanKoeMee || GlobalVariables.gameType == GameType.Blackjack || GlobalVariables.gameType == GameType.KoeMee)
        {
            bDealer = IsDealer();
        }
        else
        {
            bDealer = PhotonNetwork.isMasterClient;
        }

        if (bDealer)
        {

            // Replaces the deck with a freshly shuffled full 52 cards once fewer than 20 remain,
            // so dealing does not run out within a round.
            if (cardsWthType.Count < 20)
            {
                cardsWthType = Shuffle();
            }

            // Each card is written as its enum name followed by a comma. A 52-card deck therefore
            // becomes 52 names and 52 commas.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (CardInfoType card in cardsWthType)
            {
                sb.Append(card.ToString() + ",");
            }

            PhotonUtility.SetRoomProperties(PhotonEnums.Room.Cards, sb.ToString());
        }
    }

    /// <summary>
    /// Parses the Cards room property back into CardInfoType values and appends them to the local
    /// list. Parsing is case-insensitive, and a name that is not a CardInfoType member makes
    /// Enum.Parse throw.
    /// </summary>
    protected void SerialiseCards()
    {
        if (cardsWthType == null)
        {
            cardsWthType = new List<CardInfoType>();
        }

        string[] rawCards = GetCardsFromServer();
        
        // When the room holds fewer than 20 entries, the local list is emptied first. Otherwise
        // new entries are added after whatever the list already holds, which is why
        // DrawCardBehavior clears it before calling this method.
        if (rawCards.Length < 20)
        {
            cardsWthType.Clear();
        }

        foreach (string card in rawCards)
        {
            if (!string.IsNullOrEmpty(card))
            {
                cardsWthType.Add((CardInfoType)Enum.Parse(typeof(CardInfoType), card, true));
            }
        }

        // If still fewer than 20 cards are parsed, a new 52-card deck is shuffled.
        // SyncCardsWithServer writes it to the room only when this client owns the deck.
        if (cardsWthType.Count < 20)
        {
            cardsWthType = Shuffle();
            SyncCardsWithServer();
        }

    }

    protected void CalculateScores()
    {
        string slotScoresStr = AvaterCardManager.instance.GetFinalScoresString(GlobalVariables.gameType, true);
    }

    /// <summary>
    /// Logs the shared card string, on the master client only.
    /// </summary>
    protected void CheckCards()
    {
        if (PhotonNetwork.isMasterClient)
        {
            string strCards = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.Cards);
            Debug.Log("Cards : " + strCards);
        }
    }

    /// <summary>
    /// True when the given player's user ID equals the CurDealer room property.
    /// </summary>
    protected bool IsDealerTurn(PhotonPlayer curPlayer)
    {
        string curDealer = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.CurDealer);
        return curPlayer.UserId == curDealer;
    }

    /// <summary>
    /// When no dealer has been recorded (an empty CurDealer), the master client acts as dealer.
    /// Otherwise only the client whose user ID matches is the dealer.
    /// </summary>
    public bool IsDealer()
    {
        string currentDealer = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.CurDealer);
        if (currentDealer == string.Empty)
        {
            return PhotonNetwork.isMasterClient;
        }
        else
        {
            return (PhotonNetwork.player.UserId == currentDealer);
        }
    }

    /// <summary>
    /// The player needs MinBetAmount times a multiplier in credits: 15 for TexasPoker, 5 for
    /// TexasPoker_AllIns and 3 otherwise. For example, a minimum bet of 100 in TexasPoker requires
    /// 1500 credits. The dealer always passes. A non-dealer who falls short sees a toast, the menu
    /// loads after one second, and false is returned.
    /// </summary>
    public override bool CanPlayNextRound()
    {
        int multiplier = 3;
        if (GlobalVariables.gameType == GameType.TexasPoker)
        {
            multiplier = 15;
        }
        else if (GlobalVariables.gameType == GameType.TexasPoker_AllIns)
        {
            multiplier = 5;
        }

        PR_Player player = GlobalVariables.Player;
        int minBetRequired = GlobalVariables.MinBetAmount * multiplier;
        int player_credits_left = PlayerUtility.GetPlayerCreditsLeft();

        if (!IsDealer())
        {
            if (player_credits_left < minBetRequired)
            {
                Debug.Log("Can't play next round and now going back to menu");
                ToastBox.instance.Show("ID_NotEnoughCredits", true);
                StartCoroutine(Box_Pause.instance.LoadMenu(1.0f));
                return false;
            }

        }
        return true;
    }

    /// <summary>
    /// Requires strictly more credits than 10 times the minimum bet. With a minimum bet of 100,
    /// exactly 1000 credits is not enough. The same 10-times amount is what ChangeDealerBehaviour
    /// takes from the new dealer as the bank.
    /// </summary>
    public bool CanBeDealer()
    {
        int dealerMultiplier = 10;
        int minBetAmountShouldHave = GlobalVariables.MinBetAmount * dealerMultiplier;
        int playerCreditsLeft = PlayerUtility.GetPlayerCreditsLeft();
        if (playerCreditsLeft > minBetAmountShouldHave)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Uses the local hand's current score. In ShanKoeMee, the dealer keeps at 3 or more and a
    /// player at 4 or more, and the hand is never finished. In Blackjack, the dealer keeps at 15 or
    /// more and a player at 16 or more, and the hand is finished at 0 or at 21 and above. A
    /// Blackjack player on 21 therefore gets keep true and finished true. Every other game returns
    /// finished without keeping.
    /// </summary>
    public bool CanKeepCard(out bool bFinished)
    {
        bool bKeepCard = false;
        bFinished = false;
        int scores = AvaterCardManager.instance.GetCurrentScores(GlobalVariables.gameType, true);

        if (IsDealer())
        {
            if (GlobalVariables.gameType == GameType.ShanKoeMee)
            {
                bKeepCard = (scores >= 3);
                bFinished = false;
            }
            else if (GlobalVariables.gameType == GameType.Blackjack)
            {
                bKeepCard = (scores >= 15);
                if (scores == 0 || scores >= 21)
                {
                    bFinished = true;
                }

            }
            else
            {
                bFinished = true;
            }
        }
        else
        {
            if (GlobalVariables.gameType == GameType.ShanKoeMee)
            {
                bKeepCard = (scores >= 4);
                bFinished = false;
            }
            else if (GlobalVariables.gameType == GameType.Blackjack)
            {
                bKeepCard = (scores >= 16);
                if (scores == 0 || scores >= 21)
                {
                    bFinished = true;
                }
            }
            else
            {
                bFinished = true;
            }
        }
        return bKeepCard;
    }

    /// <summary>
    /// Scans every player in the room, the local one included, for a NumCards property of 3 or
    /// more. GoToNextPlayerTurnRPC uses this to decide whether the dealer sees the dealer decision
    /// panel.
    /// </summary>
    public bool HasPlayersWithThreeCards()
    {
        foreach (PhotonPlayer pPlayer in PhotonNetwork.playerList)
        {
            int numCards = PhotonUtility.GetPlayerProperties<int>(pPlayer, PhotonEnums.Player.NumCards);
            if (numCards >= 3)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns slot indexes in seat order, starting just after the given player and wrapping
    /// around, so that player comes last. For example, with sorted slots [0,1,2,3] and the winner
    /// at slot 1, the counter stops at 2 and the result is [2,3,0,1]. If the player is not found,
    /// the counter reaches the list length and the original order is returned.
    /// </summary>
    protected virtual int[] GetnextDealerIndexes(PhotonPlayer highestScorePlayer)
    {
        if (highestScorePlayer == null)
        {
            Debug.Log("Something wrong since the current dealer became null");
            return null;
        }

        int nextPlayerIndex = 0;
        int[] indexesList = new int[PhotonNetwork.playerList.Length];

        List<PhotonPlayer> players = PhotonUtility.GetSortedPlayersBySlotIndex();
        foreach (PhotonPlayer player in players)
        {
            nextPlayerIndex += 1;
            if (player.UserId == highestScorePlayer.UserId)
            {
                break;
            }
        }

        int counter = 0;
        for (int i = nextPlayerIndex; i < players.Count; i++)
        {
            int player_slot_index = PhotonUtility.GetPlayerProperties<int>(players[i], PhotonEnums.Player.SlotIndex);
            indexesList[counter] = player_slot_index;
            counter++;
        }
        for (int i = 0; i < nextPlayerIndex; i++)
        {
            int player_slot_index = PhotonUtility.GetPlayerProperties<int>(players[i], PhotonEnums.Player.SlotIndex);
            indexesList[counter] = player_slot_index;
            counter++;
        }
        return indexesList;
    }

    /// <summary>
    /// Uses the same rotation as GetnextDealerIndexes, centred on the player who raised. Everyone
    /// after the raiser responds in seat order, and the raiser comes last.
    /// </summary>
    protected virtual int[] MoneyRaisedPlayerIndexes(PhotonPlayer raisedPlayer)
    {
        int nextPlayerIndex = 0;
        int[] indexesList = new int[PhotonNetwork.playerList.Length];

        List<PhotonPlayer> players = PhotonUtility.GetSortedPlayersBySlotIndex();
        foreach (PhotonPlayer player in players)
        {
            nextPlayerIndex += 1;
            if (player.UserId == raisedPlayer.UserId)
            {
                break;
            }
        }

        int counter = 0;
        for (int i = nextPlayerIndex; i < players.Count; i++)
        {
            int player_slot_index = PhotonUtility.GetPlayerProperties<int>(players[i], PhotonEnums.Player.SlotIndex);
            indexesList[counter] = player_slot_index;
            counter++;
        }
        for (int i = 0; i < nextPlayerIndex; i++)
        {
            int player_slot_index = PhotonUtility.GetPlayerProperties<int>(players[i], PhotonEnums.Player.SlotIndex);
            indexesList[counter] = player_slot_index;
            counter++;
        }
        return indexesList;
    }

    /// <summary>
    /// Uses the same rotation around the CurDealer room property, but with the base class's sorted
    /// player list. The dealer is placed last, so the dealer acts after every other seat.
    /// </summary>
    protected virtual int[] GetNextPlayerIndexes()
    {
        int nextPlayerIndex = 0;
        int[] indexesList = new int[PhotonNetwork.playerList.Length];

        string curDealer = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.CurDealer);

        List<PhotonPlayer> players = GetSortedPlayerList();
        foreach (PhotonPlayer player in players)
        {
            nextPlayerIndex += 1;
            if (player.UserId == curDealer)
            {
                break;
            }
        }

        int counter = 0;
        for (int i = nextPlayerIndex; i < players.Count; i++)
        {
            int player_slot_index = PhotonUtility.GetPlayerProperties<int>(players[i], PhotonEnums.Player.SlotIndex);
            indexesList[counter] = player_slot_index;
            counter++;
        }
        for (int i = 0; i < nextPlayerIndex; i++)
        {
            int player_slot_index = PhotonUtility.GetPlayerProperties<int>(players[i], PhotonEnums.Player.SlotIndex);
            indexesList[counter] = player_slot_index;
            counter++;
        }

        return indexesList;

    }

    /// <summary>
    /// Clears the inherited flag that marks the round-end sequence as already running.
    /// </summary>
    private void ResetRoundEndBehaviour()
    {
        bRoundEndBehaviourStarting = false;
    }

    /// <summary>
    /// Finds the disconnected player's slot in the room's Indexes array and scans forward from that
    /// position, including it, for the first slot that resolves to an Active player. The scan does
    /// not wrap, so it returns null when no later seat is active. DisconnectedPlayerBehavior calls
    /// this after RemovePlayerFromSlot but before marking the leaver inactive.
    /// </summary>
    protected PhotonPlayer GetNextFirstCallPlayer(PhotonPlayer disconnectedPlayer)
    {
        int[] curIndexes = PhotonUtility.GetRoomProperties<int[]>(PhotonEnums.Room.Indexes);
        int disconnectedPlayerIndex = System.Array.IndexOf(curIndexes, PhotonUtility.GetPlayerProperties<int>(disconnectedPlayer, PhotonEnums.Player.SlotIndex));

        if (disconnectedPlayerIndex >= 0)
        {
            for (int i = disconnectedPlayerIndex; i < curIndexes.Length; i++)
            {
                int slotIndex = curIndexes[i];
                PhotonPlayer nextPlayer = PhotonUtility.GetPhotonPlayerFromSlotIndex(slotIndex);
                bool bActive = false;
                if (nextPlayer != null)
                {
                    bActive = PhotonUtility.GetPlayerProperties<bool>(nextPlayer, PhotonEnums.Player.Active);
                }

                if (bActive)
                {
                    return nextPlayer;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Moves the ref position forward past empty or inactive slots. It returns the position itself,
    /// with a null player, when it runs past the end of indexes. When a player is found, it returns
    /// the slot value, not the position. For example, with indexes [4,2,3], a start of 0 and slot 4
    /// inactive, the result is 2 and curplayerIndex ends at 1.
    /// </summary>
    protected int GetNextActivePlayerIndex(ref int curplayerIndex, int[] indexes, out PhotonPlayer nextPlayer)
    {
        if (curplayerIndex >= indexes.Length)
        {
            nextPlayer = null;
            return curplayerIndex;
        }

        int playerIndex = indexes[curplayerIndex];
        nextPlayer = GetPhotonPlayerFromSlot(playerIndex);
        bool bActive = false;
        if (nextPlayer != null)
        {
            bActive = PhotonUtility.GetPlayerProperties<bool>(nextPlayer, PhotonEnums.Player.Active);
        }

        int counter = 0;
        // After six skips the loop stops, returns 0 with a null player, and leaves the ref
        // position where it stopped.
        while (!bActive || nextPlayer == null)
        {
            curplayerIndex++;
            counter++;
            if (curplayerIndex >= indexes.Length)
            {
                nextPlayer = null;
                return curplayerIndex;
            }
            playerIndex = indexes[curplayerIndex];
            nextPlayer = GetPhotonPlayerFromSlot(playerIndex);
            if (nextPlayer != null)
            {
                bActive = PhotonUtility.GetPlayerProperties<bool>(nextPlayer, PhotonEnums.Player.Active);
            }

            if (counter == 6)
            {
                nextPlayer = null;
                return 0;
            }
        }
        return playerIndex;
    }

    /// <summary>
    /// Builds all 52 enum values in order and then shuffles the list in place with the list's
    /// Shuffle extension.
    /// </summary>
    protected virtual List<CardInfoType> Shuffle()
    {
        List<CardInfoType> cards = new List<CardInfoType>();
        for (int i = 0; i < NUMBER_OF_CARDS; i++)
        {
            cards.Add((CardInfoType)i);
        }
        cards.Shuffle();
        return cards;
    }

    /// <summary>
    /// Runs the draw only on the calling client. That client reads the shared deck and broadcasts
    /// the card itself.
    /// </summary>
    public virtual void DrawCard(PhotonPlayer curPlayer)
    {
        StartCoroutine(DrawCardBehavior(curPlayer));
    }

    /// <summary>
    /// Sends the bet to all clients, but only the dealer counts it. An amount of -1 is passed on
    /// without being counted as a bet.
    /// </summary>
    public void PlayerBetPlaced(PhotonPlayer curPlayer, int amount)
    {
        photonView.RPC(PhotonEnums.RPC.BetPlacedRPC, PhotonTargets.All, curPlayer, amount);
    }

    /// <summary>
    /// All clients receive CheckRPC, and only the master client moves the turn on.
    /// </summary>
    public virtual void Check(PhotonPlayer curPlayer)
    {
        Debug.Log("Calling CheckRPC");
        photonView.RPC(PhotonEnums.RPC.CheckRPC, PhotonTargets.All, curPlayer);
    }

    public virtual void Surrender(PhotonPlayer curPlayer)
    {
        photonView.RPC(PhotonEnums.RPC.SurrenderRPC, PhotonTargets.All, curPlayer);
    }

    /// <summary>
    /// Collects every other player holding at least three cards, orders them with
    /// SortByScoreHelper, and sends CallEarlyRPC to each one alone, two seconds apart. After
    /// another four seconds the caller either sees the decision panel or ends the round. With three
    /// such players the wait is about ten seconds.
    /// </summary>
    public virtual IEnumerator CallThreeCards(PhotonPlayer curPlayer)
    {
        CalculateScores();
        List<PhotonPlayer> playerList = new List<PhotonPlayer>();
        foreach (PhotonPlayer player in PhotonNetwork.playerList)
        {
            int numCards = PhotonUtility.GetPlayerProperties<int>(player, PhotonEnums.Player.NumCards);
            if (numCards >= 3 && player.UserId != curPlayer.UserId)
            {
                playerList.Add(player);
            }
        }
        playerList.Sort(new SortByScoreHelper());
        foreach (PhotonPlayer player in playerList)
        {
            photonView.RPC(PhotonEnums.RPC.CallEarlyRPC, player, curPlayer);
            yield return new WaitForSeconds(2.0f);
        }
        yield return new WaitForSeconds(4.0f);

        // With one active player or none left, nothing remains to decide, so the round is
        // finished.
        int numPlayersLeft = GetNumActivePlayers();
        if (numPlayersLeft > 1)
        {
            Box_CatchDraw.instance.ShowDecisions();
        }
        else
        {
            MakeGameRoundFinished();
        }
    }

    /// <summary>
    /// Base version ends at once. It is virtual so that managers for particular games can override
    /// it.
    /// </summary>
    protected virtual IEnumerator CheckCurrentDealerStatus(PhotonPlayer dealer)
    {
        yield break;
    }

    // Early winners behavior
    protected virtual IEnumerator EarlyWinnerBehavior(PhotonPlayer dealer, string[] earlyWinnerIDs)
    {
        // Builds the winner player list from the broadcast IDs. Only the local winner's own client
        // acts below.
        List<string> idList = new List<string>(earlyWinnerIDs);
        List<PhotonPlayer> earlyWinnerList = new List<PhotonPlayer>();
        foreach (string uID in idList)
        {
            earlyWinnerList.Add(PhotonUtility.GetPhotonPlayerFromID(uID));
        }

        // On a winner's client, the card points are revealed and the player is marked out of the
        // next round. The final scores are then shown for two seconds.
        if (idList.Contains(PhotonNetwork.player.UserId))
        {
            AvaterCardManager.instance.ShowAllCardPoints();
            PhotonUtility.SetPlayerProperties(PhotonNetwork.player, PhotonEnums.Player.NextRoundIn, false);

            string strFinalScores;
            // KoeMee is scored with the ShanKoeMee score string. Every game other than those two
            // uses the Blackjack one.
            if (GlobalVariables.gameType == GameType.ShanKoeMee)
            {
                strFinalScores = AvaterCardManager.instance.GetFinalScoresString(GameType.ShanKoeMee, true);
            }
            else if (GlobalVariables.gameType == GameType.KoeMee)
            {
                strFinalScores = AvaterCardManager.instance.GetFinalScoresString(GameType.ShanKoeMee, true);
            }
            else
            {
                strFinalScores = AvaterCardManager.instance.GetFinalScoresString(GameType.Blackjack, true);
            }

            AvaterManager.instance.ShowAvaterFinalScores(strFinalScores);
            yield return new WaitForSeconds(2.0f);

            PhotonUtility.SetPlayerProperties(PhotonNetwork.player, PhotonEnums.Player.NextRoundIn, false);
        }
    }


    /// <summary>
    /// Base version only waits one second before ending.
    /// </summary>
    protected virtual IEnumerator CallThreeCardsBehaviors(PhotonPlayer dealer)
    {
        yield return new WaitForSeconds(1.0f);
    }


    /// <summary>
    /// Base version only waits one second. GameStartedRPC, CheckPlaceBet and MakePlaceBetCompleted
    /// all start it.
    /// </summary>
    protected virtual IEnumerator DistributeCards()
    {
        yield return new WaitForSeconds(1.0f);
    }

    // Client side Distribute cards
    protected virtual IEnumerator ClientDistributeCards(int[] indexes, string[] cardTypes)
    {
        // Opening hand size is 2 cards by default, 3 in KoeMee and 4 in BuuGyi.
        int maxFirstTimeCards = 2;
        if (GlobalVariables.gameType == GameType.KoeMee)
        {
            maxFirstTimeCards = 3;
        }
        else if (GlobalVariables.gameType == GameType.BuuGyi)
        {
            maxFirstTimeCards = 4;

        }

        // Once early cards have been assigned, a deal larger than the opening hand is ignored
        // here.
        if (cardTypes.Length > maxFirstTimeCards && earlyCardsAssigned)
        {
            yield break;
        }

        yield return new WaitForSeconds(0.2f);

        curRoundIndex = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.CurRoundIndex);
        // Deals round-robin: the outer loop is the card position and the inner loop is the seat.
        // With two cards and seats [1,3], the order is card 0 to seat 1, card 0 to seat 3, card 1
        // to seat 1, card 1 to seat 3. Remote seats receive the same call with bRemote set to
        // true.
        for (int i = 0; i < cardTypes.Length; i++)
        {
            foreach (int slot_index in indexes)
            {
                PhotonPlayer player = PhotonUtility.GetPhotonPlayerFromSlotIndex(slot_index);

                if (player != null)
                {
                    bool bRemote = true;
                    if (player != null && player.UserId == PhotonNetwork.player.UserId)
                    {
                        bRemote = false;
                        // The local player accepts a card only if it is new and the hand is below
                        // the opening size plus the round index. For example, in KoeMee at round
                        // index 1 the cap is 4 cards.
                        int neededCardCount = maxFirstTimeCards + curRoundIndex;
                        int myHiddenCardCount = AvaterCardManager.instance.numCards;
                        if (!assignedCards.Contains(cardTypes[i]) && myHiddenCardCount < neededCardCount)
                        {
                            AvaterCardManager.instance.numCards++;
                            CardsManager.instance.MovePlaceholderCard(slot_index, i, player, cardTypes[i], bRemote);
                            assignedCards.Add(cardTypes[i]);
                        }
                        else
                        {
                            Debug.Log("Already have that card :" + cardTypes[i]);
                        }
                    }
                    else
                    {

                        CardsManager.instance.MovePlaceholderCard(slot_index, i, player, cardTypes[i], bRemote);
                    }

                    // cardTime spaces each seat's animation. The extra second after each pass
                    // separates one card position from the next.
                    yield return new WaitForSeconds(cardTime);
                }
            }
            yield return new WaitForSeconds(1.0f);
        }
    }

    /// <summary>
    /// Animates a draw for one player. The wait after each card is three times cardTime in total:
    /// cardTime, then twice cardTime.
    /// </summary>
    protected virtual IEnumerator ClientDrawCards(PhotonPlayer player, string[] cardTypes)
    {
        yield return new WaitForSeconds(0.2f);
        for (int i = 0; i < cardTypes.Length; i++)
        {
            bool bActive = PhotonUtility.GetPlayerProperties<bool>(player, PhotonEnums.Player.Active);
            bool NextRoundIn = PhotonUtility.GetPlayerProperties<bool>(player, PhotonEnums.Player.NextRoundIn);
            int slotIndex = PhotonUtility.GetPlayerProperties<int>(player, PhotonEnums.Player.SlotIndex);

            bool bRemote = true;
            // Only the drawing player's own client places the card with bRemote false.
            if (player.UserId == PhotonNetwork.player.UserId)
            {
                bRemote = false;
            }

            CardsManager.instance.MovePlaceholderCard(slotIndex, i, player, cardTypes[i], bRemote);
            yield return new WaitForSeconds(cardTime);
            yield return new WaitForSeconds(cardTime * 2);
        }
    }

    /// <summary>
    /// Places each banker card in turn, cardTime apart, with no slot or player involved.
    /// </summary>
    protected virtual IEnumerator ClientDistributeBankerCards(string[] cardTypes)
    {
        yield return new WaitForSeconds(0.2f);
        for (int i = 0; i < cardTypes.Length; i++)
        {
            CardsManager.instance.MoveBankerPlaceholderCard(cardTypes[i]);
            yield return new WaitForSeconds(cardTime);
        }
    }

    /// <summary>
    /// Resumes the distribute cards when the existing master client is disconnected
    /// And newly assigned master begins to distribute cards again.
    /// </summary>
    /// <returns>The distribute cards.</returns>
    protected virtual IEnumerator ResumeDistributeCards()
    {
        yield break;
    }

    /// <summary>
    /// Base version ends at once. ShowChangedMasterClientRPC starts it when a new master takes over
    /// dealing after the first round.
    /// </summary>
    protected virtual IEnumerator ResumeDistributeCardsForNextRound()
    {
        yield break;
    }

    /// <summary>
    /// Rebuilds the local deck from the room and takes the card at the shared CurCardIndex. It
    /// broadcasts that card to everyone and then advances the room counter. The checks that follow
    /// read this client's AvaterCardManager, so they describe the local hand.
    /// </summary>
    protected virtual IEnumerator DrawCardBehavior(PhotonPlayer curPlayer)
    {
        if (GlobalVariables.bShowPhotonDebug)
        {
            Debug.Log("DrawCardBehavior : " + curPlayer.NickName);
        }

        cardsWthType.Clear();
        SerialiseCards();
        int curCardIndex = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.CurCardIndex);
        string strCards = cardsWthType[curCardIndex].ToString();
        photonView.RPC(PhotonEnums.RPC.CardDrawRPC, PhotonTargets.All, curPlayer, strCards);
        curCardIndex++;
        PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurCardIndex, curCardIndex);

        yield return new WaitForSeconds(1.0f);
        int activeCards = AvaterCardManager.instance.GetNumCards();
        bool bCanShowCardDecision = true;
        switch (GlobalVariables.gameType)
        {
            case GameType.Blackjack:
                int scores = AvaterCardManager.instance.GetCurrentScores(GameType.Blackjack, true);
                // In Blackjack, a fifth card ends the turn at once. The round finishes when at
                // most one next-round player is left; otherwise the turn passes on.
                if (activeCards >= 5)
                {
                    Debug.Log("5 card scores : " + scores);

                    int numNextActivePlayers = GetNumNextRoundPlayers();

                    Debug.Log("Next Round Players left : " + numNextActivePlayers);
                    if (numNextActivePlayers <= 1)
                    {
                        yield return new WaitForSeconds(3.0f);
                        MakeGameRoundFinished();
                    }
                    else
                    {
                        GoToNextPlayerTurn();
                    }
                    yield break;
                }
                else
                {
                    if (activeCards < 5)
                    {
                        // With fewer than five cards, a score of 21 or more, or a negative score,
                        // also stops the player from choosing again.
                        if (scores >= 21 || scores < 0)
                        {
                            yield return new WaitForSeconds(2.0f);
                            bCanShowCardDecision = false;
                        }
                    }
                }
                break;
            case GameType.ShanKoeMee:
                // In ShanKoeMee, a third card ends the player's choices.
                if (activeCards >= 3 || AvaterCardManager.instance.numCards >= 3)
                {
                    bCanShowCardDecision = false;
                }
                break;
        }


        yield return new WaitForSeconds(2.0f);
        // When the player can no longer choose, the local timer is stopped and the turn moves on.
        // Otherwise the decision panel stays for another draw.
        if (!bCanShowCardDecision)
        {
            AvaterManager.instance.StopTimer(PhotonNetwork.player);

            GoToNextPlayerTurn();
        }
    }

    /// <summary>
    /// Runs on every client. When bWonBank is set, the outgoing dealer's client collects the bank
    /// after five seconds and zeroes it, while everyone shows the won-bank box. The incoming
    /// dealer's client then funds a new bank or passes the role on. After a further five seconds
    /// the warning flags are cleared and only the master client restarts the round.
    /// </summary>
    protected virtual IEnumerator ChangeDealerBehaviour(PhotonPlayer curDealer, PhotonPlayer nextDealer, bool bWonBank)
    {
        Debug.Log("ChangeDealerBehaviour : " + nextDealer.NickName);
        ResetIdleTime();

        if (bWonBank)
        {
            yield return new WaitForSeconds(2.0f);
            int bankMoney = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney);

            // Only the outgoing dealer collects. Bank money is read again after the extra three
            // seconds so the amount includes changes made during the wait.
            if (PhotonNetwork.player.UserId == curDealer.UserId)
            {
                yield return new WaitForSeconds(3.0f);
                bankMoney = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney);
                PlayerUtility.AddCredits(bankMoney, GlobalVariables.gameType.ToString(), "won_bank", callbackUpdateCredits);
                PhotonNetworkManager.instance.RemoveChips(AvaterManager.instance.GetTextSpawnpointPosition(), bankMoney, false);

                PhotonUtility.SetRoomProperties(PhotonEnums.Room.BankMoney, 0);

                // Give gift points
                int gift_points_won = bankMoney * 5 / 1000;
                // The award is the bank times 5, divided by 1000 with integer rounding down. A
                // bank of 20000 gives 100 points, and a bank of 199 gives 0.
                PR_PlayerBase.AddCustomDataField("gift_points", gift_points_won, callbackUpdateCredits);
                AddTournamentScores(string.Empty, gift_points_won);
            }

            Box_WonBank.instance.Show(curDealer, bankMoney);
            yield return new WaitForSeconds(5.0f);
        }

        // The warning state is reset before the handoff and again at the end, so no warning
        // carries into the new dealer's round.
        PhotonUtility.SetRoomPropertiesArray(new string[] { PhotonEnums.Room.WarningStarted, PhotonEnums.Room.WarningCount }, new object[] { false, 0 });

        Box_CardBet.instance.Hide();
        Box_CatchDraw.instance.Hide();

        yield return new WaitForSeconds(1.0f);
        // Only the incoming dealer's client takes this branch. Every other client marks its room
        // record refunded and shows the new-dealer box.
        if (PhotonNetwork.player.UserId == nextDealer.UserId)
        {
            int playerMoneyLeft = 0;
            if (GlobalVariables.bIsCoins)
            {
                playerMoneyLeft = ((int)PR_Player.Player.credits);
            }
            else
            {
                playerMoneyLeft = ((int)PR_Player.Player.gems);
            }

            // An affordable new dealer clears the room properties, records itself as CurDealer,
            // and pays 10 times the minimum bet into the bank. With a minimum bet of 100, 1000
            // credits move into the bank and offlineBankMoney is set to match. Two seconds later
            // DoubleCheckBankMoneySet writes the same amount again.
            if (CanBeDealer())
            {
                ResetRoomProperties(false);
                PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurDealer, PhotonNetwork.player.UserId);

                int dealerStartMoney = GlobalVariables.MinBetAmount * 10;
                PlayerUtility.AddCredits(-dealerStartMoney, GlobalVariables.gameType.ToString(), "banker", callbackUpdateCredits);
                PhotonNetworkManager.instance.AddChips(AvaterManager.instance.GetTextSpawnpointPosition(), dealerStartMoney);

                PhotonUtility.SetRoomProperties(PhotonEnums.Room.BankMoney, dealerStartMoney);
                this.offlineBankMoney = dealerStartMoney;

                UpdateOfflineMoney(this.offlineBankMoney);
                Invoke("DoubleCheckBankMoneySet", 2.0f);
                Box_NewDealer.instance.Show(nextDealer);


                // The room record is created or updated with the dealer's starting bank as both
                // amounts.
                if (PhotonNetwork.room != null)
                {
                    PR_Profile.CurRoomID = PhotonNetwork.room.Name;
                    PR_MultiplayerRoom.CreateOrUpdateRoom(PR_Profile.CurRoomID, dealerStartMoney, dealerStartMoney, GlobalVariables.bIsCoins);
                }

            }
            else
            {
                // After at least two failed handoffs with fewer than two players, the player goes
                // back to the menu and the retry counter is reset.
                if (dealerRetryCount >= 2 && GetNumPlayers() < 2)
                {
                    StartCoroutine(Box_Pause.instance.LoadMenu(1.0f));
                    dealerRetryCount = 0;
                    yield break;
                }

                // Passes the role to the next slot, or to the first player if that slot is empty.
                // ChangeDealerRPC is broadcast again with the refused player as the outgoing
                // dealer and bWonBank passed through unchanged.
                dealerRetryCount++;
                Debug.Log("Going for the next dealer since not enough money");
                int curSlotIndex = PhotonUtility.GetPlayerProperties<int>(nextDealer, PhotonEnums.Player.SlotIndex);
                int nextSlotIndex = GetNextSlotIndexFromIndex(curSlotIndex);

                PhotonPlayer nextPlayer = GetPhotonPlayerFromSlot(nextSlotIndex);
                if (nextPlayer == null)
                {
                    nextPlayer = GetFirstPlayer();
                }

                if (nextPlayer != null)
                {
                    PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurDealer, nextPlayer.UserId);
                    photonView.RPC(PhotonEnums.RPC.ChangeDealerRPC, PhotonTargets.All, nextDealer, nextPlayer, bWonBank);
                }

            }

        }
        else
        {
            if (PR_Profile.CurRoomID != string.Empty)
            {
                PR_MultiplayerRoom.MarkAsRefunded(PR_Profile.CurRoomID, GlobalVariables.Player.my_id);

            }
            Box_NewDealer.instance.Show(nextDealer);
        }
        yield return new WaitForSeconds(5.0f);
        PhotonUtility.SetRoomProperties(PhotonEnums.Room.WarningStarted, false);
        PhotonUtility.SetRoomProperties(PhotonEnums.Room.WarningCount, 0);

        // Only the master client restarts the round, so the restart is not triggered once per
        // client.
        if (PhotonNetwork.isMasterClient)
        {
            RestartGameRound();
        }
    }

    /// <summary>
    /// Writes the bank as 10 times the minimum bet, the same amount ChangeDealerBehaviour seeds.
    /// </summary>
    private void DoubleCheckBankMoneySet()
    {
        int bankMoney = GlobalVariables.MinBetAmount * 10;
        PhotonUtility.SetRoomProperties(PhotonEnums.Room.BankMoney, bankMoney);
    }




    public virtual void ResetPlaceholderCards()
    {
        photonView.RPC(PhotonEnums.RPC.ResetPlaceholderCardsRPC, PhotonTargets.All);
    }

    /// <summary>
    /// Sent to other clients only, because the sender already set its own offlineBankMoney before
    /// calling.
    /// </summary>
    public override void UpdateOfflineMoney(int newVal)
    {
        photonView.RPC(PhotonEnums.RPC.RefreshOfflineMoneyRPC, PhotonTargets.Others, newVal);
    }

    [PunRPC]
    protected virtual void EarlyWinnersRPC(PhotonPlayer dealer, string[] earlyWinnerIDs)
    {
        ResetIdleTime();

        StartCoroutine(EarlyWinnerBehavior(dealer, earlyWinnerIDs));
    }

    /// <summary>
    /// Only the named player's client opens a panel. The dealer gets the dealer decisions, and
    /// everyone else gets the normal ones.
    /// </summary>
    [PunRPC]
    protected virtual void ShowCardDecisionRPC(PhotonPlayer nextPlayer)
    {
        ResetIdleTime();
        if (GlobalVariables.bShowPhotonDebug)
        {
            Debug.Log("ShowCardDecisionRPC : " + nextPlayer.UserId);
        }

        string curPlayer = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.CurPlayer);
        if (PhotonNetwork.player.UserId == nextPlayer.UserId)
        {
            if (IsDealer())
            {
                Box_CatchDraw.instance.ShowDealerDecisions();
            }
            else
            {
                Box_CatchDraw.instance.ShowDecisions();
            }
        }
    }

    [PunRPC]
    protected virtual void WarningStartedRPC(PhotonPlayer dealer)
    {
        ResetIdleTime();
        Box_WarningCall.instance.Show();
    }

    /// <summary>
    /// Each client resets its own player properties: bet 0, active, in the next round, not finished
    /// and score 0. It then hides cards and shows the bank total. A player who cannot afford the
    /// next round leaves for the menu through CanPlayNextRound and does not see the restart box.
    /// </summary>
    [PunRPC]
    protected override void RestartGameRoundRPC()
    {
        ResetIdleTime();

        ExitGames.Client.Photon.Hashtable _customPlayerProperties = PhotonNetwork.player.CustomProperties;
        _customPlayerProperties[PhotonEnums.Player.CurBetMoney] = 0;
        _customPlayerProperties[PhotonEnums.Player.Active] = true;
        _customPlayerProperties[PhotonEnums.Player.NextRoundIn] = true;
        _customPlayerProperties[PhotonEnums.Player.Finished] = false;
        _customPlayerProperties[PhotonEnums.Player.Scores] = 0;

        PhotonNetwork.SetPlayerCustomProperties(_customPlayerProperties);
        AvaterCardManager.instance.HideAllCards();

        txtTotalBet.AnimateValue(PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney));

        if (!CanPlayNextRound())
        {
            return;
        }

        Box_RoundRestart.instance.Show();
    }

    [PunRPC]
    protected override void UpdateBankMoneyRPC()
    {
        if (txtTotalBet != null)
        {
            txtTotalBet.AnimateValue(PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney));
        }
        else
        {
            Debug.Log("txtTotalBet is null while updating bank money");
        }
    }

    /// <summary>
    /// Non-dealer clients that are still active get the bet window. The dealer instead schedules
    /// CheckCardBet 20 seconds later.
    /// </summary>
    [PunRPC]
    protected virtual void ShowCardBetRPC(PhotonPlayer dealer)
    {
        ResetIdleTime();
        Box_RoundRestart.instance.Hide();

        if (!IsDealer())
        {
            bool bActive = PhotonUtility.GetPlayerProperties<bool>(PhotonNetwork.player, PhotonEnums.Player.Active);
            if (bActive)
            {
                Box_BetWindow.instance.Show();
                AvaterManager.instance.ShowPlaceBet();
            }
        }
        else
        {
            Invoke("CheckCardBet", 20f);
        }
    }

    /// <summary>
    /// If the dealer has counted no bets by then, every client is told to restart the round.
    /// </summary>
    private void CheckCardBet()
    {
        int numBets = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.NumBets);
        if (numBets <= 0)
        {
            Debug.Log("CheckCardBet_RestartGameRoundRPC");
            photonView.RPC(PhotonEnums.RPC.RestartGameRoundRPC, PhotonTargets.All);
        }
    }

    /// <summary>
    /// ResetPlaceholderCards broadcasts ResetPlaceholderCardsRPC, so every client that handles this
    /// RPC sends its own reset to all clients.
    /// </summary>
    [PunRPC]
    public override void ResetPlayerPropertiesRPC()
    {
        ResetPlayerProperties();
        ResetPlaceholderCards();
        AvaterCardManager.instance.HideAllCards();
    }

    /// <summary>
    /// Ignored when either player is null, for example when one has already left the room.
    /// </summary>
    [PunRPC]
    protected virtual void ChangeDealerRPC(PhotonPlayer curDealer, PhotonPlayer nextDealer, bool bWonBank)
    {
        ResetIdleTime();
        if (curDealer != null && nextDealer != null)
        {
            Debug.Log("ChangeDealerRPC");

            StartCoroutine(ChangeDealerBehaviour(curDealer, nextDealer, bWonBank));
        }
    }

    [PunRPC]
    protected override void CheckRPC(PhotonPlayer curPlayer)
    {
        ResetIdleTime();

        if (PhotonNetwork.isMasterClient)
        {
            Debug.Log("CheckRPC");
            GoToNextPlayerTurn();
        }
    }

    /// <summary>
    /// Every client runs the inherited surrender sequence for the named player.
    /// </summary>
    [PunRPC]
    protected void SurrenderRPC(PhotonPlayer surrenderedPlayer)
    {
        ResetIdleTime();
        Debug.Log("SurrenderRPC");
        StartCoroutine(SurrenderBehavior(surrenderedPlayer));
    }

    [PunRPC]
    protected virtual void CheckFirstCardsRPC()
    {
        ResetIdleTime();
        AvaterManager.instance.CheckFirstCards();
    }

    [PunRPC]
    protected virtual void ShowPlayerCardPointsRPC(PhotonPlayer curPlayer)
    {
        ResetIdleTime();
        AvaterCardManager.instance.ShowPlayerCardPoints(curPlayer);
    }

    /// <summary>
    /// cardInfos maps user IDs to comma-separated card lists, and a client with no entry returns at
    /// once. Otherwise its NumCards grows by the number of split entries, so "A,B" adds 2. The
    /// cards are also animated and appended to the player's Cards property.
    /// </summary>
    [PunRPC]
    protected virtual void CardReceivedRPC(string cardInfos, int[] indexes)
    {
        ResetIdleTime();

        Hashtable cardInfoHash = cardInfos.toHashtable();
        if (!cardInfoHash.Contains(PhotonNetwork.player.UserId))
        {
            return;
        }

        bool bActive = PhotonUtility.GetPlayerProperties<bool>(PhotonNetwork.player, PhotonEnums.Player.Active);
        bool bNextRoundIn = PhotonUtility.GetPlayerProperties<bool>(PhotonNetwork.player, PhotonEnums.Player.NextRoundIn);

        string[] cardTypes = cardInfoHash.ParseString(PhotonNetwork.player.UserId).Split(new char[] { ',' });
        int num_cards = PhotonUtility.GetPlayerProperties<int>(PhotonNetwork.player, PhotonEnums.Player.NumCards);
        num_cards += cardTypes.Length;
        PhotonUtility.SetPlayerProperties(PhotonNetwork.player, PhotonEnums.Player.NumCards, num_cards);
        StartCoroutine(ClientDistributeCards(indexes, cardTypes));

        string strMyCards = string.Empty;
        for (int i = 0; i < cardTypes.Length; i++)
        {
            strMyCards += cardTypes[i] + ",";
        }
        PhotonUtility.AddToPlayerProperties(PhotonNetwork.player, PhotonEnums.Player.Cards, strMyCards, ",");
        Debug.Log("My cards : " + strMyCards);

        // Only the first delivery of more than one card is assigned early and scored. Later
        // single-card deliveries skip this step.
        if (!earlyCardsAssigned && cardTypes.Length > 1)
        {
            for (int i = 0; i < cardTypes.Length; i++)
            {
                AvaterCardManager.instance.AssignCardEarly(i, cardTypes[i]);
            }
            CalculateScores();
            earlyCardsAssigned = true;
        }
        // The timed view-card prompt is shown in every game except BuuGyi.
        if (GlobalVariables.gameType != GameType.BuuGyi)
        {
            Box_ViewCard.instance.Show(2.5f);
        }
    }

    public void SyncCards()
    {
        Hashtable storedCards = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.FirstTimeCards).toHashtable();
        string cards = storedCards.ParseString(PhotonNetwork.player.UserId);
    }

    /// <summary>
    /// Repairs an opening hand after a short delay. It stops if the local hand already has at least
    /// two cards. Otherwise it uses this player's FirstTimeCards entry, or takes cards straight
    /// from the shared deck when that entry looks empty, and places every card not already
    /// assigned.
    /// </summary>
    public IEnumerator SyncFirstTimeCards()
    {
        yield return new WaitForSeconds(1.50f);
        if (AvaterCardManager.instance.GetNumCards() >= 2)
        {
            yield break;
        }
        PhotonPlayer player = PhotonNetwork.player;

        Box_PlayerConnected.instance.Show("Syncing cards!");

        if (player != null)
        {
            Hashtable storedCards = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.FirstTimeCards).toHashtable();
            string cards = storedCards.ParseString(PhotonNetwork.player.UserId);

            string[] myCards = cards.Split(new char[] { ',' });
            Box_PlayerConnected.instance.Show("Syncing cards again : " + myCards.Length);
            // An entry with at most one element, or shorter than 10 characters, counts as missing.
            // A split that gives exactly one element, such as an empty string becoming [""], takes
            // one card from CurCardIndex. Anything else takes two, and the counter advances by the
            // same amount.
            if (myCards.Length <= 1 || cards.Length < 10)
            {
                int curCardIndex = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.CurCardIndex);
                string[] strCards = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.Cards).Split(new char[] { ',' });

                if (myCards.Length == 1)
                {
                    myCards = new string[1];
                    myCards[0] = strCards[curCardIndex];
                    PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurCardIndex, curCardIndex + 1);

                    Debug.Log("Adding one card : " + strCards[curCardIndex]);

                }
                else
                {
                    myCards = new string[2];
                    myCards[0] = strCards[curCardIndex];
                    myCards[1] = strCards[curCardIndex + 1];
                    PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurCardIndex, curCardIndex + 2);
                    Debug.Log("Adding two cards : " + strCards[curCardIndex] + ", " + strCards[curCardIndex + 1]);

                }
            }

            bool bActive = PhotonUtility.GetPlayerProperties<bool>(player, PhotonEnums.Player.Active);
            bool bNextRoundIn = PhotonUtility.GetPlayerProperties<bool>(player, PhotonEnums.Player.NextRoundIn);
            int slotIndex = PhotonUtility.GetPlayerProperties<int>(player, PhotonEnums.Player.SlotIndex);

            for (int i = 0; i < myCards.Length; i++)
            {
                // Cards are placed only for a player who is active or in the next round. Empty
                // names and cards already placed are skipped.
                if (bActive || bNextRoundIn)
                {
                    if (myCards[i] != string.Empty && !assignedCards.Contains(myCards[i]))
                    {
                        Debug.Log("Syncing Cards : " + myCards[i]);
                        CardsManager.instance.MovePlaceholderCard(slotIndex, i, player, myCards[i], false);
                        assignedCards.Add(myCards[i]);
                    }

                }

            }
            // NumCards is written as 2 whatever number of cards was placed above.
            PhotonUtility.SetPlayerProperties(player, PhotonEnums.Player.NumCards, 2);
        }
    }

    [PunRPC]
    protected virtual void CallEarlyRPC(PhotonPlayer dealer)
    {
        StartCoroutine(CallThreeCardsBehaviors(dealer));
        ResetIdleTime();
    }

    /// <summary>
    /// Every client adds the drawn cards to the drawing player's NumCards and Cards properties. For
    /// example, "A" adds 1.
    /// </summary>
    [PunRPC]
    protected virtual void CardDrawRPC(PhotonPlayer player, string cardInfos)
    {
        ResetIdleTime();
        Debug.Log(player.NickName + " draws " + cardInfos);
        string[] cardTypes = cardInfos.Split(new char[] { ',' });
        int num_cards = PhotonUtility.GetPlayerProperties<int>(player, PhotonEnums.Player.NumCards);
        num_cards += cardTypes.Length;
        PhotonUtility.SetPlayerProperties(player, PhotonEnums.Player.NumCards, num_cards);
        StartCoroutine(ClientDrawCards(player, cardTypes));

        PhotonUtility.AddToPlayerProperties(player, PhotonEnums.Player.Cards, cardInfos, ",");
    }


    [PunRPC]
    protected override void GameRoundFinishedRPC()
    {
        ResetIdleTime();
        StartCoroutine(RoundEndBehavior());
    }

    /// <summary>
    /// Only the named player's client acts. The dealer gets the dealer decisions only while some
    /// player holds three or more cards.
    /// </summary>
    [PunRPC]
    protected virtual void GoToNextPlayerTurnRPC(PhotonPlayer curPlayer)
    {

        ResetIdleTime();

        if (PhotonNetwork.player == curPlayer)
        {
            if (IsDealer() && HasPlayersWithThreeCards())
            {
                Box_CatchDraw.instance.ShowDealerDecisions();
            }
            else
            {
                Box_CatchDraw.instance.ShowDecisions();
            }

        }
    }

    /// <summary>
    /// Only the dealer's client counts bets. The first bet of a phase starts a 15-second fallback,
    /// and an amount of -1 is never counted. While an update window is open, bets build up in
    /// tempBet. For example: bet A opens the window with NumBets at 1, and bets B and C follow
    /// within 2 seconds, so tempBet is 2. With 4 active players, 3 bets are needed, so
    /// CheckPlaceBet adds the 2 and proceeds after another 2 seconds.
    /// </summary>
    [PunRPC]
    protected virtual void BetPlacedRPC(PhotonPlayer curPlayer, int amount)
    {
        ResetIdleTime();
        if (!IsDealer())
        {
            return;
        }
        else if (!bStartPlaceBet)
        {
            bStartPlaceBet = true;
            bPlaceBetCompleted = false;
            Invoke("MakePlaceBetCompleted", 15.0f);
        }

        if (!bPlacingBet)
        {
            if (amount != -1)
            {
                IncreaseBetCount(curPlayer, 1);
            }
        }
        else
        {
            if (amount != -1)
            {
                tempBet++;
            }
        }
    }


    /// <summary>
    /// tempBet is zeroed before the write, so bets that arrive during the new window start a fresh
    /// count.
    /// </summary>
    private void IncreaseBetCount(PhotonPlayer curPlayer, int amount)
    {
        bPlacingBet = true;
        int numBets = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.NumBets);
        numBets += amount;
        tempBet = 0;
        PhotonUtility.SetRoomProperties(PhotonEnums.Room.NumBets, numBets);
        Debug.Log("Increasing Bet Count and num bet is : " + numBets);
        StartCoroutine(CheckPlaceBet());
    }

    /// <summary>
    /// The dealer does not bet, so active players minus one bets are enough. With a single active
    /// player the round restarts; otherwise cards are dealt. If the threshold is not met, pending
    /// bets are added and the check repeats.
    /// </summary>
    private IEnumerator CheckPlaceBet()
    {
        yield return new WaitForSeconds(2.0f);
        bPlacingBet = false;
        int numBets = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.NumBets);

        int numActivePlayer = GetNumActivePlayers();
        if (numBets >= (numActivePlayer - 1))
        {
            if (numActivePlayer == 1)
            {
                RestartGameRound();

            }
            else
            {
                StartCoroutine(DistributeCards());
            }
            bStartPlaceBet = false;
            bPlaceBetCompleted = true;
            yield break;
        }

        if (tempBet > 0)
        {
            IncreaseBetCount(null, tempBet);
        }
    }

    /// <summary>
    /// Runs 15 seconds after the first bet and moves the round on even if bets are still missing.
    /// It does nothing if CheckPlaceBet has already completed the phase.
    /// </summary>
    protected virtual void MakePlaceBetCompleted()
    {
        Debug.Log("MakePlaceBetCompleted : " + bPlaceBetCompleted);
        if (!bPlaceBetCompleted)
        {
            int numActivePlayer = GetNumActivePlayers();
            if (numActivePlayer == 1)
            {
                RestartGameRound();
            }
            else
            {
                StartCoroutine(DistributeCards());
            }

            bStartPlaceBet = false;
            bPlaceBetCompleted = true;
        }
    }

    [PunRPC]
    protected virtual void RefreshOfflineMoneyRPC(int newVal)
    {
        this.offlineBankMoney = newVal;
    }

    /// <summary>
    /// Always clears the local assigned-card list, but in Blackjack the placeholder cards are left
    /// as they are.
    /// </summary>
    [PunRPC]
    protected virtual void ResetPlaceholderCardsRPC()
    {
        ResetIdleTime();
        assignedCards.Clear();
        if (GlobalVariables.gameType != GameType.Blackjack)
        {
            CardsManager.instance.ResetPlaceholderCards();
        }
    }

    /// <summary>
    /// Runs on every client. With fewer than two players, the master client only waits for players
    /// and returns. A player who cannot afford the round or is inactive stops before paying. Every
    /// other client pays the ante, resets its round properties and starts dealing.
    /// </summary>
    [PunRPC]
    protected virtual void GameStartedRPC(PhotonPlayer startingPlayer)
    {
        ResetIdleTime();
        Debug.Log("RPC Received : GameStartedRPC");
        AvaterManager.instance.HideBetMoney();
        assignedCards.Clear();
        bPlacingBet = false;


        if (PhotonNetwork.isMasterClient)
        {
            // Only the master client's own handling stops here. Other clients still run the rest
            // of the method.
            if (PhotonNetwork.playerList.Length < 2)
            {
                CheckPlayersDelay();
                return;
            }
            else
            {
                PhotonUtility.SetRoomProperties(PhotonEnums.Room.BankMoney, 0);
            }
        }

        if (GlobalVariables.gameType != GameType.Blackjack)
        {
            ResetPlaceholderCards();
        }

        if (!CanPlayNextRound())
        {
            return;
        }


        bool bActive = PhotonUtility.GetPlayerProperties<bool>(PhotonNetwork.player, PhotonEnums.Player.Active);
        if (!bActive)
        {
            return;
        }

        Box_Winner.instance.Hide();
        Box_ShowRaise.instance.Hide();
        Box_WaitingNextRound.instance.Hide();
        Box_ViewCard.instance.Hide();

        PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurCardIndex, 0); //Initially set to 0

        if (player == null)
        { player = GlobalVariables.Player; }

        ExitGames.Client.Photon.Hashtable playerProperties = PhotonNetwork.player.CustomProperties;

        // Ante example: with 5000 credits and a minimum bet of 100, Money becomes 4900 and
        // CurBetMoney becomes 100, and the same 100 is debited and added to the chips.
        playerProperties[PhotonEnums.Player.Money] = player.credits - GlobalVariables.MinBetAmount;
        playerProperties[PhotonEnums.Player.CurBetMoney] = GlobalVariables.MinBetAmount;
        playerProperties[PhotonEnums.Player.Cards] = string.Empty;
        playerProperties[PhotonEnums.Player.NumCards] = 0;
        playerProperties[PhotonEnums.Player.Folded] = false;
        playerProperties[PhotonEnums.Player.NextRoundIn] = true;
        PhotonNetwork.player.SetCustomProperties(playerProperties, null, false);


        Debug.Log("Ante: " + GlobalVariables.MinBetAmount + " into the pot");
        PlayerUtility.AddCredits(-GlobalVariables.MinBetAmount, GlobalVariables.gameType.ToString(), PhotonNetwork.room.Name, callbackUpdateCredits);
        AddChips(AvaterManager.instance.GetTextSpawnpointPosition(), GlobalVariables.MinBetAmount);

        StartCoroutine(DistributeCards());
        Invoke("SetTotalBankMoney", 1.0f);
    }

    /// <summary>
    /// A new master client resumes dealing only if dealing was in progress with more than one
    /// active player. It takes over as the local deal owner and picks the first-round or
    /// later-round resume path from CurRoundIndex.
    /// </summary>
    [PunRPC]
    protected override void ShowChangedMasterClientRPC(PhotonPlayer newMasterClient)
    {
        ResetIdleTime();

        if (PhotonNetwork.isMasterClient)
        {
            int numActivePlayers = GetNumActivePlayers();
            bool bDistributingCards = PhotonUtility.GetRoomProperties<bool>(PhotonEnums.Room.IsDistributingCards);
            int currentRoundIndex = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.CurRoundIndex);

            if (bDistributingCards && numActivePlayers > 1)
            {
                curDealer = PhotonNetwork.player;
                if (currentRoundIndex == 0)
                {
                    StartCoroutine(ResumeDistributeCards());
                }
                else
                {
                    StartCoroutine(ResumeDistributeCardsForNextRound());
                }
            }
        }
        Box_MasterClientChanged.instance.Show(newMasterClient);
    }

    /// <summary>
    /// Hands the work to a coroutine because parts of the cleanup wait for other RPCs to take
    /// effect.
    /// </summary>
    public override void OnPhotonPlayerDisconnected(PhotonPlayer disconnetedPlayer)
    {
        StartCoroutine(DisconnectedPlayerBehavior(disconnetedPlayer));
    }

    /// <summary>
    /// Every client removes the leaver's avatar and slot. The master client then records the
    /// disconnection, claims the master ID, reassigns the first call if needed, and marks the
    /// leaver out. It also ends the table if too few players remain and moves the turn on if the
    /// leaver was deciding. Every client refunds its bet if the dealer left, and the master finally
    /// checks that a dealer still exists.
    /// </summary>
    protected virtual IEnumerator DisconnectedPlayerBehavior(PhotonPlayer disconnetedPlayer)
    {
        ExitGames.Client.Photon.Hashtable playerProperties = disconnetedPlayer.CustomProperties;
        int player_slot_index = PhotonUtility.ParseInt(playerProperties, PhotonEnums.Player.SlotIndex);
        string dealerID = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.CurDealer);


        AvaterManager.instance.RemoveAvater(player_slot_index);
        RemovePlayerFromSlot(player_slot_index);
        if (PhotonNetwork.isMasterClient)
        {
            Photon_Events.FireOnPhotonPlayerDisconnectedEvent(disconnetedPlayer);

            photonView.RPC(PhotonEnums.RPC.RemoveAvaterFromSlotRPC, PhotonTargets.All, player_slot_index);

            PhotonUtility.AddDisconnectedPlayer(disconnetedPlayer);
            PhotonUtility.SetRoomProperties(PhotonEnums.Room.MasterClientID, PhotonNetwork.player.UserId);
            yield return new WaitForSeconds(1.0f);
            string firstCallPlayerID = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.FirstCallPlayer);
            if (disconnetedPlayer.UserId == firstCallPlayerID)
            {
                PhotonPlayer nextCallPlayer = GetNextFirstCallPlayer(disconnetedPlayer);
                if (nextCallPlayer != null)
                {
                    PhotonUtility.SetRoomProperties(PhotonEnums.Room.FirstCallPlayer, nextCallPlayer.UserId);
                }
            }

            photonView.RPC(PhotonEnums.RPC.ShowDisconnectedBoxRPC, PhotonTargets.All, disconnetedPlayer.NickName);

            PhotonUtility.SetPlayerPropertiesArray(disconnetedPlayer,
                new string[] {
                    PhotonEnums.Player.Active,
                    PhotonEnums.Player.NextRoundIn
                },

                new object[] {
                   false,
                   false
                }
          );


            // With fewer than two players left, a master client that is also the dealer takes back
            // the bank minus commission. For example, a bank of 10000 with a commission of 0.05
            // gives a tax of 500, and 9500 is credited. A VIP pays no tax, but finalCommision
            // still records the amount before the VIP check.
            int numActivePlayers = GetNumPlayers();
            if (numActivePlayers < 2)
            {
                if (PhotonNetwork.player.UserId == dealerID)
                {
                    int bankMoney = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney);

                    float tax = (bankMoney * GlobalVariables.commision);
                    GlobalVariables.finalCommision = (int)tax;
                    player = GlobalVariables.Player;
                    if (player.isVIP())
                    {
                        tax = 0;
                    }
                    PlayerUtility.AddCredits(bankMoney - (int)tax, GlobalVariables.gameType.ToString(), "players_left", callbackUpdateCredits);
                    PhotonNetworkManager.instance.RemoveChips(AvaterManager.instance.GetTextSpawnpointPosition(), bankMoney, false);
                }

                PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurDealer, string.Empty);
                Debug.Log("CheckPlayersDelay");
                CheckPlayersDelay();
            }

            string lastDecidingUserID = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.LastDecidingPlayer);
            // If the leaver was the last player deciding, the turn moves on so the table does not
            // wait for them.
            if (disconnetedPlayer.UserId == lastDecidingUserID)
            {
                Debug.Log("Going to next player's turn");
                GoToNextPlayerTurn();
            }
            PhotonUtility.AddDisconnectedPlayer(disconnetedPlayer);
        }

        // When the dealer leaves, every client takes back its current bet and clears the room
        // state. The master client then gives the dealer role to the next slot, or to the first
        // player, without a won-bank payout.
        if (disconnetedPlayer.UserId == dealerID)
        {
            int betAmount = PhotonUtility.GetPlayerProperties<int>(PhotonNetwork.player, PhotonEnums.Player.CurBetMoney);
            PlayerUtility.AddCredits(betAmount, PhotonNetwork.room.Name, "dealer_left", callbackUpdateCredits);
            // the bet is back: nothing of this round is left to settle
            PhotonUtility.SetPlayerProperties(PhotonNetwork.player, PhotonEnums.Player.CurBetMoney, 0);
            PhotonNetworkManager.instance.RemoveChips(AvaterManager.instance.GetTextSpawnpointPosition(), betAmount, false);
            ResetRoomProperties(false);
            yield return new WaitForSeconds(0.5f);

            if (PhotonNetwork.isMasterClient)
            {
                Debug.Log("Disconnected player is a dealer and now assigning a new dealer!");
                int nextSlotIndex = GetNextSlotIndexFromIndex(player_slot_index);

                PhotonPlayer nextPlayer = GetPhotonPlayerFromSlot(nextSlotIndex);
                if (nextPlayer == null)
                {
                    nextPlayer = GetFirstPlayer();
                }
                PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurDealer, nextPlayer.UserId);
                photonView.RPC(PhotonEnums.RPC.ChangeDealerRPC, PhotonTargets.All, disconnetedPlayer, nextPlayer, false);
            }
        }

        // After two seconds, the master client checks that the CurDealer ID still matches a player
        // in the sorted list. If not, after another two seconds it makes the first listed player
        // dealer. The leaver's properties are reset five seconds later.
        if (PhotonNetwork.isMasterClient)
        {
            yield return new WaitForSeconds(2.0f);
            bool bDealerExist = false;

            string curDealerID = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.CurDealer);

            PhotonPlayer firstPlayer = null;
            int index = 0;
            foreach (PhotonPlayer player in GetSortedPlayerList())
            {
                if (index == 0)
                {
                    firstPlayer = player;
                }

                if (player.UserId == curDealerID)
                {
                    bDealerExist = true;
                    break;
                }
                index++;
            }

            if (!bDealerExist)
            {
                yield return new WaitForSeconds(2.0f);
                Debug.Log("Dealer not existed yet and now assigning a new dealer!");
                PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurDealer, firstPlayer.UserId);
                photonView.RPC(PhotonEnums.RPC.ChangeDealerRPC, PhotonTargets.All, disconnetedPlayer, firstPlayer, false);
            }

            yield return new WaitForSeconds(5.0f);

            ResetPlayerProperties(disconnetedPlayer);
        }
    }


    /// <summary>
    /// Only the unexpected-error code sends the player back to the menu. Every other code is
    /// ignored.
    /// </summary>
    protected override void onMessageBoxOKClicked(int returnedCode)
    {
        if (returnedCode == (int)SystemMessageBoxCode.UnexpectedError)
        {
            StartCoroutine(Box_Pause.instance.LoadMenu(1.0f));
        }
    }

}
