/*
 * Ticket shop page that builds its slot list from the island event's economy state and keeps it
 * current while open. Setup starts an offers tracker whose callbacks enqueue events when daily or
 * ad offers regenerate or when special offers appear or expire, and Update advances that tracker
 * each frame. CreateSlots sets the initial order, and the Populate tasks insert newly made slots
 * at their place in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Advertisement;
using Match.BuildYourIsland;
using static Match.BuildYourIsland.EconomyManager;
using Match.BuildYourIsland.TicketMania;
using Match.Components;
using Match.Tutorial;
using RainbowDash;

namespace Match.Shop.Tickets
{
	public class TicketsPage : Page
	{
		public override ShopPages PageType => ShopPages.Tickets;
		public override IEnumerable<ResourceType> ResourceTypes => new[] { ResourceType.Coins, ResourceType.Vouchers, ResourceType.Tickets };
		public new TicketsPageBookmark Bookmark => (TicketsPageBookmark)base.Bookmark;

		private BuildYourIsland.BuildYourIsland @event = The.EventManager.BuildYourIsland;
		/// <summary>
		/// Null until Setup runs, which is why Update advances it with a null check.
		/// </summary>
		private Task trackerTask;

		public TicketsPage(ShopDialog shop, EventQueue eventQueue) : base(shop, eventQueue)
		{
		}

		public override void Setup()
		{
			shopDialog.ResourceBar.Components[ResourceType.Vouchers].MakeClickable(() => {
				eventQueue.Enqueue(new ResourceClicked {Value = ResourceType.Vouchers});
			});
		
			
			trackerTask = new Task(@event.EconomyManager.OffersTrackerTask(@event.Model, () => {
				eventQueue.Enqueue(BasicEventInstanced<DailyOffersRegenerated>.Instance);
			}, () => {
				eventQueue.Enqueue(BasicEventInstanced<AdMonOffersRegenerated>.Instance);
			}, (offer) => {
				eventQueue.Enqueue(new SpecialOfferAvailable { Value = offer });
			}, (offer) => {
				eventQueue.Enqueue(new SpecialOfferExpired { Value = offer });
			}));
		}

		protected override void Update()
		{
			base.Update();
			trackerTask?.Advance(Task.Current.Delta);
		}

		/// <summary>
		/// Order: special offers, golden offer and coming-soon info, then a separator only if any
		/// of those produced a slot, then ad offers, daily offers, the upgrade slot when daily
		/// offers are not extended, and the info slot last. The Populate tasks rely on this order
		/// to find their insert points.
		/// </summary>
		protected override IEnumerable<BasicSlot> CreateSlots()
		{
			var anySlotMade = false;
			
			foreach(var slot in MakeSpecialOfferSlots(@event.EconomyManager.GetAvailiableSpecialOffers())) {
				yield return slot;
				anySlotMade = true;
			}
			
			if (@event.TicketMania.IsGoldenOfferActive()) {
				if (@event.TicketMania.Config.GoldenOfferPurchaseType == GoldenOfferPurchaseType.IAP) {
					yield return new GoldenOfferIAPSlot(eventQueue);
				} else {
					yield return new GoldenOfferPearlsSlot(eventQueue);
				}
				anySlotMade = true;
			}
			
			if (@event.TicketMania.IsComingSoon()) {
				yield return new TicketManiaInfoSlot(@event.TicketMania);
				anySlotMade = true;
			}

			if (anySlotMade) {
				yield return new SeparatorSlot();
			}

			foreach(var slot in MakeAdMonOfferSlots()) {
				yield return slot;
			}

			foreach(var slot in MakeDailyOfferSlots()) {
				yield return slot;
			}

			if(!@event.EconomyManager.HasExtendedDailyOffers) {
				yield return new DailyOffersUpgradeSlot(@event, eventQueue);
			}

			yield return new DailyOffersInfoSlot(@event, eventQueue);
		}

		IEnumerable<BasicOfferSlot> MakeAdMonOfferSlots()
		{
			var offers = @event.EconomyManager.GetAvailiableAdMonOffers();

			// Largest ticket offers come first.
			foreach(var offer in offers.OrderByDescending(o => o.Tickets)) {
				yield return new AdMonOfferSlot(offer, eventQueue);
			}
		}

		IEnumerable<BasicOfferSlot> MakeDailyOfferSlots()
		{
			var offers = @event.EconomyManager.GetAvailiableDailyOffers(@event.Model);

			// Sorted by Resource in descending order; any model other than a vouchers or gold
			// offer throws NotImplementedException.
			foreach(var offer in offers.OrderByDescending(o => o.Resource)) {
				if(offer is DailyOfferVouchersModel vouchersOffer) {
					yield return new DailyVouchersOfferSlot(vouchersOffer, eventQueue);
				} else if(offer is DailyOfferGoldModel goldOffer) {
					yield return new DailyGoldOfferSlot(goldOffer, eventQueue);
				} else {
					throw new NotImplementedException();
				}
			}
		}

		IEnumerable<BasicOfferSlot> MakeSpecialOfferSlots(IEnumerable<SpecialOfferModel> specialOffers)
		{
			foreach(var offer in specialOffers) {
				yield return new SpecialVouchersOfferSlot(offer, eventQueue);
			}
		}

		public IEnumerator<object> PopulateAdMonOffersSlotsTask()
		{
			// Ad slots go right after the separator: with the separator at index 3 they land at 4,
			// 5 and onward, and with no separator they start at 0.
			int beginIdx = Slots.OfType<SeparatorSlot>().FirstOrDefault() is {} separatorSlot ? slotScrollView.IndexOf(separatorSlot) : -1;
			var slots = MakeAdMonOfferSlots().ToArray();

			// All slots finish loading before the first insert.
			yield return BasicSlot.LoadBatchAsyncTask(slots);

			foreach(var slot in slots) {
				yield return InsertSlotTask(++beginIdx, slot);
			}
		}

		public IEnumerator<object> PopulateDailyOffersSlotsTask()
		{
			// Daily slots follow the last ad slot, or the separator when no ad slots exist.
			int beginIdx = Slots.OfType<AdMonOfferSlot>().LastOrDefault() is {} lastAdMonOfferSlot
				? slotScrollView.IndexOf(lastAdMonOfferSlot)
				: slotScrollView.IndexOf(Slots.OfType<SeparatorSlot>().FirstOrDefault());

			var slots = MakeDailyOfferSlots().ToArray();

			yield return BasicSlot.LoadBatchAsyncTask(slots);

			foreach(var slot in slots) {
				// Doing roots insert for avoid activating of slot lifecycle
				slotScrollView.Insert(++beginIdx, slot);
			}
		}

		public IEnumerator<object> PopulateSpecialOffersSlotsTask(IEnumerable<SpecialOfferModel> specialOffers)
		{
			// New special slots follow the last existing one; when none exists the index is -1, so
			// they start at 0 and a separator is appended after them, matching CreateSlots. For
			// two offers that gives slots at 0 and 1 and the separator at 2.
			int beginIdx = slotScrollView.IndexOf(Slots.OfType<SpecialVouchersOfferSlot>().LastOrDefault());
			bool needInsertSeparator = beginIdx == -1;
			var slots = MakeSpecialOfferSlots(specialOffers).Cast<BasicSlot>().ToList();

			if (needInsertSeparator) {
				slots.Add(new SeparatorSlot());
			}

			yield return BasicSlot.LoadBatchAsyncTask(slots.ToArray());

			foreach(var slot in slots) {
				// Doing roots insert for avoid activating of slot lifecycle
				slotScrollView.Insert(++beginIdx, slot);
			}
		}

		public override void AddCheats(Section pageSection, Action cheatReopen)
		{
			// Cheat entries come from the island event.
			@event.AddOffersCheats(pageSection, cheatReopen);
		}
	}
}
