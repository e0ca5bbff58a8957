/*
 * Shows a diagram for the current tournament goal type by playing animations named after that
 * goal, and closes on any tap on the root or on the back button.
 */
using System;
using Lime;
using Match.Tournament;

namespace Match.ScreensAndDialogs
{
	public class TeamTournamentDiagram : Dialog
	{
		protected override float inputActivationDelay => 1.0f;

		public TeamTournamentDiagram() : base(
			scenePath: "Shell/Events/TeamTournament/Diagram",
			animation: "Show",
			layer: Layer.Dialog,
			purchaseLocation: DataTracking.PurchaseLocation.None)
		{
			var goal = The.Progress.TeamTournamentProgress.TournamentData.GoalType;
			Root["Goals"].RunAnimation(goal.ToString());
			Root["GoalsText"].RunAnimation(goal.ToString());
			Root.HitTestTarget = true;
			Root.Clicked = Close;
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}
	}
}
