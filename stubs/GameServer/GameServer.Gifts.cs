// Stand-in for the game's web server: gifts that gift points buy (the configuration's "gifts") and phone-bill
// rewards. A carrier top-up or gift is a service that is not rebuilt: a claim is recorded with the number it names,
// the gift's required_credits are taken from the player's custom_data "gift_points" and the gift comes back with a
// gift code of its own; no real top-up is made. The answers carry gift, player and code at their top level.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameWebServer
{
	public partial class GameServer
	{
		// the gifts claimed, oldest first: {_id, player_id, phone_num, is_bill, gift{..., gift_code}, created_at}
		public readonly List<JObject> PlayerGifts = new List<JObject>();
		// the phone-bill rewards won: {_id, player_id, ph_bill_amount, claimed, phone_num}
		public readonly List<JObject> Rewards = new List<JObject>();
		readonly Random giftCodes = new Random();

		JObject ClaimGift(Request request, string type, long amount, string phoneNum, bool isBill)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			JObject gift = ((JArray)Configuration["gifts"]).OfType<JObject>()
				.FirstOrDefault(g => (string)g["type"] == type && (long?)g["amount"] == amount);
			if (gift == null)
				return Error(404, "No such gift");
			JObject data = (JObject)player["custom_data"];
			long points = data["gift_points"]?.Type == JTokenType.Integer ? (long)data["gift_points"] : 0;
			long needed = (long?)gift["required_credits"] ?? 0;
			if (points < needed)
				return Error(400, "Not enough gift points");
			data["gift_points"] = points - needed;
			Touch(player);
			JObject claimed = (JObject)gift.DeepClone();
			claimed["gift_code"] = string.Concat(Enumerable.Range(0, 12).Select(_ => (char)('0' + giftCodes.Next(10))));
			PlayerGifts.Add(new JObject
			{
				{ "_id", NewId() }, { "player_id", player["_id"] }, { "phone_num", phoneNum }, { "is_bill", isBill },
				{ "gift", claimed }, { "created_at", Now() },
			});
			JObject answer = Ok(claimed);
			answer["gift"] = claimed;
			answer["player"] = player;
			return answer;
		}

		[Route("POST", "/gift/request_manual")]
		JObject RequestManualGift(Request request)
		{
			if (request["phone_num"].Length == 0)
				return Error(400, "phone_num is needed");
			return ClaimGift(request, request["telecome"], request.Long("credit"), request["phone_num"], request.Bool("is_bill"));
		}

		[Route("POST", "/gift/exchange_bill_points")]
		JObject ExchangeWithBillPoints(Request request)
		{
			return ClaimGift(request, request["type"], request.Long("amount"), string.Empty, false);
		}

		[Route("GET", "/player/gifts")]
		JObject GetPlayerGifts(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			return Ok(Page(PlayerGifts.Where(g => (string)g["player_id"] == (string)player["_id"]).Reverse(), request));
		}

		[Route("POST", "/reward/claim_phone_bill")]
		JObject ClaimRewardPhoneBill(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			JObject reward = Rewards.FirstOrDefault(r => (string)r["_id"] == request["reward_id"] && (string)r["player_id"] == (string)player["_id"]);
			if (reward == null)
				return Error(404, "No such reward");
			if ((bool?)reward["claimed"] == true)
				return Error(400, "The reward is claimed");
			if (request["phone_num"].Length == 0)
				return Error(400, "phone_num is needed");
			reward["claimed"] = true;
			reward["phone_num"] = request["phone_num"];
			return Ok(reward);
		}
	}
}
