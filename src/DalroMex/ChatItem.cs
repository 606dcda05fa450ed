using UnityEngine;

namespace DalroMex.UI
{
	/// <summary>
	/// The look of one chat line (the player's own, another's, and their sticker forms).
	/// </summary>
	public class ChatItem : MonoBehaviour
	{
	}
}
