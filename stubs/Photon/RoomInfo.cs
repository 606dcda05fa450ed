// Replacement of Photon's client library (PUN): RoomInfo, a room as the lobby list shows it (only the custom
// properties that the room lists for the lobby). Both spellings of PUN's versions are offered.
using ExitGames.Client.Photon;

/// <summary>
/// Holds a lobby entry's name, properties and counts; SetState fills the count and flags, and two
/// rooms count as equal whenever their names match.
/// </summary>
public class RoomInfo
{
	protected string nameField;
	protected byte maxPlayersField;
	protected bool openField = true;
	protected bool visibleField = true;
	protected int lobbyPlayerCount;
	private Hashtable customPropertiesField = new Hashtable();

	public bool removedFromList { get; internal set; }

	internal RoomInfo(string roomName, Hashtable properties)
	{
		nameField = roomName;
		if (properties != null)
			customPropertiesField = properties;
	}

	public string Name { get { return nameField; } }
	public string name { get { return nameField; } }

	public Hashtable CustomProperties { get { return customPropertiesField; } }
	public Hashtable customProperties { get { return customPropertiesField; } }

	public virtual int PlayerCount { get { return lobbyPlayerCount; } }
	public int playerCount { get { return PlayerCount; } }

	public byte MaxPlayers { get { return maxPlayersField; } }
	public int maxPlayers { get { return maxPlayersField; } }

	public bool IsOpen { get { return openField; } }
	public bool open { get { return openField; } }

	public bool IsVisible { get { return visibleField; } }
	public bool visible { get { return visibleField; } }

	internal void SetState(int count, byte max, bool isOpen, bool isVisible)
	{
		lobbyPlayerCount = count;
		maxPlayersField = max;
		openField = isOpen;
		visibleField = isVisible;
	}

	public override bool Equals(object other)
	{
		RoomInfo otherRoom = other as RoomInfo;
		return otherRoom != null && Name == otherRoom.Name;
	}

	public override int GetHashCode()
	{
		return nameField == null ? 0 : nameField.GetHashCode();
	}

	public override string ToString()
	{
		return string.Format("Room: '{0}' {1},{2} {4}/{3} players.", nameField, visibleField ? "visible" : "hidden", openField ? "open" : "closed", maxPlayersField, PlayerCount);
	}
}
