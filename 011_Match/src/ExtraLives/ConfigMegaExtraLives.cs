/*
 * Config for the two-life boost, which is never purchasable: setting the flag only logs a warning,
 * and no store packs are returned.
 */
using System.Collections.Generic;

namespace Match.ExtraLives
{
	public class ConfigMegaExtraLives : IConfig
	{
		public bool IsAvailiableForPurchase
		{
			get => false;
			set => Logger.Warn("Extra Lives +2 is not implemented in the store.");
		}

		public bool NotificationsEnabled => The.Config.MegaExtraLivesBoostNotificationsEnabled;

		public int LivesAmount => 2;

		public ChestBonusType BonusType => ChestBonusType.ExtraLives2;

		public bool TryGetStorePacks(out IEnumerable<StorePack> packs)
		{
			packs = null;
			return false;
		}
	}
}
