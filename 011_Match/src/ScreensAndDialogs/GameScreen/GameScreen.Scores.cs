using System.Collections.Generic;
using Lime;
using Match.Analytics.Types;

namespace Match.ScreensAndDialogs.GameScreen
{
	public abstract partial class GameScreen
	{
		// Marbles 1 to 3 are the tech, art and science resources; each is worth the cost of its level.
		public int GetTechScore(bool visual = false) => GetMarbleScore(0, visual) * costFromLevel[info.engineeringLevel];

		public int GetArtScore(bool visual = false) => GetMarbleScore(1, visual) * costFromLevel[info.aestheticsLevel];

		public int GetSciScore(bool visual = false) => GetMarbleScore(2, visual) * costFromLevel[info.scienceLevel];

		/// <summary>
		/// Runs at the end of Init: builds the playing screen and shows the start screens; subclasses add their own
		/// setup before it.
		/// </summary>
		protected virtual IEnumerator<object> InitInternal(bool showGoals, PlayBoard prevBoard = null, bool reinitialization = false) =>
			ShowInitialScreensAsync(showGoals, prevBoard, reinitialization);

		public void SwitchLevelPlaySummaryEnabled()
		{
			The.ApplicationData.LevelPlaySummaryEnabled = !The.ApplicationData.LevelPlaySummaryEnabled;
			UpdateLevelPlaySummaryIcon();
			LevelPlaySummary.SaveSettings();
		}

		private void UpdateLevelPlaySummaryIcon()
		{
			if (The.World.TryFindNode("LevelPlaySummaryIcon") is Widget icon) {
				icon.Layer = 99;
				icon.Visible = LevelPlaySummary.Enabled;
				if (int.Parse(icon["Counter"].Text) != LevelPlaySummary.SummaryCounter) {
					icon["Counter"].Text = icon["CounterShadow"].Text = LevelPlaySummary.SummaryCounter.ToString();
					icon.TryRunAnimation("blink");
				}
			}
		}
	}
}
