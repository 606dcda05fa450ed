// Stand-in for the game's web server: phone numbers and payments. A verification code is sent "by SMS" (kept in
// VerificationCodes and printed) and, sent back with its number, makes that number the user's verified number of
// its carrier (by prefix: 097 Telenor, 099 Ooredoo, 0969 MyTel, 092-095 MPT). Purchases begun are kept in
// AttemptedSales. The payment services behind the server are not rebuilt: payments answer unpaid.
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
	}
}
