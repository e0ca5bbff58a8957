/*
 * Builds the Vouchers tab from four voucher packs, 0 to 3, recording each pack's short product id
 * and price when tracking is enabled; GetVouchersPackAmount reads the pack sizes from config.
 */
using System.Collections;
using System.Collections.Generic;
using Match.Components;
using Match.Shop.Vouchers;
using Match.Events;
using Match.BuildYourIsland;

namespace Match.Shop
{
	public class VouchersPage : Page
	{
		public override ShopPages PageType => ShopPages.Vouchers;
		
		public override IEnumerable<ResourceType> ResourceTypes => new[] { ResourceType.Vouchers };

		public VouchersPage(ShopDialog shop, EventQueue eventQueue) : base(shop, eventQueue) { }

		protected override IEnumerable<BasicSlot> CreateSlots()
		{
			for (int pack = 0; pack < 4; pack++)
			{
				var slot = new VouchersSlot(pack, eventQueue);
				// for all iap slots fire an event that shows offer details
				if (The.Config.TrackingShopOffersEnabled)
				{
					var info = new ShopOfferDataTrackingInfo(Purchases.GetShortId(slot.ProductId), slot.Price);
					infoAboutIAPs.Add(info);
				}
				yield return slot;
			}
		}

		public static int GetVouchersPackAmount(int pack)
		{
			var amounts = The.Config.ShopVoucherPackAmounts;
			// Indices past the end of the configured array give 0; with three amounts, pack 3
			// returns 0.
			return pack >= amounts.Length ? 0 : amounts[pack];
		}
	}
}
