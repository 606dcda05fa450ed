/*
 * Shows the open Photon rooms for the currently selected game type and lets the player create a
 * password-protected room with a chosen name, player count and minimum bet. Started wires the
 * buttons, dropdown and slider to handler methods by name. SetupMenu fills the labels, caps the
 * slider by game type, resets the bet and schedules the first room list build. After a create or
 * join request, the static Photon_Events subscribed in OnScriptEnable drive the outcome: a scene
 * load for the current game type, or a refresh and warning on join failure.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using AldaRex;
using CodeStage.AntiCheat.ObscuredTypes;

public class JoinRoomsMenu : Menu
{
    #region variables

    public RectTransform parent;
    public InputField inputSearchBox;
    public InputField inputRoomName;
    public InputField inputPassword;
    public InputField inputPasswordConfirm;

    public FontSelector txtRoomName;
    public FontSelector txtNoPlayers;
    public FontSelector txtGameName;
    
    public UI_Button btnCreateNewRoom;
    public UI_Button btnRefresh;
    public UI_Button btnSearch;
    public UI_Slider sliderNoOfPlayers;
    public UI_Dropdown dropdownMinimumBet;
    
    /// <summary>
    /// Holds the RoomSelectionButton instances currently shown; UpdateRooms despawns and clears
    /// them before rebuilding, so this must be created in Started before any refresh runs.
    /// </summary>
    private ArrayList roomList;
    #endregion

    #region Start/Stop functions
    protected override void Started()
    {
        base.Started();

        roomList = new ArrayList();
        // Handlers are named by string, so these names must match the private methods below
        // exactly or the button does nothing.
        btnCreateNewRoom.AddEventListener(gameObject, "onCreateNewRoom", "onSelectionChanged");
        btnSearch.AddEventListener(gameObject, "onSearch", "onSelectionChanged");
        btnRefresh.AddEventListener(gameObject, "onRefresh", "onSelectionChanged");

        dropdownMinimumBet.AddEventListener(gameObject, "onBetSelected");
        sliderNoOfPlayers.AddEventListener(gameObject, "onPlayerNumChanged");

        
    }

    public override void SetupMenu()
    {
        base.SetupMenu();

        //*******************************
        // Set up text
        //*******************************
        string txtLobbyFor = Localisation.instance.GetText("ID_LobbyFor");
        string txtPlayers = Localisation.instance.GetText("ID_Players");
        string txtNoPlayersMenu = Localisation.instance.GetText("ID_NoOfPlayers");

        // Builds the heading from localised text, the game type and the PhotonRoomInfoManager
        // player count for that type, e.g. "<LobbyFor> Show (12 <Players>)".
        txtRoomName.SetText(string.Format("{0} {1} ({2} {3})", txtLobbyFor, GlobalVariables.gameType, PhotonRoomInfoManager.instance.GetPlayersCount(GlobalVariables.gameType), txtPlayers), false, ELanguage.None, false);
        txtNoPlayers.SetText(string.Format("No of players : {0}", sliderNoOfPlayers.Value), false, ELanguage.None, false);
        txtGameName.SetText(GlobalVariables.gameType.ToString(), false, ELanguage.None, false);
        
        // Invoke runs UpdateRooms by name after 0.2 s instead of building the list immediately.
        Invoke("UpdateRooms", 0.2f);

        // Update the Number of Players based on the GameType
        if (GlobalVariables.gameType == GameType.Show || GlobalVariables.gameType == GameType.Show_AllIns)
        {
            // Show and Show_AllIns tables allow at most 5 players and all other types 6; this
            // bounds the value onCreateNewRoom casts to byte for MaxPlayers.
            sliderNoOfPlayers.slider.maxValue = 5;
        }
        else
        {
            sliderNoOfPlayers.slider.maxValue = 6;
        }

        // Sets MinBetAmount to the first amount, 20, every time the menu is set up, so a bet
        // chosen on an earlier visit does not carry over.
        onBetSelected(0);
    }
    protected override void onBack()
    {
        DestroyMenu();      
    }

    #endregion

    #region Delegate functions

    protected override void OnScriptEnable()
    {
        base.OnScriptEnable();
        AldaRex.Photon_Events.onJoinedRoom += onJoinedRoom;
        AldaRex.Photon_Events.onCreatedRoom += onCreatedRoom;
        AldaRex.Photon_Events.onFailedJoinRoom += onFailedJoinRoom;
    }

    protected override void OnScriptDisable()
    {
        base.OnScriptDisable();

        AldaRex.Photon_Events.onJoinedRoom -= onJoinedRoom;
        AldaRex.Photon_Events.onCreatedRoom -= onCreatedRoom;
        AldaRex.Photon_Events.onFailedJoinRoom -= onFailedJoinRoom;
    }

    #endregion

    #region Room List

    /// <summary>
    /// A button is spawned for every listed room and despawned at once if the room is filtered out.
    /// A room is kept only if it is open, its password property is not empty and its parsed game
    /// type matches GlobalVariables.gameType. Kept rooms get consecutive indexes: with three rooms
    /// where the second is closed, the first and third receive 0 and 1.
    /// </summary>
    private void UpdateRooms()
    {
        foreach(RoomSelectionButton box in roomList)
        {
            box.DeSpawn();
        }
        roomList.Clear();

        int i = 0;


        RoomInfo[] roomInfos = PhotonNetwork.GetRoomList();
        foreach(RoomInfo roomInfo in roomInfos)
        {
            RoomSelectionButton box = SpawnManager.instance.SpawnRoomSelectionButton(Vector3.zero);
            ExitGames.Client.Photon.Hashtable table = roomInfo.customProperties;
            string gameType = PhotonUtility.ParseString(table, PhotonEnums.Room.GameType);
            string locale = PhotonUtility.ParseString(table, PhotonEnums.Room.Locale);
            string password = PhotonUtility.ParseString(table, PhotonEnums.Room.Password);

            GameType type = GlobalVariables.GetGameTypeFromString(gameType);

            if(roomInfo.open &&
               password != string.Empty &&
               GlobalVariables.gameType == type)
            {
                box.Initialise(i, roomInfo);
                box.transform.SetParent(parent);
                // SetParent without a second argument keeps the world transform, so local position
                // and scale are reset afterwards to place the button cleanly in the layout.
                box.transform.localPosition = Vector3.zero;
                box.transform.localScale = new Vector3(1, 1, 1);
                roomList.Add(box);
                ++i;
            }
            else
            {
                box.DeSpawn();
            }
        }
    }

    private void onCreateNewRoom()
    {
        // All three fields must be filled and both passwords equal; each failure warns and returns
        // before the busy indicator is shown, so nothing needs hiding.
        if (string.IsNullOrEmpty(inputRoomName.text) ||
            string.IsNullOrEmpty(inputPassword.text) ||
            string.IsNullOrEmpty(inputPasswordConfirm.text))
        {
            UI_MessageBox.instance.Show(gameObject, "Warning!", "You need to fill in the text boxes to create a new game", MessageBoxType.OK);
            return;
        }
        else if(inputPassword.text != inputPasswordConfirm.text)
        {
            UI_MessageBox.instance.Show(gameObject, "Warning!", "Password doesn't match", MessageBoxType.OK);
            return;
        }

        BusyIndicatorBox.instance.Show();

        RoomOptions roomOptions = new RoomOptions();
        // The slider value is cast to byte; SetupMenu keeps its maximum at 5 or 6.
        roomOptions.MaxPlayers = (byte)sliderNoOfPlayers.Value;
        roomOptions.IsOpen = true;
        roomOptions.IsVisible = true;
        roomOptions.PublishUserId = true;
        string[] lobbyProperties = new string[] {   "game_type",
                                                    "environment",
                                                    "difficulty",
                                                    "slots",
                                                    "game_started",
                                                    "winner_count",
                                                    "bank_money",
                                                    "minimum_bet" };
        // Only the keys named here are published with the room in the lobby listing, so other
        // clients reading properties in UpdateRooms see only those whose PhotonEnums.Room key
        // matches one of these strings.
        roomOptions.CustomRoomPropertiesForLobby = lobbyProperties;


        ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();
        // MinBetAmount was set by onBetSelected from the dropdown, or reset to 20 in SetupMenu.
        properties.Add(PhotonEnums.Room.MinimumBet, GlobalVariables.MinBetAmount);
        properties.Add(PhotonEnums.Room.Password, inputPassword.text);

        string name = inputRoomName.text;       
        // Maps the local enum to the string UpdateRooms later parses back with
        // GetGameTypeFromString. GameType.BuuGyi is written as the BuuGyee string, and Show_AllIns
        // or any type not listed falls to the default and is stored as "show".
        switch(GlobalVariables.gameType)
        {
            case GameType.DiceTraditional:
                properties.Add(PhotonEnums.Room.GameType, PhotonEnums.GameType.DiceTraditional);
                break;
            case GameType.DiceInternational:
                properties.Add(PhotonEnums.Room.GameType, PhotonEnums.GameType.DiceInternational);
                break;
            case GameType.BuuGyi:
                properties.Add(PhotonEnums.Room.GameType, PhotonEnums.GameType.BuuGyee);
                break;
            case GameType.KoeMee:
                properties.Add(PhotonEnums.Room.GameType, PhotonEnums.GameType.KoeMee);
                break;
            case GameType.Show:
                properties.Add(PhotonEnums.Room.GameType, PhotonEnums.GameType.Show);
                break;
            case GameType.ShanKoeMee:
                properties.Add(PhotonEnums.Room.GameType, PhotonEnums.GameType.ShanKoeMee);
                break;
            case GameType.Blackjack:
                properties.Add(PhotonEnums.Room.GameType, PhotonEnums.GameType.BlackJack);
                break;
            case GameType.TexasPoker:
                properties.Add(PhotonEnums.Room.GameType, PhotonEnums.GameType.TexasPoker);
                break;
            default:
                properties.Add(PhotonEnums.Room.GameType, PhotonEnums.GameType.Show);
                break;
        }

        // Menu_PrivateRooms sorts rooms into its private panel when this value equals "Private".
        properties.Add(PhotonEnums.Room.Environment, GlobalVariables.environment.ToString());


        
        roomOptions.CustomRoomProperties = properties;

        // The result arrives asynchronously through the Photon_Events handlers subscribed in
        // OnScriptEnable; the busy indicator stays up until one of them acts.
        PhotonNetwork.CreateRoom(name,roomOptions, TypedLobby.Default);
        
    }

    private void onPlayerNumChanged(float playerCount)
    {
        // The slider passes a float, so the label shows the raw slider value.
        txtNoPlayers.SetText(string.Format("No of players : {0}", playerCount), false, ELanguage.None, false);
    }

    private void onSearch()
    {

    }

    /// <summary>
    /// The dropdown index selects one of six fixed amounts, e.g. index 2 gives 100; an index
    /// outside 0 to 5 throws IndexOutOfRangeException.
    /// </summary>
    private void onBetSelected(int index)
    {
        int[] amounts = new int[] { 20, 50, 100, 300, 500, 1000 };
        GlobalVariables.MinBetAmount = amounts[index];
        Debug.Log("Bet chosen : " + GlobalVariables.MinBetAmount);
    }
    private void onRefresh()
    {
        UpdateRooms();
    }

    #endregion

    #region Photon callbacks
    /// <summary>
    /// Photon_Events is static, so every subscribed menu hears the event; the bActive check lets
    /// only the active menu load a game. DiceInternational and any type without a case load
    /// nothing.
    /// </summary>
    private void onCreatedRoom(bool val)
    {
        if (!bActive)
            return;

        switch(GlobalVariables.gameType)
        {
            case GameType.DiceTraditional:
                PhotonNetworkManager.instance.LoadDiceGame();
                break;
            case GameType.BuuGyi:
                PhotonNetworkManager.instance.LoadBuGyeeGame();
                break;
            case GameType.KoeMee:
                PhotonNetworkManager.instance.LoadKoeMeeGame();
                break;
            case GameType.Show:
                PhotonNetworkManager.instance.LoadShowGame();
                break;
            case GameType.Show_AllIns:
                PhotonNetworkManager.instance.LoadShowGame();
                break;
            case GameType.ShanKoeMee:
                PhotonNetworkManager.instance.LoadShanKoeMeeGame();
                break;
            case GameType.Blackjack:
                PhotonNetworkManager.instance.LoadBlackjackGame();
                break;
            case GameType.TexasPoker:
                PhotonNetworkManager.instance.LoadTexasPokerGame();
                break;
            case GameType.Slot:
                PhotonNetworkManager.instance.LoadSlotGame();
                break;
            case GameType.Roulette:
                PhotonNetworkManager.instance.LoadRouletteGame();
                break;
        }
    }

    /// <summary>
    /// Same dispatch as onCreatedRoom; a new game type needs a case in both switches.
    /// </summary>
    private void onJoinedRoom(bool val)
    {

        if (!bActive)
            return;

        switch (GlobalVariables.gameType)
        {
            case GameType.DiceTraditional:
                PhotonNetworkManager.instance.LoadDiceGame();
                break;
            case GameType.BuuGyi:
                PhotonNetworkManager.instance.LoadBuGyeeGame();
                break;
            case GameType.KoeMee:
                PhotonNetworkManager.instance.LoadKoeMeeGame();
                break;
            case GameType.Show:
                PhotonNetworkManager.instance.LoadShowGame();
                break;
            case GameType.Show_AllIns:
                PhotonNetworkManager.instance.LoadShowGame();
                break;
            case GameType.ShanKoeMee:
                PhotonNetworkManager.instance.LoadShanKoeMeeGame();
                break;
            case GameType.Blackjack:
                PhotonNetworkManager.instance.LoadBlackjackGame();
                break;
            case GameType.TexasPoker:
                PhotonNetworkManager.instance.LoadTexasPokerGame();
                break;
            case GameType.Slot:
                PhotonNetworkManager.instance.LoadSlotGame();
                break;
            case GameType.Roulette:
                PhotonNetworkManager.instance.LoadRouletteGame();
                break;
        }
    }

    /// <summary>
    /// Hides the busy indicator shown for the request, rebuilds the list so a room that can no
    /// longer be joined disappears, then warns using localisation IDs.
    /// </summary>
    private void onFailedJoinRoom(bool val)
    {
        if (!bActive)
            return;

        BusyIndicatorBox.instance.Hide();
        onRefresh();
        UI_MessageBox.instance.Show(gameObject, "ID_Warning", "ID_FailedJoinRoom", MessageBoxType.OK, 1, true);
    }
    #endregion
}
