// Stand-in for the game's web server: referrals. A player who named another's referral code (/player/referee_code)
// is that player's referral. What a referral buys or wins (a credits or gems rise that the routes record as a win,
// or a purchase that the shop's routes hand to RecordReferralSale) is kept as a sale of the referrer, who earns
// ReferralShare of it; the earnings wait, by currency, until the referrer claims them as coins or gems.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameWebServer
{
	public partial class GameServer
	{
		public const double ReferralShare = 0.1;

		// the referrals' sales, oldest first; the unclaimed earnings ({credits, gems}) by referrer id
		public readonly List<JObject> ReferralSales = new List<JObject>();
		public readonly Dictionary<string, JObject> ReferralEarnings = new Dictionary<string, JObject>();

		JObject Earnings(string playerId)
		{
			JObject earnings;
			if (!ReferralEarnings.TryGetValue(playerId, out earnings))
				ReferralEarnings[playerId] = earnings = new JObject { { "credits", 0L }, { "gems", 0L } };
			return earnings;
		}

		// A referred player's purchase or win ("purchase" / "win") of amount credits or gems: the referrer's share.
		public void RecordReferralSale(JObject player, string field, long amount, string kind, string detail)
		{
			string code = (string)player["referee_code"] ?? string.Empty;
			JObject referrer = code.Length == 0 || amount <= 0 ? null : Players.Values.FirstOrDefault(p => (string)p["referral_code"] == code);
			if (referrer == null)
				return;
			long share = (long)(amount * ReferralShare);
			ReferralSales.Add(new JObject
			{
				{ "_id", NewId() }, { "referrer_id", referrer["_id"] }, { "player_id", player["_id"] }, { "player_name", player["name"] },
				{ "kind", kind }, { "detail", detail }, { "currency", field }, { "amount", amount }, { "share", share }, { "created_at", Now() },
			});
			JObject earnings = Earnings((string)referrer["_id"]);
			earnings[field] = (long)earnings[field] + share;
		}

		// A balance rise that a table settles as a win ("won", "won_bank"; roulette's "roulette_won").
		void RecordReferralWin(JObject player, string field, long amount, Request request)
		{
			if (request["detail"].StartsWith("won") || request["reason"].EndsWith("_won"))
				RecordReferralSale(player, field, amount, "win", request["reason"]);
		}

		[Route("GET", "/referral/players")]
		JObject GetReferralPlayers(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			string code = (string)player["referral_code"];
			return Ok(Page(Players.Values.Where(p => code.Length > 0 && (string)p["referee_code"] == code), request));
		}

		[Route("GET", "/referral/sales")]
		JObject GetReferralSales(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			return Ok(Page(ReferralSales.Where(s => (string)s["referrer_id"] == (string)player["_id"]).Reverse(), request));
		}

		// the unclaimed earnings beside "code", as the claims box reads them
		[Route("GET", "/referral/brief")]
		JObject GetReferralBrief(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			JObject answer = Ok();
			answer.Merge(Earnings((string)player["_id"]));
			return answer;
		}

		[Route("POST", "/referral/claim")]
		JObject ClaimReferralEarnings(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			string field = request["claim_type"] == "gem" ? "gems" : request["claim_type"] == "coin" ? "credits" : null;
			if (field == null)
				return Error(400, "claim_type is coin or gem");
			JObject earnings = Earnings((string)player["_id"]);
			long amount = (long)earnings[field];
			if (amount <= 0)
				return Error(400, "Nothing to claim");
			earnings[field] = 0L;
			player[field] = (long)player[field] + amount;
			Touch(player);
			return Ok(player);
		}
	}
}
