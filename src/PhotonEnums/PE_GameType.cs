/*
 * String constants stored in and read from Photon room custom properties to identify the game type
 * and the setting levels when rooms are created and listed. Dice and DiceTraditional hold the same
 * value, so a room tagged with either reads back as the same type.
 */
using UnityEngine;

namespace PhotonEnums
{
    public class GameType
    {
        // Constants for the game types for creating / joining rooms 
        public static string BlackJack = "blackjack";
        public static string BuuGyee = "buu_gyee";
        public static string DiceTraditional = "dice_traditional";
        public static string DiceInternational = "dice_international";
        public static string Dice = "dice_traditional";
        public static string KoeMee = "koe_mee";
        public static string ShanKoeMee = "shan_koe_mee";
        public static string Show = "show";
        public static string Roulette = "roulette";
        public static string Slot = "slot";        
        public static string TexasPoker = "texas_poker";
    }

    public class GameSettings
    {
        public static string Easy = "easy";
        public static string Medium = "medium";
        public static string Hard = "hard";


        public static string Advanced = "advanced";
        public static string Pro = "pro";
        public static string Extreme = "extreme";
        public static string Insane = "insane";
    }
}
