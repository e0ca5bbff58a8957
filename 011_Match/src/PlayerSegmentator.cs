using System;
using Yuzu;

namespace Match
{
	// How to add new player category:
	// - Add a new field to PlayerType enum with new category name below (near others PlayerType fields).
	// - Update GetPlayerType method.
	public static class PlayerTypeExtension
	{
		public static bool IsPayer(this PlayerSegmentator.PlayerType type)
		{
			return type == PlayerSegmentator.PlayerType.ActivePayer || type == PlayerSegmentator.PlayerType.NewPayer || type == PlayerSegmentator.PlayerType.NewLapsedPayer || type == PlayerSegmentator.PlayerType.OldLapsedPayer;
		}
	}

	public static class PlayerSegmentator
	{
		public const int PayerLapseDayRequirement = 30, OldPayerLapseDayRequirement = 60;
		public const int NewPayersDayRequirement = 30;
		public const int NewPlayerDayRequirement = 14, NewPlayerSydneyLevelsRequirement = 80;
		public const int AbsoluteOldPlayerLevelsRequirement = 620, AbsoluteOldPlayerDaysRequirement = 290;

		public static PlayerType GetPlayerType(GameProgress gameProgress = null, DateTime? time = null)
		{
			gameProgress = gameProgress ?? The.Progress;
			time = time ?? TimeServer.GetTime();
			// Any recorded transaction makes the player a payer, whatever their level progress or
			// install age.
			if (gameProgress.NumTransactions != 0) {
				// Day counts are cut down to whole days, so 30.9 days counts as 30 and does not
				// pass the 30-day limits.
				var daysAfterFirstPurchase = (int)(time.Value - gameProgress.FirstPurchaseTime).TotalDays;
				var daysAfterLastPurchase = (int)(time.Value - gameProgress.LastPurchaseTime).TotalDays;
				var days = daysAfterLastPurchase;
				// This is checked before the lapse limits, so a first purchase within 30 days
				// gives NewPayer even if the last purchase was long ago.
				if (daysAfterFirstPurchase <= NewPayersDayRequirement) {
					return PlayerType.NewPayer;
				}
				// The 60-day check has to come before the 30-day one. Otherwise every lapsed payer
				// would land in NewLapsedPayer.
				if (days > OldPayerLapseDayRequirement) {
					return PlayerType.OldLapsedPayer;
				}
				if (days > PayerLapseDayRequirement) {
					return PlayerType.NewLapsedPayer;
				}
				return PlayerType.ActivePayer;
			}
			int daysAfterInstall = gameProgress.DaysSinceInstall(time);
			// The value passed is the requirement minus one. Only that single level is tested, not
			// a count of completed levels.
			bool sydneyCompletedEnough = gameProgress.GetCityData(City.Sydney).IsLevelCompleted(NewPlayerSydneyLevelsRequirement - 1);
			if ((daysAfterInstall < NewPlayerDayRequirement || !sydneyCompletedEnough)) {
				return PlayerType.NewNonPayer;
			}
			var totalLevelsCompleted = gameProgress.TotalLevelsCompleted;
			if (totalLevelsCompleted < AbsoluteOldPlayerLevelsRequirement || daysAfterInstall < AbsoluteOldPlayerDaysRequirement) {
				return PlayerType.OldNonPayer;
			}
			return PlayerType.AbsoluteNonPayer;
		}

		/// <summary>
		/// Returns false when the target cannot be reached just by time passing. Crossing between
		/// payer and non-payer needs a purchase, and moving to a lower enum value never happens by
		/// waiting.
		/// </summary>
		public static bool TryCalculateTimeToBecome(PlayerType targetPlayerType, out TimeSpan estimation, PlayerType? currentPlayerType = null)
		{
			currentPlayerType = currentPlayerType ?? GetPlayerType();
			if (targetPlayerType == currentPlayerType) {
				estimation = TimeSpan.Zero;
				return true;
			}
			if (targetPlayerType.IsPayer() && !currentPlayerType.Value.IsPayer()) {
				estimation = TimeSpan.Zero;
				return false;
			}
			if (!targetPlayerType.IsPayer() && currentPlayerType.Value.IsPayer()) {
				estimation = TimeSpan.Zero;
				return false;
			}
			// This relies on the enum values being declared in order from less lapsed to more
			// lapsed.
			if (currentPlayerType > targetPlayerType) {
				estimation = TimeSpan.Zero;
				return false;
			}
			var time = TimeServer.GetTime();
			// Fractional days are kept here. Example: last purchase 12.5 days ago and target
			// NewLapsedPayer gives 30 - 12.5 = 17.5 days.
			var daysAfterLastPurchase = (time - The.Progress.LastPurchaseTime).TotalDays;
			// Only lapse transitions are estimated. Non-payer transitions fall through and return
			// false.
			switch (currentPlayerType) {
			case PlayerType.ActivePayer:
			case PlayerType.NewPayer:
				switch (targetPlayerType) {
				case PlayerType.NewLapsedPayer:
					estimation = TimeSpan.FromDays(PayerLapseDayRequirement - daysAfterLastPurchase);
					return true;
				case PlayerType.OldLapsedPayer:
					estimation = TimeSpan.FromDays(OldPayerLapseDayRequirement - daysAfterLastPurchase);
					return true;
				}
				break;
			case PlayerType.NewLapsedPayer:
				if (targetPlayerType == PlayerType.OldLapsedPayer) {
					estimation = TimeSpan.FromDays(OldPayerLapseDayRequirement - daysAfterLastPurchase);
					return true;
				}
				break;
			}
			estimation = TimeSpan.Zero;
			return false;
		}


		/// <summary>
		/// Differentiates the target offers by player's payment history.
		/// </summary>
		[Flags]
		public enum PlayerType
		{
			/// <summary>
			/// Player's first purchase was more than 30 days ago and last purchase was at most 30 days ago.
			/// </summary>
			ActivePayer = 0,
			/// <summary>
			/// Player's first purchase was at most 30 days ago.
			/// </summary>
			NewPayer = 1,
			/// <summary>
			/// Player's first purchase was more than 30 days ago and last purchase was between 31 and 60 days ago.
			/// </summary>
			NewLapsedPayer = 2,
			/// <summary>
			/// Player's first purchase was more than 30 days ago and last purchase was more than 60 days ago.
			/// </summary>
			OldLapsedPayer = 3,
			/// <summary>
			/// Player has not made any purchase and has played for less than 14 days or has not completed 80 levels in Sydney.
			/// </summary>
			NewNonPayer,
			/// <summary>
			/// Player has not made any purchase, is not new, and has completed fewer than 620 levels or has played for less than 290 days.
			/// </summary>
			OldNonPayer,
			/// <summary>
			/// Player has not made any purchase, has completed at least 620 levels and has played for at least 290 days.
			/// </summary>
			AbsoluteNonPayer
		}
	}
}
