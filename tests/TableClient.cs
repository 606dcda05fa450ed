// The second player client of the table tests, run as a child process ("dotnet Tests.dll table-client"): a start of
// the program (Boot.Start) driven like the client in the test process, by commands on its standard input ("join
// <room>", "block"). It prints, in lines starting "@@ ", what its screen shows of the other seat as it comes: chat
// lines of its table chat, the chat bubble and emojis on the seat, gifts flying in.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using AldaRex;
using UnityEngine;

public static class TableClient
{
	public static int Main(string[] args)
	{
		if (args.Length == 0 || args[0] != "table-client")
			return 1;
		ConcurrentQueue<string> commands = new ConcurrentQueue<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
				commands.Enqueue(line);
			commands.Enqueue("quit");
		}) { IsBackground = true }.Start();

		Boot.Start();
		// the login menu signs in by itself
		Wait(() => GlobalVariables.bAuthorised && UnityEngine.Object.FindObjectOfType<MyMainMenu>() != null);
		MenuPhotonNetworkManager.instance.Connect();
		Wait(() => PhotonNetwork.insideLobby);
		Say("ready");

		int lines = 0, gifts = 0, emoji = -1;
		string bubble = string.Empty, command;
		while (true)
		{
			Host.Step();
			Thread.Sleep(2);
			var items = Box_IngameChat.instance.adapterChat.Items;
			for (; lines < items.Count; lines++)
				Say("chat " + items[lines].player_name + "|" + items[lines].message);
			Avater other = OtherSeat();
			if (other != null)
			{
				int shown = other.objEmoji.transform.localScale == Vector3.one ? ShownEmoji(other.objEmoji) : -1;
				if (shown != emoji && shown != -1)
					Say("emoji " + shown);
				emoji = shown;
				if (other.txtChat.Text != bubble && other.txtChat.Text != string.Empty)
					Say("bubble " + other.txtChat.Text);
				bubble = other.txtChat.Text;
			}
			int flying = UnityEngine.Object.FindObjectsOfType<IngameGiftItem>().Length;
			if (flying > gifts)
				Say("gift");
			gifts = flying;

			if (!commands.TryDequeue(out command))
				continue;
			if (command == "quit")
				return 0;
			if (command.StartsWith("join "))
				Join(command.Substring(5));
			else if (command == "block")
				Block(other);
		}
	}

	static void Say(string text)
	{
		Console.WriteLine("@@ " + text);
	}

	static void Wait(Func<bool> done)
	{
		if (!Host.RunUntil(done, 30))
			throw new TimeoutException();
	}

	// the seat of the other player at this client's table
	static Avater OtherSeat()
	{
		return UnityEngine.Object.FindObjectsOfType<Avater>().FirstOrDefault(a => a.myPlayer != null && !a.myPlayer.IsLocal);
	}

	// which emoji the seat's animator plays (the clip EmojiManager put in)
	static int ShownEmoji(EmojiAnimator emoji)
	{
		AnimatorOverrideController clips = emoji.animator == null ? null : emoji.animator.runtimeAnimatorController as AnimatorOverrideController;
		return clips == null ? -1 : Array.IndexOf(EmojiManager.instance.animEmojis, clips["Anim_Emoji"]);
	}

	// the room from the private rooms' list; the chat's history when seated, as the table's chat button opens it
	static void Join(string room)
	{
		GlobalVariables.gameType = GameType.ShanKoeMee;
		GlobalVariables.environment = EnvironmentType.Private;
		MainMenuManager.instance.CreateMenu(MenuType.JoinRoomsMenu);
		RoomSelectionButton button = null;
		Wait(() => (button = UnityEngine.Object.FindObjectsOfType<RoomSelectionButton>().FirstOrDefault(b => b.RoomName == room)) != null);
		Host.Run(0.5f);
		Host.Click(button.btnJoin.gameObject);
		Wait(() => PhotonNetworkManager.instance != null && PhotonNetworkManager.instance.GetNumPlayers() == 2 && OtherSeat() != null);
		Box_IngameChat.instance.Show();
		Box_IngameChat.instance.RetrieveHistory();
		Say("joined");
	}

	// the other player's profile from their seat, and its block button
	static void Block(Avater other)
	{
		Host.Click(other.btnAvater.gameObject);
		Box_OtherPlayerProfile profile = Box_OtherPlayerProfile.instance;
		Wait(() => profile.txtTitle.Text == other.myPlayer.NickName && profile.btnBlock.gameObject.activeInHierarchy);
		Host.Click(profile.btnBlock.gameObject);
		Wait(() => PR_User.IsBlocked(other.myPlayer.UserId));
		Say("blocked");
	}
}
