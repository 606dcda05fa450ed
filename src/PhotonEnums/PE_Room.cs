/*
 * String keys for a Photon room's custom properties, which every player in the room shares. Some
 * describe the table, such as game type, minimum bet, locale, version and password. Others track a
 * round in progress, such as the dealer, the current player, bets and debts. Values are sent over
 * the network and matched exactly, so a key's text may only change everywhere at once.
 */
namespace PhotonEnums
{
    // Keys of the room custom properties. The lobby keys (game_type, minimum_bet, ...) are the names
    // that the rooms list in CustomRoomPropertiesForLobby, so both spellings point at one key.
    public static class Room
    {
        public const string GameType = "game_type";
        /// <summary>
        /// The twin constants hold identical text, so setting both in one Hashtable initializer
        /// adds one key twice and throws.
        /// </summary>
        public const string game_type = "game_type";
        public const string MinimumBet = "minimum_bet";
        public const string minimum_bet = "minimum_bet";
        public const string Locale = "locale";
        public const string locale = "locale";
        public const string VersionCode = "version_code";
        public const string version_code = "version_code";
        public const string Environment = "environment";
        public const string environment = "environment";
        public const string Version = "version";
        public const string BetType = "bet_type";
        public const string Password = "password";
        public const string FBID = "fb_id";
        public const string GameStarted = "game_started";
        public const string WinnerCount = "winner_count";
        public const string BankMoney = "bank_money";

        /// <summary>
        /// Same text as Player.Cards, but room and player properties are kept apart, so the two do
        /// not collide.
        /// </summary>
        public const string Cards = "cards";
        public const string CurCardIndex = "cur_card_index";
        public const string CurDealer = "cur_dealer";
        public const string CurPlayer = "cur_player";
        public const string CurPlayerIndex = "cur_player_index";
        public const string CurRoundIndex = "cur_round_index";
        public const string Indexes = "indexes";
        public const string FirstCallPlayer = "first_call_player";
        public const string LastDecidingPlayer = "last_deciding_player";
        public const string NumBets = "num_bets";
        public const string NumCompletedTurns = "num_completed_turns";
        public const string WarningStarted = "warning_started";
        public const string WarningCount = "warning_count";
        public const string MoneyRaised = "money_raised";
        public const string MoneyRaisedPlayer = "money_raised_player";
        public const string CurBetAmount = "cur_bet_amount";
        public const string Debts = "debts";
        public const string RoundDebts = "round_debts";
        public const string FirstTimeCards = "first_time_cards";
        public const string BankerCards = "banker_cards";
        public const string BankerCardIndex = "banker_card_index";
        public const string IsDistributingCards = "is_distributing_cards";
        public const string MasterClientID = "master_client_id";
        public const string RoundCompleted = "round_completed";
        public const string RoundMoney = "round_money";
        /// <summary>
        /// The constant's name and its text differ; what travels is "pause_table".
        /// </summary>
        public const string Pausetable = "pause_table";
    }
}
