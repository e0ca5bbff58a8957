/*
 * Shows a purchase dialog for the life product with its store price, an optional discount tag and
 * an optional infinite-lives badge. Pressing OK starts a store purchase. The dialog listens to the
 * store's purchase event from construction until Close. When that product's purchase succeeds, it
 * invokes the caller's callback and closes.
 */
using System;
using Lime;
using RainbowDash;
using TravelMatch_Customization;

namespace Match
{
	public class BuyLifeLifter : Dialog
	{
		private Action purchased;

		public BuyLifeLifter(Action purchased) : base("Shell/BuyLifeLifter", "Show", Layer.Dialog, true, City.Sydney, false)
		{
			this.purchased = purchased;
			this.Root["Price"].Text = Purchases.GetPrice(Purchases.AbilityLifeProductId);
			this.Root["BtnOk"].Clicked = new Action(this.Buy);
			this.Root["BtnCancel"].Clicked = new Action(this.Close);
			ShopDeal abilityLifeDeal = The.Config.AbilityLifeDeal;
			if (abilityLifeDeal.IsActive())
			{
				this.Root["WinGroup"].RunAnimation("Deal", null);
				this.Root["DealTag/Discount"].Text = "[44]{0} % Off!".Localize(new object[]
				{
					abilityLifeDeal.PercentOff
				});
			}
			else
			{
				this.Root["WinGroup"].RunAnimation("Def", null);
			}
			int infiniteLivesDurationForLifeLifter = The.Config.InfiniteLivesDurationForLifeLifter;
			this.Root["InfiniteLivesBadge"].Visible = (Toolbox.InfiniteLivesPromoEnabled() && infiniteLivesDurationForLifeLifter > 0);
			// The configured duration is in seconds and is shown in whole hours by integer
			// division, so 7200 shows 2 and 5400 shows 1.
			this.Root["InfiniteLivesBadge/EffectTime"].Text = "[9335]{0} h".Localize(new object[]
			{
				infiniteLivesDurationForLifeLifter / 3600
			});
			((IText)this.Root["InfiniteLivesBadge/EffectTime"]).OverflowMode = TextOverflowMode.Shrink;
			BFGPurchaseManager.ProductPurchased += new ProductPurchasedHandler(this.ProductPurchased);
		}

		private void Buy()
		{
			// A press handled after the dialog has closed must not start a purchase.
			if (IsClosed)
			{
				return;
			}
			BFGPurchaseManager.Purchase(Purchases.AbilityLifeProductId);
		}

		private void ProductPurchased(bool success, string productId, string transactionId, bool restoring)
		{
			if (success && productId == Purchases.AbilityLifeProductId)
			{
				this.purchased.SafeInvoke();
				this.Close();
			}
		}

		public override void Close()
		{
			// Removes the handler the constructor added, so purchase results no longer reach this
			// dialog.
			BFGPurchaseManager.ProductPurchased -= this.ProductPurchased;
			base.Close();
		}
	}
}
