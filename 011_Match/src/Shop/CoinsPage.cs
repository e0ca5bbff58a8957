/*
 * Builds the Coins tab of the shop as a lazily enumerated sequence of slots. CreateSlotsInternal
 * decides which slots appear and in what order. CreateSlots passes each slot through and, when
 * shop offer tracking is on, records the product ids and prices of purchase slots into the page's
 * tracking lists. Two static helpers turn config flags into the order of coin boost packs and coin
 * packs. Enumerating also has a side effect: the first time active conversion offers are listed, a
 * "show" tracking event fires and the seen flag is saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Match.Components;
using Match.Shop.Coins;
using Match.Shop.Upgrades;
using Routine = System.Collections.IEnumerator;
using Match.Events;
using Match.BuildYourIsland;
using Match;
using Match.Tutorial;
using System.Runtime.ConstrainedExecution;
using Match.Advertisement;
using Match.OfferWall;

namespace Match.Shop
{
	public class CoinsPage : Page
	{
		public override ShopPages PageType => ShopPages.Coins;
		
		public override IEnumerable<ResourceType> ResourceTypes => new[] { ResourceType.Coins };

		public CoinsPage(ShopDialog shop, EventQueue eventQueue) : base(shop, eventQueue) { }

		protected override IEnumerable<BasicSlot> CreateSlots()
		{
			// Tracking data is gathered while the caller walks the sequence, so the lists only
			// hold entries for slots that have actually been enumerated.
			foreach (var slot in CreateSlotsInternal())
			{
				if (slot is HardPurchaseSlot hardPurchaseSlot)
				{
					// for all iap slots fire an event that shows offer details
					if (The.Config.TrackingShopOffersEnabled)
					{
						var idWithoutVariant = Purchases.GetShortId(hardPurchaseSlot.ProductId);
						var price = hardPurchaseSlot.Price;
						infoAboutIAPs.Add(new ShopOfferDataTrackingInfo(idWithoutVariant, price));

						// Only coin packs that grant a positive infinite-lives promo duration on
						// purchase are also listed in coinPackWithInfiniteLivesIds.
						if (hardPurchaseSlot is CoinsPackSlot { InfiniteLivesPromoDurationForPurchase: > 0 })
						{
							coinPackWithInfiniteLivesIds.Add(idWithoutVariant);
						}
					}
				}
				else if (slot is VIPAccountShopSlot)
				{
					if (The.Config.TrackingShopOffersEnabled)
					{
						// The VIP slot is not a hard-purchase slot, so its id and price are read
						// from Purchases using the fixed VIP product id.
						var idWithoutVariant = Purchases.GetShortId(Purchases.VIPAccountProductId);
						var price = Purchases.GetPrice(Purchases.VIPAccountProductId);
						infoAboutIAPs.Add(new ShopOfferDataTrackingInfo(idWithoutVariant, price));
					}
				}

				yield return slot;
			}
		}

		public static IEnumerable<int> GetCoinsBoostPacksLayout()
		{
			// Eight boost pack indices, 0 to 7; with the descending flag set the order becomes 7,
			// 6, ..., 0.
			var packs = new int[] { 0, 1, 2, 3, 4, 5, 6, 7 };
			if (!The.Config.CoinsBoostPacksDescendingOrder)
			{
				return packs;
			}
			return packs.Reverse().ToArray();
		}

		// Shop content needs to look in a specific order. Despite Item5 is more expensive than Item6 it has to be placed before
		// Item6 in Shop.
		// Since config contains price values for Item6 with the highest value - sorting it in ascending order will result in incorrect order.
		// So for now we have to hardcode the layout indices.
		private static IEnumerable<int> GetCoinsPackLayout()
		{
			var packs = new int[] { 0, 1, 2, 3, 4, 6, 5 };
			int maxPack = packs.Max();
			// Trace: with the descending flag or the infinite-lives promo the key is the pack
			// itself, giving 6, 5, 4, 3, 2, 1, 0; otherwise the key is 6 - pack, giving 0, 1, 2,
			// 3, 4, 5, 6.
			return packs.OrderByDescending(
				// this makes ordering reversed in case ShopCoinPacksDescendingOrder is disabled
				pack => The.Config.ShopCoinPacksDescendingOrder || Toolbox.InfiniteLivesPromoEnabled() ? pack : maxPack - pack
				).ToArray();
		}

		/// <summary>
		/// Each item edits config or progress directly and then calls cheatReopen, so the menu is
		/// rebuilt and its labels and conditions are evaluated again.
		/// </summary>
		public override void AddCheats(RainbowDash.Section pageSection, Action cheatReopen)
		{
			/////----- Kingpack cheats ------/////
			pageSection.Item(
				"Reset King Pack",
				() =>
				{
					// Clearing the flag lets the king pack be offered again; the last lambda is a
					// condition that holds only while the pack is bought.
					The.Progress.KingPackBought = false;
					cheatReopen();
				},
				() => The.Progress.KingPackBought
			);
			pageSection.Item(
				"Enable King Pack Promo",
				() =>
				{
					// Turns the promo on for a window from the start of the current server day to
					// the start of the next, so it takes effect at once; its condition holds while
					// the promo is off or outside its window.
					The.Config.KingPackPromoEnabled = 1;
					The.Config.KingPackPromo = new UnlockRange {
						Begin = TimeServer.GetTime(false).Date,
						End = TimeServer.GetTime(false).Date.AddDays(1)
					};
					cheatReopen();
				},
				() => The.Config.KingPackPromoEnabled == 0 || !The.Config.KingPackPromo.IsEffective(TimeServer.GetTime(false))
			);
			pageSection.Item(
				"Reset King Pack Promo Dialog",
				() =>
				{
					// Sets the popup's omission date to zero ticks, the earliest DateTime value.
					The.Progress.CommonPopupsProgress.KingPackPopupProgress.OmissionDate = new DateTime(0);
				}
			);
			/////----- Kingpack cheats ------/////

			// Coins boost packs management.
			var sectionCoinsBoostPacks = pageSection.SubSection("Coins boost packs");
			// The label is picked once when the menu is built, which is why the action calls
			// cheatReopen to show the new label.
			sectionCoinsBoostPacks.Item(
				The.Config.CoinsBoostPacksEnabled == 0 ? "Enable" : "Disable",
				() =>
				{
					The.Config.CoinsBoostPacksEnabled = The.Config.CoinsBoostPacksEnabled == 0 ? 1 : 0;
					cheatReopen();
				});
			sectionCoinsBoostPacks.Item(
				$"Remove BestValue",
				() =>
				{
					// BestValue and MostPopular hold a 1-based pack number, and these items write
					// 0 to clear the mark; the per-pack items below store idx + 1.
					The.Config.CoinsBoostPacksBestValuePack = 0;
					cheatReopen();
				});
			sectionCoinsBoostPacks.Item(
				$"Remove MostPopular",
				() =>
				{
					The.Config.CoinsBoostPacksMostPopularPack = 0;
					cheatReopen();
				});
			// Maps a 0-based pack index to its config field; index 0 also writes the experimental
			// pack 1 duration, and indices outside 0 to 5 throw.
			Action<int, int> setInfiniteLivesDurationHelper = (packId, duration) =>
			{
				switch (packId)
				{
					case 0:
						The.Config.CoinsBoostPack1InfiniteLivesDuration = duration;
						The.Config.CoinsBoostPackExperimental1InfiniteLivesDuration = duration;
						break;
					case 1:
						The.Config.CoinsBoostPack2InfiniteLivesDuration = duration;
						break;
					case 2:
						The.Config.CoinsBoostPack3InfiniteLivesDuration = duration;
						break;
					case 3:
						The.Config.CoinsBoostPack4InfiniteLivesDuration = duration;
						break;
					case 4:
						The.Config.CoinsBoostPack5InfiniteLivesDuration = duration;
						break;
					case 5:
						The.Config.CoinsBoostPack6InfiniteLivesDuration = duration;
						break;
					default:
						throw new Exception($"Invalid coinsboost pack id: {packId}");
				}
			};
			// The layout maximum is 7, so this builds submenus for indices 0 to 6, titled
			// coinboostpack1 to coinboostpack7.
			for (int packId = 0; packId < GetCoinsBoostPacksLayout().Max(); packId++)
			{
				// A for loop variable is shared by all iterations, so every lambda below captures
				// this per-iteration copy instead.
				var idx = packId;
				var sectionCurrent = sectionCoinsBoostPacks.SubSection($"coinboostpack{packId + 1}");
				sectionCurrent.Item(
				$"Set BestValue",
				() =>
				{
					The.Config.CoinsBoostPacksBestValuePack = idx + 1;
				});
				sectionCurrent.Item(
				$"Set MostPopular",
				() =>
				{
					The.Config.CoinsBoostPacksMostPopularPack = idx + 1;
				});
				sectionCurrent.Item(
				$"Set InfiniteLivesDuration",
				() =>
				{
					setInfiniteLivesDurationHelper(idx, 7200);
				});
				sectionCurrent.Item(
				$"Remove InfiniteLivesDuration",
				() =>
				{
					setInfiniteLivesDurationHelper(idx, 0);
				});
				sectionCurrent.Item("Randomize",
				() => {
					// Replaces the pack's rewards: a coins entry of 0 to 999, added only when
					// above zero, then 0 to 6 more entries of random type with amounts 1 to 9,
					// since Next's upper bound is exclusive.
					var list = The.Config.GetCoinsBoostPackReward(idx);
					list.Clear();
					int coins_amount = Toolbox.LogicRng.Next(1000);
					if (coins_amount > 0)
					{
						list.Add(new ChestBonusConfig { Type = ChestBonusType.Coins, MinAmount = coins_amount });
					}
					int count = Toolbox.LogicRng.Next(0, 7);
					ChestBonusType[] all_types = Toolbox.GetEnumValues<ChestBonusType>();
					for (int i = 0; i < count; ++i)
					{
						var type = Toolbox.Random(all_types);
						int amount = Toolbox.LogicRng.Next(1, 10);
						list.Add(new ChestBonusConfig { Type = type, MinAmount = amount });
					}
					cheatReopen();
				});
				// Each generated item appends one more entry of the given type and amount, so
				// clicking twice adds two entries rather than raising one.
				Action<RainbowDash.Section, ChestBonusType, int> addCheatForReward = (RainbowDash.Section section, ChestBonusType type, int amount) =>
				{
					section.Item(
						"Add " + amount.ToString(),
						() =>
						{
							The.Config.GetCoinsBoostPackReward(idx).Add(new ChestBonusConfig
							{
								Type = type,
								MinAmount = amount,
							});
							cheatReopen();
						});
				};
				foreach (var type in Toolbox.GetEnumValues<ChestBonusType>())
				{
					var typeClosured = type;
					var rewardTypeSection = sectionCurrent.SubSection(type.ToString());
					addCheatForReward(rewardTypeSection, type, 1);
					addCheatForReward(rewardTypeSection, type, 100);
					addCheatForReward(rewardTypeSection, type, 1000);
					addCheatForReward(rewardTypeSection, type, 10000);
					addCheatForReward(rewardTypeSection, type, 100000);
					rewardTypeSection.Item("Remove",
						() =>
						{
							var list = The.Config.GetCoinsBoostPackReward(idx);
							// Only the last entry of this type is removed; if there is none, the
							// list is left as is and the menu is still rebuilt.
							var index = list.FindLastIndex(c => c.Type == typeClosured);
							if (index >= 0)
							{
								list.RemoveAt(index);
							}
							cheatReopen();
						});
				}
			}
		}

		/// <summary>
		/// Yields slots in page order: VIP, available conversion offers, the infinite-lives promo,
		/// offer wall, rewarded video, life lifter, coin boost packs, then coin packs, each gated
		/// by its own condition except the promo slot.
		/// </summary>
		private IEnumerable<BasicSlot> CreateSlotsInternal()
		{
			// VIP Account
			if (VIPAccountShopSlot.ShouldShow())
			{
				yield return new VIPAccountShopSlot(eventQueue);
			}

			// Conversion offers
			var conversionOffers = The.EventManager.ConversionOffers;
			if (conversionOffers.IsActive())
			{
				// Materialized into a list so the offers are filtered once and their count can be
				// reported in the tracking event.
				var offers = The.EventManager.ConversionOffers.CurrentSet.GetOfferModels()
					.Where(o => o.IsAvailable)
					.ToList();
				foreach (var offer in offers)
				{
					yield return new ConversionOfferShopSlot(offer, eventQueue);
				}

				// The show event fires after the offer slots have been handed out, and even when
				// no offer is available, in which case it reports a count of zero.
				if (!conversionOffers.Progress.HasSeenOffers)
				{
					DataTracking.FireEvent(
						"meta",
						"conversion_offer",
						conversionOffers.CurrentSet.Type.GetDataTrackingName(),
						"show",
						offers.Count,
						new DataTracking.StandardStats(),
						new DataTracking.LocationStats(shopDialog.City),
						new DataTracking.UserStats(),
						new DataTracking.ABTestStats(),
						new DataTracking.BalanceStats(),
						new DataTracking.FlagStats(),
						new DataTracking.EventStats()
					);
					// Setting the flag and scheduling a save keeps the show event from firing
					// again once the flag is stored.
					conversionOffers.Progress.HasSeenOffers = true;
					The.ApplicationData.SaveOnNextFrame();
				}
			}

			//infinite lives promo
			yield return new InfinityLivesPromoSlot(eventQueue);
				
			// Offerwall
			if (The.OfferWallManager.IsOfferWallAvailable(OfferWallLocation.Shop) && TutorialType.OfferWall.IsShown())
			{
				yield return new OfferWallSlot(eventQueue);
			}

			// Rewarded Ads
			if (The.AdvertisementManager.IsAdvertisementReady(AdvertisementLocation.ShopAdCoinPayout))
			{
				yield return new RewardedVideoSlot(eventQueue);
			}

			// LifeLifters
			if (!The.Progress.IsLifeLifterPurchased())
			{
				yield return new LifeLifterSlot(eventQueue);
			}
			
			// Coins boost packs
			if (The.Config.CoinsBoostPacksEnabled != 0)
			{
				var coinsBoosterPackLayout = GetCoinsBoostPacksLayout();
				foreach (int pack in coinsBoosterPackLayout)
				{
					// Each index gives at most one slot: the regular pack when its reward list is
					// non-empty, otherwise the experimental pack when that one is, and nothing
					// when both are empty or null.
					if (The.Config.GetCoinsBoostPackReward(pack)?.Count > 0)
					{
						yield return new CoinsBoostPackSlot(pack, eventQueue);
					}
					else if (The.Config.GetCoinsBoostPackExperimentalReward(pack)?.Count > 0)
					{
						yield return new CoinsBoostPackExperimentalSlot(pack, eventQueue);
					}
				}
			}

			// Coins packs
			var coinsPackLayout = GetCoinsPackLayout();
			foreach (int coinsPackId in coinsPackLayout)
			{
				// Index 6 becomes the king pack, shown only when config reports it available;
				// every other index becomes a plain coin pack slot.
				if (coinsPackId == 6)
				{
					if (The.Config.KingPackAvailable())
					{
						yield return new KingPackSlot(coinsPackId, eventQueue);
					}
				}
				else
				{
					yield return new CoinsPackSlot(coinsPackId, eventQueue);
				}
			}
		}
	}
}
