/*
 * Builds the pearl shop page from the island event's pearl offers, with one PearlsPackSlot per
 * configured offer. When shop-offer tracking is enabled, each slot's short product id and price
 * are also recorded in infoAboutIAPs as the slots are created.
 */
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;
using Match.Components;
using static Match.DataTracking;
using Match.Shop.Pearls;
using Newtonsoft.Json;

namespace Match.Shop;

public class PearlsPage : Page
{
    public override ShopPages PageType => ShopPages.Pearls;
    public override IEnumerable<ResourceType> ResourceTypes => new[] { ResourceType.Pearls };

    /// <summary>
    /// Read once, when the page is constructed, so the page keeps using the event instance that was
    /// current at that moment.
    /// </summary>
    private BuildYourIsland.BuildYourIsland Event = The.EventManager.BuildYourIsland;

    public PearlsPage(ShopDialog shop, EventQueue eventQueue) : base(shop, eventQueue) { }

    /// <summary>
    /// Runs lazily: slots are built and tracking entries added only while the caller enumerates the
    /// result, once per enumeration.
    /// </summary>
    protected override IEnumerable<BasicSlot> CreateSlots()
    {
        for (var i = 0; i < Event.Config.PearlOffers.Length; i++)
        {
            var slot = new PearlsPackSlot(i, eventQueue);
            if (The.Config.TrackingShopOffersEnabled)
            {
                var shortId = Purchases.GetShortId(slot.ProductId);
                var shopOfferTrackingInfo = new ShopOfferDataTrackingInfo(shortId, slot.Price);
                infoAboutIAPs.Add(shopOfferTrackingInfo);
            }
            yield return slot;
        }
    }
}
