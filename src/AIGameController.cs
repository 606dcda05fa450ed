using System;
using System.Collections;
using UnityEngine;
using AldaRex;

/// <summary>
/// Drives a bot client (GlobalVariables.controllerType == ControllerType.Bot) to a table: it signs in
/// like a player, connects to the realtime server and quick-joins (or creates) a room of the game and
/// the minimum bet that the settings BOT_GAME and BOT_STAKE name. At the table the bot plays through
/// the same boxes as a player. A player client leaves it idle.
/// </summary>
public class AIGameController : MonoBehaviour
{
    private static AIGameController s_Instance = null;

    public static AIGameController instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(AIGameController)) as AIGameController;

                if (s_Instance == null)
                    Debug.Log("Could not locate an AIGameController object. \n You have to have exactly one AIGameController in the scene.");
            }
            return s_Instance;
        }
    }

    // The bundle version that a bot's rooms carry.
    public int bundle_code;
    public float loginTimeout = 10f;

    private bool bJoining = false;

    void OnApplicationQuit()
    {
        s_Instance = null;
    }

    void Start()
    {
        bundle_code = PR_Config.instance.curBundleVersion;
        if (GlobalVariables.controllerType == ControllerType.Bot)
        {
            StartCoroutine(GoToTable());
        }
    }

    /// <summary>A bot leaves the table when its credits no longer cover three bets.</summary>
    public bool AIShouldQuit()
    {
        if (GlobalVariables.controllerType != ControllerType.Bot || GlobalVariables.Player == null)
        {
            return false;
        }
        return GlobalVariables.Player.credits < GlobalVariables.MinBetAmount * 3;
    }

    private IEnumerator GoToTable()
    {
        GameType gameType;
        int stake;
        if (!ReadSettings(out gameType, out stake))
        {
            yield break;
        }
        Debug.Log(string.Format("Bot: going to a {0} table of minimum bet {1}", gameType, stake));

        // Sign in like a player (the menu may have started it already).
        float waited = 0;
        bool bLoginSent = false;
        while (!PR_User.LoggedIn)
        {
            if (!bLoginSent && waited >= 1f)
            {
                bLoginSent = true;
                Debug.Log("Bot: signing in");
                AldaRex.AldaRex.LoginWithFacebook();
            }
            if (waited >= loginTimeout && bLoginSent)
            {
                Debug.Log("Bot: sign-in did not finish");
                bLoginSent = false;
                waited = 0;
            }
            waited += 0.5f;
            yield return new WaitForSeconds(0.5f);
        }

        // Connect and wait for the lobby, which the room matching needs.
        waited = 0;
        while (!PhotonNetwork.insideLobby)
        {
            if (!PhotonNetwork.connected && PhotonNetwork.connectionState != ConnectionState.Connecting && waited % 5f == 0)
            {
                MenuPhotonNetworkManager.instance.Connect();
            }
            waited += 0.5f;
            yield return new WaitForSeconds(0.5f);
        }

        // The main menu's application check brings the table settings (the commission) first.
        while (!GlobalVariables.bUpdatedChecked)
        {
            yield return new WaitForSeconds(0.5f);
        }

        // Bots started together would all miss a room and each create one: they look at different moments.
        yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 2f));

        if (bJoining || PhotonNetwork.room != null)
        {
            yield break;
        }
        bJoining = true;
        GlobalVariables.gameType = gameType;
        GlobalVariables.MinBetAmount = stake;
        GlobalVariables.bIsCoins = true;
        PhotonRoomInfoManager.instance.InitialiseCardGameScripts();
        RoomInfoManager.instance.JoinRandomRoom(EnvironmentType.Public, false, 0);
    }

    private static bool ReadSettings(out GameType gameType, out int stake)
    {
        string game = Environment.GetEnvironmentVariable("BOT_GAME");
        string strStake = Environment.GetEnvironmentVariable("BOT_STAKE");
        gameType = GameType.ShanKoeMee;
        stake = 0;
        if (string.IsNullOrEmpty(game) || !Enum.TryParse<GameType>(game, true, out gameType))
        {
            Debug.Log("Bot: BOT_GAME does not name a game: " + game);
            return false;
        }
        if (!PhotonRoomInfoManager.HasTableManager(gameType))
        {
            Debug.Log("Bot: " + gameType + " is not played at a table (it has no table manager): the bot does not sit");
            return false;
        }
        if (!int.TryParse(strStake, out stake) || stake <= 0)
        {
            Debug.Log("Bot: BOT_STAKE is not a minimum bet: " + strStake);
            return false;
        }
        return true;
    }
}
