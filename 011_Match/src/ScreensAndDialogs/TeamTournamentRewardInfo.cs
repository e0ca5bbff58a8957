/*
 * Shows team tournament rewards in a popup over a shade. After the base setup it shows the rewards
 * and makes OK close the popup. It then gives the background and dialog team tournament
 * animations, choosing the team or default layout by the constructor flag.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.RewardDialogs.New;

namespace Match.ScreensAndDialogs
{
	public class TeamTournamentRewardInfo : RewardInfo
	{
		private bool useTeamRewardLayout;
		protected override bool DisableBackgroundRendering => false;

		public TeamTournamentRewardInfo(
			IEnumerable<ChestBonus> rewards,
			bool useTeamRewardLayout = true,
			bool loadOnConstruct = true)
			: base(rewards, loadOnConstruct, "Shell/UiScenes/Shade")
		{
			EnableShade = true;
			this.useTeamRewardLayout = useTeamRewardLayout;
		}

		protected override IEnumerator<object> InitializeTask()
		{
			yield return base.InitializeTask();
			ShowRewards();
			var okButton = Root["BtnOk"];
			okButton.Clicked += this.Close;
			if (!EnableShade && Background != null) {
				Background.Visible = false;
			}
			Background.RunAnimation("TeamTournament", "ColorScheme");
			Root["Dialog"].RunAnimation(useTeamRewardLayout ? "TeamReward" : "Def", "Layout");
			var titleWidget = Root["Dialog/Description"];
			// Fills the description template with the first reward item's amount.
			titleWidget.Text = titleWidget.Text.Localize(boxRewardItems.First().Reward.Amount);
		}
	}
}
