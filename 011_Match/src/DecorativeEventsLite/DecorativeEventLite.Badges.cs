/*
 * Builds the on-map badges, a promo dialog, a completed-event dialog and the tutorial flow for the
 * decorative event. Badge loads its scene from the progress folder and shows a balance: the event
 * balance minus the pending CollectedItemsToAdd and minus the score last seen on the current spot.
 * It then resets that shared pending counter to zero and switches between "EnoughRes" and "Shown"
 * animations as purchasability changes. Its tutorial coroutines build a TutorialScene, hold a
 * LockingFrame while the caller's beforeTutorialTask runs, and hold a BadgeManagerScrollLocker
 * until the tutorial disappears. MultiplierBadge and the promo dialog poll TimeServer time to
 * choose animations, and the completed dialog hides its parent root while it is open.
 */
using System;
using System.Collections.Generic;
using Lime;
using static Match.MainMenu;
using Match.Tutorial;
using Newtonsoft.Json;
using TravelMatch.Types;
using TravelMatch.Types.Components;
using Yuzu;

namespace Match.DecorativeEventsLite 
{
	public partial class DecorativeEventLite : Event, IClaimRewardsEvent
	{
		/// <summary>
		/// Badge shows the event's remaining time and spendable balance. InitInternal unlinks any
		/// earlier Root before loading a new one, so initializing again replaces the scene instead
		/// of stacking it.
		/// </summary>
		public class Badge : EventBadge<DecorativeEventLite>
		{
			/// <summary>
			/// Its text is rewritten on every Update from GetTimeLeft.
			/// </summary>
			private Widget timerText;
			private IMapInternals map;
			private Action onDialogOpened;
			private Action<Badge, bool> onDialogClosed;
			/// <summary>
			/// Drives the balance counter; its ValueChanged is forwarded to the CounterComponent in
			/// InitInternal.
			/// </summary>
			private ScoreUpdater collectedScoreUpdater;
			/// <summary>
			/// Snapshot of the current progress taken in InitInternal and used by every later
			/// method until the next initialization.
			/// </summary>
			private DecorativeEventLiteProgress progress;
			/// <summary>
			/// Last known purchasability, compared with a fresh value so that only a real change
			/// triggers a transition animation.
			/// </summary>
			private bool isEnoughRes;

			/// <summary>
			/// Extra gate checked only by ShouldShow; ShouldHide ignores it.
			/// </summary>
			public bool ShowAllowed { get; set; }
			
			/// <summary>
			/// Static, so the flag is shared by all badges. The tutorial tasks below set it to true
			/// when they start, and this code never resets it.
			/// </summary>
			public static bool IsEnoughResForCompleteStageDecorativeEventTutorialShown;
			public static bool IsEnoughResForCompleteWholeDecorativeEventTutorialShown;

			private static string GetBadgeScenePath(DecorativeEventLiteProgress progress) =>
				GetFolderPath(progress) + "/EventBadge";

			public Badge(IMapInternals map, DecorativeEventLite @event, Action onDialogOpened = null, Action<Badge, bool> onDialogClosed = null) : base(@event)
			{
				this.map = map;
				this.onDialogOpened = onDialogOpened;
				this.onDialogClosed = onDialogClosed;
				InitOnce = false;
			}

			protected override void OnClick() => onClick();
				
			protected override void InitInternal()
			{
				if (Root != null)
					Root.Unlink();

				progress = The.Progress.DecorativeEventLiteData.CurrentProgress;
				Root = Node.Load<Widget>(GetBadgeScenePath(progress));
				Root.MinMaxSize = Root.Size;
				Root.Visible = false;
				timerText = Root["Timer"];
				// The click schedules the dialog coroutine on the world task list instead of
				// opening it inline.
				onClick = () => The.World.Tasks.Add(OpenEventDialog);
				Widget balanceGroup = Root["ValueGroup"];
				SimpleText balanceText = balanceGroup["Value"] as SimpleText;
				collectedScoreUpdater = new ScoreUpdater(balanceText);
				// Example: balance 50, pending items 5, last seen score on the spot 20 gives a
				// shown value of 25.
				int currentBalance = @event.GetCurrentBalance(progress);
				int collectedItemsToAdd = The.EventManager.DecorativeEventLite.CollectedItemsToAdd;
				if (collectedItemsToAdd > 0)
					currentBalance -= collectedItemsToAdd;

				// The pending count is consumed here. The local collectedItemsToAdd keeps the old
				// value for the resource check below.
				The.EventManager.DecorativeEventLite.CollectedItemsToAdd = 0;
				int spotIndex = The.EventManager.DecorativeEventLite.GetCurrentSpotIndex(progress);
				// A spot with no recorded last-seen score leaves the balance unchanged.
				if (progress.LastSeenScoreOnSpots.TryGetValue(spotIndex, out int lastSeenScore))
					currentBalance -= lastSeenScore;
					
				// Subscribed before Set so the initial value also reaches the counter widget.
				collectedScoreUpdater.ValueChanged +=
					value => balanceGroup.Components.Get<CounterComponent>().SetCount(value, TextOverflowMode.Minify);

				collectedScoreUpdater.Set(currentBalance, true);
				Root.RunAnimation("Inactive", "Multiplier");
				// Uses the pending count captured before it was zeroed.
				isEnoughRes = @event.IsEnoughResourcesToPurchase(progress, collectedItemsToAdd);
			}

			/// <summary>
			/// Null when the event has no current progress.
			/// </summary>
			protected override BadgeProgress BadgeProgress { get => @event.CurrentProgress?.BadgeProgress; }

			private IEnumerator<object> OpenEventDialog()
			{
				// onDialogOpened runs only after DialogShow's yielded task completes. The close
				// callback passes this badge and the completion flag to onDialogClosed.
				yield return DecorativeEventLiteDialog.Show(map, @event, null, (eventIsCompleted) => onDialogClosed?.Invoke(this, eventIsCompleted));
				onDialogOpened?.Invoke();
			}

			public override void Show()
			{
				base.Show();
				// The final look is chosen after the show animation stops: "EnoughRes" when
				// purchasable, otherwise "Shown".
				Root.AnimationStopped += () => Root.RunAnimation(isEnoughRes ? "EnoughRes" : "Shown");
			}

			public override void ShowImmediately()
			{
				// Runs base.Show and then sets the end-state animation directly, without waiting
				// for AnimationStopped.
				base.Show();
				Root.RunAnimation(isEnoughRes ? "EnoughRes" : shownAni);
			}

			public void RunEnoughResourcesAniIfNecessary()
			{
				// The local shadows the field so old and new states can be compared.
				// "EnoughResHide" plays only on true to false, "ShowEnoughRes" only on false to
				// true.
				bool isEnoughRes = @event.IsEnoughResourcesToPurchase(progress, The.EventManager.DecorativeEventLite.CollectedItemsToAdd);
				if (this.isEnoughRes && !isEnoughRes)
					Root.RunAnimation("EnoughResHide");
				else if (!this.isEnoughRes && isEnoughRes)
					Root.RunAnimation("ShowEnoughRes");
				
				this.isEnoughRes = isEnoughRes;
			}
			
			/// <summary>
			/// Hides only a badge that is currently globally visible and whose event is disabled,
			/// inactive or completed.
			/// </summary>
			public override bool ShouldHide() => Root.GloballyVisible && (!@event.IsEnabled() || !@event.IsActive() || @event.IsCompleted());

			public override bool ShouldShow()
			{
				if (!@event.IsEnabled())
					return false;

				// A disabled event returns false before activity is queried. Otherwise the badge
				// needs an active, uncompleted event and ShowAllowed.
				return @event.IsActive() && !@event.IsCompleted() && ShowAllowed;
			}

			public override TimeSpan GetTimeLeft() => @event.GetTimeLeft();

			public override void Update(float delta)
			{
				TimeSpan timeLeft = GetTimeLeft();
				timerText.Text = Toolbox.GetFormattedTime(timeLeft);
			}

			/// <summary>
			/// Refreshes the balance either at once (Reset) or with a roll (RollTo). The
			/// purchasability animation is deferred to the first value change seen after rolling
			/// has stopped.
			/// </summary>
			public void RefreshItemsCount(bool immediate)
			{
				void ValueChangedCallback(int value)
				{
					// Changes reported mid-roll are ignored, so the callback stays subscribed
					// until the roll finishes.
					if (collectedScoreUpdater.Playing)
						return;
				
					RunEnoughResourcesAniIfNecessary();
					// Unsubscribes itself, so each refresh triggers at most one purchasability
					// check.
					collectedScoreUpdater.ValueChanged -= ValueChangedCallback;
				}
				
				// Same formula as InitInternal, but pending items are not subtracted before the
				// pending count is zeroed.
				int currentBalance = The.EventManager.DecorativeEventLite.GetCurrentBalance(progress);
				int spotIndex = The.EventManager.DecorativeEventLite.GetCurrentSpotIndex(progress);
				if (progress.LastSeenScoreOnSpots.TryGetValue(spotIndex, out int lastSeenScore))
					currentBalance -= lastSeenScore;
					
				if (immediate)
					collectedScoreUpdater.Reset(currentBalance);
				else
					collectedScoreUpdater.RollTo(currentBalance);
				The.EventManager.DecorativeEventLite.CollectedItemsToAdd = 0;
				// Subscribed after Reset/RollTo, so only value changes after that point reach the
				// callback.
				collectedScoreUpdater.ValueChanged += ValueChangedCallback;
				
				if (immediate)
				{
					// The immediate path sets the animation directly, bypassing the transition
					// animations.
					isEnoughRes = @event.IsEnoughResourcesToPurchase(progress, @event.CollectedItemsToAdd);
					Root.RunAnimation(isEnoughRes ? "EnoughRes" : "Shown");
				}
			}
			
			/// <summary>
			/// Writes the same count to every widget in the array; an empty array does nothing.
			/// </summary>
			public static void RunBalanceDigitAnimation(Widget[] balanceWidgets, int balanceValue)
			{
				foreach (Widget balanceWidget in balanceWidgets)
					balanceWidget.Components.Get<CounterComponent>().SetCount(balanceValue);
			}

			private TutorialInfo GetFirstDecorationTutorialInfo(Widget target)
			{
				// Close mode is ClickThrough once the second-spot first-time tutorial has been
				// shown, otherwise ManualBlocking.
				TutorialCloseMode closeMode = TutorialType.DecorativeLiteItemSecondSpotFirstTime.IsShown()
					? TutorialCloseMode.ClickThrough
					: TutorialCloseMode.ManualBlocking;
				
				return new TutorialInfo
				{
					Text = @event.GetFirstDecorationTutorialMessage(),
					Highlight = TutorialHighlight.None,
					CalcTargetPoints = () => new[] { target.CalcPositionInSpaceOf(The.World) },
					CloseMode = closeMode,
					Accent = TutorialAccent.Badge,
					ForceInputSource = Root,
					UpdateHighlightEveryFrame = true
				};
			}

			/// <summary>
			/// Polls every frame until the current spot index is 0 and the balance covers spot 0's
			/// cost. Example: cost 30, balance 25 keeps it waiting; balance 30 lets it continue.
			/// </summary>
			public IEnumerator<object> FirstSpotReadyToBuildTutorialMonitoringTask(IEnumerator<object> beforeTutorialTask, Widget lockingFrameRoot, BadgeManager manager)
			{
				int cheapestSpotCost = @event.GetSpotCost(progress, 0);
				while (@event.GetCurrentSpotIndex(progress) != 0 || @event.GetCurrentBalance(progress) < cheapestSpotCost)
					yield return null;

				TutorialInfo tutorialInfo = GetFirstDecorationTutorialInfo(Root["BtnEvent"]);
				// Input is limited to the event button until the tutorial ends.
				Root["BtnEvent"].Input.RestrictScope();
				
				// Layer 21 when the badge sits below 21, otherwise 25. Example: layer 10 gives 21,
				// layer 23 gives 25.
				var tutorial = new TutorialScene(tutorialInfo, (Layer)(Root.Layer < 21 ? 21 : 25), samSkin: @event.GetSamSkin(progress.EventName));
				// Tapping the button closes the tutorial, and hiding the badge closes it too.
				Root["BtnEvent"].Clicked += () => tutorial.Close(false);
				tutorial.ReloadFrame();
				OnHide += () => tutorial?.Close(false);
				// Both tutorial types are marked shown before the tutorial is displayed, not after
				// it closes.
				TutorialType.DecorativeLiteItemSecondSpot.SetAsShown(null, true);
				TutorialType.DecorativeLiteItemSecondSpotFirstTime.SetAsShown(null, true);

				// The frame lock covers only the caller's task; it is disposed when that task
				// completes.
				using (new LockingFrame(lockingFrameRoot, nameof(FirstSpotReadyToBuildTutorialMonitoringTask)))
					yield return beforeTutorialTask;

				// Badge-manager scrolling stays locked until the tutorial disappears.
				using (new BadgeManagerScrollLocker(manager))
					yield return tutorial.WaitForDisappear();
				
				// The scope restriction is lifted only if the badge is still shown.
				if (Shown)
					Root["BtnEvent"].Input.DerestrictScope();
			}

			private TutorialInfo GetEnoughResToCompleteWholeEventTutorialInfo(Widget target)
			{
				return new TutorialInfo
				{
					Text = @event.GetEnoughResToCompleteWholeEventTutorialMessage(),
					Highlight = TutorialHighlight.None,
					CalcTargetPoint = () => target.CalcPositionInSpaceOf(The.World),
					CloseMode = TutorialCloseMode.ClickThrough,
					Accent = TutorialAccent.Badge,
					ForceInputSource = Root,
					UpdateHighlightEveryFrame = true
				};
			}
			
			/// <summary>
			/// Unlike the first-spot task it does not wait for a condition and builds the tutorial
			/// at once. The static flag is set as soon as the scene is created.
			/// </summary>
			public IEnumerator<object> EnoughResToCompleteWholeEventTutorialMonitoringTask(IEnumerator<object> beforeTutorialTask, Widget lockingFrameRoot, BadgeManager manager)
			{
				var targetWidget = Root["BtnEvent"];
				targetWidget.Input.RestrictScope();
				TutorialInfo tutorialInfo = GetEnoughResToCompleteWholeEventTutorialInfo(targetWidget);
				
				var tutorial = new TutorialScene(tutorialInfo, (Layer)(Root.Layer < 21 ? 21 : 25), samSkin: @event.GetSamSkin(progress.EventName));
				targetWidget.Clicked += () => tutorial.Close(false);
				tutorial.ReloadFrame();
				OnHide += () => tutorial?.Close(false);
				IsEnoughResForCompleteWholeDecorativeEventTutorialShown = true;

				using (new LockingFrame(lockingFrameRoot, nameof(EnoughResToCompleteWholeEventTutorialMonitoringTask)))
					yield return beforeTutorialTask;

				using (new BadgeManagerScrollLocker(manager))
					yield return tutorial.WaitForDisappear();

				if (Shown)
					targetWidget.Input.DerestrictScope();
			}
			
			private TutorialInfo GetEnoughResToCompleteStageTutorialInfo(Widget target)
			{
				return new TutorialInfo
				{
					Text = @event.GetEnoughResToCompleteStageTutorialMessage(),
					Highlight = TutorialHighlight.None,
					CalcTargetPoint = () => target.CalcPositionInSpaceOf(The.World),
					CloseMode = TutorialCloseMode.ClickThrough,
					Accent = TutorialAccent.Badge,
					ForceInputSource = Root,
					UpdateHighlightEveryFrame = true
				};
			}
			/// <summary>
			/// This variant neither restricts input nor closes the tutorial on a button click. The
			/// tutorial ends through ClickThrough or when the badge hides.
			/// </summary>
			public IEnumerator<object> EnoughResToCompleteStageTutorialMonitoringTask(IEnumerator<object> beforeTutorialTask, Widget lockingFrameRoot, BadgeManager manager)
			{
				var targetWidget = Root["BtnEvent"];
				TutorialInfo tutorialInfo = GetEnoughResToCompleteStageTutorialInfo(targetWidget);
				var tutorial = new TutorialScene(tutorialInfo, (Layer)(Root.Layer < 21 ? 21 : 25), samSkin: @event.GetSamSkin(progress.EventName));
				tutorial.ReloadFrame();
				OnHide += () => tutorial?.Close(false);
				IsEnoughResForCompleteStageDecorativeEventTutorialShown = true;

				using (new LockingFrame(lockingFrameRoot, nameof(EnoughResToCompleteStageTutorialMonitoringTask)))
					yield return beforeTutorialTask;

				using (new BadgeManagerScrollLocker(manager))
					yield return tutorial.WaitForDisappear();
			}
		}

		/// <summary>
		/// Badge for the multiplier. It is visible while a multiplier is active, the paid-unlock
		/// range is in effect, or the paid multiplier is forced by cheat.
		/// </summary>
		public class MultiplierBadge : EventBadge<DecorativeEventLite>
		{
			private Widget timerText;
			
			private DecorativeEventLiteProgress progress;
			
			public bool ShowAllowed { get; set; }

			/// <summary>
			/// Cached so that Update replays the animation only when the active state changes.
			/// </summary>
			private bool isMultiplierActive;
			
			public static string GetBadgeScenePath(DecorativeEventLiteProgress progress) =>
				GetCommonFolderPath("MultiplierBadge");

			public MultiplierBadge(DecorativeEventLite @event) : base(@event) =>
				InitOnce = false;

			protected override BadgeProgress BadgeProgress { get => @event.CurrentProgress?.BadgeProgress; }

			protected override void InitInternal()
			{
				if (Root != null)
					Root.Unlink();

				progress = The.Progress.DecorativeEventLiteData.CurrentProgress;
				Root = Node.Load<Widget>(GetBadgeScenePath(progress));
				
				Toolbox.LocalizeWidget(Root);
				
				Root.MinMaxSize = Root.Size;
				Root.Visible = false;
				timerText = Root["Timer"];
				// The click creates the promo dialog for the snapshotted progress.
				onClick = () =>
				{
					DecorativeEventLiteMultiplierPromoDialog multiplierPromoDialog = new DecorativeEventLiteMultiplierPromoDialog(progress, @event, null, false);
				};

				isMultiplierActive = @event.IsMultiplierActive(TimeServer.GetTime());
				// Picks "Active" or "Inactive" on the "Multiplier" animation from the state at
				// load time.
				Root.RunAnimation(isMultiplierActive ? "Active" : "Inactive", "Multiplier");

			}

			protected override void OnClick() => onClick();

			/// <summary>
			/// Hides a visible badge when the event is disabled, inactive or completed, the
			/// multiplier is disabled, or none of active multiplier, effective paid range or cheat
			/// holds.
			/// </summary>
			public override bool ShouldHide()
			{
				var now = TimeServer.GetTime();
				return Root.GloballyVisible && 
				       (!@event.IsEnabled() || !@event.IsActive() || @event.IsCompleted() || !(@event.IsMultiplierActive(now) ||
				       @event.config.MultiplierPaidUnlockRange.IsEffective(now) ||
				       @event.IsPaidMultiplierForcedByCheat()) || 
				       !@event.IsMultiplierEnabled());
			}

			public override bool ShouldShow()
			{
				if (!@event.IsEnabled())
					return false;

				// A disabled multiplier blocks showing even while the event itself is active.
				if(!@event.IsMultiplierEnabled())
					return false;
				
				if (@event.IsActive() && !@event.IsCompleted())
				{
					var now = TimeServer.GetTime();
					return (@event.IsMultiplierActive(now) || @event.config.MultiplierPaidUnlockRange.IsEffective(now) || @event.IsPaidMultiplierForcedByCheat()) && ShowAllowed;
				}

				return false;
			}

			public override TimeSpan GetTimeLeft() => @event.GetMultiplierTimeLeft();

			/// <summary>
			/// Time is read once per check. The animation switches on the frame the active state
			/// flips.
			/// </summary>
			public override void Update(float delta)
			{
				TimeSpan timeLeft = GetTimeLeft();
				timerText.Text = Toolbox.GetFormattedTime(timeLeft);

				bool isMultiplierActiveNow = @event.IsMultiplierActive(TimeServer.GetTime());
				if (isMultiplierActive != isMultiplierActiveNow)
				{
					isMultiplierActive = isMultiplierActiveNow;
					Root.RunAnimation(isMultiplierActive ? "Active" : "Inactive", "Multiplier");
				}
			}
		}
		
		public partial class DecorativeEventLiteMultiplierPromoDialog : Dialog
		{
			/// <summary>
			/// Signature of onClose, which Close(bool) calls with the accepted flag and the
			/// dialog's hideRemainder.
			/// </summary>
			public delegate void CloseHandler(bool accepted, bool hideRemainder);

			/// <summary>
			/// Chooses among four states: multiplier active (paid or free, or trial), unused trial
			/// available, paid multiplier purchasable, or nothing, in which case the dialog closes.
			/// </summary>
			private void UpdateStatus(bool instant = false)
			{
				var now = TimeServer.GetTime();

				IText text = (IText) Root["Content/Text"];
				
				if (@event.IsMultiplierActive(now))
				{
					// The trial branch is taken only when no trial has run before and the time is
					// inside the inclusive paid range or trial is forced by cheat.
					if (@event.WasTrialMultiplierActive(now) ||
					    (!@event.MultiplierPaidUnlockRange.IsEffectiveInclusive(now) &&
					     !@event.IsTrialMultiplierForcedByCheat()))
					{
						if (progress.PaidMultiplier)
						{
							// "Active" when already active on the previous status, otherwise
							// "Activate". Example: MultiplierPaidIncreaseTimerFor 86400 seconds
							// formats as 24 hours.
							Root.RunAnimation(isMultiplierActive ? "Active" : "Activate", "Multiplier");
							text.SetLocalizeArguments(Toolbox.FormatHours((int) TimeSpan
								.FromSeconds(@event.config.MultiplierPaidIncreaseTimerFor).TotalHours));
							this.isMultiplierActive = @event.IsMultiplierActive(now);
							Logger.Write("[DecorativeEventMultiplierPromoDialog]: Active");
						}
						else
						{
							Root.RunAnimation("Free", "Multiplier");
							Logger.Write("[DecorativeEventMultiplierPromoDialog]: Free");
						}
					}
					else
					{
						// Same pattern for the trial, with hours taken from
						// TrialMultiplierActiveTime.
						Root.RunAnimation(isTrialMultiplierActive ? "TrialActive" : "TrialActivate", "Multiplier");
						text.SetLocalizeArguments(Toolbox.FormatHours((int) TimeSpan
							.FromSeconds(@event.config.TrialMultiplierActiveTime).TotalHours));
						this.isTrialMultiplierActive = @event.IsTrialMultiplierActive(now);
						Logger.Write("[DecorativeEventMultiplierPromoDialog]: TrialActive");
					}

					// Starts the countdown only if no task with updateTimerTaskTag is running, so
					// repeated updates do not stack timers.
					if (!Root.Tasks.AnyTagged(updateTimerTaskTag))
						RestartUpdateTimerTask();
				}
				else if (@event.IsTrialMultiplierEnabled() && !@event.WasTrialMultiplierActive(now))
				{
					// Offered only while the trial has never run. The reminder checkbox is hidden
					// and the button shows whole hours, e.g. 7200 seconds gives "2".
					Root["HideReminderCheckGroup"].Visible = false;
					Root.RunAnimation("TrialInactive", "Multiplier");
					Logger.Write("[DecorativeEventMultiplierPromoDialog]: TrialInactive");
					(Root["BtnTrial/Price"] as IText)
						.SetLocalizeArguments(((((int) TimeSpan.FromSeconds(@event.config.TrialMultiplierActiveTime)
							.TotalHours).ToString())));
				}
				else if (@event.IsMultiplierEnabled() || @event.IsPaidMultiplierForcedByCheat())
				{
					Logger.Write("[DecorativeEventMultiplierPromoDialog]: Inactive");
					// Example: 10 hours of event left against a 24-hour extension picks the
					// "LessThenWillBeAdded" animation. With instant, the end-state names are used
					// instead of the "Start" variants.
					if (@event.GetTimeLeft().TotalSeconds < @event.config.MultiplierPaidIncreaseTimerFor)
					{
						Root.RunAnimation(instant ? "InactiveLessThenWillBeAdded" : "InactiveLessThenWillBeAddedStart",
							"Multiplier");
					}
					else
					{
						// The "Prolong" variant appears when a trial exists or a multiplier was
						// bought before.
						if (@event.IsTrialMultiplierEnabled() || progress.WasMultiplierPurchased)
							Root.RunAnimation(instant ? "InactiveProlong" : "InactiveProlongStart", "Multiplier");
						else
							Root.RunAnimation(instant ? "Inactive" : "InactiveStart", "Multiplier");
					}

					text.SetLocalizeArguments(Toolbox.FormatHours((int) TimeSpan
						.FromSeconds(@event.config.MultiplierPaidIncreaseTimerFor).TotalHours));
				}
				else
				{
					Logger.Write("[DecorativeEventMultiplierPromoDialog]: Inactive and not in paid multiplier time range and not trial, so closing dialog");
					Close();
				}
			}

			/// <summary>
			/// Closes as not accepted and returns true.
			/// </summary>
			protected override bool HandleAndroidBackButton()
			{
				Close(false);
				return true;
			}
			
			/// <summary>
			/// Re-reads the product price every frame, after the first, and pushes it into the slot
			/// until the task is removed.
			/// </summary>
			private IEnumerator<object> PriceWatcher(Widget slot, string productId)
			{
				string price = Purchases.GetPrice(productId);

				while (true)
				{
					yield return null;
					price = Purchases.GetPrice(productId);
					UpdateSlotPrice(slot, price);
				}
			}

			/// <summary>
			/// Order of checks: a missing slot or PriceGroup does nothing, no network shows
			/// "NotConnected", a blank price shows "TryToConnect", and otherwise the price text is
			/// shown.
			/// </summary>
			private void UpdateSlotPrice(Widget slot, string price)
			{
				if (slot == null)
					return;

				Widget priceGroup = slot.TryFind<Widget>("PriceGroup");
				if (priceGroup == null)
					return;
					
				if (!networkAvailable)
				{
					priceGroup.SwitchAnimation("NotConnected");
					return;
				}

				if (price.IsNullOrWhiteSpace())
				{
					priceGroup.SwitchAnimation("TryToConnect");
					return;
				}

				priceGroup.SwitchAnimation("Connected");
				var priceText = priceGroup["Price"] as IText;
				priceText.Text = price;
				priceText.OverflowMode = TextOverflowMode.Minify;
			}

			public void Close(bool accepted)
			{
				// The closing flag turns later calls into no-ops. The handlers are unsubscribed
				// and onClose runs before the base Close.
				if (closing)
					return;

				BFGPurchaseManager.ProductPurchased -= PurchaseHandler;
				NetworkMonitor.NetworkStatusChanged -= NetworkStatusHandler;

				onClose?.Invoke(accepted, hideRemainder);
				closing = true;
				Close();
			}

			/// <summary>
			/// Counts down to the end of the trial range while the trial is active, otherwise to
			/// the end of the paid range. Once the time passes, it refreshes the status and stops.
			/// </summary>
			private IEnumerator<object> updateTimerTask()
			{
				Widget timerWidget = Root["TimeLeftToGet"];
				while (true)
				{
					TimeSpan remainingTime =
						(@event.IsTrialMultiplierActive(TimeServer.GetTime()) ? progress.TrialMultiplierUnlockRange.Value.End : progress.MultiplierUnlockRange.End) -
							TimeServer.GetTime();
					if (remainingTime < TimeSpan.Zero)
					{
						remainingTime = TimeSpan.Zero;
						UpdateStatus();
						yield break;
					}

					// Example: 90 minutes left shows the formatted 1:30 time each frame until
					// expiry.
					timerWidget.Text = Toolbox.GetFormattedTime(remainingTime, true);
					yield return null;
				}
			}
		}
		
		
		/// <summary>
		/// Presents an already completed event from its saved spot layout, hiding parentRoot while
		/// open and restoring it on Close.
		/// </summary>
		private class CompletedDecorativeEventLiteDialog : DecorativeEventLiteDialog
		{
			private Widget parentRoot; 
			
			public override Dictionary<int, int> SpotsProgress => CompletedProgress.SpotsProgress;

			public CompletedDecorativeEventLiteDialog(CompletedDecorativeEventLiteProgress progress, Widget parentRoot, DecorativeEventLite @event) : base(GetEventDialogPath(progress))
			{
				this.CompletedProgress = progress;
				this.parentRoot = parentRoot;
				this.Event = @event;
			}

			/// <summary>
			/// Order: orientation, camera with the event's minimum map scale, music stopped and
			/// stored, parent hidden at the "Shown" marker, tutorial flow, UI, then after one frame
			/// controls and a camera flight to Root["Spots/Camera"].
			/// </summary>
			protected override IEnumerator<object> InitializeTask()
			{
				Root.Components.Get<OrientationComponent>().ApplyOrientation();
				camera = new Camera(Root, Root["Main"], Event.GetMapScaleMin(CompletedProgress.EventName));
				music = The.SoundManager.StopMusic();
				Marker shownMarker = Root.DefaultAnimation.Markers["Shown"];
				shownMarker.CustomAction += () =>
				{
					if (parentRoot != null)
						parentRoot.Visible = false;
				};
				// With openedFromPassport true the flow's constructor never schedules the main
				// tutorial task.
				tutorialFlow = new DecorativeEventLiteDialogTutorialFlow(this, camera, ui, true);
				ui = new UI(this, UI.UIType.Completed, false);
				ui.IsRedecorationAllowed += IsRedecorationAllowed;
				Root["Spots"].RunAnimation("Completed");
				Widget target = Root["Spots/Camera"];
				yield return null;
				SetupControls();
				camera.ZoomAndFlyTo(target, CalcScaleFactor(target), true, false);
			}

			/// <summary>
			/// Dictionary indexer: a spot number absent from the completed layout throws
			/// KeyNotFoundException.
			/// </summary>
			protected override int GetSpotType(Spot spot) => CompletedProgress.SpotsProgress[spot.Num];

			protected override Dictionary<int, int> GetSelectedSpotProgress() => CompletedProgress.SpotsProgress;

			protected override void SetupControls()
			{
				cameraTarget = Root["Camera"];
				SpotButtonsContainer = Root["Main/SpotButtons"];
				SpotsContainer = Root["Main/Spots"];
				SetupSpots();
				SetupChoiceButtons();
			}
			
			/// <summary>
			/// Creates one Spot per saved entry, wires its clicks to selection and click
			/// animations, and subscribes it to camera scale updates.
			/// </summary>
			protected override void SetupSpots()
			{
				foreach ((int spotNum, int spotType) in SpotsProgress)
				{
					var spot = new Spot(spotNum, 0).With((Spot s) =>
					{
						s.Dialog = this;
						s.SpotsProgress = SpotsProgress;
						s.SpotButtonClicked = () => TrySelectSpot(s);
						s.VisualClicked = () => TryRunSpotClickAnimation(s);
					});
					camera.ScaleUpdated += spot.OnCameraScaleUpdated;
					Spots.Add(spot);
				}
			}
			
			public override void Close()
			{
				// Restores the parent before the base close runs.
				if (parentRoot != null)
					parentRoot.Visible = true;
				base.Close();
			}
		}
		
		public partial class DecorativeEventLiteDialogTutorialFlow
		{
			/// <summary>
			/// The flow reads Event, Progress and CompletedProgress from this dialog once, in the
			/// constructor.
			/// </summary>
			private readonly DecorativeEventLiteDialog dialog;
			private Widget Root => dialog.Root;
			private LockingFrame lockingFrame;
			private TutorialScene choosingTutorial;
			private readonly DecorativeEventLite @event;
			private readonly DecorativeEventLiteProgress progress;
			private readonly CompletedDecorativeEventLiteProgress completedProgress;
			private readonly Camera camera;
			private readonly UI ui;
			private bool openedFromPassport;
			public bool IsRunningTutorial;

			public void TryCloseChoosingTutorial()
			{
				// Safe to call before any choosing tutorial exists, thanks to the
				// null-conditional.
				choosingTutorial?.Close(false);
			}

			/// <summary>
			/// Requires completed progress when opened from the passport and current progress
			/// otherwise; if the one it needs is missing, it returns with nothing wired.
			/// </summary>
			public DecorativeEventLiteDialogTutorialFlow(DecorativeEventLiteDialog dialog, Camera camera, UI ui, bool openedFromPassport)
			{
				this.dialog = dialog;
				this.camera = camera;
				this.ui = ui;
				this.openedFromPassport = openedFromPassport;
				this.@event = dialog.Event;
				this.progress = dialog.Progress;
				this.completedProgress = dialog.CompletedProgress;
				if (openedFromPassport && completedProgress == null || !openedFromPassport && progress == null)
					return;
				if (!openedFromPassport && !TutorialType.DecorativeEventLiteMainTutorial.IsShown())
				{
					// Only when not from the passport and the main tutorial is unseen: purchases
					// are routed to TryShowTutorial and TutorialsTask is added and advanced by
					// zero time, so its first step runs now.
					dialog.SpotPurchased = TryShowTutorial;
					Root.Tasks.Add(TutorialsTask).Advance(0f);
				}
			}

			private void TryShowTutorial(Spot purchasedSpot)
			{
			}

			public void TryShowRedecorateTutorial()
			{
				// Scheduled at most once per call when not from the passport and the redecoration
				// tutorial is still unseen.
				if (!openedFromPassport && !TutorialType.DecorativeEventRedecoration.IsShown())
					Root.Tasks.Add(SelectSpotToRedecorateTutorialTask());
			}

			/// <summary>
			/// Waits for the camera flight under a frame lock, then waits each frame while a hint,
			/// an open choosing tutorial, a shown premium lottery, the repeat guard or a hidden
			/// dialog blocks it.
			/// </summary>
			private IEnumerator<object> SelectSpotToRedecorateTutorialTask(bool fromRedocorativeTutorialTask = false)
			{
				TutorialType tutorialType = TutorialType.DecorativeEventRedecoration;
				
				using (new LockingFrame(Root, nameof(SelectSpotToRedecorateTutorialTask)))
					yield return camera.WaitForCameraFlyingToViewTarget();

				while (ui.HintInside ||
				       choosingTutorial is {Closed: false} ||
				       TutorialType.PremiumLottery.IsShown() ||
				       fromRedocorativeTutorialTask && tutorialType.IsShown() ||
				       (Root.Visible == false || dialog.IsShown == false))
					yield return null;
				// Marked shown without saving before the scene is built.
				tutorialType.SetAsShown(save: false);
				Widget redecorationBtn = Root["Main/NextDecorationContainer/Redecorate"];
				TutorialInfo tutorialInfo = new TutorialInfo
				{
					CloseMode = TutorialCloseMode.ManualBlocking,
					Highlight = TutorialHighlight.Arrow,
					Text = Root["Main/HintGroup/Text"].GetLocalized(),
					Accent = TutorialAccent.None,
					UpdateHighlightEveryFrame = true,
					CalcHighlightRotationAngle = () => 0,
					EnableCloseButton = true,
					ForcePlacement = TutorialPlacement.Top,
					CalcTargetPoint = () =>
					{
						var root = Root["Main/NextDecorationContainer"];
						// Points 20 units below the bottom centre of the container, in dialog root
						// space.
						return root.CalcPositionInSpaceOf(Root) +
						       new Vector2(root.Width / 2, root.Height + 20);
					}
				};
					
				string descriptionMessage;
				if (fromRedocorativeTutorialTask)
				{
					// Advances a fresh NewRedecorationTypeTutorialTask by one step and picks the
					// limit message by the result of MoveNext.
					descriptionMessage = NewRedecorationTypeTutorialTask().MoveNext()
						? @event.GetNewRedecorationLimitTutorialMessage()
						: @event.GetEndlessRedecorationLimitTutorialMessage();
				}
				else
					descriptionMessage = @event.GetTapOnRedecorateButtonTutorialMessage();
					
				tutorialInfo.Text = descriptionMessage;
				// Uses the current event's skin when the selected spot shares the dialog's
				// SpotsProgress dictionary by reference, otherwise the completed event's skin.
				choosingTutorial = new TutorialScene(tutorialInfo, (Layer)(Root.Layer < 21 ? 21 : 25), null, 
					@event.GetSamSkin(dialog.SelectedSpot.SpotsProgress == dialog.SpotsProgress ? progress.EventName : completedProgress.EventName));

				redecorationBtn.Input.RestrictScope();
				redecorationBtn.Clicked += () =>
				{
					if (!choosingTutorial.Closed)
						choosingTutorial.Close(false);
				};
				// The lock over the UI root is kept in a field, not a using block, so it outlives
				// this coroutine.
				lockingFrame = new LockingFrame(ui.Root, "DecorativeEventLiteRedecorateTutotialLocker");
			}

			private IEnumerator<object> NewRedecorationTypeTutorialTask()
			{
				TutorialType tutorialType = TutorialType.DecorativeEventRedecoration;
				
				using (new LockingFrame(Root, nameof(NewRedecorationTypeTutorialTask)))
					yield return camera.WaitForCameraFlyingToViewTarget();

				// Unlike the redecorate task it always waits while the redecoration tutorial
				// counts as shown.
				while (ui.HintInside ||
				       choosingTutorial is {Closed: false} ||
				       TutorialType.PremiumLottery.IsShown() ||
				       tutorialType.IsShown() ||
				       (Root.Visible == false || dialog.IsShown == false))
					yield return null;
				tutorialType.SetAsShown(save: false);
				
				Widget redecorationBtn = Root["Main/NextDecorationContainer/Redecorate"];

				choosingTutorial = new TutorialScene(GetRedecorateButtonTutorialInfo(redecorationBtn),
					(Layer)(Root.Layer < 21 ? 21 : 25), null, 
					@event.GetSamSkin(dialog.SelectedSpot.SpotsProgress == dialog.SpotsProgress ? progress.EventName : completedProgress.EventName));

				redecorationBtn.Input.RestrictScope();
				redecorationBtn.Clicked += () =>
				{
					if (!choosingTutorial.Closed)
						choosingTutorial.Close(false);
				};
				lockingFrame = new LockingFrame(ui.Root, "DecorativeEventLiteRedecorateTutotialLocker");
			}
			
			/// <summary>
			/// The arrow targets the button's bottom centre and is drawn at double scale. Its
			/// offset is 55 at 45 degrees, about 38.9 on each axis, and its angle comes from the
			/// origin to the button position shifted down by half its height.
			/// </summary>
			private TutorialInfo GetRedecorateButtonTutorialInfo(Widget button)
			{
				return new TutorialInfo
				{
					Text = @event.GetTapOnRedecorateButtonTutorialMessage(),
					Highlight = TutorialHighlight.Arrow,
					CloseMode = TutorialCloseMode.ManualNonBlocking,
					CalcTargetPoint = () => button.CalcPositionInSpaceOf(dialog.Root) + new Vector2(button.ScaledWidth / 2, button.ScaledHeight),
					PositionMode = PositionMode.Top,
					Accent = TutorialAccent.Fade,
					ForcePlacement = TutorialPlacement.Top,
					CalcHighlightScale = () => new Vector2(2, 2),
					CalcHighlightOffset = () => new Vector2((float) (Math.Cos((Math.PI / 180) * 45) * 55), (float) (Math.Sin((Math.PI / 180) * 45) * 55)),
					CalcHighlightRotationAngle = () => Toolbox.GetPointsdAngle(
						new (){X = 0, Y = 0}, 
						button.CalcPositionInSpaceOf(dialog.Root) + new Vector2(button.ScaledWidth / 2, button.ScaledHeight) - new Vector2(button.ScaledWidth / 2, button.ScaledHeight / 2))
				};
			}
		}
	}
}
