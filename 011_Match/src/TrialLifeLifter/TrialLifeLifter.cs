/*
 * Runs a timed trial offer for the life booster and the discounts around it. An activation
 * behavior decides when the offer starts from the player type, the config unlock window, a
 * cooldown and a lives condition. AcceptOffer then writes an UnlockRange into Progress, refills
 * lives and marks activation as handled. BehaviorBuilder combines the player type, the discount
 * mode and stored progress into one Behavior that holds the badge, purchase dialog, expiration
 * dialog, popup and activation condition strategies; Init and RefreshBehavior rebuild it. Dialogs
 * and the badge read the shared Progress, and completion happens once the range (pushed back by
 * the sale window in after-event mode) has passed or the product is owned.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Lime;
using Match;
using ProtoBuf;
using RainbowDash;
using Yuzu;
using Action = System.Action;
using Console = System.Console;
using Font = Lime.Font;
using Toolbox = Match.Toolbox;


namespace TrialLifeLifter
{
	/// <summary>
	/// All persistent event state lives in The.Progress.Progress; this object holds only Config,
	/// the Discount helper and the current Behavior, and nested dialogs reach it through
	/// The.EventManager.TrialLifeLifter.
	/// </summary>
	public class TrialLifeLifter : Match.Event
	{
		public enum PlayerType
		{
			New,
			Old,
		}

		/// <summary>
		/// Polled by ActivationBehavior.ShouldActivate; BehaviorBuilder.SetupActivationCondition
		/// picks which implementation is used.
		/// </summary>
		public interface IActivationCondition
		{
			bool ConditionMet();
		}

		public class LivesLeftActivationCondition : IActivationCondition
		{
			private readonly TrialLifeLifter @event;

			public LivesLeftActivationCondition(TrialLifeLifter @event)
			{
				this.@event = @event;
			}

			public bool ConditionMet()
			{
				// Inclusive threshold: with ActivateWhenLivesLeft = 1, the condition holds at 1
				// life and at 0 lives.
				return The.Progress.Lives <= @event.Config.ActivateWhenLivesLeft;
			}
		}

		public class LivesSpentActivationCondition : IActivationCondition
		{
			private readonly TrialLifeLifter @event;

			public LivesSpentActivationCondition(TrialLifeLifter @event)
			{
				this.@event = @event;
			}

			public bool ConditionMet()
			{
				// LivesSpent is reset to 0 on the first activation check of each session, so with
				// ActivateWhenLivesSpent = 3 the player must spend 3 lives within one session.
				return @event.Progress.LivesSpent >= @event.Config.ActivateWhenLivesSpent;
			}
		}

		public class Badge : EventBadge<TrialLifeLifter>
		{
			public Badge(TrialLifeLifter @event) : base(@event)
			{
				InitOnce = false;
			}

			Widget timerText;
			/// <summary>
			/// Holds the discount state from the latest refresh; RefreshDiscountBadge compares it
			/// with wasDisplayingDiscount to play "SaleStart" only when the discount goes from off
			/// to on.
			/// </summary>
			bool displayDiscount;
			bool wasDisplayingDiscount;
			Widget container;
			/// <summary>
			/// Set while IntroduceTask runs so the base Show and ShowImmediately are skipped and
			/// the introduction animation controls how the badge appears; ShowBase still runs.
			/// </summary>
			bool blockShow;
			/// <summary>
			/// Assigned only in ShouldShow, so RefreshTimer and RefreshDiscountBadge need
			/// ShouldShow to have run at least once.
			/// </summary>
			BadgeBehavior behavior;
			Widget eventLabels;

			private string ScenePath => "Shell/Events/TrialLifeLifter/EventBadge";
			/// <summary>
			/// Non-empty, so InitInternal looks up the timer widget; an empty value would leave
			/// timerText null and RefreshTimer would do nothing.
			/// </summary>
			private string TimerPath = "Timer";

			public override bool ShouldShow()
			{
				// The badge stays hidden when the event has no Behavior or when the event's asset
				// bundle is not both installed and attached.
				if (@event.behavior == null || !@event.IsAssetsAvailable())
				{
					return false;
				}

				behavior = @event.behavior!.BadgeBehavior;
				// DelayBadgeAppearance is set by Init after a fresh activation and cleared by
				// IntroduceTask or IntroduceOnMapsWithoutBadges, so a new badge waits for its
				// introduction.
				return behavior.ShouldShow(base.ShouldShow()) && !@event.Progress.DelayBadgeAppearance;
			}

			public override bool ShouldHide()
			{
				// When the trial is not running but the offer can still be bought (the after-event
				// sale window), the badge is never hidden, whatever ShouldShow says.
				if (!@event.IsActive() && @event.IsOfferAvailable())
				{
					return false;
				}

				return !ShouldShow();
			}

			protected override void OnClick()
			{
				@event.behavior.BadgeBehavior.HandleClick();
			}

			public override TimeSpan GetTimeLeft()
			{
				return @event.behavior.BadgeBehavior.GetTimeLeft();
			}

			public override void Show()
			{
				// While an introduction blocks showing, only ShowBase runs, which makes the root
				// visible without the base show transition.
				if (!blockShow)
				{
					base.Show();
				}

				ShowBase();
			}

			public override void ShowImmediately()
			{
				if (!blockShow)
				{
					base.ShowImmediately();
				}

				ShowBase();
			}

			private void ShowBase()
			{
				// Reads the discount state at show time so the sale group animation starts
				// together with the badge.
				displayDiscount = @event.behavior!.BadgeBehavior.ShouldDisplayDiscount();

				if (displayDiscount)
				{
					Root["SaleGroup"].RunAnimation("Start");
				}

				Root.Visible = true;
				Shown = true;
				RefreshDiscountBadge();
			}

			/// <summary>
			/// Coroutine that introduces a newly activated badge. It blocks the normal show and
			/// clears the delay flag so ShouldShow can pass. It then waits for InitInternal to load
			/// Root, collapses the badge to zero size so the first-show animation grows it, and
			/// waits until the badge manager has shown it. After a 0.1 pause it scrolls to the
			/// first Badge, plays the introduction and unblocks showing.
			/// </summary>
			public IEnumerator<object> IntroduceTask(BadgeManager badgeManager)
			{
				blockShow = true;
				@event.Progress.DelayBadgeAppearance = false;
				// Root is null until InitInternal loads the scene, so sizing before this wait
				// would fail.
				yield return Task.WaitWhile(() => Root == null);
				Root["BadgeGroup"].Scale = Vector2.Zero;
				Root.Size = Vector2.Zero;
				yield return Task.WaitWhile(() => !Shown);
				yield return 0.1f;
				var repeatedBadge = badgeManager.GetFirstBadgeOfType<Badge>();

				yield return badgeManager.ScrollToTask(repeatedBadge!);
				yield return ShowFirstTime();
				blockShow = false;
			}

			/// <summary>
			/// Only lifts the appearance delay; no introduction animation plays and the
			/// introduction request flag is left unchanged.
			/// </summary>
			public void IntroduceOnMapsWithoutBadges()
			{
				@event.Progress.DelayBadgeAppearance = false;
			}

			IEnumerator<object> ShowFirstTime()
			{
				// The sale variant plays when a discount is already shown; IsRequestedIntroduction
				// is cleared only after the animation finishes.
				yield return Root.RunAnimation(@event.behavior.BadgeBehavior.ShouldDisplayDiscount() ? "SaleStart" : "ShowFirstTime");
				@event.behavior.BadgeBehavior.SatisfyIntroductionRequest();
			}

			public override void Update(float delta)
			{
				RefreshTimer();
			}

			/// <summary>
			/// Runs every frame from Update. Flashing starts once the discount is shown and the
			/// remaining time reaches FlashBadgeWhenTimeLeft; with the cheat value of 24 hours it
			/// flashes during the last day.
			/// </summary>
			void RefreshTimer()
			{
				if (timerText == null)
				{
					return;
				}

				var timeLeft = GetTimeLeft();
				timerText.Text = Toolbox.GetFormattedTime(timeLeft, true, false, false);
				if (behavior.ShouldDisplayDiscount() && timeLeft <= @event.Config.FlashBadgeWhenTimeLeft)
				{
					eventLabels.SwitchAnimation("Flash", "TimerAnimations");
				}
			}

			/// <summary>
			/// Keeps Root a square that follows the animated BadgeGroup. The offset is measured
			/// once on the first run: with a container height of 100, scale (1, 1) and a root
			/// height of 80 it is 20. If scale X later becomes 0.5, the side is 100 × 0.5 − 20 =
			/// 30.
			/// </summary>
			private IEnumerator<object> SizeUpdateTask()
			{
				var delta = container.Size.Y * container.Scale.Y - Root.Size.Y;

				for (;;)
				{
					var deltaWidth = container.Size.Y * container.Scale.X;
					Root.MinSize = Root.MaxSize = Root.Size = new Vector2(deltaWidth - delta);
					yield return null;
				}
			}

			/// <summary>
			/// Lets the behavior switch its own labels first, then plays "SaleStart" only on an
			/// off-to-on change and sets the Discount marker to "On" or "Def".
			/// </summary>
			public virtual void RefreshDiscountBadge()
			{
				behavior.OnRefreshDiscountBadge(Root);
				displayDiscount = @event.behavior!.BadgeBehavior.ShouldDisplayDiscount();
				if (!wasDisplayingDiscount && displayDiscount)
				{
					Root.RunAnimation("SaleStart");
				}

				wasDisplayingDiscount = displayDiscount;
				Root.SwitchAnimation(displayDiscount ? "On" : "Def", "Discount");
			}

			/// <summary>
			/// Loads the badge scene and pins its min and max size to the loaded size. The badge
			/// stays hidden until ShowBase runs.
			/// </summary>
			protected override void InitInternal()
			{
				Root = Node.Load<Widget>(ScenePath);
				Root.MinMaxSize = Root.Size;
				Root.Visible = false;
				if (!string.IsNullOrEmpty(TimerPath))
				{
					timerText = Root[TimerPath];
				}

				// Seeding the previous state with the current one keeps RefreshDiscountBadge from
				// replaying "SaleStart" for a discount that was already shown when the badge
				// loaded.
				wasDisplayingDiscount = @event.behavior.BadgeBehavior.ShouldDisplayDiscount();
				container = Root["BadgeGroup"];
				// If an introduction is already running, the group starts collapsed so it does not
				// flash at full size before IntroduceTask takes over.
				if (blockShow)
				{
					Root["BadgeGroup"].Scale = Vector2.Zero;
				}

				eventLabels = Root["EventLabels"];
				Root.Tasks.Add(SizeUpdateTask);
			}
		}

		/// <summary>
		/// Badge strategy that BehaviorBuilder.DiscountMode picks; it decides visibility, the
		/// countdown and whether a discount is shown, and it stores introduction requests in
		/// Progress.
		/// </summary>
		public abstract class BadgeBehavior
		{
			protected readonly TrialLifeLifter @event;

			protected BadgeBehavior(TrialLifeLifter @event)
			{
				this.@event = @event;
			}

			public abstract bool ShouldDisplayDiscount();

			public virtual bool ShouldShow(bool baseShouldShow)
			{
				return baseShouldShow;
			}

			public virtual bool ShouldHide(bool baseShouldHide)
			{
				return baseShouldHide;
			}

			/// <summary>
			/// Counts down to the end of the trial range and adds one second while now is inside
			/// it: End 12:00:00 and now 11:59:30 give 31 s. Outside the range, or with no range, it
			/// returns zero.
			/// </summary>
			public virtual TimeSpan GetTimeLeft()
			{
				var progress = @event.Progress;
				var now = TimeServer.GetTime();
				if (progress.UnlockRange.HasValue)
				{
					if (progress.UnlockRange.Value.IsEffectiveInclusive(now))
					{
						return (progress.UnlockRange.Value.End - now).Add(TimeSpan.FromSeconds(1));
					}
				}

				return TimeSpan.Zero;
			}

			public void HandleClick()
			{
				// The PurchaseDialog constructor also stamps LastTimeShown, so a badge click
				// resets the promo popup cooldown.
				new PurchaseDialog(null);
			}

			public virtual void OnRefreshDiscountBadge(Widget root)
			{
			}

			/// <summary>
			/// Persisted in Progress; while it is set, Init keeps DelayBadgeAppearance so the
			/// introduction can still run in a later session.
			/// </summary>
			public void RequestIntroduction()
			{
				@event.Progress.IsRequestedIntroduction = true;
			}

			public void SatisfyIntroductionRequest()
			{
				@event.Progress.IsRequestedIntroduction = false;
			}
		}

		public class DiscountAfterEventEndBadgeBehavior : BadgeBehavior
		{
			public DiscountAfterEventEndBadgeBehavior(TrialLifeLifter @event) : base(@event)
			{
			}

			/// <summary>
			/// Ignores the base verdict. The badge is hidden once the product is owned and shown
			/// during the trial; after the trial it stays while more than one second of the
			/// extended countdown remains.
			/// </summary>
			public override bool ShouldShow(bool baseShouldShow)
			{
				if (The.Progress.IsLifeLifterPurchased())
				{
					return false;
				}

				if (@event.IsActive())
				{
					return true;
				}

				return GetTimeLeft().TotalSeconds > 1;
			}

			public override bool ShouldHide(bool baseShouldHide)
			{
				// ShouldShow ignores its argument, so the result is simply the inverse of
				// ShouldShow.
				return !ShouldShow(!baseShouldHide);
			}

			/// <summary>
			/// After the trial range, while the event is enabled, now is moved back by
			/// ExpirationSaleDuration so the countdown runs to End plus the sale window. Example:
			/// End 10:00, sale 3 h, now 11:00 gives a shifted 08:00 and 2 h 00 m 01 s left.
			/// </summary>
			public override TimeSpan GetTimeLeft()
			{
				var progress = @event.Progress;
				var now = TimeServer.GetTime();

				if (!progress.UnlockRange.HasValue)
				{
					return TimeSpan.Zero;
				}

				var inOfferTime = progress.UnlockRange.Value.IsEffectiveInclusive(now);
				if (@event.IsEnabled() && !inOfferTime)
				{
					now = now.Add(-@event.Config.ExpirationSaleDuration);
				}

				if (progress.UnlockRange.Value.End >= now)
				{
					return (progress.UnlockRange.Value.End - now).Add(TimeSpan.FromSeconds(1));
				}

				return TimeSpan.Zero;
			}

			/// <summary>
			/// True whenever the event is enabled, a range exists and now lies outside it, before
			/// Begin or after End; inside the trial no discount is shown.
			/// </summary>
			public override bool ShouldDisplayDiscount()
			{
				var progress = @event.Progress;
				var now = TimeServer.GetTime();
				if (!progress.UnlockRange.HasValue)
				{
					return false;
				}

				var inOfferTime = progress.UnlockRange.Value.IsEffectiveInclusive(now);
				if (@event.IsEnabled() && !inOfferTime)
				{
					return true;
				}

				return false;
			}

			public override void OnRefreshDiscountBadge(Widget root)
			{
				// Drives the "SaleAnimations" marker on EventLabels before the base hook, which
				// does nothing.
				root["EventLabels"].SwitchAnimation(ShouldDisplayDiscount() ? "Sale" : "Def", "SaleAnimations");
				base.OnRefreshDiscountBadge(root);
			}
		}

		public class DiscountDuringEventBadgeBehavior : BadgeBehavior
		{
			public DiscountDuringEventBadgeBehavior(TrialLifeLifter @event) : base(@event)
			{
			}

			public override bool ShouldDisplayDiscount()
			{
				// Shows the discount only while the trial range is active.
				return @event.IsActive() && @event.Config.DiscountMode == Discount.DiscountMode.DuringEvent;
			}
		}

		public class NoDiscountBadgeBehavior : BadgeBehavior
		{
			public NoDiscountBadgeBehavior(TrialLifeLifter @event) : base(@event)
			{
			}

			public override bool ShouldDisplayDiscount()
			{
				return false;
			}
		}

		/// <summary>
		/// Default expiration dialog strategy; its close button just raises CloseRequested, which
		/// ExpirationDialog connects to Close.
		/// </summary>
		public class ExpirationDialogBehavior
		{
			public Action CloseRequested;
			protected readonly TrialLifeLifter @event;

			public ExpirationDialogBehavior(TrialLifeLifter @event)
			{
				this.@event = @event;
			}

			public virtual void BtnCloseClicked()
			{
				CloseRequested?.Invoke();
			}

			public virtual void Init(Frame root)
			{
				root.RunAnimation("Case1TrialOver", "MainText");
			}

			public virtual void Closing()
			{
			}
		}

		/// <summary>
		/// Used for discount modes. Closing asks for confirmation first, showing the discount
		/// percent read by Init.
		/// </summary>
		public class LastChanceExpirationDialogBehavior : ExpirationDialogBehavior
		{
			public DiscountData discountData;

			public LastChanceExpirationDialogBehavior(TrialLifeLifter @event) : base(@event)
			{
			}

			public override void BtnCloseClicked()
			{
				// CloseRequested is passed as the cancel action, so the expiration dialog closes
				// only when the player cancels in the confirmation; its OK button only closes the
				// confirmation.
				new LastChanceConfirmationDialog(discountData.Discount, null, CloseRequested);
			}

			/// <summary>
			/// Chooses the main text animation. DuringEvent uses Case2. AfterEvent uses Case3, or
			/// Case2 when there is a trial but no sale window, and Case5OneTimeOffer when there is
			/// no trial at all. None keeps Case1. Example: trial 2 days and sale 0 gives Case2.
			/// </summary>
			public override void Init(Frame root)
			{
				root.RunAnimation("LastChanceOn", "LastChance");
				var animation = "Case1TrialOver";
				switch (@event.Config.DiscountMode)
				{
					case Discount.DiscountMode.DuringEvent:
						animation = "Case2TrialOver";
						break;
					case Discount.DiscountMode.AfterEvent:
						animation = "Case3TrialOver";
						if (@event.Config.ExpirationSaleDuration.TotalSeconds == 0 && @event.Config.TrialOfferDuration.TotalSeconds > 0)
						{
							animation = "Case2TrialOver";
						}

						if (@event.Config.TrialOfferDuration.TotalSeconds == 0)
						{
							animation = "Case5OneTimeOffer";
						}
						break;
				}

				root.RunAnimation(animation, "MainText");
				// Fills discountData, which BtnCloseClicked later reads, so Init must run before
				// the close button is used. Invalid data leaves the text without its percent
				// argument.
				@event.TryGetDiscountData(out discountData);
				if (discountData.IsValid())
				{
					root.Find<RichText>("Dialog/Text").SetLocalizeArguments(discountData.Discount.ToString());
				}
			}
		}

		/// <summary>
		/// Popup used once activation is handled; it offers the purchase again after the promo
		/// cooldown while the offer is still available.
		/// </summary>
		public class AfterActivationPopupBehavior : IPopupBehavior
		{
			private readonly TrialLifeLifter @event;

			public AfterActivationPopupBehavior(TrialLifeLifter @event)
			{
				this.@event = @event;
			}

			public bool ShouldShow(DateTime now)
			{
				return @event.IsAssetsAvailable() && @event.IsPromoShouldShowCooledDown(now) && @event.IsOfferAvailable();
			}

			public IEnumerator<object> ShowTask(Action onClose)
			{
				// Stamping the show time restarts the ShowPromoAfterTimePassed cooldown checked in
				// ShouldShow.
				@event.Progress.LastTimeShown = TimeServer.GetTime();
				var dialog = new PurchaseDialog(null);
				dialog.Closed += onClose;
				yield return dialog.WaitTillClosed();
			}
		}

		/// <summary>
		/// Popup used before the player has accepted; it appears as long as the activation behavior
		/// still needs the promo to be handled.
		/// </summary>
		public class BeforeActivationPopupBehavior : IPopupBehavior
		{
			private TrialLifeLifter @event;

			public BeforeActivationPopupBehavior(TrialLifeLifter @event)
			{
				this.@event = @event;
			}

			public bool ShouldShow(DateTime now)
			{
				return @event.behavior.IsHandleActivationRequired && @event.IsAssetsAvailable();
			}

			public IEnumerator<object> ShowTask(Action onClose)
			{
				@event.Progress.LastTimeShown = TimeServer.GetTime();
				// onClose goes straight to the PromoDialog's Closed event.
				var dialog = new PromoDialog(onClose);
				yield return dialog.WaitTillClosed();
			}
		}

		/// <summary>
		/// Expiration variant of the purchase dialog. The base constructor first runs the purchase
		/// dialog behavior's Init; this constructor then runs the expiration behavior's Init, so
		/// its MainText animation wins. The close button calls the virtual BtnCloseClicked, which
		/// this class routes to the expiration behavior.
		/// </summary>
		public class ExpirationDialog : PurchaseDialog
		{
			private readonly ExpirationDialogBehavior behavior;

			public ExpirationDialog() : base(null)
			{
				var @event = The.EventManager.TrialLifeLifter;
				behavior = @event.behavior.ExpirationDialogBehavior;
				behavior.Init(Root);
				behavior.CloseRequested += Close;
				@event.Progress.LastTimeShown = TimeServer.GetTime();
			}

			protected override void BtnCloseClicked()
			{
				behavior.BtnCloseClicked();
			}

			public override void Close()
			{
				// The expiration hook runs first; base.Close then runs the purchase behavior's
				// Closing, which removes its network and purchase handlers.
				behavior.Closing();
				base.Close();
			}
		}

		/// <summary>
		/// Both buttons close the confirmation before running their callbacks, and null callbacks
		/// are skipped.
		/// </summary>
		class LastChanceConfirmationDialog : Dialog
		{
			public LastChanceConfirmationDialog(int discount, Action onOk, Action onCancel) : base("Shell/Events/TrialLifeLifter/PromoExitConfirmation", "Show")
			{
				Root.Find<RichText>("Title").SetLocalizeArguments(discount.ToString());
				Root.Find<Button>("BtnOk").Clicked = () =>
				{
					Close();
					onOk?.Invoke();
				};
				Root.Find<Button>("BtnClose").Clicked = () =>
				{
					Close();
					onCancel?.Invoke();
				};
			}
		}

		/// <summary>
		/// Pre-activation promo; accepting starts the trial, and a per-frame task shows the time
		/// left.
		/// </summary>
		public class PromoDialog : Dialog
		{
			private readonly SimpleText timerText;

			public PromoDialog(Action onClose) : base("Shell/Events/TrialLifeLifter/Promo", "Show")
			{
				Root.Find<Button>("BtnTrial").Clicked = AcceptOffer;
				Root.Find<Button>("BtnClose").Clicked = Close;
				timerText = Root.Find<SimpleText>("TimeLeftToGet");
				Root.RunAnimation("TrialMessage", "MainText");
				Root.Tasks.Add(TimerTask);
				The.EventManager.TrialLifeLifter.Progress.LastTimeShown = TimeServer.GetTime();

				Closed += onClose;
			}

			/// <summary>
			/// Refreshes the countdown every frame, clamped at zero once End has passed. Before the
			/// offer is accepted there is no range and the text is left unchanged.
			/// </summary>
			IEnumerator<object> TimerTask()
			{
				var progress = The.EventManager.TrialLifeLifter.Progress;

				while (true)
				{
					if (progress.UnlockRange.HasValue)
					{
						var end = progress.UnlockRange.Value.End;
						var now = TimeServer.GetTime();
						var diff = end - now;
						if (diff.TotalSeconds <= 0)
						{
							diff = TimeSpan.Zero;
						}

						timerText.Text = Toolbox.GetFormattedTime(diff, true, false, false);
					}

					yield return null;
				}
			}

			void AcceptOffer()
			{
				// Calls the event's private AcceptOffer, which nested types can reach. The dialog
				// stays open and plays the "Activate" status animation.
				The.EventManager.TrialLifeLifter.AcceptOffer();
				Root.RunAnimation("Activate", "Status");
			}
		}

		/// <summary>
		/// Shared purchase dialog; the current Behavior's PurchaseDialogBehavior fills it, and it
		/// closes itself when the trial or offer it was opened for ends.
		/// </summary>
		public class PurchaseDialog : Dialog
		{
			private readonly PurchaseDialogBehavior behavior;
			private readonly TrialLifeLifter @event;

			private bool wasActive;
			private bool wasOfferAvailable;

			/// <summary>
			/// The ordering matters: behavior.Init subscribes to network and purchase events and
			/// sets up prices before CloseRequested is linked to Close, and the starting states are
			/// recorded for the monitoring task.
			/// </summary>
			public PurchaseDialog(Action onPurchase) : base("Shell/Events/TrialLifeLifter/Promo", "Show")
			{
				@event = The.EventManager.TrialLifeLifter;
				@event.Progress.LastTimeShown = TimeServer.GetTime();
				behavior = @event.behavior.PurchaseDialogBehavior;
				behavior.Init(Root, onPurchase);
				behavior.CloseRequested += Close;
				Root.Find<Button>("BtnClose").Clicked = BtnCloseClicked;
				wasActive = @event.IsActive();
				wasOfferAvailable = @event.IsOfferAvailable();
				// With neither a trial nor an offer at open time there is nothing to end, so no
				// monitor is added.
				if (wasActive || wasOfferAvailable)
				{
					Root.Tasks.Add(EventEndingMonitoringTask);
				}
			}

			/// <summary>
			/// Closes the dialog when IsActive or IsOfferAvailable changes from true to false. Each
			/// flag is cleared at that point, so each change closes only once. The loop ends when
			/// both are false. Example: in after-event mode the end of the trial closes the dialog
			/// while the sale keeps the second flag set.
			/// </summary>
			IEnumerator<object> EventEndingMonitoringTask()
			{
				while (true)
				{
					if (wasActive && !@event.IsActive())
					{
						wasActive = false;
						Close();
					}
					if (wasOfferAvailable && !@event.IsOfferAvailable())
					{
						wasOfferAvailable = false;
						Close();
						
					}
					if (!wasActive && !wasOfferAvailable)
					{
						break;
					}
					yield return null;
				}
			}

			protected virtual void BtnCloseClicked()
			{
				behavior.BtnCloseClicked();
			}
			
			public override void Close()
			{
				// Unsubscribes the behavior's static event handlers before closing; skipping this
				// would leave handlers that still react to purchases after the dialog is gone.
				behavior.Closing();
				base.Close();
			}
		}

		public class NewPlayerActivationBehavior : ActivationBehavior
		{
			/// <summary>
			/// New players need the new-player switch and the minimum completed levels; the network
			/// and purchase checks used for old players are not part of this.
			/// </summary>
			public override bool IsEnabled => @event.Config.EnabledForNewPlayers && The.Progress.TotalLevelsCompletedInFlow >= @event.Config.MinLevelsCompleted;
			public override UnlockRange UnlockRange => @event.Config.NewPlayerUnlockRange;

			public NewPlayerActivationBehavior(TrialLifeLifter @event) : base(@event)
			{
			}

			/// <summary>
			/// In after-event mode with no trial, the offer is accepted at once when valid discount
			/// data exists; without it nothing happens, not even the introduction request.
			/// Otherwise activation waits for the promo through handleActivationRequired. The badge
			/// introduction is requested when either the trial or the sale window is longer than
			/// zero.
			/// </summary>
			protected override void Activate()
			{
				var config = @event.Config;
				if (config.TrialOfferDuration.TotalSeconds == 0 && @event.Config.DiscountMode == Discount.DiscountMode.AfterEvent)
				{
					DiscountData data;
					if (!@event.TryGetDiscountData(out data) || !data.IsValid())
					{
						return;
					}

					The.EventManager.TrialLifeLifter.AcceptOffer();
				}
				else
				{
					handleActivationRequired = true;
				}

				if (config.ExpirationSaleDuration.TotalSeconds > 0 || config.TrialOfferDuration.TotalSeconds > 0)
				{
					@event.behavior.BadgeBehavior.RequestIntroduction();
				}
			}

			protected override bool ShouldActivate()
			{
				// The base check runs first and always, because it consumes the first-session flag
				// and resets LivesSpent.
				if (!base.ShouldActivate())
				{
					return false;
				}

				var end = TimeServer.GetTime();
				Progress progress = @event.Progress;
				// Cooldown is measured from the end of the last handled range: with that end on
				// day 0 and a 14-day cooldown, activation is possible only after day 14.
				var isCoolDownPassed = progress.LastActivatedUnlockRange.End + @event.Config.Cooldown < end;
				var isTimeShown = UnlockRange.IsEffectiveInclusive(TimeServer.GetTime());
				// Activation also requires now to be inside NewPlayerUnlockRange and no trial
				// range to be stored.
				if (!isTimeShown || !isCoolDownPassed || progress.UnlockRange.HasValue)
				{
					return false;
				}

				return true;
			}
		}

		public class OldPlayerBehavior : ActivationBehavior
		{
			/// <summary>
			/// Old players need a network connection, the main config switch, no purchase and the
			/// minimum completed levels.
			/// </summary>
			public override bool IsEnabled => Toolbox.IsNetworkAvailable() && @event.Config.Enabled && !The.Progress.IsLifeLifterPurchased() && The.Progress.TotalLevelsCompletedInFlow >= @event.Config.MinLevelsCompleted;
			public override UnlockRange UnlockRange => @event.Config.UnlockRange;

			public OldPlayerBehavior(TrialLifeLifter @event) : base(@event)
			{
			}

			protected override bool ShouldActivate()
			{
				if (!base.ShouldActivate())
				{
					return false;
				}

				var progress = @event.Progress;
				var config = @event.Config;
				// LastUnlockRange is set by AcceptOffer to a range that starts at acceptance time,
				// so a Begin earlier than the config window's Begin means the player has not yet
				// accepted in this window. Accepting once blocks reactivation until a config
				// window with a later Begin appears.
				if (IsEnabled
				    && progress.LastUnlockRange.Begin < config.UnlockRange.Begin
				    && UnlockRange.IsEffectiveInclusive(TimeServer.GetTime()))
				{
					return true;
				}

				return false;
			}

			protected override void Activate()
			{
				var config = @event.Config;
				// Same acceptance rules as for new players: no trial with after-event discount
				// means accept immediately with valid discount data, otherwise wait for the promo.
				if (config.TrialOfferDuration.TotalSeconds == 0 && @event.Config.DiscountMode == Discount.DiscountMode.AfterEvent)
				{
					DiscountData data;
					if (!@event.TryGetDiscountData(out data) || !data.IsValid())
					{
						return;
					}

					The.EventManager.TrialLifeLifter.AcceptOffer();
				}
				else
				{
					handleActivationRequired = true;
				}

				if (config.ExpirationSaleDuration.TotalSeconds > 0 || config.TrialOfferDuration.TotalSeconds > 0)
				{
					@event.behavior.BadgeBehavior.RequestIntroduction();
				}
			}
		}

		/// <summary>
		/// Decides when the offer starts and when it is complete; the event and BehaviorBuilder
		/// choose a subclass by player type.
		/// </summary>
		public abstract class ActivationBehavior
		{
			public abstract UnlockRange UnlockRange { get; }
			protected readonly TrialLifeLifter @event;
			/// <summary>
			/// Static, so it is shared across all instances and Behavior rebuilds and is true only
			/// for the first activation check in a process.
			/// </summary>
			private static bool isFirstActivationOnThisSession = true;

			protected abstract void Activate();

			public bool handleActivationRequired { get; protected set; }

			protected ActivationBehavior(TrialLifeLifter @event)
			{
				this.@event = @event;
			}


			/// <summary>
			/// The lives condition decides, but with ActivateOnNextSession only the first check of
			/// a session can activate, because the flag is cleared on every call. The first call
			/// also resets LivesSpent to 0 for the new session.
			/// </summary>
			protected virtual bool ShouldActivate()
			{
				var res = @event.behavior.ActivationCondition.ConditionMet();
				if (@event.Config.ActivateOnNextSession && !isFirstActivationOnThisSession)
				{
					res = false;
				}

				if (isFirstActivationOnThisSession)
				{
					@event.Progress.LivesSpent = 0;
				}

				isFirstActivationOnThisSession = false;
				return res;
			}

			public bool TryActivate()
			{
				if (!ShouldActivate())
				{
					return false;
				}

				Activate();
				return true;
			}

			public bool TryComplete()
			{
				// In after-event mode, once now is outside the trial range, the full purchase
				// animation is flagged and now is moved back by the sale window. Completion then
				// waits for End plus the sale window: End 10:00 with a 3 h sale is not complete at
				// 12:00 (shifted 09:00) but is at 13:30 (shifted 10:30).
				var now = TimeServer.GetTime();
				var progress = @event.Progress;
				if (@event.Config.DiscountMode == Discount.DiscountMode.AfterEvent)
				{
					if (@event.Progress.UnlockRange.HasValue)
					{
						if (!@event.Progress.UnlockRange.Value.IsEffectiveInclusive(now))
						{
							progress.ShouldPlayFullPurchaseAni = true;
							now = now.Add(-@event.Config.ExpirationSaleDuration);
						}
					}
				}

				// && binds tighter than ||, so owning the product reaches the completion check
				// even with no range or before End.
				if (progress.UnlockRange.HasValue && progress.UnlockRange.Value.End < now || The.Progress.IsLifeLifterPurchased())
				{
					UpdateLastChanceExpirationDate();
					if (ShouldCompleteBasedOnExpirationDate())
					{
						Complete();
						return true;
					}
				}

				return false;
			}

			public bool ShouldCompleteBasedOnExpirationDate()
			{
				var progress = @event.Progress;
				var now = TimeServer.GetTime();
				// Completion is held back while now is inside either last chance window.
				if (progress.AfterEventDiscountEndedUnlockRange.IsEffectiveInclusive(now) ||
				    progress.TrialEndedUnlockRange.IsEffectiveInclusive(now))
				{
					return false;
				}

				return true;
			}

			/// <summary>
			/// Works out the last chance window. In after-event mode it starts at End plus the sale
			/// window, otherwise at End, and it lasts LastChanceExpirationDuration. Example: End
			/// 10:00, sale 3 h and 24 h give 13:00 to 13:00 the next day. It is recomputed on each
			/// call while the matching handled flag is false.
			/// </summary>
			public void UpdateLastChanceExpirationDate()
			{
				var progress = @event.Progress;
				var config = @event.Config;
				if (!progress.UnlockRange.HasValue)
				{
					return;
				}

				if (config.DiscountMode == Discount.DiscountMode.AfterEvent)
				{
					if (!progress.AfterEventDiscountEndedHandled)
					{
						var beg = progress.UnlockRange.Value.End + config.ExpirationSaleDuration;
						progress.AfterEventDiscountEndedUnlockRange = new UnlockRange
						{
							Begin = beg,
							End = beg.Add(config.LastChanceExpirationDuration)
						};
					}
				}
				else
				{
					if (!progress.TrialEndedHandled)
					{
						var beg = progress.UnlockRange!.Value.End;
						progress.TrialEndedUnlockRange = new UnlockRange
						{
							Begin = beg,
							End = beg.Add(config.LastChanceExpirationDuration)
						};
					}
				}
			}

			/// <summary>
			/// Clearing the range makes IsActive false; on the next Init a run with no range can be
			/// reset and activated again. The data is saved at once so completion survives a
			/// restart.
			/// </summary>
			void Complete()
			{
				var progress = @event.Progress;
				progress.Completed = true;
				progress.UnlockRange = null;
				progress.PurchaseHandleRequested = true;
				The.ApplicationData.Save();
			}

			/// <summary>
			/// Does nothing without a range. Otherwise it records the range for the new-player
			/// cooldown, drops the promo requirement and sets ActivationHandled, so the next
			/// Behavior build picks the after-activation popup.
			/// </summary>
			public void ActivationHandled()
			{
				var progress = @event.Progress;
				if (progress.UnlockRange.HasValue)
				{
					progress.LastActivatedUnlockRange = progress.UnlockRange!.Value;
					handleActivationRequired = false;
					progress.ActivationHandled = true;
				}
			}

			public virtual bool IsEnabled => false;
		}

		/// <summary>
		/// Sells the regular life booster product at full price.
		/// </summary>
		public class NoDiscountPurchaseDialogBehavior : PurchaseDialogBehavior
		{
			private readonly string productId = Purchases.AbilityLifeProductId;

			public NoDiscountPurchaseDialogBehavior(TrialLifeLifter @event) : base(@event)
			{
			}

			/// <summary>
			/// Runs after the base Init, so this product list replaces the one the base may set for
			/// the free spin, and the free spin group is always shown.
			/// </summary>
			public override void Init(Frame root, Action purchased)
			{
				base.Init(root, purchased);
				root.RunAnimation("EventDialog", "Status");
				root.RunAnimation("Case1TrialActive", "MainText");
				root["PromoFreeSpin"].Visible = true;
				productList = new List<OddsInfoDialog.ProductInfo>
				{
					new OddsInfoDialog.ProductInfo(Purchases.AbilityLifeProductId, "[14045]Life Lifter", "LifeLifter")
				};
			}

			protected override void ProductPurchased(bool success, string productId, string transactionId, bool restoring)
			{
				// Purchase events from other products are ignored. A matching success completes
				// the event, then calls the purchase callback and closes the dialog.
				if (success && productId == this.productId)
				{
					@event.behavior.TryComplete();
					purchased?.Invoke();
					CloseRequested?.Invoke();
				}
			}

			protected override void Buy()
			{
				Purchases.StartPurchase(productId);
			}

			protected override void SetupPrice()
			{
				var price = Purchases.GetPrice(productId);
				// A blank price becomes null so UpdatePriceVisual shows the "TryToConnect" state
				// instead of an empty price.
				price = Lime.Toolbox.IsNullOrWhiteSpace(price) ? null : price;
				UpdatePriceVisual(price);
			}

			protected override void UpdatePriceVisualOnConnectedState(string price)
			{
				PriceGroup["Price"].Text = price;
			}
		}

		/// <summary>
		/// Sells the discounted product chosen by the configured tier and shows the regular price
		/// as the old price.
		/// </summary>
		public class DiscountPurchaseDialogBehavior : PurchaseDialogBehavior
		{
			private DiscountData discountData;
			private string productId;

			private Widget OldPriceWidget => root?["BtnTrialPrice/OldPrice"];

			protected override void ProductPurchased(bool success, string productId, string transactionId, bool restoring)
			{
				// Only a success for the discount product ends the event; other purchases pass
				// through.
				if (success && productId == discountData.ProductId)
				{
					@event.behavior.TryComplete();
					purchased?.Invoke();
					CloseRequested?.Invoke();
				}
			}

			protected override void Buy()
			{
				Purchases.StartPurchase(discountData.ProductId);
			}

			protected override void SetupPrice()
			{
				var price = Purchases.GetPrice(discountData.ProductId);
				price = string.IsNullOrWhiteSpace(price) ? null : price;
				UpdatePriceVisual(price);
			}

			protected override void UpdatePriceVisualOnConnectedState(string price)
			{
				// The old price is read every time from the regular product, and the percent is
				// written into the localized Discount label.
				OldPriceWidget.Text = Purchases.GetPrice(Purchases.AbilityLifeProductId);
				root.Find<SimpleText>("Discount").SetLocalizeArguments(discountData.Discount.ToString());
				PriceGroup["Price"].Text = price;
			}

			/// <summary>
			/// Polls every frame until a non-blank price for productId arrives, then keeps it.
			/// Calling UpdatePriceVisual every frame lets a lost connection switch to
			/// "NotConnected" and back.
			/// </summary>
			IEnumerator<object> PriceWatcher()
			{
				string price = null;
				while (true)
				{
					if (price == null)
					{
						price = Purchases.GetPrice(productId);
						price = string.IsNullOrWhiteSpace(price) ? null : price;
					}

					UpdatePriceVisual(price);

					yield return null;
				}
			}

			public override void Init(Frame root, Action onPurchased)
			{
				// Discount data must be loaded before base.Init, because base.Init calls
				// SetupPrice, which reads discountData.ProductId.
				@event.TryGetDiscountData(out discountData);

				base.Init(root, onPurchased);

				root.RunAnimation("SaleScreen", "Status");
				// productId is the discount product while the event is enabled and the regular
				// product otherwise; PriceWatcher uses it, while Buy and SetupPrice use
				// discountData.ProductId.
				productId = @event.IsEnabled() ? discountData.ProductId : Purchases.AbilityLifeProductId;
				if (!string.IsNullOrWhiteSpace(Purchases.GetPrice(productId)) && Toolbox.IsNetworkAvailable())
				{
					root.RunAnimation("DiscountOn", "Discount");
				}

				root["Content"].RunAnimation("TrialOff", "LogoStatus");
				// After-event text: Case3 when there is a trial. With no trial it is
				// Case5OneTimeOffer when there is also no sale window, otherwise Case5Timer. The
				// other modes show Case2TrialActive.
				if (@event.Config.DiscountMode == Discount.DiscountMode.AfterEvent)
				{
					var animationName = "Case3TrialOver";
					if (@event.Config.TrialOfferDuration.TotalSeconds == 0)
					{
						if (@event.Config.ExpirationSaleDuration.TotalSeconds == 0)
						{
							animationName = "Case5OneTimeOffer";
						}
						else
						{
							animationName = "Case5Timer";
						}
					}
					root.RunAnimation(animationName, "MainText");
				}
				else
				{
					root.RunAnimation("Case2TrialActive", "MainText");
				}

				if (discountData.IsValid())
				{
					root.Find<RichText>("Dialog/Text").SetLocalizeArguments(discountData.Discount.ToString());
				}

				root.Tasks.Add(PriceWatcher);
			}

			public DiscountPurchaseDialogBehavior(TrialLifeLifter @event) : base(@event)
			{
			}
		}

		/// <summary>
		/// Base for purchase dialog strategies. It is live between Init and Closing, because Init
		/// subscribes to static network and purchase events that Closing must remove.
		/// </summary>
		public abstract class PurchaseDialogBehavior
		{
			protected TrialLifeLifter @event;
			protected Frame root;
			protected bool networkAvailable;
			public Action CloseRequested;
			protected Action purchased;
			protected abstract void ProductPurchased(bool success, string productId, string transactionId, bool restoring);
			protected abstract void Buy();
			protected abstract void SetupPrice();
			protected abstract void UpdatePriceVisualOnConnectedState(string price);

			protected Widget PriceGroup => root?["BtnTrialPrice/PriceGroup"];
			/// <summary>
			/// Given to OddsInfoDialog; empty unless a free spin is offered or a subclass fills it.
			/// </summary>
			protected List<OddsInfoDialog.ProductInfo> productList = new List<OddsInfoDialog.ProductInfo>();

			public PurchaseDialogBehavior(TrialLifeLifter @event)
			{
				this.@event = @event;
			}

			void NetworkStatusHandler(bool isActive)
			{
				networkAvailable = isActive;
			}

			/// <summary>
			/// root and the callback are stored before SetupPrice, because subclass price code uses
			/// root and PriceGroup.
			/// </summary>
			public virtual void Init(Frame root, Action purchased)
			{
				this.root = root;
				this.purchased = purchased;
				networkAvailable = Toolbox.IsNetworkAvailable();
		
				NetworkMonitor.NetworkStatusChanged += NetworkStatusHandler;
				BFGPurchaseManager.ProductPurchased += ProductPurchased;
				root.Find<Button>("BtnTrialPrice").Clicked = Buy;
				root.RunAnimation("SaleDialog", "BtnState");
				root["PromoFreeSpin"].RunAnimation("Show");

				root.Find<Button>("BtnOddsTip").Clicked = ShowOdds;

				SetupPrice();

				// With a free spin, the odds list points at the discount product id from
				// TryGetDiscountData.
				if (@event.HasFreeWoF())
				{
					root["PromoFreeSpin"].Visible = true;
					DiscountData data;
					@event.TryGetDiscountData(out data);
					productList = new List<OddsInfoDialog.ProductInfo>
					{
						new OddsInfoDialog.ProductInfo(data.ProductId, "[14045]Life Lifter", "LifeLifter")
					};
				}
				else
				{
					root["PromoFreeSpin"].Visible = false;
				}
			}

			protected void ShowOdds()
			{
				new OddsInfoDialog(productList);
			}

			public virtual void BtnCloseClicked()
			{
				CloseRequested?.Invoke();
			}

			public virtual void Closing()
			{
				NetworkMonitor.NetworkStatusChanged -= NetworkStatusHandler;
				BFGPurchaseManager.ProductPurchased -= ProductPurchased;
			}

			/// <summary>
			/// Three states in order: no network gives "NotConnected", a missing price gives
			/// "TryToConnect", and otherwise the subclass writes the price.
			/// </summary>
			protected void UpdatePriceVisual(string price)
			{
				if (!Toolbox.IsNetworkAvailable())
				{
					PriceGroup.SwitchAnimation("NotConnected");
					return;
				}

				if (string.IsNullOrWhiteSpace(price))
				{
					PriceGroup.SwitchAnimation("TryToConnect");
					return;
				}

				UpdatePriceVisualOnConnectedState(price);
			}
		}

		/// <summary>
		/// Bundle of strategies that make up the event's current behavior. The event replaces the
		/// whole object on each rebuild, so code holding parts of an older one keeps the old
		/// choices.
		/// </summary>
		public sealed class Behavior
		{
			public ActivationBehavior ActivationBehavior;

			public bool IsEnabled => ActivationBehavior.IsEnabled;
			public bool TryActivate() => ActivationBehavior.TryActivate();
			public bool TryComplete() => ActivationBehavior.TryComplete();
			/// <summary>
			/// Exposes the flag that makes the before-activation popup show.
			/// </summary>
			public bool IsHandleActivationRequired => ActivationBehavior.handleActivationRequired;
			public BadgeBehavior BadgeBehavior { get; private set; }
			public PurchaseDialogBehavior PurchaseDialogBehavior { get; private set; }
			public ExpirationDialogBehavior ExpirationDialogBehavior { get; private set; }
			public IPopupBehavior PopupBehavior { get; set; }
			public IActivationCondition ActivationCondition { get; private set; }

			public void ActivationHandled()
			{
				ActivationBehavior.ActivationHandled();
			}

			/// <summary>
			/// Private, so instances come only from BehaviorBuilder. The defaults are no discount
			/// badge, old player, full-price purchase dialog, plain expiration dialog and the
			/// lives-left condition.
			/// </summary>
			private Behavior(TrialLifeLifter @event)
			{
				BadgeBehavior = new NoDiscountBadgeBehavior(@event);
				ActivationBehavior = new OldPlayerBehavior(@event);
				PurchaseDialogBehavior = new NoDiscountPurchaseDialogBehavior(@event);
				ExpirationDialogBehavior = new ExpirationDialogBehavior(@event);
				ActivationCondition = new LivesLeftActivationCondition(@event);
			}

			public class BehaviorBuilder
			{
				private readonly Behavior instance;
				private readonly TrialLifeLifter @event;

				public BehaviorBuilder(TrialLifeLifter @event)
				{
					this.@event = @event;
					instance = new Behavior(@event);
				}

				public BehaviorBuilder PlayerType(PlayerType type)
				{
					if (type == TrialLifeLifter.PlayerType.New)
					{
						instance.ActivationBehavior = new NewPlayerActivationBehavior(@event);
						return this;
					}

					instance.ActivationBehavior = new OldPlayerBehavior(@event);
					return this;
				}

				/// <summary>
				/// The purchase dialog is reset to full price first. Invalid discount data (None
				/// mode, percent 0 or −1, or no product) keeps the no-discount badge and the plain
				/// expiration dialog.
				/// </summary>
				public BehaviorBuilder DiscountMode(Discount.DiscountMode type)
				{
					@event.TryGetDiscountData(out var data);
					instance.PurchaseDialogBehavior = new NoDiscountPurchaseDialogBehavior(@event);
					if (!data.IsValid())
					{
						instance.BadgeBehavior = new NoDiscountBadgeBehavior(@event);
						return this;
					}

					switch (type)
					{
						case Discount.DiscountMode.None:
							instance.BadgeBehavior = new NoDiscountBadgeBehavior(@event);
							break;
						case Discount.DiscountMode.DuringEvent:
							if (data.IsValid())
							{
								HandleDuringEventDiscountSetup();
							}

							break;
						case Discount.DiscountMode.AfterEvent:
							if (data.IsValid())
							{
								HandleAfterEventDiscountSetup();
							}

							break;
					}

					return this;
				}

				/// <summary>
				/// The discount purchase dialog is used when the discount is shown now, when there
				/// is no trial, or inside an unhandled after-event last chance window. During the
				/// trial itself the full-price dialog stays. The choice holds until the next
				/// rebuild.
				/// </summary>
				void HandleAfterEventDiscountSetup()
				{
					instance.BadgeBehavior = new DiscountAfterEventEndBadgeBehavior(@event);
					if (instance.BadgeBehavior.ShouldDisplayDiscount() || @event.Config.TrialOfferDuration.TotalSeconds == 0
					|| !@event.Progress.AfterEventDiscountEndedHandled && @event.Progress.AfterEventDiscountEndedUnlockRange.IsEffectiveInclusive(TimeServer.GetTime()))
					{
						instance.PurchaseDialogBehavior = new DiscountPurchaseDialogBehavior(@event);
					}

					instance.ExpirationDialogBehavior = new LastChanceExpirationDialogBehavior(@event);
				}

				void HandleDuringEventDiscountSetup()
				{
					instance.BadgeBehavior = new DiscountDuringEventBadgeBehavior(@event);
					instance.PurchaseDialogBehavior = new DiscountPurchaseDialogBehavior(@event);
					instance.ExpirationDialogBehavior = new LastChanceExpirationDialogBehavior(@event);
				}

				/// <summary>
				/// A threshold of −1 disables a condition. Lives left wins when both are set, and
				/// when both are −1 the constructor default stays.
				/// </summary>
				void SetupActivationCondition()
				{
					var config = @event.Config;
					if (config.ActivateWhenLivesLeft != -1)
					{
						instance.ActivationCondition = new LivesLeftActivationCondition(@event);
					}
					else if (config.ActivateWhenLivesSpent != -1)
					{
						instance.ActivationCondition = new LivesSpentActivationCondition(@event);
					}
				}

				void SetupPopupBehavior()
				{
					// The popup follows Progress.ActivationHandled: promo before acceptance,
					// purchase offer after.
					if (!@event.Progress.ActivationHandled)
					{
						instance.PopupBehavior = new BeforeActivationPopupBehavior(@event);
					}
					else
					{
						instance.PopupBehavior = new AfterActivationPopupBehavior(@event);
					}
				}

				public Behavior Build()
				{
					// Called at Build time rather than in the constructor so they read the config
					// and progress current at build.
					SetupActivationCondition();
					SetupPopupBehavior();
					return instance;
				}

				/// <summary>
				/// Used by the event constructor before Init; it sets only the player type, so
				/// discount strategies stay at their defaults until SetupBehavior runs. A player
				/// counts as new when installed after NewPlayerTimeStamp and never accepted before.
				/// </summary>
				public static Behavior GetStubBehavior(TrialLifeLifter @event)
				{
					return new BehaviorBuilder(@event)
						.PlayerType(The.Progress.InitializedTimeStamp > @event.Config.NewPlayerTimeStamp && !@event.Progress.FirstTimeAcceptedDate.HasValue ? TrialLifeLifter.PlayerType.New : TrialLifeLifter.PlayerType.Old)
						.Build();
				}
			}
		}

		/// <summary>
		/// Serialized with Yuzu and protobuf as members 1 and 2.
		/// </summary>
		[ProtoContract]
		public struct DiscountData
		{
			[YuzuMember, ProtoMember(1)]
			public int Discount;

			[YuzuMember, ProtoMember(2)]
			public string ProductId;

			public static DiscountData InvalidDiscountData => new DiscountData {Discount = -1, ProductId = null};

			/// <summary>
			/// Valid needs a percent other than −1 and 0 and a non-null product: 10 with a product
			/// id is valid, while 0 with a product or 10 with a null product are not.
			/// </summary>
			public bool IsValid()
			{
				var invalid = InvalidDiscountData;
				return Discount != invalid.Discount && ProductId != invalid.ProductId && Discount != 0;
			}
		}

		public class Discount
		{
			private readonly TrialLifeLifter @event;

			public enum DiscountMode
			{
				None,
				DuringEvent,
				AfterEvent,
			}

			public Discount(TrialLifeLifter @event)
			{
				this.@event = @event;
			}

			/// <summary>
			/// None mode gives the invalid sentinel and false. Otherwise a tier outside the id list
			/// is clamped to 0 (tier 5 with 3 ids uses index 0), and the configured percent is
			/// copied without checks. It can therefore return true with a percent of 0, so callers
			/// also check IsValid.
			/// </summary>
			public bool TryGetDiscountData(out DiscountData data)
			{
				if (@event.Config.DiscountMode == DiscountMode.None)
				{
					data = DiscountData.InvalidDiscountData;
					return false;
				}

				var discountSize = @event.Config.DiscountPercent;
				var tier = @event.Config.DiscountTier;
				if (tier < 0 || tier >= Purchases.GetTrialLifeLifterDiscountIds().Length)
				{
					tier = 0;
				}

				data = new DiscountData
				{
					Discount = discountSize,
					ProductId = Purchases.GetTrialLifeLifterDiscountIds()[tier]
				};
				return true;
			}
		}

		public class InvalidDiscountDataException : Exception
		{
			public InvalidDiscountDataException() : base("Invalid trial life lifter discount data")
			{
			}
		}

		/// <summary>
		/// Reads the global config on every access, so changes take effect without rebuilding.
		/// Config durations are in seconds and become TimeSpans here; Instance creates a new object
		/// on each call.
		/// </summary>
		private class DefaultConfig : IConfig
		{
			public static IConfig Instance => new DefaultConfig();

			public virtual bool Enabled => The.Config.TrialLifeLifterEnabled;

			public virtual bool EnabledForNewPlayers => The.Config.TrialLifeLifterEnabledForNewPlayers;

			public UnlockRange UnlockRange => The.Config.TrialLifeLifterUnlockRange;

			public UnlockRange NewPlayerUnlockRange => The.Config.TrialLifeLifterNewPlayerUnlockRange;

			public TimeSpan Cooldown => TimeSpan.FromSeconds(The.Config.TrialLifeLifterCooldown);

			public TimeSpan TrialOfferDuration => TimeSpan.FromSeconds(The.Config.TrialLifeLifterTrialOfferDuration);

			public TimeSpan ExpirationSaleDuration => TimeSpan.FromSeconds(The.Config.TrialLifeLifterExpirationSaleDuration);

			public bool HasFreeWoF => The.Config.TrialLifeLifterHasFreeWoF;

			public int WoFTier => The.Config.TrialLifeLifterWoFTier;

			public int MinLevelsCompleted => The.Config.TrialLifeLifterMinLevelsCompleted;

			/// <summary>
			/// The stored integer is cast straight to the enum, so 0, 1 and 2 map to None,
			/// DuringEvent and AfterEvent.
			/// </summary>
			public Discount.DiscountMode DiscountMode => (Discount.DiscountMode) The.Config.TrialLifeLifterDiscountMode;

			public DateTime NewPlayerTimeStamp => The.Config.TrialLifeLifterNewPlayerTimeStamp;

			public int ActivateWhenLivesLeft => The.Config.TrialLifeLifterActivateWhenLivesLeft;

			public int ActivateWhenLivesSpent => The.Config.TrialLifeLifterActivateWhenLivesSpent;

			public bool ActivateOnNextSession => The.Config.TrialLifeLifterActivateOnNextSession;

			public int DiscountPercent => The.Config.TrialLifeLifterDiscountPercent;

			public int DiscountTier => The.Config.TrialLifeLifterDiscountTier;

			public TimeSpan LastChanceExpirationDuration => TimeSpan.FromSeconds(The.Config.TrialLifeLifterLastChanceExpirationDuration);

			public TimeSpan FlashBadgeWhenTimeLeft => TimeSpan.FromSeconds(The.Config.TrialLifeLifterFlashBadgeWhenTimeLeft);
			
			public TimeSpan ShowPromoAfterTimePassed => TimeSpan.FromSeconds(The.Config.TrialLifeLifterShowPromoAfterTimePassed);
		}

		/// <summary>
		/// Turns off only the old-player switch; EnabledForNewPlayers and the other values still
		/// come from the global config.
		/// </summary>
		private class DisabledConfig : DefaultConfig
		{
			public override bool Enabled => false;
		}

		/// <summary>
		/// Debug config from the cheat menu. Both unlock windows start at creation time and last 30
		/// days, the minimum level count is fixed at 80, and the remaining settings can be changed
		/// from the menu.
		/// </summary>
		private class CheatConfig : IConfig
		{
			private bool enabled;
			private UnlockRange unlockRange;
			private UnlockRange newPlayerUnlockRange;
			private TimeSpan coolDown;
			private DateTime newPlayerTimeStamp;
			private bool activateOnNextSession;

			public bool Enabled => enabled;
			public bool EnabledForNewPlayers => true;
			public UnlockRange UnlockRange => unlockRange;
			public UnlockRange NewPlayerUnlockRange => newPlayerUnlockRange;
			public TimeSpan Cooldown => coolDown;
			public TimeSpan TrialOfferDuration { get; set; }
			public TimeSpan ExpirationSaleDuration { get; set; }
			public Discount.DiscountMode DiscountMode { get; set; }
			public DateTime NewPlayerTimeStamp => newPlayerTimeStamp;
			public int ActivateWhenLivesLeft { get; set; }
			public int ActivateWhenLivesSpent { get; set; }
			public bool ActivateOnNextSession => activateOnNextSession;
			public bool HasFreeWoF { get; set; }
			public int WoFTier { get; set; }
			public int MinLevelsCompleted => 80;
			public int DiscountPercent { get; set; }
			public int DiscountTier { get; set; }
			public TimeSpan LastChanceExpirationDuration { get; set; }
			public TimeSpan FlashBadgeWhenTimeLeft { get; set; }
			public TimeSpan ShowPromoAfterTimePassed { get; set; }

			public static IConfig Instance()
			{
				var utcNow = TimeServer.GetTime();
				return new CheatConfig
				{
					enabled = true,
					unlockRange = new UnlockRange
					{
						Begin = utcNow,
						End = utcNow.AddDays(30)
					},
					newPlayerUnlockRange = new UnlockRange
					{
						Begin = utcNow,
						End = utcNow.AddDays(30)
					},
					coolDown = TimeSpan.FromDays(14),
					TrialOfferDuration = TimeSpan.FromDays(2),
					ExpirationSaleDuration = TimeSpan.FromHours(3),
					DiscountMode = Discount.DiscountMode.DuringEvent,
					HasFreeWoF = true,
					WoFTier = 2,
					activateOnNextSession = false,
					ActivateWhenLivesLeft = 1,
					ActivateWhenLivesSpent = -1,
					newPlayerTimeStamp = new DateTime(2022, 1, 1),
					DiscountTier = 1,
					DiscountPercent = 10,
					LastChanceExpirationDuration = TimeSpan.FromHours(24),
					FlashBadgeWhenTimeLeft = TimeSpan.FromHours(24),
					ShowPromoAfterTimePassed = TimeSpan.FromHours(1)
				};
			}
		}

		/// <summary>
		/// Adapts the event's current popup strategy to the popup system. The strategy is captured
		/// at construction, so a popup built before a rebuild keeps the old strategy.
		/// </summary>
		public class Popup : EventPopup<TrialLifeLifter>
		{
			private readonly Action onClose;
			private IPopupBehavior behavior;

			public Popup(TrialLifeLifter @event, Action onClose) : base(@event)
			{
				this.onClose = onClose;
				behavior = @event.behavior.PopupBehavior;
			}

			public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
			{
				// The promo config, guardian and time flags from the popup system are ignored;
				// only the strategy decides.
				return behavior.ShouldShow(now);
			}

			public override IEnumerator<object> ShowTask()
			{
				yield return behavior.ShowTask(onClose);
			}

			public override PopupProgress GetPopupProgress()
			{
				return new PopupProgress();
			}
		}

		/// <summary>
		/// Holds the real config while Disable has swapped in DisabledConfig; null means not
		/// disabled.
		/// </summary>
		new private IConfig stashedConfig;
		private readonly Discount discount;
		private Behavior behavior;
		public const int LivesCount = 2;

		public override string DataTrackingName => "trial_lives_booster";

		/// <summary>
		/// The window depends on the player type: the config window for old players, the new-player
		/// window for new ones.
		/// </summary>
		public override UnlockRange UnlockRange => behavior.ActivationBehavior.UnlockRange;

		public override bool IsAssetsAvailable()
		{
			var bundle = DLCBundles.TrialLifeLifter;
			return bundle.Installed && bundle.Attached;
		}

		public override bool IsEnabled()
		{
			return behavior.IsEnabled;
		}

		public TrialLifeLifter()
		{
			// Config must be set before the stub behavior is built, because the player type check
			// reads Config.NewPlayerTimeStamp.
			Config = DefaultConfig.Instance;
			discount = new Discount(this);
			behavior = Behavior.BehaviorBuilder.GetStubBehavior(this);
		}

		public override IEnumerator<object> Init()
		{
			// Once the product is owned, Init does nothing, so the event neither activates nor
			// completes.
			if (The.Progress.IsLifeLifterPurchased())
			{
				yield break;
			}

			// No stored range and enabled: per-run progress is reset, behaviors are rebuilt and
			// activation is tried. A success delays the badge so its introduction can run.
			if (!Progress.UnlockRange.HasValue && behavior.IsEnabled)
			{
				Reset();
				SetupBehavior();
				if (behavior.TryActivate())
				{
					Progress.DelayBadgeAppearance = true;
				}
			}
			else
			{
				if (Progress.UnlockRange.HasValue)
				{
					// An existing range is re-cut to Begin plus the current TrialOfferDuration, so
					// a duration change also applies to a running trial. Begin 09:00 with 2 days
					// cut to 1 day ends the trial at 09:00 the next day.
					Progress.UnlockRange = new UnlockRange
					{
						Begin = Progress.UnlockRange.Value.Begin,
						End = Progress.UnlockRange.Value.Begin+Config.TrialOfferDuration
					};
				}

				// Without a pending introduction the badge may appear at once.
				if (!Progress.IsRequestedIntroduction)
				{
					Progress.DelayBadgeAppearance = false;
				}

				SetupBehavior();
				TryComplete();
			}
		}

		public bool TryComplete()
		{
			return behavior.TryComplete();
		}

		private void SetupBehavior()
		{
			// Rebuilt from the current config and progress. FirstTimeAcceptedDate, set on first
			// acceptance, makes later builds pick the old-player path.
			behavior = new Behavior.BehaviorBuilder(this)
				.PlayerType(
					The.Progress.InitializedTimeStamp > Config.NewPlayerTimeStamp && !Progress.FirstTimeAcceptedDate.HasValue ? PlayerType.New : PlayerType.Old)
				.DiscountMode(Config.DiscountMode)
				.Build();
		}

		public void RefreshBehavior()
		{
			SetupBehavior();
		}

		private void AcceptOffer()
		{
			var now = TimeServer.GetTime();
			// The range runs from now for TrialOfferDuration; with a zero duration it is empty,
			// and in after-event mode only the sale window follows.
			Progress.UnlockRange = new UnlockRange
			{
				Begin = now,
				End = now + (Config.TrialOfferDuration)
			};

			// Lives are refilled to the maximum only when there is a real trial.
			if (Config.TrialOfferDuration.TotalSeconds > 0)
			{
				The.Progress.Lives = The.Progress.GetMaxLives();
			}

			// LastUnlockRange feeds the old-player check, so the same config window cannot
			// activate twice.
			Progress.LastUnlockRange = Progress.UnlockRange.Value;
			if (!Progress.FirstTimeAcceptedDate.HasValue)
			{
				Progress.FirstTimeAcceptedDate = now;
			}

			// ActivationHandled needs the range set above; it records it and flips the popup
			// strategy on the next build. The data is saved last so all changes persist together.
			behavior.ActivationHandled();
			RequestLivesAttractionAnimation();
			FireActivateEvent();
			The.ApplicationData.Save();
		}

		void FireActivateEvent()
		{
			var currentCity = The.Progress.GetCurrentCity();
			DataTracking.FireEvent(
				"economy",
				"timed_booster",
				"LLTrialActivate",
				"collect",
				(int) Config.TrialOfferDuration.TotalSeconds,
				new DataTracking.StandardStats(),
				new DataTracking.LocationStats(currentCity),
				new DataTracking.UserStats(),
				new DataTracking.BalanceStats(currentCity),
				new DataTracking.FlagStats(),
			    new DataTracking.ABTestStats(),
				new DataTracking.EventStats());
		}

		public bool IsRequestedBadgeIntroduction()
		{
			return Progress.IsRequestedIntroduction;
		}

		public void RequestLivesAttractionAnimation()
		{
			Progress.LivesAttractionAnimationRequested = true;
		}

		public bool HasFreeWoF()
		{
			// The free spin is offered only while the event is enabled and the config allows it.
			return IsEnabled() && Config.HasFreeWoF;
		}

		public bool HasLivesAttractionAnimationRequest()
		{
			// Lives attraction requests count only while the trial is active.
			return IsActive() && Progress.LivesAttractionAnimationRequested;
		}

		public void SatisfyBadgeIntroductionAnimationRequest()
		{
			behavior.BadgeBehavior.SatisfyIntroductionRequest();
		}

		public void SatisfyLivesAttractionAnimationRequest()
		{
			Progress.LivesAttractionAnimationRequested = false;
		}

		public void SatisfyPurchaseAnimationRequest()
		{
			The.Progress.LifeLifterPurchaseAnimationRequested = false;
		}

		public override bool IsActive()
		{
			var now = TimeServer.GetTime();
			// Active means not owned, enabled, not completed and now inside the stored range,
			// bounds included.
			if (!The.Progress.IsLifeLifterPurchased()
			    && IsEnabledAndNotCompleted()
			    && Progress.UnlockRange.HasValue)
			{
				return Progress.UnlockRange.Value.IsEffectiveInclusive(now);
			}

			return false;
		}

		/// <summary>
		/// Available means the trial or, in after-event mode, its sale window has not ended.
		/// Outside the range, now moves back by the sale window: End 10:00 with a 3 h sale is
		/// available at 12:00 (shifted 09:00) but not at 13:00 (shifted 10:00). Other cases fall
		/// back to IsActive.
		/// </summary>
		public bool IsOfferAvailable()
		{
			var now = TimeServer.GetTime();
			var offerEnd = now;
			var unlockRange = Progress.UnlockRange;
			if (!unlockRange.HasValue)
			{
				return false;
			}	

			if (OfferShouldBeAvailableWhenTrialEnds())
			{
				if (!unlockRange.Value.IsEffectiveInclusive(offerEnd))
				{
					offerEnd = offerEnd.Add(-Config.ExpirationSaleDuration);
				}
			}

			if (unlockRange.Value.End > offerEnd && unlockRange.Value.Begin <= now)
			{
				// The switch that counts depends on which activation path the current Behavior
				// uses.
				var enabled = Config.Enabled && behavior!.ActivationBehavior is OldPlayerBehavior;
				var enabledForNewPlayers = Config.EnabledForNewPlayers && behavior!.ActivationBehavior is NewPlayerActivationBehavior;
				return (enabled || enabledForNewPlayers) && !The.Progress.IsLifeLifterPurchased();
			}

			return IsActive();
		}

		public bool TryGetShopDeal(out ShopDeal deal)
		{
			if (!Progress.UnlockRange.HasValue)
			{
				deal = default(ShopDeal);
				return false;
			}

			// During-event deals cover exactly the trial range.
			if (Config.DiscountMode == Discount.DiscountMode.DuringEvent)
			{
				deal = new ShopDeal
				{
					PercentOff = Config.DiscountPercent,
					UnlockRange = Progress.UnlockRange,
				};
				return true;
			}

			if (Config.DiscountMode == Discount.DiscountMode.AfterEvent)
			{
				// After-event deals cover Begin to Begin plus the sale window: Begin 09:00 with a
				// 3 h sale gives 09:00 to 12:00.
				deal = new ShopDeal
				{
					PercentOff = Config.DiscountPercent,
					UnlockRange = new UnlockRange
					{
						Begin = Progress.UnlockRange.Value.Begin,
						End = Progress.UnlockRange.Value.Begin + (Config.ExpirationSaleDuration)
					}
				};
				return true;
			}

			deal = default(ShopDeal);
			return false;
		}

		public override bool IsCompleted()
		{
			return Progress.Completed;
		}

		public override bool NeedToShowExitConfirmation(Match.City city, int level = -1, int subLevel = -1, int tier = -1, bool turnMade = true)
		{
			return false;
		}

		public override bool ShouldBeInEventStats()
		{
			return false;
		}

		public bool IsRequiredHandleActivation => behavior.IsHandleActivationRequired;

		public bool ShouldDisplayDiscount()
		{
			// Null-safe, because the badge or the Behavior may be asked before they exist.
			return behavior?.BadgeBehavior?.ShouldDisplayDiscount() == true;
		}

		public bool OfferShouldBeAvailableWhenTrialEnds()
		{
			return Config.DiscountMode == Discount.DiscountMode.AfterEvent;
		}

		public override void PopulateEventData(Match.Analytics.StatisticsSchema.Data.EventData.Event data)
		{
		}

		protected override void Disable()
		{
			// Only the first Disable stores the real config, so repeated calls do not overwrite it
			// with DisabledConfig.
			if (stashedConfig == null)
			{
				stashedConfig = Config;
				Config = new DisabledConfig();
			}
		}

		protected override void UndoDisabling()
		{
			// Restores the stored config only when Disable actually swapped it.
			if (stashedConfig != null)
			{
				Config = stashedConfig;
				stashedConfig = null;
			}
		}

		bool IsPromoShouldShowCooledDown(DateTime now)
		{
			// No promo once owned, with no range, or after End.
			if (The.Progress.IsLifeLifterPurchased()
			    || !Progress.UnlockRange.HasValue
			    || Progress.UnlockRange.Value.End <= now)
			{
				return false;
			}

			// With a 1 h interval and the last show at 10:00, the popup may return from 11:00.
			// After Reset, LastTimeShown is the default value, so the check passes at once.
			return now - Progress.LastTimeShown >= Config.ShowPromoAfterTimePassed;
		}

		public override TimeSpan GetTimeLeft()
		{
			var progress = Progress;
			if (progress.UnlockRange.HasValue)
			{
				// Not clamped, so the value becomes negative once End has passed.
				return progress.UnlockRange.Value.End - TimeServer.GetTime();
			}

			return TimeSpan.Zero;
		}

		public bool TryGetDiscountData(out DiscountData data)
		{
			return discount.TryGetDiscountData(out data);
		}

		protected override string GetEventPath()
		{
			return "TrialLifeLifter";
		}

		bool IsEnabledAndNotCompleted()
		{
			return IsEnabled() && !IsCompleted();
		}

		/// <summary>
		/// Removes the regular product and every discount tier product from permanent purchases, so
		/// IsLifeLifterPurchased becomes false again.
		/// </summary>
		void ResetPurchase()
		{
			if (The.Progress.IsLifeLifterPurchased())
			{
				The.Progress.PermanentPurchases.Remove("AbilityLife");
				foreach (var id in Purchases.GetTrialLifeLifterDiscountIds())
				{
					The.Progress.PermanentPurchases.Remove(id);
				}
			}
		}

		/// <summary>
		/// Clears per-run state only; FirstTimeAcceptedDate, LastUnlockRange and
		/// LastActivatedUnlockRange stay, because they control whether the player can be activated
		/// again.
		/// </summary>
		void Reset()
		{
			var prog = Progress;
			prog.UnlockRange = null;
			prog.Completed = false;
			prog.LivesAttractionAnimationRequested = false;
			prog.TrialEndedUnlockRange = default(UnlockRange);
			prog.AfterEventDiscountEndedUnlockRange = default(UnlockRange);
			prog.TrialEndedHandled = false;
			prog.AfterEventDiscountEndedHandled = false;
			prog.LivesSpent = 0;
			prog.ShouldPlayFullPurchaseAni = false;
			prog.LastTimeShown = default(DateTime);
			prog.ActivationHandled = false;
			prog.PurchaseHandleRequested = false;
			prog.DelayBadgeAppearance = false;
			prog.IsRequestedIntroduction = false;
		}

		/// <summary>
		/// End of the trial while active, otherwise End plus the sale window when one exists;
		/// DateTime.MinValue when nothing applies.
		/// </summary>
		private DateTime GetDateTimeForCurrentEventEnd()
		{
			var date = DateTime.MinValue;
			if (Progress.UnlockRange.HasValue)
			{
				if (IsActive())
				{
					date = Progress.UnlockRange.Value.End;
				}
				else if (Config.ExpirationSaleDuration.TotalSeconds > 0)
				{
					date = Progress.UnlockRange.Value.End + (Config.ExpirationSaleDuration);
				}
			}

			return date;
		}

		public override void AddCheatSection(Menu menu)
		{
			var sec = menu.Section("TrialLifeLifter");
			sec.Item("Activate", () =>
			{
				Reset();
				// Reset runs before the cheat config is installed, so the next Init can activate
				// inside the cheat windows.
				Config = CheatConfig.Instance();
			});

			sec.Item("Reset", () =>
			{
				Reset();
				var progress = The.EventManager.TrialLifeLifter.Progress;
				progress.FirstTimeAcceptedDate = null;
				progress.LastUnlockRange = default(UnlockRange);
				progress.LastActivatedUnlockRange = default(UnlockRange);
				ResetPurchase();
				The.Progress.NumTransactions = 0;
			});

			sec.Item("Reset purchase", ResetPurchase);

			sec.Item("Roll time to the end of trial life lifter", () =>
			{
				if (!IsActive())
				{
					return;
				}

				// Moves the server clock forward by the gap to the current end; only while the
				// trial is active.
				TimeServer.AdvanceTimeCheat(GetDateTimeForCurrentEventEnd() - TimeServer.GetTime());
			});

			sec.Item("Roll time to 10s till the end", () =>
			{
				if (!IsActive())
				{
					return;
				}

				TimeServer.AdvanceTimeCheat(GetDateTimeForCurrentEventEnd() - TimeServer.GetTime() - TimeSpan.FromSeconds(10));
			});
			// The remaining items change CheatConfig values and appear only when it is the current
			// config.
			if (Config is not CheatConfig cConfig)
			{
				return;
			}

			sec.CheckBox("Free WoF", () => cConfig.HasFreeWoF, () => cConfig.HasFreeWoF = !cConfig.HasFreeWoF);
			sec.Item("Set WoF Tier", () =>
			{
				new TextInputDialog("WoF Tier", new Regex("\\d+"), "Positive integers only")
					.Closed += n => cConfig.WoFTier = int.Parse(n);
			});

			var submenu = sec.SubSection($"Mode (current: {Config.DiscountMode})");
			SetupModeSection(submenu, cConfig);

			submenu = sec.SubSection($"Activation (current: {behavior.ActivationCondition.GetType().Name})");
			SetupActivationSection(submenu, cConfig);

			TryGetDiscountData(out var data);
			submenu = sec.SubSection($"Discount mode (Current: {data.Discount}%)");
			SetupDiscountCohortSection(submenu, cConfig);
		}

		/// <summary>
		/// Each tier gets a percent 5 higher than the one before, starting at 10: with 3 ids the
		/// items are 10%, 15% and 20% for tiers 0, 1 and 2.
		/// </summary>
		private void SetupDiscountCohortSection(Section section, CheatConfig config)
		{
			var ids = Purchases.GetTrialLifeLifterDiscountIds();
			var discountPercent = 5;
			for (var index = 0; index < ids.Length; index++)
			{
				discountPercent += 5;
				// Copies taken in the loop give each menu lambda its own percent and tier instead
				// of the final loop values.
				var savedPercentOff = discountPercent;
				var savedId = index;
				section.Item($"Group {index} ({discountPercent}%)", () =>
				{
					config.DiscountPercent = savedPercentOff;
					config.DiscountTier = savedId;
				});
			}
		}

		/// <summary>
		/// The items shown depend on the current condition: switching to the other mode and setting
		/// the threshold of the mode in use. RefreshBehavior runs while the menu is built, not when
		/// an item is picked.
		/// </summary>
		private void SetupActivationSection(Section section, CheatConfig config)
		{
			if (behavior.ActivationCondition is not LivesLeftActivationCondition)
			{
				section.Item("Enable lives spent mode", () =>
				{
					config.ActivateWhenLivesLeft = -1;
					config.ActivateWhenLivesSpent = 3;
				});
				
				section.Item($"Set lives should be spent (current: {config.ActivateWhenLivesSpent})", () =>
				{
					new TextInputDialog("Lives to spend", new Regex("\\d+"), "Positive integers only")
						.Closed += n => config.ActivateWhenLivesSpent = int.Parse(n);
				});
				
				The.EventManager.TrialLifeLifter.RefreshBehavior();
			}

			if (behavior.ActivationCondition is not LivesSpentActivationCondition)
			{
				section.Item("Enable lives left mode", () =>
				{
					config.ActivateWhenLivesLeft = 3;
					config.ActivateWhenLivesSpent = -1;
				});
				
				section.Item($"Set lives should left (current: {config.ActivateWhenLivesLeft})", () =>
				{
					new TextInputDialog("Lives left", new Regex("\\d+"), "Positive integers only")
						.Closed += n => config.ActivateWhenLivesLeft = int.Parse(n);
				});
				
				The.EventManager.TrialLifeLifter.RefreshBehavior();
			}
		}

		/// <summary>
		/// Each item sets the mode together with matching trial and sale durations; only the
		/// no-trial one-time offer rebuilds behaviors right away.
		/// </summary>
		private void SetupModeSection(Section section, CheatConfig config)
		{
			section.Item("No discount", () =>
			{
				config.DiscountMode = Discount.DiscountMode.None;
				config.TrialOfferDuration = TimeSpan.FromDays(2);
				config.ExpirationSaleDuration = TimeSpan.FromHours(3);
			});
			section.Item("During event", () =>
			{
				config.DiscountMode = Discount.DiscountMode.DuringEvent;
				config.TrialOfferDuration = TimeSpan.FromDays(2);
				config.ExpirationSaleDuration = TimeSpan.FromHours(3);
			});
			section.Item("After event", () =>
			{
				config.DiscountMode = Discount.DiscountMode.AfterEvent;
				config.TrialOfferDuration = TimeSpan.FromDays(2);
				config.ExpirationSaleDuration = TimeSpan.FromHours(3);
			});
			section.Item("After event, one time-offer", () =>
			{
				config.DiscountMode = Discount.DiscountMode.AfterEvent;
				config.TrialOfferDuration = TimeSpan.FromDays(2);
				config.ExpirationSaleDuration = TimeSpan.Zero;
			});
			section.Item("No trial, one-time offer", () =>
			{
				config.DiscountMode = Discount.DiscountMode.AfterEvent;
				config.TrialOfferDuration = TimeSpan.Zero;
				config.ExpirationSaleDuration = TimeSpan.Zero;
				The.EventManager.TrialLifeLifter.RefreshBehavior();
			});
			section.Item("No trial, 1h offer", () =>
			{
				config.DiscountMode = Discount.DiscountMode.AfterEvent;
				config.TrialOfferDuration = TimeSpan.Zero;
				config.ExpirationSaleDuration = TimeSpan.FromHours(1);
			});
		}

		/// <summary>
		/// Settable so Disable, UndoDisabling and the cheat menu can swap the whole config object.
		/// </summary>
		public IConfig Config { get; set; }

		public Progress Progress => The.Progress.Progress;

		protected override void FillDebugOverlay(Action<string> writeLine)
		{
			if (Progress == null)
			{
				return;
			}

			var now = TimeServer.GetTime();
			writeLine.Invoke("Enabled: " + Config.Enabled);
			writeLine.Invoke("Enabled for new players: " + Config.EnabledForNewPlayers);
			writeLine.Invoke("New player: " + (behavior!.ActivationBehavior is NewPlayerActivationBehavior));
			writeLine.Invoke("UnlockRange: " + Progress.UnlockRange);
			// Goes negative once the popup interval has already passed.
			writeLine.Invoke("Time until next popup: " + Toolbox.GetFormattedTime(Config.ShowPromoAfterTimePassed - (now - Progress.LastTimeShown), true, false, false));
			var levels = Config.MinLevelsCompleted;
			var current = The.Progress.TotalLevelsCompletedInFlow;
			writeLine.Invoke($"Min Levels Completed: {current} (need: {levels})");
			writeLine.Invoke("Discount mode: " + Config.DiscountMode);
			writeLine.Invoke("Discount tier (in config): " + Config.DiscountTier);
			DiscountData data;
			TryGetDiscountData(out data);
			if (data.IsValid())
			{
				writeLine.Invoke("Has discount: true");
				writeLine.Invoke($"Discount: {data.Discount}%");
				writeLine.Invoke("Discount product id: " + data.ProductId);
			}
			else
			{
				writeLine.Invoke("Has discount: false");
			}

			if (Progress.FirstTimeAcceptedDate.HasValue) 
			{
				var timeLeft = now - Progress.FirstTimeAcceptedDate.Value;
				writeLine.Invoke("Time since first trial accepted: "
				+ $"{timeLeft.Days}d {timeLeft.Hours}h {timeLeft.Minutes}m {timeLeft.Seconds}s");
			}

			if (Config.HasFreeWoF)
			{
				writeLine.Invoke($"WoF tier: {Config.WoFTier}");
			}

			writeLine.Invoke("Special condition: " + behavior.ActivationCondition.GetType().Name);
			writeLine.Invoke($"Lives spent: {Progress.LivesSpent} / need: {Config.ActivateWhenLivesSpent}");
			writeLine.Invoke($"Lives left: {The.Progress.Lives} / need: {Config.ActivateWhenLivesLeft}");
			writeLine.Invoke($"Activate on next session: {Config.ActivateOnNextSession}");
		}
		
		/// <summary>
		/// Durations are TimeSpans; ActivateWhenLivesLeft and ActivateWhenLivesSpent use −1 to turn
		/// a condition off.
		/// </summary>
		public interface IConfig
		{
			bool Enabled { get; }
			bool EnabledForNewPlayers { get; }
			UnlockRange UnlockRange { get; }
			UnlockRange NewPlayerUnlockRange { get; }
			TimeSpan Cooldown { get; }
			TimeSpan TrialOfferDuration { get; }
			TimeSpan ExpirationSaleDuration { get; }
			bool HasFreeWoF { get; }
			int WoFTier { get; }
			int MinLevelsCompleted { get; }
			Discount.DiscountMode DiscountMode { get; }
			DateTime NewPlayerTimeStamp { get; }
			int ActivateWhenLivesLeft { get; }
			int ActivateWhenLivesSpent { get; }
			bool ActivateOnNextSession { get; }
			int DiscountPercent { get; }
			int DiscountTier { get; }
			TimeSpan LastChanceExpirationDuration { get; }
			TimeSpan FlashBadgeWhenTimeLeft { get; }
			TimeSpan ShowPromoAfterTimePassed { get; }
		}
		/// <summary>
		/// Popup strategy; ShowTask must run onClose when its dialog closes.
		/// </summary>
		public interface IPopupBehavior
		{
			bool ShouldShow(DateTime now);
			IEnumerator<object> ShowTask(System.Action onClose);
		}
	}
}
