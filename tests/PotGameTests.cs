// The pot games (Show, Texas Poker, Bu Gyi) at the table: whole rounds through the game's own managers, with the
// web and realtime server stand-ins hosted here, bots as child processes of the start program (RoomTests.Bot) and
// the player as the client in this process, run in real time beside them; then the rules the rounds rest on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static TestUi;

public class PotGameTests : TableTests
{
	public PotGameTests() : base("potgametests")
	{
	}

	double Commission()
	{
		return (double)web.Configuration["commision"];
	}

	// The player client in this process, signed in and in the lobby, with the table settings (the commission) that
	// the main menu's application check brings.
	void SignInWithSettings(string name)
	{
		GlobalVariables.bUpdatedChecked = false;
		SignIn(name);
		Assert.True(Host.RunUntil(() => GlobalVariables.bUpdatedChecked, 10));
	}

	// The player alone at a table of its own (master), run as fast as the frames go.
	PhotonShowManager SitAlone(string name, GameType gameType)
	{
		SignInWithSettings(name);
		GlobalVariables.gameType = gameType;
		GlobalVariables.MinBetAmount = 100;
		GlobalVariables.bIsCoins = true;
		PhotonRoomInfoManager.instance.InitialiseCardGameScripts();
		RoomInfoManager.instance.JoinRandomRoom(EnvironmentType.Public, false, 0);
		Assert.True(Host.RunUntil(() => PhotonShowManager.instance != null && PhotonShowManager.instance.GetNumPlayers() == 1, 10));
		return PhotonShowManager.instance;
	}

	static bool Dealt(PhotonPlayer player)
	{
		return PhotonUtility.GetPlayerProperties<string>(player, PhotonEnums.Player.Cards).Length > 0;
	}

	// a pot that went to the best hand (every client shows it) or to the last player in the round (its own client)
	static readonly Regex Pot = new Regex(@"Round money: (.+?) (wins|is the last (?:in the round|at the table) and takes) the pot (\d+), gets (\d+)");

	static IEnumerable<Match> Pots(IEnumerable<string> lines)
	{
		return lines.Select(l => Pot.Match(l)).Where(m => m.Success);
	}

	// the money each client says it was sent (round money, won pots)
	static int Received(IEnumerable<string> lines)
	{
		return lines.Select(l => Regex.Match(l, @"My round money: \+(\d+)")).Where(m => m.Success).Sum(m => int.Parse(m.Groups[1].Value));
	}

	// At a table the credits add up to what the players had less the commission of the pots paid: those that went to
	// the best hand (the observer's log) and those that went to the last player (its own log).
	bool Conserved(string[] table, RoomTests.Bot observer, RoomTests.Bot[] players)
	{
		return table.Sum(n => Credits(n)) == 10000 * table.Length - Pots(Lines(observer)).Where(m => m.Groups[2].Value == "wins")
			.Concat(players.SelectMany(b => Pots(Lines(b))).Where(m => m.Groups[2].Value != "wins"))
			.Sum(m => int.Parse(m.Groups[3].Value) - int.Parse(m.Groups[4].Value));
	}

	// The player sits with two bots at a Texas Poker table: at his turns through Box_ShowRaise he calls, raises, then
	// folds in a later betting round (a rank point lost), and the round ends between the bots with the community
	// cards dealt. In a round where he is alone with one bot his fold ends the round at once. Each payment is the bet
	// less what the betting round had of him; every seat's credits on the server change by exactly its bets (the
	// ante and what it paid at the table) and the pots it won, less the commission.
	[Fact]
	public void APlayerCallsRaisesAndFoldsAtATexasPokerTableWithTwoBots()
	{
		bots.Add(new RoomTests.Bot("bot1", dir, "TexasPoker", 100, 400));
		Assert.True(RoomTests.Wait(() => bots[0].LastSeats() != null, 60), bots[0].Log());
		bots.Add(new RoomTests.Bot("bot2", dir, "TexasPoker", 100, 400));
		SignInWithSettings("player1");
		// a fold costs a rank point above 20
		lock (web.Players)
			web.Players.Values.First(p => (string)p["name"] == "player1")["custom_data"]["rank_points"] = 30;
		GlobalVariables.Player.custom_data["rank_points"] = 30;
		GlobalVariables.gameType = GameType.TexasPoker;
		MainMenuManager.instance.CreateMenu(MenuType.JoinRoomsMenu);
		RoomSelectionButton button = null;
		Assert.True(Host.RunUntil(() => (button = UnityEngine.Object.FindObjectsOfType<RoomSelectionButton>().FirstOrDefault(b => b.RoomName == bots[0].LastSeats().Groups[1].Value)) != null, 10));
		Host.Run(0.5f);
		Host.Click(button.btnJoin.gameObject);
		Box_ShowRaise box = Box_ShowRaise.instance;
		string[] names = { "bot1", "bot2", "player1" };
		Dictionary<string, int> bets = names.ToDictionary(n => n, n => 0);

		// 0: call, 1: raise, 2: fold in a later betting round, 3: done
		int step = 0, raisedIn = 0, ends = 0, lastPot = 0, potsBefore = 0, endsAtFold = 0, paidIn = -1, paid = 0;
		Func<int> roundEnds = () => Log().Count(l => l == "Round End behavior" || l == "Round End early behavior");
		while (step < 3 || ends == endsAtFold)
		{
			Assert.True(Realtime(() => Shown(box) || roundEnds() > ends, 150), string.Join("\n", Log()));
			if (roundEnds() > ends)
			{
				// what each seat put in the round that ended went to the pot
				ends = roundEnds();
				lastPot = PhotonNetwork.playerList.Sum(p => PhotonUtility.GetPlayerProperties<int>(p, PhotonEnums.Player.CurBetMoney));
				foreach (PhotonPlayer p in PhotonNetwork.playerList)
					bets[p.NickName] += PhotonUtility.GetPlayerProperties<int>(p, PhotonEnums.Player.CurBetMoney);
				continue;
			}
			Realtime(() => false, 1);
			int bettingRound = PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.CurRoundIndex);
			int curBet = Math.Max(PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.CurBetAmount), 100);
			// a call pays the bet less what this betting round had of the player, a raise its amount less that
			if (ends * 10 + bettingRound != paidIn)
			{
				paidIn = ends * 10 + bettingRound;
				paid = 0;
			}
			long before = Credits("player1");
			int pay = 0;
			if (PhotonNetwork.playerList.Count(Dealt) < 3 || step == 2 && bettingRound > raisedIn)
			{
				Host.Click(box.btnFold.gameObject);
				if (step == 2)
				{
					step = 3;
					endsAtFold = ends;
					potsBefore = Pots(Lines(bots[0])).Count();
				}
			}
			else if (step == 1 && curBet / 100 < 20)
			{
				box.slider.slider.value = Math.Max(curBet / 100 + 1, 5);
				pay = (int)box.slider.slider.value * 100 - paid;
				Host.Click(box.btnRaiseDouble.gameObject);
				step = 2;
				raisedIn = bettingRound;
			}
			else
			{
				pay = curBet - paid;
				Host.Click(box.btnAccept.gameObject);
				step = Math.Max(step, 1);
			}
			Assert.False(Shown(box));
			paid += pay;
			Assert.True(Realtime(() => Credits("player1") == before - pay, 5), string.Join("\n", Log()));
		}
		string[] mine = Log();
		lock (web.Players)
			Assert.Equal(30 - mine.Count(l => l == "Decision of player1: fold"), (long)web.Players.Values.First(p => (string)p["name"] == "player1")["custom_data"]["rank_points"]);
		Assert.Contains(mine, l => l.StartsWith("Decision of player1: call "));
		Assert.Contains(mine, l => l.StartsWith("Decision of player1: raise to "));
		Assert.Contains(mine, l => l == "Decision of player1: fold");
		Assert.Contains(mine, l => Regex.IsMatch(l, @"^Community cards : \w+,\w+,\w+$"));

		// the pot of the last round is what the seats put in; each seat's credits changed by its bets and its pots
		Assert.True(Realtime(() => Pots(Lines(bots[0])).Count() > potsBefore, 20), bots[0].Log());
		Assert.Contains(Log(), l => Regex.IsMatch(l, @"^Hand of bot\d: \w+,\w+ \w+ \([1-9]\d*\)$"));
		Match pot = Pots(Lines(bots[0])).Last();
		Assert.Equal(lastPot, int.Parse(pot.Groups[3].Value));
		Assert.Equal(lastPot - (int)(lastPot * Commission()), int.Parse(pot.Groups[4].Value));
		string[][] lines = null;
		Assert.True(Realtime(() =>
		{
			lines = new[] { Lines(bots[0]), Lines(bots[1]), Log() };
			return Enumerable.Range(0, 3).All(i => Credits(names[i]) == 10000 - bets[names[i]] + Received(lines[i]));
		}, 15), string.Join("\n", names.Select(n => n + " " + Credits(n) + " bets " + bets[n])) + "\n" + string.Join("\n", Log()));
	}

	// Bots play a round of Show and one of Bu Gyi at two tables at once. At the Show table of three the master leaves
	// while the first cards are dealt: the next master resumes the dealing and the betting, and the round of the two
	// left ends with the hands named and the pot paid. Money is neither made nor lost at either table: the credits
	// of its players add up to what they had less the commission of each pot.
	[Fact]
	public void BotsPlayShowAndBuGyiRoundsAndShowGoesOnWhenTheMasterLeavesWhileDealing()
	{
		bots.Add(new RoomTests.Bot("show1", dir, "Show", 100, 300));
		bots.Add(new RoomTests.Bot("bugyi1", dir, "BuuGyi", 100, 300));
		Assert.True(RoomTests.Wait(() => bots[0].LastSeats() != null && bots[1].LastSeats() != null, 60), bots[0].Log() + "\n-----\n" + bots[1].Log());
		bots.Add(new RoomTests.Bot("show2", dir, "Show", 100, 300));
		bots.Add(new RoomTests.Bot("show3", dir, "Show", 100, 300));
		bots.Add(new RoomTests.Bot("bugyi2", dir, "BuuGyi", 100, 300));
		RoomTests.Bot show1 = bots[0], bugyi1 = bots[1], show2 = bots[2], show3 = bots[3], bugyi2 = bots[4];

		// the master leaves once the first two cards of a round of three are dealt
		Func<RoomTests.Bot, int> deals = b => Lines(b).Count(l => Regex.IsMatch(l, @"^My cards : \w+,\w+,$"));
		Assert.True(RoomTests.Wait(() => deals(show2) >= 1 && deals(show2) == deals(show3), 150), show2.Log() + "\n-----\n" + show3.Log());
		show1.Dispose();

		// a round that ends with the hands named (one may end early, when a player folds)
		Assert.True(RoomTests.Wait(() => Regex.IsMatch(bugyi1.Log(), @"Hand of bugyi\d: (\w+,){4}\w+ (HighCard|Normal|BuGyi|BuLay) \(-?\d+\)")
			&& Pots(Lines(bugyi1)).Any() && Conserved(new[] { "bugyi1", "bugyi2" }, bugyi1, new[] { bugyi1, bugyi2 }), 150), bugyi1.Log() + "\n-----\n" + bugyi2.Log());
		Assert.Contains("Ante: 100 into the pot", bugyi2.Log());
		Assert.Matches(@"Decision of bugyi\d: (call|raise to) \d+", bugyi2.Log());

		RoomTests.Bot newMaster = null;
		Assert.True(RoomTests.Wait(() => (newMaster = new[] { show2, show3 }.FirstOrDefault(b => b.Log().Contains("Resuming card distribution because master client quits the game!"))) != null, 20), show2.Log() + "\n-----\n" + show3.Log());
		Assert.True(RoomTests.Wait(() => Pots(Lines(newMaster)).Any() && Conserved(new[] { "show1", "show2", "show3" }, newMaster, new[] { show1, show2, show3 }), 120), show2.Log() + "\n-----\n" + show3.Log());
		// the hands named, or the round ended early when one of the two folded
		Assert.Matches(@"Hand of show\d: (\w+,){4}\w+ \w+ \([1-9]\d*\)|Round ended early: show\d is the last", newMaster.Log());
		// the betting resumed once: its first two decisions are the two players'
		string[] decisions = Lines(newMaster).SkipWhile(l => !l.StartsWith("Resuming card distribution")).Where(l => l.StartsWith("Decision of ")).Take(2).Select(l => l.Split(':')[0]).ToArray();
		Assert.NotEqual(decisions[0], decisions[1]);
		Assert.True(Credits("show1") < 10000);
	}

	// A Texas Poker round that ends with the player's full house (two of the fours in hand, the jacks on the table)
	// counts the full-house quest; one that ends with a flush (two hearts in hand, three on the table) counts the
	// flush quest, not four of a kind's.
	[Fact]
	public void TexasRoundsEndingWithAFullHouseOrAFlushCountTheirOwnQuests()
	{
		web.MenuEvents["daily_quests"].Add(new Newtonsoft.Json.Linq.JObject { { "_id", "quest_poker_flush" }, { "type", "poker_flush" }, { "count", 1 } });
		web.MenuEvents["daily_quests"].Add(new Newtonsoft.Json.Linq.JObject { { "_id", "quest_poker_four" }, { "type", "poker_four_of_a_kind" }, { "count", 1 } });
		PhotonShowManager table = SitAlone("fullhouse1", GameType.TexasPoker);
		Assert.True(Host.RunUntil(() => AvaterManager.instance.myAvater != null && AvaterManager.instance.myAvater.myPlayer != null, 10));
		foreach (string[] round in new[] { new[] { "Club_Four,Heart_Four", "quest_poker_full_house" }, new[] { "Heart_Two,Heart_Five", "quest_poker_flush" } })
		{
			AvaterManager.instance.myAvater.Active = true;
			PhotonUtility.SetPlayerProperties(PhotonNetwork.player, PhotonEnums.Player.Cards, round[0]);
			PhotonUtility.SetRoomProperties(PhotonEnums.Room.BankerCards, "Spade_Four,Diamond_Jack,Heart_Jack,Heart_Nine,Heart_King");
			Host.Run(0.5f);
			AvaterCardManager.instance.CalculateScoresTexasPoker(false, string.Empty);
			table.MakeGameRoundFinished();
			Assert.True(Host.RunUntil(() => DailyQuestManager.GetNumTimesCompleted(round[1]) == 1, 10), string.Join("\n", Log()));
			Host.Run(20);
		}
		Assert.Equal(0, DailyQuestManager.GetNumTimesCompleted("quest_poker_four"));
	}

	// Two bots at a Show_AllIns table: a round that ends with the hands shown names and scores them as Show does, and
	// the best takes the pot. The other leaves 11.5 s into that round end, once the pot is paid and before the master
	// has cleared it: the one left alone does not take it again, and the credits add up to what the two had less the
	// commission of each pot paid.
	[Fact]
	public void AllInHandsAreScoredAndAPotIsPaidOnceWhenTheLastOpponentLeavesAsTheRoundEnds()
	{
		bots.Add(new RoomTests.Bot("allin1", dir, "Show_AllIns", 100, 300));
		Assert.True(RoomTests.Wait(() => bots[0].LastSeats() != null, 60), bots[0].Log());
		bots.Add(new RoomTests.Bot("allin2", dir, "Show_AllIns", 100, 300));
		RoomTests.Bot master = bots[0], other = bots[1];
		Assert.True(RoomTests.Wait(() => Pots(Lines(master)).Any(m => m.Groups[2].Value == "wins"), 200), master.Log() + "\n-----\n" + other.Log());
		string[] round = Lines(master).Reverse().SkipWhile(l => !Pot.IsMatch(l)).TakeWhile(l => l != "Round End behavior").Reverse().ToArray();
		Match[] hands = round.Select(l => Regex.Match(l, @"^Hand of (\w+): ((?:\w+,){4}\w+) \w+ \([1-9]\d*\)$")).Where(m => m.Success).ToArray();
		Assert.True(hands.Length == 2, master.Log());
		Func<Match, PokerHandComparer> hand = m => PokerHand.CreatePokerHand("u", "p", m.Groups[2].Value.Split(',').Select(c => new CardBrief(c)).ToList());
		Assert.False(hand(hands[1]).IsWon(hand(hands[0])));
		Assert.Equal(hands[0].Groups[1].Value, Pots(round).Single().Groups[1].Value);

		System.Threading.Thread.Sleep(5500);
		other.Dispose();
		System.Threading.Thread.Sleep(5000);
		Assert.True(Conserved(new[] { "allin1", "allin2" }, master, new[] { master, other }), master.Log());
	}

	// Poker hands (Show and Texas Poker): the category first, then the ranks that decide it; two pairs by the higher
	// pair, then the lower, then the odd card; the same ranks in other suits tie. Texas Poker's best five of seven.
	[Fact]
	public void PokerHandsRankByCategoryThenByTheirRanksAndTwoPairsByBothPairs()
	{
		Func<string, PokerHandComparer> hand = cards => PokerHand.CreatePokerHand("u", "p", cards.Split(',').Select(c => new CardBrief(c)).ToList());
		string[] ascending =
		{
			"Club_Two,Heart_Five,Spade_Nine,Diamond_Jack,Club_King",
			"Club_Two,Heart_Two,Spade_Nine,Diamond_Jack,Club_King",
			"Club_Nine,Heart_Nine,Spade_Eight,Diamond_Eight,Club_Ace",
			"Club_King,Heart_King,Spade_Eight,Diamond_Eight,Club_Two",
			"Club_King,Heart_King,Spade_Nine,Diamond_Nine,Club_Two",
			"Club_King,Heart_King,Spade_Nine,Diamond_Nine,Club_Three",
			"Club_Four,Heart_Four,Spade_Four,Diamond_Jack,Club_King",
			"Club_Ace,Heart_Two,Spade_Three,Diamond_Four,Club_Five",
			"Club_Nine,Heart_Ten,Spade_Jack,Diamond_Queen,Club_King",
			"Heart_Two,Heart_Five,Heart_Nine,Heart_Jack,Heart_King",
			"Club_Four,Heart_Four,Spade_Four,Diamond_Jack,Club_Jack",
			"Club_Four,Heart_Four,Spade_Four,Diamond_Four,Club_Jack",
			"Spade_Nine,Spade_Ten,Spade_Jack,Spade_Queen,Spade_King",
		};
		for (int i = 1; i < ascending.Length; i++)
		{
			Assert.True(hand(ascending[i]).IsWon(hand(ascending[i - 1])), ascending[i]);
			Assert.False(hand(ascending[i - 1]).IsWon(hand(ascending[i])), ascending[i - 1]);
		}
		Assert.Equal(HandValue.TwoPairs, hand(ascending[4]).handValue);
		Assert.False(hand("Spade_King,Diamond_King,Heart_Nine,Club_Nine,Heart_Three").IsWon(hand(ascending[5])));
		Assert.False(hand(ascending[5]).IsWon(hand("Spade_King,Diamond_King,Heart_Nine,Club_Nine,Heart_Three")));

		List<PokerHandComparer> sorted = ascending.Select(hand).ToList();
		sorted.Sort(new AldaRex.SortByPokerHandComparerDescending());
		Assert.Equal(HandValue.StraightFlush, sorted[0].handValue);
		Assert.Equal(HandValue.HighCard, sorted.Last().handValue);

		// two hole cards and five community cards: the flush among the seven, not the pair
		int scores;
		Rank rank;
		Assert.Equal(HandValue.Flush, new PokerHand().EvaluateHand("Heart_Two,Club_Nine,Heart_Nine,Heart_Jack,Spade_Four,Heart_Five,Heart_King".Split(',').Select(c => new CardBrief(c)).ToList(), out scores, out rank, true));
	}

	// Texas Poker's seven cards as a seat scores them (two in hand, five on the table): four of a kind beside a pair or
	// a triple, two triples a full house of the higher, six of a suit a flush, a straight flush of the flush's own suit
	// only.
	[Fact]
	public void TexasSevenCardsScoreTheirBestHand()
	{
		Host.Reset();
		CardsTexasManager table = new GameObject("table").AddComponent<CardsTexasManager>();
		AvaterCard seat = new GameObject("seat").AddComponent<AvaterCard>();
		Func<string, TexasPointType> score = cards =>
		{
			foreach (Card card in seat.cards.Concat(table.cards))
				card.points = -1;
			string[] names = cards.Split(',');
			for (int i = 0; i < names.Length; i++)
				(i < 2 ? seat.cards[i] : table.cards[i - 2]).AssignCard(names[i]);
			return (TexasPointType)seat.CalculateScoresTexasPoker(false);
		};
		Assert.Equal(TexasPointType.FourKind05, score("Club_Five,Heart_Five,Spade_Five,Diamond_Five,Club_King,Heart_King,Spade_Two"));
		Assert.Equal(TexasPointType.FourKind05, score("Club_Five,Heart_Five,Spade_Five,Diamond_Five,Club_King,Heart_King,Spade_King"));
		Assert.Equal(TexasPointType.FullHouse09, score("Club_Five,Heart_Five,Spade_Five,Diamond_Nine,Club_Nine,Heart_Nine,Spade_Two"));
		Assert.Equal(TexasPointType.FullHouse05, score("Club_Two,Heart_Two,Spade_Five,Diamond_Five,Club_Five,Heart_Eight,Spade_Eight"));
		Assert.Equal(TexasPointType.FullHouseAce, score("Club_Five,Heart_Five,Spade_Five,Diamond_Ace,Club_Ace,Heart_Ace,Spade_Two"));
		Assert.Equal(TexasPointType.FlushHeart, score("Heart_Two,Heart_Five,Heart_Nine,Heart_Jack,Heart_King,Heart_Four,Club_Seven"));
		Assert.Equal(TexasPointType.FlushHeart, score("Heart_Two,Heart_Three,Heart_Four,Heart_Nine,Heart_King,Club_Five,Spade_Six"));
		Assert.Equal(TexasPointType.StraightFlush09, score("Heart_Five,Heart_Six,Heart_Seven,Heart_Eight,Heart_Nine,Club_Ten,Heart_Two"));
	}

	// A seat of five Bu Gyi cards (a 40-card deck without J, Q and K): three cards that make ten (a Bu) and the last
	// digit of the other two; those two making ten too is Bu Gyi (10); five cards below ten in all are Bu Lay (11),
	// the best; no Bu is -1. The rules of the hands that decide the round say the same.
	[Fact]
	public void BuGyiHandsAreABuWithItsLastDigitBuGyiBuLayOrNoBu()
	{
		Host.Reset();
		Func<string, int> seat = cards =>
		{
			AvaterCard avaterCard = new GameObject("seat").AddComponent<AvaterCard>();
			avaterCard.myPlayer = new PhotonPlayer(false, 9, "seat");
			avaterCard.cards = avaterCard.cards.Take(AvaterPrefabPool.SeatCards).ToArray();
			string[] names = cards.Split(',');
			for (int i = 0; i < names.Length; i++)
				avaterCard.AssignCard(i, names[i]);
			return avaterCard.CalculateScoresforBuuGyee();
		};
		Func<string, BuGyiHandComparer> hand = cards => BuGyiHand.CreateBuGyiHand("u", "p", cards.Split(',').Select(c => new CardBrief(c)).ToList());
		string bu = "Club_Three,Heart_Three,Spade_Four,Diamond_Five,Club_Six";
		string buGyi = "Club_Two,Heart_Three,Spade_Five,Diamond_Four,Club_Six";
		string buLay = "Club_Ace,Heart_Ace,Spade_Ace,Diamond_Ace,Club_Two";
		string noBu = "Club_Two,Heart_Three,Spade_Four,Diamond_Six,Club_Nine";
		Assert.Equal(1, seat(bu));
		Assert.Equal(10, seat(buGyi));
		Assert.Equal(11, seat(buLay));
		Assert.Equal(-1, seat(noBu));
		Assert.Equal(BuGyiHandValue.Normal, hand(bu).handValue);
		Assert.Equal(BuGyiHandValue.BuGyi, hand(buGyi).handValue);
		Assert.Equal(BuGyiHandValue.BuLay, hand(buLay).handValue);
		Assert.True(hand(buLay).IsWon(hand(buGyi)));
		Assert.True(hand(buGyi).IsWon(hand(bu)));
		Assert.True(hand(bu).IsWon(hand(noBu)));
	}

	// With fewer credits than the bet the Raise button does nothing; a call beyond the credits pays them all and the
	// rest becomes the round's debt, which the next deal adds to the debts: what a player owes beyond each other
	// player in debt.
	[Fact]
	public void ACallBeyondTheCreditsBecomesRoundDebtAndRaiseIsOff()
	{
		SitAlone("debtor1", GameType.Show);
		PhotonPlayer me = PhotonNetwork.player;
		PhotonUtility.SetRoomPropertiesArray(new[] { PhotonEnums.Room.Indexes, PhotonEnums.Room.CurBetAmount, PhotonEnums.Room.RoundDebts },
			new object[] { new[] { PhotonUtility.GetPlayerProperties<int>(me, PhotonEnums.Player.SlotIndex) }, 20000, "{\"other1\":4000.0,\"other2\":0.0}" });
		Box_ShowRaise box = Box_ShowRaise.instance;
		box.Show(me, false);
		Host.Click(box.btnRaiseDouble.gameObject);
		Host.Run(2);
		Assert.True(Shown(box));
		Assert.Equal(10000, Credits("debtor1"));

		Host.Click(box.btnAccept.gameObject);
		Assert.True(Host.RunUntil(() => PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.Debts).Length > 0 && Credits("debtor1") == 0, 10), string.Join("\n", Log()));
		Hashtable debts = AldaRex.PR_Extensions.toHashtable(PhotonUtility.GetRoomProperties<string>(PhotonEnums.Room.Debts));
		Assert.Equal(6000, AldaRex.PR_Utility.ParseInt(debts, me.UserId));
		Assert.Equal(0, AldaRex.PR_Utility.ParseInt(debts, "other1"));
		Assert.Equal(0, AldaRex.PR_Utility.ParseInt(debts, "other2"));
		Assert.Equal(10000, PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney));
	}

	// A fold that leaves one player in the betting order ends the round early: the last player takes the pot less
	// the commission, and the scores are split: the pot times the players (at least two) / 1000 to the winner, what
	// the master bet times the others / 1000 off the others.
	[Fact]
	public void AFoldThatLeavesOnePlayerEndsTheRoundEarlyAndThePotGoesToIt()
	{
		PhotonShowManager table = SitAlone("last1", GameType.Show);
		PhotonPlayer me = PhotonNetwork.player;
		PhotonUtility.SetRoomPropertiesArray(new[] { PhotonEnums.Room.Indexes, PhotonEnums.Room.BankMoney },
			new object[] { new[] { PhotonUtility.GetPlayerProperties<int>(me, PhotonEnums.Player.SlotIndex) }, 3000 });
		GlobalVariables.playerBetMoney = 2000;
		table.StartCoroutine(table.GoToNextDecision(-2, me, 0));
		Assert.True(Host.RunUntil(() => Credits("last1") == 10000 + 3000 - (int)(3000 * Commission()), 20), string.Join("\n", Log()));
		Assert.Contains("Round ended early: last1 is the last in the round; scores 6 to the winner, -2 to the others", Log());
		Assert.True(Host.RunUntil(() => PhotonUtility.GetRoomProperties<int>(PhotonEnums.Room.BankMoney) == 0, 10));
		Host.Run(5);
		Assert.Equal(10000 + 3000 - (int)(3000 * Commission()), Credits("last1"));
	}
}
