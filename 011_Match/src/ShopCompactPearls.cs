/*
 * Shows a dialog offering two consecutive pearl packs, the smallest pack that covers the shortfall
 * and the next one, over the balance labels and optional free-spin promo. ShowOrDefault picks the
 * pack index and falls back to the full shop's pearls page when no pair qualifies. Purchases
 * arrive through BFGPurchaseManager.ProductPurchased, which is subscribed in the constructor and
 * removed in Close. Prices may not be known at construction, so a task polls for them. The exiting
 * flag ties the close paths together so that onExit is called once.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match;
using Match.BuildYourIsland;
using RainbowDash;

namespace Match
{
	/// <summary>
	/// Slots are laid out in widgets named SlotVouchers01 and SlotVouchers02, and balance labels
	/// reuse the VouchersAmount widget names.
	/// </summary>
	public class ShopCompactPearls : Dialog
	{
		readonly int needPearls;
		readonly int minPack;
		readonly City city;
		readonly Button btnOddsTip;
		readonly Action<Dialog, bool> onExit;
		readonly BuildYourIsland.BuildYourIsland @event;
		/// <summary>
		/// One ScoreUpdater per VouchersAmount widget, all reset to and rolled toward the current
		/// pearl balance.
		/// </summary>
		readonly List<ScoreUpdater> labels = new List<ScoreUpdater>();
		/// <summary>
		/// Odds entries for both packs, collected in SetupPearlsSlot and shown by the odds button.
		/// </summary>
		readonly List<OddsInfoDialog.ProductInfo> productInfos = new List<OddsInfoDialog.ProductInfo>();
		readonly CompactShopOffersDataTracker dataTracker;
		/// <summary>
		/// Slot number (1 or 2) of the last clicked pack, used to play its effect when the purchase
		/// succeeds. It is reset to -1 after every purchase callback.
		/// </summary>
		int selectedSlot = -1;
		/// <summary>
		/// Set once the dialog is leaving, whether from a cancel or from an automatic exit. It
		/// blocks further pack clicks and a second onExit call.
		/// </summary>
		bool exiting;
		bool wasShopOffersDataTrackingEventFired;

		protected override float inputActivationDelay
		{
			get { return 0.5f; }
		}

		public static Dialog ShowOrDefault(City city, int needPearls, Action<Dialog, bool> onExit, string attemptedPurchaseItemId = null)
		{
			int minPack = GetMinNecessaryPackIndex(needPearls);
			if (needPearls > 0) {
				if (minPack != -1) {
					// An id that starts with the full-SKU prefix is reduced to its short id before
					// it reaches the data tracker.
					if (attemptedPurchaseItemId != null && attemptedPurchaseItemId.StartsWith(Purchases.GetFullSKU(String.Empty))) {
						attemptedPurchaseItemId = Purchases.GetShortId(attemptedPurchaseItemId);
					}
					return new ShopCompactPearls(city, onExit, needPearls, minPack, attemptedPurchaseItemId);
				}
			}
			{
				var builder = new ShopBuilder();
				builder.SetCity(city).SetOnExitAction(onExit).SetRequiredPages(new[] { ShopPages.Pearls }).SetRequestedPage(ShopPages.Pearls);
				return builder.Build(ShopType.Unknown);
			}
		}

		/// <param name="city">Passed to purchases and data tracking.</param>
		/// <param name="onExit">See OnExit.</param>
		/// <param name="needPearls">Minimum number of pearls we have to get.</param>
		/// <param name="minPack">Pack index to consider it from.</param>
		public ShopCompactPearls(City city, Action<Dialog, bool> onExit, int needPearls, int minPack, string attemptedPurchaseItemId = null)
		: base("Shell/ShopCompactPearls", "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None)
		{
			@event = The.EventManager.BuildYourIsland;
			this.city = city;
			this.needPearls = needPearls;
			this.onExit = onExit;
			this.minPack = minPack;

			// fix for KR and CN languages, add additional intervals between lines of description
			bool dynamicLineHeight = (The.Application.CurrentLanguage == "KR" || The.Application.CurrentLanguage == "CN");

			// dataTracker stays null when tracking is off, which is why every use is
			// null-conditional.
			if (The.Config.TrackingShopOffersEnabled) {
				var locationStatData = new ShopOffersDataTracking.LocationStatData { City = this.city };
				dataTracker = new CompactShopOffersDataTracker(locationStatData, attemptedPurchaseItemId);
			}

			// apply clipping for DescriptionText if overflowed
			foreach (var text in Root.DescendantsOf<RichText>("DescriptionText")) {
				text.OverflowMode = TextOverflowMode.Ellipsis;
				if (dynamicLineHeight) {
					text.Find<TextStyle>("def").SpaceAfter += 8;
					text.Find<TextStyle>("name").SpaceAfter += 8;
				}
			}

			// apply clipping for Discount if overflowed
			foreach (var tag in Root.DescendantsOf<Frame>("DealTag")) {
				tag.Find<SimpleText>("Discount").OverflowMode = TextOverflowMode.Ellipsis;
			}

			// apply clipping for SubTitle if overflowed
			foreach (var tag in Root.DescendantsOf<SimpleText>("SubTitle")) {
				tag.OverflowMode = TextOverflowMode.Ellipsis;
			}

			(Root["Title"] as SimpleText).OverflowMode = TextOverflowMode.Ellipsis;

			// build all possible lables
			foreach (var w in Root.DescendantsOf<Widget>("VouchersAmount")) {
				var updater = new ScoreUpdater(w);
				updater.Reset(@event.EconomyManager.Pearls);
				labels.Add(updater);
			}
			// Baseline for Update, which compares against it to animate balance changes.
			oldPearls = @event.EconomyManager.Pearls;

			Root["BtnCancel"].Clicked = SafeClose;

			bool infiniteLivesPromoEnabled = Toolbox.InfiniteLivesPromoEnabled();
			// Free spins show unless the infinite lives promo is active and free spin during the
			// promo is disabled.
			bool freeSpins = !infiniteLivesPromoEnabled || (The.Config.WheelOfFortuneForIAPDuringInfiniteLivesPromoEnabled != 0);
			Root["WheelOfFortuneInfiniteLivesPromo"].Visible = infiniteLivesPromoEnabled;
			Root["PromoFreeSpin"].Visible = freeSpins;
			if (freeSpins) {
				var btnOddsTip = Root["PromoFreeSpin/BtnOddsTip"];
				InitializeOddsButton(btnOddsTip, infiniteLivesPromoEnabled);
			}

			SetupPearlsSlot(1, minPack);
			SetupPearlsSlot(2, minPack + 1);
			UpdatePearlsColor();

			// check if there is need to update counters
			Root.Updating += Update;

			// catch purchases (including pearls packs)
			BFGPurchaseManager.ProductPurchased += PurchaseHandler;

			// Prices may be blank until the store responds, so they are filled in by a polling
			// task.
			Root.Tasks.Add(PricesWatcher());

			Root.RunAnimation(The.Config.WheelOfFortuneForIAPEnabled == 0 ? "Test" : "Normal", "IAPWheelABtest");
		}

	    private void InitializeOddsButton(Widget btnOddsTip, bool infiniteLivesPromoEnabled)
	    {
	        // The odds button needs prize odds enabled and the same promo condition that shows
	        // free spins.
	        btnOddsTip.Visible = The.Config.PrizeOddsForWheelOfFortuneEnabled != 0 && (!infiniteLivesPromoEnabled || (infiniteLivesPromoEnabled && The.Config.WheelOfFortuneForIAPDuringInfiniteLivesPromoEnabled != 0));
	        btnOddsTip.Clicked = () => { new OddsInfoDialog(productInfos); };
	    }

	    /// <summary>
	    /// Polls every frame until both slot prices are non-blank. A price already found is cached
	    /// in prices and not fetched again. Because of &amp;&amp;, the second pack is tried only
	    /// after the first has a price.
	    /// </summary>
	    IEnumerator<object> PricesWatcher()
		{
			string[] prices = new string[2];
			Func<int, int, bool> updatePrice = (i, pack) => {
				if (prices[i] == null) {
					prices[i] = Purchases.GetPrice(Purchases.IslandPearlIds[pack]);
					prices[i] = prices[i].IsNullOrWhiteSpace() ? null : prices[i];
					if (prices[i] != null) {
						// i 0 maps to SlotVouchers01 and i 1 to SlotVouchers02.
						var slot = Root[$"SlotVouchers{i + 1:00}"];
						if (slot == null) {
							// just to filter some abnormal crashes
							prices[i] = null;
							return false;
						}
						UpdateSlotPrice(slot, prices[i]);
						return true;
					}
					return false;
				}
				return true;
			};
			while (true) {
				// number 2 is for two pearls packs
				if (updatePrice(0, minPack) && updatePrice(1, minPack + 1)) {
					yield break;
				}
				yield return null;
			}
		}

		/// <summary>
		/// Same selection as the pearl helper in CompactShopBuilder. For example, a balance of 10,
		/// a need of 50 and amounts 20, 60, 120 give index 1, and the next pack has 120, so 1 is
		/// returned.
		/// </summary>
		static int GetMinNecessaryPackIndex(int needPearls)
		{
			int minPack = -1;
			var e = The.EventManager.BuildYourIsland;
			var packs = e.Config.PearlOffers;
			var packCount = packs.Length;
			for (int i = 0; i < packCount; i++) {
				if (packs[i].Amount + e.EconomyManager.Pearls >= needPearls) {
					minPack = i;
					break;
				}
			}
			// Note: skip option if there is no next pack or the next pack has no asset.
			if (packCount <= minPack + 1 || packs[minPack + 1].Amount <= 0) {
				minPack = -1;
			}

			return minPack;
		}

		/// <summary>
		/// Used by both the cancel button and the back button. It reports a non-purchase once and
		/// closes.
		/// </summary>
		void SafeClose()
		{
			if (!exiting) {
				exiting = true;
				onExit?.Invoke(this, false);
				Close();
			}
		}

		/// <summary>
		/// Balance labels turn red while a positive need is still unmet, and stay white otherwise.
		/// </summary>
		void UpdatePearlsColor()
		{
			var red = false;
			if (needPearls > 0) {
				if (@event.EconomyManager.Pearls < needPearls) {
					red = true;
				}
			}
			foreach (var label in labels) {
				label.GetWidget().Color = red ? Color4.Red : Color4.White;
			}
		}

		protected override bool HandleAndroidBackButton()
		{
			SafeClose();
			return true;
		}

		void UpdateSlotFunc(Widget dealTag, string abilityName, Func<ShopDeal> GetDeal)
		{
			// The deal tag is visible only while the deal is active, and its discount text is
			// refreshed each time.
			var active = GetDeal().IsActive();
			if (active) {
				dealTag["Discount"].Text = GetDeal().GetLocalizedString();
			}
			dealTag.Visible = active;
		}

		void UpdateSlotPrice(Widget slot, string price)
		{
			var priceGroup = slot["PriceGroup"];
			// A blank price plays TryToConnect. A real price plays Connected and sets the price
			// text.
			if (price.IsNullOrWhiteSpace()) {
				priceGroup.RunAnimation("TryToConnect");
			} else {
				priceGroup.RunAnimation("Connected");
				(priceGroup["Price"] as IText).Text = price;
			}
		}

		Widget GetOddsSlot(int slotId)
		{
			return Root[$"SlotOdds{slotId:00}"];
		}

		void SetupPearlsSlot(int slotId, int pack)
		{
			// Slot 1 shows pack minPack and slot 2 shows minPack + 1, as called from the
			// constructor.
			int amount = @event.Config.PearlOffers[pack].Amount;

			var slot = Root["SlotVouchers0" + slotId.ToString()];

			string id = Purchases.IslandPearlIds[pack];
			var price = Purchases.GetPrice(id);
			dataTracker?.AddInfoAboutIAP(new ShopOfferDataTrackingInfo(Purchases.GetShortId(id), price));
			UpdateSlotPrice(slot, price);

			var timeRemaining = 0;
			bool badgeVisible = timeRemaining > 0;
			slot["InfiniteLivesBadge"].Visible = badgeVisible;
			slot["InfiniteLivesBadge/EffectTime"].Text = Toolbox.GetFormattedTime(timeRemaining, showDays: false, enableRounding: true, addWhitespaces: true);
			((IText) slot["InfiniteLivesBadge/EffectTime"]).OverflowMode = TextOverflowMode.Ellipsis;

			// The icon animation is named by the 1-based pack number, so pack 0 plays "1".
			slot["IcoGroup"].RunAnimation((pack + 1).ToString());

			slot["DescriptionText"].Text = amount.Localize("N0");

			// All pearl packs are available for sale
			slot["Btn"].Clicked = () => { 
				if (!exiting) {
					selectedSlot = slotId;
					dataTracker?.OnSomeOfferClicked();
	                Purchases.StartPurchase(Purchases.IslandPearlIds[pack], city); 
				}
			};

			productInfos.Add(new OddsInfoDialog.ProductInfo(
				Purchases.IslandPearlIds[pack],
				@event.Config.PearlOffers[pack].OddsName,
				$"PearlsPack{pack + 1:00}"
			));
		}

		public override void FillDebugMenuItems(RainbowDash.Menu menu)
		{
			menu.Section("Main").Item(
				"Reset permanent purchases", () => {
					The.Progress.PermanentPurchases.Clear();
				}, null, false, RainbowDash.Platform.All);

			base.FillDebugMenuItems(menu);
		}

		int oldPearls;
		void Update(float delta)
		{
			// Labels roll to the new balance on any change, but the Collected pop plays only on an
			// increase.
			if (@event.EconomyManager.Pearls != oldPearls) {
				// play pop only when there is increment
				if (@event.EconomyManager.Pearls > oldPearls) {
					Root["VouchersGroup/VouchersIcon"].RunAnimation("Collected");
				}
				oldPearls = @event.EconomyManager.Pearls;

				foreach (var label in labels) {
					label.RollTo(oldPearls);
				}
			}
		}

		public override void Close()
		{
			// The flag makes sure the tracking event is sent at most once, even if Close runs
			// again.
			if (!wasShopOffersDataTrackingEventFired && The.Config.TrackingShopOffersEnabled) {
				FireShopOffersDataTrackingEvent();
				wasShopOffersDataTrackingEventFired = true;
			}
			// Unsubscribes so that purchases made after closing no longer reach this dialog.
			BFGPurchaseManager.ProductPurchased -= PurchaseHandler;
			base.Close();
			The.SocialManager.TrySync();
		}

		void PurchaseHandler(bool success, string id, string transactionId, bool restoring)
		{
			if (success) {
				bool hasPearlsPack = false;
				// Only ids in IslandPearlIds count as pearl purchases. Other successful purchases
				// still play the slot effect below.
				if (Purchases.IslandPearlIds.IndexOf(id) >= 0) {
					hasPearlsPack = true;
				}
				if (hasPearlsPack) {
					// Update pearls color
					UpdatePearlsColor();
				}
				// Once a pearl purchase covers the need, an automatic exit is scheduled and
				// exiting is set. After that, cancel and further pack clicks do nothing.
				if (hasPearlsPack && !exiting) {
					if (needPearls > 0) {
						if (@event.EconomyManager.Pearls >= needPearls) {
							if (!exiting) {
								// Exit Shop, because it is our need
								Root.Tasks.Add(ExitAutomatically);
							}
							exiting = true;
						}
					}
				}

				if (selectedSlot != -1) {
					// The doubled braces leave a literal {0:00} for the indexer to format, so slot
					// 2 resolves to SlotVouchers02/VoucherEffect.
					Root[$"SlotVouchers{{0:00}}/VoucherEffect", selectedSlot].RunAnimation("Start");
				}
			}
			selectedSlot = -1;
		}

		bool CanExitAutomatically()
		{
			return IsTopDialog();
		}

		/// <summary>
		/// After yielding 1f, it waits until this dialog is on top, yields 0.3f, and checks again,
		/// starting over if another dialog opened meanwhile. Only then does it report a purchase
		/// and close.
		/// </summary>
		IEnumerator<object> ExitAutomatically()
		{
			yield return 1f;
			do {
				while (!CanExitAutomatically()) {
					yield return 0;
				}
				yield return 0.3f;
			} while (!CanExitAutomatically());
			onExit?.Invoke(this, true);
			Close();
		}
		
		private void FireShopOffersDataTrackingEvent()
		{
			dataTracker?.FireShopOffersDataTrackingEvent();
		}
	}
}
