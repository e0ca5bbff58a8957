/*
 * Runs a back-to-school event map whose right scroll limit grows with key-building progress, using
 * a threshold table indexed by the first unbuilt key building. The horizontal inset follows
 * MaxScrollOffset, so it vanishes during animations, camera flights and tutorials. Minimum zoom is
 * fixed per aspect ratio and orientation. Completion flies to a finale target and removes bullets
 * and three map widgets at a marker in the Finale animation, then shows a reward before the
 * next-town transition. Build buttons lose two decorative siblings, and key-building text is
 * suppressed whenever another dialog is on top.
 */
using System.Collections;
using System.Collections.Generic;
using Lime;
using Match.RewardDialogs.New;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Match.Analytics;

namespace Match.ScreensAndDialogs.Map
{
    public class BackToSchool2023 : EventCityMap
    {
        /// <summary>
        /// Right scroll limits in map units, one per stage of key-building progress; the last
        /// applies once all six stages are passed.
        /// </summary>
        static readonly float[] scrollThresholds = new[] { 8_000f, 11_700f, 15_000f, 18_300f, 21_500f, 27_500f };

        protected override Camera.ScrollMode DefaultScrollingMode => Camera.ScrollMode.HorizontalMixed;

        public override float MaxScrollOffset => kbBuildAnims > 0 || showingFirstTimeSeeKBAnimation || IsCameraFlyingToViewTarget || TutorialScene.Instance != null ? 0 : 200f;

        protected override bool ShouldCreateUnlockedGrid() => true;

        public override bool HTLSmallBubble => false;

        /// <summary>
        /// Aspect ratios below 1.7 get 2.7 in landscape and 2 in portrait; wider screens get 2 and
        /// 1.5.
        /// </summary>
        public override float MapScaleMin => The.Application.LandscapeAspectRatio < 1.7f ? !The.Application.IsPortraitOrientation ? 2.7f : 2f : !The.Application.IsPortraitOrientation ? 2f : 1.5f;

        public override void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, bool addScrollArea = true)
        {
            base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);
            // The inset comes from MaxScrollOffset, so it is 0 whenever that property is.
            min.X += MaxScrollOffset;
            max.X -= MaxScrollOffset;
            float currentThreshold = scrollThresholds.Last();
            var keyBuildings = cityData.KeyBuildings;
            // Picks the threshold at the first unbuilt key building, or at index Count if every
            // listed one is built; e.g. [true, true, false] and [true, true] both select 15,000,
            // an empty list selects 8,000, and six built entries keep 27,500.
            for (int i = 0; i < scrollThresholds.Length; i++)
            {
                if (keyBuildings.Count < i)
                    break;
                if (i == keyBuildings.Count ||
                    keyBuildings.Count > 0 &&
                    keyBuildings[i] == false)
                {
                    currentThreshold = scrollThresholds[i];
                    break;
                }
            }
            // Extra-wide landscape windows may scroll 1,300 further.
            if (The.Application.IsWindowExtraWide && !The.Application.IsPortraitOrientation) currentThreshold += 1300f;
            if (currentThreshold != max.X)
            {
                // Shifts by half the view width so the threshold marks the view's right edge; e.g.
                // 15,000 with a 2,000-wide view becomes 14,000.
                currentThreshold -= viewSize.X / 2;
            }
            // Subtracts the inset and clamps just past min.X and slightly beyond the computed max;
            // e.g. 14,000 becomes 13,800 if that lies inside the range.
            max.X = Mathf.Clamp(currentThreshold - MaxScrollOffset, min.X + 5, max.X + 10);
        }

        protected override IEnumerator<object> CityCompletionTask()
        {
            using (new LockingFrame(Root, RootLayer, "CityCompletionTask", 75))
            {
                var common = map["Common"];
                var cameraTarget = common["CameraTarget"];
                float scaleToZoom = (cameraTarget.Scale.X + cameraTarget.Scale.Y) / 2;
                ZoomAndFlyTo(cameraTarget, scaleToZoom, false, false, true);
                yield return Task.WaitWhile(() => IsCameraFlyingToViewTarget || Mathf.Abs(Camera.TargetViewScale - Camera.ViewScale) > 1e-06f);
                Camera.CameraTargetWidget = cameraTarget;
                // Fires from the HideWidgets marker during Finale, hiding every bullet and
                // unlinking three map widgets.
                common.DefaultAnimation.Markers["HideWidgets"].CustomAction = () =>
                {
                    BulletsController.HideAllBullets();
                    map["Level1-Collectible"].Unlink();
                    map["SecondGoal_5"].Unlink();
                    map["SecondGoal_18"].Unlink();
                };
                common.RunAnimation("Finale");

                yield return common;
            }

            // Localized completion text with a Tier0 gift box.
            yield return RewardCompletionTask(
               "[22933]Thanks for helping the teachers get ready for the school year! Tap the gift to see your reward!",
                GiftBoxType.Tier0,
                null,
                true,
                false,
                true
                );

            Camera.ResetDragging();

            yield return StartNextTownTransition();

            FireEventCityEnd();
        }

        protected override bool SetupArrival()
        {
            if (base.SetupArrival())
            {
                var arrival = Root.TryFind<Widget>(ArrivalAnimationName);
                if (arrival != null)
                {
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

        protected override Widget SetupKeyBuilding_CreateBuildButton(int id, Widget buildAnim, Vector2 position, bool seeFirstTime, bool freeKBWithGift)
        {
            var buildButton = base.SetupKeyBuilding_CreateBuildButton(id, buildAnim, position, seeFirstTime, freeKBWithGift);

            // Hides the RichText and ParticleEmitter7 siblings of the button the base created.
            buildButton.ParentWidget["RichText"].Visible = false;
            buildButton.ParentWidget["ParticleEmitter7"].Visible = false;

            return buildButton;
        }

        protected override void Update(float delta)
        {
            base.Update(delta);

            // Checked every update, so the key-building text stays off while another dialog is on
            // top.
            if (!IsTopDialog())
            {
                shouldShowKBText = false;
            }
        }
    }
}
