// Replacement of Photon's client library (PUN): FriendInfo, one entry of PhotonNetwork.Friends after FindFriends.
public class FriendInfo
{
	public string UserId { get; internal set; }
	public string Name { get { return UserId; } }
	public bool IsOnline { get; internal set; }
	public string Room { get; internal set; }
	public bool IsInRoom { get { return IsOnline && !string.IsNullOrEmpty(Room); } }

	public override string ToString()
	{
		return string.Format("{0}\t is: {1}", UserId, !IsOnline ? "offline" : IsInRoom ? "playing" : "on master");
	}
}
