/*
 * Wrappers that report soft currency, power-up and extra-lives traffic as economy events through
 * FireEconomyEvent. Purchases first fire a gold spend and then the matching collect events, all
 * with the same subject and city.
 */
using System.Collections.Generic;

namespace Match
{
	/// <summary>Events of soft currency, power-ups and lives bought, spent or collected.</summary>
	public static partial class DataTracking
	{
		/// <summary>
		/// Always fires four events, one per currency, even when an amount is zero; logReason
		/// becomes the subject.
		/// </summary>
		public static void FireEventCollectSoft(int art, int tech, int science, int tickets, string logReason, City? city = null, string level = "",
			int tier = 0, bool surprise = false, object boardHash = null, int attempt = 0, string reason = null)
		{
			FireEconomyEvent("collect", "art", art, logReason, city, level, tier);
			FireEconomyEvent("collect", "tech", tech, logReason, city, level, tier);
			FireEconomyEvent("collect", "science", science, logReason, city, level, tier);
			FireEconomyEvent("collect", "tickets", tickets, logReason, city, level, tier);
		}

		/// <summary>
		/// Also fires four spend events in a fixed order (gems, art, tech, science), zero amounts
		/// included.
		/// </summary>
		public static void FireEventSpendSoft(int gems, int art, int tech, int science, string subject, City? city = null, string level = "",
			int tier = 0, bool surprise = false, int boardHash = 0)
		{
			FireEconomyEvent("spend", "gems", gems, subject, city, level, tier);
			FireEconomyEvent("spend", "art", art, subject, city, level, tier);
			FireEconomyEvent("spend", "tech", tech, subject, city, level, tier);
			FireEconomyEvent("spend", "science", science, subject, city, level, tier);
		}

		/// <summary>Power-ups bought for gold: the gold spent, then the power-ups collected.</summary>
		public static void FireEventBuyPowerup(int price, string name, int quantity, string subject, City? city = null, string levelTitle = "",
			int tier = 0, bool surprise = false, object hash = null, int helper = 0)
		{
			// The spend comes before the collect, so the two events go out in that order.
			FireEconomyEvent("spend", "gold", price, subject, city, levelTitle, tier);
			FireEconomyEvent("collect", name, quantity, subject, city, levelTitle, tier);
		}

		/// <summary>
		/// Fires one spend event for the whole price, then one collect event per dictionary entry
		/// with its key as the kind and its value as the amount; no level or tier is recorded.
		/// </summary>
		public static void FireEventBuyPowerups(int price, Dictionary<string, int> powerups, string subject, City? city = null)
		{
			FireEconomyEvent("spend", "gold", price, subject, city);
			foreach (var p in powerups) {
				FireEconomyEvent("collect", p.Key, p.Value, subject, city);
			}
		}

		public static void FireEventSpendPowerup(string name, int quantity, string subject, City? city = null, string levelTitle = "", int tier = 0,
			bool surprise = false, object hash = null, object closeness = null, int helper = 0) =>
			FireEconomyEvent("spend", name, quantity, subject, city, levelTitle, tier);

		public static void FireEventCollectPowerup(string name, int quantity, string subject, City? city = null) =>
			FireEconomyEvent("collect", name, quantity, subject, city);

		/// <summary>
		/// Lives are counted in whole seconds of the pack's duration, truncated by the cast: a
		/// 90-minute pack reports 5400.
		/// </summary>
		public static void FireEventBuyExtraLives(ExtraLives.ExtraLives @event, ExtraLives.StorePack pack, string location, City? city = null)
		{
			FireEconomyEvent("spend", "gold", pack.Cost, location, city);
			FireEconomyEvent("collect", "extra_lives", (int)pack.Duration.TotalSeconds, location, city);
		}
	}
}
