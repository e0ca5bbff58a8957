/*
 * Exposes extra-lives settings; store packs come back through a try-pattern out parameter, and
 * purchase availability is writable.
 */
using System.Collections.Generic;

namespace Match.ExtraLives
{
	public interface IConfig
	{
		bool NotificationsEnabled { get; }

		int LivesAmount { get; }

		bool TryGetStorePacks(out IEnumerable<StorePack> packs);

		ChestBonusType BonusType { get; }

		bool IsAvailiableForPurchase { get; set; }
	}
}
