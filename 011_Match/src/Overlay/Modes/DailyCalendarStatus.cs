/*
 * Debug page for the daily reward calendar, showing the streak, the time until the next daily, the
 * claim status and the streak saver flag.
 */
using System;
using Lime;
using Match;

namespace Match.Overlay.Modes
{
	public class DailyCalendarStatus : OverlayMode
	{
		public DailyCalendarStatus() : base("DailyCalendarStatus")
		{
		}

		public override void Update(float delta)
		{
			AddInfoString($"Streak: {The.Progress.RewardCalendarProgress.Progression}");
			var timeFromNextDaily = RewardCalendar.CalcResetAndLocalTimeDiff();
			var status = GetStatus(timeFromNextDaily);
			// Status was already taken from the raw value; for display, a negative difference is
			// negated (-3h shows 3h left) and a positive one shows as zero.
			if (timeFromNextDaily > TimeSpan.Zero) {
				timeFromNextDaily = TimeSpan.Zero;
			}
			AddInfoString($"Time until the next daily calendar: {timeFromNextDaily.Negate()}");
			AddInfoString($"Status: {status}");
			AddInfoString($"Streak saver enabled: {The.Config.StreakSaverEnabled == 1}");
		}

		private string GetStatus(TimeSpan timeFromNextDaily)
		{
			if (!NetworkMonitor.Instance.IsAvailable) {
				return "Can't show. Network is unavailable";
			}
			if (timeFromNextDaily < TimeSpan.Zero) {
				return "Today is claimed";
			}
			if (!RewardCalendar.Lose) {
				return "Ready to claim";
			}
			// Config gives seconds, which become days: with 172800 s (2 days), an absence of 1.5
			// days is still the save period and 2 days is expired.
			var maxAbsenceTimeInDays = TimeSpan.FromSeconds(The.Config.StreakSaverMaxAbsenceTime).TotalDays;
			if(timeFromNextDaily.TotalDays >= maxAbsenceTimeInDays) {
				return "Save period is expired";
			}
			return "Save period";
		}
	}
}
