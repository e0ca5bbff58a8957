/*
 * Builds the store product ids the game uses. Most come from GetFullSKU, which adds the store
 * prefix to a short name, or from NewProducts, which makes numbered entries such as
 * "islandpearls1" to "islandpearls5". The static arrays are built once, when the class is first
 * used. MakePurchaseTask subscribes to the purchase manager's ProductPurchased event, starts the
 * purchase, and checks every frame until this product reports back, then unsubscribes.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Events;

namespace Match
{
	public static partial class Purchases
	{
		public const string AbilityResourceExchange = "AbilityResourceExchange";

		/// <summary>How long a payer grade holds before it is worked out again: a day, whatever the grade.</summary>
		public static System.TimeSpan GetPayerGradeUpdateFrequency(int grade) => System.TimeSpan.FromDays(1);
		public static string VIPAccountProductId => GetFullSKU("vipaccount");
		public static string IslandStarterPackProductId => GetFullSKU("islandstarterpack");
		/// <summary>
		/// Both names give the same product id.
		/// </summary>
		public static string PiggyBankProductId => TravelJarProductId;
		public static string TicketManiaGoldenOfferId => GetFullSKU("ticketmaniagoldenoffer");
		/// <summary>
		/// Gives full, prefixed ids numbered 1 to 6.
		/// </summary>
		public static readonly string[] CoinsBoostPacksExperimentalProductIds = SKUs("coinboostpackexp", 6);
		public static readonly Product[] IslandPearlIds = NewProducts("islandpearls", 5);
		public static readonly Product[] IslandSpecialOfferIds = NewProducts("islandspecialoffer", 1);
		public static readonly Product[] CityResourceOfferProductIds = NewProducts("cityresourceoffer", 10);
		public static readonly Product[] DecorativeEventMultiplierProductIds = NewProducts("decorativeeventmultiplier", 3);
		public static readonly Product[] DecorativeEventLiteMultiplierProductIds = NewProducts("decorativeeventlitemultiplier", 3);
		public static readonly Product TravelPassPremium = new Product("travelpasspremium", 0);
		public static readonly Product TravelPassElite = new Product("travelpasselite", 0);
		public static readonly Dictionary<ConversionOfferSetType, Product[]> ConversionOffers = new Dictionary<ConversionOfferSetType, Product[]> {
			{ ConversionOfferSetType.Primary, NewProducts("conversionoffer", 3) },
			{ ConversionOfferSetType.Secondary, NewProducts("conversionoffersecondary", 3) },
			{ ConversionOfferSetType.Reconversion, NewProducts("reconversionoffer", 3) }
		};

		/// <summary>The coin packs of one power-up or booster, a product a tier.</summary>
		public class PowerUpCoinPacks
		{
			public PowerUpType? PowerUp;
			public BoosterType? Booster;
			public Product[] Tiers;
			public bool Contains(Product p) => Tiers.Contains(p.Id);
		}

		/// <summary>
		/// Holds one entry for each PowerUpType, followed by one for each BoosterType. Each entry
		/// has three tiers named "ciap", then the lower-cased enum name, then 1 to 3.
		/// </summary>
		public static readonly PowerUpCoinPacks[] PowerUpBoosterCoinPacks = System.Enum.GetValues<PowerUpType>()
			.Select(t => new PowerUpCoinPacks { PowerUp = t, Tiers = NewProducts("ciap" + t.ToString().ToLower(), 3) })
			.Concat(System.Enum.GetValues<BoosterType>().Select(t => new PowerUpCoinPacks { Booster = t, Tiers = NewProducts("ciap" + t.ToString().ToLower(), 3) }))
			.ToArray();

		/// <summary>
		/// First throws InvalidOperationException when no entry matches. Tier is a zero-based
		/// index: tier 0 gives the product numbered 1, and any tier outside 0 to 2 gives the
		/// default element.
		/// </summary>
		public static string GetPowerUpCoinPackProductId(PowerUpType type, int tier) => PowerUpBoosterCoinPacks.First(p => p.PowerUp == type).Tiers.ElementAtOrDefault(tier);
		public static string GetBoosterCoinPackProductId(BoosterType type, int tier) => PowerUpBoosterCoinPacks.First(p => p.Booster == type).Tiers.ElementAtOrDefault(tier);

		/// <summary>The life lifter's discounted products, one a discount tier.</summary>
		public static string[] GetTrialLifeLifterDiscountIds() => SKUs("lifelifterdiscount", 3);

		/// <summary>Keys of the permanent purchases.</summary>
		public static string GetStarterPackId() => "StarterPack";
		public static string GetLifeLifterId() => "AbilityLife";

		public static int GetCoinPackIndex(string id) => GetCoinPack(id);
		public static string GetSpecialOfferProductId(string shortId) => GetFullSKU(shortId);
		public static string GetAppStoreConnectionMessage() => "Cannot connect to the store. Please try again later.";

		/// <summary>
		/// Numbering starts at 1, and every id carries the full SKU prefix.
		/// </summary>
		static string[] SKUs(string name, int count) => Enumerable.Range(1, count).Select(i => GetFullSKU(name + i)).ToArray();
		static Product[] NewProducts(string name, int count) => Enumerable.Range(1, count).Select(i => new Product(name + i, 0)).ToArray();

		/// <summary>The product id without the store prefix.</summary>
		public static string GetShortId(string id)
		{
			// Formatting an empty name leaves just the prefix.
			var prefix = GetFullSKU("");
			// A null id is returned as null. An id without the prefix comes back unchanged.
			return id != null && id.StartsWith(prefix) ? id.Substring(prefix.Length) : id;
		}

		/// <summary>False when the purchase could not start (no network, no price, not allowed).</summary>
		public static bool StartPurchase(string productId, City? city = null) => BFGPurchaseManager.Purchase(productId);

		/// <summary>Starts the purchase and waits for the store's answer for that product; result.Value is true on success.</summary>
		public static IEnumerator<object> MakePurchaseTask(string productId, City? city, TaskResult<bool> result)
		{
			// Null means the store has not answered yet.
			bool? success = null;
			ProductPurchasedHandler handler = (ok, id, transactionId, restoring) => {
				// Results for other products are ignored.
				if (id == productId) {
					success = ok;
				}
			};
			// The handler is subscribed before the purchase starts, so an answer that arrives
			// during StartPurchase is still caught.
			BFGPurchaseManager.ProductPurchased += handler;
			try {
				if (StartPurchase(productId, city)) {
					// There is no time limit here: the loop ends only when the handler records an
					// answer.
					while (success == null) {
						yield return null;
					}
				}
			} finally {
				// The handler is removed here even when the task is stopped early, because
				// disposing the iterator runs this finally block.
				BFGPurchaseManager.ProductPurchased -= handler;
			}
			// If the purchase never started, success stays null and the result is false.
			result.Value = success == true;
		}
	}
}
