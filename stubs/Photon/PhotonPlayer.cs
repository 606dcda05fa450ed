// Replacement of Photon's client library (PUN): PhotonPlayer, one player (actor) of the current room, or the local
// player before it joins one. Both spellings of PUN's versions (NickName / name, CustomProperties /
// customProperties, IsMasterClient / isMasterClient, ...) are offered.
using System;
using ExitGames.Client.Photon;

/// <summary>
/// Keeps an actor's number, name and custom properties on this client and hands name and property
/// changes to PhotonNetwork to send; equality, hashing and ordering go by actor number alone, and
/// GetNextFor wraps from the highest number back to the lowest.
/// </summary>
public class PhotonPlayer : IComparable<PhotonPlayer>, IEquatable<PhotonPlayer>
{
	private int actorID = -1;
	private string nickNameField = string.Empty;
	private Hashtable customPropertiesField = new Hashtable();

	public readonly bool isLocal;
	public object TagObject;

	public PhotonPlayer(bool isLocal, int actorID, string name)
	{
		this.isLocal = isLocal;
		this.actorID = actorID;
		nickNameField = name ?? string.Empty;
	}

	public int ID { get { return actorID; } }
	public int ActorNumber { get { return actorID; } }
	public bool IsLocal { get { return isLocal; } }

	public string UserId { get; internal set; }
	public string userId { get { return UserId; } internal set { UserId = value; } }

	public bool IsInactive { get; internal set; }
	public bool isInactive { get { return IsInactive; } }

	public string NickName
	{
		get { return nickNameField; }
		set
		{
			if (!isLocal)
			{
				UnityEngine.Debug.LogWarning("Error: Cannot change the name of a remote player!");
				return;
			}
			if (string.Equals(value, nickNameField))
				return;
			nickNameField = value ?? string.Empty;
			PhotonNetwork.SendNickName(nickNameField);
		}
	}

	public string name { get { return NickName; } set { NickName = value; } }

	public bool IsMasterClient { get { return PhotonNetwork.masterClient != null && PhotonNetwork.masterClient.ID == actorID; } }
	public bool isMasterClient { get { return IsMasterClient; } }

	public Hashtable CustomProperties { get { return customPropertiesField; } internal set { customPropertiesField = value ?? new Hashtable(); } }
	public Hashtable customProperties { get { return customPropertiesField; } internal set { CustomProperties = value; } }

	// The custom properties plus the name under key 255, as PUN gives them.
	public Hashtable AllProperties
	{
		get
		{
			Hashtable all = (Hashtable)customPropertiesField.Clone();
			all[(byte)255] = nickNameField;
			return all;
		}
	}

	public Hashtable allProperties { get { return AllProperties; } }

	internal void SetActorID(int id)
	{
		actorID = id;
	}

	internal void SetNickNameFromServer(string value)
	{
		nickNameField = value ?? string.Empty;
	}

	// Merges the given properties (null values remove keys) here at once; in a room the server tells everyone in
	// it, this client included. With expectedValues the server makes the change only if they match.
	public bool SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
	{
		if (propertiesToSet == null)
			return false;
		bool noCas = expectedValues == null || expectedValues.Count == 0;
		if (noCas)
			PhotonNetwork.MergeProperties(customPropertiesField, propertiesToSet);
		if (PhotonNetwork.room != null && actorID > 0)
			return PhotonNetwork.SendPlayerProperties(this, propertiesToSet, expectedValues);
		return noCas;
	}

	public static PhotonPlayer Find(int ID)
	{
		return PhotonNetwork.FindPlayer(ID);
	}

	public static PhotonPlayer Get(int id)
	{
		return PhotonNetwork.FindPlayer(id);
	}

	public PhotonPlayer GetNext()
	{
		return GetNextFor(ID);
	}

	public PhotonPlayer GetNextFor(PhotonPlayer currentPlayer)
	{
		return currentPlayer == null ? null : GetNextFor(currentPlayer.ID);
	}

	public PhotonPlayer GetNextFor(int currentPlayerId)
	{
		PhotonPlayer[] players = PhotonNetwork.playerList;
		if (players.Length == 0)
			return null;
		PhotonPlayer next = null;
		PhotonPlayer lowest = null;
		foreach (PhotonPlayer p in players)
		{
			if (lowest == null || p.ID < lowest.ID)
				lowest = p;
			if (p.ID > currentPlayerId && (next == null || p.ID < next.ID))
				next = p;
		}
		return next ?? lowest;
	}

	public int CompareTo(PhotonPlayer other)
	{
		return other == null ? -1 : ID.CompareTo(other.ID);
	}

	public bool Equals(PhotonPlayer other)
	{
		return other != null && ID == other.ID;
	}

	public override bool Equals(object p)
	{
		PhotonPlayer other = p as PhotonPlayer;
		return other != null && ID == other.ID;
	}

	public override int GetHashCode()
	{
		return ID;
	}

	public override string ToString()
	{
		if (string.IsNullOrEmpty(NickName))
			return string.Format("#{0:00}{1}{2}", ID, IsInactive ? " (inactive)" : " ", IsMasterClient ? "(master)" : "");
		return string.Format("'{0}'{1}{2}", NickName, IsInactive ? " (inactive)" : " ", IsMasterClient ? "(master)" : "");
	}
}
