// The banker card games (Shan Koe Mee, Twenty-One, Koe Mee) at the table: whole rounds through the game's own
// managers, with the web and realtime server stand-ins hosted here, bots as child processes of the start program
// (RoomTests.Bot) and the player as the client in this process, run in real time beside them; then the rules the
// rounds rest on.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static TestUi;

public class BankerGameTests : TableTests
{
	public BankerGameTests() : base("bankertests")
	{
	}

	// The player client in this process, signed in and in the lobby, then seated at the room through the room list.
	void SeatPlayer(string name, GameType gameType, string room)
	{
		SignIn(name);
		GlobalVariables.gameType = gameType;
		MainMenuManager.instance.CreateMenu(MenuType.JoinRoomsMenu);
		RoomSelectionButton button = null;
		Assert.True(Host.RunUntil(() => (button = UnityEngine.Object.FindObjectsOfType<RoomSelectionButton>().FirstOrDefault(b => b.RoomName == room)) != null, 10));
		Host.Run(0.5f);
		Host.Click(button.btnJoin.gameObject);
		Assert.True(Realtime(() => PhotonNetworkManager.instance != null && PhotonNetworkManager.instance.GetNumPlayers() >= 2, 15));
	}

	static readonly Regex RoundResult = new Regex(@"Round result: (.+?) \[.*: (won|lost|draw), bet (\d+), player ([-+]?\d+), bank");

	[Fact]
	public void APlayerBetsDrawsAndIsPaidAtAShanKoeMeeTableWithTwoBots()
	{
		bots.Add(new RoomTests.Bot("bot1", dir, "ShanKoeMee", 100, 300));
		Assert.True(RoomTests.Wait(() => bots[0].LastSeats() != null, 60), bots[0].Log());
		bots.Add(new RoomTests.Bot("bot2", dir, "ShanKoeMee", 100, 300));
		SeatPlayer("player1", GameType.ShanKoeMee, bots[0].LastSeats().Groups[1].Value);
		Box_BetWindow betWindow = Box_BetWindow.instance;
		Box_CatchDraw catchDraw = Box_CatchDraw.instance;

		bool bBet = false, bDrawn = false;
		for (int round = 0; round < 4 && !(bBet && bDrawn); round++)
		{
			int endsSeen = Ends(bots[0]);
			int[] resultsSeen = RoundResults().Select(r => r.Count).ToArray();
			Assert.True(Realtime(() => betWindow.bActive || Table().IsDealer() && PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.NumBets) > 0, 90), string.Join("\n", Log()));
			Dictionary<string, long> before = new[] { "bot1", "bot2", "player1" }.ToDictionary(n => n, Credits);
			if (betWindow.bActive)
			{
				// the other seats' bet timers run here as bet timers: no "my turn" mark on them (turns come after the bets)
				Assert.False(Realtime(() => UnityEngine.Object.FindObjectsOfType<Avater>().Any(a => a.myPlayer != null && !a.myPlayer.IsLocal && a.objMyTurn.transform.localScale == Vector3.one), 1.5f));
				// the biggest bet is the bank, when the bank holds less than 50 minimum bets
				int bank = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney);
				Assert.Equal(MyUtility.toShortCurrency(Math.Min(bank, 50 * 100), true), betWindow.btnBet08.txtLabel.Text);
				Host.Click(betWindow.btnBet02.gameObject);
				bBet = true;
				Assert.True(Realtime(() => Credits("player1") == before["player1"] - 300, 5));
			}
			// my turn: a third card (a hand of 8 or 9 checks by itself)
			Assert.True(Realtime(() => Shown(catchDraw) || Ends(bots[0]) > endsSeen, 90), string.Join("\n", Log()));
			if (Shown(catchDraw))
			{
				Realtime(() => false, 1);
				Host.Click(catchDraw.btnDraw.gameObject);
				Assert.True(Realtime(() => PhotonUtility.GetPlayerProperties<string>(PhotonNetwork.player, PhotonEnums.Player.Cards).Split(',').Count(c => c.Length > 0) == 3, 10));
				bDrawn = true;
			}
			// leaving while others play waits for the end of the round: asked before the last round ends
			if (bBet && bDrawn)
			{
				Box_Pause.instance.Show();
				Host.Click(Box_Pause.instance.btnQuitGame.gameObject);
				Assert.True(GlobalVariables.bQuitOnNextRound);
			}
			// the round ends: each seat's credits changed by its bet and what its result says
			Assert.True(Realtime(() => Ends(bots[0]) > endsSeen, 90), bots[0].Log());
			List<Match> results = RoundResults().SelectMany((r, i) => r.Skip(resultsSeen[i])).ToList();
			Assert.NotEmpty(results);
			foreach (Match result in results)
			{
				string name = result.Groups[1].Value;
				Assert.Equal(before[name] - int.Parse(result.Groups[3].Value) + int.Parse(result.Groups[4].Value), Credits(name));
			}
		}
		Assert.True(bBet && bDrawn, string.Join("\n", Log()));

		// that round over, the main menu comes back
		Assert.True(Realtime(() => PhotonNetwork.room == null && UnityEngine.Object.FindObjectOfType<MyMainMenu>() != null, 30), string.Join("\n", Log()));
		Assert.False(GlobalVariables.bQuitOnNextRound);
	}

	// A player seated while the bots play is not in their round: the pause box says quit, and its quit leaves at once.
	[Fact]
	public void APlayerSeatedDuringARoundQuitsAtOnce()
	{
		bots.Add(new RoomTests.Bot("bot1", dir, "ShanKoeMee", 100, 300));
		Assert.True(RoomTests.Wait(() => bots[0].LastSeats() != null, 60), bots[0].Log());
		bots.Add(new RoomTests.Bot("bot2", dir, "ShanKoeMee", 100, 300));
		Assert.True(RoomTests.Wait(() => bots[1].Log().Contains("My cards"), 90), bots[1].Log());
		SeatPlayer("late1", GameType.ShanKoeMee, bots[0].LastSeats().Groups[1].Value);
		Assert.True(Realtime(() => !PhotonUtility.GetPlayerProperties<bool>(PhotonNetwork.player, PhotonEnums.Player.Active) && Table().GetNumActivePlayers() == 2, 10));
		Box_Pause.instance.Show();
		Assert.Equal(Localisation.instance.GetText("ID_QuitGame"), Box_Pause.instance.txtQuitGame.Text);
		Host.Click(Box_Pause.instance.btnQuitGame.gameObject);
		Assert.False(GlobalVariables.bQuitOnNextRound);
		Assert.True(Realtime(() => PhotonNetwork.room == null && UnityEngine.Object.FindObjectOfType<MyMainMenu>() != null, 15), string.Join("\n", Log()));
	}

	// Two bots play a round of Twenty-One: the logs show the bets, the cards, the turns and the results, and each
	// player's credits on the server changed by its bet and what its result says.
	[Fact]
	public void TwoBotsPlayARoundOfTwentyOneAndArePaidAsTheResultsSay()
	{
		bots.Add(new RoomTests.Bot("bot1", dir, "Blackjack", 100));
		Assert.True(RoomTests.Wait(() => bots[0].LastSeats() != null, 60), bots[0].Log());
		bots.Add(new RoomTests.Bot("bot2", dir, "Blackjack", 100));
		Assert.True(RoomTests.Wait(() => Ends(bots[0]) > 0, 110), bots[0].Log() + "\n-----\n" + bots[1].Log());
		Match result = RoundResults().SelectMany(r => r).Single();
		Assert.Equal("bot2", result.Groups[1].Value);
		Assert.Equal(10000 - int.Parse(result.Groups[3].Value) + int.Parse(result.Groups[4].Value), Credits("bot2"));
		Assert.Equal(9000, Credits("bot1"));
		string log2 = bots[1].Log();
		Assert.Contains("Bet placed : " + result.Groups[3].Value, log2);
		Assert.Matches(@"My cards : \w+_\w+,\w+_\w+,", log2);
		// two aces (99) or an ace and a ten or a face card in either order (98) win at the deal and the round ends before
		// any turn; else bot2 was asked to draw or keep
		Match early = Regex.Match(result.Value, @"\[([\w,]+)\] (9[89]) x");
		if (early.Success)
			Assert.Matches(early.Groups[2].Value == "99" ? @"^\w+_Ace,\w+_Ace$" : @"^(\w+_Ace,\w+_(Ten|Jack|Queen|King)|\w+_(Ten|Jack|Queen|King),\w+_Ace)$", early.Groups[1].Value);
		else
			Assert.Matches("Showing catch/draw box for blackjack", log2);
		Assert.Contains("My round money: " + (result.Groups[4].Value == "0" ? "0" : result.Groups[4].Value), log2);
	}

	// A Koe Mee round of three bots, one of which is killed once the cards are dealt: the round still ends, the two
	// left are paid as their results say and the dealer settles the leaver's hand on the server.
	[Fact]
	public void AKoeMeeRoundEndsAndPaysWhenABotIsKilledAfterTheDeal()
	{
		bots.Add(new RoomTests.Bot("bot1", dir, "KoeMee", 100));
		Assert.True(RoomTests.Wait(() => bots[0].LastSeats() != null, 60), bots[0].Log());
		bots.Add(new RoomTests.Bot("bot2", dir, "KoeMee", 100));
		bots.Add(new RoomTests.Bot("bot3", dir, "KoeMee", 100));
		Assert.True(RoomTests.Wait(() => bots[2].Log().Contains("My cards"), 90), bots[0].Log() + "\n-----\n" + bots[2].Log());
		int bet = int.Parse(Regex.Match(bots[2].Log(), @"Bet placed : (\d+)").Groups[1].Value);
		bots[2].Dispose();
		Assert.True(RoomTests.Wait(() => Ends(bots[0]) > 0 && bots[0].Log().Contains("Disconnected Player BetMoney"), 60), bots[0].Log());
		RoomTests.Wait(() => web.GameEvents.Count > 0, 5);
		Match result = RoundResults().SelectMany(r => r).Single();
		Assert.Equal("bot2", result.Groups[1].Value);
		Assert.Equal(10000 - int.Parse(result.Groups[3].Value) + int.Parse(result.Groups[4].Value), Credits("bot2"));
		JObject gameEvent = web.GameEvents.Single();
		Assert.Equal("KoeMee", (string)gameEvent["game_type"]);
		Assert.Equal(3, ((string)gameEvent["player_cards"]).Split(',').Count(c => c.Length > 0));
		Assert.Contains("Disconnected Player BetMoney : " + bet, bots[0].Log());
		// a won hand is paid to the leaver (its bet back and what the bank holds of the win); a lost one keeps
		// the bet it had put down
		if (bots[0].Log().Contains("Disconnected Player won"))
			Assert.True(Credits("bot3") > 10000 - bet);
		else
			Assert.True(Credits("bot3") <= 10000 - bet);
	}

	// The player alone at a Shan Koe Mee table of its own (master and dealer), run as fast as the frames go.
	PhotonShanKoeMeeManager SitAlone(string name)
	{
		SignIn(name);
		GlobalVariables.gameType = GameType.ShanKoeMee;
		GlobalVariables.MinBetAmount = 100;
		GlobalVariables.bIsCoins = true;
		PhotonRoomInfoManager.instance.InitialiseCardGameScripts();
		RoomInfoManager.instance.JoinRandomRoom(EnvironmentType.Public, false, 0);
		Assert.True(Host.RunUntil(() => PhotonShanKoeMeeManager.instance != null && PhotonShanKoeMeeManager.instance.GetNumPlayers() == 1, 10));
		return PhotonShanKoeMeeManager.instance;
	}

	// A dealer whose bank reaches three times what it put up is warned at the end of each round; the third warning
	// ends its turn: it takes the bank (and gift points) and the bank goes to the next seat, which puts up a new one.
	// An emptied bank hands over at once.
	[Fact]
	public void TheBankIsWarnedThreeTimesThenWonAndHandedOnOrHandedOnWhenEmpty()
	{
		PhotonShanKoeMeeManager table = SitAlone("banker1");
		PhotonPlayer me = PhotonNetwork.player;
		table.photonView.RPC(PhotonEnums.RPC.ChangeDealerRPC, PhotonTargets.All, me, me, false);
		Assert.True(Host.RunUntil(() => Credits("banker1") == 9000 && PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney) == 1000, 10));
		Assert.Equal(me.UserId, PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.CurDealer));
		Host.Run(8);

		table.AddBankMoney(2000);
		for (int warning = 1; warning <= 3; warning++)
		{
			table.MakeGameRoundFinished();
			Assert.True(Host.RunUntil(() => Log().Contains("Bank warning " + warning), 10), string.Join("\n", Log()));
			Host.Run(12);
			Assert.Equal(9000, Credits("banker1"));
		}
		table.MakeGameRoundFinished();
		Assert.True(Host.RunUntil(() => Log().Contains("You just won the bank. 3000"), 20), string.Join("\n", Log()));
		Assert.True(Host.RunUntil(() => Credits("banker1") == 9000 + 3000 - 1000, 20), string.Join("\n", Log()));
		lock (web.Players)
			Assert.Equal(3000 * 5 / 1000, (long)web.Players.Values.First(p => (string)p["name"] == "banker1")["custom_data"]["gift_points"]);
		Assert.True(Host.RunUntil(() => PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney) == 1000, 10));
		Assert.False(PhotonUtility.GetRoomProperties<bool>(PhotonEnums.Room.WarningStarted));
		Assert.Equal(0, PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.WarningCount));
		Host.Run(8);

		// the bank emptied: the turn ends at once, with nothing won
		table.AddBankMoney(-1000);
		int newDealers = Log().Count(l => l == "You're now a new dealer");
		table.MakeGameRoundFinished();
		Assert.True(Host.RunUntil(() => Log().Count(l => l == "You're now a new dealer") > newDealers, 20), string.Join("\n", Log()));
		Assert.True(Host.RunUntil(() => Credits("banker1") == 11000 - 1000, 10));
		Assert.Equal(1, Log().Count(l => l.Contains("just won the bank")));
	}

	// The player's table, a bot sits down and the player deals with a bank of 1,000; mid-game he leaves (back, the
	// pause box's quit): the master that stays gives him the bank back, and his client at the main menu does not again.
	[Fact]
	public void ADealerWhoLeavesGetsTheBankBackOnce()
	{
		SitAlone("dealer1");
		bots.Add(new RoomTests.Bot("bot1", dir, "ShanKoeMee", 100));
		Assert.True(Realtime(() => PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.CurDealer) == PhotonNetwork.player.UserId && Credits("dealer1") == 9000
			&& PhotonNetworkManager.instance.GetNumActivePlayers() == 2, 60), string.Join("\n", Log()));
		InGameHUDMenu.instance.SendMessage("onBack");
		Assert.True(Shown(Box_Pause.instance));
		Host.Click(Box_Pause.instance.btnQuitGame.gameObject);
		int bank = 0;
		Assert.True(Realtime(() =>
		{
			if (PhotonNetwork.room != null)
				bank = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney);
			return PhotonNetwork.room == null && Shown(UnityEngine.Object.FindObjectOfType<MyMainMenu>());
		}, 60), string.Join("\n", Log()));
		// the bank as it stood (at most what he put up) comes back once, the main menu's refund check done
		Assert.True(Realtime(() => AldaRex.PR_Profile.CurRoomID == string.Empty && Credits("dealer1") == 9000 + Math.Min(bank, 1000), 10));
		Realtime(() => false, 2);
		Assert.Equal(9000 + Math.Min(bank, 1000), Credits("dealer1"));
	}

	// The bet window offers at most the bank (and at most 50 minimum bets); a bet leaves the credits at once.
	[Fact]
	public void TheBiggestBetIsTheBankAndABetLeavesTheCredits()
	{
		SitAlone("bettor1");
		Box_BetWindow betWindow = Box_BetWindow.instance;
		PhotonUtility.SetRoomProperties(PhotonEnums.Room.BankMoney, 100000);
		Assert.True(Host.RunUntil(() => PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney) == 100000, 5));
		betWindow.Show();
		Assert.Equal(MyUtility.toShortCurrency(5000, true), betWindow.btnBet08.txtLabel.Text);
		betWindow.Hide();
		PhotonUtility.SetRoomProperties(PhotonEnums.Room.BankMoney, 700);
		Assert.True(Host.RunUntil(() => PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney) == 700, 5));
		betWindow.Show();
		Assert.Equal(MyUtility.toShortCurrency(700, true), betWindow.btnBet08.txtLabel.Text);
		Host.Click(betWindow.btnBet08.gameObject);
		Assert.False(betWindow.bActive);
		Assert.Equal(700, PhotonUtility.GetPlayerProperties<int>(PhotonNetwork.player, PhotonEnums.Player.CurBetMoney));
		Assert.True(Host.RunUntil(() => Credits("bettor1") == 10000 - 700, 5));
	}

	// A turn handed on again within two seconds (a hand of 8 or 9 checks at once) stays handed on: the record of the
	// turn before it, repeated two seconds after, does not bring it back.
	[Fact]
	public void ATurnHandedOnTwiceWithinTwoSecondsStaysWithTheLaterSeat()
	{
		PhotonShanKoeMeeManager table = SitAlone("turns1");
		int slot = PhotonUtility.GetPlayerProperties<int>(PhotonNetwork.player, PhotonEnums.Player.SlotIndex);
		PhotonUtility.SetRoomPropertiesArray(new[] { PhotonEnums.Room.Indexes, PhotonEnums.Room.CurPlayerIndex }, new object[] { new[] { slot, slot, slot }, 0 });
		table.GoToNextPlayerTurn();
		Host.Run(1);
		table.GoToNextPlayerTurn();
		Host.Run(1.5f);
		Assert.Equal(2, PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.CurPlayerIndex));
	}

	// The dealer (9, three times) settles the hand of a seat that left (5, twice): it loses its bet and twice more,
	// and the game history records that loss against the dealer's cards.
	[Fact]
	public void ALeaverWhoLosesToTheDealersMultiplePaysItAndTheHistorySaysSo()
	{
		PhotonShanKoeMeeManager table = SitAlone("dealer2");
		PhotonPlayer me = PhotonNetwork.player;
		table.photonView.RPC(PhotonEnums.RPC.ChangeDealerRPC, PhotonTargets.All, me, me, false);
		Assert.True(Host.RunUntil(() => PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney) == 1000, 10));
		Host.Run(8);
		string[] keys = { PhotonEnums.Player.Cards, PhotonEnums.Player.NumCards, PhotonEnums.Player.Scores, PhotonEnums.Player.Multiple };
		PhotonUtility.SetPlayerPropertiesArray(me, keys, new object[] { "Heart_Four,Heart_Five,Heart_King,", 3, 9, 3 });
		PhotonPlayer leaver = Hand(7, "Spade_Two,Club_Three,", 5, 2);
		leaver.CustomProperties[PhotonEnums.Player.NumCards] = 2;
		leaver.CustomProperties[PhotonEnums.Player.CurBetMoney] = 100;
		leaver.CustomProperties[PhotonEnums.Player.SlotIndex] = 4;
		leaver.CustomProperties[PhotonEnums.Player.PlayerID] = "left1";
		table.OnPhotonPlayerDisconnected(leaver);
		Assert.True(Host.RunUntil(() => web.GameEvents.Count > 0, 10), string.Join("\n", Log()));
		Assert.Equal(-300, (long)web.GameEvents[0]["credits"]);
		Assert.Equal("Heart_Four,Heart_Five,Heart_King,", (string)web.GameEvents[0]["dealer_cards"]);
	}

	// A player who lets the 15 s bet timer run out sits the round out with no bet; one who lets the 18 s turn timer
	// run out keeps the cards (checks).
	[Fact]
	public void AnIdlePlayersBetTimerBetsNothingAndItsTurnTimerChecks()
	{
		SitAlone("idle1");
		Assert.True(Host.RunUntil(() => AvaterManager.instance.myAvater != null, 5));
		// the deal put this seat in the turn order, and it is its turn
		PhotonUtility.SetRoomProperties(PhotonEnums.Room.Indexes, new[] { PhotonUtility.GetPlayerProperties<int>(PhotonNetwork.player, PhotonEnums.Player.SlotIndex) });
		Box_CatchDraw.instance.ShowDecisions();
		PhotonNetworkManager.instance.StartPlayerTimer();
		Host.Run(17);
		Assert.True(Shown(Box_CatchDraw.instance));
		Assert.True(Host.RunUntil(() => !Shown(Box_CatchDraw.instance), 5));
		Assert.Contains("Calling CheckRPC", Log());
		// (alone at the table, the check ends the round and the next one waits for players)
		Host.Run(20);

		Box_BetWindow.instance.Show();
		AvaterManager.instance.ShowPlaceBet();
		Host.Run(14);
		Assert.True(Box_BetWindow.instance.bActive);
		Host.Run(2);
		Assert.False(Box_BetWindow.instance.bActive);
		Assert.Equal(0, PhotonUtility.GetPlayerProperties<int>(PhotonNetwork.player, PhotonEnums.Player.CurBetMoney));
		Assert.Equal(10000, Credits("idle1"));
	}

	// Hands of the banker games, as the seats score them and the master judges them against the dealer.
	static PhotonPlayer Hand(int id, string cards, int scores, int multiple)
	{
		PhotonPlayer player = new PhotonPlayer(false, id, "p" + id);
		player.CustomProperties[PhotonEnums.Player.Cards] = cards;
		player.CustomProperties[PhotonEnums.Player.Scores] = scores;
		player.CustomProperties[PhotonEnums.Player.Multiple] = multiple;
		return player;
	}

	static AvaterCard Seat(params string[] cards)
	{
		AvaterCard seat = new GameObject("seat").AddComponent<AvaterCard>();
		seat.myPlayer = new PhotonPlayer(false, 9, "seat");
		foreach (Card card in seat.cards)
			card.points = -1;
		for (int i = 0; i < cards.Length; i++)
			seat.AssignCard(i, cards[i]);
		return seat;
	}

	static AvaterCardManager Rules()
	{
		Host.Reset();
		new GameObject("cards").AddComponent<CardsManager>();
		AvaterCardManager rules = new GameObject("rules").AddComponent<AvaterCardManager>();
		rules.AssignAvaterCard(new GameObject("mine").AddComponent<AvaterCard>());
		Host.Step();
		return rules;
	}

	[Fact]
	public void ShanKoeMeeCountsTheLastDigitPaysSuitsAndTriplesAndTwoCardEightsAndNinesWinEarly()
	{
		AvaterCardManager rules = Rules();
		Assert.Equal(9, rules.CalculateShanKoeMeeScores("Heart_King,Spade_Nine,"));
		Assert.Equal(0, rules.CalculateShanKoeMeeScores("Heart_Five,Club_Five,"));
		Assert.Equal(2, rules.CalculateShanKoeMeeScores("Club_Six,Club_Seven,Club_Nine,"));
		Assert.Equal(8, Seat("Spade_Ace", "Heart_Seven").CalculateScoresforShanKoeMee());
		Assert.Equal(1, Seat("Heart_Seven", "Club_Seven", "Spade_Seven").CalculateScoresforShanKoeMee());
		Func<string, int> multiple = cards => rules.CalculateMultiplePoints(cards.Split(',').Select(c => new CardBrief(c)).ToList());
		Assert.Equal(1, multiple("Club_Two,Heart_Six"));
		Assert.Equal(2, multiple("Club_Two,Club_Six"));
		Assert.Equal(3, multiple("Spade_Two,Spade_Three,Spade_Four"));
		Assert.Equal(5, multiple("Heart_Seven,Club_Seven,Spade_Seven"));

		// more points win; a two-card 8 or 9 (Shan) beats a higher three-card hand; equal points: fewer cards win
		Assert.True(rules.IsPlayerWonForShanKoeMee(Hand(1, "Heart_Two,Club_Five,", 7, 1), Hand(2, "Spade_Three,Club_Four,Heart_Ace,", 8, 1)));
		Assert.False(rules.IsPlayerWonForShanKoeMee(Hand(1, "Heart_Two,Club_Seven,", 9, 1), Hand(2, "Spade_Three,Club_Four,", 7, 1)));
		Assert.True(rules.IsPlayerWonForShanKoeMee(Hand(1, "Heart_Two,Club_Four,Spade_Three,", 9, 1), Hand(2, "Spade_Three,Club_Five,", 8, 1)));
		Assert.False(rules.IsPlayerWonForShanKoeMee(Hand(1, "Heart_Two,Club_Five,", 7, 1), Hand(2, "Spade_Three,Club_Two,Heart_Two,", 7, 1)));
		// a triple (5X) beats any hand without one
		Assert.True(rules.IsPlayerWonForShanKoeMee(Hand(1, "Heart_Four,Club_Five,", 9, 1), Hand(2, "Heart_Seven,Club_Seven,Spade_Seven,", 1, 5)));
	}

	[Fact]
	public void TwentyOneCountsAcesAsElevenOrOneBustsAboveTwentyOneAndEqualHandsDraw()
	{
		AvaterCardManager rules = Rules();
		Assert.Equal(99, Seat("Spade_Ace", "Heart_Ace").CalculateScoresforBlackjack());
		Assert.Equal(98, Seat("Spade_Ace", "Heart_Ten").CalculateScoresforBlackjack());
		Assert.Equal(17, Seat("Spade_Ace", "Heart_Six").CalculateScoresforBlackjack());
		Assert.Equal(-1, Seat("Spade_Five", "Heart_Nine", "Club_King").CalculateScoresforBlackjack());
		Assert.Equal(97, Seat("Spade_Two", "Heart_Three", "Club_Four", "Diamond_Five", "Spade_Six").CalculateScoresforBlackjack());
		// an ace with a ten or a face card is a blackjack, in either order; a hand's cards as a string score as its seat
		int blackjack;
		Assert.Equal(98, Seat("Spade_King", "Heart_Ace").CalculateScoresforBlackjack());
		Assert.True(Seat("Spade_Ace", "Heart_Queen").IsBlackjack(out blackjack));
		Assert.Equal(98, rules.CalculateBlackJackScores("Spade_Ace,Heart_Jack,"));
		Assert.Equal(17, rules.CalculateBlackJackScores("Spade_Ace,Heart_Six,"));

		bool bDraw;
		Assert.True(rules.IsPlayerWonForTwentyOne(Hand(1, "", 20, 1), Hand(2, "", 21, 1), out bDraw));
		Assert.False(bDraw);
		Assert.False(rules.IsPlayerWonForTwentyOne(Hand(1, "", 17, 1), Hand(2, "", 17, 1), out bDraw));
		Assert.True(bDraw);
		// below 15 (the dealer) or 16 (a player) a hand counts as nothing: two such hands draw
		Assert.False(rules.IsPlayerWonForTwentyOne(Hand(1, "", 14, 1), Hand(2, "", 15, 1), out bDraw));
		Assert.True(bDraw);
		Assert.False(rules.IsPlayerWonForTwentyOne(Hand(1, "", 98, 1), Hand(2, "", 20, 1), out bDraw));
		Assert.False(bDraw);
	}

	static int Ends(RoomTests.Bot master)
	{
		return Lines(master).Count(l => l.Contains("Check warnings!"));
	}

	// the settlements that each client logged (the master's, or a caught hand's own)
	List<List<Match>> RoundResults()
	{
		return bots.Select(b => Lines(b)).Concat(new[] { Log() })
			.Select(lines => lines.Select(l => RoundResult.Match(l)).Where(m => m.Success).ToList()).ToList();
	}

	static PhotonCardgameManager Table()
	{
		return PhotonCardgameManager.instance;
	}
}
