/*
 * Config for the one-life boost, whose purchase flag and notification setting are read from and
 * written to the global game config.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Match.ExtraLives
{
	public class ConfigExtraLives : IConfig
	{
		public bool IsAvailiableForPurchase
		{
			get => The.Config.ExtraLivesBoostAvailiableForPurchase;
			set => The.Config.ExtraLivesBoostAvailiableForPurchase = value;
		}

		public bool NotificationsEnabled => The.Config.ExtraLivesBoostNotificationsEnabled;

		public int LivesAmount => 1;

		public ChestBonusType BonusType => ChestBonusType.ExtraLives1;

		public bool TryGetStorePacks(out IEnumerable<StorePack> packs)
		{
			// Costs and day durations are paired by position, and Zip stops at the shorter list,
			// so an unmatched cost or duration is dropped.
			packs = The.Config.ExtraLivesBoostPackCosts
				.Zip(The.Config.ExtraLivesBoostPackDayDurations, (c, d) => new StorePack { Cost = c, Duration = TimeSpan.FromDays(d) });
			return true;
		}
	}
}
