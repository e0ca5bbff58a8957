/*
 * Adds a debug menu section with two items: one rewrites stuck progress so the player looks stuck,
 * and one clears it.
 */
using System;
using RainbowDash;

namespace Match
{
	public static class StuckCheats
	{
		public static Section AddCheatSection(Menu menu)
		{
			var section = menu.Section("Stuck status");
			section.Item("Force stuck", () =>
			{
				// The threshold is UserBecomesStuckIn plus 1 second. LastUnstuck is then set 1
				// more second before that, so with a 3-day setting it lands 3 days and 2 seconds
				// ago and DaysWithoutWin becomes 3, since the day count is truncated.
				var stuckDaysThreshold = The.Config.UserBecomesStuckIn + TimeSpan.FromSeconds(1);
				The.Progress.StuckProgress.LastUnstuck = TimeServer.GetTime(false) - stuckDaysThreshold - TimeSpan.FromSeconds(1);
				The.Progress.StuckProgress.DaysWithoutWin = (int)stuckDaysThreshold.TotalDays;
			}, null);
			section.Item("Force unstuck", () =>
			{
				The.Progress.StuckProgress.Unstuck();
			}, null);

			return section;
		}
	}
}
