/*
 * Configures an event city map with horizontal scrolling, zoom limits taken from two frame widgets
 * in the map scene, and a scripted finale. PreProcessMapScene stores the MaxCameraZoom and
 * MinCameraZoom frames, which MapScaleMax and MapScaleMin read afterwards, so those properties
 * depend on it having run first. OnKeyBuildingBuildAnim hides the UI, control panel and global
 * goals groups while a key building is built. AfterKeyBuildingConstructedTask shows them again
 * once its base work finishes. CityCompletionTask flies the camera to the finale target and plays
 * the finale under a locking frame, then hands off to the reward and the next-town transition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
    public class AlicesAdventuresInWonderland2023 : EventCityMap
    {
        /// <summary>
        /// Pixels trimmed from both horizontal scroll limits in CalcScrollMinMax, and the value
        /// MaxScrollOffset reports while the map is idle.
        /// </summary>
        private const float scrollOffset = 200f;

        /// <summary>
        /// Frame whose size bounds the deepest zoom; null until PreProcessMapScene finds it.
        /// </summary>
        private Widget maxCameraZoomFrame;

        /// <summary>
        /// Frame whose size bounds the widest zoom; null until PreProcessMapScene finds it.
        /// </summary>
        private Widget minCameraZoomFrame;

        protected override Camera.ScrollMode DefaultScrollingMode => Camera.ScrollMode.HorizontalMixed;

        public override float MaxScrollOffset
        {
            get
            {
                // A running key-building animation, a first-time key-building reveal, a camera
                // flight or a tutorial scene drops the offset to 0.
                if (kbBuildAnims <= 0 &&
                    !showingFirstTimeSeeKBAnimation &&
                    !IsCameraFlyingToViewTarget &&
                    TutorialScene.Instance == null)
                {
                    return scrollOffset;
                }
                return 0;
            }
        }

        public override bool HTLSmallBubble => false;

        public override float HighlightKBTutorialZoom => MapScaleMin;

        public override float MapScaleMax
        {
            get
            {
                float maxScaleVert = maxCameraZoomFrame.Size.Y / RealRootSize().Y;
                float maxScaleHor = maxCameraZoomFrame.Size.X / RealRootSize().X;
                // Takes the frame-to-root ratio on each axis, keeps the smaller, then caps it by
                // the base limit; e.g. a 3000x1500 frame over a 1000x1000 root gives 1.5, or less
                // if the base is lower.
                return Math.Min(base.MapScaleMax, Math.Min(maxScaleHor, maxScaleVert));
            }
        }

        public override float MapScaleMin
        {
            get
            {
                float minScaleVert = minCameraZoomFrame.Size.Y / RealRootSize().Y;
                float minScaleHor = minCameraZoomFrame.Size.X / RealRootSize().X;
                // Same per-axis ratio for the smaller frame, but here the base minimum acts as a
                // floor, so the result never drops below it.
                return Math.Max(base.MapScaleMin, Math.Min(minScaleHor, minScaleVert));
            }
        }

        public override void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, bool addScrollArea = true)
        {
            base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);
            // Uses the constant rather than MaxScrollOffset, so the 200-unit inset holds even
            // while animations zero MaxScrollOffset.
            min.X += scrollOffset;
            max.X -= scrollOffset;
        }

        protected override bool SetupArrival()
        {
            if (base.SetupArrival())
            {
                var arrival = Root.TryFind<Widget>(ArrivalAnimationName);
                if (arrival != null) {
                    // The handler clears itself before closing the bubble, so repeated taps run
                    // CloseBubble only once.
                    arrival["BubbleXRed"].Clicked = () =>
                    {
                        arrival["BubbleXRed"].Clicked = null;
                        arrival.RunAnimation("CloseBubble", null);
                    };
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        protected override void OnKeyBuildingBuildAnim(int id)
        {
            base.OnKeyBuildingBuildAnim(id);
            // Hidden here and restored in AfterKeyBuildingConstructedTask; the two must stay
            // paired or these groups remain hidden.
            Root["UI"].RunAnimation("Hide");
            Root["ControlPanelGroup"].RunAnimation("Hide");
            Root["GlobalGoalsGroup"].RunAnimation("Hide");
        }

        protected override IEnumerator<object> AfterKeyBuildingConstructedTask(int buildingId, bool allKeyBuildingsBuilt)
        {
            // The base task finishes first; money and resources are refreshed before the panels
            // reappear so they show updated values.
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
            using (new LockingFrame(Root, RootLayer, "CityCompletionTask", 98))
            {
                var common = map["Common"];
                var cameraTarget = common["CameraTarget"];
                // Zoom level is the mean of the target widget's X and Y scale.
                float scaleToZoom = (cameraTarget.Scale.X + cameraTarget.Scale.Y) / 2;
                ZoomAndFlyTo(cameraTarget, scaleToZoom, false, false, false);
                // Waits until the flight ends and the view scale is within 1e-6 of its target
                // before pinning the camera to the widget.
                yield return Task.WaitWhile(() => IsCameraFlyingToViewTarget || Mathf.Abs(Camera.TargetViewScale - Camera.ViewScale) > 1e-06f);
                Camera.CameraTargetWidget = cameraTarget;
                common.RunAnimation("Finale");
                yield return common;
            }

            // Runs after the locking frame is disposed, so the reward flow is not held by it.
            yield return RewardCompletionTask(null);

            Camera.ResetDragging();

            yield return StartNextTownTransition();

            FireEventCityEnd();
        }
    }
}
