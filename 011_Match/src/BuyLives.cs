/*
 * Offers a lives refill paid in gold, with at most one side offer chosen in the constructor. The
 * Life Lifter deal comes first if it is not yet owned and the shop can open; otherwise the VIP
 * offer if its assets and offer are available; otherwise no side offer. BtnOk starts
 * TryPurchaseTask. With enough gold, Purchased deducts the price, restores lives, saves and
 * reports tracking events. Otherwise it plays a warning and opens the coin shop, or shows a
 * no-internet dialog. Each path that ends the dialog calls Closed with its outcome before Close.
 */
using System.Collections.Generic;
using Lime;
using Match.Events.VIPAccount;

namespace Match
{
	public class BuyLives : Dialog
	{
		/// <summary>
		/// purchasedLifted is true only when the Life Lifter deal completes; refills, VIP
		/// activation and cancel pass false.
		/// </summary>
		public delegate void ClosedDelegate(bool success, bool purchasedLifted);

		public ClosedDelegate Closed;

		readonly City city;

		readonly ScoreUpdater goldCounter;

		readonly int restoreLivesPrice;

		readonly bool isLoseLevel;

		private const string LayoutAni = "AdditionalPurchase";

		private LifeLifterDeal.LifeLifterDealController lifeLifterDeal;

		public BuyLives(City city, bool isLoseLevel) : base("Shell/BuyLives", "Show")
		{
			this.city = city;

			// The configured price may be lowered by a live-ops rule, and this value is used for
			// display, the gold check, the deduction and tracking.
			restoreLivesPrice = The.EventManager.LiveOpsLite.TryApplyRestoreLivesCheaperRule(The.Config.RestoreLivesPrice);
			Root["Price"].Text = $"<coins> </coins>{restoreLivesPrice.Localize()}";

			goldCounter = new ScoreUpdater(Root["OurCoins"]);
			goldCounter.Set(The.Progress.Gold, true);

			Root["CounterGroup"].Visible = false;

			VIPAccountEvent vip = The.EventManager.VIPAccount;
			// The order matters: when the Life Lifter offer qualifies, the VIP offer is not shown
			// even if it is available.
			if (!The.Progress.IsLifeLifterPurchased() && ShopBuilder.CanBeOpened())
			{
				Root.RunAnimation("LifeLifter", LayoutAni);

				lifeLifterDeal = new LifeLifterDeal.LifeLifterDealController(Root["WinAdd"], city, () =>
				{
					Root.RunAnimation("None", LayoutAni);
					
					Closed?.Invoke(success: true, purchasedLifted: true);
					Close();
				});
				lifeLifterDeal.Show();
			}
			else if (vip.IsAssetsAvailable() && vip.IsNeedLivesOfferAvailable)
			{
				Root.RunAnimation("VIP", LayoutAni);

				Widget vipGroup = Root["VipGroup"];
				vipGroup["Slot"].RunAnimation(vip.SpinTheWheelEvent.IsActive() ? "Prolongation" : "Def", "TimeState");
				Events.VIPAccount.InstantRewardInfo.ApplyToWidget(null, Root["InstantRewards"],
					vip.Config.ResourceBoostPercent, vip.Config.ExtraLives);

				vipGroup["Btn"].Clicked += () =>
				{
					// Activation state is captured before the next dialog opens, so its Closed
					// handler can tell whether the VIP event was activated while that dialog was
					// open.
					bool wasActivated = vip.SpinTheWheelEvent.IsActive();
					Events.VIPAccount.IAP.Event evt = vip.IAPEvent;
					Dialog nextDialog;
					if (!wasActivated)
						nextDialog = new Events.VIPAccount.Shop.EventDialog(evt);
					else
						nextDialog = new Events.VIPAccount.SpinTheWheelEvent.RepurchaseDialog(vip.SpinTheWheelEvent);

					nextDialog.Closed += () =>
					{
						// The VIP group is hidden once the event is active and no longer needs to
						// attract attention.
						if (vip.SpinTheWheelEvent.IsActive() && !vip.SpinTheWheelEvent.ShouldAttractAttention)
						{
							vipGroup.Visible = false;
							Root.RunAnimation("None", LayoutAni);
						}

						if (!wasActivated && vip.SpinTheWheelEvent.IsActive())
						{
							// After losing a level, the extra lives are granted here, and the
							// event is flagged so they are treated as added outside its activation
							// flow.
							if (isLoseLevel)
							{
								The.Progress.Lives += vip.Config.ExtraLives;
								vip.SpinTheWheelEvent.Progress.WasLivesIncreasedOutsideActivationFlow = true;
								vip.SpinTheWheelEvent.UnlockLives();
								The.ApplicationData.Save();
							}

							Closed?.Invoke(success: true, purchasedLifted: false);
							Close();
						}
					};
				};
			}
			else
				Root.RunAnimation("None", LayoutAni);

			// The task is advanced immediately so its first step runs in the click.
			Root["BtnOk"].Clicked = () => Root.Tasks.Add(TryPurchaseTask).Advance(0);
			Root["BtnCancel"].Clicked = BtnCancelClick;
		}

		void OpenShop(bool autoBuy)
		{
			ShopBuilder.CheckIfReadyAndContinue(() =>
			{
				CompactShopBuilder.ShowCoinsOrDefault(city, autoBuy ? restoreLivesPrice : 0, (sender, auto) =>
				{
					goldCounter.Set(The.Progress.Gold, true);
					// The shop callback checks auto and the gold balance again. If infinite lives
					// are active, no gold is spent, but the result is still reported as success.
					if (auto && The.Progress.Gold >= restoreLivesPrice)
					{
						if (!The.Progress.InfiniteLives())
							Purchased();
						
						Closed?.Invoke(success: true, purchasedLifted: false);
						Close();
					}
				}, "life_refill");
			});
		}

		void Purchased()
		{
			Root.RunAnimation("Run", "PurchaseAni");

			// Gold is deducted and lives are restored before a single Save persists both.
			The.Progress.Gold -= restoreLivesPrice;
			The.Progress.RestoreLives();
			The.ApplicationData.Save();
			FireBuyLivesEvent();
		}

		void FireBuyLivesEvent()
		{
			DataTracking.FireEventSpendGold(restoreLivesPrice, "life_refill", city, "");
			EconomyTracker.NewEvent("port", EconomyTracker.EconomyEventType.CustomEvent, new Resources { Gold = -restoreLivesPrice }, city, The.Progress);
		}

		public override void Close(string animation)
		{
			// The deal controller is disposed on every close path, including the one it triggers
			// itself.
			lifeLifterDeal?.Dispose();
			lifeLifterDeal = null;

			base.Close(animation);
		}

		IEnumerator<object> TryPurchaseTask()
		{
			if (The.Progress.Gold < restoreLivesPrice)
			{
				// The world is locked only while the warning animation plays.
				using (new LockingFrame(The.World, nameof(TryPurchaseTask)))
				{
					yield return Root.RunAnimation("NotEnoughAni", "NotEnoughAni");
				}

				// With network, the shop is asked to auto-buy the refill price and this dialog
				// stays open until the shop callback closes it. Without network, the task ends
				// after the no-internet dialog and leaves this dialog open.
				if (Toolbox.IsNetworkAvailable())
				{
					OpenShop(true);
				}
				else
				{
					NoInternetConnectionDialog dlg = new NoInternetConnectionDialog();
					yield return dlg.WaitForDisappear();
				}
			}
			else
			{
				Purchased();

				Closed?.Invoke(success: true, purchasedLifted: false);
				Close();
			}
		}

		void BtnCancelClick()
		{
			Closed?.Invoke(success: false, purchasedLifted: false);

			Close();
		}

		public override GoldBar GetGoldBar()
		{
			var r = Root["CoinsBalance/Coins"];
			// The counter follows delivered gold, and "Collected" is started only when the icon's
			// default animation is idle, so a running one is not restarted.
			return new GoldBar { Icon = r, AmountUpdater = delegate(int amount) { goldCounter.Set(amount); }, ItemDeliveryHandler =
				delegate
				{
					if (!r.DefaultAnimation.IsRunning)
						r.RunAnimation("Collected");
				} };
		}

		protected override bool HandleAndroidBackButton()
		{
			BtnCancelClick();
			return true;
		}
	}
}
