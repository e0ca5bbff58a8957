/*
 * Groups a price tooltip's animations and price text. The constructor builds the not-enough,
 * show/hide and currency animations, and starts the tooltip hidden. SetPrice only fills the
 * localized price argument.
 */
using Lime;
using Match.BuildYourIsland.Animations;
using Match.BuildYourIsland.IslandMap.Interface.SidePanel;

namespace Match.BuildYourIsland.IslandMap.Interface.ReskinMenu
{
	public class PriceTooltip
	{
		public Widget Root { get; }
		public NotEnoughTickets NotEnoughAni { get; }
		public ShowHide ShowHideAni { get; }
		public SimpleStateAnimation<Currency> CurrencyAni { get; }
		private IText priceText;

		public PriceTooltip(Widget root)
		{
			Root = root;
			NotEnoughAni = new NotEnoughTickets(Root);
			ShowHideAni = new ShowHide(Root);
			CurrencyAni = new(Root.Animations.Find("Currency"));
			priceText = (IText)Root["PriceText"];
			ShowHideAni.Hide(instant: true);
		}

		public void SetPrice(int price)
		{
			// The price is passed as a plain string, without digit grouping.
			priceText.SetLocalizeArguments(price.ToString());
		}

		/// <summary>
		/// The state type for CurrencyAni.
		/// </summary>
		public enum Currency
		{
			Tickets,
			Pearls,
			Coins,
			Skies,
		}
	}
}
