/*
 * Shows reward info for a completed event city, defaulting to the city's generated completion
 * bonuses and hiding the shade.
 */
using System.Collections.Generic;
using Lime;

namespace Match.RewardDialogs.New
{
	public class CityRewardInfo : RewardInfo
	{
		public CityRewardInfo(City city, IEnumerable<ChestBonus> rewards = null, bool loadOnConstruct = true) : base(rewards ?? city.GetEventCityCompletionBonuses().GenerateBonuses(false, false), loadOnConstruct)
		{
			EnableShade = false;
		}
	}
}
