/*
 * Config for the six-life boost, which is never offered for purchase: its setter only logs a
 * warning, and TryGetStorePacks yields null and false.
 */
using System.Collections.Generic;

namespace Match.ExtraLives
{
	public class ConfigMegaExtraLives6 : IConfig
	{
		public bool IsAvailiableForPurchase
		{
			get => false;
			set => Logger.Warn("Extra Lives +6 is not implemented in the store.");
		}

		public bool NotificationsEnabled => The.Config.MegaExtraLivesBoostNotificationsEnabled;

		public int LivesAmount => 6;

		public ChestBonusType BonusType => ChestBonusType.ExtraLives6;

		public bool TryGetStorePacks(out IEnumerable<StorePack> packs)
		{
			packs = null;
			return false;
		}
	}
}
