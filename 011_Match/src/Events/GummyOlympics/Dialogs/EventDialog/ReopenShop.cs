/*
 * An event that carries which shop page to reopen.
 */
using Match.BuildYourIsland;
using Yuzu;

namespace Match.Events.GummyOlympics.Dialogs.EventDialog
{
	public class ReopenShop : BasicEvent
	{
		/// <summary>
		/// Yuzu treats this member as required when it is serialized.
		/// </summary>
		[YuzuRequired]
		public ShopPages ShopPage { get; }

		public ReopenShop(ShopPages shopPage)
		{
			ShopPage = shopPage;
		}
	}
}
