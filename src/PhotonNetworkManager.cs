using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using AldaRex;

/// <summary>
/// The base of every table manager (PhotonCardgameManager, PhotonDiceGameManager, ...). It seats the
/// players of the room (each player holds its slot in the slot_index player property; the dealer is
/// the CurDealer room property, or the master client while none is set), counts and finds players,
/// resets the room and player properties between rounds, and moves the money of a round.
/// </summary>
public class PhotonNetworkManager : Photon.PunBehaviour
{
    private static PhotonNetworkManager s_Instance = null;

    public static PhotonNetworkManager instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(PhotonNetworkManager)) as PhotonNetworkManager;

                if (s_Instance == null)
                    Debug.Log("Could not locate an PhotonNetworkManager object. \n You have to have exactly one PhotonNetworkManager in the scene.");
            }
            return s_Instance;
        }
    }

    public const int MaxSlots = 6;

    public float cardTime = 0.5f;
    public Transform[] spawnPoints;
    public AnimatedValueText txtTotalBet;
    public string game_type = string.Empty;
    public int offlineBankMoney = 0;
    public List<PhotonPlayer> disconnectedPlayers = new List<PhotonPlayer>();

    protected bool bRoundEndBehaviourStarting = false;
    protected float lastActionTime = 0;
    protected PhotonPlayer timerPlayer = null;
    protected int chipsOnTable = 0;
    // the winners of a dice round, whom the master pays at the restart
    protected ArrayList roundWinners = new ArrayList();

    private string seatedRoomName = null;
    private string lastSeatsLog = null;

    private void OnApplicationQuit()
    {
        s_Instance = null;
    }

    private void OnDestroy()
    {
        if (s_Instance == this)
        {
            s_Instance = null;
        }
    }

    // The seats of players already in the room arrive as soon as it is joined: the pool that makes them
    // is there from the start.
    void Awake()
    {
        AvaterPrefabPool.Register();
    }

    void Start()
    {
        Started();
    }

    protected virtual void Started()
    {
        ResetIdleTime();
    }

    public void ResetIdleTime()
    {
        lastActionTime = Time.time;
    }

    #region Loading a table

    public void LoadShanKoeMeeGame() { LoadCardGame(GameType.ShanKoeMee); }
    public void LoadBlackjackGame() { LoadCardGame(GameType.Blackjack); }
    public void LoadKoeMeeGame() { LoadCardGame(GameType.KoeMee); }
    public void LoadShowGame() { LoadCardGame(GlobalVariables.gameType == GameType.Show_AllIns ? GameType.Show_AllIns : GameType.Show); }
    public void LoadBuGyeeGame() { LoadCardGame(GameType.BuuGyi); }
    public void LoadTexasPokerGame() { LoadCardGame(GameType.TexasPoker); }
    public void LoadDiceGame() { LoadCardGame(GameType.DiceTraditional); }

    // Roulette and the slot machine are tables of their own scene.
    public void LoadRouletteGame()
    {
        GlobalVariables.gameType = GameType.Roulette;
        SceneManager.LoadScene("Game_Roulette");
    }

    public void LoadSlotGame()
    {
        GlobalVariables.gameType = GameType.Slot;
        SceneManager.LoadScene("Game_Slot");
    }

    private void LoadCardGame(GameType gameType)
    {
        GlobalVariables.gameType = gameType;
        PrepareGame();
    }

    /// <summary>
    /// Seats the local player at the table of the current room: the lowest free slot, the player's id
    /// and money as player properties, then its avatar. Joining a round that runs waits for the next.
    /// Called once the room is joined; a second call in the same room only shows the seats again.
    /// </summary>
    public void PrepareGame()
    {
        if (PhotonNetwork.room == null)
        {
            Debug.Log("PrepareGame: not in a room");
            return;
        }
        ResetIdleTime();

        if (seatedRoomName == PhotonNetwork.room.Name && PhotonUtility.HasSlot(PhotonNetwork.player))
        {
            LogSeats();
            return;
        }
        seatedRoomName = PhotonNetwork.room.Name;
        disconnectedPlayers.Clear();

        bool bGameStarted = PhotonUtility.GetRoomProperties<bool>(PhotonEnums.Room.GameStarted);
        PR_Player player = GlobalVariables.Player != null ? GlobalVariables.Player : PR_Player.Player;
        string playerID = player != null ? player.my_id : PhotonNetwork.player.UserId;
        long money = player != null ? player.credits : 0;
        if (string.IsNullOrEmpty(PhotonNetwork.player.NickName) && player != null)
        {
            PhotonNetwork.player.NickName = player.name;
        }

        PhotonUtility.SetPlayerPropertiesArray(PhotonNetwork.player,
            new string[] { PhotonEnums.Player.SlotIndex, PhotonEnums.Player.PlayerID, PhotonEnums.Player.UserID, PhotonEnums.Player.Money,
                PhotonEnums.Player.Active, PhotonEnums.Player.NextRoundIn, PhotonEnums.Player.Folded, PhotonEnums.Player.Finished,
                PhotonEnums.Player.CurBetMoney, PhotonEnums.Player.Cards, PhotonEnums.Player.NumCards, PhotonEnums.Player.Scores, PhotonEnums.Player.VIP },
            new object[] { GetFreeSlotIndex(), playerID, PhotonNetwork.player.UserId, money,
                !bGameStarted, true, false, false,
                0, string.Empty, 0, 0, player != null && player.isVIP() });

        Debug.Log(string.Format("Seated in room {0} at slot {1}", PhotonNetwork.room.Name, PhotonUtility.GetPlayerProperties<int>(PhotonNetwork.player, PhotonEnums.Player.SlotIndex)));
        AssignAvater();
        CheckPlayersDelay();
    }

    /// <summary>The seat of the local player. The game managers name their table's avatar in game_type first.</summary>
    protected virtual void AssignAvater()
    {
        AvaterPrefabPool.Register();
        if (myAvaterObject == null)
        {
            int slotIndex = PhotonUtility.GetPlayerProperties<int>(PhotonNetwork.player, PhotonEnums.Player.SlotIndex);
            Vector3 pos = spawnPoints != null && slotIndex >= 0 && slotIndex < spawnPoints.Length && spawnPoints[slotIndex] != null ? spawnPoints[slotIndex].position : Vector3.zero;
            myAvaterObject = PhotonNetwork.Instantiate(AvaterPrefabPool.AvaterPrefab, pos, Quaternion.identity, 0);
        }
        LogSeats();
    }

    // the local player's seat object (an Avater every client of the room sees)
    private GameObject myAvaterObject = null;
    private string lastAvatersLog = null;

    /// <summary>The lowest slot that no other player of the room holds.</summary>
    protected int GetFreeSlotIndex()
    {
        int maxSlots = PhotonNetwork.room != null && PhotonNetwork.room.MaxPlayers > 0 ? PhotonNetwork.room.MaxPlayers : MaxSlots;
        List<int> taken = new List<int>();
        foreach (PhotonPlayer other in PhotonNetwork.otherPlayers)
        {
            if (PhotonUtility.HasSlot(other))
            {
                taken.Add(PhotonUtility.GetPlayerProperties<int>(other, PhotonEnums.Player.SlotIndex));
            }
        }
        for (int i = 0; i < maxSlots; i++)
        {
            if (!taken.Contains(i))
            {
                return i;
            }
        }
        return maxSlots - 1;
    }

    /// <summary>
    /// Two players who joined at the same moment can pick the same slot: the one who came later
    /// (the higher player id) moves to the next free slot.
    /// </summary>
    private void ResolveSlotConflict()
    {
        if (PhotonNetwork.room == null || seatedRoomName != PhotonNetwork.room.Name || !PhotonUtility.HasSlot(PhotonNetwork.player))
        {
            return;
        }
        int mySlot = PhotonUtility.GetPlayerProperties<int>(PhotonNetwork.player, PhotonEnums.Player.SlotIndex);
        foreach (PhotonPlayer other in PhotonNetwork.otherPlayers)
        {
            if (other.ID < PhotonNetwork.player.ID && PhotonUtility.HasSlot(other) &&
                PhotonUtility.GetPlayerProperties<int>(other, PhotonEnums.Player.SlotIndex) == mySlot)
            {
                int newSlot = GetFreeSlotIndex();
                Debug.Log(string.Format("Slot {0} is taken by {1}, moving to slot {2}", mySlot, other.NickName, newSlot));
                PhotonUtility.SetPlayerProperties(PhotonNetwork.player, PhotonEnums.Player.SlotIndex, newSlot);
                return;
            }
        }
    }

    /// <summary>Writes the seats of the room to the log (slot, name, money, dealer mark) when they change.</summary>
    public void LogSeats()
    {
        if (PhotonNetwork.room == null)
        {
            return;
        }
        PhotonPlayer dealer = GetDealerPlayer();
        List<PhotonPlayer> players = GetSortedPlayerList();
        if (players.Count == 0)
        {
            return;
        }
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append(string.Format("Seats in room {0} ({1}):", PhotonNetwork.room.Name, players.Count));
        foreach (PhotonPlayer player in players)
        {
            string name = string.IsNullOrEmpty(player.NickName) ? PhotonUtility.GetPlayerProperties<string>(player, PhotonEnums.Player.PlayerID) : player.NickName;
            sb.Append(string.Format(" [slot {0}: {1}, money {2}{3}{4}]",
                PhotonUtility.GetPlayerProperties<int>(player, PhotonEnums.Player.SlotIndex),
                name,
                PhotonUtility.GetPlayerProperties<long>(player, PhotonEnums.Player.Money),
                (dealer != null && dealer.UserId == player.UserId) ? ", dealer" : string.Empty,
                player.IsLocal ? ", me" : string.Empty));
        }
        string log = sb.ToString();
        if (log != lastSeatsLog)
        {
            lastSeatsLog = log;
            Debug.Log(log);
        }

        // the seat objects (Avater) of the room's players, as this client has them
        System.Text.StringBuilder sbAvaters = new System.Text.StringBuilder();
        Avater[] avaters = FindObjectsOfType<Avater>().Where(a => a.photonView != null && a.photonView.owner != null).OrderBy(a => PhotonUtility.GetPlayerProperties<int>(a.photonView.owner, PhotonEnums.Player.SlotIndex)).ToArray();
        sbAvaters.Append(string.Format("Avaters in room {0} ({1}):", PhotonNetwork.room.Name, avaters.Length));
        foreach (Avater avater in avaters)
        {
            sbAvaters.Append(string.Format(" [slot {0}: {1}{2}]", PhotonUtility.GetPlayerProperties<int>(avater.photonView.owner, PhotonEnums.Player.SlotIndex), avater.photonView.owner.NickName, avater.photonView.isMine ? ", mine" : string.Empty));
        }
        string avatersLog = sbAvaters.ToString();
        if (avaters.Length > 0 && avatersLog != lastAvatersLog)
        {
            lastAvatersLog = avatersLog;
            Debug.Log(avatersLog);
        }
    }

    #endregion

    #region Players

    /// <summary>The seated players, by slot.</summary>
    public List<PhotonPlayer> GetSortedPlayerList()
    {
        return PhotonUtility.GetSortedPlayersBySlotIndex();
    }

    public int GetNumPlayers()
    {
        return GetSortedPlayerList().Count;
    }

    public int GetNumActivePlayers()
    {
        return GetSortedPlayerList().Count(p => PhotonUtility.GetPlayerProperties<bool>(p, PhotonEnums.Player.Active));
    }

    public int GetNumNextRoundPlayers()
    {
        return GetSortedPlayerList().Count(p => PhotonUtility.GetPlayerProperties<bool>(p, PhotonEnums.Player.NextRoundIn));
    }

    /// <summary>Active players other than the dealer who hold three cards.</summary>
    public int GetThreeCardsPlayers()
    {
        return GetThreeCardsPlayers(null);
    }

    /// <summary>Active players other than the dealer and the given player who hold three cards.</summary>
    public int GetThreeCardsPlayers(PhotonPlayer exceptPlayer)
    {
        PhotonPlayer dealer = GetDealerPlayer();
        return GetSortedPlayerList().Count(p =>
            PhotonUtility.GetPlayerProperties<bool>(p, PhotonEnums.Player.Active) &&
            PhotonUtility.GetPlayerProperties<int>(p, PhotonEnums.Player.NumCards) >= 3 &&
            (dealer == null || p.UserId != dealer.UserId) &&
            (exceptPlayer == null || p.UserId != exceptPlayer.UserId));
    }

    public int GetNumCardsFromProperties()
    {
        return PhotonUtility.GetPlayerProperties<int>(PhotonNetwork.player, PhotonEnums.Player.NumCards);
    }

    public PhotonPlayer GetPhotonPlayerFromSlot(int slotIndex)
    {
        return PhotonUtility.GetPhotonPlayerFromSlotIndex(slotIndex);
    }

    public PhotonPlayer GetPhotonPlayerFromUserID(string userID)
    {
        return PhotonUtility.GetPhotonPlayerFromID(userID);
    }

    /// <summary>The next occupied slot after slotIndex, going round the table; slotIndex itself when nobody else sits.</summary>
    public int GetNextSlotIndexFromIndex(int slotIndex)
    {
        List<int> slots = GetSortedPlayerList().Select(p => PhotonUtility.GetPlayerProperties<int>(p, PhotonEnums.Player.SlotIndex)).ToList();
        foreach (int slot in slots)
        {
            if (slot > slotIndex)
            {
                return slot;
            }
        }
        return slots.Count > 0 ? slots[0] : slotIndex;
    }

    public PhotonPlayer GetFirstPlayer()
    {
        return GetSortedPlayerList().FirstOrDefault();
    }

    /// <summary>The player named by the CurDealer room property, or the master client while none is set.</summary>
    public PhotonPlayer GetDealerPlayer()
    {
        string dealerID = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.CurDealer);
        if (string.IsNullOrEmpty(dealerID))
        {
            return PhotonNetwork.masterClient;
        }
        return PhotonUtility.GetPhotonPlayerFromID(dealerID);
    }

    public void ClearPlayerProperties(PhotonPlayer player, string key)
    {
        PhotonUtility.SetPlayerProperties(player, key, null);
    }

    /// <summary>A player left the slot: the seats are shown without it.</summary>
    public void RemovePlayerFromSlot(int slotIndex)
    {
        Debug.Log("Slot " + slotIndex + " is free");
        Invoke("LogSeats", 0.5f);
    }

    public void ChangeMasterClient(string userID)
    {
        PhotonPlayer newMaster = GetPhotonPlayerFromUserID(userID);
        if (PhotonNetwork.isMasterClient && newMaster != null && !newMaster.IsLocal)
        {
            PhotonNetwork.SetMasterClient(newMaster);
        }
    }

    /// <summary>The master (or the dealer, whose bank is empty) hands the bank to the player in the slot after the dealer.</summary>
    public void ChangeDealer()
    {
        PhotonPlayer curDealer = GetDealerPlayer();
        if (!PhotonNetwork.isMasterClient && (curDealer == null || !curDealer.IsLocal))
        {
            return;
        }
        int curSlot = PhotonUtility.GetPlayerProperties<int>(curDealer, PhotonEnums.Player.SlotIndex);
        PhotonPlayer nextDealer = GetPhotonPlayerFromSlot(GetNextSlotIndexFromIndex(curSlot));
        if (nextDealer == null)
        {
            nextDealer = GetFirstPlayer();
        }
        if (nextDealer == null)
        {
            return;
        }
        PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurDealer, nextDealer.UserId);
        photonView.RPC(PhotonEnums.RPC.ChangeDealerRPC, PhotonTargets.All, curDealer, nextDealer, false);
    }

    /// <summary>The master sends an idle player away from the table.</summary>
    public void KickPlayer(PhotonPlayer player, PhotonView view)
    {
        if (PhotonNetwork.isMasterClient && player != null && !player.IsLocal)
        {
            Debug.Log("Kicking idle player " + player.NickName);
            photonView.RPC("KickedRPC", player);
        }
    }

    /// <summary>The kicked player leaves the room; the menu takes it back.</summary>
    [PunRPC]
    protected void KickedRPC()
    {
        Debug.Log("Kicked from the table for being idle");
        PhotonNetwork.LeaveRoom();
    }

    #endregion

    #region Rounds

    /// <summary>
    /// The master looks at the seats after a moment: with two players or more and no round running,
    /// the round restarts (each table shows its countdown); otherwise it waits for players.
    /// </summary>
    public void CheckPlayersDelay()
    {
        Invoke("CheckPlayers", 2f);
    }

    private void CheckPlayers()
    {
        LogSeats();
        if (!PhotonNetwork.isMasterClient || PhotonNetwork.room == null)
        {
            return;
        }
        bool bGameStarted = PhotonUtility.GetRoomProperties<bool>(PhotonEnums.Room.GameStarted);
        if (GetNumPlayers() >= 2)
        {
            if (!bGameStarted)
            {
                if (IsBankerGame() && !HasSeatedDealer())
                {
                    // the first player puts up the bank before the first round (ChangeDealerRPC restarts the round)
                    PhotonPlayer firstPlayer = GetFirstPlayer();
                    PhotonUtility.SetRoomPropertiesArray(new string[] { PhotonEnums.Room.CurDealer, PhotonEnums.Room.GameStarted }, new object[] { firstPlayer.UserId, true });
                    photonView.RPC(PhotonEnums.RPC.ChangeDealerRPC, PhotonTargets.All, firstPlayer, firstPlayer, false);
                }
                else
                {
                    RestartGameRound();
                }
            }
        }
        else
        {
            // no round runs until a second player sits
            PhotonUtility.SetRoomProperties(PhotonEnums.Room.GameStarted, false);
            Debug.Log("Waiting for players: " + GetNumPlayers() + " seated");
        }
    }

    /// <summary>Shan Koe Mee, Twenty-One and Koe Mee: a dealer holds the bank that every player plays against.</summary>
    public static bool IsBankerGame()
    {
        return GlobalVariables.gameType == GameType.ShanKoeMee || GlobalVariables.gameType == GameType.Blackjack || GlobalVariables.gameType == GameType.KoeMee;
    }

    private bool HasSeatedDealer()
    {
        string dealerID = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.CurDealer);
        return !string.IsNullOrEmpty(dealerID) && GetSortedPlayerList().Any(p => p.UserId == dealerID);
    }

    public virtual void StartRound()
    {
        ResetIdleTime();
        PhotonUtility.SetRoomPropertiesArray(new string[] { PhotonEnums.Room.CurPlayerIndex, PhotonEnums.Room.GameStarted, PhotonEnums.Room.RoundCompleted },
                                             new object[] { 0, true, false });
        photonView.RPC(PhotonEnums.RPC.GameStartedRPC, PhotonTargets.All, GetDealerPlayer());
    }

    public void RestartGameRound()
    {
        if (PhotonNetwork.isMasterClient)
        {
            PayRoundMoney();
            ResetRoundProperties();
            photonView.RPC(PhotonEnums.RPC.RestartGameRoundRPC, PhotonTargets.All);
        }
    }

    public void MakeGameRoundFinished()
    {
        PhotonUtility.SetRoomProperties(PhotonEnums.Room.RoundCompleted, true);
        photonView.RPC(PhotonEnums.RPC.GameRoundFinishedRPC, PhotonTargets.All);
    }

    /// <summary>The master gives the turn to the next active, unfinished player by slot, or ends the round.</summary>
    public virtual void GoToNextPlayerTurn()
    {
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }
        PhotonPlayer curPlayer = GetPhotonPlayerFromUserID(PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.CurPlayer));
        int curSlot = curPlayer != null ? PhotonUtility.GetPlayerProperties<int>(curPlayer, PhotonEnums.Player.SlotIndex) : -1;
        PhotonPlayer nextPlayer = GetSortedPlayerList().FirstOrDefault(p =>
            PhotonUtility.GetPlayerProperties<int>(p, PhotonEnums.Player.SlotIndex) > curSlot &&
            PhotonUtility.GetPlayerProperties<bool>(p, PhotonEnums.Player.Active) &&
            !PhotonUtility.GetPlayerProperties<bool>(p, PhotonEnums.Player.Finished));
        if (nextPlayer == null)
        {
            MakeGameRoundFinished();
            return;
        }
        PhotonUtility.SetRoomProperties(PhotonEnums.Room.CurPlayer, nextPlayer.UserId);
        photonView.RPC("GoToNextPlayerTurnRPC", PhotonTargets.All, nextPlayer);
    }

    public virtual bool CanPlayNextRound()
    {
        return PlayerUtility.GetPlayerCreditsLeft() >= GlobalVariables.MinBetAmount;
    }

    public void StartPlayerTimer()
    {
        photonView.RPC(PhotonEnums.RPC.StartTimerRPC, PhotonTargets.All, PhotonNetwork.player);
    }

    public void StopTimer()
    {
        photonView.RPC("StopTimerRPC", PhotonTargets.All, PhotonNetwork.player);
    }

    /// <summary>The seat of the player whose turn it is runs its timer (each client its own seat).</summary>
    [PunRPC]
    protected void StartTimerRPC(PhotonPlayer player)
    {
        ResetIdleTime();
        timerPlayer = player;
        AvaterManager.instance.StartTimer(player);
    }

    [PunRPC]
    protected void StopTimerRPC(PhotonPlayer player)
    {
        if (timerPlayer != null && player != null && timerPlayer.UserId == player.UserId)
        {
            timerPlayer = null;
        }
        AvaterManager.instance.StopTimer(player);
    }

    [PunRPC]
    protected virtual void GameRoundFinishedRPC()
    {
        ResetIdleTime();
        StartCoroutine(RoundEndBehavior());
    }

    /// <summary>The next round: the countdown (Box_RoundRestart) for a player who can pay its stake.</summary>
    [PunRPC]
    protected virtual void RestartGameRoundRPC()
    {
        ResetIdleTime();
        ResetPlayerProperties();
        LogSeats();
        if (CanPlayNextRound())
        {
            Box_RoundRestart.instance.Show();
        }
    }

    [PunRPC]
    protected virtual void CheckRPC(PhotonPlayer curPlayer)
    {
        ResetIdleTime();
    }

    [PunRPC]
    protected virtual void DivideWinningMoneyRPC(PhotonPlayer curWinningPlayer)
    {
        ResetIdleTime();
    }

    [PunRPC]
    protected virtual void ShowChangedMasterClientRPC(PhotonPlayer newMasterClient)
    {
        ResetIdleTime();
        Debug.Log("Master client is now " + newMasterClient.NickName);
    }

    [PunRPC]
    protected virtual void UpdateBankMoneyRPC()
    {
        if (txtTotalBet != null)
        {
            txtTotalBet.AnimateValue(PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney));
        }
    }

    [PunRPC]
    public virtual void ResetPlayerPropertiesRPC()
    {
        ResetPlayerProperties();
    }

    [PunRPC]
    protected void RemoveAvaterFromSlotRPC(int slotIndex)
    {
        RemovePlayerFromSlot(slotIndex);
    }

    [PunRPC]
    protected void ShowDisconnectedBoxRPC(string playerName)
    {
        Debug.Log(playerName + " left the table");
    }

    /// <summary>The scores of a round (points, not money) reach the player they were sent to.</summary>
    [PunRPC]
    protected void UpdateScoresRPC(int amount)
    {
        ResetIdleTime();
        AddTournamentScores(string.Empty, amount);
    }

    /// <summary>The money of a round reaches the player it was sent to: its credits change on the server.</summary>
    [PunRPC]
    protected void AddWinningMoneyRPC(PhotonPlayer dealer, int amount, string result)
    {
        ResetIdleTime();
        Debug.Log(string.Format("My round money: {0:+0;-0;0} ({1})", amount, result));
        if (amount != 0)
        {
            PlayerUtility.AddCredits(amount, GlobalVariables.gameType.ToString(), result, callbackUpdateCredits);
        }
        ShowWinLostStatus(dealer);
    }

    [PunRPC]
    protected void AddBankMoneyRPC(int amount)
    {
        AddBankMoney(amount);
    }

    protected virtual IEnumerator RoundEndBehavior()
    {
        yield break;
    }

    protected virtual IEnumerator RoundEndBehaviorEarly()
    {
        yield break;
    }

    protected virtual IEnumerator SurrenderBehavior(PhotonPlayer surrenderedPlayer)
    {
        yield break;
    }

    public virtual void UpdateOfflineMoney(int newVal)
    {
        offlineBankMoney = newVal;
    }

    protected virtual void onMessageBoxOKClicked(int returnedCode)
    {
    }

    #endregion

    #region Properties

    /// <summary>The master puts the round keys of the room back to their start; bResetSlots also clears the turn order.</summary>
    protected virtual void ResetRoomProperties(bool bResetSlots = true)
    {
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }
        List<string> keys = new List<string> { PhotonEnums.Room.Cards, PhotonEnums.Room.CurCardIndex, PhotonEnums.Room.CurPlayer, PhotonEnums.Room.CurPlayerIndex,
            PhotonEnums.Room.CurRoundIndex, PhotonEnums.Room.FirstCallPlayer, PhotonEnums.Room.LastDecidingPlayer, PhotonEnums.Room.NumBets,
            PhotonEnums.Room.NumCompletedTurns, PhotonEnums.Room.MoneyRaised, PhotonEnums.Room.CurBetAmount, PhotonEnums.Room.Debts,
            PhotonEnums.Room.RoundDebts, PhotonEnums.Room.FirstTimeCards, PhotonEnums.Room.BankerCards, PhotonEnums.Room.BankerCardIndex,
            PhotonEnums.Room.IsDistributingCards, PhotonEnums.Room.RoundCompleted };
        List<object> values = new List<object> { string.Empty, 0, string.Empty, 0,
            0, string.Empty, string.Empty, 0,
            0, false, 0, string.Empty,
            string.Empty, string.Empty, string.Empty, 0,
            false, true };
        if (bResetSlots)
        {
            keys.Add(PhotonEnums.Room.Indexes);
            values.Add(new int[0]);
        }
        PhotonUtility.SetRoomPropertiesArray(keys.ToArray(), values.ToArray());
    }

    protected void ResetRoomProperties()
    {
        ResetRoomProperties(true);
    }

    /// <summary>The keys of one round: the deal, the turn and the bet count.</summary>
    public void ResetRoundProperties()
    {
        PhotonUtility.SetRoomPropertiesArray(
            new string[] { PhotonEnums.Room.CurCardIndex, PhotonEnums.Room.CurPlayerIndex, PhotonEnums.Room.CurPlayer, PhotonEnums.Room.NumBets,
                PhotonEnums.Room.NumCompletedTurns, PhotonEnums.Room.IsDistributingCards, PhotonEnums.Room.RoundCompleted },
            new object[] { 0, 0, string.Empty, 0,
                0, false, true });
    }

    protected virtual void ResetPlayerProperties()
    {
        ResetPlayerProperties(PhotonNetwork.player);
    }

    public void ResetPlayerProperties(PhotonPlayer player)
    {
        // the hand of a player who left stays until the dealer has settled it
        if (disconnectedPlayers.Contains(player))
        {
            return;
        }
        PhotonUtility.SetPlayerPropertiesArray(player,
            new string[] { PhotonEnums.Player.Active, PhotonEnums.Player.NextRoundIn, PhotonEnums.Player.Folded, PhotonEnums.Player.Finished,
                PhotonEnums.Player.CurBetMoney, PhotonEnums.Player.Cards, PhotonEnums.Player.NumCards, PhotonEnums.Player.Scores, PhotonEnums.Player.Multiple },
            new object[] { true, true, false, false,
                0, string.Empty, 0, 0, 0 });
    }

    /// <summary>Between the betting rounds of Show: the fold and the money of the round.</summary>
    public void ResetPlayerRoundProperties(PhotonPlayer player)
    {
        PhotonUtility.SetPlayerPropertiesArray(player,
            new string[] { PhotonEnums.Player.Folded, PhotonEnums.Player.Finished, PhotonEnums.Player.CurBetMoney },
            new object[] { false, false, 0 });
    }

    /// <summary>A new betting round: nobody has paid into it yet (every client counts what it pays from nothing).</summary>
    public void ResetMoneyPaid()
    {
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }
        PhotonUtility.SetRoomPropertiesArray(new string[] { PhotonEnums.Room.MoneyRaised, PhotonEnums.Room.MoneyRaisedPlayer },
                                             new object[] { false, string.Empty });
        photonView.RPC("ResetMoneyPaidRPC", PhotonTargets.All);
    }

    [PunRPC]
    protected void ResetMoneyPaidRPC()
    {
        GlobalVariables.moneyPaidForTheRound = 0;
        GlobalVariables.hasDebtForRound = false;
    }

    /// <summary>
    /// Adds what a player still owes in this betting round to the RoundDebts room property (JSON: user id to
    /// amount, a number with a fraction as PhotonShowManager.RecalculateRoundDebts reads it).
    /// </summary>
    public void AddRoundDebtForPlayer(PhotonPlayer player, int debt)
    {
        Dictionary<string, double> debts = new Dictionary<string, double>();
        string json = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.RoundDebts);
        if (!string.IsNullOrEmpty(json))
        {
            debts = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, double>>(json);
        }
        double current = 0;
        debts.TryGetValue(player.UserId, out current);
        debts[player.UserId] = current + debt;
        Debug.Log(string.Format("Round debt of {0}: {1}", player.NickName, debts[player.UserId]));
        PhotonUtility.SetRoomProperties(PhotonEnums.Room.RoundDebts, Newtonsoft.Json.JsonConvert.SerializeObject(debts));
    }

    #endregion

    #region Money

    public void AddChips(Vector3 position, int amount)
    {
        chipsOnTable += Math.Max(amount, 0);
    }

    public void RemoveChips(Vector3 position, int amount, bool bAnimate)
    {
        chipsOnTable = Math.Max(chipsOnTable - amount, 0);
    }

    /// <summary>The dealer's bank grows (or shrinks) by amount; every client shows it.</summary>
    public void AddBankMoney(int amount)
    {
        offlineBankMoney += amount;
        PhotonUtility.SetRoomProperties(PhotonEnums.Room.BankMoney, offlineBankMoney);
        UpdateOfflineMoney(offlineBankMoney);
        UpdateBankMoney();
    }

    /// <summary>Sends a change of the bank to the dealer, who keeps it.</summary>
    public void SendAddBankMoneyRPC(int amount)
    {
        PhotonPlayer dealer = GetDealerPlayer();
        if (dealer == null || dealer.IsLocal)
        {
            AddBankMoney(amount);
        }
        else
        {
            photonView.RPC("AddBankMoneyRPC", dealer, amount);
        }
    }

    /// <summary>The pot of the round: the bets that the seated players have put in.</summary>
    public void SetTotalBankMoney()
    {
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }
        int total = GetSortedPlayerList().Sum(p => PhotonUtility.GetPlayerProperties<int>(p, PhotonEnums.Player.CurBetMoney));
        PhotonUtility.SetRoomProperties(PhotonEnums.Room.BankMoney, total);
        UpdateBankMoney();
    }

    public void UpdateBankMoney()
    {
        photonView.RPC(PhotonEnums.RPC.UpdateBankMoneyRPC, PhotonTargets.All);
    }

    public IEnumerator UpdateBankMoneyWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        UpdateBankMoney();
    }

    /// <summary>
    /// Settles one player against the bank (Shan Koe Mee, Twenty-One, Koe Mee), on the master; the bet left
    /// the player's credits when it was placed. A winner gets the bet times its multiple plus one, no more
    /// than the bank and the bet, less the commission on what it gets unless VIP; a draw gets the bet back; a loser's
    /// bet goes to the bank, and against a dealer's multiple above one the loser pays the bet again for each
    /// extra multiple, no more than the credits it has left.
    /// </summary>
    public void AddWinningMoneyBankGame(PhotonPlayer player, PhotonPlayer dealer, bool bWon, bool bDraw, float delay)
    {
        StartCoroutine(AddWinningMoneyBankGameBehaviour(player, dealer, bWon, bDraw, delay));
    }

    private IEnumerator AddWinningMoneyBankGameBehaviour(PhotonPlayer player, PhotonPlayer dealer, bool bWon, bool bDraw, float delay)
    {
        yield return new WaitForSeconds(delay);
        int bet = PhotonUtility.GetPlayerProperties<int>(player, PhotonEnums.Player.CurBetMoney);
        if (bet <= 0)
        {
            // no bet on the table (none placed, given back, or settled already when the dealer caught the hand)
            yield break;
        }
        PhotonUtility.SetPlayerProperties(player, PhotonEnums.Player.CurBetMoney, 0);
        int bankMoney = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney);
        int multiple = Math.Max(PhotonUtility.GetPlayerProperties<int>(player, PhotonEnums.Player.Multiple), 1);
        int dealerMultiple = dealer != null ? Math.Max(PhotonUtility.GetPlayerProperties<int>(dealer, PhotonEnums.Player.Multiple), 1) : 1;
        int playerAmount = 0;
        int bankAmount = 0;
        if (bDraw)
        {
            playerAmount = bet;
        }
        else if (bWon)
        {
            int credit = Math.Min(bet * (multiple + 1), Math.Max(bankMoney, 0) + bet);
            GlobalVariables.finalCommision = PhotonUtility.GetPlayerProperties<bool>(player, PhotonEnums.Player.VIP) ? 0 : (int)(credit * GlobalVariables.commision);
            playerAmount = credit - GlobalVariables.finalCommision;
            bankAmount = -(credit - bet);
        }
        else
        {
            int extra = Math.Min(bet * (dealerMultiple - 1), Math.Max((int)PhotonUtility.GetPlayerProperties<long>(player, PhotonEnums.Player.Money), 0));
            playerAmount = -extra;
            bankAmount = bet + extra;
        }
        Debug.Log(string.Format("Round result: {0} [{1}] {2} x{3} against dealer {4} [{5}] {6} x{7}: {8}, bet {9}, player {10:+0;-0;0}, bank {11:+0;-0;0}",
            player.NickName, PhotonUtility.GetPlayerProperties<string>(player, PhotonEnums.Player.Cards).TrimEnd(','),
            PhotonUtility.GetPlayerProperties<int>(player, PhotonEnums.Player.Scores), multiple,
            dealer != null ? dealer.NickName : string.Empty, dealer != null ? PhotonUtility.GetPlayerProperties<string>(dealer, PhotonEnums.Player.Cards).TrimEnd(',') : string.Empty,
            dealer != null ? PhotonUtility.GetPlayerProperties<int>(dealer, PhotonEnums.Player.Scores) : 0, dealerMultiple,
            bDraw ? "draw" : (bWon ? "won" : "lost"), bet, playerAmount, bankAmount));
        SendMoney(player, dealer, playerAmount, bDraw ? "draw" : (bWon ? "won" : "lost"));
        if (bankAmount != 0)
        {
            SendAddBankMoneyRPC(bankAmount);
        }
    }

    /// <summary>
    /// Show, Texas Poker and Bu Gyi: the pot of the round goes to the best hand (the first of winnersList), less
    /// the commission unless VIP; the master pays it, every client shows it.
    /// </summary>
    public void AddWinningMoney(List<PokerHandComparer> winnersList)
    {
        if (winnersList == null || winnersList.Count == 0)
        {
            return;
        }
        PhotonPlayer winner = GetPhotonPlayerFromUserID(winnersList[0].userID);
        if (winner == null)
        {
            return;
        }
        int bankMoney = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney);
        int commission = PhotonUtility.GetPlayerProperties<bool>(winner, PhotonEnums.Player.VIP) ? 0 : (int)(bankMoney * GlobalVariables.commision);
        Debug.Log(string.Format("Round money: {0} wins the pot {1}, gets {2}", winner.NickName, bankMoney, bankMoney - commission));
        if (PhotonNetwork.isMasterClient)
        {
            SendMoney(winner, null, bankMoney - commission, "won");
        }
    }

    /// <summary>
    /// The dice table, on the master before the next round: the money of the round (RoundMoney) goes to its
    /// winners, WinnerCount of them, in equal shares, each less the commission unless VIP.
    /// </summary>
    protected void PayRoundMoney()
    {
        int roundMoney = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.RoundMoney);
        int winnerCount = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.WinnerCount);
        if (roundMoney > 0 && winnerCount > 0)
        {
            foreach (PhotonPlayer winner in roundWinners)
            {
                int share = roundMoney / winnerCount;
                int commission = PhotonUtility.GetPlayerProperties<bool>(winner, PhotonEnums.Player.VIP) ? 0 : (int)(share * GlobalVariables.commision);
                Debug.Log(string.Format("Round money: {0} of {1} wins {2}, gets {3}", winner.NickName, winnerCount, share, share - commission));
                SendMoney(winner, null, share - commission, "won");
            }
        }
        roundWinners.Clear();
    }

    /// <summary>Sends the money of the round to a player, who adds it to its credits and shows its result.</summary>
    protected void SendMoney(PhotonPlayer player, PhotonPlayer dealer, int amount, string result)
    {
        if (player.IsLocal)
        {
            AddWinningMoneyRPC(dealer, amount, result);
        }
        else
        {
            photonView.RPC("AddWinningMoneyRPC", player, dealer, amount, result);
        }
    }

    /// <summary>Each seat shows its own result against the dealer (won, lost or draw, and the multiple).</summary>
    public void ShowWinLostStatus(PhotonPlayer dealer)
    {
        if (dealer == null)
        {
            return;
        }
        switch (GlobalVariables.gameType)
        {
            case GameType.ShanKoeMee:
                AvaterManager.instance.CalculateWinLostShanKoeMee(dealer);
                break;
            case GameType.KoeMee:
                AvaterManager.instance.CalculateWinLostKoeMee(dealer);
                break;
            case GameType.Blackjack:
                AvaterManager.instance.CalculateWinLostBlackJack(dealer);
                break;
        }
    }

    /// <summary>
    /// At an early end of Show, Texas Poker or Bu Gyi (everybody else folded) the last player in the round takes
    /// what the pot holds, less the commission unless VIP.
    /// </summary>
    public void RefundRemainingMoney()
    {
        int bankMoney = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney);
        if (bankMoney <= 0)
        {
            return;
        }
        int commission = GlobalVariables.Player.isVIP() ? 0 : (int)(bankMoney * GlobalVariables.commision);
        Debug.Log(string.Format("Round money: {0} is the last in the round and takes the pot {1}, gets {2}", PhotonNetwork.player.NickName, bankMoney, bankMoney - commission));
        SendMoney(PhotonNetwork.player, null, bankMoney - commission, "won");
    }

    /// <summary>A round's scores go to the tournament's ranking (an empty id: the one the player takes part in).</summary>
    public void AddTournamentScores(string tournamentID, int scores)
    {
        PR_Tournament.AddScores(tournamentID, string.Empty, "mm", GlobalVariables.gameType.ToString(), scores, true, null);
    }

    protected int callbackUpdateCredits(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            Debug.Log("Credits now: " + PlayerUtility.GetPlayerCreditsLeft());
            PhotonUtility.SetPlayerProperties(PhotonNetwork.player, PhotonEnums.Player.Money, (long)PlayerUtility.GetPlayerCreditsLeft());
        }
        else
        {
            Debug.Log("Updating credits failed: " + www.error);
        }
        return 0;
    }

    #endregion

    #region Photon callbacks

    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        ResetIdleTime();
        Invoke("LogSeats", 0.5f);
        if (PhotonNetwork.isMasterClient)
        {
            CheckPlayersDelay();
        }
    }

    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        int slotIndex = PhotonUtility.GetPlayerProperties<int>(otherPlayer, PhotonEnums.Player.SlotIndex);
        RemovePlayerFromSlot(slotIndex);
    }

    public override void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
    {
        ResolveSlotConflict();
        LogSeats();
    }

    public override void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
    {
        LogSeats();
    }

    public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        if (PhotonNetwork.isMasterClient)
        {
            PhotonUtility.SetRoomProperties(PhotonEnums.Room.MasterClientID, PhotonNetwork.player.UserId);
            photonView.RPC("ShowChangedMasterClientRPC", PhotonTargets.All, newMasterClient);
        }
        LogSeats();
    }

    public override void OnLeftRoom()
    {
        seatedRoomName = null;
        lastSeatsLog = null;
        disconnectedPlayers.Clear();
    }

    #endregion
}
