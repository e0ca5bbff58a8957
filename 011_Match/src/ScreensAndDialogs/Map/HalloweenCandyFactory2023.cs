/*
 * Configures a Halloween event map with horizontal scrolling, edge insets, frame-based zoom
 * limits, a camera-driven parallax layer, a custom arrival spline and six collectibles.
 * PreProcessMapScene stores the zoom frames that MapScaleMax and MapScaleMin read. After the base
 * controls are set up, a parallax task starts and the arrival bubble's close button is wired.
 * Completing a level re-centers the camera at minimum zoom above the relevant bullet. The
 * key-building sequence replaces the base one with an optional fly-to, a city-block animation and
 * a common-map animation. One collectible introduces a character a single time per process; five
 * appear after specific key buildings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Analytics;

namespace Match.ScreensAndDialogs.Map
{
    public class HalloweenCandyFactory2023 : EventCityMap
    {
        /// <summary>
        /// Trimmed from each horizontal scroll edge, and reported by MaxScrollOffset while nothing
        /// is animating.
        /// </summary>
        private const float scrollOffset = 200f;

        private Widget maxCameraZoomFrame;

        private Widget minCameraZoomFrame;

        protected override Camera.ScrollMode DefaultScrollingMode => Camera.ScrollMode.HorizontalMixed;

        public override bool HTLSmallBubble => false;

        public override float MaxScrollOffset
        {
            get
            {
                // Drops to 0 during key-building animations, first-time reveals, camera flights or
                // a tutorial scene.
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

        protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
        {
            // A fixed start position and zeroed tangents shape the arrival path; the end point
            // keeps its position.
            startPoint.Position = new Vector2(-3.5f, -1.5f);
            startPoint.TangentAngle = 0f;
            startPoint.TangentWeight = 0f;
            endPoint.TangentAngle = 0f;
        }

        protected override void CreateCollectibles()
        {
            // The instances are not stored here; each is created for its constructor's effect on
            // this map.
            new HalloweenCandyFactory2023BagsOfSugar(this);
            new HalloweenCandyFactory2023Cookbooks(this);
            new HalloweenCandyFactory2023IngredientVials(this);
            new HalloweenCandyFactory2023Straws(this);
            new HalloweenCandyFactory2023Scepters(this);
            new HalloweenCandyFactory2023Scissors(this);
        }

        protected override void PreProcessMapScene(Widget map)
        {
            base.PreProcessMapScene(map);
            maxCameraZoomFrame = map.Find<Widget>("MaxCameraZoom");
            minCameraZoomFrame = map.Find<Widget>("MinCameraZoom");
        }

        protected override IEnumerator<object> SetupControlsAsync()
        {
            yield return base.SetupControlsAsync();

            Root.Tasks.Add(ParallaxUpdateTask("MapParallax"));

            var arrival = Root.TryFind<Widget>(ArrivalAnimationName);

            if (arrival != null) {
                // The handler removes itself, so CloseBubble runs only once.
                arrival["BubbleXRed"].Clicked = () =>
                {
                    arrival["BubbleXRed"].Clicked = null;
                    arrival.RunAnimation("CloseBubble", null);
                };
            }
        }

        /// <summary>
        /// Scrubs the parallax animation between Start and End in proportion to camera X over map
        /// width, e.g. a quarter of the width gives a quarter of the span; FrontLine idles
        /// alongside.
        /// </summary>
        private IEnumerator<object> ParallaxUpdateTask(string name)
        {
            var widget = Root[name];
            double minTime = widget.DefaultAnimation.Markers["Start"].Time;
            double maxTime = widget.DefaultAnimation.Markers["End"].Time;
            widget["FrontLine"].RunAnimation("Idle");
            while (!IsClosed)
            {
                float relativePos = Camera.ViewPos.X / map.Width;
                widget.DefaultAnimation.Time = minTime + (maxTime - minTime) * relativePos;
                yield return null;
            }
        }

        public override void OnLevelCompleted(LevelTrackerPayload payload)
        {
            base.OnLevelCompleted(payload);
            Button bullet = null;
            // -1 means the key building was built silently, so the current bullet stands in for
            // the level's own bullet.
            if (progressAdvancedBranch == -1) // kb was built silently
            {
                bullet = CurrentBulletButton;
            }
            else // normal sequence: level bullet is already in place
            {
                bullet = GetBullet(payload.Level, payload.SubLevel);
            }

            if (bullet != null)
            {
                // Portrait screens that are not 4:3 shift up by root height / 1.5, others by root
                // height / 1.1; e.g. a 1200-high root in such portrait gives an 800 shift.
                var multiplier = !The.Application.IsWindowSize4x3 && The.Application.IsPortraitOrientation ? 1.5f : 1.1f;
                // Zoom and position are also written to cityData so the view is kept.
                Camera.ViewScale = Camera.TargetViewScale = cityData.MapViewScale = MapScaleMin;
                var pos = bullet.CalcPositionInSpaceOf(map) - new Vector2(0, RealRootSize().Y / multiplier);
                Camera.ViewPos = cityData.MapViewPos = GetViewPosForPosition(pos);
            }
        }

        /// <summary>
        /// Replaces the base sequence entirely; the base method is not called.
        /// </summary>
        protected override IEnumerator<object> AnimateMapAfterKeyBuildingBuilt(int buildingId, Widget cityblockAnimation, Widget common, string animName)
        {
            // The lookup is one-based: building id 0 uses Building_1Ani.
            var cameraTarget = Root.TryFind<Widget>($"Building_{buildingId + 1}Ani/AfterBuildCameraTarget");
            if (cameraTarget != null)
            {
                FlyTo(cameraTarget.CalcPositionInSpaceOf(map), 50);
                yield return Camera.WaitForCameraFlyingToViewTarget();
            }
            if (cityblockAnimation != null)
            {
                cityblockAnimation.RunAnimation("Ani");
                yield return cityblockAnimation;
            }
            // The common animation plays only when map progress stands in for city blocks.
            if (usingMapProgressInsteadOfCityBlocks)
            {
                common.RunAnimation(animName);
                yield return common;
            }
        }

        private class HalloweenCandyFactory2023BagsOfSugar : ExtendedCollectible
        {
            /// <summary>
            /// Static, so once set it stays set for every later instance in the process.
            /// </summary>
            private static bool characterIntroduced;

            public HalloweenCandyFactory2023BagsOfSugar(Map owner)
                : base(
                        owner,
                        owner.cityData.Levels.Count > 0 || characterIntroduced,
                        0,
                        null,
                        null,
                        GetCollectibleMetadataConfigs(owner.City)[nameof(HalloweenCandyFactory2023BagsOfSugar)],
                        10
                        )
            {
                if (status == Status.NotShownYet)
                {
                    m.Root.Tasks.Add(IntroduceTask());
                }
            }

            private IEnumerator<object> IntroduceTask()
            {
                // Waits at least one second, then polls once per second until the map is the top
                // dialog and no camera target widget is pinned.
                do
                {
                    yield return 1f;
                } while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
                // If the map began closing during the wait, the introduction is skipped and the
                // flag stays unset.
                if (!m.closing)
                {
                    characterIntroduced = true;
                    IntroduceCharacter();
                }
            }
        }

        /// <summary>
        /// Appears after key building 0; its metadata is keyed by the class name.
        /// </summary>
        private class HalloweenCandyFactory2023Cookbooks : AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 0;

            public HalloweenCandyFactory2023Cookbooks(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)[nameof(HalloweenCandyFactory2023Cookbooks)])
            {
            }
        }

        /// <summary>
        /// Tied to key building 1.
        /// </summary>
        private class HalloweenCandyFactory2023IngredientVials : AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 1;

            public HalloweenCandyFactory2023IngredientVials(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)[nameof(HalloweenCandyFactory2023IngredientVials)])
            {
            }
        }

        /// <summary>
        /// Tied to key building 2.
        /// </summary>
        private class HalloweenCandyFactory2023Straws : AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 2;

            public HalloweenCandyFactory2023Straws(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)[nameof(HalloweenCandyFactory2023Straws)])
            {
            }
        }

        /// <summary>
        /// Tied to key building 3.
        /// </summary>
        private class HalloweenCandyFactory2023Scepters : AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 3;

            public HalloweenCandyFactory2023Scepters(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)[nameof(HalloweenCandyFactory2023Scepters)])
            {
            }
        }

        /// <summary>
        /// Tied to key building 4.
        /// </summary>
        private class HalloweenCandyFactory2023Scissors : AfterBuildingCollectible
        {
            private const int AppearsAfterKeyBuildingId = 4;

            public HalloweenCandyFactory2023Scissors(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)[nameof(HalloweenCandyFactory2023Scissors)])
            {
            }
        }
    }
}
