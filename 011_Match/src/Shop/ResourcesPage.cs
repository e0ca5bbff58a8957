/*
 * Builds the Resources tab, which either lists the trade center contents or, before the exchange
 * is unlocked, offers to buy it. Daily sell offers are regenerated through GenerateDailyOffers
 * when the slot list is built and again on every Update, which enqueues DailyOffersRegenerated
 * when a new set appears. Two coroutines load slots as a batch and then add them to the scroll
 * view: one fills the whole trade center, the other inserts new daily offer slots after the
 * existing ones. All prices use GetRateMultiplier, which stays at 1 in Sydney until that city is
 * completed.
 */
using System.Collections.Generic;
using System.Linq;
using Match.BuildYourIsland;
using Match.Components;
using Match.Shop.Resources;
using Match.Events;
using Routine = System.Collections.Generic.IEnumerator<object>;
using Match.Tutorial;

namespace Match.Shop
{
	public class ResourcesPage : Page
	{
		/// <summary>
		/// Set from the shop at construction; it selects the shown resource types, the rate
		/// multiplier and whether the green gem slot appears.
		/// </summary>
		public readonly City City;
		
		public override ShopPages PageType => ShopPages.Resources;
		
		/// <summary>
		/// Sydney shows no Gems counter.
		/// </summary>
		public override IEnumerable<ResourceType> ResourceTypes
			=> City == City.Sydney ?
				new[] { ResourceType.Tech, ResourceType.Science, ResourceType.Art } :
				new[] { ResourceType.Tech, ResourceType.Gems, ResourceType.Science, ResourceType.Art };

		public ResourcesPage(ShopDialog shop, EventQueue eventQueue) : base(shop, eventQueue)
		{
			City = shop.City.Value;
			The.Progress.PrepareGreenGemOffer(City, false);
		}

		protected override IEnumerable<BasicSlot> CreateSlots()
		{
			// or building was already constructed to display trade center
			if (The.Progress.IsResourceExchangeBuildingConstructed() || The.Progress.IsPurchased(Purchases.AbilityResourceExchange))
			{
				foreach (var slot in MakeTradeCenterSlots())
				{
					yield return slot;
				}
				
			}
			else
			{
				yield return new InfinityLivesPromoSlot(eventQueue);
				yield return new SeparatorSlot();
				// show frame to buy trade center
				yield return new TradeCenterSlot(eventQueue);
			}
		}

		protected override void Update()
		{
			base.Update();

			if (GenerateDailyOffers())
			{
				// The event is posted only when a new set was actually generated.
				eventQueue.Enqueue(BasicEventInstanced<DailyOffersRegenerated>.Instance);
			}
		}

		private IEnumerable<BasicSlot> MakeTradeCenterSlots()
		{
			// Called here because right now they are read only after shop updates.
			// Old EventPopup code didn't call this earlier.
			GenerateDailyOffers();
			
			foreach (var resourceType in new[] { ResourceType.Tech, ResourceType.Science, ResourceType.Art })
			{
				yield return new ResourcesSlot(resourceType, GetRateMultiplier(), eventQueue);
			}

			yield return new SeparatorSlot();
			
			// The upgrade slot disappears once the daily offers upgrade has been bought.
			if (!The.Progress.UpgradeSellOffersCount)
			{
				yield return new DailyOffersUpgradeSlot(eventQueue);
			}
			yield return new DailyOffersInfoSlot(eventQueue);
			foreach (var slot in MakeDailyOffersSlots(The.Progress.SellOffers.Offers))
			{
				yield return slot;
			}
			// Green gems are left out in Sydney and EoCTournament, and also wherever the green gem
			// factory has not been built.
			if (City != City.Sydney && City != City.EoCTournament && The.Progress.IsGreenGemFactoryConstructed())
			{
				yield return new SeparatorSlot();
				yield return new GreenGemSlot(City, eventQueue);
			}
		}

		private IEnumerable<DailyOfferSlot> MakeDailyOffersSlots(IEnumerable<ResourceExchangeSellOffer> offers)
		{
			// Offers with the higher OffersGold value come first.
			foreach (var offer in offers.OrderByDescending(o => o.OffersGold))
			{
				yield return new DailyOfferSlot(offer, City, GetRateMultiplier(), eventQueue);
			}
		}
		
		public Routine PopulateTradeCenterSlotsTask()
		{
			// ToArray fixes one set of slots, so the batch that is loaded is the same set that is
			// then added; building it also runs GenerateDailyOffers.
			var slots = MakeTradeCenterSlots().ToArray();
			yield return BasicSlot.LoadBatchAsyncTask(slots);
			foreach (var slot in slots)
			{
				slotScrollView.Add(slot);
			}
		}

		private int GetRateMultiplier()
		{
			// First case is a tutorial rule:
			if (City == City.Sydney && !The.Progress.GetCityData(City.Sydney).IsCityCompleted())
			{
				return 1;
			}
			return The.Config.TokyoResourceMultiplier;
		}
		
		public Routine PopulateDailyOffersSlotsTask(IEnumerable<ResourceExchangeSellOffer> offers)
		{
			// Trace: if the last DailyOfferSlot is at 7, new slots go to 8, 9 and so on; with no
			// offer slots they follow DailyOffersInfoSlot; if neither is found the index stays -1
			// and insertion starts at 0.
			int beginIdx = slotScrollView.FindLastIndex(s => s is DailyOfferSlot);
			if (beginIdx == -1)
			{
				beginIdx = slotScrollView.FindIndex(s => s is DailyOffersInfoSlot);
			}
			var newOffers = MakeDailyOffersSlots(offers).ToArray();
			yield return BasicSlot.LoadBatchAsyncTask(newOffers);
			foreach (var slot in newOffers)
			{
				// The pre-increment places each slot right after the previous one, which keeps the
				// sorted order.
				slotScrollView.Insert(++beginIdx, slot);
			}
		}

		private bool GenerateDailyOffers()
		{
			// or building was already constructed to display trade center
			if (The.Progress.IsResourceExchangeBuildingConstructed() || The.Progress.IsPurchased(Purchases.AbilityResourceExchange))
			{
				// A set is generated when none exists yet or ExchangeDialog allows a new one, and
				// it is saved at once so the new offers persist.
				if (The.Progress.SellOffers == null || ExchangeDialog.CanGenerateOffers)
				{
					    The.Progress.SellOffers = ExchangeDialog.GenerateOffers();
					    The.ApplicationData.Save();
					    return true;
				}
			}
			
			return false;
		}

		public override void AddCheats(RainbowDash.Section pageSection, System.Action cheatReopen)
		{
			pageSection.Item("Reset daily offers upgrade", () =>
			{
				The.Progress.UpgradeSellOffersCount = false;
				The.ApplicationData.Save();
				cheatReopen();
			});
			pageSection.Item("Reset trade center upgrade", () =>
			{
				// Removes both unlock routes, the purchase and the Sydney exchange building, so
				// the page falls back to the buy-trade-center layout.
				The.Progress.PermanentPurchases.Remove(Purchases.AbilityResourceExchange);
				The.Progress.GetCityData(City.Sydney).ResourceBuildings.RemoveAll(rb => rb.Type == ResourceBuildingType.ResourceExchange);
				cheatReopen();
			});
			pageSection.Item("Reset resources page tutorial", () =>
			{
				The.Progress.ResourcesShopTutorialShown = false;
				cheatReopen();
			});
		}
	}
}
