/*
 * Defines three map flow events for the conversion offers event, each gated by ShouldShow and run
 * by PlayEventTask. The badge event first reveals the badge on any map with a badge manager while
 * its shown flag is unset. The introduction tutorial on the city map needs that flag set and the
 * tutorial still unseen; it points at the badge button and opens the offer dialog when that button
 * is tapped. The global map event opens a feature screen at most once per process run, records
 * when it did, and marks the tutorial as seen so the city map does not show it later.
 */
using System.Collections.Generic;
using Lime;
using Match.Events;
using Match.Tutorial;
using TravelMatch.Types.Sam;

namespace Match.ScreensAndDialogs.Map
{
    public class ConversionOffersIntroductionTutorial : MapFlowEvent<Map>
    {
        readonly ConversionOffersEvent @event;

        public ConversionOffersIntroductionTutorial()
        {
            @event = The.EventManager.ConversionOffers;
        }

        public override bool ShouldShow(Map map)
        {
            // All four checks must hold; the badge must already have been revealed, so this
            // follows the badge appearing event.
            return @event.IsActive() && !TutorialType.ConversionOffers.IsShown()
                && @event.Progress.BadgeProgress.Shown && map.HasBadgeManager;
        }

        public override IEnumerator<object> PlayEventTask(Map map)
        {
            // Marked as shown before anything is displayed, so an interrupted run is not repeated.
            TutorialType.ConversionOffers.SetAsShown();
            var badge = map.BadgeManager.GetFirstBadgeOfType<ConversionOffersBadge>();
            var lockingFrame = new LockingFrame(memberName: nameof(PlayEventTask));
            var info = new TutorialInfo {
                Text = "[29866] We have a great offer for you. Check out the offer with maximum benefit!",
                Accent = TutorialAccent.Badge,
                CalcTargetPoints = () => {
                    var root = badge.Root;
                    var button = root["BtnEvent"];
                    var point = button.CalcPositionInSpaceOf(The.World);
                    return new Vector2[] {
                            point
                    };
                },
                SamAnimation = SamAnimation.Indicate,
                CloseMode = TutorialCloseMode.TapAnywhere,
                UpdateHighlightEveryFrame = true,
                AccentAreaHitCallback = (scene) => {
                    // Tapping the highlighted badge closes the tutorial without the default
                    // action, plays a click and opens the offer dialog for this city.
                    scene.Close(false);
                    The.SoundManager.PlaySound("ButtonClick", null, 0f, 50, 1f, 0.5f);
                    new ConversionOfferEventDialog(map.City);
                }
            };
            lockingFrame.Dispose();
            var scene = map.ShowTutorialScene(info, map.City);
            yield return scene.WaitForDisappear();
        }
    }

    public class ConversionOffersBadgeAppearing<T> : MapFlowEvent<T> where T : IMapInternals
    {
        readonly ConversionOffersEvent @event;

        public ConversionOffersBadgeAppearing()
        {
            @event = The.EventManager.ConversionOffers;
        }

        public override bool ShouldShow(T map)
        {
            return @event.IsActive() && !@event.Progress.BadgeProgress.Shown && map.HasBadgeManager;
        }

        public override IEnumerator<object> PlayEventTask(T map)
        {
            LockingFrame lockingFrame = null;
            // Input is locked only when a follow-up is expected: the city map tutorial not yet
            // shown, or a feature screen pending on the global map.
            if (ShouldCreateLockingFrame(map)) {
                lockingFrame = new LockingFrame(memberName: nameof(PlayEventTask));
            }
            if (map is Map) {
                // On the city map, the badge reveal waits for the crossfade to close first.
                yield return Map.AwaitForCrossfadeClosureTask();
            }
            var badge = map.BadgeManager.GetFirstBadgeOfType<ConversionOffersBadge>();
            // ShowAllowed is set before scrolling to the badge and showing it; the lock, if any,
            // is released once that has finished.
            badge.ShowAllowed = true;
            yield return map.BadgeManager.ScrollToTask(badge);
            yield return map.BadgeManager.TryShowBadgeTask(badge, false);
            lockingFrame?.Dispose();
        }

        private bool ShouldCreateLockingFrame(T map)
        {
            if (map is Map && !TutorialType.ConversionOffers.IsShown()) {
                return true;
            }
            if (map is GlobalMap && @event.ShouldFeatureScreenPopup()) {
                return true;
            }
            return false;
        }
    }

    public class ShowConversionOfferFeatureScreen : MapFlowEvent<GlobalMap>
    {
        readonly ConversionOffersEvent @event;

        /// <summary>
        /// Static, so the flag lasts for the whole process and is shared by every instance.
        /// </summary>
        static bool hasShownInCurrentSession;

        public ShowConversionOfferFeatureScreen()
        {
            @event = The.EventManager.ConversionOffers;
        }

        public override bool ShouldShow(GlobalMap map)
        {
            // Passes whether this session has not yet shown the screen to the event's own check.
            return @event.ShouldFeatureScreenPopup(!hasShownInCurrentSession);
        }

        public override IEnumerator<object> PlayEventTask(GlobalMap map)
        {
            hasShownInCurrentSession = true;
            // Showing the feature screen counts as the introduction, so the city map tutorial's
            // ShouldShow will fail afterwards.
            if (!TutorialType.ConversionOffers.IsShown()) {
                TutorialType.ConversionOffers.SetAsShown();
                The.ApplicationData.SaveOnNextFrame();
            }
            // The display time is stored and saved on the next frame, after the session flag is
            // set.
            @event.Progress.LastFeatureScreenPopupTime = TimeServer.GetTime();
            The.ApplicationData.SaveOnNextFrame();
            var dialog = new ConversionOfferEventDialog();
            yield return dialog.WaitForDisappear();
        }
    }
}
