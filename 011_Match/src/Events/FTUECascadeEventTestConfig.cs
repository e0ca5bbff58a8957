/*
 * A fixed test setup for the FTUE cascade event: it is always enabled, has 25 stage thresholds
 * paired with 25 reward lists, and sets a marble kind and an activation level of one completed
 * level. Name, type and duration still come from the base config.
 */
using System.Collections.Generic;
using System.Linq;

namespace Match.Events
{
	public class FTUECascadeEventTestConfig : FTUECascadeEventConfig
	{
		/// <summary>
		/// The getter ignores the global flag, so toggling the cheat checkbox doesn't change what
		/// this config reports.
		/// </summary>
		public override bool Enabled => true;

		/// <summary>
		/// Entry i pairs with Rewards entry i. Both lists hold 25 entries, which satisfies the
		/// equal-count check for activation.
		/// </summary>
		public override int[] Thresholds => new[] {
			50, 100, 200, 350, 100, 300, 200, 450, 200, 300, 400, 500, 400,
			450, 500, 600, 500, 550, 600, 700, 600, 400, 500, 900, 1500
		};

		/// <summary>
		/// A new list is built on each access. Some stages grant two bonuses at once.
		/// </summary>
		public override List<RewardList> Rewards => new List<RewardList> {
			Reward(new ChestBonus(ChestBonusType.InfiniteLives, 1800, null)),
			Reward(new ChestBonus(ChestBonusType.Coins, 10, null)),
			Reward(new ChestBonus(ChestBonusType.ExtraMoves, 1, null)),
			Reward(new ChestBonus(ChestBonusType.Shovel, 1, null)),
			Reward(new ChestBonus(ChestBonusType.Coins, 20, null)),
			Reward(new ChestBonus(ChestBonusType.Tech, 1500, null)),
			Reward(new ChestBonus(ChestBonusType.InfiniteEnergy, 1800, null)),
			Reward(new ChestBonus(ChestBonusType.Earthquake, 1, null)),
			Reward(new ChestBonus(ChestBonusType.Coins, 20, null)),
			Reward(new ChestBonus(ChestBonusType.Shovel, 1, null)),
			Reward(new ChestBonus(ChestBonusType.InfiniteEnergy, 1800, null)),
			Reward(new ChestBonus(ChestBonusType.ColorBomb, 1, null)),
			Reward(new ChestBonus(ChestBonusType.Shuffle, 1, null)),
			Reward(new ChestBonus(ChestBonusType.InfiniteKites, 3600, null)),
			Reward(new ChestBonus(ChestBonusType.Sunshine, 1, null)),
			Reward(new ChestBonus(ChestBonusType.Lightning, 1, null)),
			Reward(new ChestBonus(ChestBonusType.InfiniteLives, 1800, null)),
			Reward(new ChestBonus(ChestBonusType.Coins, 30, null)),
			Reward(new ChestBonus(ChestBonusType.InfiniteEnergy, 3600, null)),
			Reward(new ChestBonus(ChestBonusType.Energy, 1, null), new ChestBonus(ChestBonusType.Kites, 1, null)),
			Reward(new ChestBonus(ChestBonusType.Tech, 5000, null), new ChestBonus(ChestBonusType.Science, 5000, null)),
			Reward(new ChestBonus(ChestBonusType.Shuffle, 1, null), new ChestBonus(ChestBonusType.Sunshine, 1, null)),
			Reward(new ChestBonus(ChestBonusType.InfiniteLightning, 1800, null)),
			Reward(new ChestBonus(ChestBonusType.Earthquake, 1, null), new ChestBonus(ChestBonusType.ColorBomb, 1, null)),
			Reward(new ChestBonus(ChestBonusType.Coins, 1000, null))
		};

		public override ItemKind CollectedMarble => ItemKind.Marble4;

		public override int MinLevelsCompleted => 1;

		/// <summary>
		/// Wraps one or more bonuses as the reward list for a single stage.
		/// </summary>
		private static RewardList Reward(params ChestBonus[] bonuses)
		{
			return RewardList.Create(bonuses.ToList());
		}
	}
}
