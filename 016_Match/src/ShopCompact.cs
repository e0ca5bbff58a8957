/*
 * Shows a compact in-game store offering the smallest coin pack that covers a coin shortfall, plus
 * optional alternative offers, and closes itself once enough coins arrive. ShowOrDefault picks the
 * pack and decides between this dialog and the full Shop. The constructor fills landscape and
 * portrait layouts from one template, so every offer exists twice and handlers act on both copies.
 * Purchases arrive through the static ProductPurchased event; PurchaseHandler plays the reward
 * animations and, when the shortfall is covered, starts ExitAutomatically. That exit waits until
 * this is the top dialog and isAnimating is clear, and Close must run to unhook the static
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using RainbowDash;
using CO.Valmelia.Sdk;

namespace Match
{
	public class ShopCompact : Dialog
	{
		/// <summary>
		/// Display-name keys indexed by coin pack index, parallel to Purchases.CoinPacksProductIds;
		/// the indexing assumes at least as many entries as packs.
		/// </summary>
		static string[] coinPacksNames = new string[] {
			"[384]",
			"[385]",
			"[386]",
			"[387]",
			"[423]",
			"[424]",
			"[425]"
		};

		/// <summary>
		/// Set by manual close or automatic exit; once set, buy buttons and SafeClose do nothing.
		/// </summary>
		private bool exiting;
		/// <summary>
		/// Coins the caller needs; zero or less disables the red warning colour and the automatic
		/// exit.
		/// </summary>
		private int needCoinsAmount = 0;
		/// <summary>
		/// Gold seen on the previous frame, so Update reacts only when the balance changes.
		/// </summary>
		private int oldGold;
		private Action<Dialog, bool> onExit;
		private int minCoinPack = 0;
		/// <summary>
		/// Set when a coin pack purchase has already sent the offer-conversion analytics event, so
		/// SafeClose does not also send the declined event.
		/// </summary>
		private bool sentKontagentEvent = false;
		/// <summary>
		/// Index of the slot whose buy button was pressed, used to play that slot's coin effect on
		/// success; -1 means none, and it is reset after every purchase result.
		/// </summary>
		private int selectedCoinSlot = -1;
		private City city;
		private bool waitingForAutomaticExit = false;
		private bool oddsShown = false;
		/// <summary>
		/// One updater per "CoinsAmount" label in either layout, all kept in sync.
		/// </summary>
		private List<ScoreUpdater> moneyLabels = new List<ScoreUpdater>();
		/// <summary>
		/// Products listed in the odds dialog, de-duplicated by id because both layouts add the
		/// same products.
		/// </summary>
		private List<OddsInfoDialog.ProductInfo> productInfos = new List<OddsInfoDialog.ProductInfo>();
		/// <summary>
		/// True while travel jar and flying coin animations run; blocks the automatic exit.
		/// </summary>
		private bool isAnimating = false;
		private bool networkAvailable = false;
		/// <summary>
		/// Jar widgets from both layouts; travelJarState and travelJarGold hold the state and
		/// balance read when they were set up, used later for the buy animation.
		/// </summary>
		private List<Widget> travelJar = new List<Widget>();
		private string travelJarState;
		private int travelJarGold;
		/// <summary>
		/// Guards the flying coins so the jar markers of both layouts start them only once per
		/// dialog.
		/// </summary>
		private bool isCoinsFlying;

		/// <summary>
		/// Returns true only when the compact dialog was opened. Otherwise it resets the store page
		/// and, if allowed, opens the full Shop, still returning false. The compact dialog needs a
		/// real shortfall, context-sensitive coin offers enabled, and a matching pack index.
		/// </summary>
		static public bool ShowOrDefault(City city, int needCoins, Action<Dialog, bool> onExit, bool allowNewShopInstance = true, bool allowMinimalCoinPack = true)
		{
			int minPackIndex = getMinNecessaryCoinPackIndex(needCoins, allowMinimalCoinPack);
			if (needCoins > 0 && Toolbox.AllowContextSensitiveIAPs(Toolbox.CSIAPType.Coins) && minPackIndex != -1)
			{
				new ShopCompact(city, onExit, needCoins, minPackIndex);
				return true;
			}

			The.ApplicationData.StorePage = 0;

			if (allowNewShopInstance)
			{
				var shop = new Shop(city, onExit, needCoins);
			}
			return false;
		}

		public ShopCompact(City city, Action<Dialog, bool> onExit, int needCoinsAmount, int minCoinPack)
		  : base("Shell/ShopCompactNEW", "Show", Layer.Dialog, true, City.Sydney)
		{
			this.city = city;
			this.needCoinsAmount = needCoinsAmount;
			this.onExit = onExit;
			this.minCoinPack = minCoinPack;

			// Korean and Chinese text gets 8 extra units of spacing after the description styles.
			var fontsReducedSize = Lime.AssetsBundle.CurrentLanguage == "KR" || Lime.AssetsBundle.CurrentLanguage == "CN";
			foreach (var text in Root.DescendantsOf<RichText>("DescriptionText"))
			{
				text.OverflowMode = TextOverflowMode.Ellipsis;
				if (fontsReducedSize)
				{
					text.Find<TextStyle>("def").SpaceAfter += 8;
					text.Find<TextStyle>("name").SpaceAfter += 8;
				}
			}
			foreach (var text in Root.DescendantsOf<Frame>("DealTag"))
			{
				text.Find<SimpleText>("Discount").OverflowMode = TextOverflowMode.Ellipsis;
			}
			foreach (var text in Root.DescendantsOf<SimpleText>("SubTitle"))
			{
				text.OverflowMode = TextOverflowMode.Ellipsis;
			}

			(Root["Title"] as SimpleText).OverflowMode = TextOverflowMode.Ellipsis;

			// Labels start at the current gold without rolling, and oldGold is set to match so
			// Update sees no change on the first frame.
			foreach (var label in Root.DescendantsOf<Widget>("CoinsAmount"))
			{
				var updater = new ScoreUpdater(label, 0);
				updater.Reset(The.Progress.Gold);
				moneyLabels.Add(updater);
			}
			oldGold = The.Progress.Gold;

			// Advance runs the watcher's first step at once, so networkAvailable is set before the
			// layouts below call UpdateSlotPrice.
			Root.Tasks.Add(NetworkWatcher).Advance();

			Root["BtnCancel"].Clicked = SafeClose;

			// Only one wheel promo is visible: infinite lives wins, and the free-spin one also
			// needs a valid config.
			bool infLivesPromoEnabled = Toolbox.InfiniteLivesPromoEnabled();
			Root["WheelOfFortuneInfiniteLivesPromo"].Visible = infLivesPromoEnabled;
			Root["WheelOfFortuneFreeSpinPromo"].Visible = !infLivesPromoEnabled && The.Config.IsFreeSpinPromoValid;

			var oddsTip = infLivesPromoEnabled ?
				Root["WheelOfFortuneInfiniteLivesPromo/BtnOddsTip"] :
				Root["WheelOfFortuneFreeSpinPromo/BtnOddsTip"];

			// The odds tip needs the odds feature on; during the infinite lives promo it also
			// needs the wheel-for-IAP flag.
			oddsTip.Visible = The.Config.PrizeOddsForWheelOfFortuneEnabled != 0
				&& (!infLivesPromoEnabled
				|| (infLivesPromoEnabled && The.Config.WheelOfFortuneForIAPDuringInfiniteLivesPromoEnabled != 0));

			// productInfos is read when the tip is tapped, so it includes every product the
			// layouts added.
			oddsTip.Clicked = () => { new OddsInfoDialog(productInfos); };

			// offers
			bool showTravelJarItem = The.Config.IsTravelJarAvailable(checkBalance: true) &&
				TravelJar.CanBuy(The.Progress) &&
				needCoinsAmount <= The.Progress.PiggyBankBalance + The.Progress.Gold;
			// The starter pack is offered only if its coin rewards, summed at their minimum
			// amounts, plus gold cover the need.
			bool showStarterPackItem = The.Progress.CanOfferStarterPackInShop() &&
				needCoinsAmount <= The.Config.StarterPackContents.Where(r => r.Type == ChestBonusType.Coins).Select(r => r.MinAmount).Sum() + The.Progress.Gold;

			// Second pack is the next larger one, or -1 when minCoinPack is the last configured
			// pack, e.g. with 7 amounts and minCoinPack 6 only one pack is shown.
			InitializeLayout(
				Root["LayoutLandscape"],
				showTravelJarItem,
				showStarterPackItem,
				minCoinPack,
				minCoinPack == The.Config.ShopCoinPackAmounts.Length - 1 ? -1 : minCoinPack + 1);

			InitializeLayout(
				Root["LayoutPortrait"],
				showTravelJarItem,
				showStarterPackItem,
				minCoinPack,
				minCoinPack == The.Config.ShopCoinPackAmounts.Length - 1 ? -1 : minCoinPack + 1);

			UpdateCoinsColor();

			// Update runs every frame; the purchase handler is static and must be removed in
			// Close.
			Root.Updating += Update;
			BFGPurchaseManager.ProductPurchased += PurchaseHandler;

			Toolbox.LogCustomPlacement("context_iap_coins");
		}

		/// <summary>
		/// Clones the template into Container1 to Container4 and fills slots in a fixed order:
		/// first pack, second pack, travel jar, starter pack. The number filled picks the marker of
		/// the same name, e.g. two packs plus a jar select marker "3", which sets the container's
		/// frame. Slots not filled stay as unmodified template clones.
		/// </summary>
		private List<Widget> InitializeLayout(Widget layoutContainer, bool showTravelJarItem, bool showStarterPackItem, int coinPack1, int coinPack2)
		{
			var slots = new List<Widget>();

			var templateContainer = layoutContainer["Template"];
			// Unlinking removes the template from the layout so only the clones remain.
			templateContainer.Unlink();

			// allocate and prepare slots
			for (int slotIndex = 0; slotIndex < 4; slotIndex++)
			{
				var containerToFill = layoutContainer[String.Format("Container{0}", slotIndex + 1)];

				var slot = templateContainer.DeepCloneFast<Widget>();
				containerToFill.AddNode(slot);

				slots.Add(slot);
			}

			var id = 0;

			if (coinPack1 != -1)
			{
				InitCoinPack(coinPack1, slots[id], id);
				id++;
			}

			if (coinPack2 != -1)
			{
				InitCoinPack(coinPack2, slots[id], id);
				id++;
			}

			if (showTravelJarItem)
			{
				InitTravelJarItem(slots[id], id);
				id++;
			}

			if (showStarterPackItem)
			{
				InitStarterPackItem(slots[id], id);
				id++;
			}

			// No marker for the count leaves the current animation frame unchanged.
			var layout = layoutContainer.Markers.TryFind(id.ToString());
			if (layout != null)
			{
				layoutContainer.AnimationFrame = layout.Frame;
			}

			// Each clone is centred and sized to its container so the template fits any container
			// size.
			foreach (var slot in slots)
			{
				slot.CenterOnParent();
				slot.Size = slot.ParentWidget.Size;
			}

			return slots;
		}

		/// <summary>
		/// Fills one slot for a coin pack: icon frame from the marker at the pack index, price,
		/// odds, infinite lives badge, name and amount, a per-frame deal tag refresh, and the buy
		/// button.
		/// </summary>
		private void InitCoinPack(int pack, Widget slot, int slotId)
		{
			var coinPackAmount = Shop.GetCoinPackAmount(pack);
			var price = Purchases.GetPrice(Purchases.CoinPacksProductIds[pack]);

			slot.AnimationFrame = slot.Markers[pack].Frame;

			UpdateSlotPrice(slot, price);

			SetupOdds(slot["RewardOdds"], Purchases.CoinPacksProductIds[pack]);

			// Badge hours come from seconds by integer division, e.g. 5400 seconds shows 1 h.
			var infinityLivesDuration = Toolbox.InfiniteLivesPromoEnabled() ? The.Config.GetInfiniteLivesDurationForCoinPack(pack) : 0;
			var infinityLives = infinityLivesDuration > 0;

			slot["InfiniteLivesBadge"].Visible = infinityLives;
			slot["InfiniteLivesBadge/EffectTime"].Text = "[9335]{0} h".Localize(infinityLivesDuration / 3600);
			((IText)slot["InfiniteLivesBadge/EffectTime"]).OverflowMode = TextOverflowMode.Ellipsis;

			slot["DescriptionText"].Text = string.Format("<name>{0}</name>\n{1}", coinPacksNames[pack].Localize(), coinPackAmount.Localize());
			slot.Updating += delta =>
			{
				// deal
				UpdateSlotFunc(slot["DealTag"], null, () =>
				{
					ShopDeal deal = Shop.GetCoinPackDeal(pack);
					return deal;
				});
			};

			// The watcher keeps refreshing the price for the dialog's lifetime, since the store
			// may return prices late.
			Root.Tasks.Add(PriceWatcher(slot, Purchases.CoinPacksProductIds[pack]));
			slot["Btn"].Clicked = () =>
			{
				// Clicks are ignored during exit or while odds are shown; selectedCoinSlot records
				// the slot for the coin effect.
				if (!exiting && !oddsShown)
				{
					selectedCoinSlot = slotId;
					BFGPurchaseManager.Purchase(Purchases.CoinPacksProductIds[pack]);
				}
			};

			if (!productInfos.Exists(p => p.Id == Purchases.CoinPacksProductIds[pack]))
			{
				// Packs past index 5 share the "Coins6" icon name, e.g. pack 6 gives Min(7, 6) =
				// 6.
				productInfos.Add(new OddsInfoDialog.ProductInfo(
					Purchases.CoinPacksProductIds[pack],
					coinPacksNames[pack],
					"Coins" + Math.Min(pack + 1, 6)));
			}
		}

		/// <summary>
		/// Fills a slot for the travel jar: jar animation matching its fill state, current jar
		/// balance as description, and the buy button.
		/// </summary>
		private void InitTravelJarItem(Widget slot, int slotId)
		{
			var price = Purchases.GetPrice(Purchases.TravelJarProductId);
			
			slot.RunAnimation("TravelJar");

			UpdateSlotPrice(slot, price);

			Root.Tasks.Add(PriceWatcher(slot, Purchases.TravelJarProductId));

			var travelJar = slot["TravelJarGroup"]["TravelJar"];

			// A state other than "Low", "Ready" or "Full" leaves the jar animation unchanged.
			var state = TravelJar.GetRelevantState(The.Progress.PiggyBankBalance);
			if (state == "Low")
			{
				travelJar.RunAnimation("Low");
			}
			else if (state == "Ready")
			{
				travelJar.RunAnimation("ReadyToBuy");
			}
			else if (state == "Full")
			{
				travelJar.RunAnimation("Full");
			}

			var amountText = The.Progress.PiggyBankBalance.Localize();
			slot["DescriptionText"].Text = string.Format("<name>{0}</name>\n{1}", "[16198]Special Offer!".Localize(), amountText);

			// action
			slot["Btn"].Clicked = () =>
			{
				if (!exiting && !oddsShown)
				{
					selectedCoinSlot = slotId;
					BFGPurchaseManager.Purchase(Purchases.TravelJarProductId);
				}
			};

			// Called once per layout, so the list gets both jars; state and gold are read from the
			// same progress each time.
			this.travelJar.Add(travelJar);
			travelJarState = state;
			travelJarGold = The.Progress.PiggyBankBalance;

			if (!productInfos.Exists(p => p.Id == Purchases.TravelJarProductId))
			{
				productInfos.Add(new OddsInfoDialog.ProductInfo(
				Purchases.TravelJarProductId,
				"[14586]Travel Jar!",
				"TravelJar"));
			}
		}

		/// <summary>
		/// Plays the jar purchase sequence. Labels first show gold minus the jar balance, so the
		/// bought coins can visibly arrive. It waits until this dialog is on top, then starts the
		/// buy animation, skipped if coins already fly from the other layout's jar. Marker actions
		/// on either jar then try to launch the flying coins.
		/// </summary>
		private IEnumerator<object> PlayTravelJarAnimation(Widget travelJar, string state, int value)
		{
			// Yielding first lets the purchase handler finish before the labels are rolled back.
			yield return 0f;

			isAnimating = true;

			foreach (var updater in moneyLabels)
			{
				updater.Set((int)(The.Progress.Gold - value), true);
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

			var marker = travelJar.Markers["CoinsFull"];
			marker.CustomAction += () => TryRunFlyingCoinsAnimation(25, travelJar);

			var marker2 = travelJar.Markers["CoinsNotFull"];
			marker2.CustomAction += () => TryRunFlyingCoinsAnimation(25, travelJar);
		}

		/// <summary>
		/// Only the first call starts the coins; later marker actions from either jar return at
		/// once.
		/// </summary>
		private void TryRunFlyingCoinsAnimation(int value, Widget travelJar)
		{
			if (isCoinsFlying) return;
			isCoinsFlying = true;

			Root.Tasks.Add(FlyingCoinsTask(value, travelJar));
		}


		/// <summary>
		/// Sends count coins along randomly chosen spline prototypes from the jar emitter to the
		/// coin icon, each after a random 0 or 0.03 second gap. The first coin to land rolls all
		/// labels to the real gold over 0.7 seconds. After the final wait isAnimating is cleared,
		/// which lets the automatic exit proceed.
		/// </summary>
		IEnumerator<object> FlyingCoinsTask(int count, Widget travelJar)
		{
			var win = Root["Win"];
			var from = travelJar["ParticleEmitter1"];
			var to = Root["CoinsIcon"];

			// Clones go one layer above the "Win" widget so they draw over it.
			var layer = win.GetEffectiveLayer() + 1;
			var flyingCoinsProtoWidgets = new[] { 
				travelJar["FlyingGoldScaled01"],
				travelJar["FlyingGoldScaled02"],
				travelJar["FlyingGoldScaled03"],
				travelJar["FlyingGoldScaled04"],
				travelJar["FlyingGoldScaled05"]
			};

			// Prototypes are hidden because only their clones should be seen.
			foreach (var flying in flyingCoinsProtoWidgets) flying.Visible = false;

			var firstReached = false;

			float timeout = AnimationUtils.FramesToMsecs(30) / 1000;

			var time = new List<float> { 0f, 0.03f };
			
			for (var i = 0; i < count; i++)
			{
				var spline = Toolbox.Random(flyingCoinsProtoWidgets);
				yield return Toolbox.Random(time);

				var clone = Toolbox.SetupSplineEffect(spline, from, to, () =>
				{
					if (!firstReached)
					{
						foreach (var moneyLabel in moneyLabels)
						{
							moneyLabel.Set(The.Progress.Gold, false, 0.7f);
						}
					}
					firstReached = true;
				});

				clone["MarbleGroup"].RunAnimation("Start");
				clone.Layer = layer;
			}

			// Waits for the label roll plus a 30-frame margin before clearing isAnimating.
			yield return 0.7f + timeout;
			isAnimating = false;
		}

		/// <summary>
		/// Fills a slot for the starter pack with its rewards, price and buy button; unlike the
		/// coin packs it adds no entry to the odds list.
		/// </summary>
		private void InitStarterPackItem(Widget slot, int slotId)
		{
			var price = Purchases.GetPrice(Purchases.StarterPackProductId);

			(slot["Title"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			slot.RunAnimation("StarterPack");
			UpdateSlotPrice(slot, price);

			Root.Tasks.Add(PriceWatcher(slot, Purchases.StarterPackProductId));
			StarterPackOffer.SetupRewards(slot["Rewards"]);

			slot["Btn"].Clicked = () =>
			{
				if (!exiting && !oddsShown)
				{
					selectedCoinSlot = slotId;
					BFGPurchaseManager.Purchase(Purchases.StarterPackProductId);
				}
			};
		}

		/// <summary>
		/// Polls the price every frame and updates the slot only when a non-blank price exists, so
		/// a known price is not replaced by an empty one.
		/// </summary>
		private IEnumerator<object> PriceWatcher(Widget slot, string productId)
		{
			var price = Purchases.GetPrice(productId);

			while (true)
			{
				yield return null;

				price = Purchases.GetPrice(productId);
				if (!price.IsNullOrWhiteSpace())
				{
					UpdateSlotPrice(slot, price);
				}
			}
		}

		/// <summary>
		/// Returns the first pack, from index 0 or from 1 when the smallest is disallowed, whose
		/// amount plus gold reaches needCoins. The result is kept only when the pack after it has a
		/// positive amount; when no pack matched, the check is made on pack 0. Otherwise the result
		/// is -1.
		/// </summary>
		static int getMinNecessaryCoinPackIndex(int needCoins, bool allowMinimalCoinPack = true)
		{
			int minPackIndex = -1;
			int total = The.Config.ShopCoinPackAmounts.Length;
			for (int i = (allowMinimalCoinPack ? 0 : 1); i < total; ++i)
			{
				if (Shop.GetCoinPackAmount(i) + The.Progress.Gold >= needCoins)
				{
					minPackIndex = i;
					break;
				}
			}

			if (Shop.GetCoinPackAmount(minPackIndex + 1) <= 0)
			{
				minPackIndex = -1;
			}
			return minPackIndex;
		}

		/// <summary>
		/// Manual close: runs once, logs the placement, reports a declined purchase to the caller,
		/// and sends the declined analytics event unless a coin pack was already bought.
		/// </summary>
		private void SafeClose()
		{
			if (!exiting)
			{
				Toolbox.LogCustomPlacement("not_enough_coins");
				exiting = true;
				if (onExit != null)
				{
					onExit(this, false);
				}
				if (!sentKontagentEvent)
				{
					Kontagent.FireEvent("pack" + (minCoinPack + 1), 0, 0, "context_offer", city.KontagentName(), "");
				}
				Close();
			}
		}

		/// <summary>
		/// Labels turn red only while a positive need is still above gold, white otherwise.
		/// </summary>
		private void UpdateCoinsColor()
		{
			bool isNotEnough = false;
			if (needCoinsAmount > 0 && The.Progress.Gold < needCoinsAmount)
			{
				isNotEnough = true;
			}
			foreach (var label in moneyLabels)
			{
				label.GetWidget().Color = isNotEnough ? Color4.Red : Color4.White;
			}
		}

		/// <summary>
		/// Back acts like the cancel button, and returning true marks the press as handled.
		/// </summary>
		protected override bool HandleAndroidBackButton()
		{
			SafeClose();
			return true;
		}

		/// <summary>
		/// Shows the deal tag only while the deal is active and writes its discount text; the
		/// delegate is called again to build the text.
		/// </summary>
		void UpdateSlotFunc(Widget dealTag, string abilityName, Func<ShopDeal> GetDeal)
		{
			var dealActive = GetDeal().IsActive();

			if (dealActive)
			{
				var discountText = dealTag["Discount"] as SimpleText;
				discountText.Text = Shop.GetDealString(GetDeal());
			}

			dealTag.Visible = dealActive;
		}

		/// <summary>
		/// Shows the price group state from connectivity and price: no network gives "NotConnected"
		/// whatever the price, a null price gives "TryToConnect", otherwise "Connected" plus the
		/// price text. Slots without a PriceGroup are left as they are.
		/// </summary>
		void UpdateSlotPrice(Widget slot, string price)
		{
			if (slot == null)
			{
				return;
			}

			var priceGroup = slot.TryFind<Widget>("PriceGroup");

			if (priceGroup == null)
			{
				return;
			}

			if (!networkAvailable)
			{
				priceGroup.SwitchAnimation("NotConnected");
				return;
			}

			if (price == null)
			{
				priceGroup.SwitchAnimation("TryToConnect");
				return;
			}
			else
			{
				priceGroup.SwitchAnimation("Connected");
			}

			var textWidget = priceGroup["Price"] as IText;

			textWidget.Text = price;
			textWidget.OverflowMode = TextOverflowMode.Ellipsis;
		}

		/// <summary>
		/// Refreshes networkAvailable, then yields 1 before the next check, for the dialog's
		/// lifetime.
		/// </summary>
		IEnumerator<object> NetworkWatcher()
		{
			while (true)
			{
				networkAvailable = Toolbox.IsNetworkAvailable();
				yield return 1;
			}
		}

		private Widget GetSlot(int slotId) => Root[string.Format("SlotCoins{0:00}", slotId)];
		private Widget GetOddsSlot(int slotId) => Root[string.Format("SlotOdds{0:00}", slotId)];

		/// <summary>
		/// Sets up a coin pack on fixed widgets named "SlotCoins0" plus the slot id, using the same
		/// steps as InitCoinPack but adding to productInfos without a duplicate check.
		/// </summary>
		private void SetupCoinsSlot(int slotId, int pack)
		{
			var coinPackAmount = Shop.GetCoinPackAmount(pack);
			var slot = Root["SlotCoins0" + slotId.ToString()];

			string price = Purchases.GetPrice(Purchases.CoinPacksProductIds[pack]);

			UpdateSlotPrice(slot, price);

			SetupOdds(GetOddsSlot(slotId), Purchases.CoinPacksProductIds[pack]);

			var infinityLivesDuration = Toolbox.InfiniteLivesPromoEnabled() ?
				The.Config.GetInfiniteLivesDurationForCoinPack(pack) : 0;

			var infinityLives = infinityLivesDuration > 0;

			slot["InfiniteLivesBadge"].Visible = infinityLives;
			slot["InfiniteLivesBadge/EffectTime"].Text = "[9335]{0} h".Localize(infinityLivesDuration / 3600);
			((IText)slot["InfiniteLivesBadge/EffectTime"]).OverflowMode = TextOverflowMode.Ellipsis;

			// special icon animation based on pack
			slot["IcoGroup"].AnimationFrame = slot["IcoGroup"].Markers[pack].Frame;

			slot["DescriptionText"].Text = string.Format("<name>{0}</name>\n{1}", coinPacksNames[pack].Localize(), coinPackAmount.Localize());
			slot.Updating += delta =>
			{
				// deal
				UpdateSlotFunc(slot["DealTag"], null, () =>
				{
					ShopDeal deal = Shop.GetCoinPackDeal(pack);
					return deal;
				});
			};

			// action
			slot["Btn"].Clicked = () =>
			{
				if (!exiting && !oddsShown)
				{
					selectedCoinSlot = slotId;
					BFGPurchaseManager.Purchase(Purchases.CoinPacksProductIds[pack]);
				}
			};

			productInfos.Add(new OddsInfoDialog.ProductInfo(
				Purchases.CoinPacksProductIds[pack],
				coinPacksNames[pack],
				"Coins" + Math.Min(pack + 1, 6)));
		}

		/// <summary>
		/// Fills reward icons and odds labels in list order, using the product's own rewards or
		/// else the legacy wheel rewards. Each percentage is weight over total weight times 100,
		/// with the int cast dropping any fraction.
		/// </summary>
		private void SetupOdds(Widget oddsTip, string productId)
		{
			var rewardConfigs = The.Config.GetRewardsByPurchase(productId) ?? The.Config.LegacyPurchaseWheelRewards;
			var totalWeight = rewardConfigs.Sum(r => r.Weight);
			for (int i = 0; i < rewardConfigs.Count; i++)
			{
				var config = rewardConfigs[i];
				var rewardSlot = oddsTip[string.Format("Reward{0:00}", i + 1)];
				oddsTip[string.Format("RewardOdds{0:00}", i + 1)].Text = string.Format("{0}%", ((int)((config.Weight / totalWeight) * 100)).Localize());
				Shop.SetupRewardIcon(rewardSlot, config.Reward.Type, config.Reward.MinAmount, config.Reward.MaxAmount);
			}

			// Reapplies the shown state to tips created while odds are open.
			if (oddsShown)
			{
				oddsTip.RunAnimation("Shown");
			}
		}

		/// <summary>
		/// Debug menu opened from the cheats hot spot. Most items change config or progress and
		/// reopen the dialog.
		/// </summary>
		private void ShowCheatsMenu()
		{
			var menu = new RainbowDash.Menu(The.World, 31);

			menu.Section("Main").Item("Reset permanent purchases", () =>
			{
				The.Progress.PermanentPurchases.Clear();
			});

			// Reopen builds a new dialog with the chosen need and pack, then closes this one, so
			// the old dialog's event handler is removed.
			var reopen = new Action<int, int>((_needCoinsAmount, pack) =>
			{
				var coinsDialog = new ShopCompact(city, onExit, _needCoinsAmount, pack);
				Close();
			});

			var sectionToReopen = menu.Section("Reopen with");
			sectionToReopen.Item(string.Format("Current parameters: Need({0}) Pack({1}) TravelJar({2}) StarterPack({3}) InfLivesPromo({4})",
			needCoinsAmount, minCoinPack, The.Config.IsTravelJarAvailable(checkBalance: true), The.Progress.CanOfferStarterPackInShop(), Toolbox.InfiniteLivesPromoEnabled()), () => reopen(needCoinsAmount, minCoinPack));

			var subSectionNeedCoins = sectionToReopen.SubSection(string.Format("Need coins amount: {0}", needCoinsAmount));
			var arrNeedCoins = new[] { -10000, -1000, -100, -50, -25, -10, -1, 1, 10, 25, 50, 100, 1000, 10000 };
			foreach (var amount in arrNeedCoins)
			{
				subSectionNeedCoins.Item(amount.ToString(), () => reopen(needCoinsAmount + amount, minCoinPack));
			}

			var subSectionCoinPacks = sectionToReopen.SubSection("Coin packs");
			for (int i = 0; i < Purchases.CoinPacksProductIds.Length; i++)
			{
				var pack = i;
				subSectionCoinPacks.Item(Purchases.CoinPacksProductIds[pack], () => reopen(needCoinsAmount, pack));
			}

			if (Toolbox.InfiniteLivesPromoEnabled())
			{
				sectionToReopen.Item("Disabled infinite lives promo", () =>
				{
					The.Config.InfiniteLivesPromoEnabled = 0;
					reopen(needCoinsAmount, minCoinPack);
				});
			}
			else
			{
				sectionToReopen.Item("Enabled infinite lives promo", () =>
				{
					The.Config.InfiniteLivesPromoEnabled = 1;
					The.Config.InfiniteLivesPromoTimeRange = new UnlockRange
					{
						Begin = TimeServer.GetTime(),
						End = TimeServer.GetTime() + TimeSpan.FromDays(1)
					};
					reopen(needCoinsAmount, minCoinPack);
				});
			}

			// Toggles the forced starter pack flag, pushes the offer end time to the maximum date,
			// and clears the owned flag when enabling.
			sectionToReopen.Item(The.Application.StarterPackActiveForcedly ? "Disabled starter pack" : "Enabled starter pack", () =>
			{
				The.Application.StarterPackActiveForcedly = !The.Application.StarterPackActiveForcedly;
				The.Progress.StarterPackOfferEndTime = DateTime.MaxValue;
				if (The.Application.StarterPackActiveForcedly)
				{
					The.Progress.PermanentPurchases.Remove("StarterPack");
				}
			});

			sectionToReopen.Item("Add coins to starter pack", () =>
			{
				var coins = needCoinsAmount - The.Config.StarterPackContents.Where(r => r.Type == ChestBonusType.Coins).Select(r => r.MinAmount).Sum() + The.Progress.Gold;
				if (coins > 0)
				{
					The.Config.StarterPackContents.Add(new ChestBonusConfig { MinAmount = coins, MaxAmount = coins, Type = ChestBonusType.Coins });
				}
				reopen(needCoinsAmount, minCoinPack);
			});

			TravelJar.AddCheatSection(menu);
			Toolbox.AddDebugInfoMenu(menu);
			menu.Show();
		}

		/// <summary>
		/// Per-frame hook: opens the debug menu on a hot spot click, and on any gold change
		/// recolours labels, plays the coin icon animation on increases, and rolls labels to the
		/// new balance.
		/// </summary>
		void Update(float delta)
		{
			if (WasCheatsHotSpotClicked())
			{
				ShowCheatsMenu();
			}

			if (The.Progress.Gold != oldGold)
			{
				UpdateCoinsColor();

				if (The.Progress.Gold > oldGold)
				{
					Root["CoinsGroup/CoinsIcon"].RunAnimation("Collected");
				}

				oldGold = The.Progress.Gold;

				foreach (var moneyLabel in moneyLabels)
				{
					moneyLabel.RollTo(oldGold);
				}
			}
		}

		/// <summary>
		/// Removing the static handler first keeps a closed dialog from reacting to later
		/// purchases.
		/// </summary>
		public override void Close()
		{
			BFGPurchaseManager.ProductPurchased -= PurchaseHandler;

			base.Close();
			The.SocialManager.TrySync();
		}

		/// <summary>
		/// For successful coin pack, jar or starter pack purchases it sends analytics (coin packs
		/// only), starts reward animations and recolours labels. If gold now covers a positive need
		/// it starts the automatic exit once and sets exiting to block further input. The pressed
		/// slot's coin effect runs in both layouts. selectedCoinSlot is cleared whatever the
		/// result.
		/// </summary>
		void PurchaseHandler(bool success, string id, string transactionId, bool restoring)
		{
			if (success)
			{
				bool playCoinAnimation = false;

				var pack = Purchases.GetCoinPack(id);
				if (pack >= 0)
				{
					Kontagent.FireEvent("pack" + (pack + 1), Shop.GetCoinPackAmount(pack), 1, "economy", "context_store", "coins", new ag<string>(transactionId));
					playCoinAnimation = true;

					// Records that the offer converted, naming the bought pack, and sets the flag
					// that keeps SafeClose from also sending the declined event.
					Kontagent.FireEvent("pack" + (minCoinPack + 1), 1, 0, "context_offer", city.KontagentName(), "pack" + (pack + 1));
					sentKontagentEvent = true;
				}

				if (id == Purchases.TravelJarProductId)
				{
					playCoinAnimation = true;
					foreach (var jar in travelJar)
					{
						Root.Tasks.Add(PlayTravelJarAnimation(jar, travelJarState, travelJarGold));
					}
				}
				if (id == Purchases.StarterPackProductId)
				{
					playCoinAnimation = true;
				}

				if (playCoinAnimation)
				{
					UpdateCoinsColor();
				}

				if (playCoinAnimation && !exiting && needCoinsAmount > 0 && The.Progress.Gold >= needCoinsAmount)
				{
					if (!exiting)
					{
						tasks.Add(ExitAutomatically());
					}
					exiting = true;
				}

				if (selectedCoinSlot != -1)
				{
					Root["LayoutLandscape/Container{0}/CoinEffect", selectedCoinSlot + 1].RunAnimation("Start");
					Root["LayoutPortrait/Container{0}/CoinEffect", selectedCoinSlot + 1].RunAnimation("Start");
				}
			}

			selectedCoinSlot = -1;
		}

		/// <summary>
		/// Automatic exit waits for the top position and the end of coin animations.
		/// </summary>
		private bool CanExitAutomatically() => IsTopDialog() && !isAnimating;

		/// <summary>
		/// Waits one second, then loops until the exit condition holds both before and after a 0.3
		/// second pause, so a short gap between animations does not close the dialog. It then
		/// reports success to the caller and closes.
		/// </summary>
		private IEnumerator<object> ExitAutomatically()
		{
			waitingForAutomaticExit = true;

			yield return 1f;

			do
			{
				while (!CanExitAutomatically())
				{
					yield return 0;
				}

				yield return 0.3f;
			} while (!CanExitAutomatically());

			waitingForAutomaticExit = false;

			if (onExit != null)
			{
				onExit(this, true);
			}

			Close();
		}

		/// <summary>
		/// Gives the gold bar code the coin icon, a handler that recolours and sets all labels to a
		/// given amount, and a delivery handler that replays the "Collected" animation only when
		/// the icon is idle.
		/// </summary>
		public override GoldBar GetGoldBar()
		{
			var goldGroup = Root["CoinsIcon"];

			return new GoldBar
			{
				Icon = goldGroup,
				AmountUpdater = amount =>
				{
					UpdateCoinsColor();
					foreach (var moneyLabel in moneyLabels)
					{
						moneyLabel.Set(amount, true);
					}
				},
				ItemDeliveryHandler = () =>
				{
					if (goldGroup.IsStopped)
					{
						goldGroup.RunAnimation("Collected");
					}
				}
			};
		}
	}

	/// <summary>
	/// Java-side completion listener that forwards the result, which may be an error, to a managed
	/// callback through SafeInvoke.
	/// </summary>
	public class RaveCompletionListener : Java.Lang.Object, IRaveCompletionListener
	{
		private Action<RaveException> callback;

		public RaveCompletionListener(Action<RaveException> callback)
		{
			this.callback = callback;
		}

		public void OnComplete(RaveException error)
		{
			callback.SafeInvoke(error);
		}
	}
}
