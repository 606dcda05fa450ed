// Stand-in for the game's web server: phone numbers and payments. A verification code is sent "by SMS" (kept in
// VerificationCodes and printed) and, sent back with its number, makes that number the user's verified number of
// its carrier (by prefix: 097 Telenor, 099 Ooredoo, 0969 MyTel, 092-095 MPT). Purchases begun are kept in
// AttemptedSales. The payment services behind the server (carriers' top-up cards, Easypoint) are not rebuilt:
// payments answer unpaid (402). Coins and gems are exchanged at the configuration's rates, and withdrawn from the
// player's bank; reports on players are kept in Reports.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameWebServer
{
	public partial class GameServer
	{
		public const int Unpaid = 402;

		// phone number -> the code last sent to it
		public readonly Dictionary<string, string> VerificationCodes = new Dictionary<string, string>();
		public readonly List<JObject> AttemptedSales = new List<JObject>();
		readonly Random codes = new Random();

		static string Carrier(string phone)
		{
			if (phone.StartsWith("0969")) return "mytel";
			if (phone.StartsWith("097")) return "telenor";
			if (phone.StartsWith("099")) return "ooredoo";
			if (phone.Length > 3 && phone.StartsWith("09") && phone[2] >= '2' && phone[2] <= '5') return "mpt";
			return string.Empty;
		}

		[Route("POST", "/user/phone/verification_code")]
		JObject RequestVerificationCode(Request request)
		{
			if (SessionUser(request) == null)
				return Error(401, "Unknown session");
			string phone = request["phone_num"];
			if (Carrier(phone).Length == 0)
				return Error(400, "Not a Myanmar mobile number");
			string code = codes.Next(100000, 1000000).ToString();
			VerificationCodes[phone] = code;
			Console.WriteLine("GameServer: SMS to " + phone + ": verification code " + code);
			return Ok();
		}

		[Route("POST", "/user/phone/verify")]
		JObject VerifyPhoneNumber(Request request)
		{
			JObject user = SessionUser(request);
			if (user == null)
				return Error(401, "Unknown session");
			string phone = request["phone_num"], code;
			if (!VerificationCodes.TryGetValue(phone, out code) || code != request["code"])
				return Error(400, "Wrong verification code");
			VerificationCodes.Remove(phone);
			string carrier = Carrier(phone);
			user["ph_" + carrier] = phone;
			user["ph_" + carrier + "_verified"] = true;
			Touch(user);
			return Ok(user);
		}

		[Route("POST", "/sale/attempted")]
		JObject AddAttemptedSale(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			JObject sale = new JObject { { "_id", NewId() }, { "player_id", player["_id"] }, { "item", request["item"] },
				{ "app_sku", request["app_sku"] }, { "title", request["title"] }, { "created_at", Now() } };
			AttemptedSales.Add(sale);
			return Ok(sale);
		}

		[Route("POST", "/payment/topup_card")]
		JObject PayWithTopupCard(Request request)
		{
			if (SessionPlayer(request) == null)
				return Error(401, "Unknown session");
			return Error(Unpaid, "The carrier did not confirm the top-up card");
		}

		[Route("POST", "/payment/easypoint")]
		JObject PayWithEasypoint(Request request)
		{
			if (SessionPlayer(request) == null)
				return Error(401, "Unknown session");
			return Error(Unpaid, "Easypoint did not confirm the codes");
		}

		// amount of one balance (from) for the other (to) at the configuration's rate
		JObject Exchange(Request request, string from, string to, string rateKey)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			long amount = request.Long(from);
			if (amount <= 0 || (long)player[from] < amount)
				return Error(400, "Not enough " + from);
			player[from] = (long)player[from] - amount;
			player[to] = (long)player[to] + (long)(amount * (double)Configuration[rateKey]);
			Touch(player);
			return Ok(player);
		}

		[Route("POST", "/player/exchange/credits_to_gems")]
		JObject ExchangeCreditsToGems(Request request)
		{
			return Exchange(request, "credits", "gems", "exchange_rate_coins_to_gems");
		}

		[Route("POST", "/player/exchange/gems_to_credits")]
		JObject ExchangeGemsToCredits(Request request)
		{
			return Exchange(request, "gems", "credits", "exchange_rate_gems_to_coins");
		}

		JObject Withdraw(Request request, string field)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			long amount = request.Long("amount");
			if (amount < 0 || (long)player["bank_" + field] < amount)
				return Error(400, "Not enough in the bank");
			player["bank_" + field] = (long)player["bank_" + field] - amount;
			player[field] = (long)player[field] + amount;
			Touch(player);
			return Ok(player);
		}

		[Route("POST", "/player/bank/withdraw_credits")]
		JObject WithdrawCredits(Request request)
		{
			return Withdraw(request, "credits");
		}

		[Route("POST", "/player/bank/withdraw_gems")]
		JObject WithdrawGems(Request request)
		{
			return Withdraw(request, "gems");
		}

		[Route("POST", "/player/key_value_data/add")]
		JObject AddKeyValueData(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			JObject data = (JObject)player["key_value_data"];
			string key = request["key"];
			data[key] = (data[key] != null && data[key].Type == JTokenType.Integer ? (long)data[key] : 0) + request.Long("value");
			Touch(player);
			return Ok(player);
		}

		public readonly List<JObject> Reports = new List<JObject>();

		[Route("POST", "/player/report")]
		JObject ReportPlayer(Request request)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			JObject report = new JObject { { "_id", NewId() }, { "reporter_id", player["_id"] }, { "player_id", request["player_id"] },
				{ "message", request["message"] }, { "created_at", Now() } };
			Reports.Add(report);
			return Ok(report);
		}
	}
}
