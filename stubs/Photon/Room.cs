// Replacement of Photon's client library (PUN): Room, the room this client is in (PhotonNetwork.room). Setting
// its properties or open/visible/max sends the change to the server, which tells everyone in the room.
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class Room : RoomInfo
{
	internal string[] lobbyProperties = new string[0];

	internal Room(string roomName, Hashtable properties) : base(roomName, properties)
	{
	}

	public override int PlayerCount
	{
		get { return PhotonNetwork.room == this ? PhotonNetwork.playerList.Length : lobbyPlayerCount; }
	}

	public new bool IsOpen
	{
		get { return openField; }
		set { SetRoomState(value, visibleField, maxPlayersField); }
	}

	public new bool open
	{
		get { return openField; }
		set { SetRoomState(value, visibleField, maxPlayersField); }
	}

	public new bool IsVisible
	{
		get { return visibleField; }
		set { SetRoomState(openField, value, maxPlayersField); }
	}

	public new bool visible
	{
		get { return visibleField; }
		set { SetRoomState(openField, value, maxPlayersField); }
	}

	public new byte MaxPlayers
	{
		get { return maxPlayersField; }
		set { SetRoomState(openField, visibleField, value); }
	}

	public new int maxPlayers
	{
		get { return maxPlayersField; }
		set { SetRoomState(openField, visibleField, (byte)value); }
	}

	public string[] PropertiesListedInLobby { get { return lobbyProperties; } }
	public string[] propertiesListedInLobby { get { return lobbyProperties; } }

	public int MasterClientId { get { return PhotonNetwork.masterClient == null ? 0 : PhotonNetwork.masterClient.ID; } }
	public int masterClientId { get { return MasterClientId; } }

	private void SetRoomState(bool isOpen, bool isVisible, byte max)
	{
		openField = isOpen;
		visibleField = isVisible;
		maxPlayersField = max;
		PhotonNetwork.SendRoomState(this);
	}

	// Merges the given properties (null values remove keys) here at once and has the server tell everyone in
	// the room, this client included. With expectedValues the server makes the change only if they match.
	public bool SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
	{
		if (propertiesToSet == null)
			return false;
		bool noCas = expectedValues == null || expectedValues.Count == 0;
		if (noCas)
			PhotonNetwork.MergeProperties(CustomProperties, propertiesToSet);
		return PhotonNetwork.SendRoomProperties(this, propertiesToSet, expectedValues);
	}

	public void SetPropertiesListedInLobby(string[] propsListedInLobby)
	{
		lobbyProperties = propsListedInLobby ?? new string[0];
		PhotonNetwork.SendRoomState(this);
	}

	public override string ToString()
	{
		return string.Format("Room: '{0}' {1},{2} {4}/{3} players.", nameField, visibleField ? "visible" : "hidden", openField ? "open" : "closed", maxPlayersField, PlayerCount);
	}
}
