// Replacement of Photon's client library (PUN): PhotonNetwork, the static client. It talks to stubs/PhotonServer
// over TCP (address from the PHOTON_SERVER setting, e.g. 127.0.0.1:5055; newline-delimited JSON, see Wire).
// Messages are read on a socket thread, queued, and handled on the main thread inside the frame loop
// (UnityEngine.Host.Post); PUN's callbacks (OnJoinedRoom, ...) are sent by name to every live MonoBehaviour.
// Both vintages of PUN's names are offered (playerList / PlayerList, isMasterClient / IsMasterClient, ...).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using UnityEngine;
using Debug = UnityEngine.Debug;

public static class PhotonNetwork
{
	public const int MAX_VIEW_IDS = 1000;

	public static string gameVersion;
	public static bool autoJoinLobby = true;
	public static bool automaticallySyncScene;
	public static bool autoCleanUpPlayerObjects = true;
	public static PhotonLogLevel logLevel = PhotonLogLevel.ErrorsOnly;
	public static int sendRate = 20;
	public static int sendRateOnSerialize = 10;
	public static IPunPrefabPool PrefabPool;
	public static TypedLobby lobby = TypedLobby.Default;
	public static AuthenticationValues AuthValues { get; set; }
	public static List<FriendInfo> Friends { get; internal set; }

	private static Link s_Link;
	private static ClientState s_State = ClientState.PeerCreated;
	private static bool s_InLobby;
	private static Room s_Room;
	private static readonly SortedDictionary<int, PhotonPlayer> s_Players = new SortedDictionary<int, PhotonPlayer>();
	private static int s_MasterId;
	private static readonly PhotonPlayer s_Local = new PhotonPlayer(true, -1, string.Empty);
	private static RoomInfo[] s_RoomList = new RoomInfo[0];
	private static int s_CountOfPlayers;
	private static int s_CountOfPlayersInRooms;
	private static string s_LastRoomName;
	private static bool s_MessageQueueRunning = true;
	private static long s_ServerTimeAtWelcome;
	private static readonly Stopwatch s_Clock = new Stopwatch();
	private static readonly Stopwatch s_FriendsClock = new Stopwatch();
	private static int s_LastViewSubId;
	private static readonly List<PhotonView> s_Instantiated = new List<PhotonView>();
	private static readonly List<JsonObject> s_PendingRpcs = new List<JsonObject>();
	private static readonly Stopwatch s_PendingClock = new Stopwatch();
	private static readonly Dictionary<string, MethodInfo> s_CallbackCache = new Dictionary<string, MethodInfo>();

	// Messages are handled each frame (and as soon as they come, through Host.Post).
	static PhotonNetwork()
	{
		Host.BeforeUpdate += Drain;
	}

	// ---------------------------------------------------------------- state

	public static PhotonPlayer player { get { return s_Local; } }
	public static PhotonPlayer LocalPlayer { get { return s_Local; } }

	public static string playerName { get { return s_Local.NickName; } set { s_Local.NickName = value; } }
	public static string NickName { get { return s_Local.NickName; } set { s_Local.NickName = value; } }

	public static Room room { get { return s_Room; } }
	public static Room CurrentRoom { get { return s_Room; } }

	public static bool inRoom { get { return s_Room != null; } }
	public static bool InRoom { get { return s_Room != null; } }

	public static bool insideLobby { get { return s_InLobby; } }
	public static bool InLobby { get { return s_InLobby; } }

	public static PhotonPlayer[] playerList
	{
		get
		{
			PhotonPlayer[] list = new PhotonPlayer[s_Players.Count];
			s_Players.Values.CopyTo(list, 0);
			return list;
		}
	}

	public static PhotonPlayer[] PlayerList { get { return playerList; } }

	public static PhotonPlayer[] otherPlayers
	{
		get
		{
			List<PhotonPlayer> others = new List<PhotonPlayer>();
			foreach (PhotonPlayer p in s_Players.Values)
				if (p != s_Local)
					others.Add(p);
			return others.ToArray();
		}
	}

	public static PhotonPlayer[] PlayerListOthers { get { return otherPlayers; } }

	public static PhotonPlayer masterClient { get { return s_Room == null ? null : FindPlayer(s_MasterId); } }
	public static PhotonPlayer MasterClient { get { return masterClient; } }

	public static bool isMasterClient { get { return s_Room != null && s_MasterId == s_Local.ID; } }
	public static bool IsMasterClient { get { return isMasterClient; } }
	public static bool isNonMasterClientInRoom { get { return s_Room != null && !isMasterClient; } }

	public static ClientState connectionStateDetailed { get { return s_State; } }
	public static ClientState NetworkClientState { get { return s_State; } }

	public static ConnectionState connectionState
	{
		get
		{
			switch (s_State)
			{
				case ClientState.PeerCreated:
				case ClientState.Disconnected:
				case ClientState.Uninitialized:
					return ConnectionState.Disconnected;
				case ClientState.ConnectingToMasterserver:
					return ConnectionState.Connecting;
				case ClientState.Disconnecting:
					return ConnectionState.Disconnecting;
				default:
					return ConnectionState.Connected;
			}
		}
	}

	public static bool connected { get { return s_Link != null && connectionState == ConnectionState.Connected; } }
	public static bool IsConnected { get { return connected; } }
	public static bool connecting { get { return s_State == ClientState.ConnectingToMasterserver; } }

	public static bool connectedAndReady
	{
		get { return connected && (s_State == ClientState.ConnectedToMaster || s_State == ClientState.JoinedLobby || s_State == ClientState.Joined); }
	}

	public static bool IsConnectedAndReady { get { return connectedAndReady; } }

	public static bool isMessageQueueRunning
	{
		get { return s_MessageQueueRunning; }
		set
		{
			s_MessageQueueRunning = value;
			if (value)
				Host.Post(Drain);
		}
	}

	public static int countOfRooms { get { return s_RoomList.Length; } }
	public static int countOfPlayers { get { return s_CountOfPlayers; } }
	public static int countOfPlayersInRooms { get { return s_CountOfPlayersInRooms; } }
	public static int countOfPlayersOnMaster { get { return s_CountOfPlayers - s_CountOfPlayersInRooms; } }

	public static int FriendsListAge { get { return s_FriendsClock.IsRunning ? (int)s_FriendsClock.ElapsedMilliseconds : 0; } }

	// Server time in ms and in seconds, shared by all clients of the server.
	public static int ServerTimestamp { get { return (int)(s_ServerTimeAtWelcome + s_Clock.ElapsedMilliseconds); } }
	public static double time { get { return (uint)ServerTimestamp / 1000.0; } }

	public static int GetPing()
	{
		return 1;
	}

	public static RoomInfo[] GetRoomList()
	{
		return (RoomInfo[])s_RoomList.Clone();
	}

	// ---------------------------------------------------------------- connecting

	public static bool ConnectUsingSettings(string gameVersion)
	{
		PhotonNetwork.gameVersion = gameVersion;
		return Connect();
	}

	// The address and app id that PUN takes here are the cloud's; the stand-in connects to PHOTON_SERVER.
	public static bool ConnectToMaster(string masterServerAddress, int port, string appID, string gameVersion)
	{
		PhotonNetwork.gameVersion = gameVersion;
		return Connect();
	}

	public static bool ConnectToBestCloudServer(string gameVersion)
	{
		PhotonNetwork.gameVersion = gameVersion;
		return Connect();
	}

	public static bool Reconnect()
	{
		return Connect();
	}

	public static bool ReconnectAndRejoin()
	{
		string roomName = s_LastRoomName;
		if (string.IsNullOrEmpty(roomName))
		{
			Debug.LogWarning("ReconnectAndRejoin() failed: there is no room to rejoin.");
			return false;
		}
		if (!Connect())
			return false;
		s_RejoinAfterConnect = roomName;
		return true;
	}

	private static string s_RejoinAfterConnect;

	private static bool Connect()
	{
		if (s_Link != null)
		{
			Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + s_State);
			return false;
		}
		string setting = Environment.GetEnvironmentVariable("PHOTON_SERVER");
		string host;
		int port;
		if (!ParseAddress(setting, out host, out port))
		{
			Debug.LogError("PhotonNetwork: the setting PHOTON_SERVER (host:port of the Photon server stand-in on 127.0.0.1) is missing or wrong: '" + setting + "'.");
			Host.Post(() => SendMonoMessage("OnFailedToConnectToPhoton", DisconnectCause.InvalidRegion));
			return false;
		}
		s_RejoinAfterConnect = null;
		s_State = ClientState.ConnectingToMasterserver;
		s_Link = new Link();
		s_Link.Open(host, port);
		return true;
	}

	internal static bool ParseAddress(string setting, out string host, out int port)
	{
		host = null;
		port = 0;
		if (string.IsNullOrEmpty(setting))
			return false;
		int colon = setting.LastIndexOf(':');
		if (colon <= 0 || !int.TryParse(setting.Substring(colon + 1), out port))
			return false;
		host = setting.Substring(0, colon);
		return host == "127.0.0.1" || host == "localhost";
	}

	public static void Disconnect()
	{
		Link link = s_Link;
		if (link == null)
			return;
		s_Link = null;
		link.Close();
		bool wasInRoom = s_Room != null;
		ClearRoom();
		s_InLobby = false;
		s_State = ClientState.Disconnected;
		Host.Post(() =>
		{
			if (wasInRoom)
				SendMonoMessage("OnLeftRoom");
			SendMonoMessage("OnDisconnectedFromPhoton");
		});
	}

	// ---------------------------------------------------------------- lobby, rooms

	public static bool JoinLobby()
	{
		return JoinLobby(null);
	}

	public static bool JoinLobby(TypedLobby typedLobby)
	{
		if (!connected || s_Room != null)
			return false;
		if (typedLobby != null)
			lobby = typedLobby;
		Send(Op("joinLobby"));
		return true;
	}

	public static bool LeaveLobby()
	{
		if (!connected || !s_InLobby)
			return false;
		Send(Op("leaveLobby"));
		s_InLobby = false;
		s_State = ClientState.ConnectedToMaster;
		Host.Post(() => SendMonoMessage("OnLeftLobby"));
		return true;
	}

	public static bool CreateRoom(string roomName)
	{
		return CreateRoom(roomName, null, null, null);
	}

	public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers)
	{
		RoomOptions options = new RoomOptions();
		options.IsVisible = isVisible;
		options.IsOpen = isOpen;
		options.MaxPlayers = (byte)maxPlayers;
		return CreateRoom(roomName, options, null, null);
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		return CreateRoom(roomName, roomOptions, typedLobby, null);
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby, string[] expectedUsers)
	{
		if (!ReadyForRoomOperation("CreateRoom"))
			return false;
		JsonObject op = Op("create");
		op["room"] = roomName;
		AddRoomOptions(op, roomOptions ?? new RoomOptions());
		StartJoining(op);
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		return JoinRoom(roomName, null);
	}

	public static bool JoinRoom(string roomName, string[] expectedUsers)
	{
		if (!ReadyForRoomOperation("JoinRoom"))
			return false;
		if (string.IsNullOrEmpty(roomName))
		{
			Debug.LogError("JoinRoom failed. A roomname is required. If you don't know one, how will you join?");
			return false;
		}
		JsonObject op = Op("join");
		op["room"] = roomName;
		StartJoining(op);
		return true;
	}

	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby, string[] expectedUsers = null)
	{
		if (!ReadyForRoomOperation("JoinOrCreateRoom"))
			return false;
		if (string.IsNullOrEmpty(roomName))
		{
			Debug.LogError("JoinOrCreateRoom failed. A roomname is required. If you don't know one, how will you join?");
			return false;
		}
		JsonObject op = Op("join");
		op["room"] = roomName;
		op["createIfMissing"] = true;
		AddRoomOptions(op, roomOptions ?? new RoomOptions());
		StartJoining(op);
		return true;
	}

	public static bool JoinRandomRoom()
	{
		return JoinRandomRoom(null, 0, MatchmakingMode.FillRoom, null, null, null);
	}

	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
	{
		return JoinRandomRoom(expectedCustomRoomProperties, expectedMaxPlayers, MatchmakingMode.FillRoom, null, null, null);
	}

	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter, string[] expectedUsers = null)
	{
		if (!ReadyForRoomOperation("JoinRandomRoom"))
			return false;
		JsonObject op = Op("joinRandom");
		op["expected"] = Wire.EncodeTable(expectedCustomRoomProperties);
		op["max"] = (int)expectedMaxPlayers;
		StartJoining(op);
		return true;
	}

	public static bool LeaveRoom(bool becomeInactive = true)
	{
		if (s_Room == null)
		{
			Debug.LogWarning("PhotonNetwork.LeaveRoom() was called while not in a room.");
			return false;
		}
		Send(Op("leave"));
		ClearRoom();
		s_State = ClientState.Leaving;
		return true;
	}

	public static bool FindFriends(string[] friendsToFind)
	{
		if (!connected || friendsToFind == null)
			return false;
		JsonObject op = Op("findFriends");
		JsonArray ids = new JsonArray();
		foreach (string id in friendsToFind)
			ids.Add(id);
		op["ids"] = ids;
		Send(op);
		return true;
	}

	public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
	{
		if (s_Room == null || masterClientPlayer == null)
			return false;
		JsonObject op = Op("setMaster");
		op["actor"] = masterClientPlayer.ID;
		Send(op);
		return true;
	}

	// The master client asks another player to leave the room (it leaves on its own side, as in PUN).
	public static bool CloseConnection(PhotonPlayer kickPlayer)
	{
		if (s_Room == null || kickPlayer == null)
			return false;
		if (!isMasterClient)
		{
			Debug.LogError("CloseConnection: Only the masterclient can kick another player.");
			return false;
		}
		JsonObject op = Op("close");
		op["actor"] = kickPlayer.ID;
		Send(op);
		return true;
	}

	public static void SetPlayerCustomProperties(Hashtable customProperties)
	{
		if (customProperties == null)
		{
			customProperties = new Hashtable();
			foreach (object key in s_Local.CustomProperties.Keys)
				customProperties[key] = null;
		}
		s_Local.SetCustomProperties(customProperties);
	}

	// Removes the keys locally only, as PUN does.
	public static void RemovePlayerCustomProperties(string[] customPropertiesToDelete)
	{
		if (customPropertiesToDelete == null)
		{
			s_Local.CustomProperties = new Hashtable();
			return;
		}
		foreach (string key in customPropertiesToDelete)
			s_Local.CustomProperties.Remove(key);
	}

	public static void LoadLevel(string levelName)
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene(levelName);
	}

	private static bool ReadyForRoomOperation(string name)
	{
		if (!connected || s_Room != null || (s_State != ClientState.ConnectedToMaster && s_State != ClientState.JoinedLobby))
		{
			Debug.LogError(name + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster. State: " + s_State);
			return false;
		}
		return true;
	}

	private static void AddRoomOptions(JsonObject op, RoomOptions options)
	{
		op["max"] = (int)options.MaxPlayers;
		op["open"] = options.IsOpen;
		op["visible"] = options.IsVisible;
		op["props"] = Wire.EncodeTable(options.CustomRoomProperties);
		JsonArray lobbyProps = new JsonArray();
		if (options.CustomRoomPropertiesForLobby != null)
			foreach (string key in options.CustomRoomPropertiesForLobby)
				lobbyProps.Add(key);
		op["lobbyProps"] = lobbyProps;
		op["cleanup"] = options.CleanupCacheOnLeave;
	}

	private static void StartJoining(JsonObject op)
	{
		op["nick"] = s_Local.NickName;
		op["playerProps"] = Wire.EncodeTable(s_Local.CustomProperties);
		s_State = ClientState.Joining;
		Send(op);
	}

	// ---------------------------------------------------------------- properties (called by Room / PhotonPlayer)

	internal static void MergeProperties(Hashtable target, Hashtable changes)
	{
		foreach (KeyValuePair<object, object> pair in changes)
		{
			if (pair.Value == null)
				target.Remove(pair.Key);
			else
				target[pair.Key] = pair.Value;
		}
	}

	internal static bool SendRoomProperties(Room r, Hashtable props, Hashtable expected)
	{
		if (r != s_Room || s_Room == null)
			return false;
		JsonObject op = Op("roomProps");
		op["props"] = Wire.EncodeTable(props);
		if (expected != null && expected.Count > 0)
			op["expected"] = Wire.EncodeTable(expected);
		Send(op);
		return true;
	}

	internal static bool SendPlayerProperties(PhotonPlayer target, Hashtable props, Hashtable expected)
	{
		if (s_Room == null)
			return false;
		JsonObject op = Op("playerProps");
		op["actor"] = target.ID;
		op["props"] = Wire.EncodeTable(props);
		if (expected != null && expected.Count > 0)
			op["expected"] = Wire.EncodeTable(expected);
		Send(op);
		return true;
	}

	internal static void SendRoomState(Room r)
	{
		if (r != s_Room || s_Room == null)
			return;
		JsonObject op = Op("roomState");
		op["open"] = r.IsOpen;
		op["visible"] = r.IsVisible;
		op["max"] = (int)r.MaxPlayers;
		JsonArray lobbyProps = new JsonArray();
		foreach (string key in r.lobbyProperties)
			lobbyProps.Add(key);
		op["lobbyProps"] = lobbyProps;
		Send(op);
	}

	internal static void SendNickName(string nick)
	{
		if (s_Link == null || s_State == ClientState.ConnectingToMasterserver)
			return;
		JsonObject op = Op("nick");
		op["nick"] = nick;
		Send(op);
	}

	internal static PhotonPlayer FindPlayer(int id)
	{
		PhotonPlayer p;
		if (s_Players.TryGetValue(id, out p))
			return p;
		return null;
	}

	// ---------------------------------------------------------------- RPCs

	internal static void RPC(PhotonView view, string methodName, PhotonTargets target, PhotonPlayer targetPlayer, object[] parameters)
	{
		if (view == null || string.IsNullOrEmpty(methodName))
			return;
		if (s_Room == null)
		{
			Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all.");
			return;
		}
		if (parameters == null)
			parameters = new object[0];
		if (targetPlayer != null)
		{
			if (targetPlayer.ID == s_Local.ID)
				ExecuteRpc(view, methodName, parameters, s_Local, ServerTimestamp);
			else
				SendRpc(view, methodName, "actor", targetPlayer.ID, false, parameters);
			return;
		}
		switch (target)
		{
			case PhotonTargets.All:
				SendRpc(view, methodName, "others", 0, false, parameters);
				ExecuteRpc(view, methodName, parameters, s_Local, ServerTimestamp);
				break;
			case PhotonTargets.AllBuffered:
				SendRpc(view, methodName, "others", 0, true, parameters);
				ExecuteRpc(view, methodName, parameters, s_Local, ServerTimestamp);
				break;
			case PhotonTargets.Others:
				SendRpc(view, methodName, "others", 0, false, parameters);
				break;
			case PhotonTargets.OthersBuffered:
				SendRpc(view, methodName, "others", 0, true, parameters);
				break;
			case PhotonTargets.MasterClient:
				if (isMasterClient)
					ExecuteRpc(view, methodName, parameters, s_Local, ServerTimestamp);
				else
					SendRpc(view, methodName, "master", 0, false, parameters);
				break;
			case PhotonTargets.AllViaServer:
				SendRpc(view, methodName, "all", 0, false, parameters);
				break;
			case PhotonTargets.AllBufferedViaServer:
				SendRpc(view, methodName, "all", 0, true, parameters);
				break;
		}
	}

	private static void SendRpc(PhotonView view, string methodName, string target, int actor, bool buffered, object[] parameters)
	{
		JsonObject op = Op("rpc");
		op["target"] = target;
		op["actor"] = actor;
		op["buffered"] = buffered;
		op["view"] = view.viewID;
		op["method"] = methodName;
		op["args"] = Wire.EncodeArgs(parameters);
		Send(op);
	}

	internal static PhotonView FindView(int viewID)
	{
		PhotonView view = PhotonView.Registered(viewID);
		if (view != null)
			return view;
		// Give every live scene object its view id, then look again.
		foreach (Photon.MonoBehaviour behaviour in Photon.MonoBehaviour.s_Created.ToArray())
		{
			if (behaviour == null)
				continue;
			PhotonView pv = behaviour.photonView;
			if (pv != null)
				pv.EnsureId();
		}
		foreach (PhotonView pv in PhotonView.s_AllViews.ToArray())
			if (pv != null)
				pv.EnsureId();
		return PhotonView.Registered(viewID);
	}

	// Calls the [PunRPC] method of that name on the components of the view's GameObject (a trailing
	// PhotonMessageInfo parameter gets the sender); if none has it, on those of its parents.
	private static void ExecuteRpc(PhotonView view, string methodName, object[] args, PhotonPlayer sender, int timestamp)
	{
		PhotonMessageInfo info = new PhotonMessageInfo(sender, timestamp, view);
		bool found = false;
		Transform t = view.transform;
		while (t != null && !found)
		{
			foreach (UnityEngine.MonoBehaviour behaviour in t.gameObject.GetComponents<UnityEngine.MonoBehaviour>())
				found |= CallRpc(behaviour, methodName, args, info);
			t = t.parent;
		}
		// A script whose PhotonView field names this view (a scene reference the engine stand-in filled in).
		if (!found)
		{
			foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.MonoBehaviour)))
			{
				UnityEngine.MonoBehaviour behaviour = o as UnityEngine.MonoBehaviour;
				if (behaviour != null && !(behaviour is PhotonView) && ReferencesView(behaviour, view))
					found |= CallRpc(behaviour, methodName, args, info);
			}
		}
		if (!found)
		{
			StringBuilder types = new StringBuilder();
			foreach (object a in args)
				types.Append(types.Length > 0 ? ", " : "").Append(a == null ? "null" : a.GetType().Name);
			Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" marked with the [PunRPC](C#) property! Args: " + types);
		}
	}

	private static bool CallRpc(UnityEngine.MonoBehaviour behaviour, string methodName, object[] args, PhotonMessageInfo info)
	{
		if (behaviour == null)
			return false;
		object[] callArgs;
		MethodInfo method = FindRpcMethod(behaviour.GetType(), methodName, args, info, out callArgs);
		if (method == null)
			return false;
		try
		{
			object result = method.Invoke(behaviour, callArgs);
			IEnumerator routine = result as IEnumerator;
			if (routine != null)
				behaviour.StartCoroutine(routine);
		}
		catch (TargetInvocationException e)
		{
			Debug.LogError("Exception in RPC " + methodName + ": " + e.InnerException);
		}
		return true;
	}

	private static bool ReferencesView(UnityEngine.MonoBehaviour behaviour, PhotonView view)
	{
		for (Type t = behaviour.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (f.FieldType == typeof(PhotonView) && (object)f.GetValue(behaviour) == view)
					return true;
		return false;
	}

	private static MethodInfo FindRpcMethod(Type type, string methodName, object[] args, PhotonMessageInfo info, out object[] callArgs)
	{
		callArgs = null;
		HashSet<MethodInfo> seen = new HashSet<MethodInfo>();
		for (Type t = type; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name != methodName || !Attribute.IsDefined(m, typeof(PunRPC), true))
					continue;
				if (!seen.Add(m.GetBaseDefinition()))
					continue;
				ParameterInfo[] ps = m.GetParameters();
				bool withInfo = ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo);
				if (ps.Length != args.Length && !withInfo)
					continue;
				object[] converted = new object[ps.Length];
				bool ok = true;
				for (int i = 0; i < args.Length && ok; i++)
					ok = TryConvert(args[i], ps[i].ParameterType, out converted[i]);
				if (!ok)
					continue;
				if (withInfo)
					converted[ps.Length - 1] = info;
				callArgs = converted;
				return m;
			}
		}
		return null;
	}

	internal static bool TryConvert(object value, Type target, out object result)
	{
		result = value;
		if (value == null)
			return !target.IsValueType || Nullable.GetUnderlyingType(target) != null;
		if (target.IsInstanceOfType(value))
			return true;
		try
		{
			if (target.IsEnum && (value is IConvertible) && !(value is string))
			{
				result = Enum.ToObject(target, Convert.ToInt64(value));
				return true;
			}
			if ((target.IsPrimitive || target == typeof(decimal)) && value.GetType().IsPrimitive)
			{
				result = Convert.ChangeType(value, target);
				return true;
			}
			if (target.IsArray && value is Array)
			{
				Array source = (Array)value;
				Type elementType = target.GetElementType();
				Array array = Array.CreateInstance(elementType, source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					object item;
					if (!TryConvert(source.GetValue(i), elementType, out item))
						return false;
					array.SetValue(item, i);
				}
				result = array;
				return true;
			}
		}
		catch (Exception)
		{
		}
		return false;
	}

	// ---------------------------------------------------------------- networked objects

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
	{
		return Instantiate(prefabName, position, rotation, group, null);
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		if (s_Room == null)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + s_State);
			return null;
		}
		return InstantiateNetworked(prefabName, position, rotation, group, data, s_Local.ID);
	}

	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		if (s_Room == null || !isMasterClient)
		{
			Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client should be in a room and be the Master Client.");
			return null;
		}
		return InstantiateNetworked(prefabName, position, rotation, group, data, 0);
	}

	private static GameObject InstantiateNetworked(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data, int owner)
	{
		GameObject go = MakePrefab(prefabName, position, rotation);
		if (go == null)
			return null;
		PhotonView[] views = ViewsOf(go);
		JsonArray ids = new JsonArray();
		foreach (PhotonView view in views)
		{
			int id = AllocateViewId();
			view.SetInstantiated(id, owner, data);
			view.group = group;
			s_Instantiated.Add(view);
			ids.Add(id);
		}
		JsonObject op = Op("inst");
		op["prefab"] = prefabName;
		op["pos"] = Wire.Encode(position);
		op["rot"] = Wire.Encode(rotation);
		op["group"] = (int)group;
		op["data"] = Wire.EncodeArgs(data);
		op["views"] = ids;
		op["owner"] = owner;
		Send(op);
		SendToObject(go, "OnPhotonInstantiate", new PhotonMessageInfo(s_Local, ServerTimestamp, views[0]));
		return go;
	}

	private static int AllocateViewId()
	{
		for (int tries = 0; tries < MAX_VIEW_IDS; tries++)
		{
			s_LastViewSubId = s_LastViewSubId % (MAX_VIEW_IDS - 1) + 1;
			int id = s_Local.ID * MAX_VIEW_IDS + s_LastViewSubId;
			if (PhotonView.Registered(id) == null)
				return id;
		}
		Debug.LogError("AllocateViewID() failed. User " + s_Local.ID + " is out of view IDs.");
		return s_Local.ID * MAX_VIEW_IDS;
	}

	private static GameObject MakePrefab(string prefabName, Vector3 position, Quaternion rotation)
	{
		if (PrefabPool != null)
			return PrefabPool.Instantiate(prefabName, position, rotation);
		GameObject prefab = Resources.Load<GameObject>(prefabName);
		if (prefab == null)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
			return null;
		}
		return UnityEngine.Object.Instantiate(prefab, position, rotation);
	}

	private static PhotonView[] ViewsOf(GameObject go)
	{
		PhotonView[] views = go.GetComponentsInChildren<PhotonView>(true);
		if (views == null || views.Length == 0)
			views = new PhotonView[] { go.AddComponent<PhotonView>() };
		return views;
	}

	public static void Destroy(PhotonView targetView)
	{
		if (targetView != null)
			Destroy(targetView.gameObject);
	}

	public static void Destroy(GameObject targetGo)
	{
		if (targetGo == null)
			return;
		PhotonView[] views = targetGo.GetComponentsInChildren<PhotonView>(true);
		JsonArray ids = new JsonArray();
		foreach (PhotonView view in views)
		{
			if (!view.isMine)
			{
				Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor masterClient taking over for owner who left: " + view);
				return;
			}
			ids.Add(view.viewID);
			s_Instantiated.Remove(view);
		}
		if (s_Room != null && ids.Count > 0)
		{
			JsonObject op = Op("destroy");
			op["views"] = ids;
			Send(op);
		}
		RemoveObject(targetGo);
	}

	private static void RemoveObject(GameObject go)
	{
		if (go == null)
			return;
		if (PrefabPool != null)
			PrefabPool.Destroy(go);
		else
			UnityEngine.Object.Destroy(go);
	}

	// ---------------------------------------------------------------- callbacks

	// Sends a PUN callback by name to every live MonoBehaviour (parameters: none, one, or several as object[]).
	internal static void SendMonoMessage(string methodName, params object[] parameters)
	{
		object value = parameters == null || parameters.Length == 0 ? null : parameters.Length == 1 ? parameters[0] : parameters;
		UnityEngine.Object[] all = UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.MonoBehaviour));
		foreach (UnityEngine.Object o in all)
		{
			UnityEngine.MonoBehaviour behaviour = o as UnityEngine.MonoBehaviour;
			if (behaviour != null)
				Invoke(behaviour, methodName, value);
		}
	}

	private static void SendToObject(GameObject go, string methodName, object value)
	{
		foreach (UnityEngine.MonoBehaviour behaviour in go.GetComponents<UnityEngine.MonoBehaviour>())
			if (behaviour != null)
				Invoke(behaviour, methodName, value);
	}

	private static void Invoke(UnityEngine.MonoBehaviour behaviour, string methodName, object value)
	{
		MethodInfo method = FindCallback(behaviour.GetType(), methodName);
		if (method == null)
			return;
		try
		{
			ParameterInfo[] ps = method.GetParameters();
			object[] args = ps.Length == 0 ? null : new object[] { value };
			object result = method.Invoke(behaviour, args);
			IEnumerator routine = result as IEnumerator;
			if (routine != null)
				behaviour.StartCoroutine(routine);
		}
		catch (TargetInvocationException e)
		{
			Debug.LogError("Exception in " + behaviour.GetType().Name + "." + methodName + ": " + e.InnerException);
		}
		catch (ArgumentException e)
		{
			Debug.LogError("Cannot call " + behaviour.GetType().Name + "." + methodName + ": " + e.Message);
		}
	}

	private static MethodInfo FindCallback(Type type, string methodName)
	{
		string key = type.AssemblyQualifiedName + ":" + methodName;
		MethodInfo found;
		if (s_CallbackCache.TryGetValue(key, out found))
			return found;
		for (Type t = type; t != null && found == null; t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name == methodName && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
				{
					found = m;
					break;
				}
			}
		}
		s_CallbackCache[key] = found;
		return found;
	}

	// ---------------------------------------------------------------- messages from the server (main thread)

	private static void Drain()
	{
		RetryPendingRpcs();
		Link link = s_Link;
		JsonObject message;
		while (link != null && s_Link == link && s_MessageQueueRunning && link.Inbox.TryDequeue(out message))
		{
			try
			{
				Handle(message);
			}
			catch (Exception e)
			{
				Debug.LogError("PhotonNetwork: error handling '" + (string)message["ev"] + "': " + e);
			}
		}
	}

	private static void Handle(JsonObject m)
	{
		switch ((string)m["ev"])
		{
			case "_open":
			{
				string userId = AuthValues != null && !string.IsNullOrEmpty(AuthValues.UserId) ? AuthValues.UserId : (s_Local.UserId ?? Guid.NewGuid().ToString());
				JsonObject hello = Op("hello");
				hello["userId"] = userId;
				hello["nick"] = s_Local.NickName;
				hello["version"] = gameVersion;
				Send(hello);
				SendMonoMessage("OnConnectedToPhoton");
				break;
			}
			case "_failed":
				s_Link = null;
				s_State = ClientState.Disconnected;
				Debug.LogError("PhotonNetwork: cannot connect to the Photon server stand-in: " + (string)m["msg"]);
				SendMonoMessage("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
				break;
			case "_closed":
			{
				s_Link = null;
				bool wasInRoom = s_Room != null;
				ClearRoom();
				s_InLobby = false;
				s_State = ClientState.Disconnected;
				if (wasInRoom)
					SendMonoMessage("OnLeftRoom");
				SendMonoMessage("OnConnectionFail", DisconnectCause.DisconnectByServerLogic);
				SendMonoMessage("OnDisconnectedFromPhoton");
				break;
			}
			case "welcome":
				s_Local.UserId = (string)m["userId"];
				s_ServerTimeAtWelcome = (long)m["time"];
				s_Clock.Restart();
				s_State = ClientState.ConnectedToMaster;
				if (s_RejoinAfterConnect != null)
				{
					string roomName = s_RejoinAfterConnect;
					s_RejoinAfterConnect = null;
					JoinRoom(roomName);
				}
				else if (autoJoinLobby)
					Send(Op("joinLobby"));
				else
					SendMonoMessage("OnConnectedToMaster");
				break;
			case "lobby":
				if (s_Room != null || s_State == ClientState.Joining)
					break;
				s_InLobby = true;
				s_State = ClientState.JoinedLobby;
				SendMonoMessage("OnJoinedLobby");
				break;
			case "rooms":
				ReadRoomList(m);
				SendMonoMessage("OnReceivedRoomListUpdate");
				break;
			case "joined":
				ReadJoined(m);
				if ((bool)m["created"])
					SendMonoMessage("OnCreatedRoom");
				SendMonoMessage("OnJoinedRoom");
				break;
			case "failed":
			{
				if (s_Room != null)
					break;
				s_State = s_InLobby ? ClientState.JoinedLobby : ClientState.ConnectedToMaster;
				object[] codeAndMsg = new object[] { (short)(int)m["code"], (string)m["msg"] };
				string op = (string)m["op"];
				string callback = op == "create" ? "OnPhotonCreateRoomFailed" : op == "joinRandom" ? "OnPhotonRandomJoinFailed" : "OnPhotonJoinRoomFailed";
				Debug.Log("Photon: " + op + " failed: " + codeAndMsg[0] + " " + codeAndMsg[1]);
				SendMonoMessage(callback, codeAndMsg);
				break;
			}
			case "left":
				s_State = ClientState.ConnectedToMaster;
				SendMonoMessage("OnLeftRoom");
				if (autoJoinLobby)
					Send(Op("joinLobby"));
				else
					SendMonoMessage("OnConnectedToMaster");
				break;
			case "enter":
			{
				if (s_Room == null)
					break;
				PhotonPlayer p = ReadPlayer(m["player"] as JsonObject);
				SendMonoMessage("OnPhotonPlayerConnected", p);
				break;
			}
			case "leave":
			{
				if (s_Room == null)
					break;
				int actor = (int)m["actor"];
				int master = (int)m["master"];
				if (master != s_MasterId)
				{
					s_MasterId = master;
					SendMonoMessage("OnMasterClientSwitched", FindPlayer(master));
				}
				PhotonPlayer gone = FindPlayer(actor);
				if (gone == null)
					break;
				if (autoCleanUpPlayerObjects)
					DestroyObjectsOf(actor);
				s_Players.Remove(actor);
				SendMonoMessage("OnPhotonPlayerDisconnected", gone);
				break;
			}
			case "master":
			{
				if (s_Room == null)
					break;
				int master = (int)m["actor"];
				if (master == s_MasterId)
					break;
				s_MasterId = master;
				SendMonoMessage("OnMasterClientSwitched", FindPlayer(master));
				break;
			}
			case "roomProps":
			{
				if (s_Room == null)
					break;
				Hashtable changed = Wire.DecodeTable(m["props"] as JsonArray);
				MergeProperties(s_Room.CustomProperties, changed);
				SendMonoMessage("OnPhotonCustomRoomPropertiesChanged", changed);
				break;
			}
			case "roomState":
				if (s_Room == null)
					break;
				s_Room.SetState(0, (byte)(int)m["max"], (bool)m["open"], (bool)m["visible"]);
				s_Room.lobbyProperties = ReadStrings(m["lobbyProps"] as JsonArray);
				break;
			case "playerProps":
			{
				if (s_Room == null)
					break;
				PhotonPlayer target = FindPlayer((int)m["actor"]);
				if (target == null)
					break;
				Hashtable changed = Wire.DecodeTable(m["props"] as JsonArray);
				MergeProperties(target.CustomProperties, changed);
				SendMonoMessage("OnPhotonPlayerPropertiesChanged", new object[] { target, changed });
				break;
			}
			case "nick":
			{
				PhotonPlayer target = FindPlayer((int)m["actor"]);
				if (target != null && target != s_Local)
					target.SetNickNameFromServer((string)m["nick"]);
				break;
			}
			case "rpc":
				if (s_Room == null)
					break;
				if (s_PendingRpcs.Count > 0 && s_PendingRpcs.Exists(p => (int)p["view"] == (int)m["view"]))
					s_PendingRpcs.Add(m);
				else if (!TryRunRpc(m))
					AddPending(m);
				break;
			case "close":
				if (s_Room != null)
					LeaveRoom();
				break;
			case "inst":
				if (s_Room != null)
					ReadInstantiate(m);
				break;
			case "destroy":
				foreach (JsonNode id in (JsonArray)m["views"])
				{
					PhotonView view = PhotonView.Registered((int)id);
					if (view != null)
					{
						s_Instantiated.Remove(view);
						RemoveObject(view.gameObject);
					}
				}
				break;
			case "friends":
			{
				List<FriendInfo> list = new List<FriendInfo>();
				foreach (JsonNode f in (JsonArray)m["list"])
				{
					FriendInfo info = new FriendInfo();
					info.UserId = (string)f["id"];
					info.IsOnline = (bool)f["online"];
					info.Room = (string)f["room"] ?? string.Empty;
					list.Add(info);
				}
				Friends = list;
				s_FriendsClock.Restart();
				SendMonoMessage("OnUpdatedFriendList");
				break;
			}
		}
	}

	private static bool TryRunRpc(JsonObject m)
	{
		PhotonView view = FindView((int)m["view"]);
		if (view == null)
			return false;
		PhotonPlayer sender = FindPlayer((int)m["sender"]);
		ExecuteRpc(view, (string)m["method"], Wire.DecodeArgs(m["args"] as JsonArray), sender, (int)m["ts"]);
		return true;
	}

	// An RPC for a view that this client has not made yet (its scene may still be loading) waits a few seconds;
	// Drain retries it each frame.
	private static void AddPending(JsonObject m)
	{
		if (s_PendingRpcs.Count == 0)
			s_PendingClock.Restart();
		s_PendingRpcs.Add(m);
	}

	private static void RetryPendingRpcs()
	{
		if (s_PendingRpcs.Count == 0)
			return;
		if (s_Room == null)
		{
			s_PendingRpcs.Clear();
			return;
		}
		HashSet<int> blocked = new HashSet<int>();
		List<JsonObject> still = new List<JsonObject>();
		foreach (JsonObject m in s_PendingRpcs.ToArray())
		{
			int view = (int)m["view"];
			if (blocked.Contains(view) || !TryRunRpc(m))
			{
				blocked.Add(view);
				still.Add(m);
			}
		}
		s_PendingRpcs.Clear();
		if (still.Count > 0 && s_PendingClock.ElapsedMilliseconds > 5000)
		{
			foreach (JsonObject m in still)
				Debug.LogWarning("Received RPC \"" + (string)m["method"] + "\" for viewID " + (int)m["view"] + " but this PhotonView does not exist!");
			still.Clear();
		}
		s_PendingRpcs.AddRange(still);
	}

	private static void ReadRoomList(JsonObject m)
	{
		List<RoomInfo> list = new List<RoomInfo>();
		foreach (JsonNode r in (JsonArray)m["list"])
		{
			RoomInfo info = new RoomInfo((string)r["name"], Wire.DecodeTable(r["props"] as JsonArray));
			info.SetState((int)r["count"], (byte)(int)r["max"], (bool)r["open"], (bool)r["visible"]);
			list.Add(info);
		}
		s_RoomList = list.ToArray();
		s_CountOfPlayers = (int)m["players"];
		s_CountOfPlayersInRooms = (int)m["inRooms"];
	}

	private static void ReadJoined(JsonObject m)
	{
		JsonObject r = (JsonObject)m["room"];
		Room joined = new Room((string)r["name"], Wire.DecodeTable(r["props"] as JsonArray));
		joined.SetState(0, (byte)(int)r["max"], (bool)r["open"], (bool)r["visible"]);
		joined.lobbyProperties = ReadStrings(r["lobbyProps"] as JsonArray);
		s_Players.Clear();
		s_Local.SetActorID((int)m["actor"]);
		s_Players[s_Local.ID] = s_Local;
		foreach (JsonNode p in (JsonArray)m["players"])
			ReadPlayer(p as JsonObject);
		s_MasterId = (int)m["master"];
		s_Room = joined;
		s_LastRoomName = joined.Name;
		s_InLobby = false;
		s_RoomList = new RoomInfo[0];
		s_State = ClientState.Joined;
		s_LastViewSubId = 0;
	}

	private static PhotonPlayer ReadPlayer(JsonObject p)
	{
		int actor = (int)p["actor"];
		PhotonPlayer player = FindPlayer(actor);
		if (player == null)
		{
			player = new PhotonPlayer(false, actor, (string)p["nick"]);
			s_Players[actor] = player;
		}
		if (player != s_Local)
		{
			player.SetNickNameFromServer((string)p["nick"]);
			player.CustomProperties = Wire.DecodeTable(p["props"] as JsonArray);
		}
		player.UserId = (string)p["userId"];
		return player;
	}

	private static void ReadInstantiate(JsonObject m)
	{
		string prefabName = (string)m["prefab"];
		int owner = (int)m["owner"];
		object[] data = Wire.DecodeArgs(m["data"] as JsonArray);
		if (data.Length == 0)
			data = null;
		GameObject go = MakePrefab(prefabName, (Vector3)Wire.Decode(m["pos"]), (Quaternion)Wire.Decode(m["rot"]));
		if (go == null)
			return;
		PhotonView[] views = ViewsOf(go);
		JsonArray ids = (JsonArray)m["views"];
		for (int i = 0; i < views.Length && i < ids.Count; i++)
		{
			views[i].SetInstantiated((int)ids[i], owner, data);
			views[i].group = (int)m["group"];
			s_Instantiated.Add(views[i]);
		}
		SendToObject(go, "OnPhotonInstantiate", new PhotonMessageInfo(FindPlayer((int)m["sender"]), (int)m["ts"], views[0]));
	}

	private static void DestroyObjectsOf(int actor)
	{
		foreach (PhotonView view in s_Instantiated.ToArray())
		{
			if (view == null)
			{
				s_Instantiated.Remove(view);
				continue;
			}
			if (view.ownerId == actor)
			{
				s_Instantiated.Remove(view);
				RemoveObject(view.gameObject);
			}
		}
	}

	private static string[] ReadStrings(JsonArray list)
	{
		List<string> result = new List<string>();
		if (list != null)
			foreach (JsonNode n in list)
				result.Add((string)n);
		return result.ToArray();
	}

	// Leaves the room locally: players go, networked objects are destroyed, the local player keeps its properties.
	private static void ClearRoom()
	{
		if (s_Room == null)
			return;
		foreach (PhotonView view in s_Instantiated.ToArray())
			if (view != null)
				RemoveObject(view.gameObject);
		s_Instantiated.Clear();
		s_PendingRpcs.Clear();
		s_Room = null;
		s_Players.Clear();
		s_MasterId = 0;
		s_Local.SetActorID(-1);
	}

	// ---------------------------------------------------------------- socket

	private static JsonObject Op(string name)
	{
		JsonObject o = new JsonObject();
		o["op"] = name;
		return o;
	}

	private static void Send(JsonObject message)
	{
		Link link = s_Link;
		if (link == null)
		{
			Debug.LogWarning("PhotonNetwork: not connected; '" + (string)message["op"] + "' is not sent.");
			return;
		}
		link.Send(message);
	}

	internal class Link
	{
		public readonly ConcurrentQueue<JsonObject> Inbox = new ConcurrentQueue<JsonObject>();
		private readonly object writeLock = new object();
		private TcpClient client;
		private StreamWriter writer;
		private volatile bool closing;

		public void Open(string host, int port)
		{
			Thread thread = new Thread(() => Run(host, port));
			thread.IsBackground = true;
			thread.Name = "Photon socket";
			thread.Start();
		}

		private void Run(string host, int port)
		{
			bool opened = false;
			try
			{
				client = new TcpClient();
				client.NoDelay = true;
				client.Connect(host, port);
				NetworkStream stream = client.GetStream();
				lock (writeLock)
					writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\n" };
				opened = true;
				Enqueue(Event("_open"));
				StreamReader reader = new StreamReader(stream, new UTF8Encoding(false));
				string line;
				while (!closing && (line = reader.ReadLine()) != null)
				{
					if (line.Length == 0)
						continue;
					JsonObject message = JsonNode.Parse(line) as JsonObject;
					if (message != null)
						Enqueue(message);
				}
			}
			catch (Exception e)
			{
				if (!opened && !closing)
				{
					JsonObject failed = Event("_failed");
					failed["msg"] = e.Message;
					Enqueue(failed);
					return;
				}
			}
			if (!closing)
				Enqueue(Event("_closed"));
		}

		private static JsonObject Event(string name)
		{
			JsonObject o = new JsonObject();
			o["ev"] = name;
			return o;
		}

		private void Enqueue(JsonObject message)
		{
			Inbox.Enqueue(message);
			Host.Post(Drain);
		}

		public void Send(JsonObject message)
		{
			string text = message.ToJsonString();
			lock (writeLock)
			{
				if (writer == null)
				{
					Debug.LogWarning("PhotonNetwork: still connecting; '" + (string)message["op"] + "' is not sent.");
					return;
				}
				try
				{
					writer.Write(text);
					writer.Write('\n');
					writer.Flush();
				}
				catch (Exception e)
				{
					Debug.LogWarning("PhotonNetwork: send failed: " + e.Message);
				}
			}
		}

		public void Close()
		{
			closing = true;
			try
			{
				if (client != null)
					client.Close();
			}
			catch (Exception)
			{
			}
		}
	}
}
