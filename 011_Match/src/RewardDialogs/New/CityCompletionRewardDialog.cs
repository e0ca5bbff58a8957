using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.RewardDialogs.New
{
	public class CityCompletionRewardDialog : CityRewardDialog
	{
		public CityCompletionRewardDialog(City city, IEnumerable<ChestBonus> rewards, GiftBoxType boxType, bool loadOnConstruct = true)
			: base(city, GetCleanRewards(rewards), boxType, loadOnConstruct)
		{
		}

		protected override IEnumerator<object> InitializeTask()
		{
			yield return base.InitializeTask();

			// Reward dialog in Round The World is otherwise completely not visible
			if (City.IsWeekendGetawayCity())
			{
				foreach (var sam in Root.DescendantsOf<TravelMatch.Types.Sam.SamWidget>())
				{
					sam.UseCamera = true;
				}
			}
		}

		private static IEnumerable<ChestBonus> GetCleanRewards(IEnumerable<ChestBonus> rewards)
		{
			// Plain lives are dropped whenever infinite lives are among the rewards.
			if (rewards.Any(r => r.Type == ChestBonusType.InfiniteLives))
			{
				// Filter lives bonus, when infinite lives bonus present
				return rewards.Where(r => r.Type != ChestBonusType.Lives);
			}

			return rewards;
		}
	}
}
