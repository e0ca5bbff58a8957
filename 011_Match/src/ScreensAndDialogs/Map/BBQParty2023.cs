/*
 * Sets up an event city map with horizontal scrolling, an inset on both horizontal scroll edges,
 * zoom limits from two frames found in the map scene, and a parallax layer driven by the camera.
 * After the base controls are set up, a cloud animation starts and a per-frame task scrubs the
 * MapParallax animation to follow the camera's horizontal position until the map closes.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
    public class BBQParty2023 : EventCityMap
    {
        /// <summary>
        /// Trimmed from each horizontal scroll edge, and reported by MaxScrollOffset while nothing
        /// is animating.
        /// </summary>
        private const float scrollOffset = 100f;

        private Widget maxCameraZoomFrame;

        private Widget minCameraZoomFrame;

        protected override Camera.ScrollMode DefaultScrollingMode => Camera.ScrollMode.HorizontalMixed;

        public override float MaxScrollOffset
        {
            get
            {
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

        public override string ArrivalAnimationName => "MapParallax/ArrivalAni";

        public override float MapScaleMax
        {
            get
            {
                float maxScaleVert = maxCameraZoomFrame.Size.Y / RealRootSize().Y;
                float maxScaleHor = maxCameraZoomFrame.Size.X / RealRootSize().X;
                // Smaller of the two axis ratios of the max-zoom frame to the root, capped by the
                // base maximum.
                return Math.Min(base.MapScaleMax, Math.Min(maxScaleHor, maxScaleVert));
            }
        }

        public override float MapScaleMin
        {
            get
            {
                float minScaleVert = minCameraZoomFrame.Size.Y / RealRootSize().Y;
                float minScaleHor = minCameraZoomFrame.Size.X / RealRootSize().X;
                // Smaller axis ratio of the min-zoom frame, with the base minimum as a floor.
                return Math.Max(base.MapScaleMin, Math.Min(minScaleHor, minScaleVert));
            }
        }

        public override void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, bool addScrollArea = true)
        {
            base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);
            min.X += scrollOffset;
            max.X -= scrollOffset;
        }

        protected override IEnumerator<object> SetupControlsAsync()
        {
            yield return base.SetupControlsAsync();

            Root["MapParallax/CloudsGroup"].RunAnimation("Start");
            Root.Tasks.Add(ParallaxUpdateTask("MapParallax"));
        }

        /// <summary>
        /// Maps camera X over map width onto the span between the Start and End markers; e.g.
        /// ViewPos.X 1500 on a 3000-wide map with markers at 0 and 2 sets the time to 1.0.
        /// </summary>
        private IEnumerator<object> ParallaxUpdateTask(string name)
        {
            var widget = Root[name];
            double minTime = widget.DefaultAnimation.Markers["Start"].Time;
            double maxTime = widget.DefaultAnimation.Markers["End"].Time;
            // Runs once per frame until the map reports IsClosed.
            while (!IsClosed)
            {
                float relativePos = Camera.ViewPos.X / map.Width;
                widget.DefaultAnimation.Time = minTime + (maxTime - minTime) * relativePos;
                yield return null;
            }
        }

        protected override void PreProcessMapScene(Widget map)
        {
            base.PreProcessMapScene(map);
            // MapScaleMax and MapScaleMin dereference these frames, so they must be set before
            // either property is read.
            maxCameraZoomFrame = map.Find<Widget>("MaxCameraZoom");
            minCameraZoomFrame = map.Find<Widget>("MinCameraZoom");
        }
    }
}
