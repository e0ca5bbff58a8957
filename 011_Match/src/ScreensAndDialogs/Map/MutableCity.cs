/*
 * Runs a reskinnable city whose scroll limits, arrival camera and tutorial come from the
 * MutableCity config. SetupArrival decides whether the arrival plays; if so, it calls
 * ArrivalAnimationFinished at once, which records arrival state and starts
 * ShowArrivalAnimationTask. Only after that cutscene ends is the arrival lock released, edge
 * bouncing restored and the optional tutorial started. isAnimatingArrival zeroes MaxScrollOffset
 * while the cutscene's camera flight and bullet reveal run. Completion flies to the current
 * bullet, and the gift reveal plays sounds, one of them a single-shot sound tied to a ShowStar
 * marker.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.Bullets;
using Match.RewardDialogs.New;
using Match.ScreensAndDialogs;
using System.Collections;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
    public class MutableCity : ReskinnableCity
    {
        public override BulletsController BulletsController { get; } = new MutableCityBulletsController();

        /// <summary>The mutable city's current config, for code outside its map.</summary>
        public static new global::Match.ReskinnableCity.ReskinnableCityConfig Config => global::Match.ReskinnableCity.ReskinnableCityConfig.GetConfig(City.MutableCity);

        public static string GetScenesDirectory(string id) => global::Match.ReskinnableCity.ReskinnableCityConfig.GetScenesDirectory(id);

        /// <summary>
        /// Uses the config value when present, otherwise the base; 0 during the arrival cutscene.
        /// </summary>
        public override float MaxScrollOffset => isAnimatingArrival ? 0 : this.GetOptionalConfigValue<float>(Config.MaxScrollOffset, base.MaxScrollOffset);

        private bool isAnimatingArrival;

        protected override void ArrivalAnimationFinished()
        {
            // Recorded before the cutscene plays, so the arrival counts as shown even if the
            // cutscene is cut short.
            cityData.ArrivalShown = true;
            cityData.ArrivalShownTime = TimeServer.GetTime(false);
            cityData.MapViewScale = Camera.TargetViewScale;
            cityData.MapViewPos = Camera.ViewPos;
            DisableBackButtonHandling = false;
            // Bouncing stays off for the cutscene and is restored in the continuation.
            Camera.BounceCameraOnEdges = false;
            Root.Tasks.Add(ShowArrivalAnimationTask().ContinueWith(() =>
                {
                    // arrivalLocker is released only after the cutscene task completes.
                    arrivalLocker.Dispose();
                    Camera.BounceCameraOnEdges = true;
                    if (Config.ArrivalTutorialMessage != null)
                    {
                        Root.Tasks.Add(StartTutorialTask());
                    }
                }
                              )
                          );
        }

        private IEnumerator<object> ShowArrivalAnimationTask()
        {
            using (new LockingFrame(Root, "ShowArrivalAnimationTask", 34))
            {
                Root.RunAnimation("Cutscene");
                isAnimatingArrival = true;
                int flySpeed = Config.ArrivalCameraFlySpeed;
                // -1 when the config gives no scale.
                var flyScale = this.GetOptionalConfigValue<float>(Config.ArrivalCameraScale, -1f);
                ZoomAndFlyTo(
                    FirstBulletButton.CalcCenterInSpaceOf(map["Map"]),
                    flyScale,
                    false,
                    true,
                    true,
                    false,
                    true,
                    flySpeed
                );
                yield return 1f;
                // Reveals the bullets on Pic, passing the placement sound as a callback.
                yield return UnhideBulletsAndReward(BulletsController.Bullets, "Pic", flySpeed, flyScale, 0.2f, true, PlayBulletPlacementSound);
                yield return 1.5f;
                yield return ShowAvatarJumpTask();
                isAnimatingArrival = false;
                yield return Root.RunAnimation("CutsceneEnd");
            }
        }

        protected override bool SetupArrival()
        {
            // Plays only on a first visit (no levels, progress branch -2, arrival not yet shown)
            // or when the cheat value is -2.
            if ((cityData.Levels.Count == 0
                && progressAdvancedBranch == -2
                && !cityData.ArrivalShown) ||
                cheatShowCutscene == -2)
            {
                PrepareForArrival();
                ArrivalAnimationsAreRunning = true;
                arrival = true;
                ArrivalAnimationFinished();
            }
            else
            {
                // Otherwise the arrival widget is removed from the map.
                map[ArrivalAnimationName].Unlink();
            }

            // Returns the arrival field, which keeps any earlier value when the condition fails.
            return arrival;
        }

        public override void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, bool addScrollArea = true)
        {
            base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);
            // Each config offset defaults to 0 and is added to its edge, so positive values move
            // that edge towards +X or +Y.
            min.Y += this.GetOptionalConfigValue<float>(Config.ScrollAreaTopOffset, 0);
            max.Y += this.GetOptionalConfigValue<float>(Config.ScrollAreaBottomOffset, 0);
            min.X += this.GetOptionalConfigValue<float>(Config.ScrollAreaLeftOffset, 0);
            max.X += this.GetOptionalConfigValue<float>(Config.ScrollAreaRightOffset, 0);
        }

        protected override IEnumerator<object> CityCompletionTask()
        {
            // Not an iterator, so the camera flight starts when the method is called, before the
            // base enumerator is consumed.
            var button = CurrentBulletButton;
            if (button != null)
                Camera.ZoomAndFlyTo(button, MapScaleMax, true, false, true);
            return base.CityCompletionTask();
        }

        protected override void OnAfterShowRewardDialog()
        {
           base.OnAfterShowRewardDialog();
            Root.TryFind<Widget>("Pic").TryRunAnimation("Completed");
        }

        private void PlayBulletPlacementSound()
        {
            The.SoundManager.PlaySound("Bullet");
        }

        private void PlayGiftPlacementSound()
        {
            The.SoundManager.PlaySound("ChimesUp");
        }

        protected override IEnumerator<object> ShowGiftManuallyTask(Widget rewardVisual, float rewardUnhideTime)
        {
            if (city.IsMutableCity())
            {
                Marker starMarker;
                if (rewardVisual.DefaultAnimation.Markers.TryFind("ShowStar", out starMarker))
                {
                    Action onShowStar = null;
                    onShowStar = () =>
                    {
                        The.SoundManager.PlaySound("SmallBellOrchestraTriangle", null, 0f, 50, 1f, 0.5f, 0.25f, false);
                        // Unsubscribes itself, so each subscription plays the sound only once.
                        starMarker.CustomAction -= onShowStar;
                    };
                    starMarker.CustomAction += onShowStar;
                }
                PlayGiftPlacementSound();
            }

            yield return UnhideWidget(rewardVisual, rewardUnhideTime);
        }
    }
}
