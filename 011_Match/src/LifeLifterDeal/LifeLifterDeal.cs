/*
 * Chooses how the Life Lifter offer is priced and fills a UI slot with it. BuildProvider picks a
 * shop-deal, trial or no-discount provider from config and trial state. The controller reads
 * price, old price and percent off from that provider the first time the slot is shown, wires the
 * buy button and subscribes to BFGPurchaseManager.ProductPurchased. The purchase callback can only
 * fire after Show has run, and Dispose removes the subscription only if that setup happened.
 */
using System;
using Lime;

namespace Match.LifeLifterDeal
{
	public interface ILifeLifterDealDiscountProvider
	{
		string ProductId { get; }
		string Price { get; }
		string PercentOff { get; }
		bool HasDiscount { get; }
		string OldPrice { get; }

		ShopDeal GetDeal();

		/// <summary>
		/// Order matters: an active ability-life shop deal wins over any trial discount. The trial
		/// branch is taken when the trial says to show a discount, when its offer duration is zero,
		/// or when the after-event discount is not yet handled and now lies inside its unlock range
		/// (&amp;&amp; binds tighter than ||).
		/// </summary>
		static ILifeLifterDealDiscountProvider BuildProvider()
		{
			var trialLifeLifter = The.EventManager.TrialLifeLifter;
			if (The.Config.AbilityLifeDeal.IsActive())
			{
				return new LifeLifterShopDealDiscountProvider();
			}
			else if (trialLifeLifter.ShouldDisplayDiscount()
				|| (trialLifeLifter.Config.TrialOfferDuration.TotalSeconds == 0
					|| !trialLifeLifter.Progress.AfterEventDiscountEndedHandled
					&& trialLifeLifter.Progress.AfterEventDiscountEndedUnlockRange.IsEffectiveInclusive(TimeServer.GetTime())))
			{
				// Its constructor throws InvalidDiscountDataException if the trial can't supply
				// both a shop deal and discount data.
				return new LifeLifterTrialDiscountProvider();
			}
			else
			{
				return new LifeLifterDealNoDiscountProvider();
			}
		}
	}

	public class LifeLifterDealController : IDisposable
	{
		private readonly City city;
		private readonly Widget slot;
		private readonly Action onPurchased;
		private readonly ILifeLifterDealDiscountProvider discountProvider;
		private bool initialized = false;
		private readonly bool isWofEnabled;

		public LifeLifterDealController(Widget slot, City city, Action onPurchased)
		{
			var infiniteLivesPromoEnabled = Toolbox.InfiniteLivesPromoEnabled();
			// During the infinite-lives promo, the wheel also needs
			// WheelOfFortuneForIAPDuringInfiniteLivesPromoEnabled to be nonzero, and
			// NewCiapWoFDialog is always required.
			isWofEnabled = (!infiniteLivesPromoEnabled || The.Config.WheelOfFortuneForIAPDuringInfiniteLivesPromoEnabled != 0) && The.Config.NewCiapWoFDialog;
			// isWofEnabled already implies NewCiapWoFDialog, so GroupB is picked exactly when the
			// wheel is enabled.
			this.slot = slot[The.Config.NewCiapWoFDialog && isWofEnabled ? "GroupB" : "GroupA"];
			this.slot.Visible = true;
			this.city = city;
			this.onPurchased = onPurchased;
			discountProvider = ILifeLifterDealDiscountProvider.BuildProvider();
		}

		public void Show()
		{
			// Setup runs once, and later calls only make the slot visible again.
			if (!initialized)
			{
				SetupAbilityLifeSlot();
			}
			slot.Visible = true;
		}

		public void Hide()
		{
			slot.Visible = false;
		}

		private void SetupAbilityLifeSlot()
		{
			slot["Price"].Text = discountProvider.Price;

			if (discountProvider.HasDiscount)
			{
				// With a discount, a non-blank old price plays "Discount" and a blank one plays
				// "Deal"; without a discount, "Def" plays.
				if (!discountProvider.OldPrice.IsNullOrWhiteSpace())
				{
					slot["OldPrice"].Text = discountProvider.OldPrice;
					slot.RunAnimation("Discount");
				}
				else
				{
					slot.RunAnimation("Deal");
				}

				var discountText = ((IText)slot["Discount"]);
				discountText.Text = "[44]{0} % Off!";
				discountText.SetLocalizeArguments(discountProvider.PercentOff);
			}
			else
			{
				slot.RunAnimation("Def");
			}

			slot["Btn"].Clicked = () =>
			{
				// Taps do nothing once Life Lifter is owned, and with no network a no-connection
				// dialog opens instead of a purchase.
				if (!The.Progress.IsLifeLifterPurchased())
				{
					if (Toolbox.IsNetworkAvailable())
					{
						Purchases.StartPurchase(discountProvider.ProductId, city);
					}
					else
					{
						new NoInternetConnectionDialog(Layer.Alert);
					}
				}
			};

			if (isWofEnabled)
			{
				slot["BtnOddsTip"].Clicked += () => new OddsInfoDialog(new OddsInfoDialog.ProductInfo(Purchases.AbilityLifeProductId, "[14045]Life Lifter", "LifeLifter"));
			}

			var infiniteLivesDurationForLifeLifter = The.Config.InfiniteLivesDurationForLifeLifter;
			slot["InfiniteLivesBadge"].Visible = Toolbox.InfiniteLivesPromoEnabled() && infiniteLivesDurationForLifeLifter > 0;
			var effectTime = ((IText)slot["InfiniteLivesBadge/EffectTime"]);
			effectTime.Text = "[9335]{0} h";
			// Converts the duration to hours for display, so 7200 shows as 2.
			effectTime.SetLocalizeArguments((infiniteLivesDurationForLifeLifter / 3600).ToString());

			((IText)slot["Discount"]).OverflowMode = TextOverflowMode.Minify;
			if (Lime.Application.CurrentLanguage == "RU")
			{
				((IText)slot["DescriptionTextPortrait"]).OverflowMode = TextOverflowMode.Minify;
			}

			BFGPurchaseManager.ProductPurchased += PurchaseHandler;
			initialized = true;
		}

		private void PurchaseHandler(bool success, string id, string transactionId, bool restoring)
		{
			// Only a successful purchase of the provider's own product id calls onPurchased; a
			// trial provider may use an id other than AbilityLifeProductId.
			if (success && id == (string)discountProvider.ProductId)
			{
				onPurchased?.Invoke();
			}
		}

		public void Dispose()
		{
			// The flag limits unsubscribing to controllers whose Show actually subscribed.
			if (initialized)
			{
				BFGPurchaseManager.ProductPurchased -= PurchaseHandler;
				initialized = false;
			}
		}
	}

	public abstract class LifeLifterDealDiscountProviderBase : ILifeLifterDealDiscountProvider
	{
		/// <summary>
		/// Price follows ProductId, so a subclass that overrides ProductId also changes the
		/// displayed price.
		/// </summary>
		public string Price => Purchases.GetPrice(ProductId);
		public virtual string ProductId => Purchases.AbilityLifeProductId;
		public abstract string PercentOff { get; }
		public virtual bool HasDiscount => true;
		public virtual string OldPrice => null;

		public virtual ShopDeal GetDeal() => default(ShopDeal);
	}

	public class LifeLifterDealNoDiscountProvider : LifeLifterDealDiscountProviderBase
	{
		public override string PercentOff => "";
		public override bool HasDiscount => false;
	}

	public class LifeLifterShopDealDiscountProvider : LifeLifterDealDiscountProviderBase
	{
		public override string PercentOff => GetDeal().PercentOff.ToString();
		public override ShopDeal GetDeal() => The.Config.AbilityLifeDeal;
	}

	public class LifeLifterTrialDiscountProvider : LifeLifterDealDiscountProviderBase
	{
		private readonly TrialLifeLifter.TrialLifeLifter.DiscountData discountData;
		private readonly ShopDeal deal;

		public LifeLifterTrialDiscountProvider()
		{
			var trialLifeLifter = The.EventManager.TrialLifeLifter;
			if (!trialLifeLifter.TryGetShopDeal(out deal)
				|| !trialLifeLifter.TryGetDiscountData(out discountData))
			{
				throw new TrialLifeLifter.TrialLifeLifter.InvalidDiscountDataException();
			}
		}

		public override ShopDeal GetDeal() => deal;
		public override string PercentOff => discountData.Discount.ToString();
		public override string ProductId => discountData.ProductId;
		/// <summary>
		/// The old price is the regular Life Lifter product's price, shown next to the trial
		/// product's price.
		/// </summary>
		public override string OldPrice => Purchases.GetPrice(Purchases.AbilityLifeProductId);
	}
}
