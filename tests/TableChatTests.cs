// Two player clients at one table: A in this process, B a child process (TableClient) that reports what its screen
// shows; the web and realtime server stand-ins run here. Table chat with its history, the bubble and emojis on the
// seat, B blocking A, and A tapping B's seat for B's profile or to send the in-game gift A picked.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using AldaRex;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static TestUi;

public class TableChatTests : TableTests
{
	Process child;
	readonly List<string> lines = new List<string>();

	public TableChatTests() : base("tablechat")
	{
	}

	public override void Dispose()
	{
		try { if (child != null && !child.HasExited) child.Kill(true); } catch (Exception) { }
		base.Dispose();
		try { Directory.Delete(dir, true); } catch (IOException) { }
	}

	void StartB()
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Tests.dll") + "\" table-client")
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
		};
		info.Environment["PREFS_DIR"] = Path.Combine(dir, "b");
		info.Environment["FB_TEST_USER_ID"] = "fb_b";
		info.Environment["FB_TEST_USER_NAME"] = "Bo Bo";
		child = Process.Start(info);
		child.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
		child.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
		child.BeginOutputReadLine();
		child.BeginErrorReadLine();
	}

	// what B reported, in order
	string[] Reports()
	{
		lock (lines)
			return lines.Where(l => l.StartsWith("@@ ")).Select(l => l.Substring(3)).ToArray();
	}

	// runs A's frames until B has reported this
	void AwaitB(string report, int seconds = 20)
	{
		string log;
		if (Host.RunUntil(() => Reports().Contains(report), seconds))
			return;
		lock (lines)
			log = string.Join("\n", lines);
		Assert.Fail("B did not report \"" + report + "\":\n" + log);
	}

	void Say(string message)
	{
		Box_IngameChat chat = Box_IngameChat.instance;
		chat.inputField.ActivateInputField();
		chat.inputField.text = message;
		chat.inputField.DeactivateInputField();
	}

	void Emoji(int emoji)
	{
		Box_Emojis.instance.Show();
		Host.Click(Box_Emojis.instance.parentItems.GetChild(emoji).gameObject);
	}

	static Avater SeatOf(string name)
	{
		return UnityEngine.Object.FindObjectsOfType<Avater>().Single(a => a.myPlayer != null && a.myPlayer.NickName == name);
	}

	[Fact]
	public void AtOneTableAsLinesAndEmojisReachBUntilBBlocksAAndATapOnBsSeatOpensItsProfileOrSendsTheGift()
	{
		web.IngameGifts.Add(new JObject { { "_id", "rose" }, { "title", "Rose" } });
		StartB();
		SignIn("Aung");
		GlobalVariables.gameType = GameType.ShanKoeMee;
		GlobalVariables.environment = EnvironmentType.Private;
		MainMenuManager.instance.CreateMenu(MenuType.JoinRoomsMenu);
		Host.Run(0.5f);
		JoinRoomsMenu menu = UnityEngine.Object.FindObjectOfType<JoinRoomsMenu>();
		menu.inputRoomName.text = "Chat Table";
		menu.inputPassword.text = menu.inputPasswordConfirm.text = "secret";
		Host.Click(menu.btnCreateNewRoom.gameObject);
		Assert.True(Host.RunUntil(() => PhotonNetworkManager.instance != null && PhotonNetworkManager.instance.GetNumPlayers() == 1 && AvaterManager.instance.myAvater != null, 10));

		// a line before B comes is in the history that B's chat reads
		Box_IngameChat.instance.Show();
		Say("hello table");
		Assert.True(Host.RunUntil(() => web.ChatMessages.Any(m => (string)m["room"] == "chat table"), 10));
		AwaitB("ready", 60);
		child.StandardInput.WriteLine("join Chat Table");
		AwaitB("joined", 30);
		AwaitB("chat Aung|hello table");

		Say("hi Bo Bo");
		AwaitB("chat Aung|hi Bo Bo");
		AwaitB("bubble hi Bo Bo");
		Emoji(5);
		AwaitB("emoji 5");
		Assert.Equal(new[] { "hello table", "hi Bo Bo" }, Box_IngameChat.instance.adapterChat.Items.Select(m => m.message));

		// B blocks A from A's seat: A's next line stays on A's screen only (the emoji after it still comes)
		child.StandardInput.WriteLine("block");
		AwaitB("blocked");
		Say("still there?");
		Emoji(6);
		AwaitB("emoji 6");
		Assert.DoesNotContain("chat Aung|still there?", Reports());
		Assert.Equal("still there?", Box_IngameChat.instance.adapterChat.Items.Last().message);

		// A taps B's seat: B's profile
		Host.Click(SeatOf("Bo Bo").btnAvater.gameObject);
		Assert.True(Host.RunUntil(() => Box_OtherPlayerProfile.instance.txtTitle.Text == "Bo Bo", 10));
		Box_OtherPlayerProfile.instance.Hide();

		// A picks the gift, then taps B's seat: it is sent, and flies in on B's screen too
		Box_Emojis.instance.Show();
		Assert.True(Host.RunUntil(() => Box_Emojis.instance.parentGifts.childCount == 1, 10));
		Host.Click(Box_Emojis.instance.parentGifts.GetChild(0).gameObject);
		Assert.Equal("rose", GlobalVariables.ingameGift.my_id);
		Host.Click(SeatOf("Bo Bo").btnAvater.gameObject);
		Assert.Null(GlobalVariables.ingameGift);
		Assert.True(Host.RunUntil(() => web.IngameGiftTransactions.Count == 1, 10));
		JObject sent = web.IngameGiftTransactions[0];
		Assert.Equal(new[] { "Aung", "Bo Bo", "rose" }, new[] { (string)sent["sender_name"], (string)sent["receiver_name"], (string)sent["ingame_gift_id"] });
		AwaitB("gift");
	}
}
