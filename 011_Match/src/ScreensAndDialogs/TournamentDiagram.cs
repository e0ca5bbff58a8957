/*
 * Shows a tournament explainer whose goal icons and text follow the current tournament's goal
 * type; a tap anywhere on it or the Android back button closes it.
 */
using System;
using Lime;
using Match.Tournament;
using TravelMatch;
using Match.Tutorial;

namespace Match.ScreensAndDialogs
{
	public class TournamentDiagram : Dialog
	{
		protected override float inputActivationDelay {
			get { return 1.0f; }
		}

		public TournamentDiagram ():
			base ("Shell/Events/Tournament/Diagram", "Show", Layer.Dialog, false)
		{
			var evtMan = The.EventManager.ActualTournament;
			var goalType = evtMan.Progress.TournamentData.GoalType;
			Root ["Goals"].RunAnimation (goalType.ToString (), null);
			Root ["GoalsText"].RunAnimation (goalType.ToString (), null);
			// FTUE tournaments get their own marker on the separate Mode animation.
			Root.RunAnimation (evtMan is FTUETournament ? "FTUE" : "Default", "Mode");
			Root.HitTestTarget = true;
			Root.Clicked = Close;
		}

		protected override bool HandleAndroidBackButton() {
			Close ();
			return true;
		}
	}
}
