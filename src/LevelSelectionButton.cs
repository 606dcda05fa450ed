/*
 * Drives one game's entry button on a level selection screen. Pressing Play checks the player's
 * level and, for some games, their credits, then either loads a scene directly or hands over to a
 * difficulty chooser. The class also fills the shared room options and room data in
 * GlobalVariables used to join a random Photon room, and creates a named room when that join
 * fails. Photon events and the CheckGameActive message are subscribed in OnEnable and removed in
 * OnDisable, so the handlers run only while the object is enabled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class LevelSelectionButton : MonoBehaviour {
    public UI_Button btnHelp;
    public UI_Button btnViewRoom;
    public UI_Button btnPlay;

    /// <summary>
    /// Chooses which game this button opens; it is copied into GlobalVariables.gameType before any
    /// scene load or room join.
    /// </summary>
    public GameType gameType;
    /// <summary>
    /// Compared against the player's level index; a player whose index is below this value cannot
    /// start the game.
    /// </summary>
    public int minimumPlayerLevel;

    /// <summary>
    /// Written on a background thread by OnCheckGameActive and read on its next call, so the state
    /// applied there comes from the previous check.
    /// </summary>
    bool isGameActive;

    void Start () {        
        // Registers this GameObject with the Play button under the handler names onPlay and
        // onSelectionChanged.
        this.btnPlay.AddEventListener (this.gameObject, "onPlay", "onSelectionChanged");

        // assign globally so that friends/mates can use this room data
        GlobalVariables.roomOptions = new RoomOptions ();
        GlobalVariables.roomData = new ExitGames.Client.Photon.Hashtable ();
    }

    void OnEnable() {
        // Reset on each enable, so the button reads as locked until a check has run.
        isGameActive = false;
        // Both success events go to the same empty handler, while a failed random join leads to
        // creating a room.
        AldaRex.Photon_Events.Success_JoinedRandom_CreatedRoom += onCreatedRoom;
        AldaRex.Photon_Events.Success_CreatedRoom += onCreatedRoom;
        AldaRex.Photon_Events.Failed_JoinRandomRoom += onFailedJoinRandomRoom;

        Messenger<bool>.AddListener("CheckGameActive", OnCheckGameActive);
    }

    /// <summary>
    /// Removes exactly what OnEnable added, so a disabled button receives no Photon callbacks or
    /// messages.
    /// </summary>
    void OnDisable() {
        AldaRex.Photon_Events.Success_JoinedRandom_CreatedRoom -= onCreatedRoom;
        AldaRex.Photon_Events.Success_CreatedRoom -= onCreatedRoom;
        AldaRex.Photon_Events.Failed_JoinRandomRoom -= onFailedJoinRandomRoom;

        Messenger<bool>.RemoveListener("CheckGameActive", OnCheckGameActive);
    }

    public void OnCheckGameActive (bool isActive) {
        this.btnPlay.SetInteractable (isGameActive);

        // The unlock lookup runs off the main thread through Loom, and its result only updates
        // isGameActive, not the button.
        Loom.RunAsync(()=>{
            isGameActive = MyConfigurationsManager.Instance.bIsGameUnlocked(gameType);
        });

        // CheckActive repeats the lookup on the main thread 0.5 s later and sets the button's
        // final state.
        Invoke("CheckActive", 0.5f);
    }

    void CheckActive () {
        // ShanKoeMee and Blackjack are made playable regardless of configuration.
        if (gameType == GameType.ShanKoeMee || gameType == GameType.Blackjack) {
            this.btnPlay.SetInteractable (true);
            return;    
        }

        bool gameActiveFromConfiguration = MyConfigurationsManager.Instance.bIsGameUnlocked(gameType);
        this.btnPlay.SetInteractable (gameActiveFromConfiguration);
    }

	void onHelp () {
	}

	void onViewRoom () {
		// Records the game globally before broadcasting ViewRoomSelected, so listeners can read
		// either value.
		GlobalVariables.gameType = this.gameType;
		Messenger<GameType>.Invoke ("ViewRoomSelected", this.gameType);
	}

    void onSearchRoom () {

    }

    void onPlay () {
		GlobalVariables.gameType = this.gameType;

		// check player's exp
		if (GlobalVariables.Player.GetLevelIndex() < minimumPlayerLevel) {
			// Passes 3, the same value that onMessageBoxOKClicked checks before showing
			// Box_Special.
			UI_MessageBox.Instance.Show (this.gameObject, "ID_Warning", "ID_ExpNeeded", MessageBoxType.OK_CANCEL, 3, true); // exp needed
			return;
		}

        // Roulette and Slot need at least 1000 credits and load their scenes directly: 999 credits
        // shows the warning and returns, while 1000 proceeds. Every other game closes the current
        // menu box and opens the difficulty chooser.
        if (gameType == GameType.Roulette) {
            if (GlobalVariables.Player.credits < 1000) {
                string msgTitle = Localisation.Instance.GetText ("ID_Warning");
                string msgContent = string.Format( Localisation.Instance.GetText("ID_NotEnoughCreditsToEnter"), 100 );
                UI_MessageBox.Instance.Show (this.gameObject, msgTitle, msgContent, MessageBoxType.OK_CANCEL, 3, false); // not enough credits
                return;
            }

            LoadRouletteGame();
        } else if (gameType == GameType.Slot) {
            if (GlobalVariables.Player.credits < 1000) {
                string msgTitle = Localisation.Instance.GetText ("ID_Warning");
                string msgContent = string.Format( Localisation.Instance.GetText("ID_NotEnoughCreditsToEnter"), 100 );
                UI_MessageBox.Instance.Show (this.gameObject, msgTitle, msgContent, MessageBoxType.OK_CANCEL, 3, false); // not enough credits
                return;
            }

            LoadSlotGame();
        } else {
            MainMenuManager.Instance.DestroyBox ();
            Box_ChooseDifficulty.Instance.Show (this.gameObject);
        }

		return;
	}

    void LoadSlotGame () {
        BusyIndicatorBox.Instance.Show();
        SceneManager.LoadSceneAsync("Game_Slot");
    }
    void LoadRouletteGame () {
        BusyIndicatorBox.Instance.Show();
        SceneManager.LoadSceneAsync("Game_Roulette");
    }

	/// <summary>
	/// Builds the room options and room data, then joins a random room that matches them. If the
	/// join fails, onFailedJoinRandomRoom creates a room with these same options, which is why they
	/// are kept in GlobalVariables.
	/// </summary>
	void JoinRandomRoom (BetAmountItem aBetAmountItem) {
        BusyIndicatorBox.Instance.Show();
        
        GlobalVariables.gameType = this.gameType;

        GlobalVariables.roomOptions.maxPlayers = 6;
        GlobalVariables.roomOptions.isVisible = true;
        GlobalVariables.roomOptions.isOpen = true;
        GlobalVariables.roomOptions.publishUserId = true;
        // Keys exposed to the lobby so that random joins can match on them.
        string[] props =  { "locale",          "game_type", "difficulty",   "slots",
                            "game_started",    "winner_count", "bank_money", "minimum_bet" };
        GlobalVariables.roomOptions.customRoomPropertiesForLobby = props;

		GlobalVariables.roomData[ PhotonEnums.Room.MinimumBet ] = GlobalVariables.MinBetAmount;

        // Maps the local GameType to its Photon room value; any unmatched type falls back to
        // DiceTraditional.
        switch (this.gameType) {
            case GameType.DiceTraditional:          GlobalVariables.roomData[ PhotonEnums.Room.GameType ] = PhotonEnums.GameType.DiceTraditional;           break;
            case GameType.BuuGyi:                   GlobalVariables.roomData[ PhotonEnums.Room.GameType ] = PhotonEnums.GameType.BuuGyee;                    break;
            case GameType.KoeMee:                   GlobalVariables.roomData[ PhotonEnums.Room.GameType ] = PhotonEnums.GameType.KoeMee;                 break;
            case GameType.Show:                     GlobalVariables.roomData[ PhotonEnums.Room.GameType ] = PhotonEnums.GameType.Show;                   break;
            case GameType.Blackjack:                GlobalVariables.roomData[ PhotonEnums.Room.GameType ] = PhotonEnums.GameType.BlackJack;               break;
            case GameType.ShanKoeMee:               GlobalVariables.roomData[ PhotonEnums.Room.GameType ] = PhotonEnums.GameType.ShanKoeMee;           break;
            case GameType.TexasPoker:               GlobalVariables.roomData[ PhotonEnums.Room.GameType ] = PhotonEnums.GameType.TexasPoker;             break;
            case GameType.Slot:                     GlobalVariables.roomData[ PhotonEnums.Room.GameType ] = PhotonEnums.GameType.Slot;                   break;
            case GameType.Roulette:                 GlobalVariables.roomData[ PhotonEnums.Room.GameType ] = PhotonEnums.GameType.Roulette;               break;
            default:                                GlobalVariables.roomData[ PhotonEnums.Room.GameType ] = PhotonEnums.GameType.DiceTraditional;           break;
        }

        // Combines a config prefix with the app version, so a random join only matches rooms whose
        // Version equals this client's string.
        GlobalVariables.roomData[ PhotonEnums.Room.Version ] = AldaRex.PR_Config.REMOVE_FORCE_VERSION + AldaRex.PR_NativeWrapper.GetCurAppVersion();
        GlobalVariables.roomData[ PhotonEnums.Room.Locale  ] = aBetAmountItem.locale;

        GlobalVariables.roomOptions.customRoomProperties = GlobalVariables.roomData;

        // Slot skips networking and loads its scene; every other game joins a random room of up to
        // 6 players.
        if (GlobalVariables.gameType == GameType.Slot) {
            BusyIndicatorBox.Instance.Show();
            SceneManager.LoadSceneAsync("Game_Slot");
        } else {
            PhotonNetwork.JoinRandomRoom (GlobalVariables.roomData, 6);
        }
	}

    void onMessageBoxOKClicked (int aBoxIndex) {
        if (aBoxIndex == 3) {
            Box_Special.Instance.Show (true);
        } else if (aBoxIndex == 1) {   // open facebook page
            Application.OpenURL("https://www.facebook.com/ExampleFanPage");
        }
    }
    
    void onFailedJoinRandomRoom (bool isSuccess) {
        print ("Joining random failed! Possible of no room exist and now creating a new room");

        // The room name is the game type, an underscore and a random number from 0 to 99999, for
        // example Roulette_4821.
        string roomName = GlobalVariables.gameType.ToString () + "_";
        PhotonNetwork.CreateRoom (roomName + UnityEngine.Random.Range(0, 100000), GlobalVariables.roomOptions, TypedLobby.Default);
    }

    void onCreatedRoom(bool isSuccess) {
        
    }
}
