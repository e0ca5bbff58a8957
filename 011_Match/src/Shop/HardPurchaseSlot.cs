/*
 * A real-money product slot whose price text comes from Purchases.GetPrice(ProductId);
 * InitializeTask caches the price widgets that UpdateVisuals later switches between the
 * NotConnected, TryToConnect and Connected states.
 */
using System.Collections.Generic;
using Lime;

namespace Match.Shop
{
	public abstract class HardPurchaseSlot : BasicSlot, IUpdatableSlot
	{
		public abstract string ProductId { get; }

		public abstract OddsInfoDialog.ProductInfo ProductInfo { get; }

		public virtual string Price => Purchases.GetPrice(ProductId);

		public abstract int InfiniteLivesPromoDurationForPurchase { get; }

		private Widget priceGroup;
		private IText priceText;

		protected override IEnumerator<object> InitializeTask()
		{
			priceGroup = Root["PriceGroup"];
			priceText = (IText)priceGroup["Price"];

			SetInfinityLivesPromoBadge();

			yield break;
		}

		public virtual void UpdateVisuals()
		{
			if (!Toolbox.IsNetworkAvailable())
			{
				priceGroup.SwitchAnimation("NotConnected");
				return;
			}

			// With the network present, a blank price leaves the slot in TryToConnect instead of
			// showing an empty label.
			if (Price.IsNullOrWhiteSpace())
			{
				priceGroup.SwitchAnimation("TryToConnect");
				return;
			}

			UpdateVisualsOnConnectedState();
		}

		protected virtual void UpdateVisualsOnConnectedState()
		{
			priceGroup.SwitchAnimation("Connected");
			priceText.Text = Price;
		}

		protected virtual void SetInfinityLivesPromoBadge()
		{
			if (Root.TryFind<Widget>("InfiniteLivesBadge", out var badge))
			{
				// The badge is shown only for a positive duration while the promo is enabled, but
				// its time text is filled either way.
				badge.Visible = InfiniteLivesPromoDurationForPurchase > 0 && Toolbox.InfiniteLivesPromoEnabled();
				badge["EffectTime"].Text = Toolbox.GetFormattedTime(InfiniteLivesPromoDurationForPurchase, false, true, true);
			}
		}
	}
}
