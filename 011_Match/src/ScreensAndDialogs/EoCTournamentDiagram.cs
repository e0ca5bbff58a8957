/*
 * Dialog that shows the tournament diagram with the tournament decoration, and closes on a tap
 * anywhere on its root or on the Android back button.
 */
using Lime;

namespace Match.ScreensAndDialogs
{
	public class EoCTournamentDiagram : Dialog
	{
		protected override float inputActivationDelay => 1;

		public EoCTournamentDiagram() : base("Shell/Events/EoCTournament/Diagram", "Show")
		{
			Toolbox.ApplyEoCTournamentDecoration(Root);
			Root.HitTestTarget = true;
			Root.Clicked = () => Close();
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}
	}
}
