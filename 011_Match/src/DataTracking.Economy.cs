/*
 * Builds economy analytics events that record what a player collected, spent or was pointed
 * toward, and where. Each public method turns its arguments into one or more calls to FireEvent.
 * The state is always "economy", the resource or bonus kind is the region, a reason is the
 * subject, "spend", "collect" or "highlight" is the action, and the amount is the value. StatGroup
 * subclasses fill each event's extra fields, most of them from a city and level through
 * LocationStats and BalanceStats. FireEconomyEvent is the shared route for events about a single
 * resource.
 */
using System.Collections.Generic;
using System.Linq;

namespace Match
{
	/// <summary>Economy events (what was collected or spent, where) and the stat groups of a played level.</summary>
	public static partial class DataTracking
	{
		public enum ResourceLocationType { ReplayLevels, Spot, HH, HTL, TradeCenter, TokyoGGF }

		/// <summary>Where more resources can be found: a kind of place and its level.</summary>
		public class ResourceLocationInfo
		{
			/// <summary>
			/// Shared instance left at its defaults: Level 0, and Type ReplayLevels because that is
			/// the enum's first member.
			/// </summary>
			public static readonly ResourceLocationInfo ReplayLevels = new ResourceLocationInfo();

			public int Level;
			public ResourceLocationType Type;
		}

		/// <summary>A map object that gives resources.</summary>
		public class ResourceEntityLocation : ResourceLocationInfo
		{
		}

		public class ShopStat : StatGroup
		{
			/// <summary>
			/// Each argument becomes one field, and the list lines are stored exactly as given.
			/// </summary>
			public ShopStat(string iapsListLine, string iapsPriceListLine, string boostersPacksListLine, string boostersPriceListLine,
				string tabsSequence, bool wasMoreOffersShown, string enterPacksLine, string infiniteLivesLine)
			{
				Set("iaps", iapsListLine);
				Set("iaps_prices", iapsPriceListLine);
				Set("booster_packs", boostersPacksListLine);
				Set("booster_prices", boostersPriceListLine);
				Set("tabs", tabsSequence);
				Set("more_offers_shown", wasMoreOffersShown);
				Set("enter_packs", enterPacksLine);
				Set("infinite_lives", infiniteLivesLine);
			}
		}

		/// <summary>The player was pointed at a place to find more resources, from the node they came from.</summary>
		public static void FireEventFindMoreResourcesHighlight(ScreensAndDialogs.Map.Map.ResourcesHintSource source, ResourceLocationInfo location, City city) =>
			FireEvent("economy", "find_more_resources", location.Type.ToString(), "highlight", location.Level, new StandardStats(),
				new LocationStats(city, source?.Id ?? ""), new UserStats(), new BalanceStats(city), new FlagStats());

		/// <summary>
		/// Per-type counts of boosters and power-ups used in a level, plus what went on wheels;
		/// SpendStats and NetCoinsStats read these.
		/// </summary>
		public class PowerUpUsageStatistics
		{
			public Dictionary<BoosterType, int> Boosters = new Dictionary<BoosterType, int>();
			public Dictionary<BoosterType, int> WheelBoosters = new Dictionary<BoosterType, int>();
			public Dictionary<PowerUpType, int> FreePowerUps = new Dictionary<PowerUpType, int>();
			public Dictionary<PowerUpType, int> PaidPowerUps = new Dictionary<PowerUpType, int>();
			public Dictionary<PowerUpType, int> WheelPowerups = new Dictionary<PowerUpType, int>();
			/// <summary>
			/// SpendStats reports this value on its own, and NetCoinsStats subtracts it from gold.
			/// </summary>
			public int SpentOnWheels;
		}

		public class CollectData
		{
			public int Coins, Art, Tech, Science, Tickets, Pearls;
		}

		public class CollectStats : StatGroup
		{
			/// <summary>
			/// One field per resource, with zero amounts included.
			/// </summary>
			public CollectStats(CollectData data)
			{
				Set("collect_coins", data.Coins);
				Set("collect_art", data.Art);
				Set("collect_tech", data.Tech);
				Set("collect_science", data.Science);
				Set("collect_tickets", data.Tickets);
				Set("collect_pearls", data.Pearls);
			}

			/// <summary>
			/// The key is "collect_" plus the bonus type, so when two bonuses share a type only the
			/// later amount is kept, because Set overwrites.
			/// </summary>
			public CollectStats(IEnumerable<ChestBonus> bonuses)
			{
				foreach (var bonus in bonuses) {
					Set("collect_" + bonus.Type, bonus.Amount);
				}
			}
		}

		public class GiftingStats : StatGroup
		{
			public GiftingStats(string requestType, string recipientRaveId, string senderRaveId)
			{
				Set("gift_type", requestType);
				Set("gift_recipient", recipientRaveId);
				Set("gift_sender", senderRaveId);
			}
		}

		public class SpendStats : StatGroup
		{
			public SpendStats(PowerUpUsageStatistics COINS, int gold = 0, int vouchers = 0, int gems = 0, int art = 0, int tech = 0, int science = 0,
				int tickets = 0)
			{
				// Free, paid and wheel power-up counts are summed across every type into one
				// total; empty dictionaries give 0.
				Set("spend_powerups", COINS.FreePowerUps.Values.Sum() + COINS.PaidPowerUps.Values.Sum() + COINS.WheelPowerups.Values.Sum());
				Set("spend_boosters", COINS.Boosters.Values.Sum() + COINS.WheelBoosters.Values.Sum());
				Set("spend_wheels", COINS.SpentOnWheels);
				Set("spend_gold", gold);
				Set("spend_vouchers", vouchers);
				Set("spend_gems", gems);
				Set("spend_art", art);
				Set("spend_tech", tech);
				Set("spend_science", science);
				Set("spend_tickets", tickets);
			}
		}

		public class NetCoinsStats : StatGroup
		{
			/// <summary>
			/// Gold earned minus coins spent on wheels: gold 100 with SpentOnWheels 30 gives 70,
			/// and the result can be negative.
			/// </summary>
			public NetCoinsStats(PowerUpUsageStatistics COINS, int gold = 0) => Set("net_coins", gold - COINS.SpentOnWheels);
		}

		public class ClosenessStat : StatGroup
		{
			public ClosenessStat(object level_goal_details) => Set("closeness", level_goal_details);
		}

		public class BonusStats : StatGroup
		{
			public BonusStats(object level_play_summary) => Set("level_play_summary", level_play_summary);
		}

		public class BoardStats : StatGroup
		{
			/// <summary>
			/// Stores only the screen object's type name; a null screen stores null, which
			/// FireEvent passes on as a null string.
			/// </summary>
			public BoardStats(object gameScreen) => Set("board", gameScreen?.GetType().Name);
		}

		/// <summary>
		/// A null subject becomes an empty string; city, level and tier go into LocationStats, and
		/// the city also goes into BalanceStats.
		/// </summary>
		static void FireEconomyEvent(string action, string kind, int amount, string subject, City? city, string level = "", int tier = 0) =>
			FireEvent("economy", kind, subject ?? "", action, amount, new StandardStats(), new LocationStats(city, level, tier),
				new UserStats(), new BalanceStats(city), new FlagStats());

		/// <summary>A trade: the first eight amounts are spent (gold, gems, art, tech, science, vouchers, tickets, pearls), the next eight gained.</summary>
		public static void FireEventResourceTransaction(int gold = 0, int gems = 0, int tc_arti = 0, int tc_tech = 0, int tc_scie = 0, int vouchers = 0,
			int tickets = 0, int pearls = 0, int tc_money = 0, int tc_drill = 0, int art = 0, int tech = 0, int science = 0, int goldenTickets = 0,
			int silverTickets = 0, int other = 0, string _purchase_reason = "", City? _purchase_location_city = null, string level = "", int tier = 0,
			bool surprise = false, bool iap = false, int boardHash = 0, int attempt = 0, LocationStats locationStats = null)
		{
			// There are eleven names for sixteen amounts: the index expression maps the eight
			// spent amounts straight across and folds the eight gained amounts back onto the same
			// names.
			var names = new[] { "gold", "gems", "art", "tech", "science", "vouchers", "tickets", "pearls", "golden_tickets", "silver_tickets", "other" };
			var amounts = new[] { gold, gems, tc_arti, tc_tech, tc_scie, vouchers, tickets, pearls, tc_money, tc_drill, art, tech, science, goldenTickets,
				silverTickets, other };
			// Zero amounts fire nothing, so each nonzero amount yields exactly one event.
			for (int i = 0; i < amounts.Length; i++) {
				if (amounts[i] != 0) {
					// Traced mapping: when i is below 8 the name is names[i]. When i is 8 to 12 it
					// is names[i - 8], so tc_money (8) reports as "gold" and tc_drill (9) as
					// "gems". When i is 13 to 15 it is names[i - 5], so goldenTickets (13) reports
					// as "golden_tickets". A supplied locationStats replaces the one built from
					// city, level and tier, but BalanceStats still takes the purchase city.
					FireEvent("economy", names[i < 8 ? i : i < 13 ? i - 8 : i - 5], _purchase_reason ?? "", i < 8 ? "spend" : "collect", amounts[i],
						new StandardStats(), locationStats ?? new LocationStats(_purchase_location_city, level, tier), new UserStats(),
						new BalanceStats(_purchase_location_city), new FlagStats());
				}
			}
		}

		public static void FireEventSpendGold(int amount, string subject, City? city = null, string level = "", int tier = 0) =>
			FireEconomyEvent("spend", "gold", amount, subject, city, level, tier);

		public static void FireEventSpendVouchers(int amount, string subject, City? city = null) => FireEconomyEvent("spend", "vouchers", amount, subject, city);

		public static void FireEventCollectVouchers(int amount, string subject, City? city = null, string level = "") =>
			FireEconomyEvent("collect", "vouchers", amount, subject, city, level);

		public static void FireEventCollectGold(int amount, string subject, City? city = null, string level = "", int tier = 0, bool surprise = false,
			object boardHash = null) => FireEconomyEvent("collect", "gold", amount, subject, city, level, tier);

		/// <summary>
		/// Wraps the single bonus in an array and forwards to the overload below, so both overloads
		/// produce the same events.
		/// </summary>
		public static void FireEventCollectChestBonus(ChestBonus bonus, string startMethod, City? city = null, string level = "", int tier = 0,
			bool fastenYourSeatbelts = false, int boardHash = 0, int progression = 0, Event @event = null) =>
			FireEventCollectChestBonus(new[] { bonus }, startMethod, city, level, tier, fastenYourSeatbelts, boardHash, progression, @event);

		/// <summary>One event a bonus type, its value the amount.</summary>
		public static void FireEventCollectChestBonus(IEnumerable<ChestBonus> bonuses, string startMethod, City? city = null, string level = "",
			int tier = 0, bool fastenYourSeatbelts = false, int boardHash = 0, int progression = 0, Event @event = null)
		{
			// Null entries are skipped; every other bonus fires its own collect event, with its
			// type as the region and startMethod (empty if null) as the subject.
			foreach (var bonus in bonuses.Where(b => b != null)) {
				// Without an event, EventStats is built from no events, so its events field is
				// empty.
				FireEvent("economy", bonus.Type.ToString(), startMethod ?? "", "collect", bonus.Amount, new StandardStats(),
					new LocationStats(city, level, tier), new UserStats(), new BalanceStats(city), new FlagStats(),
					@event == null ? new EventStats() : new EventStats(@event));
			}
		}
	}
}
