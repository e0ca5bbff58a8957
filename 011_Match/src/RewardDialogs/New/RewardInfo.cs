/*
 * Simple reward info popup over the shared reward info scene. After base initialization it shows
 * the rewards, closes on OK or back, and hides the background unless EnableShade was set
 * beforehand.
 */
using System.Collections.Generic;
using Lime;

namespace Match.RewardDialogs.New
{
	public class RewardInfo : BasicRewardDialog
	{
		private const string ScenePath = "Shell/RewardInfo";
		
		public bool EnableShade;
		protected override bool DisableBackgroundRendering => false;
		protected override bool DisableBackgroundUpdating => false;
		
		public RewardInfo(IEnumerable<ChestBonus> rewards, bool loadOnConstruct = true, string backgroundPath = null) : base(ScenePath, rewards, backgroundPath, false)
		{
			CloseOnBackButton = true;

			if (loadOnConstruct)
				StartLoading();
		}
		
		protected override IEnumerator<object> InitializeTask()
		{
			yield return base.InitializeTask();
			ShowRewards();
			
			Root["BtnOk"].Clicked += Close;

			if (!EnableShade && Background != null)
				Background.Visible = false;
		}
	}
}
