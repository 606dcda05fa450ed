// The start: does the engine's part and no more. It fills the scene table, loads the first scene (the one
// holding SplashMenu), runs the frame loop in real time and leaves the log on standard output.
// Settings (environment): GAME_SERVER_URL, PHOTON_SERVER, PREFS_DIR, CONTROLLER_TYPE (Player | Bot), BOT_GAME,
// BOT_STAKE, RUN_SECONDS (how long to run; 0 or unset: until stopped).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Boot
{
	public const string FirstScene = "Splash";

	// scene name -> its objects, each given as the components it carries
	public static void FillScenes()
	{
		Host.Scenes = new Dictionary<string, Type[][]>
		{
			{ FirstScene, new[] { new[] { typeof(SplashMenu) }, new[] { typeof(GameResources) } } },
			{ "Menu", new[] { new[] { typeof(MainMenuManager) },
				new[] { typeof(Box_SSOLogin) }, new[] { typeof(Box_ProfileDetails) }, new[] { typeof(Box_MoreProfile) },
				new[] { typeof(PlayerInfoSetter) }, new[] { typeof(IconManager) },
				new[] { typeof(MenuPhotonNetworkManager) }, new[] { typeof(PhotonRoomInfoManager) }, new[] { typeof(RoomInfoManager) },
				new[] { typeof(AIGameController) }, new[] { typeof(Box_Cards) },
				new[] { typeof(MyConfigurationsManager) }, new[] { typeof(FacebookManager) }, new[] { typeof(AldaRex.PR_PromotionManager) },
				new[] { typeof(AldaRex.PR_PackageManager) }, new[] { typeof(AldaRex.PR_PushNotificationsManager) }, new[] { typeof(Box_BottomBar) },
				new[] { typeof(Box_TermsAndConditions) }, new[] { typeof(Box_HourlyChest) }, new[] { typeof(Box_ChatMessages) },
				new[] { typeof(Box_LeaderboardsFront) }, new[] { typeof(Box_DailyLoginBonus) }, new[] { typeof(Box_Download) },
				new[] { typeof(Box_Chat) }, new[] { typeof(Box_Dashboard) }, new[] { typeof(Box_CustomerService) },
				new[] { typeof(Box_ExploreChests) }, new[] { typeof(Box_MyProfileExtended) }, new[] { typeof(SettingsBox) },
				new[] { typeof(Box_EarnFreeCoins) }, new[] { typeof(Box_MoreGames) }, new[] { typeof(Box_Shop) }, new[] { typeof(Box_Special) },
				new[] { typeof(AldaRex.PR_IAPManager) }, new[] { typeof(Box_MyAvater) },
				new[] { typeof(Box_LeaderboardInfo) },
				// other players and chat
				new[] { typeof(Box_OtherPlayerProfile) }, new[] { typeof(Box_ShowOnlineStatus) }, new[] { typeof(Box_Report) },
				new[] { typeof(Box_CreditsTransfer) }, new[] { typeof(Box_BlockedPlayers) }, new[] { typeof(Box_SearchPlayers) },
				new[] { typeof(Box_Social) }, new[] { typeof(Box_PrivateChat) }, new[] { typeof(DalroMex.UI.Box_ChatList) },
				new[] { typeof(DalroMex.UI.Box_Stickers) }, new[] { typeof(Box_IngameChat), typeof(PhotonView) }, new[] { typeof(Box_Emojis) },
				new[] { typeof(EmojiManager) }, new[] { typeof(Box_MoreUserInfo) },
				new[] { typeof(Box_PhoneNumVerification) }, new[] { typeof(Box_ConfirmPayment) },
				new[] { typeof(Box_PromotionPackage) }, new[] { typeof(Box_PaymentProviders) }, new[] { typeof(Box_TopupCardPayment) }, new[] { typeof(Box_Easypoint) },
				new[] { typeof(Box_PhoneNumber) }, new[] { typeof(Box_WaitingSMS) }, new[] { typeof(Box_ExchangeWithGems) }, new[] { typeof(Box_ExchangeWithCoins) },
				new[] { typeof(Box_ExchangeWithBullets) }, new[] { typeof(Box_WithdrawFromBank) }, new[] { typeof(Box_CreateNewAuction) }, new[] { typeof(Box_CreateNewBid) },
				new[] { typeof(Box_SocialPostDetails) }, new[] { typeof(Box_TimelineMore) }, new[] { typeof(Box_NewPost) },
				new[] { typeof(Box_Comments) }, new[] { typeof(Box_NewsDetails) },
				// bonuses, referrals and gifts
				new[] { typeof(Box_DailyBonus) }, new[] { typeof(Box_BonusClaimed) }, new[] { typeof(Box_HourlyBonus) },
				new[] { typeof(Box_EnterReferralCode) }, new[] { typeof(Box_RefereeInfo) }, new[] { typeof(Box_Gifts) }, new[] { typeof(Box_ScratchCards) },
				new[] { typeof(Box_GiftDetails) }, new[] { typeof(Box_GiftPointsNeeded) }, new[] { typeof(Box_ClaimRewardPhoneBill) },
				new[] { typeof(Box_ClaimGifts) }, new[] { typeof(Box_ConfirmClaimBills) }, new[] { typeof(Box_ConfirmClaimGifts) },
				// competitions, quests, help, the games lists and the rest
				new[] { typeof(Box_TournamentInfo) }, new[] { typeof(Box_BossFight) }, new[] { typeof(Box_BossFightDetails) },
				new[] { typeof(Box_BossFightInvites) }, new[] { typeof(Box_ItemReceived) }, new[] { typeof(Box_ShowRules) }, new[] { typeof(Box_Help) },
				new[] { typeof(Box_HelpDetails) }, new[] { typeof(Box_SendCode) }, new[] { typeof(Box_MyGames) }, new[] { typeof(Box_LevelUp) },
				new[] { typeof(Box_Summary) }, new[] { typeof(LoadingBox) }, new[] { typeof(CheatDetector) }, new[] { typeof(IngameMenuManager) },
				// the clan boxes
				new[] { typeof(Box_CreateClan) }, new[] { typeof(Box_ChooseClanLogo) }, new[] { typeof(Box_DonateToClan) },
				new[] { typeof(Box_ClanChat) }, new[] { typeof(Box_ClanSearch) }, new[] { typeof(Box_Members) }, new[] { typeof(Box_ClanRequests) },
				new[] { typeof(Box_CheckClanRequests) },
				// the lobby: stakes, private rooms, the friends' chat and its invitations
				new[] { typeof(Box_ChooseDifficulty) }, new[] { typeof(Box_CreateNewPrivateRoom) }, new[] { typeof(PhotonChatUI.ChatManager) },
				new[] { typeof(Box_RequestJoin) },
				// a table (the game managers come onto PhotonRoomInfoManager's object): the seats, cards, chips and boxes
				new[] { typeof(AvaterManager) }, new[] { typeof(ChipsManager) }, new[] { typeof(AvaterCardManager) }, new[] { typeof(CardsManager) },
				new[] { typeof(CardsTexasManager) }, new[] { typeof(DiceManager) }, new[] { typeof(Box_InternetSignal) }, new[] { typeof(Box_BetWindow) },
				new[] { typeof(Box_CardDecisionDealer) }, new[] { typeof(Box_CatchDraw) },
				new[] { typeof(Box_ShowRaise) }, new[] { typeof(Box_DiceBet) }, new[] { typeof(Box_MasterClientChanged) }, new[] { typeof(Box_NewDealer) },
				new[] { typeof(Box_Pause) }, new[] { typeof(Box_PlayerConnected) }, new[] { typeof(Box_PlayerScore) }, new[] { typeof(Box_RoundRestart) },
				new[] { typeof(Box_Status) }, new[] { typeof(Box_ViewCard) }, new[] { typeof(Box_WaitingNextRound) }, new[] { typeof(Box_WaitingPlayers) },
				new[] { typeof(Box_WarningCall) }, new[] { typeof(Box_Winner) }, new[] { typeof(Box_WonBank) } } },
			{ "Game_Roulette", new[] { new[] { typeof(RouletteHUDMenu) }, new[] { typeof(Box_Pause) }, new[] { typeof(RouletteWheel) }, new[] { typeof(RouletteBall) },
				new[] { typeof(RouletteCameraManager) }, new[] { typeof(Box_RouletteWinner) }, new[] { typeof(Box_RouletteLoser) } } },
			{ "Game_Slot", new[] { new[] { typeof(Box_SlotWinner) } } },
		};
	}

	// The dashboard's tabs: children of Box_Dashboard, switched off until their tab button switches them on, each
	// with the prefab of its list's cells where a cell class of the game shows its rows (else a plain cell).
	static readonly Type[][] DashboardTabs =
	{
		new[] { typeof(Box_Timeline), typeof(PR_TimelineItem) }, new[] { typeof(Box_FriendsTimeline), typeof(PR_TimelineItem) },
		new[] { typeof(Box_Notifications), typeof(NotificationItem) }, new[] { typeof(Box_AllNews), typeof(NewsItem) },
		new[] { typeof(Box_LocalNews), typeof(NewsItem) }, new[] { typeof(Box_InternationalNews), typeof(NewsItem) },
		new[] { typeof(Box_CustomiseNews) }, new[] { typeof(Box_AllGames), typeof(GameItem) }, new[] { typeof(Box_PromotedGames), typeof(GameItem) },
		new[] { typeof(Box_ClanMy) }, new[] { typeof(Box_Referral_Players) }, new[] { typeof(Box_Referral_Sales) }, new[] { typeof(Box_Referral_Claims) },
		new[] { typeof(Box_Search) },
	};

	static void AddDashboardTabs(Scene scene, LoadSceneMode mode)
	{
		Box_Dashboard dashboard = UnityEngine.Object.FindObjectOfType<Box_Dashboard>();
		if (dashboard == null)
			return;
		foreach (Type[] tab in DashboardTabs)
		{
			GameObject go = new GameObject(tab[0].Name);
			go.SetActive(false);
			go.transform.SetParent(dashboard.transform, false);
			DashboardBox box = (DashboardBox)go.AddComponent(tab[0]);
			if (tab.Length < 2)
				continue;
			GameObject cell = new GameObject(tab[1].Name);
			cell.SetActive(false);
			cell.transform.SetParent(go.transform, false);
			box.cellViewPrefab = (EnhancedScrollerCellViewItem)cell.AddComponent(tab[1]);
		}
	}

	// Box_Social's panels: its friends, requests and Facebook tabs, switched off until their toggle is chosen.
	static void AddSocialTabs(Scene scene, LoadSceneMode mode)
	{
		Box_Social social = UnityEngine.Object.FindObjectOfType<Box_Social>();
		if (social == null)
			return;
		GameObject[] tabs = new GameObject[3];
		Type[] types = { typeof(Box_Friends), typeof(Box_FriendRequests), typeof(Box_FacebookFriends) };
		for (int i = 0; i < tabs.Length; i++)
		{
			tabs[i] = new GameObject(types[i].Name);
			tabs[i].SetActive(false);
			tabs[i].transform.SetParent(social.transform, false);
			tabs[i].AddComponent(types[i]);
		}
		social.objFriends = tabs[0];
		social.objRequests = tabs[1];
		social.objFacebook = tabs[2];
	}

	// Box_ChooseDifficulty's stake buttons, each with its amount: the minimum bet is five times it, or the amount
	// itself at Show, Show all-in and Texas Poker.
	static readonly int[] Stakes = { 20, 50, 100, 200, 500, 1000 };

	static void SetStakes(Scene scene, LoadSceneMode mode)
	{
		Box_ChooseDifficulty box = UnityEngine.Object.FindObjectOfType<Box_ChooseDifficulty>();
		if (box == null)
			return;
		for (int i = 0; i < box.betAmountButtons.Length && i < Stakes.Length; i++)
			box.betAmountButtons[i].betAmount = Stakes[i];
	}

	// The roulette table's bets under RouletteHUDMenu's table: zero and the numbers in three rows of twelve, red and
	// black below them, a column (2 to 1) at the end of each row.
	static void AddRouletteBets(Scene scene, LoadSceneMode mode)
	{
		RouletteHUDMenu hud = UnityEngine.Object.FindObjectOfType<RouletteHUDMenu>();
		if (hud == null)
			return;
		for (int n = 0; n <= 36; n++)
			AddRouletteBet(hud, n.ToString(), RouletteBetType.Number, n, n == 0 ? new Vector3(-60, 60) : new Vector3((n - 1) / 3 * 60, (n - 1) % 3 * 60));
		AddRouletteBet(hud, "Red", RouletteBetType.Red, 0, new Vector3(240, -60));
		AddRouletteBet(hud, "Black", RouletteBetType.Black, 0, new Vector3(420, -60));
		AddRouletteBet(hud, "TwoToOne01", RouletteBetType.TwoToOne01, 0, new Vector3(720, 120));
		AddRouletteBet(hud, "TwoToOne02", RouletteBetType.TwoToOne02, 0, new Vector3(720, 60));
		AddRouletteBet(hud, "TwoToOne03", RouletteBetType.TwoToOne03, 0, new Vector3(720, 0));
	}

	static void AddRouletteBet(RouletteHUDMenu hud, string id, RouletteBetType type, int number, Vector3 pos)
	{
		GameObject go = new GameObject("Bet_" + id);
		go.transform.SetParent(hud.TableLayout, false);
		RouletteBetButton button = go.AddComponent<RouletteBetButton>();
		button.ButtonID = id;
		button.betTypes = new[] { type };
		button.number = number;
		button.finalPos = pos;
	}

	// The dice table's three dice under DiceManager: bodies that a roll throws, each with its look.
	static void AddDice(Scene scene, LoadSceneMode mode)
	{
		DiceManager diceManager = UnityEngine.Object.FindObjectOfType<DiceManager>();
		if (diceManager == null)
			return;
		foreach (Dice placeholder in diceManager.dices)
			UnityEngine.Object.Destroy(placeholder.gameObject);
		diceManager.dices = new Dice[3];
		// the dice side by side on the table, the board (diceCarrom) they are thrown to ahead of them; a die's
		// place is its parent (Dice.Reset puts it back there)
		diceManager.diceCarrom.localPosition = new Vector3(0, 0, 6);
		for (int i = 0; i < diceManager.dices.Length; i++)
		{
			GameObject place = new GameObject("DicePlace" + (i + 1));
			place.transform.SetParent(diceManager.transform, false);
			place.transform.localPosition = new Vector3(i - 1, 0, 0);
			GameObject die = new GameObject("Dice" + (i + 1), typeof(Rigidbody), typeof(MeshRenderer));
			die.transform.SetParent(place.transform, false);
			diceManager.dices[i] = die.AddComponent<Dice>();
		}
	}

	// Box_CreateClan's logo before one is chosen: the first of Box_ChooseClanLogo's default logos, as the prefab has it.
	static void SetClanLogo(Scene scene, LoadSceneMode mode)
	{
		Box_CreateClan create = UnityEngine.Object.FindObjectOfType<Box_CreateClan>();
		if (create != null)
			create.imgIcon.sprite = UnityEngine.Object.FindObjectOfType<Box_ChooseClanLogo>().defaultLogos[0];
	}

	// One call that starts a client: the scene table and the first scene. The caller runs the frame loop.
	public static void Start()
	{
		FillScenes();
		SceneManager.sceneLoaded -= AddDashboardTabs;
		SceneManager.sceneLoaded += AddDashboardTabs;
		SceneManager.sceneLoaded -= AddSocialTabs;
		SceneManager.sceneLoaded += AddSocialTabs;
		SceneManager.sceneLoaded -= SetStakes;
		SceneManager.sceneLoaded += SetStakes;
		SceneManager.sceneLoaded -= AddRouletteBets;
		SceneManager.sceneLoaded += AddRouletteBets;
		SceneManager.sceneLoaded -= AddDice;
		SceneManager.sceneLoaded += AddDice;
		SceneManager.sceneLoaded -= SetClanLogo;
		SceneManager.sceneLoaded += SetClanLogo;
		SceneManager.LoadScene(FirstScene);
	}

	public static void Main(string[] args)
	{
		Start();
		float seconds;
		float.TryParse(Environment.GetEnvironmentVariable("RUN_SECONDS"), out seconds);
		Host.RunRealtime(seconds);
		Host.Quit();
	}
}
