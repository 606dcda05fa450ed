/*
 * Creates or joins Photon rooms for the card game and loads the game once a room is entered.
 * CreatePrivateRoom and JoinRandomRoom fill the shared GlobalVariables.roomOptions and roomData
 * before calling Photon. A failed random join falls back to creating a room with those same
 * options. Both the room-created and room-joined events lead to onCreatedRoom, which reads the bet
 * type and minimum bet back from the room and starts LoadGame. For a lobby owner it also publishes
 * the room name in chat.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AldaRex;

public class RoomInfoManager : MonoBehaviour
{
	private static RoomInfoManager s_Instance = null;
	public static RoomInfoManager instance {
		get 
		{
			if (s_Instance == null) 
			{
				s_Instance = FindObjectOfType(typeof(RoomInfoManager)) as RoomInfoManager;
				if (s_Instance == null) 
				{
					Debug.Log ("Could not locate an RoomInfoManager object. \n You have to have exactly one RoomInfoManager in the scene.");
				}

			}
			
			return s_Instance;
		}
	}

	void OnApplicationQuit ()
	{
		s_Instance = null;
	}

	protected void OnEnable()
	{
		// Joining and creating share one handler, so a player entering an existing room runs the
		// same setup as its creator.
		Photon_Events.onCreatedRoom += onCreatedRoom;
		Photon_Events.onJoinedRoom += onCreatedRoom;
		Photon_Events.onFailedJoinRandomRoom += onFailedJoinRandomRoom;
	}
	
	protected void OnDisable()
	{
		Photon_Events.onCreatedRoom -= onCreatedRoom;
		Photon_Events.onJoinedRoom -= onCreatedRoom;
		Photon_Events.onFailedJoinRandomRoom -= onFailedJoinRandomRoom;
	}

	public void JoinRoom(string roomName)
	{
		BusyIndicatorBox.instance.Show();
		// Menus are torn down and card game scripts are set up before the join request goes out;
		// the result arrives through the Photon events.
		MainMenuManager.instance.DestroyBox();
		PhotonRoomInfoManager.instance.InitialiseCardGameScripts();
		PhotonNetwork.JoinRoom(roomName);
	}

	public string curRoomName = string.Empty;
	public void CreatePrivateRoom(GameType gameType, string roomName, bool bGem, int minimumBet, string password)
	{
		BusyIndicatorBox.instance.Show();
		GlobalVariables.gameType = gameType;
		GlobalVariables.MinBetAmount = minimumBet;
		// Six seats, or five for the Show and Show_AllIns game types.
		byte maxPlayers = 6;
		if(GlobalVariables.gameType == GameType.Show||GlobalVariables.gameType == GameType.Show_AllIns)
		{
			maxPlayers = 5;
		}
		GlobalVariables.roomOptions.MaxPlayers = maxPlayers;
		GlobalVariables.roomOptions.IsOpen = true;
		GlobalVariables.roomOptions.IsVisible = true;
		GlobalVariables.roomOptions.PublishUserId = true;
		
		// Only these keys are exposed to the lobby listing; other roomData keys are visible only
		// inside the room.
		string[] roomPropsInLobby = 
			new string[] { "fb_id","locale", "version_code","game_type", "environment", "slots", "game_started", "winner_count", "max_bank_money", 
			"bank_money", "minimum_bet", "bet_type" }; 
		GlobalVariables.roomOptions.CustomRoomPropertiesForLobby = roomPropsInLobby;

		// roomData is shared, so it is cleared to drop keys left over from a previous room
		// request.
		GlobalVariables.roomData.Clear();
		GlobalVariables.roomData[PhotonEnums.Room.FBID] = GlobalVariables.Player.fb_id;
		GlobalVariables.roomData[PhotonEnums.Room.MinimumBet] = minimumBet;
		GlobalVariables.roomData[PhotonEnums.Room.GameType] = GlobalVariables.gameType;
		GlobalVariables.roomData[PhotonEnums.Room.Password] = password;
		if(bGem)
		{
			GlobalVariables.bIsCoins = false;
			GlobalVariables.roomData[PhotonEnums.Room.BetType] = "gems";
		}
		else
		{
			GlobalVariables.bIsCoins = true;
			GlobalVariables.roomData[PhotonEnums.Room.BetType] = "coins";
		}
		GlobalVariables.roomData[PhotonEnums.Room.Locale] = PR_Config.ServerLocale;
		// Bots advertise the AI controller's bundle code instead of the app's current bundle
		// version.
		if(GlobalVariables.controllerType == ControllerType.Bot)
		{
			GlobalVariables.roomData[PhotonEnums.Room.VersionCode] = AIGameController.instance.bundle_code;
		}
		else
		{
			GlobalVariables.roomData[PhotonEnums.Room.VersionCode] = PR_Config.instance.curBundleVersion;
		}
		
		GlobalVariables.roomData[PhotonEnums.Room.Environment] = "Private";
		GlobalVariables.roomOptions.CustomRoomProperties = GlobalVariables.roomData;
		curRoomName = roomName;
		PhotonRoomInfoManager.instance.InitialiseCardGameScripts();
		PhotonNetwork.CreateRoom(curRoomName, GlobalVariables.roomOptions, TypedLobby.Default);
	}

	public void JoinRandomRoom(EnvironmentType environmentType, bool bGem = false, int requiredCredits = 0)
	{
		BusyIndicatorBox.instance.Show();
		// Kept for LoadGame, which uses it as the minimum temporary balance in Show_AllIns rooms.
		this.requiredCredits = requiredCredits;
		byte maxPlayers = 6;
		if(GlobalVariables.gameType == GameType.Show||GlobalVariables.gameType == GameType.Show_AllIns)
		{
			maxPlayers = 5;
		}
		GlobalVariables.roomOptions.MaxPlayers = maxPlayers;
		GlobalVariables.roomOptions.IsOpen = true;
		GlobalVariables.roomOptions.IsVisible = true;
		GlobalVariables.roomOptions.PublishUserId = true;
		
		string[] roomPropsInLobby = 
			new string[] { "locale", "version_code","game_type", "environment", "difficulty", "slots", "game_started", "bank_money", 
			"minimum_bet", "bet_type", "password" }; 
		GlobalVariables.roomOptions.CustomRoomPropertiesForLobby = roomPropsInLobby;
		
		GlobalVariables.roomData.Clear();
		// roomData also serves as the expected-properties filter for JoinRandomRoom, so every key
		// set here must match an existing room's values.
		if(bGem)
		{
			GlobalVariables.roomData[PhotonEnums.Room.BetType] = "gems";
		}
		else
		{
			GlobalVariables.roomData[PhotonEnums.Room.BetType] = "coins";
		}
		GlobalVariables.roomData[PhotonEnums.Room.MinimumBet] = GlobalVariables.MinBetAmount;
		GlobalVariables.roomData[PhotonEnums.Room.GameType] = GlobalVariables.gameType.ToString();
		GlobalVariables.roomData[PhotonEnums.Room.Locale] = PR_Config.ServerLocale;
		GlobalVariables.roomData[PhotonEnums.Room.VersionCode] = PR_Config.instance.curBundleVersion;
		GlobalVariables.roomData[PhotonEnums.Room.Environment] = environmentType.ToString();
		GlobalVariables.roomOptions.CustomRoomProperties = GlobalVariables.roomData;

		// A lobby owner always creates a fresh room instead of joining one. The name is the game
		// type plus a number from 100 to 9998, such as Show_4821, because the int Random.Range
		// excludes its upper bound.
		if(GlobalVariables.bLobbyRoomOwner)
		{
			string roomNamePrefix = GlobalVariables.gameType.ToString()+"_";
			curRoomName = roomNamePrefix+Random.Range(100, 9999);
			PhotonNetwork.CreateRoom(curRoomName, GlobalVariables.roomOptions, TypedLobby.Default);
		}
		else
		{
			PhotonNetwork.JoinRandomRoom(GlobalVariables.roomData, maxPlayers);
		}

	}
	
	/// <summary>
	/// Reuses the options and roomData last set by JoinRandomRoom, so the new room carries the same
	/// properties that other players search with.
	/// </summary>
	void onFailedJoinRandomRoom(bool val)
	{
		Debug.Log("Joining random failed! Possible of no room exist and now creating a new room");
		string roomNamePrefix = GlobalVariables.gameType.ToString()+"_";
		curRoomName = roomNamePrefix+Random.Range(100, 9999);
		PhotonNetwork.CreateRoom(curRoomName, GlobalVariables.roomOptions, TypedLobby.Default);
	}

	void onCreatedRoom(bool val)
	{
		// Drops any slot_index left over from a previous room before slots are assigned again.
		if(PhotonNetwork.player!=null)
			PhotonNetworkManager.instance.ClearPlayerProperties(PhotonNetwork.player, "slot_index");

		// Read from the room rather than from local settings, so a player who joined takes on the
		// room's bet type and minimum bet.
		string betType = PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.BetType);
		if(betType=="gems")
		{
			GlobalVariables.bIsCoins = false;
		}
		else
		{
			GlobalVariables.bIsCoins = true;
		}
		GlobalVariables.MinBetAmount = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.MinimumBet);
		StartCoroutine(LoadGame());
		if(GlobalVariables.bLobbyRoomOwner)
		{
			// The owner flag is cleared before publishing, so only the first room entry after
			// becoming owner sends the chat message.
			GlobalVariables.bLobbyRoomOwner = false;
			GlobalVariables.bPlayingWithFriends = false;
			Debug.Log("Sending room name : "+curRoomName);
			Dictionary<string,string> messageDictionary = new Dictionary<string, string>();
			messageDictionary["application"] = PR_Config.instance.appSKU;
			messageDictionary["type"] = "join_room";
			messageDictionary["room_name"] = curRoomName;
			messageDictionary["locale"] = PR_Profile.Locale;
			messageDictionary["fb_id"] = GlobalVariables.Player.fb_id;
			messageDictionary["sender_player_id"] = GlobalVariables.Player.my_id;
			messageDictionary["avaters_data"] = GlobalVariables.avaters_data.toJson();
			messageDictionary["sender"] = GlobalVariables.Player.toJsonMinify();
			messageDictionary["message"] = string.Format("Room is now ready and you can join now!", GlobalVariables.Player.name);
			messageDictionary["created_at"] = System.DateTime.UtcNow.ToString();
			if(!PhotonChatUI.ChatManager.Instance.PublishMessage(messageDictionary))
			{
				ToastBox.instance.Show("ID_CreatedRoomMessageFailedToSend", false);
			}
		}
	}

	/// <summary>
	/// Stops LoadGame from running twice while a load is in progress, since the load yields for a
	/// second.
	/// </summary>
	bool bLoadingGame = false;
	private int requiredCredits;
	IEnumerator LoadGame()
	{
		if(bLoadingGame)
		{
			yield break;   
		}
		PhotonRoomInfoManager.instance.AssignBetText();
		bLoadingGame = true;

		// In Show_AllIns rooms a temporary balance lower than requiredCredits is topped up by
		// exchanging requiredCredits; for example 200 temporary credits against 1000 required
		// triggers an exchange of 1000.
		if(GlobalVariables.gameType == GameType.Show_AllIns)
		{
			if(GlobalVariables.bIsCoins)
			{
				if(GlobalVariables.Player.temporary_credits<requiredCredits)
				{
					PR_Player.ExchangeToTemporaryCredits(requiredCredits, "deposit_allin_mode", GlobalVariables.gameType+"", null);
				}
			}
			else
			{
				if(GlobalVariables.Player.temporary_gems<requiredCredits)
				{
					PR_Player.ExchangeToTemporaryGems(requiredCredits, "bet_cardgame", "place_bet", null);
				}
			}
		}
		MainMenuManager.instance.DestroyBox();
		yield return new WaitForSeconds(1);// delay to make every player assigned slot_index
		BusyIndicatorBox.instance.Hide();
		// The HUD and cards appear only after the wait, and the flag is then released for the next
		// load.
		MainMenuManager.instance.CreateBox(MenuType.IngameHUDMenu);
		PhotonNetworkManager.instance.PrepareGame();
		Box_Cards.instance.Show();
		bLoadingGame = false;
	}
}
