/*
 * Method names for photonView.RPC, kept as constants so senders and the [PunRPC] receivers agree.
 * PUN looks for the receiving method by this exact name on the target's components. Each value
 * must therefore stay equal to a method's name. Renaming only the method leaves calls that no
 * method receives. Every constant's text equals its own identifier, so a search for the name finds
 * both the sender and the receiver.
 */
namespace PhotonEnums
{
    // Names of the [PunRPC] methods, as photonView.RPC sends them.
    public static class RPC
    {
        public const string StartTimerRPC = "StartTimerRPC";
        public const string ShowRaiseFoldRPC = "ShowRaiseFoldRPC";
        public const string ChangeDealerRPC = "ChangeDealerRPC";
        public const string WarningStartedRPC = "WarningStartedRPC";
        public const string CardReceivedRPC = "CardReceivedRPC";
        /// <summary>
        /// Spelled exactly as the method it calls; changing only one side breaks the call.
        /// </summary>
        public const string RemoveAvaterFromSlotRPC = "RemoveAvaterFromSlotRPC";
        public const string ShowDisconnectedBoxRPC = "ShowDisconnectedBoxRPC";
        public const string BankerCardReceivedRPC = "BankerCardReceivedRPC";
        public const string ShowCardDecisionRPC = "ShowCardDecisionRPC";
        public const string UpdateBankMoneyRPC = "UpdateBankMoneyRPC";
        public const string UpdateScoresRPC = "UpdateScoresRPC";
        public const string BetPlacedRPC = "BetPlacedRPC";
        public const string CallEarlyRPC = "CallEarlyRPC";
        public const string CardDrawRPC = "CardDrawRPC";
        public const string CheckRPC = "CheckRPC";
        public const string EarlyWinnersRPC = "EarlyWinnersRPC";
        public const string GameRoundFinishedEarlyRPC = "GameRoundFinishedEarlyRPC";
        public const string GameRoundFinishedRPC = "GameRoundFinishedRPC";
        public const string GameStartedRPC = "GameStartedRPC";
        public const string GoToNextDecisionRPC = "GoToNextDecisionRPC";
        public const string MarkMyTurnCompletedRPC = "MarkMyTurnCompletedRPC";
        public const string PlaceBetRPC = "PlaceBetRPC";
        public const string RecalculateDebtsRPC = "RecalculateDebtsRPC";
        public const string RefreshOfflineMoneyRPC = "RefreshOfflineMoneyRPC";
        public const string RequestPlayerInfoRPC = "RequestPlayerInfoRPC";
        public const string ResetPlaceholderCardsRPC = "ResetPlaceholderCardsRPC";
        public const string RestartGameRoundRPC = "RestartGameRoundRPC";
        public const string RollDiceEndedRPC = "RollDiceEndedRPC";
        public const string RollDiceRPC = "RollDiceRPC";
        public const string SendGiftRPC = "SendGiftRPC";
        public const string SendMessageRPC = "SendMessageRPC";
        public const string ShowCardBetRPC = "ShowCardBetRPC";
        public const string SurrenderRPC = "SurrenderRPC";
    }
}
