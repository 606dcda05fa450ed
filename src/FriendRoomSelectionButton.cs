using UnityEngine;
using AldaRex;

/// <summary>
/// An online friend on the social rooms list: their name and the room they are in; tapping joins
/// that room.
/// </summary>
public class FriendRoomSelectionButton : MonoBehaviour
{
	public UI_Button btnJoin;
	public FontSelector txtName;
	public FontSelector txtRoom;

	[System.NonSerialized]
	public FriendInfo friend;
	[System.NonSerialized]
	public PR_Player player;

	void Start()
	{
		btnJoin.AddEventListener(gameObject, "onJoin", "onSelectionChanged");
	}

	public void Initialise(FriendInfo friend, PR_Player player)
	{
		this.friend = friend;
		this.player = player;
		txtName.SetText(player.name, false);
		txtRoom.SetText(friend.IsInRoom ? friend.Room : string.Empty, false);
	}

	void onJoin()
	{
		if (friend != null && friend.IsInRoom)
			RoomInfoManager.instance.JoinRoom(friend.Room);
	}

	public void DeSpawn()
	{
		SpawnManager.instance.DeSpawn(this);
	}
}
