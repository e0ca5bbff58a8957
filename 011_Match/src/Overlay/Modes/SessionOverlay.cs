/*
 * Shows the session number and the active-day count that Utility.GetActiveDays derives from player
 * progress.
 */
using System;
using Match.Analytics.Models;

namespace Match.Overlay.Modes
{
	public class SessionOverlay : OverlayMode
	{
		public SessionOverlay() : base("Session")
		{
		}

		public override void Update(float delta)
		{
			AddInfoString($"Session: {The.Progress.SessionProgress.SessionNumber}");
			AddInfoString($"ActiveDays: {Analytics.Models.Utility.GetActiveDays(The.Progress)}");
		}
	}
}
