using Newtonsoft.Json.Linq;
using AldaRex;

/// <summary>
/// A message of the friends' chat (PhotonChatUI.ChatManager) as its sender published it: its type
/// ("join_room", "leave_room"), text, room (of a "join_room") and sender, with the sender's ids on the game's server and
/// on the chat.
/// </summary>
public class ChatMessage
{
	public string type = string.Empty;
	public string message = string.Empty;
	public string room_name = string.Empty;
	public PR_Player sender = new PR_Player();
	public string PRUserID = string.Empty;
	public string PhotonID = string.Empty;

	public ChatMessage(string photonID, JObject data)
	{
		PhotonID = photonID;
		type = PR_Utility.ParseString(data, "type");
		message = PR_Utility.ParseString(data, "message");
		room_name = PR_Utility.ParseString(data, "room_name");
		string strSender = PR_Utility.ParseString(data, "sender");
		if (!string.IsNullOrEmpty(strSender))
			sender = new PR_Player(JObject.Parse(strSender));
		PRUserID = sender.user_id;
	}
}
