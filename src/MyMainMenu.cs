/*
 * Drives the lobby's main menu: it wires its buttons to handler methods, subscribes to network,
 * account and room events while enabled, and on each SetupMenu shows the side boxes, resets daily
 * quests when a new day has begun, and connects to Photon or refreshes friends if already
 * connected. One second after setup it shows the player's rank and, once per session, downloads
 * application info that fills shared GlobalVariables and starts a per-second elapsed-time counter.
 * Game buttons go through GoToGame, which needs a Photon connection and a logged-in user before
 * opening game selection. Message box answers come back through onMessageBoxOKClicked as the
 * integer codes given when each box was shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;
using AldaRex;

public class MyMainMenu : Menu
{
    /// <summary>
    /// Cached scene instance, filled lazily by the instance getter and cleared in
    /// OnApplicationQuit.
    /// </summary>
    private static MyMainMenu s_Instance = null;

    public UI_Button btnCoins;
    public UI_Button btnGems;
    public UI_Button btnSettings;
    public UI_Button btnHelp;
    public UI_Button btnFreeCoins;
    public UI_Button btnSocialRooms;
    public UI_Button btnTournaments;
    public UI_Button btnRewards;
    public UI_Button btnMyProfile;
    public UI_Button btnTexasPoker;
    public UI_Button btnTwentyOne;
    public UI_Button btnBuuGyi;
    public UI_Button btnMoreGames;
    public UI_Button btnPrivateRooms;
    public GameObject objAIIcon;
    public Transform objGameLogo;
    public FontSelector txtPlayers;
    public FontSelector txtRank;
    public FontSelector txtPlayersPoker;
    public FontSelector txtPlayersTwentyOne;
    public FontSelector txtPlayersBuGyi;
    public FontSelector txtPlayersKoeMee;
    public UnityEngine.UI.Image imgIconRank;
    public Sprite[] ranks;
    public Transform[] objStars;

    private bool bMessageBoxShowing = false;
    private bool bSharing = false;
    private bool bPlaying = false;
    private int curAvaterIndex = 0;
    private bool bInitialised = false;


    public static MyMainMenu instance
    {
        get
        {
            // The scene search runs only while nothing is cached; after a hit the same object is
            // returned without searching again, and a miss logs and returns null.
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(MyMainMenu)) as MyMainMenu;
                if (s_Instance == null)
                    Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
            }
            return s_Instance;
        }
    }

    void OnApplicationQuit()
    {
        // release reference on exit
        s_Instance = null;
    }

    protected override void Started()
    {
        base.Started();
        objAIIcon.SetActive(false);
        // The second argument names the handler method on this object as a string, so renaming a
        // handler such as onCoins also needs the matching string changed here.
        btnCoins.AddEventListener(gameObject, "onCoins", "onSelectionChanged");
        btnGems.AddEventListener(gameObject, "onGems", "onSelectionChanged");
        btnSettings.AddEventListener(gameObject, "onSettings", "onSelectionChanged");
        btnHelp.AddEventListener(gameObject, "onHelp", "onSelectionChanged");
        btnFreeCoins.AddEventListener(gameObject, "onFreeCoins", "onSelectionChanged");
        btnSocialRooms.AddEventListener(gameObject, "onSocialRooms", "onSelectionChanged");
        btnTournaments.AddEventListener(gameObject, "onTournaments", "onSelectionChanged");
        btnRewards.AddEventListener(gameObject, "onRewards", "onSelectionChanged");
        btnPrivateRooms.AddEventListener(gameObject, "onPrivateRooms", "onSelectionChanged");
        btnMyProfile.AddEventListener(gameObject, "onMyProfile", "onSelectionChanged");

        btnTexasPoker.AddEventListener(gameObject, "onTexasPoker", "onSelectionChanged");
        btnTwentyOne.AddEventListener(gameObject, "onTwentyOne", "onSelectionChanged");
        btnBuuGyi.AddEventListener(gameObject, "onBuuGyi", "onSelectionChanged");
        btnMoreGames.AddEventListener(gameObject, "onMoreGames", "onSelectionChanged");
    }

    protected override void OnScriptEnable()
    {
        base.OnScriptEnable();
        // Every subscription here has a matching removal in OnScriptDisable; without it, enabling
        // the menu again would attach a second copy of each handler.
        Photon_Events.onPhotonNetworkConnected += onPhotonNetworkConnected;
        PR_Events.onUserRegistered += onUserRegistered;
        PR_Events.onUserAuthorised += onUserAuthorised;
        PR_Events.OnAndroidPermissionCallback += OnAndroidPermissionCallback;
        PR_Events.inviteAccepted += inviteAccepted;
        Messenger<bool>.AddListener("RoomInfoUpdated", RoomInfoUpdated);
        Messenger<bool>.AddListener("OnConfigurationsUpdated", OnConfigurationsUpdated);
    }

    protected override void OnScriptDisable()
    {
        base.OnScriptDisable();
        Photon_Events.onPhotonNetworkConnected -= onPhotonNetworkConnected;
        PR_Events.onUserRegistered -= onUserRegistered;
        PR_Events.onUserAuthorised -= onUserAuthorised;
        PR_Events.OnAndroidPermissionCallback -= OnAndroidPermissionCallback;
        PR_Events.inviteAccepted -= inviteAccepted;
        Messenger<bool>.RemoveListener("RoomInfoUpdated", RoomInfoUpdated);
        Messenger<bool>.RemoveListener("OnConfigurationsUpdated", OnConfigurationsUpdated);
    }

    public override void Hide()
    {
        base.Hide();
        // These two boxes are shown by SetupMenu, so hiding the menu hides them too.
        Box_ChatMessages.instance.Hide();
        Box_LeaderboardsFront.instance.Hide();
    }

    public override void SetupMenu()
    {
        // In bot control mode the AI icon is shown and the bottom bar buttons are turned off; the
        // icon is still set on every call so a later player session hides it again.
        if (GlobalVariables.controllerType == ControllerType.Bot)
        {
            objAIIcon.SetActive(true);
            Box_BottomBar.instance.DeActivateButtons();
        }
        else
        {
            objAIIcon.SetActive(false);
        }

        base.SetupMenu();
        // Everything below needs a logged-in user, so a guest stops after the base setup.
        if (!PR_User.LoggedIn)
            return;
        if (!PR_Profile.IsTermsAndConditionsShowed && GlobalVariables.controllerType == ControllerType.Player)
            Box_TermsAndConditions.instance.Show();

        Box_HourlyChest.instance.CheckBonus();
        Box_MyAvater.instance.Hide();
        Box_ChatMessages.instance.Show();
        Box_LeaderboardsFront.instance.Show();
        PR_PromotionManager.instance.ShowPromotion();

        // bInitialised limits the daily quest check to the first setup of this instance; later
        // returns to the menu skip it.
        if (!bInitialised)
        {
            // Quest window runs from local midnight to 23:59 of today; the stored end time is
            // written with the invariant culture's format and parsed back the same way.
            DateTime todaysDate = DateTime.Now.Date;
            System.DateTime currentDate = new System.DateTime(todaysDate.Year, todaysDate.Month, todaysDate.Day);
            System.DateTime endDate = currentDate.AddHours(23).AddMinutes(59);

            // An empty stored end time means no quest window was ever written, so quests are reset
            // and today's window is stored.
            if (PR_Profile.LastDailyQuestEndTime == string.Empty)
            {
                DailyQuestManager.ResetDailyQuests();
                PR_Profile.LastDailyQuestEndTime = endDate.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                DateTime endTime = DateTime.Parse(PR_Profile.LastDailyQuestEndTime, System.Globalization.CultureInfo.InvariantCulture);
                // currentDate is today's midnight and endTime is 23:59 of the stored day, so the
                // gap is positive only on a later day: stored end at 23:59 yesterday gives 60
                // seconds and a reset, while stored end at 23:59 today gives a negative gap and no
                // reset.
                TimeSpan difference = currentDate - endTime;
                double secondsDifference = difference.TotalSeconds;
                if (secondsDifference > 0)
                {
                    DailyQuestManager.ResetDailyQuests();
                    PR_Profile.LastDailyQuestEndTime = endDate.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
            }

            bInitialised = true;
        }

        // Starts the friend-count loop, which keeps running until DestroyMenu stops all
        // coroutines.
        StartCoroutine(UpdateFriendCount());
        bPlaying = false;

        // A pending promotion is shown once and then cleared so the next setup does not show it
        // again.
        if (GlobalVariables.curPromotionID != string.Empty)
        {
            PR_PackageManager.instance.ShowPromotionPackage(GlobalVariables.curPromotionID);
            GlobalVariables.curPromotionID = string.Empty;
        }

        ConfigurationsManager.instance.DownloadLatestConfigurations();
        // Runs CheckAppFirstTime one second later, which shows the rank and may start the
        // application info download.
        Invoke("CheckAppFirstTime", 1.0f);

        // When offline, the busy box stays up until onPhotonNetworkConnected hides it; the user id
        // is set as Photon auth before connecting.
        if (PhotonNetwork.connected == false)
        {
            BusyIndicatorBox.instance.Show();

            PhotonNetwork.AuthValues = new AuthenticationValues(GlobalVariables.Player.user_id);
            MenuPhotonNetworkManager.instance.Connect();
        }
        else
        {
            // Already connected: refresh the friends list now and join any room from an accepted
            // invitation.
            string[] friendIds = GlobalVariables.User.friends_list.ToArray();
            PhotonNetwork.FindFriends(friendIds);
            inviteAccepted(true);
        }
    }

    public override void DestroyMenu()
    {
        base.DestroyMenu();
        // Also stops the UpdateFriendCount loop, which otherwise restarts itself every cycle.
        StopAllCoroutines();
    }

    protected override void onBack()
    {
        // bMessageBoxShowing keeps a second back press from opening another quit prompt; it is
        // cleared by either message box callback.
        if (bActive && !bMessageBoxShowing && !GlobalVariables.bShowingPopupBox && !GlobalVariables.bInGame)
        {
            bMessageBoxShowing = true;
            // Code 1 comes back to onMessageBoxOKClicked, which quits the application.
            UI_MessageBox.instance.Show(gameObject, "ID_Warning", "ID_QuitMessage", MessageBoxType.OK_CANCEL, 1, true);
        }
    }

    void onShowAllIns()
    {
        DestroyMenu();
        GlobalVariables.gameType = GameType.Show_AllIns;
        GlobalVariables.bAllIn = true;
        MainMenuManager.instance.CreateBox(MenuType.GameSelectionMenu);
    }

    void onPoker()
    {
        DestroyMenu();
		GlobalVariables.gameType = GameType.TexasPoker;
        MainMenuManager.instance.CreateBox(MenuType.GameSelectionMenu);
	}

    void onJackpot()
    {

    }

    void onFacebookLike()
    {
        Application.OpenURL("fb://page/000000000000000");
    }

    void onDailyRewards()
    {
        MainMenuManager.instance.CreateBox(MenuType.DailyQuestsMenu);
    }

    void onPrivateRooms()
    {
        // On a rooted device a warning is shown and private rooms are not opened; code -1 matches
        // no branch in onMessageBoxOKClicked, so OK only clears the flag.
        if (PR_NativeWrapper.IsDeviceRooted())
        {
            UI_MessageBox.instance.Show(gameObject, "ID_Warning", "ID_PhoneRootedMessage", MessageBoxType.OK, -1, true);
            return;
        }
        MainMenuManager.instance.CreateBox(MenuType.PrivateRoomsMenu);
    }

    void onFreeCoins()
    {
        Box_EarnFreeCoins.instance.Show();
    }

    void onSocialRooms()
    {
        MainMenuManager.instance.CreateBox(MenuType.SocialRoomsMenu);
    }

    void onTournaments()
    {
        MainMenuManager.instance.CreateBox(MenuType.LeaderboardMenu);
    }

    void onRewards()
    {
        // The current box is closed and MainMenu recorded as lastMenu before the chest box is
        // shown.
        MainMenuManager.instance.DestroyBox();
        GlobalVariables.lastMenu = MenuType.MainMenu;
        Box_ExploreChests.instance.Show();
    }
    
    void onMyProfile()
    {
        DestroyMenu();
        Box_MyProfileExtended.instance.Show();
    }

    private void CheckRankings()
    {
        // Rank points come from the player's custom data; the icon, rank name and stars below are
        // all derived from this one number.
        int point = PR_Utility.ParseInt(GlobalVariables.Player.custom_data, "rank_points");
        // Sprite index steps once per 45 points while the rank name steps once per 5, so one icon
        // covers nine ranks; e.g. 97 points gives icon 2, rank value 19 and 2 stars. Integer
        // division already floors, and a point total at or above 45 times ranks.Length keeps the
        // last icon.
        int index = Mathf.Min(Mathf.FloorToInt((point / 45)), ranks.Length - 1);
        RankType rank = (RankType)(point / 5);
        
        imgIconRank.sprite = ranks[index];
        txtRank.SetText(rank.ToString(), false, ELanguage.English, false);
        // All five stars are collapsed first so that a smaller remainder than last time leaves no
        // stars from the earlier display visible; the remainder point % 5 is always 0 to 4.
        for (int i = 0; i < 5; i++)
        {
            objStars[i].localScale = Vector3.zero;
        }
        int remainPoints = (point % 5);
        for (int i = 0; i < remainPoints; i++)
        {
            objStars[i].localScale = new Vector3(1, 1, 1);
        }
        Debug.Log("Rank : " + rank + " (" + point + " points, icon " + index + ", " + remainPoints + " stars)");
    }

    void onLeaveRoom()
    {
        // The player's own avatar entry is dropped before the avatar map is sent with the leave
        // message.
        if (GlobalVariables.avaters_data.ContainsKey(GlobalVariables.Player.my_id))
            GlobalVariables.avaters_data.Remove(GlobalVariables.Player.my_id);
        // is_owner is sent as the string "true" or "false" depending on whether this player owns
        // the lobby room; both ownership and friend-play flags are cleared after sending.
        if (GlobalVariables.bLobbyRoomOwner)
            SendChatMessage("leave_room", "true", string.Format("{0} has left the room.", GlobalVariables.Player.name));
        else
            SendChatMessage("leave_room", "false", string.Format("{0} has left the room.", GlobalVariables.Player.name));
        GlobalVariables.bLobbyRoomOwner = false;
        GlobalVariables.bPlayingWithFriends = false;
    }
    void SendChatMessage(string type, string is_owner, string message)
    {
        // Every field is a string, so the avatar map and sender are serialised to JSON text before
        // publishing.
        Dictionary<string, string> customItems = new Dictionary<string, string>();
        customItems["application"] = PR_Config.instance.appSKU;
        customItems["type"] = type;
        customItems["locale"] = PR_Profile.Locale;
        customItems["fb_id"] = GlobalVariables.Player.fb_id;
        customItems["is_owner"] = is_owner;
        customItems["sender_player_id"] = GlobalVariables.Player.my_id;
        customItems["avaters_data"] = GlobalVariables.avaters_data.toJson();
        customItems["sender"] = GlobalVariables.Player.toJsonMinify();
        customItems["message"] = message;
        customItems["created_at"] = System.DateTime.UtcNow.ToString();

        // A failed publish only shows a toast; the message is not queued or retried.
        if (!PhotonChatUI.ChatManager.Instance.PublishMessage(customItems))
        {
            ToastBox.instance.Show("ID_MessageSentFailed", false);
        }
    }
	
    #region UploadAppInformation related Methods

    private void CheckAppFirstTime()
    {
        CheckRankings();
        // bUpdatedChecked is set in callbackAppInfo whatever the outcome, so the download runs at
        // most once per session even if it fails.
        if (!GlobalVariables.bUpdatedChecked)
            PR_Combinations.CheckApplication(18, 2, 18, "all", callbackAppInfo);
    }

    private void TrackElapsedTime()
    {
        // Called once a second by InvokeRepeating, started in callbackAppInfo after a successful
        // download.
        GlobalVariables.timeElapsedInSeconds++;
    }

    public void AvaterLoadedFromServer(Texture2D[] texArrays)
    {
    }

    private int callbackAppInfo(WWW www)
    {
        // Marked first, so an error or a non-200 code still counts as checked.
        GlobalVariables.bUpdatedChecked = true;

        if (string.IsNullOrEmpty(www.error))
        {
            int status = -1;
            JObject jObj = JObject.Parse(www.text);
            status = PR_Utility.ParseInt(jObj, "code");
            // Only a response whose code field is 200 updates any state; any other code leaves
            // everything as it was.
            if (status == 200)
            {
                PR_Application application = new PR_Application(PR_Utility.ParseHashtable(jObj, "application"));
                // The app secret is the concatenation of the application's id, key and secret, the
                // configured secret code and a fixed suffix.
                PR_Profile.AppSecret = application.app_id + application.app_key + application.app_secret + PR_Config.SecretCode + "#@";
                MyConfigurationsManager.instance.application = application;
                PR_IAPManager.instance.codaAPIKey = application.coda_api_key;

                double curBundleVersion = PR_NativeWrapper.GetCurAppBundleVersion();
                // A server bundle code higher than the installed bundle version opens the download
                // box; equal or lower only logs.
                if (application.bundle_code > curBundleVersion)
                {
                    Box_Download.instance.Show();
                }
                else
                {
                    Debug.Log("You got the latest version of the application : " + curBundleVersion.ToString() + " : " + application.bundle_code.ToString());
                }

                GlobalVariables.daily_bonus = PR_Utility.ParseHashtable(jObj, "daily_bonus");
                GlobalVariables.hourly_bonus = PR_Utility.ParseHashtable(jObj, "hourly_bonus");
                GlobalVariables.daily_quest = PR_Utility.ParseHashtable(jObj, "daily_quest");
                // The remaining times are parsed from the bonus tables just stored above, so these
                // lines must follow them.
                GlobalVariables.daily_bonus_time = PR_Utility.ParseDate(GlobalVariables.daily_bonus, "time_remaining");
                GlobalVariables.hourly_bonus_time = PR_Utility.ParseDate(GlobalVariables.hourly_bonus, "time_remaining");
                GlobalVariables.daily_quest_time = PR_Utility.ParseDate(GlobalVariables.daily_quest, "time_remaining");

                GlobalVariables.dataArrayBossFights = PR_Utility.ParseArray(jObj, "boss_fights");
                GlobalVariables.dataArrayClanWars = PR_Utility.ParseArray(jObj, "clan_wars");
                GlobalVariables.dataArrayTournaments = PR_Utility.ParseArray(jObj, "tournaments");
                GlobalVariables.dataArrayClaimableItems = PR_Utility.ParseArray(jObj, "claimable_items");
                GlobalVariables.dataArrayDailyQuests = PR_Utility.ParseArray(jObj, "daily_quests");

                // The per-second counter is started only after a successful info download.
                InvokeRepeating("TrackElapsedTime", 1.0f, 1.0f);

                // The configured commission replaces the global value only when it is positive;
                // zero or below keeps the current one.
                if (MyConfigurationsManager.instance.Commisions > 0)
                    GlobalVariables.commision = MyConfigurationsManager.instance.Commisions;

                // The daily login bonus is checked only for a human player, not in bot mode.
                if (GlobalVariables.controllerType == ControllerType.Player)
                    Box_DailyLoginBonus.instance.CheckDailyLogin();
                PlayerInfoSetter.instance.UpdateProfile();
            }

        }
        else
        {
            if (!PR_Config.bReleaseVersion)
                Debug.Log(www.error);
        }

        // The return value is always 0 and carries no result.
        return 0;
    }
    #endregion

    private void onUserAuthorised(bool val)
    {
        PlayerInfoSetter.instance.UpdateProfile();
    }

    private void inviteAccepted(bool val)
    {
        // Does nothing while the menu is inactive, so a pending invitation waits for the next
        // SetupMenu or CheckLobbyRoom call.
        if (bActive)
        {
            if (GlobalVariables.bPlayingWithFriends && GlobalVariables.senderRoomName != string.Empty)
            {
                // the room that the accepted invitation names (GameType_NNNN), joined as a friend's room is
                string roomName = GlobalVariables.senderRoomName;
                // The stored room name is cleared before joining so the same invitation is not
                // acted on twice.
                GlobalVariables.senderRoomName = string.Empty;
                // The game type is the part before the last underscore, so "TexasPoker_1234" gives
                // "TexasPoker"; a name with no underscore gives index -1, clamped to 0, and an
                // empty string is passed.
                GlobalVariables.gameType = GlobalVariables.GetGameTypeFromString(roomName.Substring(0, Math.Max(0, roomName.LastIndexOf('_'))));
                RoomInfoManager.instance.JoinRoom(roomName);
            }
        }
    }

    public void CheckLobbyRoom()
    {
        inviteAccepted(true);
    }

    private void RoomInfoUpdated(bool val)
    {
        // Counts arriving while the menu is inactive are ignored; the labels keep their old
        // values.
        if (!bActive)
        {
            return;
        }
        PhotonRoomInfoManager manager = PhotonRoomInfoManager.instance;
        txtPlayersPoker.SetText("" + manager.GetPlayersCount(GameType.TexasPoker), false);
        txtPlayersTwentyOne.SetText("" + manager.GetPlayersCount(GameType.Blackjack), false);
        txtPlayersBuGyi.SetText("" + manager.GetPlayersCount(GameType.BuuGyi), false);
    }

    private void OnConfigurationsUpdated(bool val)
    {
    }

    private void onUserRegistered(bool val)
    {
        if (bSharing)
        {
            bSharing = false;
            onShareOnFacebook();
        }
        PlayerInfoSetter.instance.UpdateProfile();
    }

    private void OnAndroidPermissionCallback(List<AndroidPermissionRequestResult> requestResult)
    {
        // All results go into one log entry; any single result that cannot be asked again is
        // enough to prompt.
        var statusText = new System.Text.StringBuilder();
        statusText.Append("Results for premission request:");
        bool bNeverAsk = false;
        foreach (AndroidPermissionRequestResult result in requestResult)
        {
            statusText.Append("\nPermission: " + result.Permission);
            statusText.Append(string.Format(", Result: {0} ({1})", result.Status.ToString(), result.RawStatus));
            statusText.Append(", CanNotAskAgain: " + result.NeverAskAgain);
            if (result.NeverAskAgain)
                bNeverAsk = true;
        }
        Debug.Log(statusText);
        if (bNeverAsk)
        {
            // Code 3 makes OK open the app's settings through onMessageBoxOKClicked.
            UI_MessageBox.instance.Show(gameObject, "ID_Warning", "ID_PermissionsNeeded", MessageBoxType.OK_CANCEL, 3, true);
        }
    }

    void onTexasPoker()
    {
        GoToGame(GameType.TexasPoker);
    }

    void onTwentyOne()
    {
        GoToGame(GameType.Blackjack);
    }

    void onBuuGyi()
    {
        GoToGame(GameType.BuuGyi);
    }

    void onKoeMee()
    {
        GoToGame(GameType.KoeMee);
    }

    void onMoreGames()
    {
        DestroyMenu();
        Box_MoreGames.instance.Show();
    }

    void GoToGame(GameType gameType)
    {
        // bPlaying is true only after this call starts a connection attempt instead of opening a
        // menu.
        bPlaying = false;
        if (PhotonNetwork.connected)
        {
            // Any current room is left before game selection opens.
            if (PhotonNetwork.room != null)
            {
                PhotonNetwork.LeaveRoom(true);
            }

            // A connected but logged-out user is sent to the login menu and the game type is not
            // stored.
            if (PR_User.LoggedIn)
            {
                GlobalVariables.gameType = gameType;
                MainMenuManager.instance.CreateMenu(MenuType.GameSelectionMenu);
            }
            else
            {
                MainMenuManager.instance.CreateMenu(MenuType.LoginMenu);
            }
        }
        else
        {
            // Offline: the busy box shows while connecting and no menu opens; the player must
            // press the game button again.
            BusyIndicatorBox.instance.Show();
            MenuPhotonNetworkManager.instance.Connect();

            bPlaying = true;
        }
    }

    void onTournament()
    {
        DestroyMenu();
        MainMenuManager.instance.CreateBox(MenuType.TournamentMenu);
    }

    void onClanWars()
    {
        DestroyMenu();
        MainMenuManager.instance.CreateBox(MenuType.ClanWarMenu);
    }

    void onEarnFreeCoins()
    {
        DestroyMenu();
        Box_EarnFreeCoins.instance.Show();
    }

    void onChat()
    {
        GlobalVariables.lastMenu = MenuType.MainMenu;
        MainMenuManager.instance.DestroyBox();
        Box_Chat.instance.Show();
    }

    void onCoins()
    {
        Box_BottomBar.instance.GoToStore(ShopItemType.Coins);
    }

    void onGems()
    {
        Box_BottomBar.instance.GoToStore(ShopItemType.Gems);
    }

    void onSettings()
    {
        DestroyMenu();
        SettingsBox.instance.Show();
    }

    void onHelp()
    {
        Box_CustomerService.instance.Show();
    }

    void onShop()
    {
        DestroyMenu();
        GlobalVariables.lastMenu = MenuType.MainMenu;
        Box_BottomBar.instance.GoToStore(ShopItemType.None);
    }

    void onSpecial()
    {
        GlobalVariables.lastMenu = MenuType.MainMenu;
        Box_Special.instance.Show();
    }

    void onProfile()
    {
        DestroyMenu();
        Box_Dashboard.instance.Show();
    }

    void onMessageBoxOKClicked(int returnedCode)
    {
        // The code is the integer given to UI_MessageBox when the box was shown, such as 1 from
        // the quit prompt and 3 from the permission prompt; any other code only clears the flag.
        if (returnedCode == 1)
        {
            Application.Quit();
        }
        else if (returnedCode == 2)
        {
            AldaRex.AldaRex.LoginWithFacebook();
        }
        else if (returnedCode == 3)
        {
            PR_NativeWrapper.GotoAppSettings();
        }

        // Cleared for every code so the back button can open the quit prompt again.
        bMessageBoxShowing = false;
    }

    void onMessageBoxCancelledClicked(int returnedCode)
    {
        bMessageBoxShowing = false;
    }

    private void onPhotonNetworkConnected(bool val)
    {
        // Nickname and badge URL are set on the local Photon player as soon as the connection is
        // up.
        PhotonNetwork.player.NickName = GlobalVariables.Player.name;
        string badgeURL = PR_Utility.ParseString(GlobalVariables.Player.key_value_data, "badge_url", false);
        PhotonUtility.SetPlayerProperties(PhotonNetwork.player, PhotonEnums.Player.BadgeURL, badgeURL);
        // Closes the busy box opened by SetupMenu or ReconnectBehaviour.
        BusyIndicatorBox.instance.Hide();

        // Checks for refunds owed for the stored current room; callbackRefunds clears that room id
        // on success so the same room is not checked again.
        PR_MultiplayerRoom.CheckRefundsForPlayer(PR_Profile.CurRoomID, 0.5f, new System.Func<WWW, int>(callbackRefunds));
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Only a resume, pauseStatus false, while Photon reports no connection starts a reconnect.
        if (!pauseStatus)
        {
            if (!PhotonNetwork.connected)
            {
                if (PhotonNetworkManager.instance != null)
                {
                    // connectionState can still read Connected while connected is false, so the
                    // old connection is dropped before reconnecting.
                    if (PhotonNetwork.connectionState == ConnectionState.Connected)
                    {
                        PhotonNetwork.Disconnect();
                    }
                    StartCoroutine(ReconnectBehaviour());
                }
            }
        }
    }

    IEnumerator UpdateFriendCount()
    {
        // Each pass waits four seconds, asks Photon for the friends' status, waits one more second
        // for the answer, then counts those online.
        yield return new WaitForSeconds(4.0f);

        string[] friendIds = GlobalVariables.User.friends_list.ToArray();
        PhotonNetwork.FindFriends(friendIds);
        yield return new WaitForSeconds(1.0f);

        int onlineFriendsCount = 0;
        // Friends may still be null if no answer has arrived yet, and the label then shows 0.
        if (PhotonNetwork.Friends != null)
        {
            foreach (FriendInfo friend in PhotonNetwork.Friends)
            {
                if (friend.IsOnline)
                {
                    onlineFriendsCount++;
                }
            }
        }
        txtPlayers.SetText("" + onlineFriendsCount, false);
        // The coroutine starts a new copy of itself, so the count refreshes about every five
        // seconds until DestroyMenu stops all coroutines.
        StartCoroutine(UpdateFriendCount());
    }

    private IEnumerator ReconnectBehaviour()
    {
        // Waits two seconds before connecting and three after; the success toast appears only if
        // the state is Connected by then, and no toast shows otherwise.
        ToastBox.instance.Show("ID_Reconnecting", false);
        BusyIndicatorBox.instance.ShowWithoutBackground();
        yield return new WaitForSeconds(2.0f);

        MenuPhotonNetworkManager.instance.Connect();
        yield return new WaitForSeconds(3.0f);
        if (PhotonNetwork.connectionState == ConnectionState.Connected)
        {
            ToastBox.instance.Show("ID_ConnectedToServer", false);
        }
    }

    protected int callbackRefunds(WWW www)
    {
        // On a network error nothing changes, the busy box included.
        if (string.IsNullOrEmpty(www.error))
        {
            BusyIndicatorBox.instance.Hide();

            int status = -1;
            Hashtable data = PR_Resource.LoadData(www.text, out status);

            // HTTP OK clears the current room id; any other status leaves it, so the refund check
            // runs again on the next connection.
            if (status == PR_Resource.HTTP_OK)
            {
                PR_Profile.CurRoomID = string.Empty;
            }
        }

        return 0;
    }

    #region Share mechanism
    void onShareOnFacebook()
    {
        FacebookManager.instance.ShareOnFacebook("ID_Show", "ID_SharingMessage");
        // If the user is not logged in to Facebook, bSharing makes onUserRegistered share again
        // once, after registration completes.
        if (!Facebook.Unity.FB.IsLoggedIn)
        {
            bSharing = true;
        }
    }
    #endregion
}
