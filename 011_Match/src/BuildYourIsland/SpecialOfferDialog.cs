/*
 * Runs a timed special-offer dialog whose button callbacks only enqueue events into uiEventQueue,
 * while MainTask's EventLoop handles them one at a time, so clicks made during an animation wait
 * their turn. InitializeTask keeps one layout, binds its reward slots, and starts the main loop, a
 * countdown and, for IAP offers, a store-price watcher. A purchase moves the state animation to
 * Purchased and then Fireworks before rewards fly into the resource bar. The loop ends on expiry,
 * exit or a completed purchase, after which the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland.Animations;
using Match.BuildYourIsland.SpecialOffer;
using Match.Events.VIPAccount;
using TravelMatch.Types.Components;
using Yuzu;

namespace Match.BuildYourIsland
{
	public class SpecialOfferDialog : AsyncDialog
	{
		/// <summary>
		/// Names of the states in the "State" animation: the default view, the purchased view and
		/// the fireworks played before rewards fly.
		/// </summary>
		enum State
		{
			Def,
			Purchased,
			Fireworks
		}

		/// <summary>
		/// Single inbox for all UI input; only EventLoop dequeues from it.
		/// </summary>
		private EventQueue uiEventQueue = new EventQueue();
		private SpecialOffer.SpecialOffer Event;

		private string productId => Event.ProductId;

		public bool IsPurchased { get; private set; }

		private Widget btnBuyGroup;
		private Widget closeBtn;
		private string currentPrice;
		private bool isNetworkAvailiable;

		private ShowHide resBarShowHide;
		private ShowHide descriptionShowHide;
		private TicketCounter ticketCounter;
		private SimpleStateAnimation<State> stateAnimation;

		private List<RewardGroup> Rewards = new List<RewardGroup>();
		private City? city;

		public SpecialOfferDialog(SpecialOffer.SpecialOffer @event, City? city, bool showManually = false) : 
			base(@event.GetFolderPath() + "/PromoDialog", showManually: showManually)
		{
			Event = @event;
			this.city = city;
			StartLoading();
		}

		protected override IEnumerator<object> InitializeTask()
		{
			closeBtn = Root["BtnClose"];
			closeBtn.Clicked += () => {
				uiEventQueue.Enqueue(BasicEventInstanced<ExitClicked>.Instance);
			};

			var buyGroupPortrait = Root["BtnBuyPortrait"];
			var buyGroupLandscape = Root["BtnBuyLandscape"];

			// The += adds the handler to the landscape button, and the assignment gives the
			// portrait button that same combined delegate, so both buttons enqueue
			// PurchaseClicked.
			buyGroupPortrait.Clicked = buyGroupLandscape.Clicked += () =>
			{
				uiEventQueue.Enqueue(BasicEventInstanced<PurchaseClicked>.Instance);
			};


			resBarShowHide = new ShowHide(Root["ResourceBar"]);
			descriptionShowHide = new ShowHide(Root.Animations.Find("DescriptionShowHide"));
			stateAnimation = new SimpleStateAnimation<State>(Root.Animations.Find("State"));

			ticketCounter = new TicketCounter(Root["ResourceBar/Tickets"]);
			ticketCounter.Set(Event.IslandEvent.EconomyManager.Tickets, true);
			resBarShowHide.Hide(true);
			descriptionShowHide.Hide(true);
			stateAnimation.SwitchState(State.Def);

			// The layout node is picked by the config's LayoutType name, and all of its sibling
			// layouts are disposed; ToArray copies Nodes first because unlinking changes that
			// collection during the loop.
			var layout = Root[Event.Config.LayoutType.ToString()];
			var layoutParent = (Widget)layout.ParentWidget;

			foreach(var node in layoutParent.Nodes.ToArray()) {
				if (node != layout) {
					node.UnlinkAndDispose();
				}
			}

			var rewards = Event.Rewards;
			for (int i = 0; i < rewards.Count; i++)
			{
				// Rewards are bound to nodes by 1-based position, so three rewards use Reward1,
				// Reward2 and Reward3 in the chosen layout.
				var rewardRoot = layout[$"Reward{i + 1}"];
				var reward = new RewardGroup(rewardRoot, rewards[i]);
				reward.Clicked += () => {
					uiEventQueue.Enqueue(new RewardClicked {
						Value = reward
					});
				};
				Rewards.Add(reward);
			}

			var splineTarget = Root["ResourceBar/Boosts/SplineTarget"];
			// Waits until every reward group has finished initializing, in parallel, before the
			// count and purchase-type markers run.
			yield return Rewards.Select(r => r.InitializeTask(Event, splineTarget)).RunParallel();

			Root.RunAnimation(rewards.Count.ToString(), "RewardCount");
			Root.RunAnimation(Event.Progress.PurchaseType.ToString(), "PurchaseType");

			// The free-spin promo appears only for IAP offers whose config enables the wheel and
			// when the toolbox allows a free spin.
			bool wheelEnabled = Event.Progress.PurchaseType == NewSpecialOfferConfig.PurchaseCurrency.IAP && Event.Config.IAPWheelEnabled && Toolbox.ShouldShowFreeSpin();
			Root["PromoFreeSpin"].Visible = wheelEnabled;

			if(wheelEnabled) {
				var oddsButton = Root["BtnOddsTip"];
				oddsButton.Clicked += () => uiEventQueue.Enqueue(BasicEventInstanced<OddsClicked>.Instance);
			}

			btnBuyGroup = Root["BtnBuyGroup"];

			Root.Tasks.Add(MainTask);
			// Advance(0) runs the countdown's first step at once, so the timer text is filled
			// before the first frame.
			Root.Tasks.Add(UpdateTimeTask).Advance(0);

			// Only IAP prices come from the store and depend on the network; other currencies show
			// the fixed price from progress.
			if (Event.Progress.PurchaseType == NewSpecialOfferConfig.PurchaseCurrency.IAP) {
				NetworkMonitor.NetworkStatusChanged += NetworkChanged;
				isNetworkAvailiable = NetworkMonitor.Instance.IsAvailable;
				UpdatePrice();
				Root.Tasks.Add(PriceWatcher).Advance(0);
			} else {
				SetPriceText(Event.Progress.Price.ToString());
			}
		}

		public override void Close()
		{
			// Unsubscribes under the same IAP condition as the subscription in InitializeTask.
			if (Event.Progress.PurchaseType == NewSpecialOfferConfig.PurchaseCurrency.IAP) {
				NetworkMonitor.NetworkStatusChanged -= NetworkChanged;
			}
			
			base.Close();
		}

		protected override bool HandleAndroidBackButton()
		{
			// Routes back through the queue instead of closing directly, so an event already being
			// handled finishes first; returning true marks the press as handled.
			uiEventQueue.Enqueue(BasicEventInstanced<ExitClicked>.Instance);
			return true;
		}

		private IEnumerator<object> MainTask()
		{
			yield return EventLoop();
			// Reached on expiry, exit or a finished purchase.
			Close();
		}

		private IEnumerator<object> EventLoop()
		{
			while (true)
			{
				// Handles at most one event per pass and waits a frame when the queue is empty.
				if (uiEventQueue.TryDequeue(out var @event))
				{
					switch (@event)
					{
						case OfferExpired _:
						case ExitClicked _:
							yield break;

						case PurchaseClicked _:
							yield return TryPurchaseTask();
							
							// A failed or abandoned purchase keeps the dialog open for more input.
							if (!IsPurchased) {
								continue;
							}

							// The Purchased transition starts before the wheel wait and is awaited
							// afterwards, so the two run together.
							var switchStateTask = stateAnimation.SwitchState(State.Purchased);
							yield return WheelOfFortuneFree.WaitWheelOfFortuneIfNeeded(true);
							yield return switchStateTask;

							yield return stateAnimation.SwitchState(State.Fireworks);
							yield return resBarShowHide.Show();

							yield return FlyRewardsTask();

							resBarShowHide.Hide();
							yield break;

						case OddsClicked _:
							var infoDialog = new OddsInfoDialog(new [] {
								new OddsInfoDialog.ProductInfo(productId, "[29401]Special Offer", nameof(SpecialOffer))
							});

							yield return infoDialog.WaitForDisappear();
							break;


						case RewardClicked rewardClickedEvent: {
							// Ticket Mania and VIP rewards open their own info dialogs, with the
							// duration taken from the reward amount in seconds.
							if (rewardClickedEvent.Value.Reward.Type == ChestBonusType.BuildYourIslandTicketMania) {
								yield return descriptionShowHide.Hide();
								yield return new TicketManiaInfoDialog(The.EventManager.TicketMania
									, TimeSpan.FromSeconds(rewardClickedEvent.Value.Reward.Amount)).WaitForDisappear();
								break;
							}

							if (rewardClickedEvent.Value.Reward.Type == ChestBonusType.VIPAccount) {
								yield return descriptionShowHide.Hide();
								yield return new InfographicsDialog(
									The.EventManager.VIPAccount
									, TimeSpan.FromSeconds(rewardClickedEvent.Value.Reward.Amount)).WaitForDisappear();
								break;
							}

							SetupDescriptionText(rewardClickedEvent.Value.Reward);
							yield return descriptionShowHide.Show();

							yield return Task.WaitWhile(() => {
								return !The.Window.Input.WasMouseReleased();
							});

							// Skips a frame so that a click raised by the same release can reach
							// the queue before it is peeked.
							yield return null;

							// A queued click on the same reward is consumed and hides the
							// description, acting as a toggle. With no reward click queued, the
							// description also hides. A click on another reward stays queued, so
							// the description remains and is refilled on the next pass.
							if (uiEventQueue.TryPeek<RewardClicked>(out var nextRewardClick)) {
								if (nextRewardClick.Value == rewardClickedEvent.Value) {
									uiEventQueue.Dequeue();
									yield return descriptionShowHide.Hide();
								}
							} else {
								yield return descriptionShowHide.Hide();
							}
						}
		
							break;
						default:
							// Unknown event types are logged and dropped so the loop keeps
							// running.
							Logger.Warn($"Unable to handle event '{@event}' by '{this}'");
							break;
					}
				}
				else
				{
					yield return null;
				}
			}
		}

		private IEnumerator<object> FlyRewardsTask()
		{
			// Shared by the local tasks and counts ticket rewards that have finished spawning.
			int ticketsSpawned = 0;
			var boosterTasks = new List<IEnumerator<object>>();
			var ticketTasks = new List<IEnumerator<object>>();

			foreach (var reward in Rewards) {
				if (reward.Reward.Type == ChestBonusType.BuildYourIslandTickets) {
					ticketTasks.Add(FlyTicketTask(reward));
				}
				else {
					boosterTasks.Add(reward.FlyRewardTask());
				}
			}

			yield return new [] {
				GatherTaskAnimation(),
				FlyAnimationTask()
			}.RunParallel();

			IEnumerator<object> GatherTaskAnimation() {
				// Boosters fly only after every ticket reward has spawned; with no ticket rewards,
				// 0 equals 0 and they start at once.
				yield return Task.WaitWhile(() => ticketsSpawned != ticketTasks.Count);

				yield return boosterTasks.RunParallel();

				if (boosterTasks.Any()) {
					yield return Root["Boosts"].RunAnimation("Run", "CollectAni");
				}
			}

			IEnumerator<object> FlyAnimationTask()
			{
				yield return ticketTasks.RunParallel();

				if(ticketTasks.Any()) {
					yield return Root["Tickets"].RunAnimation("Run", "CollectAni");
				}
			}

			IEnumerator<object> FlyTicketTask(RewardGroup reward)
			{
				ticketCounter.Spawner.Owner.AsWidget["Spline"]
					.Components.GetOrAdd<SplineHomingComponent>().StartingPosition = reward.Root["SplineTarget"];

				// Raises the spawner's parent layer so that flying tickets draw above the dialog.
				ticketCounter.Spawner.Owner.Parent.Layer = 25;
				int ticketsCount = ticketCounter.Spawner.ItemsCount;

				var taskContext = ticketCounter.Spawner.Spawn(ticketsCount);
				float duration = (float)ticketCounter.Spawner.CalcSpawnDuration(ticketsCount);

				// The same duration drives the reward's removal animation and the counter's
				// count-up, keeping the two in step.
				reward.RunRemoveAni(duration);

				yield return taskContext.WaitSpawnCompleted();
				ticketsSpawned++;
				yield return taskContext.WaitFirstItemAnimationCompleted();

				yield return ticketCounter.Set(Event.IslandEvent.EconomyManager.Tickets, duration);
			}
		}

		private IEnumerator<object> TryPurchaseTask()
		{
			// The purchase result comes back through this holder and not as a return value.
			var task = new TaskResult<bool>();
			yield return Event.TryPurchaseTask(city, task);

			if (task.Value) {
				The.ApplicationData.Save();
				IsPurchased = true;
			}
			else {
				bool retryPurchase = false;

				// On failure a currency-specific shop is offered. IAP has no case here, so a
				// failed IAP purchase just returns.
				switch (Event.Progress.PurchaseType) {
					case NewSpecialOfferConfig.PurchaseCurrency.Coins: {
						bool dialogCalledBack = false;

						// Waits for the callback only when the coin shop was actually shown;
						// otherwise retryPurchase stays false.
						var showCoins = CompactShopBuilder.ShowCoinsOrDefault(City.BuildYourIsland, Event.Progress.Price, (_, success) => {
							retryPurchase = success;
							dialogCalledBack = true;
						}, productId);

						if (showCoins) {
							yield return Task.WaitWhile(() => !dialogCalledBack);
						}
					}
						break;

					case NewSpecialOfferConfig.PurchaseCurrency.Vouchers:
						var voucherDialog = CompactShopBuilder.ShowVouchersOrDefault(
							City.BuildYourIsland, Event.Progress.Price, (_, success) => {
								retryPurchase = success;
							}
							, productId);

						yield return voucherDialog.WaitForDisappear();
						break;

					case NewSpecialOfferConfig.PurchaseCurrency.Tickets:
						var ticketsDialog = new ShopBuilder()
							.SetCity(city)
							.SetRequiredPages(new[] { ShopPages.Tickets })
							.SetRequestedPage(ShopPages.Tickets)
							.Build(ShopType.Unknown);

						yield return ticketsDialog.WaitForDisappear();
						// Retries only if the balance now covers the price; for example, a price
						// of 50 with 60 tickets leads to a retry.
						retryPurchase = Event.IslandEvent.EconomyManager.Tickets >= Event.Progress.Price;
						break;

					case NewSpecialOfferConfig.PurchaseCurrency.Pearls:
						var badgeDialog = new ShopBuilder()
							.SetCity(city)
							.SetRequiredPages(new[] { ShopPages.Pearls })
							.SetRequestedPage(ShopPages.Pearls)
							.Build(ShopType.Unknown);

						yield return badgeDialog.WaitForDisappear();
						retryPurchase = Event.IslandEvent.EconomyManager.Pearls >= Event.Progress.Price;
						break;
				}

				if (retryPurchase) {
					// Recursive retry, which repeats for as long as each shop visit reports
					// success or enough currency.
					yield return TryPurchaseTask();
				}
			}
		}

		private IEnumerator<object> UpdateTimeTask()
		{
			var timer = (IText)Root["TimerText"];

			while (true)
			{
				var timeLeft = Event.GetTimeLeft();

				// Expires only when the remaining time is below zero, so exactly zero is still
				// displayed.
				if (timeLeft < TimeSpan.Zero)
				{
					uiEventQueue.Enqueue(BasicEventInstanced<OfferExpired>.Instance);
					yield break;
				}

				timer.SetLocalizeArguments(Toolbox.GetFormattedTime(timeLeft, true, false, false));

				yield return null;
			}
		}

		private void SetupDescriptionText(ChestBonus reward)
		{
			// Only timed bonuses get a formatted duration; every reward then plays the animation
			// named after its type.
			if (reward.IsTimedBonus) {
				var text = (IText)Root["BoosterDescriptionGroup/DescriptionGroup/Text"];
				text.SetLocalizeArguments(Toolbox.FormatHoursAndMinutesSimultaneously(reward.Amount));
			}

			Root["BoosterDescriptionGroup/DescriptionGroup"].RunAnimation(reward.Type.ToString());
		}

		private void SetPriceText(string text)
		{
			Root["BtnBuyPortrait/Price"].Text = Root["BtnBuyLandscape/Price"].Text = text;
		}

		private void UpdatePrice()
		{
			// Offline shows NotConnected, online without a known store price shows TryToConnect,
			// and only a known price shows Connected along with the price text.
			if (!isNetworkAvailiable)
				btnBuyGroup.SwitchAnimation("NotConnected", "PriceState", false);
			else if (currentPrice == null)
				btnBuyGroup.SwitchAnimation("TryToConnect", "PriceState", false);
			else {
				btnBuyGroup.SwitchAnimation("Connected", "PriceState", false);
				SetPriceText(currentPrice);
			}
		}

		private void NetworkChanged(bool isAwailiable)
		{
			isNetworkAvailiable = isAwailiable;
			UpdatePrice();
		}

		private IEnumerator<object> PriceWatcher()
		{
			while (true)
			{
				var price = Purchases.GetPrice(productId);
				// Blank prices become null, so a blank never replaces a price that was already
				// shown, and UpdatePrice runs only when a new non-null price appears.
				price = price.IsNullOrWhiteSpace() ? null : price;

				if (price != null && price != currentPrice) {
					currentPrice = price;
					UpdatePrice();
				}

				yield return null;
			}
		}
	}
}
