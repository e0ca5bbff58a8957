/*
 * Event types that pages and slots post to the shop's EventQueue; the Instanced ones are used
 * through one shared Instance, while the others carry a value such as a page, a slot, an offer
 * model or a resource type.
 */
using Match.Components;
using Match.Shop.Resources;
using Match.Shop.Upgrades;
using Match.Events;
using Match.BuildYourIsland;

namespace Match.Shop
{
	public class PageChangeRequest : BasicEvent<Page> { }
	public class CloseShopRequest : BasicEventInstanced<CloseShopRequest> { }
	public class OddsRequest : BasicEventInstanced<OddsRequest> { }
	public class ScrollToResourceRequest : BasicEvent
	{
		public ResourceType ResourceType;
		public bool Instantly;
	}

	public class SlotClicked<T> : BasicEvent<T>, IOfferRemovalSkipper, ISlotClicked where T : BasicSlot
	{
		/// <summary>
		/// The cast holds because T is constrained to BasicSlot.
		/// </summary>
		public BasicSlot Slot => (BasicSlot)Value;
	}

	public class ResourceClicked : BasicEvent<ResourceType> { }

	public class BoosterPackSlotExpired : BasicEvent<BoosterPackSlot> { }


	public class MultiplierIncreaseClicked : BasicEvent<ResourcesSlot> { }
	public class MultiplierDecreaseClicked : BasicEvent<ResourcesSlot> { }

	public class DailyOffersRegenerated : BasicEventInstanced<DailyOffersRegenerated> { }
	public class AdMonOffersRegenerated : BasicEventInstanced<AdMonOffersRegenerated> { }

	public class GreenGemToggleClicked : BasicEvent<GreenGemSlot> { }
	public class SpecialOfferExpired : BasicEvent<EconomyManager.SpecialOfferModel> { }
	public class SpecialOfferAvailable : BasicEvent<EconomyManager.SpecialOfferModel> { }
}
