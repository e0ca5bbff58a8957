/*
 * Plays map-flow events for decorative events, their lite variant, the live-ops lite promo,
 * extra-lives effects and the trial life lifter. Each event class pairs a ShouldShow check against
 * saved progress or event state with a PlayEventTask coroutine. That coroutine yields nested tasks
 * that scroll to a badge, show a tutorial, popup or animation, and then record progress. Several
 * classes also override CanShow so they wait until a city map is idle: kbBuildAnims is zero, no
 * resource drop is running and the first-time animation is not showing. State is shared through
 * The.Progress, The.EventManager and The.ApplicationData. Several events set a flag that their own
 * ShouldShow tests, so they do not fire again.
 */
using System;
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Sam;
using Match.DecorativeEvents;
using Match.DecorativeEventsLite;
using Match.ExtraLives;
using Match.BuildYourIsland.TicketMania;
using Match.Tutorial;
using System.Linq;


namespace Match.ScreensAndDialogs.Map
{
	public partial class Map
	{
		/// <summary>
		/// Scrolls the map to the decorative event badge, shows a tutorial bubble pointing at it,
		/// and then marks the city-map badge tutorial as shown.
		/// </summary>
		public class ShowDecorativeEventDialog : MapFlowEvent<Map>
		{
			public override IEnumerator<object> PlayEventTask(Map map)
			{
				var decorativeEvent = The.EventManager.DecorativeEvent;
				var badge = map.badgeManager.GetFirstBadgeOfType<DecorativeEvent.Badge>();

				if (badge == null) {
					yield break;
				}

				// Input is restricted to the badge for the whole tutorial; the DerestrictScope
				// call at the end releases it.
				badge.Root.Input.RestrictScope();

				// The map root is locked only while scrolling. Disposing the frame after
				// ScrollToTask finishes releases the lock before the tutorial appears.
				using (new LockingFrame(map.Root)) {
					yield return map.badgeManager.ScrollToTask(badge);
				}

				// Once the main event tutorial has been seen, the bubble uses Auto close mode;
				// before that it waits for a click-through.
				var tutorialCloseMode = TutorialType.DecorativeEventMainTutorial.IsShown() ?
					TutorialCloseMode.Auto :
					TutorialCloseMode.ClickThrough;
				// CalcTargetPoints is a lambda, so the target is recomputed from the badge's
				// StickerGreenGroup child, and UpdateHighlightEveryFrame asks for that
				// recomputation every frame.
				var tutorialConfig = new TutorialInfo {
					Text = decorativeEvent.GetBadgeOnMapTutorialMessage(),
					Highlight = TutorialHighlight.None,
					CalcTargetPoints = () => { return new[] { badge.Root["StickerGreenGroup"].CalcPositionInSpaceOf(The.World) }; },
					CloseMode = tutorialCloseMode,
					Accent = TutorialAccent.Badge,
					ForceInputSource = map.Root,
					UpdateHighlightEveryFrame = true
				};

				var tutorial = map.ShowTutorialScene(
					tutorialConfig, skin: decorativeEvent.GetSamSkin(The.Progress.DecorativeEventData.CurrentProgress.EventName));

				// The same closer is attached both to the badge hiding and to a click on the
				// badge, so either one dismisses the tutorial.
				Action tutorialCloser = () => { tutorial?.Close(); };
				badge.OnHide += tutorialCloser;
				badge.Root.Clicked += tutorialCloser;

				// Badge manager scrolling stays locked until the tutorial dialog has disappeared.
				using (new BadgeManagerScrollLocker(map.badgeManager)) {
					yield return tutorial.Dialog.WaitForDisappear();
				}
				// ShouldShow tests this flag, so once it is set the event returns false on every
				// later check.
				TutorialType.DecorativeEventCityMapBadge.SetAsShown();

				// Root is null-checked here because it may be gone by the time the tutorial
				// closes.
				badge.Root?.Input.DerestrictScope();
			}

			/// <summary>
			/// Returns true only when the event is available on this city, progress exists, neither
			/// the event dialog nor the promo has been seen, the badge tutorial is unshown and the
			/// event is active. Any one failing condition returns false.
			/// </summary>
			public override bool ShouldShow(Map map)
			{
				var progress = The.Progress.DecorativeEventData.CurrentProgress;
				var decorativeEvent = The.EventManager.DecorativeEvent;
				if (!DecorativeEvent.IsAvailableOnCityMap(map.city) ||
					progress == null ||
					progress.EventDialogSeen ||
					progress.EventPromoShown ||
					TutorialType.DecorativeEventCityMapBadge.IsShown() ||
					!decorativeEvent.IsActive()) {

					return false;
				}

				return true;
			}

			/// <summary>
			/// Adds the map-idle conditions to the base check.
			/// </summary>
			public override bool CanShow(Map map)
			{
				return base.CanShow(map) &&
					map.kbBuildAnims == 0 &&
					!map.resDropping &&
					!map.showingFirstTimeSeeKBAnimation;
			}
		}

		// DecorativeEventLite
		public class DecorativeEventLiteEnded<T> : MapFlowEvent<T> where T : IMapInternals
		{
			public override bool ShowOnce => false;

			/// <summary>
			/// The popup is built once per event instance for the lite event. ShouldShow and
			/// PlayEventTask both use it.
			/// </summary>
			private readonly DecorativeEventLite.DecorativeEventLiteEndedPopup popup;

			public DecorativeEventLiteEnded()
			{
				popup = new DecorativeEventLite.DecorativeEventLiteEndedPopup(The.EventManager.DecorativeEventLite);
			}

			public override IEnumerator<object> PlayEventTask(T map)
			{
				yield return popup.ShowTask();
			}

			/// <summary>
			/// On a city Map where the lite event is unavailable this returns false; other map
			/// types skip that test. Otherwise it requires existing progress, an end message not
			/// yet shown, and the popup's own check at the current server time.
			/// </summary>
			public override bool ShouldShow(T map)
			{
				var progress = The.Progress.DecorativeEventLiteData.CurrentProgress;

				if (map is Map cityMap && !DecorativeEventLite.IsAvailableOnCityMap(cityMap.city)) {
					return false;
				}

				return progress != null && !progress.EndMessageShown && popup.ShouldShow(false, TimeServer.GetTime(), true);
			}
			public override bool CanShow(T map)
			{
				if (!base.CanShow(map)) {
					return false;
				}
				// Only a city Map has the idle fields, so any other IMapInternals passes once the
				// base check does.
				if (map is Map cityMap) {
					return cityMap.kbBuildAnims == 0 &&
						!cityMap.resDropping &&
						!cityMap.showingFirstTimeSeeKBAnimation;
				}
				return true;
			}
		}

		/// <summary>
		/// Runs the lite badge's first-spot tutorial. Nothing plays when the map has no lite badge.
		/// </summary>
		public class DecorativeEventLiteFirstSpotTutorial : MapFlowEvent<Map>
		{
			public override IEnumerator<object> PlayEventTask(Map map)
			{
				var badge = map.badgeManager.GetFirstBadgeOfType<DecorativeEventLite.Badge>();
				if (badge != null) {
					// The scroll task is handed to the badge's monitoring task along with the map
					// root and badge manager, and that task is the one yielded.
					yield return badge.FirstSpotReadyToBuildTutorialMonitoringTask(map.badgeManager.ScrollToTask(badge), map.Root, map.badgeManager);
				}
			}

			public override bool ShouldShow(Map map)
			{
				return The.EventManager.DecorativeEventLite.ShouldShowFirstSpotTutorial() &&
					DecorativeEventLite.IsAvailableOnCityMap(map.city);
			}

			public override bool CanShow(Map map)
			{
				return base.CanShow(map) &&
					map.kbBuildAnims == 0 &&
					!map.resDropping &&
					!map.showingFirstTimeSeeKBAnimation;
			}
		}

		/// <summary>
		/// Lite-event counterpart of ShowDecorativeEventDialog. It follows the same flow but uses
		/// the lite event, the lite main-tutorial check and the lite city-map badge flag.
		/// </summary>
		public class ShowDecorativeEventLiteDialog : MapFlowEvent<Map>
		{
			public override IEnumerator<object> PlayEventTask(Map map)
			{
				var decorativeEvent = The.EventManager.DecorativeEventLite;
				var badge = map.badgeManager.GetFirstBadgeOfType<DecorativeEventLite.Badge>();

				if (badge == null) {
					yield break;
				}

				badge.Root.Input.RestrictScope();

				using (new LockingFrame(map.Root)) {
					yield return map.badgeManager.ScrollToTask(badge);
				}

				var tutorialCloseMode = TutorialType.DecorativeEventLiteMainTutorial.IsShown() ?
					TutorialCloseMode.Auto :
					TutorialCloseMode.ClickThrough;
				var tutorialConfig = new TutorialInfo {
					Text = decorativeEvent.GetBadgeOnMapTutorialMessage(),
					Highlight = TutorialHighlight.None,
					CalcTargetPoints = () => { return new[] { badge.Root["StickerGreenGroup"].CalcPositionInSpaceOf(The.World) }; },
					CloseMode = tutorialCloseMode,
					Accent = TutorialAccent.Badge,
					ForceInputSource = map.Root,
					UpdateHighlightEveryFrame = true
				};

				var tutorial = map.ShowTutorialScene(
					tutorialConfig, skin: decorativeEvent.GetSamSkin(The.Progress.DecorativeEventLiteData.CurrentProgress.EventName));

				Action tutorialCloser = () => { tutorial?.Close(); };
				badge.OnHide += tutorialCloser;
				badge.Root.Clicked += tutorialCloser;

				using (new BadgeManagerScrollLocker(map.badgeManager)) {
					yield return tutorial.Dialog.WaitForDisappear();
				}
				TutorialType.DecorativeEventLiteCityMapBadge.SetAsShown();

				badge.Root?.Input.DerestrictScope();
			}

			public override bool ShouldShow(Map map)
			{
				var progress = The.Progress.DecorativeEventLiteData.CurrentProgress;
				var decorativeEvent = The.EventManager.DecorativeEventLite;
				if (!DecorativeEventLite.IsAvailableOnCityMap(map.city) ||
					progress == null ||
					progress.EventDialogSeen ||
					progress.EventPromoShown ||
					TutorialType.DecorativeEventLiteCityMapBadge.IsShown() ||
					!decorativeEvent.IsActive()) {

					return false;
				}

				return true;
			}

			public override bool CanShow(Map map)
			{
				return base.CanShow(map) &&
					map.kbBuildAnims == 0 &&
					!map.resDropping &&
					!map.showingFirstTimeSeeKBAnimation;
			}
		}

		/// <summary>
		/// Scrolls to the lite badge, points at it with a click-through tutorial, and then records
		/// the current spot as seen.
		/// </summary>
		public class DecorativeEventLiteAttentionTutorial : MapFlowEvent<Map>
		{
			public override IEnumerator<object> PlayEventTask(Map map)
			{
				var decorativeEventBadge = map.badgeManager.GetFirstBadgeOfType<DecorativeEventLite.Badge>();
				if (decorativeEventBadge == null) {
					yield break;
				}

				yield return map.badgeManager.ScrollToTask(decorativeEventBadge);

				var decorativeEventLite = The.EventManager.DecorativeEventLite;
				var progress = The.Progress.DecorativeEventLiteData.CurrentProgress;
				// The spot index is read before the tutorial shows, so the spot recorded is the
				// one that was current when the tutorial started.
				var currentSpot = decorativeEventLite.GetCurrentSpotIndex(progress);
				var tutorialConfig = new TutorialInfo {
					CalcTargetPoint = () => { return decorativeEventBadge.Root["StickerGreenGroup"].CalcCenterInSpaceOf(The.World); },
					Accent = TutorialAccent.Badge,
					Text = decorativeEventLite.GetAttentionTutorialMessage(),
					CloseMode = TutorialCloseMode.ClickThrough
				};
				var scene = map.ShowTutorialScene(tutorialConfig);
				// CloseMode is set to ClickThrough just above, so this branch always waits for the
				// click.
				if (tutorialConfig.CloseMode == TutorialCloseMode.ClickThrough) {
					yield return scene.WaitClickThrough();
				}
				// Adding the spot to SeenAttentionSpots records that this spot's attention
				// tutorial has played.
				progress.SeenAttentionSpots.Add(currentSpot);
			}

			public override bool ShouldShow(Map map)
			{
				return The.EventManager.DecorativeEventLite.ShouldShowAttentionTutorial() &&
					DecorativeEventLite.IsAvailableOnCityMap(map.city);
			}
		}

		/// <summary>
		/// Points at the lite badge with a non-blocking tutorial and limits input to the badge's
		/// BtnEvent button until that button is tapped.
		/// </summary>
		public class DecorativeEventLiteEnoughResToCompleteTutorial : MapFlowEvent<Map>
		{
			public override IEnumerator<object> PlayEventTask(Map map)
			{
				var decorativeEventBadge = map.badgeManager.GetFirstBadgeOfType<DecorativeEventLite.Badge>();
				if (decorativeEventBadge == null) {
					yield break;
				}

				yield return map.badgeManager.ScrollToTask(decorativeEventBadge);

				var tutorialConfig = new TutorialInfo {
					CalcTargetPoint = () => { return decorativeEventBadge.Root["StickerGreenGroup"].CalcCenterInSpaceOf(The.World); },
					Accent = TutorialAccent.Badge,
					CloseMode = TutorialCloseMode.ManualNonBlocking,
					Text = "[30708]Wow! You've collected enough to finish the picture! Tap on the badge"
				};

				var tutorialDialog = map.ShowTutorialScene(tutorialConfig);
				var btn = decorativeEventBadge.Root["BtnEvent"];

				// On the first tap this releases the input restriction, closes the tutorial and
				// unsubscribes itself, so later taps do not run it again.
				void DecreaseTutorialMonitor()
				{
					btn.Input.DerestrictScope();
					tutorialDialog?.Close();
					btn.Clicked -= DecreaseTutorialMonitor;
				}

				btn.Clicked += DecreaseTutorialMonitor;
				btn.Input.RestrictScope();

				// The flag is set and a save is scheduled before the wait below, so the flag is
				// recorded even while the tutorial is still open.
				The.Progress.DecorativeEventLiteData.CurrentProgress.EnoughResTutorialShown = true;
				The.ApplicationData.SaveOnNextFrame();

				// The task ends only when the dialog closes, which the button handler above
				// triggers.
				yield return tutorialDialog.Dialog.WaitTillClosed();
			}

			public override bool ShouldShow(Map map)
			{
				return The.EventManager.DecorativeEventLite.ShouldShowEnoughResToCompleteTutorial() &&
					DecorativeEventLite.IsAvailableOnCityMap(map.city);
			}
		}

		/// <summary>
		/// Shows the live-ops lite promo after a one-second input-locked pause, and then starts the
		/// lives attraction animation.
		/// </summary>
		public class LiveOpsLiteBeganEvent : MapFlowEvent<Map>
		{
			/// <summary>
			/// Set when playback starts; ShouldShow returns false from then on for this instance.
			/// </summary>
			private bool shown;

			public override bool ShowOnce => false;

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				// Receives the promo dialog from ShowPromoDialogTask, so the attraction animation
				// can tell when that dialog has closed.
				var promoDialogTaskResult = new TaskResult<Dialog>();
				shown = true;
				// Yielding 1f waits about one second while input is locked.
				using (new LockingFrame()) {
					yield return 1f;
				}
				// The callback adds the attraction animation to the map root's tasks instead of
				// yielding it, so the animation runs alongside. Its condition stays false until
				// the dialog result is set and closed.
				yield return The.EventManager.LiveOpsLite.ShowPromoDialogTask(map.Root, promoDialogTaskResult, () => {
					map.Root.Tasks.Add(map.livesComponent.ShowLiveOpsLiteAttractionAnimationTask(() => {
						return promoDialogTaskResult.Value != null && promoDialogTaskResult.Value.IsClosed;
					}));
				});
			}

			public override bool ShouldShow(Map map) => !shown && map.liveOpsLiteBegan;
		}

		// ExtraLives
		public abstract class ExtraLivesEvent<T> : MapFlowEvent<T> where T : IMapInternals
		{
			protected ExtraLives.ExtraLives @event;

			public ExtraLivesEvent(ExtraLives.ExtraLives @event)
			{
				this.@event = @event;
			}

			/// <summary>
			/// Two events are equal only when the base comparison holds and both wrap the same
			/// ExtraLives instance.
			/// </summary>
			public override bool Equals(object obj)
			{
				return base.Equals(obj) && ((ExtraLivesEvent<T>)obj).@event == @event;
			}

			/// <summary>
			/// Combines the base hash with the wrapped event, matching the fields that Equals
			/// compares.
			/// </summary>
			public override int GetHashCode()
			{
				return HashCode.Combine(base.GetHashCode(), @event);
			}
		}

		/// <summary>
		/// Plays the badge prolongation animation when the extra-lives event has a pending
		/// Prolongation attraction request.
		/// </summary>
		public class ExtraLivesProlongationEvent<T> : ExtraLivesEvent<T> where T : IMapInternals
		{
			public ExtraLivesProlongationEvent(ExtraLives.ExtraLives @event) : base(@event) { }

			public override bool ShowOnce => false;

			public override IEnumerator<object> PlayEventTask(T map)
			{
				// The condition is rechecked so that nothing plays if the request is gone by the
				// time the task runs.
				if (!ShouldShow(map)) {
					yield break;
				}

				if (map.HasBadgeManager) {
					// First throws if no extra-lives badge for this event is on the map.
					var badge = map.BadgeManager.Badges.OfType<ExtraLives.Badge>().First(b => b.@event == @event);

					// Waits until no badges are hiding, then one more frame, and then updates the
					// manager with the current frame delta before scrolling.
					yield return Task.WaitWhile(map.BadgeManager.HasHiddingBadges);
					yield return null;
					map.BadgeManager.Update(Task.Current.Delta);
					yield return map.BadgeManager.ScrollToTask(badge);

					// The pending bonus time goes to the badge before the animation. The animation
					// receives SatisfyUserAttractionRequest as its callback.
					badge.PrepareToProlongation(@event.PendingBadgeTimerBonusTime);
					yield return badge.ShowProlongationAnimationTask(@event.SatisfyUserAttractionRequest);
				} else {
					// Without a badge manager the request is satisfied directly and no animation
					// plays.
					@event.SatisfyUserAttractionRequest();
				}

				// Both branches reach this save, so the satisfied request is persisted either way.
				The.ApplicationData.Save();
			}

			public override bool ShouldShow(T map)
			{
				return @event.TryGetUserAttractionRequest(out var userAttractionAnimation) &&
					userAttractionAnimation == UserAttractionAnimation.Prolongation;
			}
		}

		/// <summary>
		/// Plays the extra-lives first-apply animation while a first-apply request is pending.
		/// </summary>
		public class ExtraLivesFirstApplyEvent<T> : ExtraLivesEvent<T> where T : IMapInternals
		{
			public ExtraLivesFirstApplyEvent(ExtraLives.ExtraLives @event) : base(@event) { }

			public override bool ShowOnce => false;

			public override IEnumerator<object> PlayEventTask(T map)
			{
				if (ShouldShow(map)) {
					// Only a map that is also a Dialog can play this. Any other map ends here
					// without satisfying the request.
					if (map is not Dialog dialog) {
						yield break;
					}

					// The dialog root stays locked through the optional badge introduction and the
					// lives animation.
					using (new LockingFrame(dialog.Root)) {
						if (map.HasBadgeManager) {
							var badge = map.BadgeManager.Badges.OfType<ExtraLives.Badge>().First(b => b.@event == @event);

							yield return map.BadgeManager.ShowExtraLivesBadgeFirstTimeTask(badge);
						}

						// SatisfyUserAttractionRequest is the callback of the lives animation, so
						// the request is satisfied through it.
						yield return map.LivesComponent.ShowExtraLivesAttractionAnimationTask(@event, @event.SatisfyUserAttractionRequest);
					}

					The.ApplicationData.Save();
				}
			}

			public override bool ShouldShow(T map) => @event.HasFirstApplyRequest();
		}

		public class ExtraLivesShopReopenEvent<T> : ExtraLivesEvent<T> where T : IMapInternals
		{
			public ExtraLivesShopReopenEvent(ExtraLives.ExtraLives @event) : base(@event) { }

			public override bool ShowOnce => false;

			public override IEnumerator<object> PlayEventTask(T mapInternals)
			{
				// Opens the Upgrades shop page and clears the reopen request immediately, without
				// waiting for the shop.
				mapInternals.OpenStore(ShopPages.Upgrades);
				@event.SatisfyShopReopenRequest();

				yield break;
			}

			public override bool ShouldShow(T mapInternals) => @event.HasShopReopenRequest();
		}

		public class ExtraLivesEndingEvent<T> : ExtraLivesEvent<T> where T : IMapInternals
		{
			private bool wasActive;

			public ExtraLivesEndingEvent(ExtraLives.ExtraLives @event) : base(@event)
			{
				// The initial state is captured at construction, so an effect that is already
				// inactive then never fires.
				this.wasActive = @event.IsLifeEffectActive();
			}

			public override bool ShowOnce => false;

			public override IEnumerator<object> PlayEventTask(T map)
			{
				// The decrease animation runs only when lives are limited.
				if (The.Progress.LimitLives()) {
					map.LivesComponent.RunLiveDecreaseAnimation();
				}

				yield break;
			}

			/// <summary>
			/// Each call updates the stored state. With wasActive true, a call that sees the effect
			/// inactive returns true and stores false. The next call then returns false until the
			/// effect turns on and off again.
			/// </summary>
			public override bool ShouldShow(T map)
			{
				bool isActive = @event.IsLifeEffectActive();
				bool shouldShow = wasActive && !isActive;
				wasActive = isActive;

				return shouldShow;
			}
		}

		// TrialLifeLifter
		public class TrialLifeLifterPromoEvent : MapFlowEvent<Map>
		{
			private readonly TrialLifeLifter.TrialLifeLifter @event;
			/// <summary>
			/// Built once with this event and a null second argument; ShouldShow and PlayEventTask
			/// share the same popup.
			/// </summary>
			private readonly TrialLifeLifter.TrialLifeLifter.Popup popup;

			public TrialLifeLifterPromoEvent()
			{
				@event = The.EventManager.TrialLifeLifter;
				popup = new TrialLifeLifter.TrialLifeLifter.Popup(@event, null);
			}

			public override bool ShouldShow(Map map)
			{
				// Also requires a trial offer duration above zero, so a zero-length config never
				// shows the promo.
				return popup.ShouldShow(false, TimeServer.GetTime(), true) &&
					@event.Config.TrialOfferDuration.TotalSeconds > 0;
			}

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				// LastTimeShown is stamped with server time before the popup opens.
				@event.Progress.LastTimeShown = TimeServer.GetTime();

				yield return popup.ShowTask();
			}
		}

		/// <summary>
		/// Plays any pending lives attraction animation and badge introduction for the trial life
		/// lifter, after clearing both requests.
		/// </summary>
		public class TrialLifeLifterAttractAnimationEvent : MapFlowEvent<Map>
		{
			private readonly TrialLifeLifter.TrialLifeLifter @event;

			public TrialLifeLifterAttractAnimationEvent()
			{
				@event = The.EventManager.TrialLifeLifter;
			}

			public override bool ShowOnce => false;

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				if (The.Progress.LimitLives()) {
					map.livesComponent.LivesChanged();
					The.EventManager.TrialLifeLifter.RefreshBehavior();
				}

				// Both requests are read before they are cleared and saved, so each branch below
				// uses the value from before playback.
				bool shopShowRequested = @event.HasLivesAttractionAnimationRequest();
				bool badgeIntroductionRequested = @event.IsRequestedBadgeIntroduction();

				@event.SatisfyLivesAttractionAnimationRequest();
				@event.SatisfyBadgeIntroductionAnimationRequest();
				The.ApplicationData.Save();

				if (shopShowRequested) {
					yield return map.livesComponent.ShowTrialLifeLifterAttractionAnimationTask();
				}

				var badge = map.badgeManager.GetFirstBadgeOfType<TrialLifeLifter.TrialLifeLifter.Badge>();
				if (badgeIntroductionRequested) {
					// Maps with a badge manager play the introduction under a world lock; other
					// maps call the badge's no-manager introduction.
					if (map.HasBadgeManager) {
						using (new LockingFrame(The.World)) {
							yield return badge.IntroduceTask(map.badgeManager);
						}
					} else {
						badge.IntroduceOnMapsWithoutBadges();
					}
				}
			}

			/// <summary>
			/// Shows when either request is pending; each request is played separately.
			/// </summary>
			public override bool ShouldShow(Map map) => @event.HasLivesAttractionAnimationRequest() || @event.IsRequestedBadgeIntroduction();
		}

		/// <summary>
		/// Shows the trial-ended dialog and, unless the life lifter has been bought by then,
		/// finishes the trial.
		/// </summary>
		public class TrialLifeLifterEndingEvent : MapFlowEvent<Map>
		{
			private readonly TrialLifeLifter.TrialLifeLifter @event;
			private bool fired;
			public override bool ShowOnce => false;

			public TrialLifeLifterEndingEvent()
			{
				@event = The.EventManager.TrialLifeLifter;
			}

			private IEnumerator<object> FinishTrial(Map map, TrialLifeLifter.TrialLifeLifter.Badge badge)
			{
				// TrialEndedHandled is set first, so ShouldShow returns false even while the
				// animations below are still running.
				@event.Progress.TrialEndedHandled = true;
				@event.RefreshBehavior();

				using (new LockingFrame(map.Root)) {
					// With an after-event discount and a sale duration above zero, a shown badge
					// is hidden and then lives drop, while a hidden badge is introduced instead.
					// Every other config plays only the lives decrease.
					if (@event.Config.DiscountMode == TrialLifeLifter.TrialLifeLifter.Discount.DiscountMode.AfterEvent &&
						@event.Config.ExpirationSaleDuration.TotalSeconds > 0) {

						if (badge.Shown) {
							yield return badge.Root.RunAnimation("Hide");
							yield return map.livesComponent.RunLiveDecreaseTrialAnimation();
						} else if (map.HasBadgeManager) {
							yield return badge.IntroduceTask(map.badgeManager);
						} else {
							badge.IntroduceOnMapsWithoutBadges();
						}
					} else {
						yield return map.livesComponent.RunLiveDecreaseTrialAnimation();
					}

					// Otherwize if badge is shown for a long time, then it jumps when it should be hiden
					if (badge.Shown && @event.Config.DiscountMode == TrialLifeLifter.TrialLifeLifter.Discount.DiscountMode.AfterEvent) {
						badge.RefreshDiscountBadge();
					}
					The.ApplicationData.Save();
				}
			}

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				// Set before anything else, so ShouldShow is false while this task runs.
				fired = true;
				var badge = map.badgeManager.GetFirstBadgeOfType<TrialLifeLifter.TrialLifeLifter.Badge>();
				@event.RefreshBehavior();
				@event.Progress.LastTimeShown = TimeServer.GetTime();
				// Picks ExpirationDialog when the discount mode is not AfterEvent or the sale
				// duration is zero, and PurchaseDialog otherwise. For example, AfterEvent with a
				// 3600-second sale picks PurchaseDialog.
				var expirationDialog = @event.Config.DiscountMode != TrialLifeLifter.TrialLifeLifter.Discount.DiscountMode.AfterEvent ||
					 @event.Config.ExpirationSaleDuration.TotalSeconds == 0 ?
					 new TrialLifeLifter.TrialLifeLifter.ExpirationDialog() :
					 new TrialLifeLifter.TrialLifeLifter.PurchaseDialog(null);
				yield return expirationDialog.WaitForDisappear();
				// Waits until this map is the top dialog again before finishing.
				yield return Task.WaitWhile(() => map != Dialog.Top);
				// If the life lifter was bought, the trial is not finished here; only
				// PurchaseHandleRequested is set.
				if (!The.Progress.IsLifeLifterPurchased()) {
					yield return FinishTrial(map, badge);
				} else {
					@event.Progress.PurchaseHandleRequested = true;
				}
			}

			public override bool ShouldShow(Map map)
			{
				// Nothing shows without assets, once the trial end has been handled, or once this
				// instance has fired.
				if (!@event.IsAssetsAvailable() || @event.Progress.TrialEndedHandled || fired) {
					return false;
				}
				var now = TimeServer.GetTime();
				// Fires while the life lifter is unpurchased and now falls inside the trial-ended
				// window, with both ends inclusive.
				if (!The.Progress.IsLifeLifterPurchased() &&
					@event.Progress.TrialEndedUnlockRange.IsEffectiveInclusive(now)) {

					return true;
				}

				// Otherwise fires when an unlock range exists and has ended. For example, with End
				// at 100 and now at 100, the test 100 <= 100 passes.
				return @event.Progress.UnlockRange is UnlockRange unlockRange && unlockRange.End <= now;
			}
		}

		public partial class TrialLifeLifterDiscountEndingEvent : MapFlowEvent<Map>
		{
			/// <summary>
			/// Uses the shared TrialLifeLifter that is taken from the event manager in the
			/// constructor.
			/// </summary>
			private readonly TrialLifeLifter.TrialLifeLifter @event;
			private bool fired;
			public override bool ShowOnce => false;

			public TrialLifeLifterDiscountEndingEvent()
			{
				@event = The.EventManager.TrialLifeLifter;
			}
		}
	}
}
