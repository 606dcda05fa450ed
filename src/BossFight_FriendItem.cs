using UnityEngine;

/// <summary>
/// A friend's place on the boss fight invitations box (Box_BossFightInvites.friendItems).
/// </summary>
public class BossFight_FriendItem : MonoBehaviour
{
}
