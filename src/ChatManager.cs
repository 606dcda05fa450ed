using System.Collections.Generic;
using ExitGames.Client.Photon.Chat;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using AldaRex;

namespace PhotonChatUI
{
	/// <summary>
	/// The friends' chat over Photon Chat. A signed-in player publishes on the channel of his user id and
	/// listens on his friends' channels (GlobalVariables.User.friends_list), so that what a room owner publishes
	/// ("join_room" when his room is ready) reaches his friends, whose client shows the invitation in
	/// Box_RequestJoin.
	/// </summary>
	public class ChatManager : MonoBehaviour, IChatClientListener
	{
		private static ChatManager s_Instance = null;

		public static ChatManager Instance
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = FindObjectOfType(typeof(ChatManager)) as ChatManager;
					if (s_Instance == null)
						Debug.Log("Could not locate an ChatManager object. \n You have to have exactly one ChatManager in the scene.");
				}
				return s_Instance;
			}
		}

		void OnApplicationQuit()
		{
			s_Instance = null;
		}

		private ChatClient chatClient = null;

		// connects once the player is signed in, then takes the chat's messages each frame
		void Update()
		{
			if (chatClient == null)
			{
				if (!PR_User.LoggedIn || GlobalVariables.Player == null || GlobalVariables.User == null)
					return;
				chatClient = new ChatClient(this);
				chatClient.Connect(PR_Config.instance.appSKU, PR_Config.versionCode.ToString(), new AuthenticationValues(GlobalVariables.Player.user_id));
			}
			chatClient.Service();
		}

		void OnDestroy()
		{
			if (chatClient != null)
				chatClient.Disconnect();
		}

		public bool PublishMessage(Dictionary<string, string> message)
		{
			if (chatClient == null || !chatClient.CanChat)
			{
				Debug.Log("Chat: not connected, the message is not sent");
				return false;
			}
			return chatClient.PublishMessage(chatClient.UserId, JsonConvert.SerializeObject(message));
		}

		public void OnConnected()
		{
			Debug.Log("Chat: connected as " + chatClient.UserId + ", " + GlobalVariables.User.friends_list.Count + " friends");
			chatClient.Subscribe(GlobalVariables.User.friends_list.ToArray());
		}

		public void OnDisconnected()
		{
			Debug.Log("Chat: disconnected");
		}

		public void OnGetMessages(string channelName, string[] senders, object[] messages)
		{
			for (int i = 0; i < messages.Length; i++)
			{
				ChatMessage chatMessage = new ChatMessage(senders[i], JObject.Parse((string)messages[i]));
				if (chatMessage.type == "join_room")
					Box_RequestJoin.instance.Show(chatMessage);
				Debug.Log(string.Format("Chat: {0} from {1}{2}: {3}", chatMessage.type, chatMessage.sender.name, chatMessage.type == "join_room" ? " shown" : string.Empty, chatMessage.message));
			}
		}
	}
}
