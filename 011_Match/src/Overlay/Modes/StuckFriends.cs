/*
 * Debug page for the stuck-player logic. It shows whether the player counts as stuck now and the
 * config threshold. It also shows last seen, last win, fail and unstuck times with the time
 * elapsed since each, days without a win, claimed gifts, and the stuck flag of each friend who has
 * game progress.
 */
using System;

namespace Match.Overlay.Modes
{
	public class StuckFriends : OverlayMode
	{
		public StuckFriends() : base("StuckFriends")
		{
		}

		public override void Update(float delta)
		{
			// A single time snapshot is used for every check and elapsed value, so all the lines
			// agree.
			var now = TimeServer.GetTime();
			AddInfoString($"Stuck: {SelectFriends.IsStuck(now, The.Progress)}");
			AddInfoString($"UserBecomesStuckIn: {The.Config.UserBecomesStuckIn}");
			AddInfoString($"LastSeen: {The.Progress.LastTimeSeen}");
			AddInfoString($"LastWin: {The.Progress.LevelAttemptsStatistics.LastWin.DateTime} " +
				$"-> {now - (DateTime)The.Progress.LevelAttemptsStatistics.LastWin}");
			AddInfoString($"LastFail: {The.Progress.LevelAttemptsStatistics.LastFail.DateTime} " +
				$"-> {now - (DateTime)The.Progress.LevelAttemptsStatistics.LastFail}");
			AddInfoString($"LastUnstuck: {The.Progress.StuckProgress.LastUnstuck.DateTime} " +
				$"-> {now - (DateTime)The.Progress.StuckProgress.LastUnstuck}");

			AddInfoString($"DaysWithoutWin: {The.Progress.StuckProgress.DaysWithoutWin})");
			AddInfoString($"ClaimedGifts: {The.Progress.StuckProgress.ClaimedPlus5MovesSinceLastStuck}");
			foreach (var socialUser in The.SocialDatabase.Users) {
				if (socialUser.GameProgress == null) {
					continue;
				}
				AddInfoString($"{socialUser.Name} - {SelectFriends.IsStuck(now, socialUser)}");
			}
		}
	}
}
