/*
 * Runs a time-limited travel jar (piggy bank) offer. Static helpers open the jar's unlock window
 * on a GameProgress, keep the stored balance in step with that window, send analytics events and
 * decide which popup to show. Three nested classes draw the feature: Badge is a map icon refreshed
 * by a once-a-second task, TravelJarNotification is a reminder dialog, and TravelJarScreen is the
 * purchase dialog that calls BFGPurchaseManager and, on success, plays coin animations and closes.
 * The UI entry points call RefreshBalance first, so a deposit from an expired window is cleared
 * and the end event is sent before any balance is read. Static fields carry the balance and payer
 * status captured at the buy click through to the later purchase and end events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using RainbowDash;
using System.Collections;
using FYFY;

namespace Match
{
	public class TravelJar
	{
		/// <summary>
		/// Map icon for the jar. The constructor wires visibility to animation markers and starts a
		/// resize task, but the caller must schedule UpdateTask itself.
		/// </summary>
		public class Badge
		{
			GameProgress progress;
			Widget container;
			Widget badge;
			Widget pg;
			SimpleText timer;
			Widget timerContainer;
			SimpleText balanceText;
			Widget infiniteLivesBadge;
			/// <summary>
			/// When false, UpdateTask leaves the balance text and the jar state alone, so other
			/// code can drive them; the digit-count animation still runs.
			/// </summary>
			public bool UpdateBalance = true;
			Widget[] balanceWidgets;
			
			public Badge(Widget badge, Widget container, GameProgress progress = null)
			{
				this.container = container;
				this.badge = badge;

				// Ties container visibility to the badge animation: reaching "Hidden" hides the
				// container, while "Show" or "Def" shows it again.
				badge.Markers["Hidden"].CustomAction = () => {
					container.Visible = false;
				};
				badge.Markers["Show"].CustomAction = () => {
					container.Visible = true;
				};
				badge.Markers["Def"].CustomAction = () => {
					container.Visible = true;
				};
				
				// Runs before any field reads the balance, so a stale deposit is already cleared;
				// it works on The.Progress even when another progress is passed in.
				RefreshBalance();
				this.progress = progress == null ? The.Progress : progress;
				pg = badge["TravelJar"];
				timer = badge["TimeLeftToGet"] as SimpleText;
				timerContainer = badge["TimeGroup"];
				balanceText = badge["Value"] as SimpleText;
				infiniteLivesBadge = pg["InfiniteLives"];
				balanceWidgets = new Widget[] {pg["ValueGroup"]};
				balanceText.OverflowMode = Lime.TextOverflowMode.Minify;

				badge.RunAnimation("Show");
				pg.RunAnimation("Def");

				container.Visible = true;
				// Each click builds a new TravelJarScreen tagged MapIcon; the instance is not kept
				// here.
				pg["BtnTravelJar"].Clicked = () => new TravelJarScreen(TravelJarScreen.Reason.MapIcon);
				
				// Scheduled on the badge itself, so the resize loop runs for as long as the
				// badge's task list does.
				badge.Tasks.Add(SizeUpdateTask);
			}
			
			/// <summary>
			/// Keeps the container square and matched to the badge's scaled height. delta is
			/// measured once, then each frame sets size = badge height × Scale.X − delta. For
			/// example, height 100 with scale 0.8 and a container of 70 gives delta 10; if Scale.X
			/// later becomes 1.0, the container becomes 90×90.
			/// </summary>
			IEnumerator<object> SizeUpdateTask()
			{
				var delta = badge.Size.Y * badge.Scale.Y - container.Size.Y;
				while (true) {
					var size = badge.Size.Y * badge.Scale.X;
					container.MinSize = container.MaxSize = container.Size = new Vector2(size - delta);
					yield return null;
				}
			}
			
			/// <summary>
			/// Runs once per second until the window ends or the feature is unavailable, then plays
			/// "Hide" and stops; a new window needs a new task. The timer stays hidden until the
			/// remaining time first drops to TravelJarShowRemainingTimeAt seconds, and after that
			/// it is rewritten on every tick.
			/// </summary>
			public IEnumerator<object> UpdateTask()
			{
				timerContainer.RunAnimation("Hidden");
				var showTimer = false;
				while (true) {
					var shown = The.Config.IsTravelJarAvailable();
					var timeLeft = progress.GetTravelJarCurrentUnlockRange().TimeRemaining(TimeServer.GetTime());
					var balanceValue = RefreshBalance();

					if (shown) {
						if (!showTimer) {
							// For example, with a threshold of 86400 seconds and 30 hours left,
							// the timer stays hidden; it appears once 24 hours or less remain.
							if (timeLeft <= TimeSpan.FromSeconds(The.Config.TravelJarShowRemainingTimeAt)) {
								timer.Text = timeLeft.GetFormattedTime(includeSeconds: true);
								timerContainer.RunAnimation("Show");
								showTimer = true;
							}
						}
						else {
							timer.Text = timeLeft.GetFormattedTime(includeSeconds: true);
						}

						if (UpdateBalance) {
							balanceText.Text = balanceValue.ToString();
						}

						TravelJar.RunBalanceDigitAnimation(balanceWidgets, balanceValue);
					}

					// Re-read on every tick, so a config change to the reward duration shows or
					// hides the badge without rebuilding it.
					infiniteLivesBadge.Visible = The.Config.___TravelJarInfiniteLivesRewardDuration > 0;
					
					if (UpdateBalance) {
						SetState(GetRelevantState(balanceValue));
					}
					// Checked after the state update, so the last tick still paints its values
					// before the badge hides and the loop ends.
					if (timeLeft.TotalSeconds <= 0 || !shown) {
						badge.RunAnimation("Hide");
						break;
					}

					yield return 1f;
				}
			}
			
			public string GetRelevantState(int coins)
			{
				return TravelJar.GetRelevantState(coins);
			}

			public void RunSizeAnimation()
			{
				container.RunAnimation("Start");
			}

			/// <summary>
			/// The last state passed to SetState; it is null until the first call, so the first
			/// call never matches a transition branch.
			/// </summary>
			string state;
			/// <summary>
			/// Only the forward steps Def→Low, Low→Ready and Ready→Full play a transition on the
			/// jar's coin child. Any other change, such as Def→Ready or a move back down, jumps pg
			/// straight to the named animation, and it does nothing if that animation is already
			/// current, so the once-a-second call does not restart it.
			/// </summary>
			public void SetState(string nextState)
			{
				if (state == "Def" && nextState == "Low") {
					pg["Coins/TravelJar"].RunAnimation("ToLow");
				}
				else if (state == "Low" && nextState == "Ready") {
					pg["Coins/TravelJar"].RunAnimation("ToNotFull");
				}
				else if (state == "Ready" && nextState == "Full") {
					pg["Coins/TravelJar"].RunAnimation("ToFull");
				}
				else if (pg.CurrentAnimation != nextState) {
					pg.RunAnimation(nextState);
				}

				if (state != nextState) {
					state = nextState;
				}
			}
		}
		
		/// <summary>
		/// Reminder dialog for the full, one-hour and 24-hour reasons. Any other reason closes it
		/// inside the constructor, before the Update handler and the buttons are attached.
		/// </summary>
		public class TravelJarNotification: Dialog
		{
			SimpleText balance;

			Widget[] balanceWidgets;

			SimpleText timer;

			public TravelJarNotification(TravelJarScreen.Reason reason) : base("Shell/TravelJarFullNotification", "Show", Layer.Dialog) {
				RefreshBalance();
				TravelJar.JarShownThisSession = true;
				
				balance = Root["Value"] as SimpleText;
				timer = Root["TimeLeftToGet"] as SimpleText;
				
				balanceWidgets = new Widget[] { Root["ValueGroup"] };
				
				// Read after RefreshBalance, so a deposit from a past window shows as 0.
				balance.Text = The.Progress.PiggyBankBalance.ToString();
				balance.OverflowMode = Lime.TextOverflowMode.Minify;
				TravelJar.RunBalanceDigitAnimation(balanceWidgets, The.Progress.PiggyBankBalance);

				switch (reason) {
					case TravelJarScreen.Reason.JarIsFullMessage:
						Root["Dialog"].RunAnimation("Full");
						break;
					case TravelJarScreen.Reason.OneHourRemainingMessage:
						Root["Dialog"].RunAnimation("1Hour");
						break;
					case TravelJarScreen.Reason.TwentyFourHoursRemainingMessage:
						Root["Dialog"].RunAnimation("24Hours");
						break;
					default:
						Close();
						return;
				}
				
				Root.Updating += Update;
				
				// Closes this reminder first, then opens the purchase screen with the same reason,
				// so that screen's events record why it was reached.
				Root["BtnYes"].Clicked = () => {
					Close();
					new TravelJarScreen(reason);
				};
				Root["BtnCancel"].Clicked = () => {
					Close();
				};
				Root["TravelJarIcon"].RunAnimation(GetRelevantState(The.Progress.PiggyBankBalance));
			}
			
			/// <summary>
			/// Recomputed every frame from server time; the dialog closes only once the remaining
			/// time goes below zero, not at exactly zero.
			/// </summary>
			void Update(float delta)
			{
				var timeLeft = The.Progress.GetTravelJarCurrentUnlockRange().TimeRemaining(TimeServer.GetTime());
				timer.Text = string.Format("[8171]Time left: {0}".Localize(), timeLeft.GetFormattedTime(true));
				if (timeLeft.TotalSeconds < 0) {
					Close();
				}
			}
			
			public string GetRelevantState(int coins)
			{
				return TravelJar.GetRelevantState(coins);
			}
		}
		
		public class TravelJarScreen: Dialog
		{
			/// <summary>
			/// Why the purchase screen was opened. It is stored as openReason and sent as the
			/// "session" field of the purchase and close events.
			/// </summary>
			public enum Reason
			{
				Unknown,
				MapIcon,
				JarIsFullMessage,
				OneHourRemainingMessage,
				Tutorial,
				NewSessionMessage,
				GlobalMapIcon,
				TwentyFourHoursRemainingMessage,
				JarIsPurchasableMessage,
				JarIsStartedMessage,
			}

			Widget coinsCounter;
			Widget flyingCoinsProto;
			Widget win;
			Widget description;
			SimpleText balance;
			SimpleText timer;
			Match.ScreensAndDialogs.Map.Map map;
			Button buyBtn;
			Button cancelBtn;
			/// <summary>
			/// True from the buy click until the ProductPurchased callback. CanCollect is false
			/// meanwhile, so Update disables the buy button and a second purchase cannot start.
			/// </summary>
			bool purchasing;
			/// <summary>
			/// Set only when the balance equals the maximum at open time; it picks the Full or
			/// NotFull purchase and coin-fly animations later.
			/// </summary>
			bool isFull;
			Widget[] balanceWidgets;
			bool isPayer;
			GameProgress progress;
			/// <summary>
			/// Set by Withdraw; Close sends the "closed" event only while this is false.
			/// </summary>
			bool purchased;
			Reason openReason;
			ScoreUpdater coins;
			Widget[] flyingCoinsProtoWidgets;

			public TravelJarScreen(Reason reason) : base("Shell/TravelJarScreen", "Show", Layer.Dialog) {
				RefreshBalance();
				// Opening the screen for any reason counts as the started message, so
				// ShowDialogScreenIfRequired will not open it again with JarIsStartedMessage.
				TravelJar.JarIsStartedMessageShown = true;
				TravelJar.JarShownThisSession = true;
				
				progress = The.Progress;
				isPayer = progress.NumTransactions > 0;
				
				win = Root["WinGroup"];
				description = Root["DescriptionTextGroup"];
				balance = Root["Value"] as SimpleText;
				timer = Root["TimeLeftToGet"] as SimpleText;
				coinsCounter = Root["CoinsCounterGroup"];
				coins = new ScoreUpdater(coinsCounter["CoinsAmount"], 0);
				coins.Set(The.Progress.Gold);
				// The five spline prototypes stay hidden; FlyingCoinsTask picks among them at
				// random for each coin.
				flyingCoinsProtoWidgets = new Widget[5];
				var fxGold = Root["Coins/TravelJar"];
				flyingCoinsProtoWidgets[0] = fxGold["FlyingGoldScaled01"];
				flyingCoinsProtoWidgets[1] = fxGold["FlyingGoldScaled02"];
				flyingCoinsProtoWidgets[2] = fxGold["FlyingGoldScaled03"];
				flyingCoinsProtoWidgets[3] = fxGold["FlyingGoldScaled04"];
				flyingCoinsProtoWidgets[4] = fxGold["FlyingGoldScaled05"];

				foreach (var w in flyingCoinsProtoWidgets) {
					w.Visible = false;
				}
				
				flyingCoinsProto = Toolbox.PrepareFlyingAnimationTemplate(Root["FlyingAnimation"], "FlyingGoldScaled");
				// The first visible Map dialog, if any, whose money display is refreshed when
				// coins land; it is null when no map dialog is open.
				map = Dialog.VisibleDialogs.FirstOrDefault(d => d is Match.ScreensAndDialogs.Map.Map) as Match.ScreensAndDialogs.Map.Map;
				openReason = reason;
				balanceWidgets = new Widget[] { Root["ValueGroup"] };
				
				// The duration is formatted as whole seconds; the badge shows only while the
				// configured duration is positive.
				if (The.Config.___TravelJarInfiniteLivesRewardDuration > 0) {
					var container = Root["InfiniteLivesBadge"];
					var timer = container["EffectTime"] as IText;
					container.Visible = true;
					timer.Text = ((long)The.Config.___TravelJarInfiniteLivesRewardDuration).GetFormattedTime(false, decimalRepresentation: true);
					timer.OverflowMode = Lime.TextOverflowMode.Minify;
				}
				
				{
					var w = description["DescriptionText"];
					(w as IText).OverflowMode = Lime.TextOverflowMode.Minify;
					// Follows the thresholds of GetRelevantState. Full needs the balance to equal
					// the maximum exactly; a balance at or above the minimum is Ready; any
					// positive balance below that is Low; zero is Def.
					if (progress.PiggyBankBalance == The.Config.TravelJarMaximumBalance) {
						isFull = true;
						description.RunAnimation("Full");
						w.Text = "[14579]The Piggy Bank is full! Open it to collect all earned coins!".Localize();
					} else if (progress.PiggyBankBalance >= The.Config.TravelJarMinimumBalance) {
						description.RunAnimation("Ready");
						w.Text = "[14580]Travel Jar is ready to buy!".Localize();
					} else {
						if (progress.PiggyBankBalance > 0) {
							description.RunAnimation("Low");
						} else {
							description.RunAnimation("Def");
						}
						w.Text = "[14581]Open this piggy bank for a good price!\n Collect more than {0} bonus coins on regular levels".Localize(The.Config.TravelJarMinimumBalance);
					}
				}
				
				// The deal tag shows only when the deal is in effect right now and the jar is
				// full.
				if (The.Config.___TravelJarDeal.IsEffective(TimeServer.GetTime()) && progress.PiggyBankBalance == The.Config.TravelJarMaximumBalance) {
					win.RunAnimation("Deal");
					win["DealTag"]["Discount"].Text = Shop.GetDealString(The.Config.___TravelJarDeal);
				} else {
					win.RunAnimation("Def");
				}
				
				InitProgressBar();
				balance.Text = progress.PiggyBankBalance.ToString();
				balance.OverflowMode = Lime.TextOverflowMode.Minify;
				TravelJar.RunBalanceDigitAnimation(balanceWidgets, progress.PiggyBankBalance);

				Root["BtnCancel"].Clicked = Close;
				cancelBtn = Root["BtnCancel"] as Button;
				buyBtn = Root["BtnOk"] as Button;
				// Checks run in order: network, then CanCollect, then a non-blank price. Any
				// failure returns with nothing changed except the no-internet dialog. Once they
				// pass, the balance and payer status are stored in static fields for Withdraw and
				// RefreshBalance's end event, and cancel stays disabled until the callback
				// arrives.
				buyBtn.Clicked = () => {
					if (!Toolbox.IsNetworkAvailable()) {
						new NoInternetConnectionDialog();
						return;
					}
					if (!CanCollect()) {
						return;
					}
					if (Purchases.GetPrice(Purchases.TravelJarProductId).IsNullOrWhiteSpace()) {
						return;
					}
					cancelBtn.Enabled = false;
					purchasing = true;
					beforePurchaseBalance = progress.PiggyBankBalance;
					beforePurchaseIsPayer = isPayer;
					BFGPurchaseManager.Purchase(Purchases.TravelJarProductId);
				};

				// Removed again in Close, so a purchase result arriving after the dialog has
				// closed is not handled here.
				BFGPurchaseManager.ProductPurchased += Purchased;
				Root.Tasks.Add(PriceUpdateTask);
				Root.Updating += Update;
			}
			
			/// <summary>
			/// While offline, shows "NotConnected" and checks the network again once a second. Once
			/// online, it polls the price every frame under "TryToConnect" until GetPrice returns a
			/// non-empty string, then shows the price and ends. The network is not checked again
			/// after it first reports online.
			/// </summary>
			IEnumerator<object> PriceUpdateTask()
			{
				var priceGroup = buyBtn["PriceGroup"];
				priceGroup.RunAnimation("TryToConnect");
				var connected = Toolbox.IsNetworkAvailable();
				string price;
				while (true) {
					if (!connected) {
						if (priceGroup.CurrentAnimation != "NotConnected") {
							priceGroup.RunAnimation("NotConnected");
						}
						yield return 1;
						connected = Toolbox.IsNetworkAvailable();
						continue;
					}
					price = Purchases.GetPrice(Purchases.TravelJarProductId);
					if (price != "") {
						break;
					}
					if (priceGroup.CurrentAnimation != "TryToConnect") {
						priceGroup.RunAnimation("TryToConnect");
					}
					yield return null;
				}
				priceGroup.RunAnimation("Connected");
				(priceGroup["PriceValueGroup/Price"] as SimpleText).Text = price;
			}
			
			/// <summary>
			/// Acts only when the requested state differs from the button's state, so calling it
			/// every frame from Update does not restart the animations.
			/// </summary>
			public void SetButtonState(bool enabled)
			{
				if (enabled && !buyBtn.Enabled) {
					buyBtn.Enabled = true;
					var priceGroup = buyBtn["PriceGroup"];
					priceGroup["PriceValueGroup"].RunAnimation("Def");
					priceGroup["NOConnectionIco"].RunAnimation("Def");
					priceGroup["Spinner"].Color = new Color4(0, 100, 0, 255);
				}
				else if (!enabled && buyBtn.Enabled) {
					buyBtn.Enabled = false;
					var priceGroup = buyBtn["PriceGroup"];
					priceGroup["PriceValueGroup"].RunAnimation("Disabled");
					priceGroup["NOConnectionIco"].RunAnimation("Disabled");
					priceGroup["Spinner"].Color = new Color4(70, 87, 106, 255);
				}
			}

			/// <summary>
			/// Places the minimum marker along the fill rectangle in the ratio minimum/maximum. For
			/// example, a left edge of 10, width 200, minimum 300 and maximum 1000 give 10 +
			/// 200×300/1000 = 70. The fill animation is then set between the CapacityMin and
			/// CapacityMax marker times by balance/maximum and truncated to an int, so with markers
			/// at 0 and 100, a balance of 500 out of 1000 gives 50.
			/// </summary>
			void InitProgressBar()
			{
				var capacity = Root["Capacity"];
				var minMarker = capacity["Sep"];
				var fillRect = capacity["FillRect"].CalcAABBInSpaceOf(capacity);
				
				minMarker.Position = new Vector2(fillRect.A.X + fillRect.Width * The.Config.TravelJarMinimumBalance / The.Config.TravelJarMaximumBalance, minMarker.Position.Y);

				var progress = (float)(this.progress.PiggyBankBalance) / (float)The.Config.TravelJarMaximumBalance;
				var time = capacity.Markers["CapacityMin"].Time + (capacity.Markers["CapacityMax"].Time - capacity.Markers["CapacityMin"].Time) * progress;
				capacity.AnimationTime = (int)time;

				var minValue = capacity["Value2"];
				var min = capacity["Coins2"];
				var maxValue = capacity["Value1"];
				var max = capacity["Coins1"];
				
				minValue.Text = The.Config.TravelJarMinimumBalance.ToString();
				minValue.Position = new Vector2(minMarker.Position.X, minValue.Position.Y);
				// Keeps the coin icon 20 units to the left of the minimum marker.
				min.Position = new Vector2(minMarker.Position.X - 20, min.Y);
				
				maxValue.Text = The.Config.TravelJarMaximumBalance.ToString();
			}
			
			/// <summary>
			/// Every callback clears purchasing. Only a successful result for the jar product leads
			/// to Withdraw; failures, and successes for other products, re-enable cancel.
			/// </summary>
			void Purchased(bool isSuccess, string productId, string transactionId, bool restoring = false)
			{
				purchasing = false;
				if (isSuccess && productId == Purchases.TravelJarProductId) {
					Withdraw();
				} else {
					cancelBtn.Enabled = true;
				}
			}
			
			/// <summary>
			/// Events use the balance captured at the buy click. Clearing JarIsFullMessageShown
			/// lets the full-jar dialog trigger again once the jar refills.
			/// </summary>
			void Withdraw()
			{
				purchased = true;
				TravelJar.StatEvent("purchased", "popup", isPayer, null, openReason, balance: beforePurchaseBalance);
				DataTracking.FireEventCollectGold(beforePurchaseBalance, "travel_jar", The.Progress.GetCurrentCity());
				Root.Tasks.Add(RunAnimationTask());
				TravelJar.JarIsFullMessageShown = false;
			}
			
			/// <summary>
			/// Waits 0.5 s, then until no dialog sits above this one, then 0.3 s more. The marker
			/// actions are set before the purchase animation starts: the coin-fly marker starts the
			/// counter and the flying coins, and the stop marker closes the dialog.
			/// </summary>
			IEnumerator<object> RunAnimationTask()
			{
				yield return 0.5f;
				while (!IsTopDialog()) {
					yield return null;
				}

				yield return 0.3f;
				
				description.Markers[isFull ? "CoinsFlyFull" : "CoinsFly"].CustomAction = () => {
					coinsCounter.RunAnimation("Show");
					RunNewCoinsAnimation();
				};
				description.Markers[isFull ? "StopFull" : "Stop"].CustomAction = () => Close();
				description.RunAnimation(isFull ? "BuyFull" : "BuyNotFull");
			}

			void RunNewCoinsAnimation()
			{
				Root.Tasks.Add(FlyingCoinsTask(count: 25));
			}

			/// <summary>
			/// Spawns count coins, each on a randomly chosen spline after a random wait of 0 or
			/// 0.01 s. Only the first coin to arrive refreshes the counter and the map; later
			/// arrivals change nothing. Each coin is drawn one layer above the effect node.
			/// </summary>
			IEnumerator<object> FlyingCoinsTask(int count)
			{
				var fx = Root["FlyingAnimation"];
				var from = Root["FxFrom"];
				var to = Root["CoinsIcon"];
				var layer = fx.GetEffectiveLayer() + 1;
				var firstReached = false;
				var t = new List<float> { 0, 0.01f };
				for (var i = 0; i < count; i++) {
					var spline = Toolbox.Random(flyingCoinsProtoWidgets);
					yield return Toolbox.Random(t);
					var w = Toolbox.SetupSplineEffect(spline, from, to, () => {
						if (!firstReached) {
							RefreshCoins();
						}
						firstReached = true;
					}
					);
					w["MarbleGroup"].RunAnimation("Start");
					w.Layer = layer;
				}
			}

			/// <summary>
			/// After a 1 s delay, flies 25 coins for a full jar or 15 otherwise, spaced 0.15 s
			/// apart. The effect layer is raised above Root during the flight and restored by the
			/// completion callback.
			/// </summary>
			void RunFlyCoinsAnimation(bool isFull)
			{
				var spline = flyingCoinsProto.DeepCloneFast();
				var fx = Root["FlyingAnimation"];
				var from = Root["FxFrom"];
				var to = Root["CoinsIcon"];
				var layer = fx.Layer;
				var startAnimationFired = false;
				fx.Layer = Root.Layer + 1;
				Root.Tasks.Add(Toolbox.RunWithDelayTask(1, () => Root.Tasks.Add(Toolbox.FlyRewardHelper(fx, spline, isFull ? 25 : 15, from, to, w => {
					if (!to.IsRunning) {
						to.RunAnimation("Collected");
					}
				}, () => {
					RefreshCoins();
				}, w => {
					w.RunAnimation("Start");
				}, w => {
					if (!startAnimationFired) {
						w.RunAnimation("Start");
					}
				}, () => {
					fx.Layer = layer;
				}, spawnDelay: 0.15f))));
			}

			/// <summary>
			/// Sets the counter to the gold already credited in The.Progress; the map is refreshed
			/// only when one was found at open time.
			/// </summary>
			void RefreshCoins() {
				coins.Set(The.Progress.Gold, false);
				if (map != null) {
					map.RefreshMoneyAndResources();
				}
			}
			
			bool CanCollect()
			{
				return !purchasing && TravelJar.CanBuy(progress);
			}
			
			/// <summary>
			/// Runs every frame: it updates the buy button first, then the timer, and closes once
			/// the remaining time is negative.
			/// </summary>
			void Update(float delta)
			{
				SetButtonState(CanCollect());
				var timeLeft = progress.GetTravelJarCurrentUnlockRange().TimeRemaining(TimeServer.GetTime());
				timer.Text = string.Format("[8171]Time left: {0}".Localize(), timeLeft.GetFormattedTime(true));
				if (timeLeft.TotalSeconds < 0) {
					Close();
				}
			}

			/// <summary>
			/// Cancel, the timeout in Update and the stop marker all end here. The purchase handler
			/// is removed, and "closed" is sent only if no purchase completed.
			/// </summary>
			public override void Close() {
				base.Close();
				BFGPurchaseManager.ProductPurchased -= Purchased;
				if (!purchased) {
					StatEvent("closed", "popup", reason: openReason);
				}
			}
		}
		
		/// <summary>
		/// A static field, so it lasts for the process. It limits the 24-hour check to one
		/// evaluation per session until ResetMessages clears it.
		/// </summary>
		static bool TwentyFourHoursRemainingMessageShownCheckedThisSession;
		static bool JarShownThisSession;
		
		/// <summary>
		/// These flags are stored on The.Progress and saved with it, unlike the two session fields
		/// above.
		/// </summary>
		static bool JarIsPurchasableMessageShown {
			get { return The.Progress.JarIsPurchasableMessageShown; }
			set { The.Progress.JarIsPurchasableMessageShown = value; }
		}

		static bool JarIsFullMessageShown {
			get { return The.Progress.JarIsFullMessageShown; }
			set { The.Progress.JarIsFullMessageShown = value; }
		}

		static bool JarIsStartedMessageShown {
			get { return The.Progress.JarIsStartedMessageShown; }
			set { The.Progress.JarIsStartedMessageShown = value; }
		}

		static bool JarIsTwentyFourHoursRemainingMessageShown {
			get { return The.Progress.JarIsTwentyFourHoursRemainingMessageShown; }
			set { The.Progress.JarIsTwentyFourHoursRemainingMessageShown = value; }
		}
		
		/// <summary>
		/// True only while the player's own window covers the current server time and the
		/// configured level range accepts this progress.
		/// </summary>
		public static bool IsActive(GameProgress progress = null)
		{	
			progress = progress == null ? The.Progress : progress;
			return progress.GetTravelJarCurrentUnlockRange().IsEffective(TimeServer.GetTime())
				&& The.Config.TravelJarLevelRange.IsEffective(progress);
		}
		
		/// <summary>
		/// Opens a new window starting now when the global time range and the level range both
		/// allow it and either no window is in effect or the activation time is earlier than the
		/// last collect. The finish time is now plus TravelJarDuration seconds, cut back to the
		/// global range's end: with a duration of 86400 and the range ending in 10 hours, the
		/// finish becomes the range end. It returns true when it wrote values, so the caller saves.
		/// </summary>
		static bool TrySetCurrentUnlockRange(GameProgress progress)
		{
			var now = TimeServer.GetTime();
			var timeRangeAvailable = The.Config.TravelJarUnlockRange.IsEffective(now);
			var levelRangeAvailable = The.Config.TravelJarLevelRange.IsEffective(progress);
			var travelJarIsActivated = progress.GetTravelJarCurrentUnlockRange().IsEffective(now);
			var commondDespositFaled = progress.PiggyBankActivatedTime < progress.PiggyBankLastCollect;
			if (timeRangeAvailable && levelRangeAvailable && (!travelJarIsActivated || commondDespositFaled)) {
				progress.PiggyBankUnlockStart = now;
				var finish = now + new TimeSpan(0, 0, The.Config.TravelJarDuration);
				progress.PiggyBankUnlockFinish = finish > The.Config.TravelJarUnlockRange.End ? The.Config.TravelJarUnlockRange.End : finish;
				return true;
			}
			return false;
		}

		/// <summary>
		/// An activation time outside the current window means a fresh start: the message flags are
		/// cleared, the time and level are stamped, and a start event is sent. The bought count is
		/// reset only when the last collect lies outside the whole configured range. It saves when
		/// either step changed data.
		/// </summary>
		public static void Activate(GameProgress progress)
		{
			var saveApplicationData = TrySetCurrentUnlockRange(progress);
			if (!progress.GetTravelJarCurrentUnlockRange().IsEffective(progress.PiggyBankActivatedTime)) {
				if (!The.Config.TravelJarUnlockRange.IsEffective(progress.PiggyBankLastCollect)) {
					// clears withdraws times only if previous level collect is way before, not if user play-druing play-shut-down
					progress.PiggyBankBoughtTimes = 0;
				}
				saveApplicationData = true;
				progress.JarIsFullMessageShown = false;
				progress.JarIsPurchasableMessageShown = false;
				progress.JarIsStartedMessageShown = false;
				progress.JarIsTwentyFourHoursRemainingMessageShown = false;
				progress.PiggyBankActivatedTime = TimeServer.GetTime();
				progress.PiggyBankActivatedLevel = progress.CalcTotalLevelsCompleted();
				
				StatEvent("", "start");
			}
			
			if (saveApplicationData) {
				The.ApplicationData.Save();
			}
		}
		
		/// <summary>
		/// Fills each null argument with a default. Balance, city and payer status come from
		/// The.Progress even when another progress is passed, and only level uses the argument
		/// (completed levels + 1). The cohort is the last character of the player's RaveId, or a
		/// space when there is none.
		/// </summary>
		public static void StatEvent(string name, string action, bool? isPayer = null, City? city = null, TravelJarScreen.Reason reason = TravelJarScreen.Reason.Unknown, int? level = null, int? tier = null, int? balance = null, GameProgress progress = null)
		{
			balance = balance == null ? The.Progress.PiggyBankBalance : balance.Value;
			progress = progress == null ? The.Progress : progress;
			city = city == null ? The.Progress.GetCurrentCity() : city;
			isPayer = isPayer == null ? The.Progress.NumTransactions > 0 : isPayer.Value;
			level = level == null ? progress.CalcTotalLevelsCompleted() + 1 : level.Value;
			tier = tier == null ? 0 : tier.Value;
			
			var myRaveIdLast = The.SocialDatabase.Me == null || The.SocialDatabase.Me.RaveId == null ? ' ' : The.SocialDatabase.Me.RaveId.Last();
			var productId = Purchases.TravelJarProductId;

			Stat.Event2(The.Config.TravelJarEventsEnabled, city.Value, "traveljar", name, action, tier.Value, level.Value, new {
				payer = isPayer.Value,
				unlock_after = The.Progress.PiggyBankUnlockStart,
				unlock_before = The.Progress.PiggyBankUnlockFinish,
				balance = balance.Value,
				min = The.Config.TravelJarMinimumBalance,
				max = The.Config.TravelJarMaximumBalance,
				timeleft = The.Progress.PiggyBankUnlockFinish - TimeServer.GetTime(),
				cohort = myRaveIdLast,
				session = reason,
				id = productId
			});
		}
		
		/// <summary>
		/// Has two jobs. Once the offer is no longer available and the end message is not yet
		/// marked, it sends one end event: "purchase" if the last collect falls inside the current
		/// window, using the values stored at the buy click, otherwise "expire" with the live
		/// values. It then marks the message so the event is sent only once. When
		/// TravelJarSaveBalance is 0, a balance whose last deposit lies outside the current window
		/// is wiped and saved.
		/// </summary>
		public static int RefreshBalance()
		{
			int balance;
			bool isPayer;
			UnlockRange unlockRange;
			if (!The.Config.IsTravelJarAvailable(null, true) && !The.Progress.IsTravelJarEventOverMessageShown()) {
				unlockRange = The.Progress.GetTravelJarCurrentUnlockRange();
				var isUnlock = unlockRange.IsEffective(The.Progress.PiggyBankLastCollect);
				balance = isUnlock ? beforePurchaseBalance : The.Progress.PiggyBankBalance;
				isPayer = isUnlock ? beforePurchaseIsPayer : The.Progress.NumTransactions > 0;
				
				var eventName = isUnlock ? "purchase" : "expire";
				var eventAction = "end";
				StatEvent(eventName, eventAction, isPayer: isPayer, progress: null, balance: balance);
				The.Progress.SetTravelJarEventOverMessageShown();
			}

			if (The.Config.TravelJarSaveBalance == 0) {
				unlockRange = The.Progress.GetTravelJarCurrentUnlockRange();
				if (!unlockRange.IsEffective(The.Progress.PiggyBankLastDespoit)) {
					The.Progress.AddTravelJarCoins(-The.Progress.PiggyBankBalance, false);
					The.ApplicationData.Save();
				}
				else {
					The.Progress.AddTravelJarCoins(0, true);
				}
			}
			
			return The.Progress.PiggyBankBalance;
		}
		
		/// <summary>
		/// Opens at most one dialog per call, in priority order: full, purchasable, started, then
		/// 24 hours left. A higher trigger also marks the lower ones as shown, so they do not
		/// follow on the next call. It returns true when a dialog was opened.
		/// </summary>
		public static bool ShowDialogScreenIfRequired()
		{
			var balance = RefreshBalance();

			if (!The.Config.IsTravelJarAvailable()) {
				return false;
			}

			if (!JarIsFullMessageShown && The.Config.TravelJarEnableFullJarDialogTrigger != 0 && balance == The.Config.TravelJarMaximumBalance) {
				JarIsPurchasableMessageShown = true;
				JarIsFullMessageShown = true;
				JarIsStartedMessageShown = true;
				TwentyFourHoursRemainingMessageShownCheckedThisSession = true;
				new TravelJarScreen(TravelJarScreen.Reason.JarIsFullMessage);
				return true;
			} 
			
			if (!JarIsPurchasableMessageShown && The.Config.TravelJarEnablePurchasableDialogTrigger != 0 && balance >= The.Config.TravelJarMinimumBalance) {
				JarIsPurchasableMessageShown = true;
				JarIsStartedMessageShown = true;
				TwentyFourHoursRemainingMessageShownCheckedThisSession = true;
				new TravelJarScreen(TravelJarScreen.Reason.JarIsPurchasableMessage);
				return true;
			}

			if (!JarIsStartedMessageShown && The.Config.TravelJarEnableStartDialogTrigger != 0) {
				JarIsStartedMessageShown = true;
				TwentyFourHoursRemainingMessageShownCheckedThisSession = true;
				new TravelJarScreen(TravelJarScreen.Reason.JarIsStartedMessage);
				return true;
			}

			// The session flag is set before the time test, and again at the end for any call that
			// gets this far. With 30 hours left at the first check, no reminder appears and the
			// check is not repeated this session.
			if (!JarIsTwentyFourHoursRemainingMessageShown && !TwentyFourHoursRemainingMessageShownCheckedThisSession && The.Config.TravelJarEnableTimedDialogTrigger != 0) {
				TwentyFourHoursRemainingMessageShownCheckedThisSession = true;
				var now = TimeServer.GetTime();
				if ((The.Progress.GetTravelJarCurrentUnlockRange().End - now).TotalSeconds < 24 * 3600) {
					JarIsTwentyFourHoursRemainingMessageShown = true;
					new TravelJarNotification(TravelJarScreen.Reason.TwentyFourHoursRemainingMessage);
					return true;
				}
			}

			TwentyFourHoursRemainingMessageShownCheckedThisSession = true;
			
			return false;
		}
		
		/// <summary>
		/// Clears every persisted flag and the session check, so each trigger can fire again.
		/// </summary>
		public static void ResetMessages()
		{
			JarIsFullMessageShown = false;
			JarIsPurchasableMessageShown = false;
			JarIsFullMessageShown = false;
			JarIsStartedMessageShown = false;
			TwentyFourHoursRemainingMessageShownCheckedThisSession = false;
			JarIsTwentyFourHoursRemainingMessageShown = false;
		}
		
		/// <summary>
		/// Written on the buy click and read by Withdraw and RefreshBalance. Until a buy click in
		/// this process, they keep their default values of 0 and false.
		/// </summary>
		static int beforePurchaseBalance;
		static bool beforePurchaseIsPayer;
		
		/// <summary>
		/// Picks the animation from the digit count: 1234 gives FourDigits, and any value above
		/// 9999 gives FiveDigits. Zero and negative values give OneDigit.
		/// </summary>
		public static void RunBalanceDigitAnimation(Widget[] balanceWidgets, int balanceValue)
		{
			var digitAnimation = "OneDigit";
			if (balanceValue > 9999) {
				digitAnimation = "FiveDigits";
			}
			else if (balanceValue > 999) {
				digitAnimation = "FourDigits";
			}
			else if (balanceValue > 99) {
				digitAnimation = "ThreeDigits";
			}
			else if (balanceValue > 9) {
				digitAnimation = "TwoDigits";
			}

			foreach (var w in balanceWidgets) {
				w.RunAnimation(digitAnimation);
			}
		}
		
		/// <summary>
		/// With a minimum of 300 and a maximum of 1000: 1000 gives Full, 450 gives Ready, 1 gives
		/// Low, and 0 or less gives Def.
		/// </summary>
		public static string GetRelevantState(int coins)
		{
			if (coins == The.Config.TravelJarMaximumBalance) {
				return "Full";
			} else if (coins >= The.Config.TravelJarMinimumBalance) {
				return "Ready";
			} else if (coins > 0) {
				return "Low";
			} else {
				return "Def";
			}
		}
		
		/// <summary>
		/// Checks only the minimum balance; the time window and the purchasing flag are checked by
		/// the callers.
		/// </summary>
		public static bool CanBuy(GameProgress progress)
		{
			return The.Config.TravelJarMinimumBalance <= progress.PiggyBankBalance;
		}

		/// <summary>
		/// Debug menu. Which items appear is decided when the section is built, so the
		/// Enable/Disable labels show the state at that moment, not when an item is clicked.
		/// </summary>
		public static Section AddCheatSection(Menu menu)
		{
			var s = menu.Section("Travel Jar");

			if (!The.Config.IsTravelJarAvailable(The.Progress, true)) {
				// Rewrites the config so the offer covers the next 10 levels for every cohort and
				// payer type, with a window running five days from now, and clears the player's
				// purchase history and balance.
				s.Item("Enable", () => {
					var l = The.Progress.CalcTotalLevelsCompleted();
					The.Config.TravelJarLevelRange = new LevelUnlockRange() {
						InitialLevel = l, LastLevel = l + 10
					};
					The.Config.TravelJarShowToPayer = 1;
					The.Config.TravelJarShowToNonPayer = 1;
					The.Progress.PiggyBankStartFinishSetForLevelsRangeHash = 0;
					The.Config.TravelJarNonPayersCohorts = new char[] {
						'0', '1', '2', '3', '4', '5', '6', '7', 
						'8', '9', 'A','B', 'C', 'D', 'E', 'F'
					};
					The.Config.TravelJarPayersCohorts = The.Config.TravelJarNonPayersCohorts;
					
					The.Config.TravelJarDuration = 3600 * 24 + 5;
					var now = TimeServer.GetTime();
					The.Config.TravelJarUnlockRange = new UnlockRange() {
						Begin = now, End = now.AddDays(5),
					};
					
					The.Config.TravelJarSilentTimerAfterExpiration = 3600 * 24;
					The.Config.TravelJarSilentTimerAfterWithdraw = 3600 * 24;
					The.Config.TravelJarShowRemainingTimeAt = 3600 * 24;
					The.Config.TravelJarMaxWithdraws = 5;

					The.Progress.PiggyBankBoughtTimes = 0;
					The.Progress.PiggyBankLastCollect = DateTime.MinValue;
					The.Progress.PiggyBankBalance = 0;
				});
			} else {
				// Zeroes the balance, marks a collect at the current time, then sets the bought
				// count to the old withdraw limit and the limit to 0.
				s.Item("Disable", () => {
					The.Progress.PiggyBankBalance = 0;
					The.Progress.PiggyBankLastCollect = TimeServer.GetTime();
					The.Progress.PiggyBankLastCollectLevel = The.Progress.CalcTotalLevelsCompleted();
					The.Progress.PiggyBankBoughtTimes = The.Config.TravelJarMaxWithdraws;
					The.Progress.PiggyBankJarIsFullEventSent = false;
					The.Config.TravelJarMaxWithdraws = 0;
				});
			}
			
			s.Item((The.Config.TravelJarKillSwitch == 0 ? "Enable" : "Disable") + " kill swtich", () => {
				The.Config.TravelJarKillSwitch = The.Config.TravelJarKillSwitch == 0 ? 1 : 0;
			});
			
			s.Item("Add 100 coins", () => {
				The.Progress.AddTravelJarCoins(100);
				The.ApplicationData.Save();
			});
			
			s.Item((The.Config.___TravelJarInfiniteLivesRewardDuration > 0 ? "Disable": "Enable") + " piggy bank infinite lives reward", () => {
				if (The.Config.___TravelJarInfiniteLivesRewardDuration > 0) {
					The.Config.___TravelJarInfiniteLivesRewardDuration = 0;
				} else {
					The.Config.___TravelJarInfiniteLivesRewardDuration = 3600;
				}	
			});

			s.Item("Fill jar", () => {
				The.Progress.SetTravelJarCoins(The.Config.TravelJarMaximumBalance);
				The.ApplicationData.Save();
			});

			s.Item("Fill half of the jar", () => {
				The.Progress.AddTravelJarCoins(The.Config.TravelJarMaximumBalance / 2);
				The.ApplicationData.Save();
			});

			s.Item("Clear jar", () => {
				The.Progress.SetTravelJarCoins(0);
				The.ApplicationData.Save();
			});
			
			s.Item("Reset messages", () => {
				ResetMessages();
			});
			
			s.Item("Near full", () => {
				The.Progress.PiggyBankBalance = The.Config.TravelJarMaximumBalance - 1;
				The.ApplicationData.Save();
			});

			s.Item("Near threshold", () => {
				The.Progress.PiggyBankBalance = The.Config.TravelJarMinimumBalance - 1;
				The.ApplicationData.Save();
			});
			
			return s;
		}
	}
}
