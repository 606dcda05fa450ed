/*
 * String keys for entries in a Photon player's custom properties, kept as constants so every
 * reader and writer spells them alike. The text is what goes over the network and is matched
 * exactly, so changing a value splits peers that still use the old text.
 */
namespace PhotonEnums
{
    // Keys of the player custom properties.
    public static class Player
    {
        public const string SlotIndex = "slot_index";
        public const string PlayerID = "player_id";
        public const string UserID = "user_id";
        public const string FacebookID = "facebook_id";
        public const string ProfileIconURL = "profile_icon_url";
        public const string BadgeURL = "badge_url";
        public const string LevelIndex = "level_index";
        public const string VIP = "vip";
        public const string Role = "role";
        public const string Money = "money";
        public const string JoinedGame = "joined_game";

        public const string Active = "active";
        public const string NextRoundIn = "next_round_in";
        public const string Folded = "folded";
        public const string Finished = "finished";
        /// <summary>
        /// Same text as Room.Cards, but player and room properties are separate tables, so the two
        /// never collide.
        /// </summary>
        public const string Cards = "cards";
        public const string NumCards = "num_cards";
        public const string Scores = "scores";
        public const string TempScores = "temp_scores";
        public const string EstimatedScores = "estimated_scores";
        public const string Multiple = "multiple";
        public const string CurBetMoney = "cur_bet_money";
        public const string HandValue = "hand_value";
        public const string HandValueAll = "hand_value_all";
        /// <summary>
        /// The constant's name and its text differ in form; lookups go by the text
        /// "bugyi_hand_value".
        /// </summary>
        public const string BuGyiHandValue = "bugyi_hand_value";
        public const string BestCards = "best_cards";
        public const string HighestRanks = "highest_ranks";
        public const string CardTypes = "card_types";
        public const string CardPoints = "card_points";
        public const string HighCardPoints01 = "high_card_points_01";
    }
}
