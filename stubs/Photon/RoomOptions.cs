// Replacement of Photon's client library (PUN): RoomOptions, the settings of a room that CreateRoom makes.
// Both spellings of PUN's versions (MaxPlayers / maxPlayers, IsOpen / isOpen, ...) are the same setting.
using ExitGames.Client.Photon;

/// <summary>
/// A plain bag of settings in which each pair of spellings reads and writes one field; maxPlayers
/// truncates an int to a byte, so 300 becomes 44.
/// </summary>
public class RoomOptions
{
	private bool isVisibleField = true;
	private bool isOpenField = true;
	private bool cleanupCacheOnLeaveField = true;

	public byte MaxPlayers;
	public int PlayerTtl;
	public int EmptyRoomTtl;
	public Hashtable CustomRoomProperties;
	public string[] CustomRoomPropertiesForLobby = new string[0];
	public string[] Plugins;
	public bool SuppressRoomEvents;
	public bool PublishUserId;

	public bool IsVisible { get { return isVisibleField; } set { isVisibleField = value; } }
	public bool isVisible { get { return isVisibleField; } set { isVisibleField = value; } }
	public bool IsOpen { get { return isOpenField; } set { isOpenField = value; } }
	public bool isOpen { get { return isOpenField; } set { isOpenField = value; } }
	public int maxPlayers { get { return MaxPlayers; } set { MaxPlayers = (byte)value; } }
	public bool CleanupCacheOnLeave { get { return cleanupCacheOnLeaveField; } set { cleanupCacheOnLeaveField = value; } }
	public bool cleanupCacheOnLeave { get { return cleanupCacheOnLeaveField; } set { cleanupCacheOnLeaveField = value; } }
	public Hashtable customRoomProperties { get { return CustomRoomProperties; } set { CustomRoomProperties = value; } }
	public string[] customRoomPropertiesForLobby { get { return CustomRoomPropertiesForLobby; } set { CustomRoomPropertiesForLobby = value; } }
	public bool publishUserId { get { return PublishUserId; } set { PublishUserId = value; } }
	public string[] plugins { get { return Plugins; } set { Plugins = value; } }
	public bool suppressRoomEvents { get { return SuppressRoomEvents; } set { SuppressRoomEvents = value; } }
}
