/*
 * Shows a compact coin shop dialog when the player lacks coins for something, offering up to four
 * slots: the cheapest coin pack that covers the need, the next pack, and optionally a travel jar,
 * a starter pack or an extra pack with infinite lives. ShowOrDefault decides whether this compact
 * dialog applies or falls back to the full shop builder. The constructor fills a landscape and a
 * portrait layout with the same slot plan and subscribes to network, purchase and per-frame
 * updates. When a purchase lifts gold to the needed amount, PurchaseHandler starts AnimatingTask,
 * which waits for animations and then ExitAutomatically reports success through onExit. Close
 * unsubscribes the static events and fires the tracking event once.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Lime;
using Button = Lime.Button;

namespace Match
{
	public class ShopCompact : Dialog
	{
		/// <summary>
		/// Product entries shown by OddsInfoDialog; both layouts add to it, so InitCoinPack and
		/// InitTravelJarItem skip ids that are already present.
		/// </summary>
		private readonly List<OddsInfoDialog.ProductInfo> productInfos = new List<OddsInfoDialog.ProductInfo>();
		/// <summary>
		/// Indexed by coin pack index and passed through Localize, so every pack index used with it
		/// must be below seven.
		/// </summary>
		private readonly string[] coinPacksNames = { "[384]", "[385]", "[386]", "[387]", "[423]", "[424]", "[425]" };
		/// <summary>
		/// Every coin label change and colour change loops over this list; ShowOrDefault may append
		/// an external updater after construction.
		/// </summary>
		private readonly List<ScoreUpdater> moneyLabelsUpdaters = new List<ScoreUpdater>();
		private readonly Action<Dialog, bool> onExit;
		private readonly string attemptedPurchaseItemId = string.Empty;
		private readonly int minCoinPack;
		private readonly City city;
		private readonly bool wasOddsShown;
		private readonly int needCoinsAmount;
		private readonly CompactShopOffersDataTracker dataTracker;

		/// <summary>
		/// Set by SafeClose or once a purchase covers the need; blocks further slot clicks and a
		/// second exit.
		/// </summary>
		private bool exiting;
		/// <summary>
		/// Gold value last seen by Update, used to detect changes between frames.
		/// </summary>
		private int oldGold;
		/// <summary>
		/// True while the travel jar coin animation plays; CanExitAutomatically waits for it to
		/// turn false.
		/// </summary>
		private bool isAnimating;
		/// <summary>
		/// Position of the clicked slot inside its layout, or -1; PurchaseHandler resets it after
		/// every callback.
		/// </summary>
		private int selectedCoinSlot = -1;
		private bool shouldStopCoinEffectImmediately;
		private bool isNetworkAvailable;
		private bool wasShopOffersDataTrackingEventFired;
		
		/// <summary>
		/// One jar spline widget per layout that shows the travel jar item, so a purchase animates
		/// the jar in both layouts.
		/// </summary>
		private readonly List<Lime.Widget> travelJar = new List<Lime.Widget>();
		/// <summary>
		/// Jar state and piggy bank balance captured at slot setup and later handed to
		/// PlayTravelJarAnimation.
		/// </summary>
		private string travelJarState;
		private int travelJarGold;
		/// <summary>
		/// Guards TryRunFlyingCoinsAnimation so only one flight of coins starts.
		/// </summary>
		private bool isCoinsFlying;

		protected override float inputActivationDelay { get { return 0.5f; } }
		
		/// <summary>
		/// Returns true only when the compact dialog is created; it needs a positive need, context
		/// IAPs allowed for coins and a usable pack. Otherwise, if allowed, it opens the full shop
		/// on the coins page and still returns false.
		/// </summary>
		public static bool ShowOrDefault(City city, int needCoins, Action<Dialog, bool> onExit, string attemptedPurchaseItemId = null,
			bool allowNewShopInstance = true, bool allowMinimalCoinPack = true, ScoreUpdater externalScoreUpdater = null)
		{
			int minCoinPack = GetMinNecessaryCoinPackIndex(needCoins, allowMinimalCoinPack);
			if (needCoins > 0 && Toolbox.AllowContextSensitiveIAPs(Toolbox.CSIAPType.Coins) && minCoinPack != -1)
			{
				ShopCompact shop = new ShopCompact(city, onExit, needCoins, minCoinPack, attemptedPurchaseItemId);
				// An external updater replaces the dialog's own coin group; because it is added
				// after the constructor ran, the initial colour update did not reach it.
				if (externalScoreUpdater != null)
				{
					shop.Root["CoinsGroup"].Visible = false;
					shop.moneyLabelsUpdaters.Add(externalScoreUpdater);					
				}
				return true;
			}

			if (allowNewShopInstance)
			{
				new ShopBuilder()
					.SetCity(city)
					.SetLackingCoinsMode(needCoins)
					.SetOnExitAction(onExit)
					.SetRequestedPage(ShopPages.Coins)
					.Build(ShopType.Unknown);
			}

			return false;
		}

		/// <summary>
		/// Callers are expected to pass a minCoinPack from GetMinNecessaryCoinPackIndex or the
		/// debug Reopen path, since it indexes pack tables directly.
		/// </summary>
		public ShopCompact(City city, Action<Dialog, bool> onExit, int needCoinsAmount, int minCoinPack, string attemptedPurchaseItemId)
			: base ("Shell/ShopCompactNEW", "Show", Layer.Dialog)
		{
			this.city = city;
			this.needCoinsAmount = needCoinsAmount;
			this.onExit = onExit;
			this.minCoinPack = minCoinPack;
			this.attemptedPurchaseItemId = attemptedPurchaseItemId;

			// Korean and Chinese text gets 8 extra units of spacing after its def and name styles.
			bool useKorChineseText = The.Application.CurrentLanguage == "KR" || The.Application.CurrentLanguage == "CN";

			// dataTracker stays null when tracking is off, and every tracking call below checks
			// for that.
			if (The.Config.TrackingShopOffersEnabled)
			{
				var locationStatData = new ShopOffersDataTracking.LocationStatData
				{
					City = city
				};
				dataTracker = new CompactShopOffersDataTracker(locationStatData, attemptedPurchaseItemId);
			}

			foreach (RichText richText in Root.DescendantsOf<RichText>("DescriptionText"))
			{
				richText.OverflowMode = TextOverflowMode.Minify;
				if (useKorChineseText)
				{
					richText.Find<TextStyle>("def").SpaceAfter += 8;
					richText.Find<TextStyle>("name").SpaceAfter += 8;
				}
			}

			foreach (Frame dealTag in Root.DescendantsOf<Frame>("DealTag"))
			{
				dealTag.Find<SimpleText>("Discount").OverflowMode = TextOverflowMode.Minify;
			}

			foreach (SimpleText subtitle in Root.DescendantsOf<SimpleText>("SubTitle"))
			{
				subtitle.OverflowMode = TextOverflowMode.Minify;
			}

			(Root["Title"] as SimpleText).OverflowMode = TextOverflowMode.Minify;
			// Each CoinsAmount widget gets an updater starting at the current gold, so the labels
			// do not roll on opening.
			foreach (Widget widget in Root.DescendantsOf<Widget>("CoinsAmount"))
			{
				var scoreUpdater = new ScoreUpdater(widget);
				scoreUpdater.Reset(The.Progress.Gold);
				moneyLabelsUpdaters.Add(scoreUpdater);
			}

			oldGold = The.Progress.Gold;

			isNetworkAvailable = Toolbox.IsNetworkAvailable();
			// Unsubscribed in Close; the flag decides whether UpdateSlotPrice shows a price or the
			// not-connected state.
			NetworkMonitor.NetworkStatusChanged += SetNetworkStatus;

			Root["BtnCancel"].Clicked = SafeClose;

			bool isInfiniteLivesPromoEnabled = Toolbox.InfiniteLivesPromoEnabled();
			// The free-spin promo block is shown when the infinite lives promo is off, or when it
			// is on and the wheel-during-promo config is non-zero.
			bool isShowOddsButtonForWOFPromoWithInfiniteLivesEnabled =
				!isInfiniteLivesPromoEnabled || The.Config.WheelOfFortuneForIAPDuringInfiniteLivesPromoEnabled != 0;
			
			Root["WheelOfFortuneInfiniteLivesPromo"].Visible = isInfiniteLivesPromoEnabled;
			Root["PromoFreeSpin"].Visible = isShowOddsButtonForWOFPromoWithInfiniteLivesEnabled;
			
			if (isShowOddsButtonForWOFPromoWithInfiniteLivesEnabled)
			{
				var btnOddsTip = Root["PromoFreeSpin/BtnOddsTip"];
				InitializeOddsButton(btnOddsTip, isInfiniteLivesPromoEnabled);
			}

			if (isInfiniteLivesPromoEnabled)
			{
				var btnOddsTip = Root["WheelOfFortuneInfiniteLivesPromo/BtnOddsTip"];
				InitializeOddsButton(btnOddsTip, isInfiniteLivesPromoEnabled);
			}

			// Example: need 900, piggy bank 600 and gold 400 give 900 <= 1000, so the jar is
			// offered if the event is active and buyable.
			bool shouldShowTravelJarItem = The.EventManager.TravelJar.IsActive()
				&& The.EventManager.TravelJar.CanBuy(The.Progress)
				&& needCoinsAmount <= The.Progress.PiggyBankBalance + The.Progress.Gold;
			
			// Coins from the starter pack contents plus current gold; example: pack coins 1000,
			// gold 200, need 1100 gives necessaryCoins -100, so the starter pack alone covers the
			// need.
			int coinsToPurchaseButNotMore = The.Config.StarterPackContents.Where(r => r.Type == ChestBonusType.Coins).Sum(r => r.MinAmount) + The.Progress.Gold;
			int necessaryCoins = needCoinsAmount - coinsToPurchaseButNotMore;
			
			bool shouldShowStarterPackItem = The.Progress.CanOfferStarterPackInShop() && necessaryCoins <= 0;

			// Local helpers that record each shown offer for tracking; both do nothing when
			// dataTracker is null.
			void UpdateDataTrackingInfoAboutCoinPack(int coinPackIndex, bool hasInfiniteLives)
			{
				if (dataTracker == null)
				{
					return;
				}
				var packId = Purchases.CoinPacksProductIds[coinPackIndex];
				UpdateDataTrackingInfoAboutOfferPack(packId);
				if (hasInfiniteLives)
				{
					dataTracker.AddInfoAboutCoinPackWithInfiniteLives(Purchases.GetShortId(packId));
				}
			}

			void UpdateDataTrackingInfoAboutOfferPack(string packId)
			{
				if (dataTracker == null)
				{
					return;
				}
				dataTracker.AddInfoAboutIAP(new ShopOfferDataTrackingInfo(Purchases.GetShortId(packId), Purchases.GetPrice(packId)));
			}
			
			int coinPack1 = minCoinPack;
			// The second pack is the next larger one, or -1 when the minimum is already the last
			// configured pack.
			int coinPack2 = (minCoinPack == The.Config.ShopCoinPackAmounts.Length - 1)
				? -1
				: minCoinPack + 1;
			int coinPack3 = -1;
			bool coinPack1HasInfiniteLives = The.Config.GetInfiniteLivesDurationForCoinPack(coinPack1) > 0;
			bool coinPack2HasInfiniteLives = The.Config.GetInfiniteLivesDurationForCoinPack(coinPack2) > 0;
			// A third slot with infinite lives is only wanted when the config allows it, neither
			// the starter pack nor the jar is shown, and either three slots are forced or neither
			// visible pack already grants infinite lives.
			bool shouldShowInfiniteLivesSlot = The.Config.CompactShopSlotWithInfiniteLivesEnabled && !shouldShowStarterPackItem && !shouldShowTravelJarItem &&
			                                   (The.Config.CompactShopSlotWithInfiniteLivesAlwaysUse3Slots ||
			                                    (!coinPack1HasInfiniteLives && !coinPack2HasInfiniteLives));
			if (shouldShowInfiniteLivesSlot)
			{
				// The search starts two above the minimum so it never repeats coinPack2, and it
				// takes the first pack with a positive duration.
				for (int packIndex = minCoinPack + 2; packIndex < The.Config.ShopCoinPackAmounts.Length; packIndex++)
				{
					if (The.Config.GetInfiniteLivesDurationForCoinPack(packIndex) > 0)
					{
						coinPack3 = packIndex;
						break;
					}
				}
			}
			
			// Both orientations get identical slot plans, so slot indexes match and
			// RunCoinEffectTask can pick the container by current orientation.
			InitializeLayout(Root["LayoutLandscape"],
				shouldShowTravelJarItem: shouldShowTravelJarItem,
				shouldShowStarterPackItem: shouldShowStarterPackItem,
				coinPack1: coinPack1,
				coinPack2: coinPack2,
				extraCoinPack: coinPack3);
			InitializeLayout(Root["LayoutPortrait"],
				shouldShowTravelJarItem: shouldShowTravelJarItem,
				shouldShowStarterPackItem: shouldShowStarterPackItem,
				coinPack1: coinPack1,
				coinPack2: coinPack2,
				extraCoinPack: coinPack3);

			// Offers are recorded in the same order the slots are filled.
			if (coinPack1 != -1)
			{
				UpdateDataTrackingInfoAboutCoinPack(coinPack1, coinPack1HasInfiniteLives);
			}
			if (coinPack2 != -1)
			{
				UpdateDataTrackingInfoAboutCoinPack(coinPack2, coinPack2HasInfiniteLives);
			}
			if (shouldShowTravelJarItem)
			{
				UpdateDataTrackingInfoAboutOfferPack(Purchases.TravelJarProductId);
			}
			if (shouldShowStarterPackItem)
			{
				UpdateDataTrackingInfoAboutOfferPack(Purchases.StarterPackProductId);
			}
			if (coinPack3 != -1)
			{
				UpdateDataTrackingInfoAboutCoinPack(coinPack3, shouldShowInfiniteLivesSlot);
			}

			UpdateCoinsColor();
			Root.Updating += Update;
			BFGPurchaseManager.ProductPurchased += PurchaseHandler;

			Toolbox.LogCustomPlacement("context_iap_coins");
			// The wheel config picks which of the two IAPWheelABtest animations runs.
			Root.RunAnimation(The.Config.WheelOfFortuneForIAPEnabled == 0 ? "Test" : "Normal", "IAPWheelABtest");
		}

		/// <summary>
		/// The odds button shows only when prize odds are enabled and the wheel promo is allowed at
		/// the moment. The click reads productInfos when pressed, so it sees products added after
		/// this call.
		/// </summary>
		private void InitializeOddsButton(Lime.Widget btnOddsTip, bool isInfiniteLivesPromoEnabled)
		{
			bool isShowOddsButtonForWOFPromoWithInfiniteLivesEnabled =
				isInfiniteLivesPromoEnabled && The.Config.WheelOfFortuneForIAPDuringInfiniteLivesPromoEnabled != 0;
			btnOddsTip.Visible = The.Config.PrizeOddsForWheelOfFortuneEnabled != 0 && 
				(!isInfiniteLivesPromoEnabled || isShowOddsButtonForWOFPromoWithInfiniteLivesEnabled);
			btnOddsTip.Clicked = () =>
			{
				new OddsInfoDialog(productInfos);
			};
		}

		/// <summary>
		/// Clones the Template into Container1 to Container4 and fills them in order: pack one,
		/// pack two, travel jar, starter pack, then the extra pack only if a slot is left. Example:
		/// two packs plus a starter pack fill three slots and select marker "3".
		/// </summary>
		private List<Lime.Widget> InitializeLayout(Lime.Widget layoutContainer,
			bool shouldShowTravelJarItem, bool shouldShowStarterPackItem, int coinPack1, int coinPack2, int extraCoinPack)
		{
			List<Lime.Widget> slots = new List<Lime.Widget>();

			Lime.Widget templateSlot = layoutContainer["Template"];
			// The template is detached so it is not shown itself and only its clones appear.
			templateSlot.Unlink();

			for (int i = 0; i < 4; i++)
			{
				Widget slotPlaceholder = layoutContainer["Container" + (i + 1)];
				var slot = templateSlot.Clone<Lime.Widget>();
				slotPlaceholder.AddNode(slot);
				slots.Add(slot);
			}

			int currentSlot = 0;
			if (coinPack1 != -1)
			{
				InitCoinPack(coinPack1, slots[currentSlot], currentSlot);
				currentSlot++;
			}
			if (coinPack2 != -1)
			{
				InitCoinPack(coinPack2, slots[currentSlot], currentSlot);
				currentSlot++;
			}

			if (shouldShowTravelJarItem)
			{
				InitTravelJarItem(slots[currentSlot], currentSlot);
				currentSlot++;
			}

			if (shouldShowStarterPackItem)
			{
				InitStarterPackItem(slots[currentSlot], currentSlot);
				currentSlot++;
			}
			if (extraCoinPack != -1 && currentSlot < slots.Count)
			{
				InitCoinPack(extraCoinPack, slots[currentSlot], currentSlot);
				currentSlot++;
			}

			// The marker named after the filled slot count chooses the layout arrangement; without
			// such a marker the frame is left unchanged.
			Marker marker = layoutContainer.DefaultAnimation.Markers.TryFind(currentSlot.ToString());
			if (marker != null)
			{
				layoutContainer.DefaultAnimation.Frame = marker.Frame;
			}


			// Every clone, filled or not, is centred and sized to its container.
			foreach (Widget slot in slots)
			{
				slot.CenterOnParent();
				slot.Size = slot.ParentWidget.Size;
			}

			return slots;
		}

		/// <summary>
		/// slotId is the slot's position in the layout; it becomes selectedCoinSlot and later picks
		/// the container for the coin effect.
		/// </summary>
		private void InitCoinPack(int pack, Lime.Widget slot, int slotId)
		{
			int coins = The.Config.GetCoinPackAmount(pack, null);
			string price = Purchases.GetPrice(Purchases.CoinPacksProductIds[pack]);

			// The slot animation has one marker per pack index, which selects that pack's artwork.
			slot.DefaultAnimation.Frame = slot.DefaultAnimation.Markers[pack].Frame;
			UpdateSlotPrice(slot, price);
			SetupOdds(slot["RewardOdds"], Purchases.CoinPacksProductIds[pack]);

			int infiniteLivesDurationForCoinPack = The.Config.GetInfiniteLivesDurationForCoinPack(pack);
			bool hasInfiniteLives = infiniteLivesDurationForCoinPack > 0;
			slot["InfiniteLivesBadge"].Visible = hasInfiniteLives;

			slot["InfiniteLivesBadge/EffectTime"].Text =
				Toolbox.GetFormattedTime(infiniteLivesDurationForCoinPack, false, true, true);
			((IText)slot["InfiniteLivesBadge/EffectTime"]).OverflowMode = TextOverflowMode.Minify;

			slot["DescriptionText"].Text = $"<name>{coinPacksNames[pack].Localize()}</name>\n{coins.Localize()}";

			// The deal tag is re-evaluated every frame, so it appears or disappears as the deal
			// turns active or inactive.
			slot.Updating += (float delta) =>
			{
				UpdateSlotFunc(slot["DealTag"], () => The.Config.GetCoinPackDeal(pack));
			};

			// The price watcher task refreshes the price every frame.
			Root.Tasks.Add(PriceWatcher(slot, Purchases.CoinPacksProductIds[pack]));

			slot["Btn"].Clicked = () =>
			{
				if (!exiting && !wasOddsShown)
				{
					dataTracker?.OnSomeOfferClicked();
					selectedCoinSlot = slotId;
					StartPurchase(Purchases.CoinPacksProductIds[pack]);
				}
			};

			// The odds icon name caps at Coins6; example: pack 6 gives "Coins6", as does pack 5.
			if (!productInfos.Exists(p => p.Id == Purchases.CoinPacksProductIds[pack]))
			{
				productInfos.Add(new OddsInfoDialog.ProductInfo(Purchases.CoinPacksProductIds[pack],
					coinPacksNames[pack], "Coins" + Math.Min(pack + 1, 6).ToString()));
			}
		}

		private void StartPurchase(string productId)
		{
			Purchases.StartPurchase(productId, city);
		}

		private void InitTravelJarItem(Lime.Widget slot, int slotId)
		{
			TravelJar travelJar = The.EventManager.TravelJar;
			string price = Purchases.GetPrice(Purchases.TravelJarProductId);

			slot.RunAnimation("TravelJar");
			UpdateSlotPrice(slot, price);

			Root.Tasks.Add(PriceWatcher(slot, Purchases.TravelJarProductId));

			Widget travelJarSplineEffect = slot["TravelJarGroup"]["TravelJar"];
			// Only Low, Ready and Full start a jar animation; any other state keeps the default.
			string relevantState =travelJar.GetRelevantState(travelJar.Progress.Balance);
			if (relevantState == "Low")
			{
				travelJarSplineEffect.RunAnimation("Low");
			}
			else if (relevantState == "Ready")
			{
				travelJarSplineEffect.RunAnimation("ReadyToBuy");
			}
			else if (relevantState == "Full")
			{
				travelJarSplineEffect.RunAnimation("Full");
			}

			// Get the current jar balance to copy it over to the numeric description.
			string balance = travelJar.Progress.Balance.Localize();
			slot["DescriptionText"].Text = $"<name>{"[16198]Special Offer!".Localize()}</name>\n{balance}";

			slot["Btn"].Clicked = () =>
			{
				if (!exiting && !wasOddsShown)
				{
					dataTracker?.OnSomeOfferClicked();
					selectedCoinSlot = slotId;
					StartPurchase(Purchases.TravelJarProductId);
				}
			};

			// Jar state and balance are stored here so PurchaseHandler can animate from the values
			// shown when the dialog opened.
			this.travelJar.Add(travelJarSplineEffect);
			travelJarState = relevantState;
			travelJarGold = The.Progress.PiggyBankBalance;

			if (!productInfos.Exists(p => p.Id == Purchases.TravelJarProductId))
			{
				productInfos.Add(new OddsInfoDialog.ProductInfo(Purchases.TravelJarProductId, "[14586]Travel Jar!", "TravelJar"));
			}
		}

		/// <summary>
		/// Sets labels to gold minus the jar value so the coins appear to arrive. It then waits
		/// until this dialog is on top, pauses 0.2 seconds, and plays the buy animation if coins
		/// are not already flying. The marker actions start the coin flight when the animation
		/// reaches them.
		/// </summary>
		private IEnumerator<object> PlayTravelJarAnimation(Widget travelJar, string state, int value)
		{
			yield return 0f;
			isAnimating = true;
			foreach (ScoreUpdater scoreUpdater in moneyLabelsUpdaters)
			{
				scoreUpdater.Set(The.Progress.Gold - value, true);
			}
			while (!IsTopDialog())
			{
				yield return null;
			}
			yield return 0.2f;
			if (!isCoinsFlying)
			{
				if (state == "Full")
				{
					travelJar.RunAnimation("BuyFull");
				}
				else
				{
					travelJar.RunAnimation("BuyNotFull");
				}
			}
			Marker buyFullCoinsMarker = travelJar.DefaultAnimation.Markers["CoinsFull"];
			buyFullCoinsMarker.CustomAction += () =>
			{
				TryRunFlyingCoinsAnimation(25, travelJar);
			};
			Marker buyNotFullCoinsMarker = travelJar.DefaultAnimation.Markers["CoinsNotFull"];
			buyNotFullCoinsMarker.CustomAction += () =>
			{
				TryRunFlyingCoinsAnimation(25, travelJar);
			};
		}

		/// <summary>
		/// Both jar markers and both layouts call this, and the flag makes only the first call
		/// start FlyingCoinsTask.
		/// </summary>
		private void TryRunFlyingCoinsAnimation(int value, Widget travelJar)
		{
			if (isCoinsFlying)
			{
				return;
			}
			isCoinsFlying = true;
			Root.Tasks.Add(FlyingCoinsTask(value, travelJar));
		}

		/// <summary>
		/// Sends count coins along splines from the jar emitter to the coin icon, each from a
		/// random one of five prototypes, with a random delay of 0 or 0.03 seconds before each. The
		/// first arrival rolls the labels to the real gold over 0.7 seconds. After the loop it
		/// waits 0.7 seconds plus 30 frames and then clears isAnimating, which lets the automatic
		/// exit proceed.
		/// </summary>
		private IEnumerator<object> FlyingCoinsTask(int count, Widget travelJar)
		{
			Widget coinEffectContainer = Root["Win"];

			Widget splineFromContainer = travelJar["ParticleEmitter1"];
			Widget splineToContainer = Root["CoinsIcon"];

			// Coins are placed one layer above the Win container so they draw over it.
			int baseTextLayer = coinEffectContainer.GetEffectiveLayer();

			Widget[] flyingCoinsProtoWidgets = new Widget[5];
			for (int i = 0; i < 5; i++)
			{
				flyingCoinsProtoWidgets[i] = travelJar[$"FlyingGoldScaled0{i+1}"];
			}

			foreach (Widget flyingCoinsProtoWidget in flyingCoinsProtoWidgets)
			{
				flyingCoinsProtoWidget.Visible = false;
			}

			bool firstReached = false;
			double timeout = AnimationUtils.FramesToSeconds(30);
			var t = new List<float> { 0, 0.03f };
			for (int i = 0; i < count; i++)
			{
				Widget protoWidget = Toolbox.Random(flyingCoinsProtoWidgets);
				yield return Toolbox.Random(t);
				Widget marble = Toolbox.SetupSplineEffect(protoWidget, splineFromContainer, splineToContainer, () =>
				{
					if (!firstReached)
					{
						foreach (ScoreUpdater scoreUpdater in moneyLabelsUpdaters)
						{
							scoreUpdater.Set(The.Progress.Gold, false, 0.7f);
						}
					}

					firstReached = true;
				});
				marble["MarbleGroup"].RunAnimation("Start");
				marble.Layer = baseTextLayer + 1;
			}

			yield return 0.7f + timeout;
			isAnimating = false;
		}

		/// <summary>
		/// Unlike coin packs, the starter pack adds no product info, so it has no entry in the odds
		/// dialog.
		/// </summary>
		private void InitStarterPackItem(Lime.Widget slot, int slotId)
		{
			string price = Purchases.GetPrice(Purchases.StarterPackProductId);

			(slot["Title"] as IText).OverflowMode = TextOverflowMode.Minify;
			slot.RunAnimation("StarterPack");

			UpdateSlotPrice(slot, price);

			Root.Tasks.Add(PriceWatcher(slot, Purchases.StarterPackProductId));

			slot["Btn"].Clicked = () =>
			{
				if (!exiting && !wasOddsShown)
				{
					///tracking
					dataTracker?.OnSomeOfferClicked();
					selectedCoinSlot = slotId;
					StartPurchase(Purchases.StarterPackProductId);
				}
			};
		}

		private IEnumerator<object> PriceWatcher(Widget slot, string productId)
		{
			// Allow localized prices to become available before refreshing them. If we don't do this,
			// the displayed price will often be an empty string.
			string price = Purchases.GetPrice(productId);

			// The loop never ends on its own; it keeps polling for as long as Root's task list
			// runs it.
			while (true)
			{
				yield return null;

				// The slot is refreshed only with a price that is not blank; while it is blank,
				// the slot keeps its current state.
				price = Purchases.GetPrice(productId);
				if (!price.IsNullOrWhiteSpace())
				{
					UpdateSlotPrice(slot, price);
				}
			}
		}

		/// <summary>
		/// Reports a cancel (false) to onExit exactly once, since exiting blocks repeated calls
		/// from the button or the back key.
		/// </summary>
		private void SafeClose()
		{
			if (!exiting)
			{
				Toolbox.LogCustomPlacement("not_enough_coins");
				exiting = true;
				onExit?.Invoke(this, false);
				Close();
			}
		}

		private void UpdateCoinsColor()
		{
			// Red means a positive need that current gold does not cover; example: need 500 with
			// gold 300 turns the labels red, and with gold 500 they turn white.
			bool isRed = false;

			if (needCoinsAmount > 0 && The.Progress.Gold < needCoinsAmount)
			{
				isRed = true;
			}

			foreach (ScoreUpdater scoreUpdater in moneyLabelsUpdaters)
			{
				scoreUpdater.GetWidget().Color = isRed ? Color4.Red : Color4.White;
			}
		}

		protected override bool HandleAndroidBackButton()
		{
			SafeClose();
			return true;
		}

		/// <summary>
		/// Checks run in a fixed order: with no network it shows NotConnected whatever the price, a
		/// null price shows TryToConnect, and any other string, even empty, is shown as Connected.
		/// </summary>
		private void UpdateSlotPrice(Widget slot, string price)
		{
			if (slot == null)
			{
				return;
			}

			Widget priceGroup = slot.TryFind<Widget>("PriceGroup");
			if (priceGroup == null)
			{
				return;
			}

			if (!isNetworkAvailable)
			{
				priceGroup.SwitchAnimation("NotConnected");
				return;
			}

			if (price == null)
			{
				priceGroup.SwitchAnimation("TryToConnect");
				return;
			}

			priceGroup.SwitchAnimation("Connected");
			var priceTextWidget = priceGroup["Price"] as IText;
			priceTextWidget.Text = price;
			priceTextWidget.OverflowMode = TextOverflowMode.Minify;
		}

		/// <summary>
		/// Slot names use two digits; example: slotId 3 gives "SlotCoins03".
		/// </summary>
		private Lime.Widget GetSlot(int slotId) => Root[$"SlotCoins{slotId:00}"];

		private Lime.Widget GetOddsSlot(int slotId) => Root[$"SlotOdds{slotId:00}"];

		/// <summary>
		/// Sets up a slot found by name directly under Root instead of a cloned layout slot. Unlike
		/// InitCoinPack, it adds the product info without a duplicate check and takes the artwork
		/// from the IcoGroup markers.
		/// </summary>
		private void SetupCoinsSlot(int slotId, int pack)
		{
			int coins = The.Config.GetCoinPackAmount(pack, null);
			var slot = Root["SlotCoins0" + slotId];
			string price = Purchases.GetPrice(Purchases.CoinPacksProductIds[pack]);
			UpdateSlotPrice(slot, price);
			SetupOdds(GetOddsSlot(slotId), Purchases.CoinPacksProductIds[pack]);

			int infiniteLivesDurationForCoinPack = The.Config.GetInfiniteLivesDurationForCoinPack(pack);
			bool hasInfiniteLives = infiniteLivesDurationForCoinPack > 0;
			slot["InfiniteLivesBadge"].Visible = hasInfiniteLives;

			slot["InfiniteLivesBadge/EffectTime"].Text =
				Toolbox.GetFormattedTime(infiniteLivesDurationForCoinPack, false, true, true);
			((IText)slot["InfiniteLivesBadge/EffectTime"]).OverflowMode = TextOverflowMode.Minify;

			slot["IcoGroup"].DefaultAnimation.Frame = slot["IcoGroup"].DefaultAnimation.Markers[pack].Frame;

			slot["DescriptionText"].Text = $"<name>{coinPacksNames[pack].Localize()}</name>\n{coins.Localize()}";

			slot.Updating += (float delta) =>
			{
				UpdateSlotFunc(slot["DealTag"], () => The.Config.GetCoinPackDeal(pack));
			};

			slot["Btn"].Clicked = () =>
			{
				if (!exiting && !wasOddsShown)
				{
					selectedCoinSlot = slotId;
					dataTracker?.OnSomeOfferClicked();
					StartPurchase(Purchases.CoinPacksProductIds[pack]);
				}
			};

			productInfos.Add(new OddsInfoDialog.ProductInfo(Purchases.CoinPacksProductIds[pack],
					coinPacksNames[pack], "Coins" + Math.Min(pack + 1, 6).ToString()));
		}

		private void SetupOdds(Lime.Widget oddsTip, string productId)
		{
			// Falls back to the legacy wheel rewards when the product has no own reward list.
			var rewards = The.Config.GetRewardsByPurchase(productId) ?? The.Config.LegacyPurchaseWheelRewards;

			// Percentages are truncated to whole numbers; example: three equal weights show 33%
			// each, summing to 99.
			float totalWeight = rewards.Sum(r => r.Weight);
			for (int i = 0; i < rewards.Count; i++)
			{
				var reward = rewards[i];
				var rewardGroup = oddsTip[$"Reward{i + 1:00}"];
				oddsTip[$"RewardOdds{i + 1:00}"].Text = ((int)(reward.Weight / totalWeight * 100)).Localize() + "%";
				ShopDialog.SetupOddsRewardIcon(rewardGroup, reward.Reward.Type, reward.Reward.MinAmount, reward.Reward.MaxAmount);
			}

			if (wasOddsShown)
			{
				oddsTip.RunAnimation("Shown");
			}
		}

		/// <summary>
		/// Debug-only items that reopen the dialog with changed parameters or change config and
		/// progress values first.
		/// </summary>
		public override void FillDebugMenuItems(RainbowDash.Menu menu)
		{
			menu.Section("Main")
				.Item("Reset permanent purchases", () =>
				{
					The.Progress.PermanentPurchases.Clear();
				}, supportedPlatforms: RainbowDash.Platform.All);

			RainbowDash.Section reopenSection = menu.Section("Reopen with");
			bool canShowStarterPack = The.Progress.CanOfferStarterPackInShop();
			bool isInfiniteLivesPromoEnabled = Toolbox.InfiniteLivesPromoEnabled();
			int necessaryCoins = needCoinsAmount;						
			bool showTravelJarItem = The.EventManager.TravelJar.IsActive();
			string currentState = $"Current parameters: Need({necessaryCoins}) Pack({minCoinPack}) TravelJar({showTravelJarItem}) StarterPack({canShowStarterPack}) InfLivesPromo({isInfiniteLivesPromoEnabled})";
			reopenSection.Item(currentState, () =>
			{
				Reopen(necessaryCoins, minCoinPack);
			}, supportedPlatforms: RainbowDash.Platform.All);

			RainbowDash.Section coinsAmountSection = reopenSection.SubSection($"Need coins amount: {necessaryCoins}");
			// Offsets applied to the current need, so a negative result reopens with a need of
			// zero or below.
			int[] amounts = { -10000, -1000, -100, -50, -25, -10, -1, 1, 10, 25, 50, 100, 1000, 10000 };
			foreach (int amount in amounts)
			{
				coinsAmountSection.Item(amount.ToString(), () =>
				{
					Reopen(necessaryCoins + amount, minCoinPack);
				}, supportedPlatforms: RainbowDash.Platform.All);
			}


			RainbowDash.Section coinsPackSection = reopenSection.SubSection("Coin packs");
			for (int j = 0; j < Purchases.CoinPacksProductIds.Length; j++)
			{
				// The copy gives each closure its own index; the for variable itself is shared by
				// all iterations.
				int savedCoinPackIndex = j;
				coinsPackSection.Item(Purchases.CoinPacksProductIds[savedCoinPackIndex], () => Reopen(necessaryCoins, savedCoinPackIndex),
					supportedPlatforms: RainbowDash.Platform.All);
			}

			if (isInfiniteLivesPromoEnabled)
			{
				reopenSection.Item($"Disabled infinite lives promo", () =>
				{
					The.Config.InfiniteLivesPromoEnabled = 0;
					Reopen(necessaryCoins, minCoinPack);
				}, supportedPlatforms: RainbowDash.Platform.All);
			}
			else
			{
				reopenSection.Item($"Enabled infinite lives promo", () =>
				{
					The.Config.InfiniteLivesPromoEnabled = 1;
					// Enabling the promo sets it to run from now for one day by server time.
					The.Config.InfiniteLivesPromoTimeRange = new UnlockRange
					{
						Begin = TimeServer.GetTime(),
						End = TimeServer.GetTime() + TimeSpan.FromDays(1)
					};
					Reopen(necessaryCoins, minCoinPack);
				}, supportedPlatforms: RainbowDash.Platform.All);
			}

			// Toggles the forced starter pack and extends its end time without reopening, so the
			// change shows on the next opening.
			reopenSection.Item(The.Application.StarterPackActiveForcedly ? "Disabled starter pack" : "Enabled starter pack", () =>
			{
				The.Application.StarterPackActiveForcedly = !The.Application.StarterPackActiveForcedly;
				The.Progress.StarterPackOfferEndTime = DateTime.MaxValue;
				if (The.Application.StarterPackActiveForcedly)
				{
					The.Progress.PermanentPurchases.Remove("StarterPack");
				}
			}, supportedPlatforms: RainbowDash.Platform.All);

			reopenSection.Item("Add coins to starter pack", () =>
			{
				// Adds exactly the missing coins to the starter pack contents so that its coins
				// plus gold cover the need.
				var coinsToPurchaseButNotMore = The.Config.StarterPackContents.Where(r => r.Type == ChestBonusType.Coins).Sum(r => r.MinAmount) + The.Progress.Gold;
				int necessaryCoinsForStarterPack = needCoinsAmount - coinsToPurchaseButNotMore;
				if (necessaryCoinsForStarterPack > 0)
				{
					The.Config.StarterPackContents.Add(new ChestBonusConfig
					{
						MinAmount = necessaryCoinsForStarterPack,
						MaxAmount = necessaryCoinsForStarterPack,
						Type = ChestBonusType.Coins
					});
				}
				Reopen(necessaryCoins, minCoinPack);
			}, supportedPlatforms: RainbowDash.Platform.All);
			
			base.FillDebugMenuItems(menu);
		}

		/// <summary>
		/// Runs every frame; a rise in gold also plays the Collected animation on the coin icon.
		/// </summary>
		private void Update(float delta)
		{
			if (The.Progress.Gold != oldGold)
			{
				UpdateCoinsColor();
				if (The.Progress.Gold > oldGold)
				{
					Root["CoinsGroup/CoinsIcon"].RunAnimation("Collected");
				}
				oldGold = The.Progress.Gold;
				
				foreach (ScoreUpdater scoreUpdater in moneyLabelsUpdaters)
				{
					scoreUpdater.RollTo(oldGold);
				}
			}
		}

		public override void Close()
		{
			// The tracking event fires at most once, on the first Close.
			if (!wasShopOffersDataTrackingEventFired && The.Config.TrackingShopOffersEnabled)
			{
				FireShopOffersDataTrackingEvent();
				wasShopOffersDataTrackingEventFired = true;
			}

			// Both handlers are static events, so removing them here stops callbacks after the
			// dialog closes.
			BFGPurchaseManager.ProductPurchased -= PurchaseHandler;
			NetworkMonitor.NetworkStatusChanged -= SetNetworkStatus;
			base.Close();
			The.SocialManager.TrySync();
		}

		private void SetNetworkStatus(bool isActive)
		{
			isNetworkAvailable = isActive;
		}

		/// <summary>
		/// Receives every purchase made while the dialog is open, not only those started here. Coin
		/// packs, the travel jar and the starter pack count as coin updates. selectedCoinSlot is
		/// cleared whatever the outcome.
		/// </summary>
		private void PurchaseHandler(bool isSuccess, string id, string transactionId, bool restoring)
		{
			if (isSuccess)
			{
				bool shouldUpdateCoins = false;
				if (Purchases.GetCoinPack(id) >= 0)
				{
					shouldUpdateCoins = true;
				}

				if (id == Purchases.TravelJarProductId)
				{
					shouldUpdateCoins = true;
					foreach (Widget jar in travelJar)
					{
						Root.Tasks.Add(PlayTravelJarAnimation(jar, travelJarState, travelJarGold));
					}
				}

				if (id == Purchases.StarterPackProductId)
				{
					shouldUpdateCoins = true;
				}

				if (shouldUpdateCoins)
				{
					UpdateCoinsColor();
				}

				Task animatingTask = null;
				// Automatic exit starts only once: a coin-type purchase, not already exiting, a
				// positive need, and gold now at or above it.
				if (shouldUpdateCoins && !exiting && needCoinsAmount > 0 && The.Progress.Gold >= needCoinsAmount)
				{
					if (!exiting)
					{
						animatingTask = Root.Tasks.Add(AnimatingTask);
					}
					exiting = true;									
				}

				if (selectedCoinSlot != -1)
				{
					Root.Tasks.Add(RunCoinEffectTask(selectedCoinSlot));
					if (animatingTask != null)
					{
						// Lets the free wheel dialog delay itself until the automatic-exit waiting
						// task has finished.
						WheelOfFortuneFree.WheelDelayWaitPredicate = Task.WaitWhile(() => !animatingTask.Completed);
					}
				}
			}

			selectedCoinSlot = -1;
		}

		/// <summary>
		/// Clones the clicked slot's CoinEffect from the current orientation's layout and moves it
		/// to Root at the same screen position, so it draws above the slots. An orientation change
		/// disposes it because the position belongs to the old layout.
		/// </summary>
		private IEnumerator<object> RunCoinEffectTask(int coinSlot)
		{
			Widget effect = The.Application.IsPortraitOrientation 
				? Root[$"LayoutPortrait/Container{coinSlot + 1}/CoinEffect"]
				: Root[$"LayoutLandscape/Container{coinSlot + 1}/CoinEffect"];
			Vector2 position = effect.CalcPositionInSpaceOf(Root);
			effect = effect.Clone<Widget>();
			effect.Unlink();
			effect.PushToNode(Root);
			effect.Position = position;
			var animation = effect.RunAnimation("Start");
			shouldStopCoinEffectImmediately = false;
			while (animation.IsRunning)
			{
				if (shouldStopCoinEffectImmediately)
				{
					effect.UnlinkAndDispose();
					shouldStopCoinEffectImmediately = false;
					yield break;
				}
				yield return null;
			}
		}

		protected override void OnOrientationChanged()
		{
			base.OnOrientationChanged();
			// Stops a running coin effect, whose position was computed for the previous layout.
			shouldStopCoinEffectImmediately = true;
		}

		private bool CanExitAutomatically()
		{
			return IsTopDialog() && !isAnimating;
		}

		/// <summary>
		/// Waits one second, then polls until the dialog is on top and no jar animation runs, and
		/// confirms again after 0.3 seconds before scheduling the exit.
		/// </summary>
		private IEnumerator<object> AnimatingTask()
		{
			yield return 1f;
			while (true)
			{
				if (!CanExitAutomatically())
				{
					yield return 0;
					continue;
				}

				// check twice to be sure
				yield return 0.3f;
				if (CanExitAutomatically())
				{
					break;
				}
			}

			Root.Tasks.Add(ExitAutomatically);
		}

		/// <summary>
		/// After another second it also waits while a free wheel dialog is on top, then reports
		/// success (true) to onExit.
		/// </summary>
		private IEnumerator<object> ExitAutomatically()
		{
			yield return 1f;
			while (GetTopDialog() is WheelOfFortuneFree)
			{
				yield return null;
			}
			onExit?.Invoke(this, true);
			Close();
		}

		/// <summary>
		/// Lets other code deliver gold into this dialog: the amount updater sets the labels
		/// directly, and delivery plays Collected unless it is already running.
		/// </summary>
		public override GoldBar GetGoldBar()
		{
			Widget goldGroup = Root["CoinsIcon"];
			return new GoldBar
			{
				Icon = goldGroup,
				AmountUpdater = amount =>
				{
					UpdateCoinsColor();
					foreach (ScoreUpdater scoreUpdater in moneyLabelsUpdaters)
					{
						scoreUpdater.Set(amount, true);
					}					
				},
				ItemDeliveryHandler = () =>
				{
					if (!goldGroup.DefaultAnimation.IsRunning)
					{
						goldGroup.RunAnimation("Collected");
					}
				}
			};
		}

		private void FireShopOffersDataTrackingEvent()
		{
			dataTracker?.FireShopOffersDataTrackingEvent();
		}

		/// <summary>
		/// The deal is read twice, once for visibility and once for the discount text.
		/// </summary>
		private static void UpdateSlotFunc(Widget dealTag, Func<ShopDeal> getDeal)
		{
			bool visible = getDeal().IsActive();
			if (visible)
			{
				dealTag["Discount"].Text = getDeal().GetLocalizedString();
			}
			dealTag.Visible = visible;
		}

		/// <summary>
		/// Returns the first pack whose coins plus current gold reach needCoins, starting at pack 1
		/// when the minimal pack is not allowed. Example: gold 100, need 500, packs of 100, 500 and
		/// 1200 coins: pack 0 gives 200, pack 1 gives 600, so 1 is returned.
		/// </summary>
		private static int GetMinNecessaryCoinPackIndex(int needCoins, bool allowMinimalCoinPack = true)
		{
			int minCoinPack = -1;
			int packCount = The.Config.ShopCoinPackAmounts.Length;
			for (int packIndex = allowMinimalCoinPack ? 0 : 1; packIndex < packCount; packIndex++)
			{
				if (The.Config.GetCoinPackAmount(packIndex, null) + The.Progress.Gold >= needCoins)
				{
					minCoinPack = packIndex;
					break;
				}
			}
			// The pack after the chosen one must report a positive amount, otherwise the result
			// becomes -1; with no match this checks pack 0.
			if (The.Config.GetCoinPackAmount(minCoinPack + 1, null) <= 0)
			{
				minCoinPack = -1;
			}
			return minCoinPack;
		}

		/// <summary>
		/// The new dialog is built before this one closes; Close does not invoke onExit, so the
		/// caller's callback moves on to the new instance.
		/// </summary>
		private void Reopen(int coinsAmount, int pack)
		{
			new ShopCompact(city, onExit, coinsAmount, pack, attemptedPurchaseItemId);
			Close();
		}
	}
}
