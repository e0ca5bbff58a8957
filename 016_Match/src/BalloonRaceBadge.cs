/*
 * Drives the tournament badge widget, which is shown only if the player already has a reward tier,
 * counts down to the event's end and forwards button clicks.
 */
using BFG;
using Lime;
using System;

namespace Match
{
	public class BalloonRaceBadge
	{
		public Action Clicked;

		private Widget badge;

		private SimpleText timer;

		public BalloonRaceBadge(Widget badge)
		{
			this.badge = badge;
			this.timer = badge["Timer"] as SimpleText;

			this.badge.Visible = BalloonRace.Instance.GetCurrentRewardTier() > 0;

			this.badge.Updating += Update;

			this.badge["BtnTournament"].Clicked = () =>
			{
				Clicked.SafeInvoke();
			};
		}

		/// <summary>
		/// Runs every frame; the remaining seconds are clamped at 0 so the timer never shows
		/// negative time.
		/// </summary>
		private void Update(float delta)
		{
			var timeLeft = Math.Max((BalloonRace.Instance.GetCityUnlockRange().End - TimeServer.GetTime()).TotalSeconds, 0);
			timer.Text = Toolbox.GetFormattedTime((long)timeLeft, false);
		}
	}
}
