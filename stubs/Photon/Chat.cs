// Replacement of Photon Chat's client (ExitGames.Client.Photon.Chat), over the Photon server stand-in (the
// PHOTON_SERVER setting): a chat client connects with its user id, subscribes to channels and publishes messages
// on them; the messages of its channels reach its listener in Service(), which the game calls every frame.
using System.Text.Json.Nodes;
using UnityEngine;

namespace ExitGames.Client.Photon.Chat
{
	public interface IChatClientListener
	{
		void OnConnected();
		void OnDisconnected();
		void OnGetMessages(string channelName, string[] senders, object[] messages);
	}

	public class ChatClient
	{
		private readonly IChatClientListener listener;
		private PhotonNetwork.Link link;

		public ChatClient(IChatClientListener listener)
		{
			this.listener = listener;
		}

		public string UserId { get; private set; }

		// connected, so that subscribing and publishing go out
		public bool CanChat { get; private set; }

		public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
		{
			string host;
			int port;
			if (link != null || authValues == null || string.IsNullOrEmpty(authValues.UserId))
				return false;
			if (!PhotonNetwork.ParseAddress(System.Environment.GetEnvironmentVariable("PHOTON_SERVER"), out host, out port))
			{
				Debug.LogError("ChatClient: the setting PHOTON_SERVER (host:port of the Photon server stand-in on 127.0.0.1) is missing or wrong.");
				return false;
			}
			UserId = authValues.UserId;
			link = new PhotonNetwork.Link();
			link.Open(host, port);
			return true;
		}

		public void Service()
		{
			JsonObject m;
			while (link != null && link.Inbox.TryDequeue(out m))
			{
				switch ((string)m["ev"])
				{
					case "_open":
						JsonObject hello = Op("hello");
						hello["userId"] = UserId;
						link.Send(hello);
						break;
					case "welcome":
						CanChat = true;
						listener.OnConnected();
						break;
					case "chat":
						listener.OnGetMessages((string)m["channel"], new[] { (string)m["sender"] }, new[] { Wire.Decode(m["msg"]) });
						break;
					case "_failed":
					case "_closed":
						Disconnect();
						listener.OnDisconnected();
						break;
				}
			}
		}

		public bool Subscribe(string[] channels)
		{
			if (!CanChat)
				return false;
			JsonObject op = Op("subscribe");
			JsonArray list = new JsonArray();
			foreach (string channel in channels)
				list.Add(channel);
			op["channels"] = list;
			link.Send(op);
			return true;
		}

		public bool PublishMessage(string channelName, object message)
		{
			if (!CanChat)
				return false;
			JsonObject op = Op("publish");
			op["channel"] = channelName;
			op["msg"] = Wire.Encode(message);
			link.Send(op);
			return true;
		}

		public void Disconnect()
		{
			CanChat = false;
			if (link != null)
				link.Close();
			link = null;
		}

		private static JsonObject Op(string name)
		{
			JsonObject o = new JsonObject();
			o["op"] = name;
			return o;
		}
	}
}
