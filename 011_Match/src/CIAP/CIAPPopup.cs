/*
 * Shows a popup that offers one booster or power-up at three coin prices, one or two real-money
 * packs, an optional rewarded-ad button and, when conversion offers apply, a conversion offer
 * slot. The constructor clones the template, captures the callbacks and chooses between the two
 * window layouts. InitializeAsync must then run as a task to keep that layout, wire every button
 * and start the price-polling tasks on root.Tasks. Show and Close drive the root animations. Each
 * buy path (coins, ad, pack) and each dismiss ends in CloseButtonClicked, which forwards to
 * onClose unless huh has cleared isShadeButtonEnabled for an ad.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Events;
using Match.Advertisement;
using static Lime.StringExtensions;
using TravelMatch;
using Yuzu.Json;

namespace Match.CIAP {
	public class CIAPPopup {
		readonly Widget root;
		readonly City city;
		/// <summary>
		/// Prices and Quantities are parallel per-tier arrays. Indices 0 to 2 are read, so both
		/// need at least three entries.
		/// </summary>
		readonly BoosterOrPowerUpItemInfo info;	
		readonly BuyPacks.OnPurchaseHandler onItemPurchase;
		readonly Action onPackPurchase;
		/// <summary>
		/// Assigned only near the end of InitializeAsync; the coin-shop callback in
		/// TryPurchaseBonusTask refreshes it after a top-up.
		/// </summary>
		ScoreUpdater goldCounter;
		readonly Widget goldCounterWidget;
		readonly Widget  clickedButton;
		readonly Action<bool, BoosterOrPowerUpItemInfo> onClose;
		readonly Widget fxWidget;
		readonly bool isWofEnabled;
		readonly Action onAdvertisement;
		readonly AdvertisementLocation advertisementLocation;
		readonly string levelTitle;
		readonly int tierIndex;
		readonly CIAPPopupType popupType;
		readonly PopupShopOffersDataTracker dataTracker;
		
		/// <summary>
		/// Cleared by huh while an advertisement plays and set again afterwards, so shade and close
		/// clicks during the ad do not reach onClose.
		/// </summary>
		bool isShadeButtonEnabled = true;
		readonly bool isConversionOffersActive;
		/// <summary>
		/// Invoked only by PurchasePack, between the two wheel-of-fortune waits, and separately
		/// from onClose.
		/// </summary>
		public Action<bool, BoosterOrPowerUpItemInfo> CloseCiapCallback;
		public Action OnBeforeAdvertisementShown;
		public Action UpdateBoostersCallback;
		
		public CIAPPopup(Widget widget, City city, BoosterOrPowerUpItemInfo info, BuyPacks.OnPurchaseHandler onItemPurchase, Action onPackPurchase, Widget clickedButton, 
			Action<bool, BoosterOrPowerUpItemInfo> onClose, Widget goldCounterWidget, Widget fxWidget, string levelTitle, int tierIndex, AdvertisementLocation advertisementLocation, 
			Action onAdvertisement = null, CIAPPopupType popupType = CIAPPopupType.Unknown) 
		{
			this.onClose = onClose;
			this.goldCounterWidget = goldCounterWidget;
			this.city = city;
			this.info = info;
			this.onItemPurchase = onItemPurchase;
			this.onPackPurchase = onPackPurchase;
			this.clickedButton = clickedButton;
			this.fxWidget = fxWidget;
			this.onAdvertisement = onAdvertisement;
			this.advertisementLocation = advertisementLocation;
			this.levelTitle = levelTitle;
			this.tierIndex = tierIndex;
			this.popupType = popupType;
			// Every later lookup, animation and the final dispose act on this clone, not on the
			// passed template.
			root = widget.Clone().AsWidget;
			root.Id = "CIAPPopup";
			// When tracking is off dataTracker stays null, and every later call through ?. is
			// skipped.
			if (The.Config.TrackingShopOffersEnabled) {
				dataTracker = new PopupShopOffersDataTracker(info, GetLocationStatData());
			}
			var infiniteLivesPromoEnabled = Toolbox.InfiniteLivesPromoEnabled();
			// The wheel-of-fortune layout is ruled out only while the infinite-lives promo runs
			// and its config flag is zero. The next lines narrow it further to an active matching
			// conversion offer or NewCiapWoFDialog.
			isWofEnabled = !infiniteLivesPromoEnabled || The.Config.WheelOfFortuneForIAPDuringInfiniteLivesPromoEnabled != 0;
			// The offer check reads info, so info must be assigned before this line.
			isConversionOffersActive = The.EventManager.ConversionOffers.IsActive() && IsOneOfConversionOffersContainsTargetPowerUp();
			isWofEnabled = isWofEnabled && (isConversionOffersActive || The.Config.NewCiapWoFDialog);
		}

		public IEnumerator<object> InitializeAsync() {
			// The template holds both layouts. The chosen one is renamed "Win" so that every later
			// "Win/..." path resolves to it, and the other is disposed.
			var winName = isWofEnabled ? "WinB" : "WinA";
			var removeName = isWofEnabled ? "WinA" : "WinB";
			var win = root[winName];
			win.Id = "Win";
			win.Visible = true;
			root[removeName].UnlinkAndDispose();

			if (isWofEnabled) {
				win["PromoFreeSpin"].Visible = true;
			}
			
			root.InsertAfter(goldCounterWidget);
			// Input stays restricted to the popup until Close releases it.
			root.Input.RestrictScope();

			if (isConversionOffersActive) {
				if (isWofEnabled) {
					root["Win"].RunAnimation("ConversionOffersMinimazedWOF");
				} else {
					root["Win"].RunAnimation("ConversionOffersMinimazed");
					root["FreeGiftBanner"].Visible = false;
				}
			}
			
			// Trace: with Prices 100 and 250 and gold 300, enoughIndex is 1, so BonusBtn1 shows
			// the 250 tier and BonusBtn2 the 100 tier. With gold 200 the order flips. With an ad
			// callback, BonusBtn1 becomes the ad button and BonusBtn2 shows index 0. The tracker
			// records the tier shown in the first slot as the entry pack.
			if (onAdvertisement != null) {
				SetupSingleBonusButtonWithAds(root["Win/BonusBtn1"]);
				SetupSingleBonusButton(root["Win/BonusBtn2"], 0);
				dataTracker?.AddInfoAboutEnterPackId(info.GetShopOffersDataTrackingBoosterLineByIndex(0));
			} else {
				var enoughIndex = The.Progress.Gold >= info.Prices[1] ? 1 : 0;
				var notEnoughIndex = The.Progress.Gold < info.Prices[1] ? 1 : 0;
				SetupSingleBonusButton(root["Win/BonusBtn1"], enoughIndex);
				SetupSingleBonusButton(root["Win/BonusBtn2"], notEnoughIndex);
				dataTracker?.AddInfoAboutEnterPackId(info.GetShopOffersDataTrackingBoosterLineByIndex(enoughIndex));
			}
			SetupSingleBonusButton(root["Win/BonusBtn3"], 2);

			yield return SetupBonusPackButtonsAndMoreOffers();

			SetupDescriptionText();
			SetupClickableArea();
			
			SetupCloseButton();

			goldCounterWidget.RunAnimation("Show");
			// Created only after the buttons are wired. Its only other user is a shop callback,
			// which runs after a click.
			goldCounter = new ScoreUpdater(goldCounterWidget["CoinsGroup/OurCoins"]);
			goldCounter.Set(The.Progress.Gold);

			Toolbox.UpdateOneFrame(root);
		}

		/// <summary>
		/// Returns true if any available offer in the current set contains this item.
		/// IsConversionOfferContainsTargetBonus checks each reward entry.
		/// </summary>
		bool IsOneOfConversionOffersContainsTargetPowerUp() {
			var offers = The.EventManager.ConversionOffers.CurrentSet.GetOfferModels().Where(o => o.IsAvailable).ToList();
			foreach (var offer in offers) {
				if (IsConversionOfferContainsTargetBonus(offer)) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// An entry matches when its type parses either as a power-up equal to info.PowerUp or as a
		/// booster equal to info.Booster. Both parses are tried for each entry.
		/// </summary>
		bool IsConversionOfferContainsTargetBonus(ConversionOfferModel offer) {
			foreach (var chestBonusConfig in offer.OfferConfig.Content) {
				if (ChestBonus.TryGetPowerUpType(chestBonusConfig.Type, out var type) && type == info.PowerUp) {
					return true;
				}
				if (ChestBonus.TryGetBoosterType(chestBonusConfig.Type, out var booster) && booster == info.Booster) {
					return true;
				}
			}

			return false; 
		}

		private void OnConversionOfferPurchased(ConversionOfferSlotComponent component) {
			// The offer's product goes through the same real-money flow as the pack buttons.
			root.Tasks.Add(PurchasePack((string)component.Model.Product));
		}

		void SetupDescriptionText() {
			// The shared description scene holds one variant per item type. Running the animation
			// named after info.Type selects the variant before its text is copied.
			var node = Node.Load<Widget>("Shell/UiScenes/RewardDescription");
			node.RunAnimation(info.Type);

			var descriptionText = (IText)root["Win/Description/Text"];
			var text = (IText)node["Text"];
			descriptionText.Text = text.Text;
		}

		void SetupClickableArea() {
			string shadeName = The.Config.UseNewGameScreenUI ? "Shade_New" : "Shade";
			// StartLevel popups use the new shade whatever UseNewGameScreenUI says.
			if(popupType == CIAPPopupType.StartLevel)
				shadeName = "Shade_New";
			
			root[shadeName].HitTestTarget = true;
			root[shadeName].Clicked += () => CloseButtonClicked(false);
			root["Win/HUD"].HitTestTarget = true;
		}

		private void SetupCloseButton() {
			// Assigning with = replaces any earlier handler, while the shade adds its handler with
			// +=.
			root.Find<Button>("Win/BtnClose").Clicked = () => CloseButtonClicked(false);
		}

		void CloseButtonClicked(bool bought) {
			if (isShadeButtonEnabled) {
				onClose?.Invoke(bought, info);
			}
		}

		public void Close() {
			dataTracker?.FireShopOffersDataTrackingEvent(popupType);
			goldCounterWidget.RunAnimation("Hide");
			root.Input.DerestrictScope();
			root.RunAnimation("Hide");
			root.AnimationStopped += () => root.UnlinkAndDispose();
		}

		public void Show() {
			root.RunAnimation("Show");
		}

		void SetupSingleBonusButton(Widget button, int infoIndex) {
			// Saving per unit against tier 0, using integer division. Example: Quantities 1 and 3,
			// Prices 100 and 250 give 100 - 25000/300 = 100 - 83 = 17, which rounds up to 20.
			// Index 0 gives 0, so its tag hides. Prices[0] and the quantity must be nonzero.
			var percent = 100 - (((info.Quantities[0] * info.Prices[infoIndex]) * 100) / (info.Prices[0] * info.Quantities[infoIndex])); // 100 - ((coins_of_part2/coins_of_part1) * 100)
			percent = (int)(Math.Ceiling(percent / 5.0) * 5); // round up to a multiple of 5
			button["Discount"].Visible = percent > 0;
			button["Discount"].Text = "[445]Save:\n{0} %".Localize(percent);
			
			button["SmallBonusTemplate/BtnBonus/PlusGroup"].Visible = false;
			// PopularPack counts from 1 while infoIndex counts from 0.
			button["DealTagGroup"].Visible = info.PopularPack - 1 == infoIndex;
			button.Find<RichText>("Price").Text = "<coins></coins> " + info.Prices[infoIndex].Localize("N0");
			button.Find<SimpleText>("SmallBonusTemplate/CounterGroup/Counter").Text = info.Quantities[infoIndex].ToString();
			button["SmallBonusTemplate/BtnBonus/IcoGroup"].RunAnimation(info.Type);
			button["SmallBonusTemplate/BtnBonus"].HitTestTarget = false;
			// The "Off" marker of the AdBtn animation gives the coin look. The ad variant runs
			// "On".
			button.RunAnimation("Off", "AdBtn");
			
			// Advance(0f) runs the task's first step inside the click, so when gold suffices
			// BuyItem happens at once instead of on a later frame.
			button.Clicked = () => root.Tasks.Add(
				TryPurchaseBonusTask(button, infoIndex
			)).Advance(0f);
		}

		void SetupSingleBonusButtonWithAds(Widget button) {
			button["Discount"].Visible = false;
			button["DealTagGroup"].Visible = false;
			button["SmallBonusTemplate/CounterGroup"].Visible = false;
			button["SmallBonusTemplate/BtnBonus/PlusGroup"].Visible = false;
			button["SmallBonusTemplate/BtnBonus/IcoGroup"].RunAnimation(info.Type);
			button["SmallBonusTemplate/BtnBonus"].HitTestTarget = false;
			button.RunAnimation("On", "AdBtn");
			button.Clicked = () => AdvertisementBonusButtonClicked();
			// The "proposed" tracking event fires each time the ad button is set up.
			The.AdvertisementManager.FireAdvertismentProposedDataTrackingEvent(advertisementLocation, null, city, levelTitle, tierIndex);
		}

		/// <summary>
		/// Slot 2 is filled, in order of priority, by the starter pack if it can be offered, then
		/// the Travel Jar if the jar is full, then the CIAP2 tier pack if it differs from CIAP1.
		/// Otherwise twoPacks stays false. Slot 1 gets the CIAP1 pack in every case. The
		/// odds-dialog lambdas capture products, so entries added later still show in the dialog.
		/// </summary>
		IEnumerator<object> SetupBonusPackButtonsAndMoreOffers() {
			bool twoPacks = false;
			List<OddsInfoDialog.ProductInfo> products = new List<OddsInfoDialog.ProductInfo>();
			OddsInfoDialog.ProductInfo? secondPack = null;
			OddsInfoDialog.ProductInfo? coinsBoostPack = null;
			if (The.Progress.CanOfferStarterPackInShop()) {
				yield return SetupPackButtonTask(
					root["Win/BonusPackBtn2"],
					Purchases.StarterPackProductId,
					The.Config.StarterPackContents,
					The.Config.InfiniteLivesDurationForStarterPack
				);
				SetupDiscountTag(root["Win/BonusPackBtn2"], The.Config.StarterPackDeal);
				var boosterPack2 = root["Win/BonusPackBtn2"];
				boosterPack2["TitleGroup"].Visible = true;
				((IText)boosterPack2["TitleGroup/Title"]).Text = "[16197]Starter Pack!";
				twoPacks = true;
				var starterPackProductId = Purchases.StarterPackProductId;
				dataTracker?.AddInfoAboutIAP(new ShopOfferDataTrackingInfo(Purchases.GetShortId(starterPackProductId), Purchases.GetPrice(starterPackProductId)));
			} else {
				// The Travel Jar is wired by hand instead of through SetupPackButtonTask. It
				// clones the hidden RewardTemplate into Reward01 and turns off hit testing on its
				// inner button so the pack button receives the click.
				if (The.EventManager.TravelJar.IsActive() && The.EventManager.TravelJar.Progress.Balance == The.Config.TravelJarMaximumBalance) {
					root["Win/BonusPackBtn2/BoosterPack"].RunAnimation("Get1");
					root.Tasks.Add(PriceWatcher(root["Win/BonusPackBtn2"], Purchases.TravelJarProductId));
					var price = Purchases.GetPrice(Purchases.TravelJarProductId);
					UpdateSlotPrice(root["Win/BonusPackBtn2"], price);
					var reward = ((Widget)root["Win/BonusPackBtn2/RewardTemplate"]).Clone().AsWidget;
					reward.Visible = true;
					reward.RunAnimation("TravelJar");
					reward.Find<SimpleText>("Value").Text = The.Config.TravelJarMaximumBalance.ToString();
					reward.PushToNode(root["Win/BonusPackBtn2/BoosterPack/Reward01"]);
					// Half of Reward01's size is its center in its own local space.
					reward.Position = root["Win/BonusPackBtn2/BoosterPack/Reward01"].AsWidget.Size / 2;
					root["Win/BonusPackBtn2/BoosterPack/Reward01/RewardTemplate/Button"].HitTestTarget = false;
					root["Win/BonusPackBtn2"].Clicked += () => BonusPackButtonClicked(root["Win/BonusPackBtn2"], Purchases.TravelJarProductId);
					twoPacks = true;
					var productId = Purchases.TravelJarProductId;
					dataTracker?.AddInfoAboutIAP(new ShopOfferDataTrackingInfo(Purchases.GetShortId(productId), Purchases.GetPrice(productId)));
					secondPack = new OddsInfoDialog.ProductInfo(productId, "[14586]Travel Jar!", "TravelJar");
				} else if(The.Config.CIAP1Tier != The.Config.CIAP2Tier) {
					var pack2 = info.GetCoinPackConfig(The.Config.CIAP2Tier);
					var secondProduct = info.GetCIAPProductId(The.Config.CIAP2Tier);
					dataTracker?.AddInfoAboutIAP(new ShopOfferDataTrackingInfo(Purchases.GetShortId(secondProduct), Purchases.GetPrice(secondProduct)));

					yield return SetupPackButtonTask(
						root["Win/BonusPackBtn2"],
						secondProduct,
						pack2.Reward);
					SetupDiscountTag(root["Win/BonusPackBtn2"], pack2.ShopDeal);
					twoPacks = true;
					secondPack = new OddsInfoDialog.ProductInfo(secondProduct, "[24687]Prime pack", "CIAPP");
				}
			}
			
			var iapId = info.GetCIAPProductId(The.Config.CIAP1Tier);
			dataTracker?.AddInfoAboutIAP(new ShopOfferDataTrackingInfo(Purchases.GetShortId(iapId), Purchases.GetPrice(iapId)));
			// The CIAP1 product is tracked both as an offered purchase and as an entry pack id.
			dataTracker?.AddInfoAboutEnterPackId(Purchases.GetShortId(iapId));
			var config = info.GetCoinPackConfig(The.Config.CIAP1Tier);
			yield return SetupPackButtonTask(root["Win/BonusPackBtn1"], iapId, config.Reward);
			coinsBoostPack = new OddsInfoDialog.ProductInfo(iapId, "[24688]Basic pack", "CIAPP");

			SetupDiscountTag(root["Win/BonusPackBtn1"], config.ShopDeal);
			// Trace: with no conversion offers, two packs and gold at least Prices[1], the
			// animation is "ExpandToBig2". Every click appends to products again, and nothing
			// removes duplicates.
			void ShowMoreOffers() {
				dataTracker?.OnMoreOffersButtonClicked();
				if (isConversionOffersActive) {
					if (isWofEnabled) {
						root["Win"].RunAnimation(twoPacks ? "ExpandToConversionOffers2WOF" : "ExpandToConversionOffersWOF");
					} else {
						root["Win"].RunAnimation(twoPacks ? "ExpandToConversionOffers2" : "ExpandToConversionOffers");
					}

					if (!twoPacks) {
						// Without conversion offers, coinsBoostPack is already added after the
						// offer setup, so here it is added only on the conversion path with a
						// single pack.
						products.Add(coinsBoostPack.Value);
					}
				} else {
					if (The.Progress.Gold >= info.Prices[1]) {
						root["Win"].RunAnimation("ExpandToBig" + (twoPacks ? 2 : 1));
					} else {
						root["Win"].RunAnimation("ExpandToSmall" + (twoPacks ? 2 : 1));
					}
				}

				if (twoPacks && secondPack != null) {
					products.Add(secondPack.Value);
				}
			}

			root["Win/MoreOffersBtn"].Clicked += ShowMoreOffers;
			
			if (isConversionOffersActive) {
				var offers = The.EventManager.ConversionOffers;
				var availableConversionOffers = offers.CurrentSet.GetOfferModels().Where(o => o.IsAvailable && IsConversionOfferContainsTargetBonus(o)).ToList();
				// With exactly three matching offers the middle one is shown; otherwise the last.
				var offer = availableConversionOffers.Count == 3 ? availableConversionOffers[1] : availableConversionOffers.Last();
				var rewardTemplateWidget = root["ConversionOffersSlot"];
				var rewardTemplateSlot = new ConversionOfferSlotComponent(offer, OnConversionOfferPurchased, false);
				rewardTemplateWidget.Components.Add(rewardTemplateSlot);
				yield return rewardTemplateSlot.InitializeTask();
				products.Add(ConversionOffersEvent.GetProductInfo(offer.Product));
				root["PromoFreeSpinSmall"]["BtnOddsTip"].Clicked += () => new OddsInfoDialog(products);
				// The first sighting is reported once, and the flag is saved.
				if (!offers.Progress.HasSeenOffers) {
					OnConversionOffersSeen(offers);
				}
			} else {
				products.Add(coinsBoostPack.Value);
			}
			
			if(isWofEnabled)
				root["PromoFreeSpin"]["BtnOddsTip"].Clicked += () => new OddsInfoDialog(products);
			
		}
		
		void OnConversionOffersSeen(ConversionOffersEvent @event) {
			DataTracking.FireEvent("meta",
				"conversion_offer",
				@event.CurrentSet.Type.GetDataTrackingName(),
				"show",
				1,
				new DataTracking.StandardStats(),
				new DataTracking.LocationStats(city),
				new DataTracking.UserStats(),
				new DataTracking.ABTestStats(),
				new DataTracking.BalanceStats(),
				new DataTracking.FlagStats(),
				new DataTracking.EventStats());
			@event.Progress.HasSeenOffers = true;
			The.ApplicationData.SaveOnNextFrame();
		}

		static void SetupDiscountTag(Widget button, ShopDeal deal) {
			// With PercentOff at zero or less, the tag keeps its template state.
			if (deal.PercentOff > 0) {
				button.Find<SimpleText>("Discount").Text = "[44] {0}% off!".Localize(deal.PercentOff);
				button.Find<Frame>("DealTagGroup").Visible = true;
			}
		}
		/// <summary>
		/// Price state and polling start first. The click handler is added with += only after the
		/// rewards are set up, so calling this twice on one button adds a second handler.
		/// </summary>
		IEnumerator<object> SetupPackButtonTask(Widget button, string productId, List<ChestBonusConfig> rewards, int infiniteLives = 0) {
			UpdateSlotPrice(button, Purchases.GetPrice(productId));
			root.Tasks.Add(PriceWatcher(button, productId)); 
			yield return StarterPackOffer.SetupRewardsTask(rewards, infiniteLives, button["BoosterPack"], null);
			button.Clicked += () => BonusPackButtonClicked(button, productId);
		}

		void AdvertisementBonusButtonClicked() {
			// The advertisement flow runs as a task owned by root.
			root.Tasks.Add(huh());
		}
		
		void OnAdvertisementWatched() {
			// StartLevelBooster is reported under its own name, and every other location as an
			// in-level power-up. The FX plays only for InLevelPowerUp. onAdvertisement grants the
			// reward before the popup closes as bought.
			var description = advertisementLocation == AdvertisementLocation.StartLevelBooster ? "rewarded_video_startoflevel_booster" : "rewarded_video_in_level_powerup";
			
			DataTracking.FireEvent("app", "ads", description, "watch", 1,
				new DataTracking.StandardStats(),
				new DataTracking.LocationStats(city, levelTitle),
				new DataTracking.UserStats(),
				new DataTracking.BalanceStats(city),
				new DataTracking.FlagStats(),
				new DataTracking.ABTestStats(),
				new DataTracking.EventStats());
			
			if (advertisementLocation == AdvertisementLocation.InLevelPowerUp) {
				fxWidget.Position = clickedButton.CalcCenterInSpaceOf(fxWidget.ParentWidget);
				fxWidget.RunAnimation("Show");
			}

			onAdvertisement?.Invoke();

			CloseButtonClicked(true);
		}

		IEnumerator<object> TryPurchaseBonusTask(Widget bonusRoot, int infoIndex) {
			// When gold is short, the world is locked while the "not enough" animations play on
			// the button and the counter. Then the coin shop opens for this price. Its callback
			// refreshes the counter and buys only if the shop reports success and gold now covers
			// the price.
			if (The.Progress.Gold >= info.Prices[infoIndex]) {
				BuyItem(infoIndex);
			} else {
				using (new LockingFrame(The.World, "TryPurchaseBonusTask")) {
					yield return TaskExtensions.WaitAll(
						Task.WaitForAnimation(bonusRoot.RunAnimation("NotEnoughAni", "NotEnoughAni")),
						Task.WaitForAnimation(goldCounterWidget.RunAnimation("NotEnoughAni", "NotEnoughAni"))
					);
				}
				ShopBuilder.CheckIfReadyAndContinue(() => {
					CompactShopBuilder.ShowCoinsOrDefault(city, info.Prices[infoIndex], (_, result) => {
						goldCounter.Set(The.Progress.Gold);
						if (result && The.Progress.Gold >= info.Prices[infoIndex])
						{
							BuyItem(infoIndex);
						}
					}, info.GetShopOffersDataTrackingBoosterLineByIndex(infoIndex));
				});
			}
		}

		void BuyItem(int infoIndex) {
			// Gold is deducted before onItemPurchase receives the quantity and the price paid.
			The.Progress.Gold -= info.Prices[infoIndex];
			onItemPurchase?.Invoke(info.Quantities[infoIndex], info.Prices[infoIndex]);
			fxWidget.Position = clickedButton.CalcCenterInSpaceOf(fxWidget.ParentWidget);
			fxWidget.RunAnimation("Show");
			CloseButtonClicked(true);
		}

		void BonusPackButtonClicked(Widget button, string productId) {
			dataTracker?.OnSomeOfferClicked();
			// PriceGroup's current animation, set by UpdateSlotPrice, stands for the connection
			// state. "TryToConnect" ignores the click. A slot without a PriceGroup yields null and
			// matches no case.
			switch (button.TryFind<Widget>("PriceGroup")?.CurrentAnimation) {
				case "Connected":
					root.Tasks.Add(PurchasePack(productId));
					break;
				case "TryToConnect":
					break;
				case "NotConnected":
					new NoInternetConnectionDialog(Layer.Alert);
					break;
			}
		}

		IEnumerator<object> PurchasePack(string productId) {
			var result = new TaskResult<bool>();
			// The store result comes back through result. On failure the popup closes as not
			// bought.
			yield return Purchases.MakePurchaseTask(productId, city, result);
			if (result.Value) {
				yield return WheelOfFortuneFree.WaitWheelOfFortuneIfNeeded(false);
				CloseCiapCallback?.Invoke(true, info);
				yield return WheelOfFortuneFree.WaitWheelOfFortuneIfNeeded(true);
				fxWidget.Position = clickedButton.CalcCenterInSpaceOf(fxWidget.ParentWidget);

				// Matches a reward entry against the booster when info.IsBooster, otherwise
				// against the power-up.
				bool Find(ChestBonusConfig chestBonus) {
					if (info.IsBooster) {
						return ChestBonus.TryGetBoosterType(chestBonus.Type, out var type) && type == info.Booster;
					}
					return ChestBonus.TryGetPowerUpType(chestBonus.Type, out var type1) && type1 == info.PowerUp;
				}

				// Other products always take this branch. The starter pack takes it only if its
				// contents include this item. It then plays the FX, re-invokes the click handler
				// of the button that opened the popup, selects the booster and calls
				// onPackPurchase.
				if (productId != Purchases.StarterPackProductId || The.Config.StarterPackContents.Find(Find) != null) {
					fxWidget.RunAnimation("Show");
					clickedButton.Clicked?.Invoke();
					if (info.IsBooster) {
						Boosters.SetSelected(info.Booster, true);
					}
					onPackPurchase?.Invoke();
				}

				UpdateBoostersCallback?.Invoke();

				CloseButtonClicked(true);
			} else {
				CloseButtonClicked(false);
			}
		}
		
		/// <summary>
		/// Polls once a second for as long as the popup's task list runs. While the price is blank
		/// the slot keeps its label, so it leaves "TryToConnect" once the store's price comes in.
		/// </summary>
		static IEnumerator<object> PriceWatcher(Widget slot, string productId) {
			var price = Purchases.GetPrice(productId); 
			UpdateSlotPrice(slot, price);
			while (true) {
				yield return 1f;
				price = Purchases.GetPrice(productId);
				// UpdateSlotPrice is skipped for blank prices, so a lost connection shows only
				// once a non-blank price is read.
				if(!string.IsNullOrWhiteSpace(price)) {
					UpdateSlotPrice(slot, price);
				}
			}
		}
		
		/// <summary>
		/// Checks run in order: a missing slot or PriceGroup does nothing, offline gives
		/// "NotConnected" even when a price is known, a blank price gives "TryToConnect", and
		/// otherwise "Connected" shows the minified price.
		/// </summary>
		static void UpdateSlotPrice(Widget slot, string price) {
			if (slot == null) return;
			var priceRoot = slot.TryFind<Widget>("PriceGroup");
			if (priceRoot == null) {
				return;
			}

			if (!Toolbox.IsNetworkAvailable()) {
				priceRoot.SwitchAnimation("NotConnected", null, false);
				return;
			}
			if (string.IsNullOrWhiteSpace(price)) {
				priceRoot.SwitchAnimation("TryToConnect", null, false);
			} else {
				priceRoot.SwitchAnimation("Connected", null, false);
				var priceText = (IText)priceRoot["Price"];
				priceText.Text = price;
				priceText.OverflowMode = TextOverflowMode.Minify;
			}
		}

		ShopOffersDataTracking.LocationStatData GetLocationStatData() {
			// Called from the constructor after city, levelTitle and tierIndex are assigned.
			return new ShopOffersDataTracking.LocationStatData() {
				City = city,
				LevelTitle = levelTitle,
				LevelTierIndex = tierIndex,
			};
		}
		
		IEnumerator<object> huh() {
			// Every button is disabled for the ad. The flag is cleared inside the loop, so it
			// changes only when root has at least one Button.
			foreach (var button in root.DescendantsOf<Button>().ToList()) {
				button.Enabled = false;
				isShadeButtonEnabled = false;
			}
	
			var taskResult = new TaskResult<AdvertisementPendingResult>();
			OnBeforeAdvertisementShown?.Invoke();
			yield return The.AdvertisementManager.ShowAdvertisementTask(taskResult, advertisementLocation, false,
				new DataTracking.LocationStats(city));
			foreach (var button in root.DescendantsOf<Button>().ToList()) {
				// All buttons are re-enabled, including ones that were disabled before the ad.
				button.Enabled = true;
			}
			isShadeButtonEnabled = true;
			// The reward runs only for a rewarded view. Otherwise the popup stays open.
			if (taskResult.Value.Rewarded) {
				OnAdvertisementWatched();
			}
		}

	}
}
