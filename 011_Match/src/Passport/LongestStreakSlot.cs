/*
 * Shows the longest level-attempt streak, and picks a tip variant that can mention the date from
 * which streaks are counted.
 */
using Lime;

namespace Match.Passport
{
	namespace Slots
	{
		public class LongestStreakSlot : SlotWithTip
		{
			public LongestStreakSlot(Widget root, PassportController passport) : base(root, passport)
			{
				var longestStreak = The.Progress.LevelAttemptsStatistics.LongestStreak;
				var streakDateLimit = The.Config.LongestStreakIntroduceDate;
				// Players initialized before the configured date get StreakWithDate. A missing
				// timestamp falls back to plain Streak.
				var introduceDate = The.Progress.InitializedTimeStamp.HasValue && The.Progress.InitializedTimeStamp.Value < streakDateLimit;

				Root["Tip"].RunAnimation(introduceDate ? "StreakWithDate" : "Streak", "TipType");
				(Root["Value"] as IText).SetLocalizeArguments(longestStreak.Localize());
				(Root["Tip/StartingFrom"] as IText).SetLocalizeArguments(Toolbox.LocalizeShortDate(streakDateLimit));
			}
        }
    }
}
