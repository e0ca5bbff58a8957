/*
 * Shows the current set of conversion offers, one slot per offer, with a coin counter, a resource
 * bar and a countdown, and runs purchases from them. Close and odds buttons, slot purchase
 * callbacks and the per-frame timer check only enqueue events into one queue. The Update task,
 * started after the slots are filled, takes at most one event per frame and then starts a
 * purchase, opens the odds dialog or closes. The isPurchaseInProgress flag is shared by Update,
 * Updated and the purchase task, so no second purchase, odds dialog or automatic close starts
 * while a purchase runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Lime;
using TravelMatch.Types.Components;
using Match.BuildYourIsland;

namespace Match.Events
{
	public class ConversionOfferEventDialog : AsyncDialog
	{
		private readonly ConversionOffersEvent @event;
		private Widget timerWidget;
		private ConversionOfferCoinsCounter coinsCounter;
		private ConversionOfferResourceBar resourceBar;
		private List<ConversionOfferModel> offers;
		private List<Widget> slots = new List<Widget>();
		private bool isPurchaseInProgress;
		private readonly System.Nullable<City> city;

		public ConversionOfferEventDialog(System.Nullable<City> city = default) : base("Shell/UiScenes/ConversionOffers/EventDialog", "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.ConversionOffers, true)
		{
			this.city = city;
			@event = The.EventManager.ConversionOffers;
			// Offers are read once, at construction. The slot count and the widget names built
			// from it stay fixed for the dialog's lifetime.
			offers = @event.CurrentSet.GetOfferModels().ToList();
			StartLoading();
		}

		/// <summary>
		/// All UI input goes through this queue, so it is handled inside the Update coroutine
		/// rather than inside click handlers.
		/// </summary>
		private readonly EventQueue eventQueue = new EventQueue();

		protected override IEnumerator<object> InitializeTask()
		{
			var offersCount = offers.Count;
			var layout = Root["Layout"];
			// Widget paths are chosen by offer count: with 3 offers the close button is
			// "Title3Slots/BtnCancel". The scene needs a variant for each count that can occur.
			var closeButton = Root[$"Title{offersCount}Slots/BtnCancel"];
			timerWidget = Root[$"TimeBar{offersCount}Slots/TimeLeftToGet"];

			closeButton.Clicked += () => eventQueue.Enqueue(new CloseButtonClicked());
			coinsCounter = new ConversionOfferCoinsCounter(Root["Resources/Coins"]);
			resourceBar = new ConversionOfferResourceBar(Root["ResourceBar"]);
			coinsCounter.Set(The.Progress.Gold, true);

			var showFreeSpinPromo = Toolbox.ShouldShowFreeSpin();
			Root.RunAnimation(showFreeSpinPromo ? "Enable" : "Disable", "WoFPromo");
			// The odds button is wired only when the promo is enabled, but ToggleInput still
			// reaches Root["BtnOddsTip"] either way.
			if (showFreeSpinPromo)
			{
				var btnOddsTip = Root["BtnOddsTip"];
				btnOddsTip.Clicked += () => eventQueue.Enqueue(new OddsButtonClicked());
			}

			Root["Win"].RunAnimation($"{offersCount}", "SlotCount");
			yield return Fill(layout);
			// The show event is tracked once per set progress. The flag is saved so the event is
			// not sent again after a restart.
			if (!@event.Progress.HasSeenOffers)
			{
				DataTracking.FireEvent(
					"meta",
					"conversion_offer",
					@event.CurrentSet.Type.GetDataTrackingName(),
					"show",
					offersCount,
					new DataTracking.StandardStats(),
					new DataTracking.LocationStats(city),
					new DataTracking.UserStats(),
					new DataTracking.ABTestStats(),
					new DataTracking.BalanceStats(),
					new DataTracking.FlagStats(),
					new DataTracking.EventStats(Array.Empty<Event>())
				);
				@event.Progress.HasSeenOffers = true;
				The.ApplicationData.SaveOnNextFrame();
			}
			// The timer and the event loop start only after every slot is initialized. Close
			// clicks made earlier stay queued until then.
			Root.Updated += Updated;
			Root.Tasks.Add(Update);
		}

		private IEnumerator<object> Fill(Widget layout)
		{
			// Numbering starts at 1 to match the scene's Container1, Container2 and so on.
			var index = 1;
			foreach (var offerModel in offers)
			{
				yield return CreateOfferSlot(offerModel, index++, layout);
			}
		}

		/// <summary>
		/// The slot component reports its purchase button through OnPurchaseButtonClicked. Its
		/// container is kept in slots so ToggleInput can block its button.
		/// </summary>
		public IEnumerator<object> CreateOfferSlot(ConversionOfferModel model, int index, Widget layout)
		{
			var container = layout[$"Container{index}"];
			var offerSlotComponent = new ConversionOfferSlotComponent(model, OnPurchaseButtonClicked, false);
			container.Components.Add(offerSlotComponent);
			slots.Add(container);
			yield return offerSlotComponent.InitializeTask();
		}

		private class OfferSlotClicked : BasicEvent
		{
			public ConversionOfferSlotComponent Value { get; set; }
		}

		public class CloseButtonClicked : BasicEvent
		{
		}
		public class OddsButtonClicked : BasicEvent
		{
		}

		private void OnPurchaseButtonClicked(ConversionOfferSlotComponent component)
		{
			eventQueue.Enqueue(new OfferSlotClicked { Value = component });
		}

		/// <summary>
		/// Switches hit testing on every slot's "Btn" and on the odds button. The close button is
		/// not affected.
		/// </summary>
		private void ToggleInput(bool enable)
		{
			foreach (var slot in slots)
			{
				slot["Btn"].HitTestTarget = enable;
			}
			Root["BtnOddsTip"].HitTestTarget = enable;
		}

		/// <summary>
		/// The purchase fills purchaseResult. When it reports failure, only input is restored. On
		/// success the order is: wait for any wheel of fortune, play the purchased animation, wait
		/// again, then show rewards. The flag is cleared only after all of it.
		/// </summary>
		private IEnumerator<object> MakePurchaseTask(ConversionOfferSlotComponent component)
		{
			ToggleInput(false);
			isPurchaseInProgress = true;
			var purchaseResult = new TaskResult<bool>();
			yield return Purchases.MakePurchaseTask(component.Model.Product, null, purchaseResult);
			if (purchaseResult.Value)
			{
				yield return WheelOfFortuneFree.WaitWheelOfFortuneIfNeeded();
				component.RunPurchasedAnimation();
				yield return WheelOfFortuneFree.WaitWheelOfFortuneIfNeeded(true);
				yield return ShowRewardsTask();
			}
			isPurchaseInProgress = false;
			ToggleInput(true);

			// Raises the bought slot to layer 24 for the fireworks, the reward flight and the
			// sold-out animation, then puts back the layer it had.
			IEnumerator<object> ShowRewardsTask()
			{
				var previousLayer = component.Owner.AsWidget.Layer;
				component.Owner.AsWidget.Layer = 24;
				component.RunShadingAnimation();
				yield return Root.RunAnimation("Fireworks", "State");
				yield return FlyTask(component);
				yield return component.RunSoldOutAnimation();
				component.Owner.AsWidget.Layer = previousLayer;
			}
		}

		/// <summary>
		/// Splits the slot's rewards into coin groups and other groups. Coin groups spawn flying
		/// coins toward the counter. Other groups fly along a spline to "Boosts/SplineTarget". The
		/// two branches run in parallel, and the resource bar hides once both finish.
		/// </summary>
		private IEnumerator<object> FlyTask(ConversionOfferSlotComponent component)
		{
			var coinsSpawned = 0;
			var boosterTasks = new List<IEnumerator<object>>();
			var coinsTasks = new List<IEnumerator<object>>();
			yield return resourceBar.TryShow();
			foreach (var reward in component.Rewards)
			{
				if (reward.Reward.Type == ChestBonusType.Coins)
				{
					coinsTasks.Add(RunCoinsFlyTask(reward));
				}
				else
				{
					var spline = reward.Root.Find<Spline>("Spline");
					var splineHomingComponent = spline.Components.GetOrAdd<SplineHomingComponent>();
					splineHomingComponent.StartingPosition = reward.Root["SplineTarget"];
					splineHomingComponent.Target = Root["Boosts/SplineTarget"];
					boosterTasks.Add(reward.FlyRewardTask());
				}
			}

			IEnumerator<object> RunBoostsFlyTask()
			{
				// Boosters wait until every coin task has finished spawning. With no coin rewards
				// the count is 0 and the wait ends at once.
				yield return Task.WaitWhile(() => coinsSpawned != coinsTasks.Count);
				yield return boosterTasks.RunParallel();
				yield return resourceBar.RunBoostsCollectedAni();
			}

			IEnumerator<object> RunCoinsFlyTask(ConversionOfferRewardGroup reward)
			{
				// Every coin reward shares one spawner and retargets its spline from this group to
				// the counter.
				var rewardHomingComponent = coinsCounter.Spawner.Owner.AsWidget["Spline"].Components.GetOrAdd<SplineHomingComponent>();
				rewardHomingComponent.StartingPosition = reward.Root["SplineTarget"];
				rewardHomingComponent.Target = coinsCounter.Root["SplineTarget"];
				coinsCounter.Spawner.Owner.Parent.Layer = 25;
				// The counter's spawn count also sets the step of a StepDelayGenerator: 10 coins
				// give a step of 0.1.
				var count = CalcFlyResourcesCountForCoins(reward.Reward.Amount);
				if (coinsCounter.Spawner.DelayGenerator is StepDelayGenerator delayGenerator)
				{
					delayGenerator.Step = 1.0f / count;
				}
				var spawnContext = coinsCounter.Spawner.Spawn(count);
				var duration = (float)coinsCounter.Spawner.CalcSpawnDuration(count);
				yield return spawnContext.WaitSpawnCompleted();
				reward.RunRemoveAni(duration);
				// Counting after spawning completes is what releases the booster branch.
				coinsSpawned++;
				yield return spawnContext.WaitFirstItemAnimationCompleted();
				// The counter rolls up over the same duration the group uses to roll its value
				// down to zero.
				yield return coinsCounter.Set(The.Progress.Gold, duration);
			}

			IEnumerator<object> RunResourcesFlyTask()
			{
				yield return coinsTasks.RunParallel();
				yield return resourceBar.RunCoinsCollectedAni();
			}

			yield return TaskExtensions.RunParallel(RunBoostsFlyTask(), RunResourcesFlyTask());
			yield return resourceBar.TryHide();
		}

		private IEnumerator<object> Update()
		{
			while (true)
			{
				// At most one event is handled per frame, followed by yield return null.
				if (eventQueue.TryDequeue(out var genericEvent))
				{
					switch (genericEvent)
					{
						case OfferSlotClicked offerSlotClickedEvent:
						{
							// Purchase clicks made while a purchase runs are dropped, not delayed.
							if (isPurchaseInProgress)
							{
								break;
							}
							Root.Tasks.Add(MakePurchaseTask(offerSlotClickedEvent.Value));
							break;
						}
						case CloseButtonClicked _:
						{
							Close();
							// Leaving the loop here ends the task, so later queued events are
							// never handled.
							yield break;
						}
						case OddsButtonClicked _:
						{
							if (isPurchaseInProgress)
							{
								break;
							}
							var productInfos = GenerateProductInfos();
							// The loop blocks until the odds dialog disappears. Events queued
							// meanwhile are handled afterwards.
							yield return new OddsInfoDialog(productInfos).WaitForDisappear();
							break;
						}
					}
				}
				yield return null;
			}
		}

		/// <summary>
		/// Runs every frame. While time is left it refreshes the timer text. Once time runs out or
		/// the event turns inactive, it enqueues a close unless a purchase is running. It may
		/// enqueue one close per frame until Update takes the first one and stops.
		/// </summary>
		private void Updated(float delta)
		{
			var currentTimeLeft = @event.CurrentSet.GetTimeLeft();
			if (currentTimeLeft.TotalSeconds > 0)
			{
				timerWidget.Text = Toolbox.GetFormattedTime(currentTimeLeft);
			}
			else
			{
				if (!isPurchaseInProgress)
				{
					eventQueue.Enqueue(new CloseButtonClicked());
				}
			}
			if (!@event.IsActive() && !isPurchaseInProgress)
			{
				eventQueue.Enqueue(new CloseButtonClicked());
			}
		}

		/// <summary>
		/// Only offers not yet bought are listed. The sequence is lazy and evaluated against offers
		/// when enumerated.
		/// </summary>
		private IEnumerable<OddsInfoDialog.ProductInfo> GenerateProductInfos()
		{
			return offers
				.Where(offer => offer.IsAvailable)
				.Select(offer => ConversionOffersEvent.GetProductInfo(offer.Product));
		}

		/// <summary>
		/// Converts a coin amount into a number of flying coins, tier by tier, using integer
		/// division. With 450 coins: first tier (100-0)/10 = 10, second (300-100)/20 = 10, third
		/// (450-300)/30 = 5, for 25, capped to 20. With 250 coins: 10 + 150/20 = 17. Below 10 coins
		/// the result is 0.
		/// </summary>
		private int CalcFlyResourcesCountForCoins(int coinsCount)
		{
			var rewardsRestrictions = new[]
			{
				(count: 100, multiplier: 10),
				(count: 300, multiplier: 20),
				(count: 600, multiplier: 30),
				(count: int.MaxValue, multiplier: 40),
			};
			var restrictionMinPrice = 0;
			var restrictionsRewardCount = 0;
			foreach (var restriction in rewardsRestrictions)
			{
				if (restriction.count <= coinsCount)
				{
					restrictionsRewardCount += (restriction.count - restrictionMinPrice) / restriction.multiplier;
					restrictionMinPrice = restriction.count;
				}
				else
				{
					restrictionsRewardCount += (coinsCount - restrictionMinPrice) / restriction.multiplier;
					break;
				}
			}
			restrictionsRewardCount = restrictionsRewardCount.Min(20);
			return restrictionsRewardCount;
		}

		public override void Close()
		{
			// Updated is unsubscribed here because it was attached to Root separately in
			// InitializeTask.
			base.Close();
			Root.Updated -= Updated;
		}
	}
}
