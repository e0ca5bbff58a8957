/*
 * Drives the map badge for the decorative event. `InitInternal` rebuilds the badge from the
 * current progress: it loads the scene, binds the timer text and the balance counter, and sets the
 * click action that opens the event dialog. After that the badge switches between the "Shown" and
 * "EnoughRes" looks. Any pending collected items are left out of the first counter value and then
 * cleared, so a later `RefreshItemsCount` call can roll the counter up to the full balance.
 * `isEnoughRes` holds the last state shown, so the transition animations only play when that state
 * flips.
 */
using Lime;
using System;
using System.Collections.Generic;
using TravelMatch;
using static Match.Utility;
using TravelMatch.Types.Components;
using Match.Tutorial;

namespace Match.DecorativeEvents
{
    public partial class DecorativeEvent : Event, IClaimRewardsEvent
    {
        public partial class Badge : EventBadge<DecorativeEvent>
        {
            public static bool IsEnoughResForCompleteStageDecorativeEventTutorialShown;
            public static bool IsEnoughResForCompleteWholeDecorativeEventTutorialShown;
            /// <summary>
            /// Needed by ShouldShow, together with the event being enabled, active and not
            /// completed.
            /// </summary>
            public bool ShowAllowed { get; set; }
            private Widget timerText;
            private IMapInternals map;
            private Action onDialogOpened;
            private Action<Badge, bool> onDialogClosed;
            private ScoreUpdater collectedScoreUpdater;
            private DecorativeEventProgress progress;
            /// <summary>
            /// Last enough-resources state shown; RunEnoughResourcesAniIfNecessary compares against
            /// it so the transition animation plays only when the state changes.
            /// </summary>
            private bool isEnoughRes;

            private static string GetBadgeScenePath(DecorativeEventProgress progress)
            {
                return GetFolderPath(progress) + "/EventBadge";
            }

            public Badge(IMapInternals map, DecorativeEvent @event, Action onDialogOpened = null, Action<Badge, bool> onDialogClosed = null) : base(@event)
            {
                InitOnce = false;
                this.map = map;
                this.onDialogOpened = onDialogOpened;
                this.onDialogClosed = onDialogClosed;
            }

            protected override void OnClick()
            {
                onClick.Invoke();
            }

            protected override BadgeProgress BadgeProgress => @event.CurrentProgress?.BadgeProgress;

            protected override void InitInternal()
            {
                // Re-initialising unlinks the previous scene before a new one is loaded, so two
                // badge roots are never attached at once.
                if (Root != null)
                {
                    Root.Unlink();
                }
                progress = The.Progress.DecorativeEventData.CurrentProgress;
                // The scene path is built from the current progress's folder, so each progress can
                // load its own badge variant.
                Root = Node.Load<Widget>(GetBadgeScenePath(progress), null);
                Root.MinMaxSize = Root.Size;
                Root.Visible = false;
                timerText = Root["Timer"];
                // The click only queues OpenEventDialog on the world task list, so the dialog
                // opens as a task rather than inside the click handler.
                onClick = () => {
                    The.World.Tasks.Add(OpenEventDialog);
                };
                var balanceGroup = Root["ValueGroup"];
                var collectedScore = (balanceGroup["Value"]) as SimpleText;
                collectedScoreUpdater = new ScoreUpdater(collectedScore);
                var score = @event.GetCurrentBalance(progress);
                var collectedItemsToAdd = The.EventManager.DecorativeEvent.CollectedItemsToAdd;
                // The counter starts below the real balance by the pending amount. For example, a
                // balance of 50 with 8 pending starts the counter at 42, and the pending value is
                // then cleared.
                if (collectedItemsToAdd > 0)
                {
                    score -= collectedItemsToAdd;
                }
                The.EventManager.DecorativeEvent.CollectedItemsToAdd = 0;
                collectedScoreUpdater.ValueChanged += value => balanceGroup.Components.Get<CounterComponent>().SetCount(value, overflowMode: TextOverflowMode.Minify);
                collectedScoreUpdater.Set(score, true);
                Root.RunAnimation("Inactive", "Multiplier");
                // Uses the local copy of the pending amount, read before it was zeroed above.
                isEnoughRes = @event.IsEnoughResourcesToPurchase(progress, collectedItemsToAdd);
            }

            private IEnumerator<object> OpenEventDialog()
            {
                // onDialogOpened runs only after the yielded Show task finishes; onDialogClosed
                // receives this badge and whether the event was completed.
                yield return DecorativeEventDialog.Show(map, @event, null, eventCompleted =>
                {
                    onDialogClosed?.Invoke(this, eventCompleted);
                });
                onDialogOpened?.Invoke();
            }

            public override void Show()
            {
                base.Show();
                // When the show animation stops, the handler picks the idle animation from the
                // cached enough-resources state.
                Root.AnimationStopped += () => Root.RunAnimation(isEnoughRes ? "EnoughRes" : "Shown");
            }

            public override void ShowImmediately()
            {
                base.ShowImmediately();
                Root.RunAnimation(isEnoughRes ? "EnoughRes" : shownAni);
            }

            private void RunEnoughResourcesAniIfNecessary()
            {
                var isEnoughRes = @event.IsEnoughResourcesToPurchase(progress, The.EventManager.DecorativeEvent.CollectedItemsToAdd);
                // Nothing plays if the state is unchanged, so "ShowEnoughRes" and "EnoughResHide"
                // only run on a real flip.
                if (isEnoughRes == this.isEnoughRes) return;
                Root.RunAnimation(isEnoughRes ? "ShowEnoughRes" : "EnoughResHide");
                this.isEnoughRes = isEnoughRes;
            }

            public override bool ShouldHide()
            {
                // Asks to hide only while the badge is actually visible on screen.
                return Root.GloballyVisible && (!@event.IsEnabled() || !@event.IsActive() || @event.IsCompleted());
            }

            public override bool ShouldShow()
            {
                if (!@event.IsEnabled()) return false;
                return @event.IsActive() && !@event.IsCompleted() && ShowAllowed;
            }

            public override TimeSpan GetTimeLeft()
            {
                return @event.GetTimeLeft();
            }

            public override void Update(float delta)
            {
                var timeLeft = GetTimeLeft();
                // The countdown text is rebuilt every frame from the event's remaining time.
                timerText.Text = Toolbox.GetFormattedTime(timeLeft, true, false, false);
            }

            public void RefreshItemsCount(bool immediate)
            {
                // Ignores counter ticks while the roll is still playing. Once it stops, it checks
                // the enough-resources transition once and then unsubscribes itself.
                void ValueChangedCallback(int value)
                {
                    if (collectedScoreUpdater.Playing) return;
                    RunEnoughResourcesAniIfNecessary();
                    collectedScoreUpdater.ValueChanged -= ValueChangedCallback;
                }
                var score = The.EventManager.DecorativeEvent.GetCurrentBalance(progress);
                // An immediate refresh jumps straight to the balance; otherwise the counter
                // animates toward it.
                if (immediate)
                {
                    collectedScoreUpdater.Reset(score);
                }
                else
                {
                    collectedScoreUpdater.RollTo(score);
                }
                The.EventManager.DecorativeEvent.CollectedItemsToAdd = 0;
                collectedScoreUpdater.ValueChanged += ValueChangedCallback;
                // The immediate path sets the state directly and plays the idle animation without
                // a transition.
                if (immediate)
                {
                    isEnoughRes = @event.IsEnoughResourcesToPurchase(progress, @event.CollectedItemsToAdd);
                    Root.RunAnimation(isEnoughRes ? "EnoughRes" : "Shown");
                }
            }

            private TutorialInfo GetSecondDecorationTutorialInfo(Widget target)
            {
                // The tutorial can be clicked through if the second-spot tutorial has already been
                // shown; otherwise it blocks until closed by hand.
                var closeMode = Tutorial.TutorialType.DecorativeItemSecondSpotFirstTime.IsShown() ? TutorialCloseMode.ClickThrough : TutorialCloseMode.ManualBlocking;
                return new TutorialInfo()
                {
                    Text = @event.GetSecondDecorationTutorialMessage(),
                    Highlight = TutorialHighlight.None,
                    CalcTargetPoints = () => new[] { target.CalcPositionInSpaceOf(The.World) },
                    CloseMode = closeMode,
                    Accent = TutorialAccent.Badge,
                    ForceInputSource = Root,
                    UpdateHighlightEveryFrame = true
                };
            }
        }
    }
}
