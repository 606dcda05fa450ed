// Stand-in for the game's web server: the daily and hourly bonus. The server decides when a bonus is due: a claim
// keeps in the player's key_value_data when the next one is ("daily_bonus_ready_at", "hourly_bonus_ready_at",
// which the application check also reports), 24 hours or 1 hour after it. A check or a claim before then answers
// "not yet" (400) with the time left as "message" (hh:mm:ss). The coins themselves come through /player/credits/add.
using System;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace GameWebServer
{
	public partial class GameServer
	{
		public static readonly TimeSpan DailyBonusWindow = TimeSpan.FromHours(24);
		public static readonly TimeSpan HourlyBonusWindow = TimeSpan.FromHours(1);

		// The time left before the player's bonus of this kind ("daily", "hourly") is due; zero or less when due.
		static TimeSpan BonusLeft(JObject player, string kind)
		{
			DateTime ready = DateTime.Parse(ReadyAt(player, kind + "_bonus_ready_at"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
			return ready - DateTime.UtcNow;
		}

		static JObject NotYet(TimeSpan left)
		{
			return Error(400, string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds));
		}

		JObject CheckBonus(Request request, string kind)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			TimeSpan left = BonusLeft(player, kind);
			return left > TimeSpan.Zero ? NotYet(left) : Ok(player);
		}

		JObject ClaimBonus(Request request, string kind, TimeSpan window)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			TimeSpan left = BonusLeft(player, kind);
			if (left > TimeSpan.Zero)
				return NotYet(left);
			player["key_value_data"][kind + "_bonus_ready_at"] = At(DateTime.UtcNow + window);
			Touch(player);
			return Ok(player);
		}

		// When the client last synced its bonus time with the server.
		JObject SyncBonusTime(Request request, string kind)
		{
			JObject player = SessionPlayer(request);
			if (player == null)
				return Error(401, "Unknown session");
			player["key_value_data"][kind + "_login_synced_time"] = Now();
			Touch(player);
			return Ok(player);
		}

		[Route("GET", "/player/bonus/daily")]
		JObject CheckDailyBonus(Request request)
		{
			return CheckBonus(request, "daily");
		}

		[Route("POST", "/player/bonus/daily/claim")]
		JObject ClaimDailyBonus(Request request)
		{
			return ClaimBonus(request, "daily", DailyBonusWindow);
		}

		[Route("POST", "/player/bonus/daily/synced_time")]
		JObject SyncDailyBonusTime(Request request)
		{
			return SyncBonusTime(request, "daily");
		}

		[Route("GET", "/player/bonus/hourly")]
		JObject CheckHourlyBonus(Request request)
		{
			return CheckBonus(request, "hourly");
		}

		[Route("POST", "/player/bonus/hourly/claim")]
		JObject ClaimHourlyBonus(Request request)
		{
			return ClaimBonus(request, "hourly", HourlyBonusWindow);
		}

		[Route("POST", "/player/bonus/hourly/synced_time")]
		JObject SyncHourlyBonusTime(Request request)
		{
			return SyncBonusTime(request, "hourly");
		}
	}
}
