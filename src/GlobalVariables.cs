using System;
using System.Collections;
using UnityEngine;
using AldaRex;

/// <summary>
/// The client's shared state between menus, boxes and game scenes. Each client is its own process, so
/// these statics are per client.
/// </summary>
public static class GlobalVariables
{
	// who drives this client: the setting CONTROLLER_TYPE (Player | Bot), Player when unset
	public static ControllerType controllerType = GetControllerTypeFromSetting();

	public static GameType gameType = GameType.ShanKoeMee;
	public static MenuType lastMenu = MenuType.MainMenu;

	public static PR_Player Player = null;
	public static PR_User User = null;
	public static bool bAuthorised = false;

	// the last level score posted (PR_LevelScore), kept for the offline cache if the post fails
	public static string type = string.Empty;
	public static Hashtable custom_data = new Hashtable();

	public static int MinBetAmount = 0;
	public static bool bIsCoins = true;
	public static float commision = 0f;
	public static int finalCommision = 0;

	public static bool bInGame = false;
	public static bool bShowingPopupBox = false;
	// a news tab skips its next reload (an article was opened from it)
	public static bool bDontRefresh = false;

	// a table: the gift picked to send to a seat, leaving after this round, the money of the round
	public static PR_IngameGift ingameGift = null;
	public static bool bQuitOnNextRound = false;
	public static int playerBetMoney = 0;
	public static int moneyPaidForTheRound = 0;
	public static bool hasDebtForRound = false;
	public static int curBetAmount = 0;
	public static bool bShowAds = false;
	public static bool bShowPhotonDebug = false;

	// the roulette table's numbers (RouletteHUDMenu.AssignNumbers): its three columns, red and black
	public static System.Collections.Generic.List<int> twoToOne01 = new System.Collections.Generic.List<int>();
	public static System.Collections.Generic.List<int> twoToOne02 = new System.Collections.Generic.List<int>();
	public static System.Collections.Generic.List<int> twoToOne03 = new System.Collections.Generic.List<int>();
	public static System.Collections.Generic.List<int> redNumbers = new System.Collections.Generic.List<int>();
	public static System.Collections.Generic.List<int> blackNumbers = new System.Collections.Generic.List<int>();

	public static ExitGames.Client.Photon.Hashtable roomData = new ExitGames.Client.Photon.Hashtable();
	public static RoomOptions roomOptions = new RoomOptions();
	public static EnvironmentType environment = EnvironmentType.Public;
	public static bool bLobbyRoomOwner = false;
	public static bool bPlayingWithFriends = false;
	// the lobby: the way to a table picked on a stake (a private room, or playing with friends), and the friend
	// whose invitation was accepted, and his room until the main menu joins it
	public static bool bPrivateRoomChosen = false;
	public static bool bPlayWithFriendsChosen = false;
	public static PR_Player sender = null;
	public static string senderRoomName = string.Empty;
	public static Hashtable avaters_data = new Hashtable();

	// the main menu's application check (MyMainMenu.callbackAppInfo): done once a session
	public static bool bUpdatedChecked = false;
	public static string curPromotionID = string.Empty;
	public static Newtonsoft.Json.Linq.JObject daily_bonus = new Newtonsoft.Json.Linq.JObject();
	public static Newtonsoft.Json.Linq.JObject hourly_bonus = new Newtonsoft.Json.Linq.JObject();
	public static Newtonsoft.Json.Linq.JObject daily_quest = new Newtonsoft.Json.Linq.JObject();
	public static DateTime daily_bonus_time;
	public static DateTime hourly_bonus_time;
	public static DateTime daily_quest_time;
	// the time left before the daily bonus, as the server's "not yet" answer gives it
	public static string dailyLoginBonusTime = string.Empty;
	public static Newtonsoft.Json.Linq.JArray dataArrayBossFights = new Newtonsoft.Json.Linq.JArray();
	public static Newtonsoft.Json.Linq.JArray dataArrayClanWars = new Newtonsoft.Json.Linq.JArray();
	public static Newtonsoft.Json.Linq.JArray dataArrayTournaments = new Newtonsoft.Json.Linq.JArray();
	public static Newtonsoft.Json.Linq.JArray dataArrayClaimableItems = new Newtonsoft.Json.Linq.JArray();
	public static Newtonsoft.Json.Linq.JArray dataArrayDailyQuests = new Newtonsoft.Json.Linq.JArray();
	public static int timeElapsedInSeconds = 0;
	// the game picked on the main menu is Show played all-in
	public static bool bAllIn = false;
	// the tournaments, clan wars and boss fights of the leaderboards menu, in that order
	public static System.Collections.Generic.List<PR_Leaderboard> leaderboardsList = new System.Collections.Generic.List<PR_Leaderboard>();
	// a payment under way: the store item or promotion bought, and for carrier billing the number charged and the amount
	public static IAPItem iapItem = null;
	public static PR_Promotion promotion = null;
	public static Telecom telecom = new Telecom();
	public static int paymentAmount = 0;
	// the number being verified through Account Kit (Box_PhoneNumber)
	public static string verifyingPhoneNum = string.Empty;
	// the tournament selected on the tournament menu, the one-time tournament paid for, the boss fight shown
	public static PR_Leaderboard tournament = null;
	public static PR_Leaderboard playing_tournament = null;
	public static PR_BossFight bossFight = null;

	static ControllerType GetControllerTypeFromSetting()
	{
		string setting = Environment.GetEnvironmentVariable("CONTROLLER_TYPE");
		ControllerType type;
		if (!string.IsNullOrEmpty(setting) && Enum.TryParse(setting, true, out type))
			return type;
		return ControllerType.Player;
	}

	// the game of a room property (PhotonEnums.GameType strings) or of an enum name
	public static GameType GetGameTypeFromString(string strGameType)
	{
		switch (strGameType)
		{
		case "shan_koe_mee": return GameType.ShanKoeMee;
		case "blackjack":
		case "twenty_one": return GameType.Blackjack;
		case "koe_mee": return GameType.KoeMee;
		case "buu_gyee": return GameType.BuuGyi;
		case "show": return GameType.Show;
		case "texas_poker": return GameType.TexasPoker;
		case "dice_traditional": return GameType.DiceTraditional;
		case "dice_international": return GameType.DiceInternational;
		case "slot": return GameType.Slot;
		case "roulette": return GameType.Roulette;
		}
		GameType type;
		if (!string.IsNullOrEmpty(strGameType) && Enum.TryParse(strGameType, true, out type))
			return type;
		return GameType.ShanKoeMee;
	}
}
