/*
 * Maps store product ids to in-game rewards and grants those rewards when BFGPurchaseManager
 * reports a result. Register hands every known id to the manager, and the static constructor
 * subscribes ProductPriceUpdated and ProductPurchased to its events. Price updates fill
 * productPrices. Purchases are routed by id through the GetCoinPack, GetVoucherPack and
 * GetCoinsBoostPack index lookups. The coin pack id arrays are parallel by index: one index gives
 * the pack number whichever array matched, and the matching array picks the amount set. After a
 * granted purchase that is not a restore, infinite lives, a free wheel and a flying-coin animation
 * may follow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match
{
	static partial class Purchases
	{
		/// <summary>
		/// Last price reported for a product. value and currency feed the real-money totals, and
		/// priceString is shown after GetPrice normalizes it.
		/// </summary>
		public struct ProductPriceInfo
		{
			public string priceString;
			public string currency;
			public double value;
		}

		/// <summary>
		/// Filled only by ProductPriceUpdated and emptied by ClearPrices. For an id missing here,
		/// GetPrice returns an empty string and the purchase is left out of RealMoneySpent.
		/// </summary>
		public static readonly Dictionary<string, ProductPriceInfo> productPrices = new Dictionary<string, ProductPriceInfo>();

		/// <summary>
		/// Each of these properties builds its id anew through GetFullSKU on every read. Because
		/// string == compares content, comparisons against them still work.
		/// </summary>
		public static string AbilityLifeProductId				{ get { return GetFullSKU("lifelifter"); } }
		public static string AbilityResourceExchangeProductId	{ get { return GetFullSKU("resourceexchange"); } }
		public static string StarterPackProductId				{ get { return GetFullSKU("starterpack"); } }
		public static string VacationPackageProductId			{ get { return GetFullSKU("vacationpackage"); } }
		public static string TravelJarProductId				    { get { return GetFullSKU("piggybank"); } }

		/// <summary>
		/// Eight ids whose index is the pack number used by GetCoinPack, the amount lookups and the
		/// infinite lives accessors. The two promo ids sit at indices 6 and 7. A new array is built
		/// on every read.
		/// </summary>
		public static string[] CoinPacksProductIds
		{
			get
			{
				return new[] {
					GetFullSKU("tier1"),
					GetFullSKU("tier2"),
					GetFullSKU("tier3"),
					GetFullSKU("tier4"),
					GetFullSKU("tier5"),
					GetFullSKU("tier6"),
                    GetFullSKU("tier6promo"),
                    GetFullSKU("tier1promo")
				};
			}
		}
		/// <summary>
		/// Must keep the same length and order as CoinPacksProductIds. GetCoinPack walks that
		/// array's length and indexes this one with the same pack number.
		/// </summary>
		public static string[] CoinPacksProductIdsPH
		{
			get
			{
				return new[] {
					GetFullSKU("phtier1"),
					GetFullSKU("phtier2"),
					GetFullSKU("phtier3"),
					GetFullSKU("phtier4"),
					GetFullSKU("phtier5"),
					GetFullSKU("phtier6"),
                    GetFullSKU("phtier6promo"), 
                    GetFullSKU("phtier1promo")
				};
			}
		}
		/// <summary>
		/// Only indices 1 and 2 hold ids, so only those pack numbers can resolve from this set. The
		/// null slots keep the length at eight for the shared indexing, and Register skips them.
		/// </summary>
		public static string[] CoinPacksProductIdsPHa
		{
			get
			{
				return new string[] {
					null,
					GetFullSKU ("phtier2a"),
					GetFullSKU ("phtier3a"),
					null,
					null,
					null,
				    null,
		            null
				};
			}
		}

	    /// <summary>
	    /// Full ids written out rather than built by GetFullSKU. It uses the same eight-slot
	    /// layout, with the promo slots null.
	    /// </summary>
	    public static string[] CoinPacksProductIdsPHa2 = new string[]
	    {
	        "com.dalrivel.worldsagaaapluniversalF2.tier1",
	        "com.dalrivel.worldsagaaapluniversalF2.tier2",
	        "com.dalrivel.worldsagaaapluniversalF2.tier3",
	        "com.dalrivel.worldsagaaapluniversalF2.tier4",
	        "com.dalrivel.worldsagaaapluniversalF2.tier5",
	        "com.dalrivel.worldsagaaapluniversalF2.tier6",
	        null,
	        null
	    };

        /// <summary>
        /// Initialized as a field, so unlike the properties above this array is built once. Its
        /// index is the boost pack number returned by GetCoinsBoostPack.
        /// </summary>
        public static string[] CoinsBoostPacksProductIds = new[] {
			GetFullSKU("coinboostpack1"),
			GetFullSKU("coinboostpack2"),
			GetFullSKU("coinboostpack3"),
			GetFullSKU("coinboostpack4"),
			GetFullSKU("coinboostpack5"),
			GetFullSKU("coinboostpack6")
		};

		/// <summary>
		/// Each amount set wraps three config reads in lambdas rather than values. The PH, PHa and
		/// PHa2 sets are chosen by which id array matched the purchased id.
		/// </summary>
		public static readonly CoinPackAmounts DefaultCoinPackAmounts = new CoinPackAmounts(
			() => The.Config.ShopCoinPackAmounts,
			() => The.Config.ShopKingPackCoinAmount,
			() => The.Config.ShopTier1PromoPackCoinAmount);

		public static readonly CoinPackAmounts CoinPackAmountsPH = new CoinPackAmounts(
			() => The.Config.ShopCoinPackAmountsPH,
			() => The.Config.ShopKingPackCoinAmountPH,
			() => The.Config.ShopTier1PromoPackCoinAmountPH);

		public static readonly CoinPackAmounts CoinPackAmountsPHa = new CoinPackAmounts(
			() => The.Config.ShopCoinPackAmountsPHa,
			() => The.Config.ShopKingPackCoinAmountPHa,
			() => The.Config.ShopTier1PromoPackCoinAmountPHa);

		public static readonly CoinPackAmounts CoinPackAmountsPHa2 = new CoinPackAmounts(
			() => The.Config.ShopCoinPackAmountsPHa2,
			() => The.Config.ShopKingPackCoinAmountPHa2,
			() => The.Config.ShopTier1PromoPackCoinAmountPHa2);

		/// <summary>
		/// Four voucher ids. The index is the pack number passed to
		/// Shop.VouchersPage.GetVouchersPackAmount and to the voucher infinite lives lookup.
		/// </summary>
		public static string[] VoucherPacksProductIds
		{
			get
			{
				return new[] {
					GetFullSKU ("vouchers1"),
					GetFullSKU ("vouchers2"),
					GetFullSKU ("vouchers3"),
					GetFullSKU ("vouchers4")
				};
			}
		}

		/// <summary>
		/// Builds every id except the PHa2 ones by prefixing a fixed namespace. GetFullSKU("tier3")
		/// gives a string ending in ".tier3", which ProductPurchased later splits back out as the
		/// short id.
		/// </summary>
		public static string GetFullSKU(string value)
		{
			return "com.dalrivel.gummydropgoogle." + value;
		}

		/// <summary>
		/// Runs once, after the field initializers, so infiniteLivesDurationAccessors already
		/// exists even though it is declared further down. Handlers are attached here rather than
		/// in Register, so calling Register again adds no duplicate subscriptions.
		/// </summary>
		static Purchases()
		{
			BFGPurchaseManager.ProductPurchased += ProductPurchased;
			BFGPurchaseManager.ProductPriceUpdated += ProductPriceUpdated;
            for (var i = 0; i < CoinPacksProductIds.Length; i++) {
				// Copying the loop counter gives each lambda its own pack number. Capturing i
				// directly would make every lambda see the final value of i.
				var pack = i;
				infiniteLivesDurationAccessors[CoinPacksProductIds[pack]] = () => The.Config.GetInfiniteLivesDurationForCoinPack(pack);
			}
			for (var i = 0; i < VoucherPacksProductIds.Length; i++) {
				var pack = i;
				infiniteLivesDurationAccessors[VoucherPacksProductIds[pack]] = () => The.Config.GetInfiniteLivesDurationForVoucherPack(pack);
			}
			infiniteLivesDurationAccessors[AbilityLifeProductId] = () => The.Config.InfiniteLivesDurationForLifeLifter;
			infiniteLivesDurationAccessors[AbilityResourceExchangeProductId] = () => The.Config.InfiniteLivesDurationForResourceExchange;
			infiniteLivesDurationAccessors[StarterPackProductId] = () => The.Config.InfiniteLivesDurationForStarterPack;
			for (var i = 0; i < CoinsBoostPacksProductIds.Length; i++) {
				var pack = i;
				infiniteLivesDurationAccessors[CoinsBoostPacksProductIds[pack]] = () => The.Config.GetCoinsBoostPackInfiniteLivesDuration(pack);
			}
		}

		/// <summary>
		/// Removes only the cached prices. Values already copied into Product entries by
		/// ProductPriceUpdated are not touched.
		/// </summary>
		public static void ClearPrices()
		{
			productPrices.Clear();
		}

		/// <summary>
		/// Collects every known id and passes the list to BFGPurchaseManager.Init; a product left
		/// off this list is not registered. Duplicates are not filtered, and the null slots in the
		/// PHa arrays are skipped by hand because AddRange would copy them.
		/// </summary>
		public static void Register()
		{
			var ids = new List<string> {
				AbilityLifeProductId,
				AbilityResourceExchangeProductId,
				StarterPackProductId,
				VacationPackageProductId
			};
			ids.AddRange(CoinPacksProductIds);
			ids.AddRange(CoinPacksProductIdsPH);
			ids.AddRange(CoinsBoostPacksProductIds);
			foreach (var id in CoinPacksProductIdsPHa) {
				if (id != null) {
					ids.Add(id);
				}
			}
			foreach (var id in CoinPacksProductIdsPHa2) {
				if (id != null) {
					ids.Add(id);
				}
			}
			ids.AddRange(VoucherPacksProductIds);
			ids.Add(TravelJarProductId);
			ids.AddRange(Product.Products.Keys);
			// A subset passed separately. The vacation package and the coin, voucher and boost
			// packs are not in it.
			var abilitiesIds = new List<string> {
				AbilityLifeProductId,
				AbilityResourceExchangeProductId,
				StarterPackProductId
			};
			BFGPurchaseManager.Init(ids, abilitiesIds);
		}

		/// <summary>
		/// True when id is in any of the three alternate coin pack sets. DropGoldPurchasedByPH uses
		/// this to run only for those packs.
		/// </summary>
		public static bool IsPlayHeavenPack(string id)
		{
			return CoinPacksProductIdsPH.Contains(id) || CoinPacksProductIdsPHa.Contains(id) || CoinPacksProductIdsPHa2.Contains(id);
        }

		public static string GetPrice(string id)
		{
			ProductPriceInfo priceInfo;
			if (productPrices.TryGetValue(id, out priceInfo)) {
				// Normalizes the display string: non-breaking spaces become ordinary spaces and
				// the ruble sign becomes "RUB". For example, 99 followed by a non-breaking space
				// and the ruble sign comes back as "99 RUB".
				return priceInfo.priceString.Replace('\u00A0', ' ').Replace("₽", "RUB");
			} else {
				return "";
			}
		}

		/// <summary>
		/// Linear search returning the boost pack index, or -1 when id is not a boost pack.
		/// </summary>
		public static int GetCoinsBoostPack(string id)
		{
			for (var packIndex = 0; packIndex < CoinsBoostPacksProductIds.Length; packIndex++) {
				if (id == CoinsBoostPacksProductIds[packIndex]) {
					return packIndex;
				}
			}
			return -1;
		}

		/// <summary>
		/// Checks all four sets at each index, so an id from any set maps to the same pack number.
		/// For example, the tier3 id in any set returns 2.
		/// </summary>
		public static int GetCoinPack(string id)
		{
			for (var pack = 0; pack < CoinPacksProductIds.Length; pack++) {
				if (id == CoinPacksProductIds[pack] || id == CoinPacksProductIdsPH[pack]
                    || id == CoinPacksProductIdsPHa[pack] || id == CoinPacksProductIdsPHa2[pack]) {

					return pack;
				}
			}
			return -1;
		}

		public static int GetVoucherPack(string id)
		{
			for (var pack = 0; pack < VoucherPacksProductIds.Length; pack++) {
				if (id == VoucherPacksProductIds[pack]) {
					return pack;
				}
			}
			return -1;
		}

		/// <summary>
		/// Ability products report tier 2. Otherwise the coin pack index, then the voucher pack
		/// index, is returned unchanged, so coin pack 1 and voucher pack 1 both give 1; -1 means no
		/// tier.
		/// </summary>
		public static int GetPurchaseTier(string id)
		{
			if (id == AbilityLifeProductId || id == AbilityResourceExchangeProductId) {
				return 2;
			}
			var coinPackId = GetCoinPack(id);
			if (coinPackId != -1) {
				return coinPackId;
			}
			var voucherPackId = GetVoucherPack(id);
			if (voucherPackId != -1) {
				return voucherPackId;
			}
			return -1;
		}

		/// <summary>
		/// Failures only send an analytics event. Successes are handled in a main-thread callback,
		/// where bought decides whether spending, the transaction count and the post-purchase
		/// rewards are recorded.
		/// </summary>
		static void ProductPurchased(bool success, string id, string transactionId, bool restoring)
		{
			Logger.Write("Product {3} {0}: {1}, {2}.", (success ? "succeed" : "failed"), id, transactionId, (restoring ? "restore" : "purchase"));

			// The short id used in events is the last dot-separated segment, so an id ending in
			// ".tier3" yields "tier3". A null id leaves it empty.
			var shortId = "";
			if (id != null) {
				var temp = id.Split('.');
				shortId = temp.Last();
			}


			if (success) {
			    Application.InvokeOnMainThread(() => {
					var bought = false;
					if (id == TravelJarProductId) {
                        DataTracking.FireEvent("iap", shortId, "success", "end", 0);
					    var p = The.Progress;
                        // Moves the whole jar balance into gold and resets the jar's message
                        // flags. It also records the current time and level as the last collect
                        // point.
                        p.Gold += p.PiggyBankBalance;
                        p.PiggyBankBalance = 0;
                        p.JarIsFullMessageShown = false;
                        p.JarIsPurchasableMessageShown = false;
                        p.PiggyBankLastCollect = TimeServer.GetTime();
                        p.PiggyBankLastCollectLevel = p.TotalLevelsCompleted;
                        p.EnableInfiniteLives(The.Config.___TravelJarInfiniteLivesRewardDuration);
                        ++p.PiggyBankBoughtTimes;
				        p.PiggyBankJarIsFullEventSent = false;
                        bought = true;
				    } else if (id == AbilityLifeProductId) {
						// A repeated or restored ability purchase grants nothing and leaves bought
						// false, so it is not counted as spending.
						if (!The.Progress.IsPurchased("AbilityLife")) {
							The.Progress.SetPurchased("AbilityLife");
							The.Progress.RestoreLives();
							DataTracking.FireEvent("iap", shortId, "success", "end", 0);
							bought = true;
						}
					} else if (id == AbilityResourceExchangeProductId) {
						if (!The.Progress.IsPurchased("AbilityResourceExchange")) {
							The.Progress.SetPurchased("AbilityResourceExchange");
							DataTracking.FireEvent("iap", shortId, "success", "end", 0);
							bought = true;
						}
						// Runs even when the ability was already owned, so a restore still
						// constructs the building.
						The.Progress.MakeResourceExchangeBuildingConstructed();
					} else if (id == StarterPackProductId) {
						if (!The.Progress.IsPurchased("StarterPack")) {
							The.Progress.SetPurchased("StarterPack");
							// Bonuses for which TryGenerateBonus returns null are skipped. The
							// rest are applied at once and collected for the events.
							var bonuses = new List<ChestBonus>();
							foreach (var cfg in The.Config.StarterPackContents) {
								var bonus = cfg.TryGenerateBonus();
								if (bonus != null) {
									bonus.Apply(The.Progress);
									bonuses.Add(bonus);
								}
							}
							var level = The.Progress.TotalLevelsCompleted;
							// Whole days since progress was initialized, truncated: 2.9 days gives
							// 2, and a missing timestamp gives 0.
							var daysFromInitialization =
								The.Progress.InitializedTimeStamp == null ? 0 :
								(int)(TimeServer.GetTime() - The.Progress.InitializedTimeStamp.Value).TotalDays;
							Kontagent.FireEvent("starter_pack", daysFromInitialization, level, "economy", The.Progress.GetCurrentCity().KontagentName(), "store", transactionId);
							DataTracking.FireEvent("iap", shortId, "success", "end", 0, new DataTracking.CollectStats(bonuses));
							DataTracking.FireEventCollectChestBonus(bonuses, "iap");
							bought = true;
						}
					} else if (id == VacationPackageProductId) {
						// Nothing is granted here, but the purchase still counts as bought, so
						// spending and the transaction count are recorded.
						bought = true;
						DataTracking.FireEvent("iap", shortId, "success", "end", 0);
					} else {
						int pack;
						if ((pack = GetCoinPack(id)) >= 0) {
							int amount;
							// The amount set follows which array matched at this index. Ids from
							// CoinPacksProductIds fall through to the default lookup.
							if (id == CoinPacksProductIdsPH[pack]) {
								amount = The.Config.GetCoinPackAmount(pack, CoinPackAmountsPH);
							} else if (id == CoinPacksProductIdsPHa[pack]) {
								amount = The.Config.GetCoinPackAmount(pack, CoinPackAmountsPHa);
							} else if (id == CoinPacksProductIdsPHa2[pack]) {
							    amount = The.Config.GetCoinPackAmount(pack, CoinPackAmountsPHa2);
							} else {
								amount = The.Config.GetCoinPackAmount(pack);
							}
							The.Progress.Gold += amount;
							// Event names are one-based: pack index 2 sends "pack3".
							Kontagent.FireEvent("pack" + (pack + 1), amount, 0, "economy", "premium_currency_collect", "store", transactionId);
							DataTracking.FireEvent("iap", shortId, "success", "end", 0, new DataTracking.CollectStats(new DataTracking.CollectData { Coins = amount }));
							DataTracking.FireEventCollectGold(amount, "iap");
							bought = true;
						} else {
							if ((pack = GetVoucherPack(id)) >= 0) {
								var amount = Shop.VouchersPage.GetVouchersPackAmount(pack);
								The.Progress.Vouchers += amount;
								Kontagent.FireEvent("voucher_pack" + (pack + 1), Shop.VouchersPage.GetVouchersPackAmount(pack), 0, "economy", "premium_currency_collect", "store", transactionId);
								DataTracking.FireEvent("iap", shortId, "success", "end", amount);
								DataTracking.FireEventCollectVouchers(amount, "iap");
								bought = true;
							} else {
								if ((pack = GetCoinsBoostPack(id)) >= 0) {
									var rewardConfig = The.Config.GetCoinsBoostPackReward(pack);
									var chestBonuses = new List<ChestBonus>();
									// Null bonuses from TryGenerateBonus are dropped before the
									// rest are applied.
									chestBonuses.AddRange(rewardConfig
										.Select(cfg => cfg.TryGenerateBonus())
										.Where(b => b != null));
									chestBonuses.Apply();
									DataTracking.FireEvent("iap", shortId, "success", "end", 0, new DataTracking.CollectStats(chestBonuses));
									DataTracking.FireEventCollectChestBonus(chestBonuses, "iap");
									bought = true;
								}
							}
						}
					}
					if (bought) {
						ProductPriceInfo priceInfo;
						// Spending is added per currency only when a price with a currency and a
						// positive value was reported. For example, two purchases at 4.99 in the
						// same currency leave 9.98 under that currency.
						if (productPrices.TryGetValue(id, out priceInfo) && priceInfo.currency != null && priceInfo.value > 0) {
							double currentValue;
							if (!The.Progress.RealMoneySpent.TryGetValue(priceInfo.currency, out currentValue)) {
								currentValue = 0;
							}
							The.Progress.RealMoneySpent[priceInfo.currency] = currentValue + priceInfo.value;
						}
						The.Progress.NumTransactions++;
					}
					// Saved whether or not anything was granted.
					The.ApplicationData.Save();
					// Restores skip infinite lives, the wheel and the coin animation, so only new
					// purchases get them.
					if (bought && !restoring) {
                        if (Toolbox.InfiniteLivesPromoEnabled()) {
                            // Ids with no accessor get a duration of 0.
                            The.Progress.EnableInfiniteLives(GetInfiniteLivesDurationFor(id));
                            // With the promo on, the wheel is shown only when both config flags
                            // are nonzero and the product is not the starter pack. The coin
                            // animation then waits for the wheel callback; otherwise it starts at
                            // once. Without the promo, a disabled wheel means no animation at all.
                            if ((The.Config.WheelOfFortuneForIAPDuringInfiniteLivesPromoEnabled != 0) && (The.Config.WheelOfFortuneForIAPEnabled != 0) && (id != StarterPackProductId)) {
                                new WheelOfFortuneFree(id, _ => {
                                    The.World.Tasks.Add(DropGoldPurchasedByPH(id));
                                });
                            } else {
                                The.World.Tasks.Add(DropGoldPurchasedByPH(id));
                            }
                        } else if ((The.Config.WheelOfFortuneForIAPEnabled != 0) && (id != StarterPackProductId)) {
                            new WheelOfFortuneFree(id, _ => {
                                The.World.Tasks.Add(DropGoldPurchasedByPH(id));
                            });
                        }
					}
				});
			} else {
				DataTracking.FireEvent("iap", shortId, "failed", "end", 0);
			}
		}

		/// <summary>
		/// Stores the price under the product id, replacing any earlier one. It also copies the
		/// price to a matching Product.Products entry and marks that entry's price as actual.
		/// </summary>
		static void ProductPriceUpdated(string productId, string priceString, string currency, double value)
		{
			productPrices[productId] = new ProductPriceInfo { priceString = priceString, currency = currency, value = value };
			if (Product.Products.TryGetValue(productId, out var product)) {
				product.PriceInfo = productPrices[productId];
				product.HasActualPriceInfo = true;
			}
		}

		/// <summary>
		/// Filled in the static constructor. It maps a product id to a config read that is
		/// evaluated only when GetInfiniteLivesDurationFor runs at purchase time.
		/// </summary>
		static readonly Dictionary<string, Func<int>> infiniteLivesDurationAccessors = new Dictionary<string, Func<int>>();

		static int GetInfiniteLivesDurationFor(string productId)
		{
			Func<int> accessor;
			if (!infiniteLivesDurationAccessors.TryGetValue(productId, out accessor)) {
				return 0;
			}
		    return accessor();
		}

		/// <summary>
		/// Coroutine run by The.World.Tasks that flies coins to a gold bar for coin packs from the
		/// three alternate sets. Default-set packs, other products and a missing top dialog end it
		/// early. Gold was already added in ProductPurchased, so this only animates.
		/// </summary>
		static IEnumerator<object> DropGoldPurchasedByPH(string id)
		{
            yield return 0.5f;
            if (!IsPlayHeavenPack(id)) {
                yield break;
            }
            var pack = GetCoinPack(id);
            if (pack < 0) {
                yield break;
            }
            int amount;
            if (id == CoinPacksProductIdsPH[pack]) {
                amount = The.Config.GetCoinPackAmount(pack, CoinPackAmountsPH);
            } else if (id == CoinPacksProductIdsPHa[pack]) {
                amount = The.Config.GetCoinPackAmount(pack, CoinPackAmountsPHa);
            } else if (id == CoinPacksProductIdsPHa2[pack]) {
                amount = The.Config.GetCoinPackAmount(pack, CoinPackAmountsPHa2);
            } else {
                yield break;
            }
            var topDialog = Dialog.GetTopDialog();
            if (topDialog == null) {
                yield break;
            }
            // The coin count grows with pack size but stays within 5 to 10: pack 0 gives 2, raised
            // to 5; pack 3 gives 8; pack 5 gives 12, lowered to 10. The interval spreads the
            // launches over 0.5, so 5 coins go 0.1 apart.
            var flyAmount = Mathf.Clamp((pack + 1) * 2, 5, 10);
            var flyInterval = 0.5f / flyAmount;
            using (new LockingFrame(The.World)) {
                CoinsCloud cloud = null;
                var goldBar = topDialog.GetGoldBar();
                // With no gold bar on the top dialog, a coins cloud opens showing the balance
                // before this purchase, since gold already includes amount. The cloud's own gold
                // bar is used once it is shown.
                if (goldBar == null) {
                    topDialog.OnCoinsCloudShown();
                    cloud = new CoinsCloud(The.Progress.Gold - amount);
                    while (!cloud.IsShown) {
                        yield return null;
                    }
                    goldBar = cloud.GetGoldBar();
                }
                var proto = new Frame("Shell/UiScenes/FlyingGold");
                var delivered = 0;
                for (var i = 0; i < flyAmount; i++) {
                    var anim = proto.DeepCloneFast<Widget>();
                    anim.Layer = 28;
                    anim.PushToNode(The.World);
                    anim.CenterOnParent();
                    var spline = anim["Spline"];
                    var splineStart = spline.Find<SplinePoint>("Start");
                    var splineDest = spline.Find<SplinePoint>("End");
                    // Spline points are set in coordinates divided by the spline size. The end
                    // point is recomputed on every spline update, so the coin follows the icon if
                    // it moves.
                    splineStart.Position = The.World.CalcCenterInSpaceOf(spline) / spline.Size;
                    spline.Updating += delta => {
                        splineDest.Position = goldBar.Icon.CalcCenterInSpaceOf(spline) / spline.Size;
                    };
                    anim.RunAnimation("Start");
                    // The first arriving coin sets the bar to the current gold. Every coin calls
                    // the delivery handler and then unlinks its widget.
                    anim.AnimationStopped += () => {
                        delivered++;
                        if (goldBar.AmountUpdater != null && delivered == 1) {
                            goldBar.AmountUpdater(The.Progress.Gold);
                        }
                        if (goldBar.ItemDeliveryHandler != null) {
                            goldBar.ItemDeliveryHandler();
                        }
                        anim.Unlink();
                    };
                    yield return flyInterval;
                }
                // Waits for every coin, including the last ones launched, before closing the
                // cloud.
                while (delivered < flyAmount) {
                    yield return null;
                }
                // A cloud opened here is closed only after it stops playing, and the code then
                // waits for it to disappear. OnCoinsCloudHidden pairs with the earlier
                // OnCoinsCloudShown.
                if (cloud != null) {
                    while (cloud.Playing) {
                        yield return null;
                    }
                    cloud.Close();
                    yield return cloud.WaitForDisappear();
                    topDialog.OnCoinsCloudHidden();
                }
            }
        }
	}
}
