/*
 * Drives several parts of the city map: the first-visit arrival cutscene, start-up of the building
 * rush and travel jar events, popups that must wait for a quiet map (community goal, marble
 * tutorial, deeplink rewards, connect prompt, daily lottery), collectible creation, and the tiled
 * background grid with its unlocked/locked masks. Most popup work runs as coroutines on Root.Tasks
 * that poll CanShowPopups and cityData.ArrivalShown before acting. FinishArrival is what sets
 * ArrivalShown, so those tasks stay parked until the arrival sequence ends or is skipped by
 * SetupArrival. Lottery prize choice can swap the default prize for a resource boost toward the
 * next key building.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland;
using Match.Social;
using Match.Source.Utility;
using static Match.Utility;
using Newtonsoft.Json;
using TravelMatch.Types;
using TravelMatch.Types.Components;
using Button = Lime.Button;
using MarbleEvent = Match.MarbleEvent;
using Match.Events;
using PrizeData = Match.PrizeData;
using Vector2 = Lime.Vector2;

namespace Match.ScreensAndDialogs.Map
{
    public partial class Map : AsyncDialog, IMapInternals, ICameraSettings, Match.BuildYourIsland.TicketMania.IIslandBadgeHandler
    {
        /// <summary>
        /// Syncs the building rush event for this city and returns true when either the event is
        /// active here or its "city finished" badge should be shown; only the active case gets a
        /// goal.
        /// </summary>
        private bool InitBuildingRush()
        {
            // A true result means the completion state changed, so the change is persisted at
            // once.
            if (The.EventManager.BuildingRush.RefreshCompletionState(The.Progress))
            {
                The.ApplicationData.Save();
            }

            // Activation happens only when the event is available and not yet active, so repeated
            // map opens don't re-activate it.
            if (The.EventManager.BuildingRush.IsAvailable(The.Progress, true) && !The.EventManager.BuildingRush.IsActive(The.Progress))
            {
                The.EventManager.BuildingRush.Activate(The.Progress, city);
            }

            bool showFinished = The.EventManager.BuildingRush.ShouldShowCityFinishedBadge(The.Progress, city);
            // Activity is re-read after the possible Activate call above, so a just-activated
            // event counts as active here.
            if (!The.EventManager.BuildingRush.IsActive(The.Progress, city) && !showFinished)
            {
                return false;
            }

            if (!showFinished)
            {
                SetBuildingRushGoal();
            }

            return true;
        }

        /// <summary>
        /// Creates the building rush goal entry, starts its "Start" animation on the HatGroupGroup
        /// child and routes clicks to BuildingRushGoalClicked.
        /// </summary>
        public void SetBuildingRushGoal()
        {
            buildingRushGoal = goals.CreateGoal(Goal.Priorities.BuildingRush, "BuildingRush");
            buildingRushGoal.Slot["HatGroupGroup"].RunAnimation("Start");
            buildingRushGoal.Clicked += BuildingRushGoalClicked;
        }

        /// <summary>
        /// Ignores clicks once the event is no longer active; otherwise flies the camera to the
        /// current bullet button if there is one.
        /// </summary>
        void BuildingRushGoalClicked()
        {
            if (The.EventManager.BuildingRush.IsActive(The.Progress))
            {
                var btn = CurrentBulletButton;
                if (btn != null)
                {
                    ZoomAndFlyToFromGoal(btn, false, true, false, true);
                }
            }
        }

        /// <summary>
        /// Returns false without side effects unless the travel jar event is active and this city
        /// is eligible; otherwise activates it and schedules its end-event task on the map's task
        /// list.
        /// </summary>
        private bool InitTravelJar()
        {
            if (!The.EventManager.TravelJar.IsActive() || !city.IsEligibleForTravelJar())
            {
                return false;
            }

            The.EventManager.TravelJar.Activate(The.Progress);
            Root.Tasks.Add(The.EventManager.TravelJar.TravelJarEndedFireEventTask());

            return true;
        }

        /// <summary>
        /// Everest maps never show the promo. Elsewhere the check repeats every half second until
        /// this map is the top dialog, the arrival is done, the travel jar badge reports
        /// UpdateBalance and popups are allowed. travelJarBadge is read without a null check here.
        /// </summary>
        IEnumerator<object> TryShowCommunityGoalScreen()
        {
            if (city.IsEverest())
            {
                yield break;
            }

            while (!IsTopDialog() || !cityData.ArrivalShown || !travelJarBadge.UpdateBalance || !CanShowPopups())
            {
                yield return 0.5f;
            }

            yield return CommunityGoal.ShowPromoDialog(The.Progress.CommunityGoalProgress, false, null);
        }

        /// <summary>
        /// Waits frame by frame for popups to be allowed, scrolls the badge strip to the first
        /// marble event badge, then holds a LockingFrame for half a second while the scroll
        /// settles.
        /// </summary>
        IEnumerator<object> ShowMarbleEventTutorial()
        {
            while (!CanShowPopups())
            {
                yield return null;
            }

            var badge = badgeManager.GetFirstBadgeOfType<MarbleEvent.Badge>();
            badgeManager.ScrollTo(badge, false);

            using (new LockingFrame(Root, nameof(ShowMarbleEventTutorial), 2700))
            {
                yield return 0.5f;
            }

            // The goals slide panel is closed, if open, before the tutorial starts.
            if (goals?.Opened == true)
            {
                goals.SlideCtl.Close();
            }

            yield return The.EventManager.MarbleEvent.ShowTutorialTask(badge, this, city);
        }

        /// <summary>
        /// Runs completion only when rewards are still unclaimed: the global map is preloaded
        /// first, then completion waits until every map activity listed in WaitForMapActivitiesTask
        /// has settled.
        /// </summary>
        protected virtual IEnumerator<object> TryCompleteCity()
        {
            if (HasNotClaimedRewards)
            {
                TryPreloadGlobalMap();
                yield return WaitForMapActivitiesTask();
                yield return CityCompletionTask();
            }
        }

        /// <summary>
        /// Waits until the map is idle: loaded, arrival shown, travel jar balance updated (when
        /// that badge exists), popups allowed, no camera flight, no key building build animations,
        /// no resource drop, no flying or completed-but-undropped collectibles, no flying item
        /// tasks and no first-time key building animation.
        /// </summary>
        public IEnumerator<object> WaitForMapActivitiesTask()
        {
            yield return Task.WaitWhile(delegate()
            {
                return !IsLoaded || !cityData.ArrivalShown ||
                       (travelJarBadge != null && !travelJarBadge.UpdateBalance) ||
                       !CanShowPopups() ||
                       IsCameraFlyingToViewTarget ||
                       kbBuildAnims > 0 ||
                       resDropping ||
                       basicCollectibles.Any((BasicCollectible c) => c.IsCollectibleFlying) ||
                       Root.Tasks.AnyTagged(FlyingItemTaskTag) ||
                       basicCollectibles.Any((BasicCollectible c) => c.Completed && !c.RewardDropped) ||
                       showingFirstTimeSeeKBAnimation;
            });
        }

        /// <summary>
        /// Starts the deeplink polling loop for the lifetime of the map's task list.
        /// </summary>
        private void InitDeeplink()
        {
            Root.Tasks.Add(DeeplinkWatcher());
        }

        IEnumerator<object> DeeplinkWatcher()
        {
            //Don't do it at the first frame, because at the first frame not everything is yet initialized.
            yield return 1f;

            // The loop never ends; each pass queues one processing task and waits for it to
            // complete, so at most one is queued at a time, then pauses one second before the next
            // pass.
            while (true)
            {
                var task = new Task(TryProcessPendingDeeplinkPromoRewardsTask());
                AddToQueue(task);
                while (!task.Completed)
                {
                    yield return null;
                }

                yield return 1f;
            }
        }

        /// <summary>
        /// Waits in half-second steps until the map is on top, the arrival is shown, the travel jar
        /// balance is updated and popups are allowed, then hands out pending promo rewards and
        /// refreshes money and resources.
        /// </summary>
        IEnumerator<object> TryProcessPendingDeeplinkPromoRewardsTask()
        {
            while (!IsTopDialog() || !cityData.ArrivalShown || (travelJarBadge != null && !travelJarBadge.UpdateBalance) ||
                   !CanShowPopups())
            {
                yield return 0.5f;
            }

            yield return DeepLinkManager.Instance.ProcessPendingDeeplinkPromoRewardsTask(city, () => RefreshMoneyAndResources());
            // Store deeplinks carry a shop tab name, matched case-insensitively via ToLower; for
            // example "Upgrades" opens the Upgrades page, and any unknown name falls back to
            // Coins.
            DeepLinkManager.Instance.ProcessDeeplinks(DeepLinkManager.DeepLinkEvents.Store, shopTab =>
{
    switch (shopTab.ToLower())
    {
        case "coins":
            OpenStore(ShopPages.Coins);
            break;
        case "upgrades":
            OpenStore(ShopPages.Upgrades);
            break;
        case "resources":
            OpenStore(ShopPages.Resources);
            break;
        case "vouchers":
            OpenStore(ShopPages.Vouchers);
            break;
        default:
            OpenStore(ShopPages.Coins);
            break;
    }
});
        }

        /// <summary>
        /// Empty by default; overrides receive the loaded map widget.
        /// </summary>
        protected virtual void PreProcessMapScene(Widget map)
        {
        }

        /// <summary>
        /// The first metadata entry becomes the introductory collectible and each later entry a
        /// regular one; a null or empty list creates nothing. The created instances aren't stored
        /// by this method, they get the map through their constructors.
        /// </summary>
        protected virtual void CreateCollectibles()
        {
            var metadataList = GetCollectibleMetadataConfigs(city);

            if (metadataList != null && metadataList.Any())
            {
                new DefaultIntroduceCollectible(this, metadataList[0]);

                for (int i = 1; i < metadataList.Count; i++)
                {
                    new DefaultCollectible(this, metadataList[i]);
                }
            }
        }

        /// <summary>
        /// Creates collectibles, then raises bubble layers for old cities, then orders and
        /// initializes basicCollectibles.
        /// </summary>
        private void CreateCollectiblesHelper()
        {
            CreateCollectibles();

            if (AnOldCity)
            {
                foreach (var bubble in Toolbox.FindEx(Root["Common"], "BubbleGroup"))
                {
                    bubble.Layer = 10;
                }
            }

            // Ascending by BaseLevel, so BaseLevels 30, 10, 20 end up as indices 0, 1, 2 for
            // levels 10, 20, 30. List.Sort isn't stable, so collectibles with equal BaseLevel have
            // no guaranteed relative order.
            basicCollectibles.Sort((x, y) => x.BaseLevel - y.BaseLevel);

            // The order can be changed only before Initialize() 
            for (var i = 0; i < basicCollectibles.Count; i++)
            {
                basicCollectibles[i].Initialize(i);
            }
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so the arrival plays when there are no levels,
        /// progressAdvancedBranch is -2 and the arrival wasn't shown yet, or whenever
        /// cheatShowCutscene is -2.
        /// </summary>
        protected virtual bool ShouldShowArrival()
        {
            return
                cityData.Levels.Count == 0 && progressAdvancedBranch == -2 && !cityData.ArrivalShown ||
                cheatShowCutscene == -2;
        }

        /// <summary>
        /// Returns true and starts the arrival sequence when ShouldShowArrival holds; otherwise
        /// puts the map in its post-arrival state and returns false. Everest never gets a passport
        /// stamp root.
        /// </summary>
        protected virtual bool SetupArrival()
        {
            passportStampAnimRoot = city.IsEverest() ? null : Root["PassportStampAnimGroup"];

            if (ShouldShowArrival())
            {
                passportStampAnimRoot?.Components.Add(new SuppressOrientationComponent());
                Passport.PassportStampCutScene stampCutScene = null;

                // A stamp cutscene needs the passport feature, the stamp root, an available city
                // and a non-event city; while it runs, the back button is ignored until
                // FinishArrival turns handling back on.
                if (Toolbox.IsPassportAvailable() && passportStampAnimRoot != null &&
                    city.IsAvailable() &&
                    !city.IsEventCity())
                {
                    stampCutScene = new Passport.PassportStampCutScene();
                    DisableBackButtonHandling = true;
                }
                else if (passportStampAnimRoot != null)
                {
                    // Without a cutscene the stamp root is disposed right away so FinishArrival
                    // and later code see null.
                    passportStampAnimRoot.UnlinkAndDispose();
                    passportStampAnimRoot = null;
                }

                ArrivalAnimationBegun();
                // When the arrival sequence completes, FinishArrival is scheduled with the
                // cutscene (possibly null).
                StartAnimatedSequence(map[ArrivalAnimationName], () => { Root.Tasks.Add(FinishArrival(stampCutScene)); },
                    "Start");
                FirstBulletButton["FbAvatar"].RunAnimation("StayFar");
                // At the JumpAvatarHere marker the avatar is first repositioned, either from a
                // scene-supplied avatar node or through the SetupArrivalSplinePoints hook, and
                // then the jump animation runs.
                map[ArrivalAnimationName].DefaultAnimation.Markers["JumpAvatarHere"].CustomAction = () =>
                {
                    if (!TrySubstituteFbAvatarWidget())
                    {
                        var splineStartPoint = FirstBulletButton.Find<SplinePoint>("SplinePointJumpStart");
                        var splineEndPoint = FirstBulletButton.Find<SplinePoint>("SplinePointBulletTop");
                        SetupArrivalSplinePoints(splineStartPoint, splineEndPoint);
                    }
                    RunAvatarJumpArrivalAnimation();
                };

                if (stampCutScene != null)
                {
                    // The stamp cutscene runs alongside the arrival animation rather than after
                    // it.
                    Root.Tasks.Add(ShowArrivalPassportStampTask(stampCutScene));
                }

                return true;
            }

            SetupArrivalFinishedState();
            return false;
        }

        /// <summary>
        /// View culling on the first bullet button stays off for the length of the JumpFromPlane
        /// animation and is turned back on when that animation stops.
        /// </summary>
        protected virtual void RunAvatarJumpArrivalAnimation()
        {
            var cullerComponent = FirstBulletButton.Components.Get<ViewCullerComponent>();
            cullerComponent.IsEnabled = false;
            FirstBulletButton["FbAvatar"].RunAnimation("JumpFromPlane").Stopped += () =>
            {
                cullerComponent.IsEnabled = true;
            };
        }

        /// <summary>
        /// Removes the arrival animation widget and disposes the stamp root when present, as used
        /// when no arrival is shown.
        /// </summary>
        protected virtual void SetupArrivalFinishedState()
        {
            map[ArrivalAnimationName].Unlink();
            if (passportStampAnimRoot != null)
            {
                passportStampAnimRoot.UnlinkAndDispose();
                passportStampAnimRoot = null;
            }
        }

        /// <summary>
        /// Looks under the BG node for "NewFbAvatar" first, then "ArrivalAvatar"; the first one
        /// found reshapes the existing FbAvatar widget and its jump spline, is disposed, and true
        /// is returned. Returns false when neither exists.
        /// </summary>
        protected bool TrySubstituteFbAvatarWidget()
        {
            Node newFbAvatarNode = Root["BG"].TryFindNode("NewFbAvatar");
            if (newFbAvatarNode != null)
            {
                // Substitute avatar widget with a new one
                // put it exactly where the arrival animation places it
                Widget oldFbAvatarWidget = FirstBulletButton["FbAvatar"];
                // The replacement's bounding box is measured in the old widget's parent space, so
                // the old widget takes on its on-screen size.
                Rectangle originalWidgetSize = newFbAvatarNode.AsWidget.CalcAABBInSpaceOf(oldFbAvatarWidget.ParentWidget);
                oldFbAvatarWidget.Size = originalWidgetSize.Size;
                SplinePoint startPointNew = newFbAvatarNode.Find<SplinePoint>("SplinePointJumpStart");
                SplinePoint endPointNew = newFbAvatarNode.Find<SplinePoint>("SplinePointBulletTop");
                SplinePoint startPointOld = FirstBulletButton["FbAvatar"].Find<SplinePoint>("SplinePointJumpStart");
                SplinePoint endPointOld = FirstBulletButton["FbAvatar"].Find<SplinePoint>("SplinePointBulletTop");
                // Only the start point's position is copied; the end point keeps its position and
                // takes just the tangent angle and weight.
                startPointOld.Position = startPointNew.Position;
                startPointOld.TangentAngle = startPointNew.TangentAngle;
                startPointOld.TangentWeight = startPointNew.TangentWeight;
                endPointOld.TangentAngle = endPointNew.TangentAngle;
                endPointOld.TangentWeight = endPointNew.TangentWeight;
                newFbAvatarNode.UnlinkAndDispose();
                return true;
            }

            Node arrivalAvatarNode = Root["BG"].TryFindNode("ArrivalAvatar");
            if (arrivalAvatarNode != null)
            {
                // Substitute avatar widget with a new one
                // put it exactly where the arrival animation places it
                Widget oldFbAvatarWidget = FirstBulletButton["FbAvatar"];
                Rectangle originalWidgetSize = arrivalAvatarNode.AsWidget.CalcAABBInSpaceOf(oldFbAvatarWidget.ParentWidget);
                oldFbAvatarWidget.Size = originalWidgetSize.Size;
                Widget avatarSplineNew = arrivalAvatarNode.AsWidget["AvatarSpline"];
                Widget avatarSplineOld = oldFbAvatarWidget["AvatarSpline"];
                SplinePoint startPointNew = arrivalAvatarNode.Find<SplinePoint>("SplinePointJumpStart");
                SplinePoint endPointNew = arrivalAvatarNode.Find<SplinePoint>("SplinePointBulletTop");
                SplinePoint startPointOld = FirstBulletButton["FbAvatar"].Find<SplinePoint>("SplinePointJumpStart");
                SplinePoint endPointOld = FirstBulletButton["FbAvatar"].Find<SplinePoint>("SplinePointBulletTop");
                // Spline point positions here are scaled by the spline widget size. A start at
                // (0.5, 0.25) in a 200x100 spline is (100, 25) in pixels; that is transformed into
                // the old point's parent space and divided by the old spline size, so with an
                // identity transform and a 400x200 old spline it becomes (0.25, 0.125).
                Vector2 originalPtStart = startPointNew.Position * avatarSplineNew.Size;
                Matrix32 transition = startPointNew.Parent.AsWidget.CalcTransitionToSpaceOf(startPointOld.Parent.AsWidget);
                startPointOld.Position = transition * originalPtStart / avatarSplineOld.Size;
                startPointOld.TangentAngle = startPointNew.TangentAngle;
                startPointOld.TangentWeight = startPointNew.TangentWeight;
                endPointOld.TangentAngle = endPointNew.TangentAngle;
                endPointOld.TangentWeight = endPointNew.TangentWeight;
                arrivalAvatarNode.UnlinkAndDispose();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Delays the stamp cutscene by half a second after the arrival animation starts.
        /// </summary>
        private IEnumerator<object> ShowArrivalPassportStampTask(Passport.PassportStampCutScene stampCutScene)
        {
            yield return 0.5f;
            stampCutScene.Start(passportStampAnimRoot, city);
        }


        /// <summary>
        /// Waits frame by frame for the stamp cutscene, then stops it and disposes its root.
        /// </summary>
        private IEnumerator<object> FinishArrival(Passport.PassportStampCutScene stampCutScene)
        {
            if (stampCutScene != null)
            {
                while (!stampCutScene.IsCompleted)
                {
                    yield return 0;
                }
                stampCutScene.Stop();
                passportStampAnimRoot.UnlinkAndDispose();
                passportStampAnimRoot = null;
            }

            if (FirstBulletButton.TryFind<Widget>("BulletGroup", out var bulletGroupWidget))
            {
                var anim = bulletGroupWidget.DefaultAnimation;
                // A running BulletGroup animation is restarted from the marker it is currently at.
                if (anim.IsRunning && !string.IsNullOrEmpty(anim.RunningMarkerId))
                {
                    anim.Run(anim.RunningMarkerId);
                }
            }

            StopAnimatedSequence();
            ArrivalAnimationFinished();
            // Setting ArrivalShown stops ShouldShowArrival from replaying the arrival and releases
            // the tasks that wait on it; the camera scale and position are stored with the city
            // data.
            cityData.ArrivalShown = true;
            cityData.ArrivalShownTime = TimeServer.GetTime(false);
            cityData.MapViewScale = Camera.TargetViewScale;
            cityData.MapViewPos = Camera.ViewPos;
            DisableBackButtonHandling = false;
            ArrivalJustWasShown = true;
        }

        protected virtual void ArrivalAnimationBegun()
        {
            ArrivalAnimationsAreRunning = true;
        }

        /// <summary>
        /// Cities with a secret branch queue its introduction once the arrival ends.
        /// </summary>
        protected virtual void ArrivalAnimationFinished()
        {
            if (city.IsContainsSecretBranch())
            {
                Root.Tasks.Add(SecretBranchFeatureIntroductionTask());
            }

            ArrivalAnimationsAreRunning = false;
        }

        protected virtual void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
        {
        }

        /// <summary>
        /// The lottery may appear only when popups are allowed, no key building build animations
        /// run and the social manager isn't syncing.
        /// </summary>
        bool IsAPlaceToShowLottery()
        {
            return CanShowPopups() && kbBuildAnims == 0 && !The.SocialManager.IsSyncing;
        }

        private IEnumerator<object> ShowLotteryTask()
        {
            return ShowLotteryTask(true, ChooseLotteryPrize);
        }

        /// <summary>
        /// Ignores the offered prize list and always yields the large coin pack; its action adds
        /// LotteryLargeCoinPackReward to the player's gold.
        /// </summary>
        private IEnumerator<object> ShowLotteryTaskWithGold()
        {
            return ShowLotteryTask(true, _ =>
            new PrizeData(The.Config.LotteryCoinPackWeightLarge, "Coins", PrizeCategory.Coins, SocialRequestType.Send30Coins, () =>
           {
               The.Progress.Gold += The.Config.LotteryLargeCoinPackReward;
           }, The.Config.LotteryLargeCoinPackReward));
        }

        /// <summary>
        /// Does nothing when lottery tickets are disabled. Otherwise shows the "ticket is waiting"
        /// dialog and polls each frame until its callback fires, then records and saves the lottery
        /// timestamp before the ticket itself is shown, and finally waits until the ticket dialog
        /// disappears.
        /// </summary>
        private IEnumerator<object> ShowLotteryTask(bool allowGifts, LotteryTicket.SelectPrizeHandler selectPrizeHandler = null, bool claimRequiresConnection = false, Action onClose = null)
        {
            if (!LotteryTicketsEnabled)
            {
                yield break;
            }

            bool getDialogDone = false;
            Camera.ResetDragging();
            ChildDialog = new LotteryTicketGet(LotteryTicketGet.Message.TicketIsWaiting, () =>
            {
                getDialogDone = true;
            });
            while (!getDialogDone)
            {
                yield return 0;
            }
            The.Progress.LatestLotteryTimeStamp = TimeServer.GetTime(false);
            The.ApplicationData.Save();
            var lotteryTicket = new LotteryTicket(allowGifts, map, selectPrizeHandler, claimRequiresConnection, city)
            {
                OnResourcesGot = GotLotteryResources,
                OnResourcesGotCity = city,
                OnResourcesSentToCurrentCity = () =>
                {
                    // Only while this map is still open: if the player's current city differs from
                    // this map's city, a tip shows that city's resource alert message.
                    if (!IsClosed && !closing)
                    {
                        var currentCity = The.Progress.GetCurrentCity();
                        if (currentCity != city)
                        {
                            PopupTip.Show(currentCity.GetResourcesAlertMessage());
                        }
                    }
                },
                Closed = onClose
            };
            ChildDialog = lotteryTicket;

            Toolbox.LogCustomPlacement("daily_lottery");

            yield return lotteryTicket.WaitForDisappear();
        }

        /// <summary>
        /// Returns 0 unless the player already has at least 60% of the need (integer math: need
        /// 10000 gives 6000). Otherwise the gap is rounded up to the next step of 2000, 5000,
        /// 10000, 15000 … 95000 (times mult), capped at 100000*mult-1. With mult 1, have 7000 and
        /// need 10000: gap 3000 gives 5000; a gap of 96000 gives 99999.
        /// </summary>
        private int CalcLotteryResourceBoost(int have, int need)
        {
            int mult = city != default(City) ? The.Config.TokyoResourceMultiplier : 1;
            if (have >= need * 6 / 10)
            {
                int diff = need - have;
                if (diff < 2000 * mult)
                {
                    return 2000 * mult;
                }
                // 2K ... 100K in 5K increments
                for (int b = 2000 + 3000; b < 100000; b += 5000)
                {
                    if (diff < b * mult)
                    {
                        return b * mult;
                    }
                }
                return 100000 * mult - 1;
            }
            return 0;
        }

        public static PrizeData FindPrize(List<PrizeData> prizes, string animation, int resourceAmount = 0)
        {
            // Returns null when no prize matches both animation and amount.
            return prizes.FirstOrDefault(prize => prize.Animation == animation && prize.ResourceAmount == resourceAmount);
        }

        /// <summary>
        /// Swaps in a resource boost when this map is the current city, a key building is still
        /// unbuilt and hasn't been boosted yet, and at least 7 days passed since the stored
        /// activity timestamp. Otherwise returns the first prize, so the list must not be empty.
        /// </summary>
        private PrizeData ChooseLotteryPrize(List<PrizeData> prizes)
        {
            if (city == The.Progress.GetCurrentCity() &&
                firstNotBuiltKeyBuildingId >= 0 &&
                firstNotBuiltKeyBuildingId > cityData.LastResourceBoostKeyBuildingId &&
                The.ApplicationData.ActivityTimestamp.HasValue)
            {
                var daysElapsed = (TimeServer.GetTime(false) - The.ApplicationData.ActivityTimestamp.Value).TotalDays;
                if (daysElapsed >= 7)
                {
                    var kbDesc = cityConfig.KeyBuildings[firstNotBuiltKeyBuildingId];

                    PrizeData better = null;
                    // Tech, science and art are checked in that order and only the first short
                    // resource is considered; if its boost is 0, the others are not tried. Tech
                    // 7000 of 10000 gives a "ResTech" prize of 5000.
                    if (cityData.TechResources < kbDesc.CostTech)
                    {
                        int give = CalcLotteryResourceBoost(cityData.TechResources, kbDesc.CostTech);
                        if (give > 0)
                        {
                            // A matching prize from the list is reused; otherwise a new one with
                            // weight 0 is built whose action adds the amount to this city's tech.
                            better = FindPrize(prizes, "ResTech", give)
                                ?? new PrizeData(0, "ResTech", PrizeCategory.Resources, null,
                                               () =>
                                               {
                                                   cityData.TechResources += give;
                                               },
                                               give);
                        }
                    }
                    else if (cityData.ScienceResources < kbDesc.CostScience)
                    {
                        int give = CalcLotteryResourceBoost(cityData.ScienceResources, kbDesc.CostScience);
                        if (give > 0)
                        {
                            better = FindPrize(prizes, "ResScience", give)
                                ?? new PrizeData(0, "ResScience", PrizeCategory.Resources, null,
                                               () =>
                                               {
                                                   cityData.ScienceResources += give;
                                               },
                                               give);
                        }
                    }
                    else if (cityData.ArtResources < kbDesc.CostArt)
                    {
                        int give = CalcLotteryResourceBoost(cityData.ArtResources, kbDesc.CostArt);
                        if (give > 0)
                        {
                            better = FindPrize(prizes, "ResArt", give)
                                ?? new PrizeData(0, "ResArt", PrizeCategory.Resources, null,
                                               () =>
                                               {
                                                   cityData.ArtResources += give;
                                               },
                                               give);
                        }
                    }

                    if (better != null)
                    {
                        Logger.Write("Used resource boost for key building {0}: {1} {2}", firstNotBuiltKeyBuildingId, better.Animation, better.ResourceAmount.Localize());
                        // Recording the key building id stops further boosts until a later key
                        // building is first unbuilt, and resetting the timestamp starts a new
                        // 7-day wait.
                        cityData.LastResourceBoostKeyBuildingId = firstNotBuiltKeyBuildingId;
                        The.ApplicationData.ActivityTimestamp = TimeServer.GetTime(false);
                        return better;
                    }
                }
            }
            return prizes[0];
        }

        private void CreateConnectCTADialog(Match.SocialManager.LoginPlacement loginPlacement)
        {
            ChildDialog = new FBCallToAction(city.DataTrackingName(), loginPlacement);
        }

        /// <summary>
        /// Waits at least half a second and keeps polling while popups are blocked or the player is
        /// already connected, then counts this event toward the connect prompt.
        /// </summary>
        protected IEnumerator<object> ShowConnectCTATask()
        {
            do
            {
                yield return 0.5f;
            }
            while (!CanShowPopups() || The.SocialManager.IsConnected);

            bool needsSave = false;

            DateTime now = TimeServer.GetTime(false);
            // With both counters at zero a new session starts now; after ConnectCTASessionDuration
            // seconds the session and both counters reset.
            if (The.ApplicationData.ConnectCTADisplays == 0 && The.ApplicationData.ConnectCTAEventCounter == 0)
            {
                The.ApplicationData.ConnectCTASessionStartTime = now;
                needsSave = true;
            }
            else if ((now - The.ApplicationData.ConnectCTASessionStartTime).TotalSeconds >= The.Config.ConnectCTASessionDuration)
            {
                The.ApplicationData.ConnectCTASessionStartTime = now;
                The.ApplicationData.ConnectCTADisplays = 0;
                The.ApplicationData.ConnectCTAEventCounter = 0;
                needsSave = true;
            }

            // Each call counts one event until the per-session display limit is reached. With a
            // threshold of 3 and a limit of 2, the 3rd and 6th events show the prompt, and later
            // events aren't counted until the session resets.
            if (The.ApplicationData.ConnectCTADisplays < The.Config.ConnectCTAMaxDisplaysPerSession)
            {
                if (++The.ApplicationData.ConnectCTAEventCounter >= The.Config.ConnectCTADisplayEachAfterNumEvents)
                {
                    The.ApplicationData.ConnectCTAEventCounter = 0;
                    The.ApplicationData.ConnectCTADisplays++;
                    CreateConnectCTADialog(Match.SocialManager.LoginPlacement.CityMapCallToAction);
                }
                needsSave = true;
            }

            if (needsSave)
            {
                The.ApplicationData.Save();
            }
        }

        /// <summary>
        /// Builds a grid from child Image tiles named by row and column digits ("11", "12", …),
        /// hides those tiles and draws the grid in a render callback.
        /// </summary>
        private Grid SetupGrid(Widget root)
        {
            // KLUDGE: Grid tiles are dynamically scaled to look pretty everywhere and to fit screen width.
            // scale = 160% is a found trick to make it look good on High Res Retina, too.
            var scale = 1.6f;
            if (city == City.Johannesburg)
            {
                scale = 1f;
            }

            Vector2 testCell = root["11"].Size;
            // The tile count is the root size over the "11" tile size, rounded up: a 1000x600 root
            // with 256x256 tiles gives 4x3.
            IntVector2 cellsCount = (root.Size / testCell).CeilingVector();

            var grid = new Grid(cellsCount);
            int cellsX = cellsCount.X;
            int cellsY = cellsCount.Y;
            for (int i = 0; i < cellsX; i++)
            {
                grid.SetColumnPosition(i, testCell.X * i);
            }
            for (int j = 0; j < cellsY; j++)
            {
                grid.SetRowPosition(j, testCell.Y * j);
            }
            // The closing column edge uses the width of the child at index cellsX-1 and the
            // closing row edge the height of the last child, so the root's node order matters.
            grid.SetColumnPosition(cellsX, testCell.X * (cellsX - 1) + (int)root.Nodes[cellsX - 1].AsWidget.Width);
            grid.SetRowPosition(cellsY, testCell.Y * (cellsY - 1) + (int)root.Nodes[cellsX * cellsY - 1].AsWidget.Height);

            for (int j = 0; j < cellsCount.X; j++)
            {
                for (int i = 0; i < cellsCount.Y; i++)
                {
                    // int + string concatenates, so row i=0 and column j=1 look up "12".
                    Image cell = root[(i + 1) + (j + 1).ToString()] as Image;

                    grid.SetupCell(j, i, cell.Sprite, cell.UV0, cell.UV1);
                    cell.Visible = false;
                }
            }

            MigrationExtension.AddEventOnRendered((root as Frame), () =>
            {
                // Each frame the camera view bounds are divided by scale to get the area handed to
                // grid.Draw.
                Vector2 rect1Min = Camera.ViewMins / scale;
                Vector2 rect1Max = Camera.ViewMaxs / scale;

                // While a transition is in progress on the unlocked grid, the previous mask sprite
                // and the current mask are combined into a lazily created render texture of the
                // mask atlas size, and that texture stands in for the mask during one draw.
                if (gridTransitionFraction > 0 && grid == gridUnlocked)
                {
                    if (gridTransitionMergeTex == null)
                    {
                        // Can't initialize this from map scene unfortunately because of "A rendering callback was specified outside the rendering stage." checks.
                        gridTransitionMergeTex = new RenderTexture(grid.MaskSprite.AtlasTexture.ImageSize.Width, grid.MaskSprite.AtlasTexture.ImageSize.Height, Format.RGBA8888);
                        gridTransitionMergeSprite = new Sprite(SpriteData.CreateRectangularFromTexture(gridTransitionMergeTex));
                    }

                    var material = MapUtilities.MergeMasksMaterial.Instance;

                    RendererWrapper.Current.PushRenderTarget(gridTransitionMergeTex);
                    // The full state is pushed so PopState below restores it; the quad positions
                    // span -1..1 and both UV sets span 0..1 to cover the whole target.
                    RendererWrapper.Current.PushState(~RenderState.None);
                    RendererWrapper.Current.Transform1 = Matrix32.Identity;
                    RendererWrapper.Current.ColorWriteEnabled = ColorWriteMask.All;
                    RendererWrapper.Current.Transform2 = Matrix32.Identity;
                    RendererWrapper.Current.DepthState = DepthState.DepthDisabled;
                    RendererWrapper.Current.CullMode = CullMode.None;
                    RendererWrapper.Current.ScissorState = ScissorState.ScissorDisabled;
                    RendererWrapper.Current.Viewport = new Viewport(0, 0, gridTransitionMergeTex.ImageSize.Width, gridTransitionMergeTex.ImageSize.Height);
                    var vertices = new[] {
                                    new Vertex()
                                    {
                                        Pos = new Vector2(-1, -1),
                                        UV1 = new Vector2(0,0),
                                        UV2 = new Vector2(0,0),
                                    },
                                    new Vertex()
                                    {
                                        Pos = new Vector2(1,-1),
                                        UV1 = new Vector2(1,0),
                                        UV2 = new Vector2(1,0),
                                    },
                                    new Vertex()
                                    {
                                        Pos = new Vector2(1,1),
                                        UV1 = new Vector2(1,1),
                                        UV2 = new Vector2(1,1),
                                    },
                                    new Vertex()
                                    {
                                        Pos = new Vector2(-1,1),
                                        UV1 = new Vector2(0,1),
                                        UV2 = new Vector2(0,1),
                                    },
                                };
                    var tex1 = gridTransitionFromSprite.AtlasTexture;
                    var tex2 = grid.MaskSprite.AtlasTexture;
                    // The merge material gets 1 minus the transition fraction, e.g. a fraction of
                    // 0.25 passes 0.75.
                    var factor = 1f - gridTransitionFraction;
                    RendererWrapper.Current.Clear(Lime.Color4.FromFloats(1f, 1f, 1f, 0f));
                    RendererWrapper.Current.Callback(() =>
                    {
                        material.TransitionFactor = factor;
                        Renderer.DrawTriangleFan(tex1, tex2, material, vertices, vertices.Length);
                    });
                    RendererWrapper.Current.PopState();
                    RendererWrapper.Current.PopRenderTarget();

                    // The original mask sprite is put back right after drawing so only this frame
                    // uses the merged texture.
                    var origSprite = grid.MaskSprite;
                    grid.MaskSprite = gridTransitionMergeSprite;
                    grid.Draw(rect1Min, rect1Max, Color4.White);
                    grid.MaskSprite = origSprite;
                }
                else if (gridTransitionFraction > 0 && grid == gridLocked)
                {
                    // For the locked grid during a transition, its cell mask is merged with the
                    // inverse of the previous mask for one draw, then restored.
                    var origMask = grid.CellMask;
                    grid.CellMask = Grid.MergeMasks(origMask, Grid.InverseMask(gridTransitionFromMask));
                    grid.Draw(rect1Min, rect1Max, Color4.White);
                    grid.CellMask = origMask;
                }
                else
                {
                    grid.Draw(rect1Min, rect1Max, Color4.White);
                }
            });

            return grid;
        }

        /// <summary>
        /// The unlocked mask comes from a GridMask component on the map when present, else from
        /// Grid.GetMask; the locked grid always uses the inverse, so the two grids cover
        /// complementary cells.
        /// </summary>
        protected void UpdateGridMask()
        {
            var keyBuilding = GetBuildingId();

            string gridMaskFromComponent = GetGridMaskFromComponent(keyBuilding);
            gridUnlocked.MaskSprite = city.CreateMapMask(keyBuilding);
            if (gridMaskFromComponent != null)
            {
                gridUnlocked.CellMask = gridMaskFromComponent;
            }
            else
            {
                gridUnlocked.CellMask = Grid.GetMask(city, keyBuilding);
            }
            gridLocked.CellMask = Grid.InverseMask(gridUnlocked.CellMask);
        }

        /// <summary>
        /// Normally the next key building index, capped at the total: 3 of 5 built gives 4, all 5
        /// built gives 5. Sydney-new and NorthPole2 use the built count itself, here 3.
        /// </summary>
        private int GetBuildingId()
        {
            var buildingsBuilt = cityData.KeyBuildings.Count(b => b);

            int keyBuilding = 0;
            if (city.IsSydneyNew() || city == City.NorthPole2)
            {
                keyBuilding = buildingsBuilt;
            }
            else
            {
                keyBuilding = Math.Min(buildingsBuilt + 1, cityConfig.KeyBuildings.Count);
            }

            return keyBuilding;
        }

        /// <summary>
        /// The component takes a 0-based index, so building id 4 asks for mask 3. Returns null when
        /// the map has no GridMask component.
        /// </summary>
        private string GetGridMaskFromComponent(int bId)
        {
            if (map["Map"].Components.TryGet<GridMask>(out var gridMask))
                return gridMask.GenerateTextMask(bId - 1) as string;
            return null;
        }

        /// <summary>
        /// Only in cities that allow a trade center, marks the exchange as built once the building
        /// is constructed or the AbilityResourceExchange purchase exists.
        /// </summary>
        private void UpdateResourceExchangeState()
        {
            if (!city.IsTradeCenterAllowed())
                return;

            if (The.Progress.IsResourceExchangeBuildingConstructed() || The.Progress.IsPurchased("AbilityResourceExchange"))
            {
                MakeResourceExchangeBuilt.SafeInvoke();
            }
        }
    }
}
