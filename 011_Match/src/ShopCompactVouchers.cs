/*
 * Offers a compact voucher purchase dialog with two consecutive packs: the smallest one that
 * covers a voucher shortfall, and the next one. If it cannot do that, it falls back to the full
 * shop on its vouchers page. The constructor builds both slots, starts a task that retries
 * fetching store prices, and subscribes to the static purchase event. A voucher purchase that
 * covers the need schedules an automatic exit, and the exiting flag stops later clicks and closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RainbowDash;
using Lime;
using Match.Shop;

namespace Match
{
	public class ShopCompactVouchers : Dialog
	{
		/// <summary>
		/// Set the first time Close runs with tracking enabled, so the shop offers event fires at
		/// most once.
		/// </summary>
		private bool wasShopOffersDataTrackingEventFired;

		private readonly int needVouchers;
		private readonly int minPack;
		private readonly City city;
		private readonly Button btnOddsTip;
		private readonly Action<Dialog, bool> onExit;
		private readonly CompactShopOffersDataTracker dataTracker;

		private bool exiting;
		private int oldVouchers;

		protected override float inputActivationDelay { get { return 0.5f; } }

		/// <summary>
		/// The compact dialog is used only when vouchers are needed, context-sensitive voucher IAPs
		/// are allowed and a suitable pack exists; otherwise the full shop opens on the vouchers
		/// page with the same exit callback.
		/// </summary>
		public static Dialog ShowOrDefault(City city, int needVouchers, Action<Dialog, bool> onExit, string attemptedPurchaseItemId = null)
		{
			int minNecessaryPack = GetMinNecessaryPackIndex(needVouchers);
			if (needVouchers > 0 && Toolbox.AllowContextSensitiveIAPs(Toolbox.CSIAPType.Vouchers) && minNecessaryPack != -1)
				return new ShopCompactVouchers(city, onExit, needVouchers, minNecessaryPack, attemptedPurchaseItemId);
			else
				return new ShopBuilder().SetCity(city).SetOnExitAction(onExit).SetRequiredPages(new[] { ShopPages.Vouchers }).SetRequestedPage(ShopPages.Vouchers).Build();
		}

		private readonly string[] packsNames = new string[]
		{
			"[3733]Small Spender!",
			"[3734]Bigger spender!",
			"[3735]Huge Spender!",
			"[3736]Giant Spender!",
		};

		private readonly List<ScoreUpdater> labels = new List<ScoreUpdater>();
		private readonly List<OddsInfoDialog.ProductInfo> productInfos = new List<OddsInfoDialog.ProductInfo> ();
		/// <summary>
		/// Slot number (1 or 2) of the last pack button pressed, or -1; PurchaseHandler reads it to
		/// play that slot's effect.
		/// </summary>
		private int selectedSlot = -1;

		public ShopCompactVouchers(City city, Action<Dialog, bool> onExit, int needVouchers, int minPack, string attemptedPurchaseItemId = null) : base("Shell/ShopCompactVouchersNEW", "Show", Layer.Dialog)
		{
			this.city = city;
			this.needVouchers = needVouchers;
			this.onExit = onExit;
			this.minPack = minPack;

			bool isKOrCN = The.Application.CurrentLanguage == "KR" || The.Application.CurrentLanguage == "CN";

			if (The.Config.TrackingShopOffersEnabled)
			{
				var locationData = new ShopOffersDataTracking.LocationStatData
				{
					City = this.city
				};

				dataTracker = new CompactShopOffersDataTracker(locationData, attemptedPurchaseItemId);
			}

			foreach (var text in Root.DescendantsOf<RichText>("DescriptionText"))
			{
				text.OverflowMode = TextOverflowMode.Ellipsis;
				// Korean and Chinese layouts get 8 extra units of space after the def and name
				// styles in every description.
				if (isKOrCN)
				{
					text.Find<TextStyle>("def").SpaceAfter += 8f;
					text.Find<TextStyle>("name").SpaceAfter += 8f;
				}
			}

			foreach (var widget in Root.DescendantsOf<Frame>("DealTag"))
			{
				widget.Find<SimpleText>("Discount").OverflowMode = TextOverflowMode.Ellipsis;
			}

			foreach (var title in Root.DescendantsOf<SimpleText>("SubTitle"))
			{
				title.OverflowMode = TextOverflowMode.Ellipsis;
			}

			(Root["Title"] as SimpleText).OverflowMode = TextOverflowMode.Ellipsis;

			foreach (var widget in Root.DescendantsOf<Widget>("VouchersAmount"))
			{
				var label = new ScoreUpdater(widget);
				label.Reset(The.Progress.Vouchers);
				labels.Add(label);
			}
			oldVouchers = The.Progress.Vouchers;

			Root["BtnCancel"].Clicked = SafeClose;

			// Check IL promo.
			bool ilPromoActive = Toolbox.InfiniteLivesPromoEnabled() &&
				(The.Config.GetInfiniteLivesDurationForVoucherPack(minPack) > 0 ||
				The.Config.GetInfiniteLivesDurationForVoucherPack(minPack + 1) > 0);

			// The wheel of fortune promo shows when the infinite lives promo is off, or when it is
			// on and the config allows the wheel during it.
			bool showFortunePromo = (Toolbox.InfiniteLivesPromoEnabled() == false ||
				(Toolbox.InfiniteLivesPromoEnabled() && The.Config.WheelOfFortuneForIAPDuringInfiniteLivesPromoEnabled != 0));

			Root["WheelOfFortuneInfiniteLivesPromo"].Visible = ilPromoActive;
			Root["PromoFreeSpin"].Visible = showFortunePromo;

			if (showFortunePromo)
			{
				var oddsButton = Root["PromoFreeSpin/BtnOddsTip"];
				InitializeOddsButton(oddsButton, ilPromoActive);
			}

			SetupVouchersSlot(1, minPack);
			SetupVouchersSlot(2, minPack + 1);

			UpdateVouchersColor();

			Root.Updating += Update;

			// Handle purchases
			BFGPurchaseManager.ProductPurchased += PurchaseHandler;
			Toolbox.LogCustomPlacement("context_iap_vouchers");

			Root.Tasks.Add(PricesWatcher());

			Root.RunAnimation(The.Config.WheelOfFortuneForIAPEnabled == 0 ? "Test" : "Normal", "IAPWheelABtest");
		}

		private void InitializeOddsButton(Widget btnOddsTip, bool infiniteLivesPromoEnabled)
		{
			// The odds button shows only if prize odds are enabled and the wheel is allowed in the
			// current infinite lives promo state; its dialog gets productInfos, filled by
			// SetupVouchersSlot.
			btnOddsTip.Visible =
				The.Config.PrizeOddsForWheelOfFortuneEnabled != 0 &&
				(!infiniteLivesPromoEnabled ||
				infiniteLivesPromoEnabled &&
				The.Config.WheelOfFortuneForIAPDuringInfiniteLivesPromoEnabled != 0);

			btnOddsTip.Clicked = () => new OddsInfoDialog(productInfos);
		}

		/// <summary>
		/// Retries every frame until both slots have a non-blank store price, which then stays
		/// cached in prices. Because of the &amp;&amp;, the second slot is tried only after the
		/// first succeeds. Index i maps to SlotVouchers01 or SlotVouchers02, and a missing slot
		/// widget drops the price so it is fetched again.
		/// </summary>
		IEnumerator<object> PricesWatcher()
		{
			string[] prices = new string[2];

			var updatePrice = new Func<int, int, bool>((i, pack) =>
			{

				if (prices[i] == null)
				{
					prices[i] = Purchases.GetPrice(Purchases.VoucherPacksProductIds[pack]);
					prices[i] = prices[i].IsNullOrWhiteSpace() ? null : prices[i];
					if (prices[i] != null)
					{
						var slot = Root[$"SlotVouchers{i + 1:00}"];
						if (slot == null)
						{
							prices[i] = null;
							return false;
						}
						UpdateSlotPrice(slot, prices[i]);
						return true;
					}
					return false;
				}

				return true;
			});

			while (true)
			{
				if (updatePrice(0, minPack) && updatePrice(1, minPack + 1))
				{
					yield break;
				}

				yield return null;
			}
		}

		/// <summary>
		/// Returns the first pack whose amount plus the balance reaches needVouchers. For example,
		/// with 30 vouchers, a need of 100 and packs of 50, 120 and 300, pack 0 gives 80 and pack 1
		/// gives 150, so 1 is chosen. The next pack is shown too, so if its amount is not positive
		/// the result is -1.
		/// </summary>
		private static int GetMinNecessaryPackIndex(int needVouchers)
		{
			int packIndex = -1;
			int packCount = The.Config.ShopVoucherPackAmounts.Length;
			for (int i = 0; i < packCount; i++)
			{
				int amount = VouchersPage.GetVouchersPackAmount(i);
				if (amount + The.Progress.Vouchers >= needVouchers)
				{
					packIndex = i;
					break;
				}
			}
			if (VouchersPage.GetVouchersPackAmount(packIndex + 1) <= 0)
				packIndex = -1;
			return packIndex;
		}

		/// <summary>
		/// Manual close path; onExit gets false here and true only from ExitAutomatically.
		/// </summary>
		private void SafeClose()
		{
			if (!exiting)
			{
				exiting = true;
				if (onExit != null)
					onExit(this, false);
				Close();
			}
		}

		private void UpdateVouchersColor()
		{
			var enoughVouchers = false;
			// enoughVouchers is true while the balance is still below a positive need, which
			// paints every balance label red; otherwise the labels are white.
			if (needVouchers > 0 && The.Progress.Vouchers < needVouchers)
				enoughVouchers = true;

			foreach (var label in labels)
			{
				label.GetWidget().Color = enoughVouchers ? Color4.Red : Color4.White;
			}
		}

		protected override bool HandleAndroidBackButton()
		{
			SafeClose();
			return true;
		}

		void UpdateSlotFunc(Widget dealTag, string abilityName, Func<ShopDeal> GetDeal)
		{
			var activeDeal = GetDeal().IsActive();
			if (activeDeal)
				dealTag["Discount"].Text = GetDeal().GetLocalizedString();
			dealTag.Visible = activeDeal;
		}

		void UpdateSlotPrice(Widget slot, string price)
		{
			var group = slot["PriceGroup"];
			if (price.IsNullOrWhiteSpace())
			{
				group.RunAnimation("TryToConnect");
				return;
			}
			group.RunAnimation("Connected");
			group["Price"].As<IText>().Text = price;
		}

		private Widget GetOddsSlot(int slotId)
		{
			return Root[$"SlotOdds{slotId:00}"];
		}

		private void SetupVouchersSlot(int slotId, int pack)
		{
			var vouchers = VouchersPage.GetVouchersPackAmount(pack);
			var slot = Root["SlotVouchers0" + slotId];
			var packPurchaseId = Purchases.VoucherPacksProductIds[pack];

			var packPrice = Purchases.GetPrice(packPurchaseId);

			dataTracker?.AddInfoAboutIAP(new ShopOfferDataTrackingInfo(Purchases.GetShortId(packPurchaseId), packPrice));

			UpdateSlotPrice(slot, packPrice);

			int seconds = Toolbox.InfiniteLivesPromoEnabled() ? The.Config.GetInfiniteLivesDurationForVoucherPack(pack) : 0;

			bool ilPromoActive = seconds > 0;

			slot["InfiniteLivesBadge"].Visible = ilPromoActive;
			slot["InfiniteLivesBadge/EffectTime"].Text = Toolbox.GetFormattedTime(seconds, false, true, true);
			slot["InfiniteLivesBadge/EffectTime"].As<IText>().OverflowMode = TextOverflowMode.Ellipsis;

			// The icon group's marker at index pack picks the artwork frame, so the animation
			// needs at least pack + 1 markers.
			slot["IcoGroup"].DefaultAnimation.Frame = slot["IcoGroup"].DefaultAnimation.Markers[pack].Frame;
			slot["DescriptionText"].Text = $"<name>{packsNames[pack].Localize()}</name>\n{vouchers.Localize("N0")}";

			slot["Btn"].Clicked = () =>
			{
				// Clicks are ignored once exiting is set, so no purchase starts while the dialog
				// is leaving.
				if (!exiting)
				{
					dataTracker?.OnSomeOfferClicked();

					selectedSlot = slotId;
					Purchases.StartPurchase(Purchases.VoucherPacksProductIds[pack], city);
				}
			};
			productInfos.Add (new OddsInfoDialog.ProductInfo (Purchases.VoucherPacksProductIds [pack], packsNames [pack], "Vouchers" + (pack + 1)));
		}

		public override void FillDebugMenuItems(Menu menu)
		{
			menu.Section("Main").Item("Reset permanent purchases", () => { The.Progress.PermanentPurchases.Clear(); });
			base.FillDebugMenuItems(menu);
		}

		private void Update(float delta)
		{
			// Polls the balance each frame; an increase also plays the collected animation, and
			// any change rolls every label to the new value.
			if (The.Progress.Vouchers != oldVouchers)
			{
				if (The.Progress.Vouchers > oldVouchers)
				{
					Root["VouchersGroup/VouchersIcon"].RunAnimation("Collected");
				}

				oldVouchers = The.Progress.Vouchers;

				foreach (var label in labels)
				{
					label.RollTo(oldVouchers);
				}
			}
		}

		public override void Close()
		{
			if (!wasShopOffersDataTrackingEventFired && The.Config.TrackingShopOffersEnabled)
			{
				FireShopOffersDataTrackingEvent();
				wasShopOffersDataTrackingEventFired = true;
			}

			// ProductPurchased is reached through the type, so unsubscribing here stops
			// PurchaseHandler running for a closed dialog.
			BFGPurchaseManager.ProductPurchased -= PurchaseHandler;
			base.Close();
			The.SocialManager.TrySync();
		}

		private void PurchaseHandler(bool success, string id, string transactionId, bool restoring)
		{
			if (success)
			{
				bool voucherPack = false;
				if (Purchases.GetVoucherPack(id) >= 0)
					voucherPack = true;

				if (voucherPack)
				{
					UpdateVouchersColor();
				}
				if (voucherPack)
				{
					// Once a voucher purchase brings the balance up to needVouchers, the automatic
					// exit is scheduled once, and exiting blocks further clicks and manual closes.
					if (!exiting && needVouchers > 0 && The.Progress.Vouchers >= needVouchers)
					{
						if (!exiting)
						{
							Root.Tasks.Add(ExitAutomatically);
						}
						exiting = true;
					}
				}

				if (selectedSlot != -1)
				{
					// The doubled braces keep a literal {0:00} in the path, passed with
					// selectedSlot, to address the bought slot's VoucherEffect.
					Root[$"SlotVouchers{{0:00}}/VoucherEffect", selectedSlot].RunAnimation("Start");
				}
			}
			// Reset after every purchase result, successful or not, so a later unrelated purchase
			// plays no slot effect.
			selectedSlot = -1;
		}

		private bool CanExitAutomatically()
		{
			return IsTopDialog();
		}

		/// <summary>
		/// Waits one second, then until the dialog is the top dialog; it must still be on top 0.3
		/// seconds later or the wait repeats. Only then is onExit told the exit was automatic, and
		/// the dialog closes.
		/// </summary>
		private IEnumerator<object> ExitAutomatically()
		{
			yield return 1.0f;

			do
			{
				while (!CanExitAutomatically())
				{
					yield return 0;
				}
				yield return 0.3f;
			}
			while (!CanExitAutomatically());

			if (onExit != null)
				onExit(this, true);
			Close();
		}

		private void FireShopOffersDataTrackingEvent()
		{
			dataTracker?.FireShopOffersDataTrackingEvent();
		}
	}
}
