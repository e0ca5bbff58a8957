/*
 * Runs the out-of-lives dialog. A LiveButtonsController wires the buy-lives, friends, extra-lives
 * and rewarded-video paths, and an optional VIP offer is shown beside them. Each path that grants
 * lives closes the dialog. The constructor subscribes to BFGPurchaseManager.ProductPurchased and
 * the Close override unsubscribes, so exits must go through Close. Callers use Show, which
 * attaches the closed callback and the wheel-of-fortune handler after construction.
 */
using System;
using Lime;
using Match.Events.VIPAccount;
using System.Linq;

namespace Match
{
	public class NeedLives : Dialog
	{
		private const string DataTrackingLocation = "need_lives";
		readonly City city;
		private readonly LiveButtonsController liveButtonsController;
		readonly bool isLoseLevel;
		/// <summary>
		/// Sampled once when the dialog opens, so a later purchase result can be weighed against
		/// whether the trial offer existed at that moment.
		/// </summary>
		readonly bool wasTrialLifeLifterOfferAvailable;
		/// <summary>
		/// Set by the object initializer in Show, so it is still null while the constructor runs;
		/// only the buy-lives callback reads it.
		/// </summary>
		Action woFHandler;

		private NeedLives(City city, string levelTitle, int tierIndex, bool isLoseLevel = false) : base("Shell/NeedLives", "Show")
		{
			// Removed again in Close; the event is static, so a missed unsubscribe keeps this
			// dialog reachable and reacting to later purchases.
			BFGPurchaseManager.ProductPurchased += ProductPurchased;
			wasTrialLifeLifterOfferAvailable = The.EventManager.TrialLifeLifter.IsOfferAvailable();

			this.city = city;
			this.isLoseLevel = isLoseLevel;

			liveButtonsController = new LiveButtonsController(Root["Win"], isLoseLevel, city, levelTitle, tierIndex);
			liveButtonsController.Setup(BtnBuyLivesClick, () =>
			{
				LiveButtonsController.BtnFriendsClicked(SocialManager.LoginPlacement.NeedLives, DataTrackingLocation, city, Close);
			}, () =>
			{
				var livesBoostEvent = The.EventManager.ExtraLivesBoostEvent;
				// If the life lifter is already owned or there is no network, only the store
				// screen opens; otherwise the increase-lives dialog opens, which can also sell the
				// life lifter.
				if (The.Progress.IsLifeLifterPurchased() || !Toolbox.IsNetworkAvailable())
				{
					new ExtraLives.StoreScreenDialog(livesBoostEvent, city, true)
					{
						OnPurchased = () =>
						{
							if (isLoseLevel)
							{
								livesBoostEvent.SatisfyUserAttractionRequest();
							}
							Close();
						},
						DataTrackingLocation = DataTrackingLocation
					};
					return;
				}
				new ExtraLives.IncreaseLivesDialog(livesBoostEvent, city, true)
				{
					OnPurchased = () =>
					{
						if (isLoseLevel)
						{
							livesBoostEvent.SatisfyUserAttractionRequest();
						}
						Close();
					},
					OnLifeLifterPurchased = Close,
					DataTrackingLocation = DataTrackingLocation
				};
			}, () =>
			{
				LiveButtonsController.BtnRewardedVideoClicked(city, (int addLives) => Close());
			});

			var animationName = "Default";
			Root["BtnCancel"].Clicked = BtnCancelClick;

			var vip = The.EventManager.VIPAccount;
			if (vip.IsAssetsAvailable() && vip.IsNeedLivesOfferAvailable)
			{
				var vipGroup = Root["VipGroup"];
				vipGroup.Visible = true;
				vipGroup["Slot"].RunAnimation(vip.SpinTheWheelEvent.IsActive() ? "Prolongation" : "Def", "TimeState");

				var eRewards = vip.Config.ResourceBoostPercent;
				var extraLives = vip.Config.ExtraLives;
				InstantRewardInfo.ApplyToWidget(null, Root["InstantRewards"], eRewards, extraLives);
				vipGroup["Btn"].Clicked += () =>
				{
					var wasActivated = vip.SpinTheWheelEvent.IsActive();
					var event_ = vip.IAPEvent;
					// Before activation the button sells the VIP event; once spin-the-wheel is
					// active it offers a repurchase instead.
					var dialog = !wasActivated
						? new Events.VIPAccount.Shop.EventDialog(event_) as Dialog
						: new Events.VIPAccount.SpinTheWheelEvent.RepurchaseDialog(vip.SpinTheWheelEvent);
					dialog.Closed += () =>
					{
						if (vip.SpinTheWheelEvent.IsActive() && !vip.SpinTheWheelEvent.ShouldAttractAttention)
						{
							vipGroup.Visible = false;
						}
                        // The state captured before the dialog opened is compared with the state
                        // after it closed, so lives are granted and this dialog closed only when
                        // activation happened in that purchase dialog.
                        if (!wasActivated && vip.SpinTheWheelEvent.IsActive())
                        {
                            GiveExtraLivesIfLevelLose();
                            Close((string)null);
                        }
                    };
				};
				animationName = "VIP";
			}
			Root.RunAnimation(animationName, "State");
            return;

            void GiveExtraLivesIfLevelLose()
            {
                // Outside a lost level nothing is granted. On a loss, the VIP extra lives are
                // added and flagged as given outside the activation flow, and the data is saved at
                // once.
                if (!isLoseLevel) return;
                The.Progress.Lives += vip.Config.ExtraLives;
                vip.SpinTheWheelEvent.Progress.WasLivesIncreasedOutsideActivationFlow = true;
                vip.SpinTheWheelEvent.UnlockLives();
                The.ApplicationData.Save();
            }
		}

		void ProductPurchased(bool isSuccess, string productId, string transactionId, bool restoring = false)
		{
			if (Purchases.GetTrialLifeLifterDiscountIds().Contains(productId) || productId == Purchases.AbilityLifeProductId)
			{
				// A successful purchase on a lost level requests the purchase animation now.
				// Otherwise handling is deferred, but only if the trial offer was available when
				// this dialog opened.
				if (isLoseLevel && isSuccess)
				{
					The.EventManager.TrialLifeLifter.SatisfyPurchaseAnimationRequest();
				}
				else
				{
					The.EventManager.TrialLifeLifter.Progress.PurchaseHandleRequested = wasTrialLifeLifterOfferAvailable;
				}
			}
		}

		protected override bool HandleAndroidBackButton()
		{
			BtnCancelClick();
			return true;
		}

		void BtnBuyLivesClick()
		{
			Root["WinGroup"].RunAnimation("Hide");
			new BuyLives(city, isLoseLevel).Closed = (success, lifterPurchased) =>
			{
				var vip = The.EventManager.VIPAccount;
				if (vip.SpinTheWheelEvent.IsActive() && !vip.SpinTheWheelEvent.ShouldAttractAttention)
				{
					Root["VipGroup"].Visible = false;
				}
				// Success closes the dialog, first invoking the wheel-of-fortune handler if a life
				// lifter was bought and the wheel will appear. Failure re-shows the win group
				// unless the dialog was closed meanwhile.
				if (success)
				{
					if (lifterPurchased && WheelOfFortuneFree.WheelIsGoingToShowUp)
					{
						woFHandler?.Invoke();
					}
					Close();
				}
				else if (!IsClosed)
				{
					Root["WinGroup"].RunAnimation("Show");
				}
			};
		}

		void BtnCancelClick()
		{
			// A close with zero lives is logged under its own placement, so it can be told apart
			// from an ordinary dismissal.
			if (The.Progress.Lives == 0)
			{
				Toolbox.LogCustomPlacement("need_lives_closed_with_zero_lives");
			}
			else
			{
				Toolbox.LogCustomPlacement(DataTrackingLocation);
			}
			Close();
		}

		public override void Close()
		{
			BFGPurchaseManager.ProductPurchased -= ProductPurchased;
			base.Close();
		}

		public static Dialog Show(City city, Action closed, Action woFHandler = null, bool isLoseLevel = false, string levelTitle = null, int tierIndex = -1)
		{
			var dialog = new NeedLives(city, levelTitle, tierIndex, isLoseLevel) {woFHandler = woFHandler};
			dialog.Closed += closed;
			return dialog;
		}
	}
}
