using System.Collections.Generic;
using UnityEngine;

namespace PhotonChatUI
{
	/// <summary>
	/// The friends' chat channel, where a room owner tells its friends that the room is ready. No chat
	/// service runs beside the game's servers, so a message is not delivered and PublishMessage says so.
	/// </summary>
	public class ChatManager
	{
		private static ChatManager s_Instance = null;

		public static ChatManager Instance
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = new ChatManager();
				}
				return s_Instance;
			}
		}

		public bool PublishMessage(Dictionary<string, string> message)
		{
			string type;
			message.TryGetValue("type", out type);
			Debug.Log("Chat: no chat service to publish " + type);
			return false;
		}
	}
}
