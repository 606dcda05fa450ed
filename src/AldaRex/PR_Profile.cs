/*
 * Stores per-user and per-install state as key/value pairs. Every static property hands its getter
 * and setter straight to the inherited string, int or bool helpers, using one private key field
 * declared at the bottom of the class. The class caches nothing, so each read goes back to the
 * helper and each assignment is passed on at once. Most values are strings holding whatever text
 * callers supply, and nothing here parses or checks them. Only Locale adds logic, a fallback on
 * read, and two helpers add to a numeric value stored under a key passed by the caller.
 */
namespace AldaRex {
/// <summary>
/// Static facade over the stored preferences: each property reads or writes one key through
/// the BaseProfile helpers, so renaming a key string orphans the value already saved under the old
/// name.
/// </summary>
public class PR_Profile : BaseProfile {
	/// <summary>
	/// The getter returns whatever GetStringValue yields for the key, including for a key never
	/// written, because no string property in this class supplies its own default (Locale is the
	/// one exception).
	/// </summary>
	public static string BadgeID
	{
		
		get 
		{ 
			return GetStringValue(prefBadgeID); 
		} 
		set 
		{
			SetStringValue (prefBadgeID, value);
		}
	}

	/// <summary>
	/// This is kept under its own key, apart from BadgeID, so setting one leaves the other as it
	/// was.
	/// </summary>
	public static string BadgeURL
	{

		get 
		{ 
			return GetStringValue(prefBadgeURL); 
		} 
		set 
		{
			SetStringValue (prefBadgeURL, value);
		}
	}


	//room related
	public static string CurRoomID
	{

		// The room ID is one plain string, and assigning a new room overwrites the previous ID
		// rather than keeping a history.
		get 
		{ 
			return GetStringValue(prefCurRoomID); 
		} 
		set 
		{
			SetStringValue (prefCurRoomID, value);
		}
	}

	/// <summary>
	/// This shares nothing with CarSellableItemID or HouseURL; each item ID and URL pair is written
	/// by separate assignments.
	/// </summary>
	public static string HouseSellableItemID
	{	
		get 
		{ 
			return GetStringValue(prefHouseSellableItemID); 
		} 
		set 
		{
			SetStringValue (prefHouseSellableItemID, value);
		}
	}

	public static string CarSellableItemID
	{	
		get 
		{ 
			return GetStringValue(prefCarSellableItemID); 
		} 
		set 
		{
			SetStringValue (prefCarSellableItemID, value);
		}
	}
		
	/// <summary>
	/// Writing HouseSellableItemID does not update this URL, so callers that keep the two in step
	/// must set both.
	/// </summary>
	public static string HouseURL
	{	
		get 
		{ 
			return GetStringValue(prefHouseURL); 
		} 
		set 
		{
			SetStringValue (prefHouseURL, value);
		}
	}

	public static string CarURL
	{	
		get 
		{ 
			return GetStringValue(prefCarURL); 
		} 
		set 
		{
			SetStringValue (prefCarURL, value);
		}
	}


	//Avater realted
	public static string AvaterID
	{
		
		// The three Avater properties read three distinct keys, so changing the ID does not touch
		// the stored avatar text or its URL.
		get 
		{ 
			return GetStringValue(prefAvaterID); 
		} 
		set 
		{
			SetStringValue (prefAvaterID, value);
		}
	}

	public static string Avater
	{
		
		get 
		{ 
			return GetStringValue(prefAvater); 
		} 
		set 
		{
			SetStringValue (prefAvater, value);
		}
	}

	public static string AvaterURL
	{
		get 
		{ 
			return GetStringValue(prefAvaterURL); 
		} 
		set 
		{
			SetStringValue (prefAvaterURL, value);
		}
	}

	/// <summary>
	/// The time is held as text, so its format and any parsing or comparison are the caller's job;
	/// the store only sees a string.
	/// </summary>
	public static string LastDailyQuestEndTime
	{
		get 
		{ 
			return GetStringValue(prefLastDailyQuestEndTime); 
		} 
		set 
		{
			SetStringValue (prefLastDailyQuestEndTime, value);
		}
	}

	/// <summary>
	/// Claims and completions (next property) are separate strings, and nothing here keeps them
	/// consistent with each other or with LastDailyQuestEndTime.
	/// </summary>
	public static string DailyQuestClaims
	{
		get 
		{ 
			return GetStringValue(prefDailyQuestClaims); 
		} 
		set 
		{
			SetStringValue (prefDailyQuestClaims, value);
		}
	}

	public static string DailyQuestCompletions
	{
		get 
		{ 
			return GetStringValue(prefDailyQuestCompletions); 
		} 
		set 
		{
			SetStringValue (prefDailyQuestCompletions, value);
		}
	}

	public static string LastReportTime
	{
		get 
		{ 
			return GetStringValue(prefLastReportTime); 
		} 
		set 
		{
			SetStringValue (prefLastReportTime, value);
		}
	}


	public static string AccessToken
	{
		get 
		{ 
			return GetStringValue(prefAccessToken); 
		} 
		set 
		{
			SetStringValue (prefAccessToken, value);
		}
	}

	public static string User
	{
		get 
		{ 
			return GetStringValue(prefUser); 
		} 
		set 
		{
			SetStringValue (prefUser, value);
		}
	}

	public static string UnlockCodes
	{
		get 
		{ 
			return GetStringValue(prefUnlockCodes); 
		} 
		set 
		{
			SetStringValue (prefUnlockCodes, value);
		}
	}

	/// <summary>
	/// When the stored value is null or empty, the getter returns "mm". For example, stored ""
	/// reads back as "mm", and stored "en" reads back as "en".
	/// </summary>
	public static string Locale
	{
		get 
		{
			// GetStringValue is called twice, once for the test and once for the return, and both
			// calls read the same key.
			if (string.IsNullOrEmpty(GetStringValue(prefLocale)))
			{
				return "mm";
			}
			return GetStringValue(prefLocale);
		} 
		set 
		{
			// The value is stored unchanged, so assigning null or "" makes later reads return the
			// "mm" fallback, and that fallback is never written back to the store.
			SetStringValue (prefLocale, value);
		}
	}

	public static string InstallCaches
	{
		get 
		{ 
			return GetStringValue(prefInstallCaches); 
		} 
		set 
		{
			SetStringValue (prefInstallCaches, value);
		}
	}

	public static string Player
	{
		get 
		{ 
			return GetStringValue(prefPlayer); 
		} 
		set 
		{
			SetStringValue (prefPlayer, value);
		}
	}

	public static string Clan
	{
		get 
		{ 
			return GetStringValue(prefClan); 
		} 
		set 
		{
			SetStringValue (prefClan, value);
		}
	}

	public static string Configuration
	{
		get 
		{ 
			return GetStringValue(prefConfiguration); 
		} 
		set 
		{
			SetStringValue (prefConfiguration, value);
		}
	}

	public static string GamesPlayed
	{
		get 
		{ 
			return GetStringValue(prefGamesPlayed); 
		} 
		set 
		{
			SetStringValue (prefGamesPlayed, value);
		}
	}	
	public static string Friends
	{
		get 
		{ 
			return GetStringValue(prefFriends); 
		} 
		set 
		{
			SetStringValue (prefFriends, value);
		}
	}

	/// <summary>
	/// Friend IDs, friend entries, requests and the blocks list each sit under their own key, so
	/// updating one list does not update the others.
	/// </summary>
	public static string FriendIDs
	{
		get 
		{ 
			return GetStringValue(prefFriendIDs); 
		} 
		set 
		{
			SetStringValue (prefFriendIDs, value);
		}
	}

	public static string FriendRequests
	{
		get 
		{ 
			return GetStringValue(prefFriendRequests); 
		} 
		set 
		{
			SetStringValue (prefFriendRequests, value);
		}
	}

	public static string BlocksList
	{
		get 
		{ 
			return GetStringValue(prefBlocksList); 
		} 
		set 
		{
			SetStringValue (prefBlocksList, value);
		}
	}

	public static string Session
	{
		get 
		{ 
			return GetStringValue(prefSession); 
		} 
		set 
		{
			SetStringValue (prefSession, value);
		}
	}

	public static string ESports
	{
		get 
		{ 
			return GetStringValue(prefESports); 
		} 
		set 
		{
			SetStringValue (prefESports, value);
		}
	}

	public static string GameSessions
	{
		get 
		{ 
			return GetStringValue(prefGameSessions); 
		} 
		set 
		{
			SetStringValue (prefGameSessions, value);
		}
	}

	public static string Rankings
	{
		get 
		{ 
			return GetStringValue(prefRankings); 
		} 
		set 
		{
			SetStringValue (prefRankings, value);
		}
	}

	public static string Tournament
	{
		get 
		{ 
			return GetStringValue(prefTournament); 
		} 
		set 
		{
			SetStringValue (prefTournament, value);
		}
	}

	/// <summary>
	/// The stored key is spelled "prefTournamenRankings"; changing it loses saved data.
	/// </summary>
	public static string TournamentRankings
	{
		get 
		{ 
			return GetStringValue(prefTournamentRankings); 
		} 
		set 
		{
			SetStringValue (prefTournamentRankings, value);
		}
	}

	/// <summary>
	/// Int properties go through GetIntValue/SetIntValue. Their keys can also be changed with
	/// IncrementIntValue, but because the key fields are private, the caller must pass the literal,
	/// here "CurAds".
	/// </summary>
	public static int CurAds
	{
		get 
		{ 
			return GetIntValue(prefCurAds); 
		} 
		set 
		{
			SetIntValue (prefCurAds, value);
		}
	}

	public static int CurPromotion
	{
		get 
		{ 
			return GetIntValue(prefCurPromotion); 
		} 
		set 
		{
			SetIntValue (prefCurPromotion, value);
		}
	}

	public static int ShareCount
	{
		get 
		{ 
			return GetIntValue(prefShareCount); 
		} 
		set 
		{
			SetIntValue (prefShareCount, value);
		}
	}

	public static int InviteCount
	{
		get 
		{ 
			return GetIntValue(prefInviteCount); 
		} 
		set 
		{
			SetIntValue (prefInviteCount, value);
		}
	}

	public static int RatingsShowCount
	{
		get 
		{ 
			return GetIntValue(prefRatingsShowCount); 
		} 
		set 
		{
			SetIntValue (prefRatingsShowCount, value);
		}
	}

	public static int PromotionShowCount
	{
		get 
		{ 
			return GetIntValue(prefPromotionShowCount); 
		} 
		set 
		{
			SetIntValue (prefPromotionShowCount, value);
		}
	}

	public static int InvalidTopupUsedCount
	{
		get 
		{ 
			return GetIntValue(prefInvalidTopupUsedCount); 
		} 
		set 
		{
			SetIntValue (prefInvalidTopupUsedCount, value);
		}
	}

	/// <summary>
	/// Bool properties use GetBoolValue/SetBoolValue. The value read for a key never set is decided
	/// by those helpers, not by this class.
	/// </summary>
	public static bool CanShare
	{
		get 
		{ 
			return GetBoolValue(prefCanShare); 
		} 
		set 
		{
			SetBoolValue (prefCanShare, value);
		}
	}

	public static bool CanInvite
	{
		get 
		{ 
			return GetBoolValue(prefCanInvite); 
		} 
		set 
		{
			SetBoolValue (prefCanInvite, value);
		}
	}

	/// <summary>
	/// Each flag from here through IsTermsAndConditionsShowed is an independent key, so setting
	/// AlreadyRated, for example, does not change NeverRate.
	/// </summary>
	public static bool Installed
	{
		get 
		{ 
			return GetBoolValue(prefInstalled); 
		} 
		set 
		{
			SetBoolValue (prefInstalled, value);
		}
	}

	public static bool NeverRate
	{
		get 
		{ 
			return GetBoolValue(prefNeverRate); 
		} 
		set 
		{
			SetBoolValue (prefNeverRate, value);
		}
	}

	public static bool NeverAddReferee
	{
		get 
		{ 
			return GetBoolValue(prefNeverAddReferee); 
		} 
		set 
		{
			SetBoolValue (prefNeverAddReferee, value);
		}
	}

	public static bool AlreadyRated
	{
		get 
		{ 
			return GetBoolValue(prefAlreadyRated); 
		} 
		set 
		{
			SetBoolValue (prefAlreadyRated, value);
		}
	}


	public static bool IsTermsAndConditionsShowed
	{
		get 
		{ 
			return GetBoolValue(prefIsTermsAndConditionsShowed); 
		} 
		set 
		{
			SetBoolValue (prefIsTermsAndConditionsShowed, value);
		}
	}

	/// <summary>
	/// This sits among the flags but is stored through the int helpers under "CreditsClaimed", so
	/// IncrementIntValue("CreditsClaimed", n) adds to it.
	/// </summary>
	public static int CreditsClaimed
	{
		get 
		{ 
			return GetIntValue(prefCreditsClaimed); 
		} 
		set 
		{
			SetIntValue (prefCreditsClaimed, value);
		}
	}

	/// <summary>
	/// This is kept apart from FriendIDs, so the two lists can hold different contents.
	/// </summary>
	public static string InvitableFriendIDs
	{
		get 
		{ 
			return GetStringValue(prefInvitableFriendIDs); 
		} 
		set 
		{
			SetStringValue (prefInvitableFriendIDs, value);
		}
	}


	/// <summary>
	/// Cached ads and promotions are plain strings, apart from the CurAds and CurPromotion
	/// integers, and nothing links them.
	/// </summary>
	public static string CachedAds
	{
		get 
		{ 
			return GetStringValue(prefCachedAds); 
		} 
		set 
		{
			SetStringValue (prefCachedAds, value);
		}
	}

	public static string CachedPromotions
	{
		get 
		{ 
			return GetStringValue(prefCachedPromotions); 
		} 
		set 
		{
			SetStringValue (prefCachedPromotions, value);
		}
	}

	public static string AppSecret
	{
		get 
		{ 
			return GetStringValue(prefAppSecret); 
		} 
		set 
		{
			SetStringValue (prefAppSecret, value);
		}


	}

	/// <summary>
	/// This reads the current int under any key, adds value and stores the sum. For example, stored
	/// 3 with value 2 writes 5, and a negative value subtracts. The key is a raw string, so to
	/// change a property here the caller passes that property's key literal, such as "ShareCount".
	/// </summary>
	public static void IncrementIntValue(string key, int value) {
		SetIntValue(key, GetIntValue (key) + value);
	}
	/// <summary>
	/// The same read, add and store steps go through the float helpers; for example, stored 1.5
	/// plus 0.25 writes 1.75. No property in this class reads floats, so the keys used here come
	/// only from callers.
	/// </summary>
	public static void IncrementFloatValue(string key, float value) {
		SetFloatValue(key, GetFloatValue (key) + value);
	}
		


	/// <summary>
	/// The three LastUpdateTime values are independent text timestamps; comparing them or deciding
	/// when to refresh is left to callers.
	/// </summary>
	public static string BackgroundLastUpdateTime
	{
		get 
		{ 
			return GetStringValue(prefBackgroundLastUpdateTime); 
		} 
		set 
		{
			SetStringValue (prefBackgroundLastUpdateTime, value);
		}
	}

	public static string ConfigLastUpdateTime
	{
		get 
		{ 
			return GetStringValue(prefConfigLastUpdateTime); 
		} 
		set 
		{
			SetStringValue (prefConfigLastUpdateTime, value);
		}
	}

	public static string TournamentLastUpdateTime
	{
		get 
		{ 
			return GetStringValue(prefTournamentLastUpdateTime); 
		} 
		set 
		{
			SetStringValue (prefTournamentLastUpdateTime, value);
		}
	}

	/// <summary>
	/// The Config strings each hold one block of text under its own key. None of them shares a key
	/// with the Configuration property, so setting one does not change the others.
	/// </summary>
	public static string ConfigGame
	{
		get 
		{ 
			return GetStringValue(prefConfigGame); 
		} 
		set 
		{
			SetStringValue (prefConfigGame, value);
		}
	}


	public static string ConfigBackgrounds
	{
		get 
		{ 
			return GetStringValue(prefConfigBackgrounds); 
		} 
		set 
		{
			SetStringValue (prefConfigBackgrounds, value);
		}
	}

	public static string ConfigIAP
	{
		get 
		{ 
			return GetStringValue(prefConfigIAP); 
		} 
		set 
		{
			SetStringValue (prefConfigIAP, value);
		}
	}

	public static string ConfigLocalisation
	{
		get 
		{ 
			return GetStringValue(prefConfigLocalisation); 
		} 
		set 
		{
			SetStringValue (prefConfigLocalisation, value);
		}
	}

	public static string ConfigAldaRexLocalisation
	{
		get 
		{ 
			return GetStringValue(prefConfigAldaRexLocalisation); 
		} 
		set 
		{
			SetStringValue (prefConfigAldaRexLocalisation, value);
		}
	}

	public static string ConfigGlobalSettings
	{
		get 
		{ 
			return GetStringValue(prefConfigGlobalSettings); 
		} 
		set 
		{
			SetStringValue (prefConfigGlobalSettings, value);
		}
	}



	/// <summary>
	/// These values are the names the store actually uses. Most equal their property's name, so the
	/// property usually tells which stored entry it reads. The fields are not readonly, but nothing
	/// in this class assigns them after initialization.
	/// </summary>
	private static string prefAccessToken = "AccessToken";
	private static string prefUser = "User";	
	private static string prefFriends = "Friends";
	private static string prefFriendIDs = "FriendIDs";
	private static string prefFriendRequests = "FriendRequests";
	private static string prefPlayer = "Player";
	private static string prefClan = "Clan";
	private static string prefConfiguration = "Configuration";
	private static string prefGamesPlayed = "GamesPlayed";
	private static string prefBlocksList = "BlocksList";
	private static string prefSocialProfile = "SocialProfile";
	private static string prefSession = "Session";
	private static string prefESports = "ESports";	
	private static string prefGameSessions = "GameSessions";
	private static string prefRankings = "Rankings";
	/// <summary>
	/// Unlike most keys, this one carries the "pref" prefix, so the Tournament property reads the
	/// entry "prefTournament", not "Tournament".
	/// </summary>
	private static string prefTournament = "prefTournament";
	private static string prefTournamentRankings = "prefTournamenRankings";

	/// <summary>
	/// The keys from here to prefCanShare back int properties and then a bool. A value's kind is
	/// fixed by which helper pair its property calls, not by this declaration.
	/// </summary>
	private static string prefCurAds = "CurAds";	
	private static string prefCurPromotion = "CurPromotion";	
	private static string prefShareCount = "ShareCount";	
	private static string prefInviteCount = "InviteCount";	
	private static string prefRatingsShowCount = "RatingsShowCount";	
	private static string prefPromotionShowCount = "PromotionShowCount";	
	private static string prefInvalidTopupUsedCount = "InvalidTopupUsedCount";	
	private static string prefCanShare = "CanShare";	


	private static string prefCanInvite = "CanInvite";	
	private static string prefLocale = "Locale";	
	private static string prefInstallCaches = "InstallCaches";	
	private static string prefUnlockCodes = "UnlockCodes";	
	private static string prefInstalled = "Installed";	
	private static string prefAlreadyRated = "AlreadyRated";	
	private static string prefIsTermsAndConditionsShowed = "IsTermsAndConditionsShowed";	
	private static string prefNeverRate = "NeverRate";	
	private static string prefNeverAddReferee = "NeverAddReferee";	
	private static string prefCreditsClaimed = "CreditsClaimed";	
	private static string prefInvitableFriendIDs = "InvitableFriendIDs";
	private static string prefCachedAds = "CachedAds";
	private static string prefCachedPromotions = "CachedPromotions";
	private static string prefAppSecret = "AppSecret";

	/// <summary>
	/// The badge keys match their property names exactly.
	/// </summary>
	private static string prefBadgeID = "BadgeID";	
	private static string prefBadgeURL = "BadgeURL";	


	private static string prefCurRoomID = "CurRoomID";	


	private static string prefHouseSellableItemID = "HouseSellableItemID";	
	private static string prefCarSellableItemID = "CarSellableItemID";	


	private static string prefHouseURL = "HouseURL";	
	private static string prefCarURL = "CarURL";	
	/// <summary>
	/// The keys are spelled "Avater" as shown, and the stored entries use that exact spelling.
	/// </summary>
	private static string prefAvaterID = "AvaterID";	
	private static string prefAvater = "Avater";	


	private static string prefAvaterURL = "AvaterURL";	

	private static string prefLastDailyQuestEndTime = "LastDailyQuestEndTime";	
	private static string prefDailyQuestClaims = "DailyQuestClaims";	
	private static string prefDailyQuestCompletions = "DailyQuestCompletions";	
	private static string prefLastReportTime = "LastReportTime";	

	/// <summary>
	/// Timestamp keys follow; each has its own entry, so one refresh time never overwrites another.
	/// </summary>
	private static string prefBackgroundLastUpdateTime = "BackgroundLastUpdateTime";	
	private static string prefConfigLastUpdateTime = "ConfigLastUpdateTime";	
	private static string prefTournamentLastUpdateTime = "TournamentLastUpdateTime";	


	/// <summary>
	/// Each Config key differs from "Configuration", so these entries and the Configuration
	/// property never share stored data.
	/// </summary>
	private static string prefConfigBackgrounds = "ConfigBackgrounds";	
	private static string prefConfigGame = "ConfigGame";	
	private static string prefConfigIAP = "ConfigIAP";	
	private static string prefConfigLocalisation = "ConfigLocalisation";	
	private static string prefConfigAldaRexLocalisation = "ConfigAldaRexLocalisation";	
	private static string prefConfigGlobalSettings = "ConfigGlobalSettings";	
}
}
