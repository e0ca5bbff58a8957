/*
 * Passport reward dialog whose box scene is picked by tier, e.g. Tier1 gives GiftBoxTier1; it
 * opens by itself and has an empty description.
 */
using System.Collections.Generic;
using Lime;

namespace Match.RewardDialogs.New
{
	public class PassportRewardDialog : UniversalRewardDialog
	{
		private const string PassportRewardBoxesPath = "Shell/UiScenes/PassportRewardGiftBoxes";

		public PassportRewardDialog(IEnumerable<ChestBonus> rewards, GiftBoxType boxType, bool loadOnConstruct = true)
			: base($"{PassportRewardBoxesPath}/GiftBox{boxType}", DefaultBackgroundPath, rewards, loadOnConstruct)
		{
			AutoOpen = true;
			Description = string.Empty;
		}
	}
}
