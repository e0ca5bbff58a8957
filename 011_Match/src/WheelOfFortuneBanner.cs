/*
 * Drives the free-spin banner per shop page: Enabled is fixed at construction, and ChangePage
 * shows the banner only on certain pages while recording in visible whether it is shown, for the
 * dialog's layout.
 */
using System;
using Lime;

namespace Match
{
	public class WheelOfFortuneBanner
	{
		public event Action OddsRequested;

		public bool Enabled { get; }
		private readonly Widget root;
		private bool visible;

		public WheelOfFortuneBanner(Widget wofWidget)
		{
			root = wofWidget;
			Enabled = Toolbox.ShouldShowFreeSpin();
			root["BtnOddsTip"].Clicked = () => OddsRequested?.Invoke();
		}

		public bool IsVisible()
		{
			return visible;
		}

		public void ChangePage(ShopPages page)
		{
			switch (page) {
				case ShopPages.Coins:
				// Resources qualifies only while the player has no trade center; otherwise it
				// falls to the hidden default.
				case ShopPages.Resources when !The.Progress.HasTradeCenter():
				case ShopPages.Vouchers:
				case ShopPages.Pearls:
					root.RunAnimation(Enabled ? "Shown" : "Hidden");
					visible = Enabled;
					break;
				default:
					root.RunAnimation("Hidden");
					visible = false;
					break;
			}

			// The Resources page selects the ResourcesPage text content and plays Def; every other
			// page plays Flip.
			if (page == ShopPages.Resources) {
				root["FreeGiftBanner/PromoTitleGroup"].RunAnimation($"{page}Page", "TextContent");
				root["FreeGiftBanner/PromoTitleGroup"].RunAnimation("Def");
			} else {
				root["FreeGiftBanner/PromoTitleGroup"].RunAnimation("Flip");
			}
		}
	}
}
