/*
 * Configures an event city map with horizontal mixed scrolling and zoom limits from the
 * MaxCameraZoom and MinCameraZoom frames found in PreProcessMapScene. The scroll area is inset by
 * 200 on both sides, and the scroll offset becomes 0 whenever key building animations, a
 * first-time key building display, a camera flight or a tutorial are in progress. Key building
 * setup also removes lock overlays for buildings whose index is below a tenth of the city's level
 * count. The UI groups hide for a build animation and reappear after construction. City completion
 * flies the camera to a marker, plays the finale, then runs rewards, the next-town transition and
 * the end event.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.RewardDialogs.New;
using Match.ScreensAndDialogs.GameScreen;
using Match.Testing;
using Match.Tutorial;
using TravelMatch.Types.Sam;

namespace Match.ScreensAndDialogs.Map
{
    using Match.ScreensAndDialogs.SceneElements;

    public class Birthday10 : EventCityMap
    {
        private const float ScrollOffset = 200;
        private Widget maxCameraZoomFrame;
        private Widget minCameraZoomFrame;

        protected override Camera.ScrollMode DefaultScrollingMode => Camera.ScrollMode.HorizontalMixed;

        public override float MaxScrollOffset => (kbBuildAnims > 0 || showingFirstTimeSeeKBAnimation || IsCameraFlyingToViewTarget || TutorialScene.Instance != null) ? 0 : ScrollOffset;

        public override bool HTLSmallBubble => false;

        public override float HighlightKBTutorialZoom => MapScaleMin;

        public override float MapScaleMax
        {
            get
            {
                // Zooming in stops where the frame fills the view along its tighter axis, capped
                // by the base maximum.
                var scaleY = maxCameraZoomFrame.Size.Y / RealRootSize().Y;
                var scaleX = maxCameraZoomFrame.Size.X / RealRootSize().X;
                return Math.Min(base.MapScaleMax, Math.Min(scaleX, scaleY));
            }
        }

        public override float MapScaleMin
        {
            get
            {
                var scaleY = minCameraZoomFrame.Size.Y / RealRootSize().Y;
                var scaleX = minCameraZoomFrame.Size.X / RealRootSize().X;
                // Zooming out is floored at the base minimum.
                return Math.Max(base.MapScaleMin, Math.Min(scaleX, scaleY));
            }
        }

        public override void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, bool addScrollArea = true)
        {
            // Shrinks the scrollable X range by 200 at each end after the base computes it.
            base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);
            min.X += ScrollOffset;
            max.X -= ScrollOffset;
        }

        protected override bool SetupArrival()
        {
            if (base.SetupArrival()) {
                var arrival = Root.TryFind<Widget>(ArrivalAnimationName);
                if (arrival != null) {
                    // Clears itself on first tap so a repeat tap cannot restart the close
                    // animation.
                    arrival["BubbleXRed"].Clicked = () => {
                        arrival["BubbleXRed"].Clicked = null;
                        arrival.RunAnimation("CloseBubble");
                    };
                }
                return true;
            }
            return false;
        }

        protected override void SetupKeyBuilding(int id, int level)
        {
            base.SetupKeyBuilding(id, level);
            // Integer division: 30 levels give 3, so buildings 0 to 2 count as unlocked and
            // Locked1 to Locked3 are removed. With fewer than 10 levels no lock is removed.
            var toolLevels = cityData.Levels.Count / 10;
            var lockUnlocked = id < toolLevels;

            // Lock widgets are named from 1 while building ids start at 0; a missing lock widget
            // is skipped.
            Widget locked = WidgetExtensions.FindSafe(map, $"Locked{id + 1}");
            if (locked != null && lockUnlocked) {
                locked.UnlinkAndDispose();
            }
        }

        protected override void OnKeyBuildingBuildAnim(int id)
        {
            base.OnKeyBuildingBuildAnim(id);
            Root["UI"].RunAnimation("Hide");
            Root["ControlPanelGroup"].RunAnimation("Hide");
            Root["GlobalGoalsGroup"].RunAnimation("Hide");
        }

        protected override IEnumerator<object> AfterKeyBuildingConstructedTask(int buildingId, bool allKeyBuildingsBuilt)
        {
            yield return base.AfterKeyBuildingConstructedTask(buildingId, allKeyBuildingsBuilt);
            RefreshMoneyAndResources();
            Root["UI"].RunAnimation("Show");
            Root["ControlPanelGroup"].RunAnimation("Show");
            Root["GlobalGoalsGroup"].RunAnimation("Show");
        }

        protected override void PreProcessMapScene(Widget map)
        {
            base.PreProcessMapScene(map);
            maxCameraZoomFrame = map.Find<Widget>("MaxCameraZoom");
            minCameraZoomFrame = map.Find<Widget>("MinCameraZoom");
        }

        protected override IEnumerator<object> CityCompletionTask()
        {
            using (new LockingFrame(Root, RootLayer)) {
                var common = map["Common"];
                var target = common["CameraTarget"];
                // The marker's mean scale sets the target zoom for the flight.
                var scale = (target.Scale.X + target.Scale.Y) / 2;
                ZoomAndFlyTo(target, scale, false, false, false);
                // Continues only after the flight has ended and the zoom is within 0.000001 of its
                // target.
                yield return Task.WaitWhile(() => IsCameraFlyingToViewTarget || Mathf.Abs(Camera.TargetViewScale - Camera.ViewScale) > 0.000001f);
                Camera.CameraTargetWidget = target;

                common.RunAnimation("Finale");
                yield return common;
            }

            // Runs after the locking block has ended, so the reward flow starts once the lock is
            // released.
            yield return RewardCompletionTask();

            Camera.ResetDragging();

            yield return StartNextTownTransition();

            FireEventCityEnd();
        }
    }
}
