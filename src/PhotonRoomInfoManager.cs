using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Menu-scene object that holds the table manager of the game being joined, counts the players of the
/// listed rooms by game and shows the stake of the joined room.
/// </summary>
public class PhotonRoomInfoManager : MonoBehaviour
{
    private static PhotonRoomInfoManager s_Instance = null;

    public static PhotonRoomInfoManager instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(PhotonRoomInfoManager)) as PhotonRoomInfoManager;

                if (s_Instance == null)
                    Debug.Log("Could not locate an PhotonRoomInfoManager object. \n You have to have exactly one PhotonRoomInfoManager in the scene.");
            }
            return s_Instance;
        }
    }

    public static PhotonRoomInfoManager Instance
    {
        get { return instance; }
    }

    public Text txtBetAmount;

    void OnApplicationQuit()
    {
        s_Instance = null;
    }

    // The table manager of each game, by class name. A game whose manager is not built yet gets the
    // base manager, which seats the players.
    private static readonly Dictionary<GameType, string> managerNames = new Dictionary<GameType, string>
    {
        { GameType.ShanKoeMee, "PhotonShanKoeMeeManager" },
        { GameType.Blackjack, "PhotonBlackjackManager" },
        { GameType.KoeMee, "PhotonKoeMeeGameManager" },
        { GameType.Show, "PhotonShowManager" },
        { GameType.Show_AllIns, "PhotonShowManager" },
        { GameType.TexasPoker, "PhotonTexasPokerManager" },
        { GameType.TexasPoker_AllIns, "PhotonTexasPokerManager" },
        { GameType.BuuGyi, "PhotonBuGyeeGameManager" },
        { GameType.DiceTraditional, "PhotonDiceGameManager" },
        { GameType.DiceInternational, "PhotonDiceGameManager" },
    };

    /// <summary>Whether the game is played at a table of the realtime server, with a table manager of its own.</summary>
    public static bool HasTableManager(GameType gameType)
    {
        return managerNames.ContainsKey(gameType);
    }

    /// <summary>Puts the table manager of GlobalVariables.gameType on this object, in place of any other.</summary>
    public void InitialiseCardGameScripts()
    {
        RemoveCardGameScripts();

        Type managerType = null;
        string managerName;
        if (managerNames.TryGetValue(GlobalVariables.gameType, out managerName))
        {
            managerType = typeof(PhotonNetworkManager).Assembly.GetType(managerName);
        }
        if (managerType == null || !typeof(PhotonNetworkManager).IsAssignableFrom(managerType))
        {
            managerType = typeof(PhotonNetworkManager);
        }
        gameObject.AddComponent(managerType);
        Debug.Log("Table manager for " + GlobalVariables.gameType + ": " + managerType.Name);
    }

    public void RemoveCardGameScripts()
    {
        foreach (PhotonNetworkManager manager in GetComponents<PhotonNetworkManager>())
        {
            Destroy(manager);
        }
        // The view is numbered after the manager it serves, so a new manager gets a new view.
        PhotonView view = GetComponent<PhotonView>();
        if (view != null)
        {
            Destroy(view);
        }
    }

    public int GetPlayersCount(GameType gameType)
    {
        return CountPlayers(gameType, null);
    }

    public int GetPlayersCount(GameType gameType, EnvironmentType environmentType)
    {
        return CountPlayers(gameType, environmentType.ToString());
    }

    // The players of the listed rooms of a game (and environment). Rooms name their game either by the
    // GameType name or by its PhotonEnums.GameType string.
    private int CountPlayers(GameType gameType, string environment)
    {
        int count = 0;
        foreach (RoomInfo roomInfo in PhotonNetwork.GetRoomList())
        {
            string roomGameType = PhotonUtility.ParseString(roomInfo.CustomProperties, PhotonEnums.Room.GameType);
            if (roomGameType == null || GlobalVariables.GetGameTypeFromString(roomGameType) != gameType)
            {
                continue;
            }
            if (environment != null && PhotonUtility.ParseString(roomInfo.CustomProperties, PhotonEnums.Room.Environment) != environment)
            {
                continue;
            }
            count += roomInfo.PlayerCount;
        }
        return count;
    }

    /// <summary>Shows the stake of the joined room: its minimum bet, in coins or gems.</summary>
    public void AssignBetText()
    {
        int minimumBet = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.MinimumBet);
        string betType = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.BetType);
        if (string.IsNullOrEmpty(betType))
        {
            betType = GlobalVariables.bIsCoins ? "coins" : "gems";
        }
        string text = string.Format("{0} {1}", minimumBet, betType);
        if (txtBetAmount != null)
        {
            txtBetAmount.text = text;
        }
        Debug.Log(string.Format("Table {0}: {1}, minimum bet {2}", PhotonNetwork.room != null ? PhotonNetwork.room.Name : string.Empty, GlobalVariables.gameType, text));
    }
}
