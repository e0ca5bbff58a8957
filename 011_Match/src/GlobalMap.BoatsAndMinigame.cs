using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland.TicketMania;
using TravelMatch.Types;

namespace Match
{
    public partial class GlobalMap : AsyncDialog, IMapInternals, IIslandBadgeHandler
    {
        public GlobalMap() : this(false)
        {
            TrialLifeLifter.TrialLifeLifter @event = The.EventManager.TrialLifeLifter;
            IEnumerator<object> ShowExpirationDialogTask()
            {
                @event.Progress.LastTimeShown = TimeServer.GetTime(false);
                TrialLifeLifter.TrialLifeLifter.ExpirationDialog expirationDialog = new TrialLifeLifter.TrialLifeLifter.ExpirationDialog();
                yield return expirationDialog.WaitForDisappear();
                @event.Progress.AfterEventDiscountEndedHandled = true;
            }
            Root.Tasks.Add(ShowExpirationDialogTask());
        }

        /// <summary>
        /// Shows or hides the download button on an island card and, when enabled, wires its click.
        /// Bundle and unlock state are read once here, so the handler sees their values as of this
        /// call, not as of the click.
        /// </summary>
        private void EnableBuyIslandCache(bool enabled, CityInfo cityInfo)
        {
            DLCBundle bundle = cityInfo.GetBundle();
            bool temporallyUnlocked = !AllCitiesAreUnlocked && !cityInfo.City.IsUnlockedInFlow(The.Progress) && !The.Progress.GetCityData(cityInfo.City).UnlockedUntil.Permanently();
            Lime.Widget btnDownloadCache = FindCitySlot(cityInfo)["BtnDownload"];
            btnDownloadCache.RunAnimation(enabled
                ? "Visible"
                : "Hidden");
            // When disabled, the button keeps whatever Clicked handler it already had; only the
            // animation changes.
            if (!enabled)
            {
                return;
            }

            void OnDownloadButtonClick()
            {
                if (closing)
                {
                    return;
                }
                if (CityExtensions.NotUsingPin(cityInfo.City))
                {
                    PlayCity(cityInfo, false, false, false);
                    return;
                }
                // The click counts as "already on this city" only if this exact button is the
                // selected slot and the globe has finished centering on it. Otherwise the city is
                // selected first.
                bool isOnSelectedCity = selectedCitySlot == btnDownloadCache && selectedCityCentered;
                IEnumerator<object> FunctionForSettle()
                {
                    if (!isOnSelectedCity)
                    {
                        SelectCity(cityInfo, false, false, true, true);
                        // If selecting opened the info popup, wait for it to close and for the
                        // play group to be present before handling the download, so the two
                        // dialogs don't overlap.
                        if (cityInfoPopupShown)
                        {
                            yield return Task.WaitWhile(() => cityInfoPopupShown);
                            yield return Root["CityPlayGroup"];
                        }
                    }

                    DownloadButtonClick(cityInfo, bundle, temporallyUnlocked);
                }

                // A city with no bundle, or an installed one, needs no download and is played at
                // once. The settle task is used only when content still has to be fetched.
                if (bundle == null || bundle.Installed)
                {
                    if (!isOnSelectedCity)
                    {
                        HidePlayGroup();
                    }

                    PlayCity(cityInfo, isOnSelectedCity, false, false);
                    return;
                }
                // Advance(0) runs the task's first step right away, so selection starts on the
                // same frame as the click.
                Root.Tasks.Add(FunctionForSettle).Advance(0);
            }

            btnDownloadCache.Clicked = OnDownloadButtonClick;
        }

        /// <summary>
        /// Wires one boat's side-panel slot: arrival polling, the unload button and speed-ups by
        /// gold or ad. Every closure captures this boat and this panel widget.
        /// </summary>
        private void SetupBoatSlot(Boat boat, Lime.Widget sidePanelWidget)
        {
            void SelectDestinationCity()
            {
                SelectCity(cityInfoChain[boat.cityTo], false, true, true, true);
            }

            void UpdateArrival(float delta)
            {
                // Once arrival is recorded it is never rechecked, so UpdateBoatArrivalTime runs
                // only while the boat is still travelling.
                if (!boat.Arrived)
                {
                    boat.Arrived = UpdateBoatArrivalTime(boat, false);
                }
            }

            void ShowSkipBoatDialog()
            {
                new SkipBoat(boat.cityFrom, City.Sydney, AcceleratingMapBoat).GoldBarProvider = GetGoldBar;
            }

            void WatchAdForBoat()
            {
                Root.Tasks.Add(WatchAdForBoatTask());
            }

            IEnumerator<object> WatchAdForBoatTask()
            {
                TaskResult<Match.Advertisement.AdvertisementPendingResult> taskResult = new TaskResult<Match.Advertisement.AdvertisementPendingResult>();
                yield return The.AdvertisementManager.ShowAdvertisementTask(taskResult, Match.Advertisement.AdvertisementLocation.ResourceShipping, false, null);
                if (taskResult.Value.Rewarded)
                {
                    DataTracking.FireEvent("app", "ads", "rewarded_video_resource_shipping", "watch", 1, new DataTracking.StatGroup[]
                    {
                        new DataTracking.StandardStats(),
                        new DataTracking.UserStats(),
                        new DataTracking.BalanceStats(default(City?)),
                        new DataTracking.FlagStats(),
                        new DataTracking.ABTestStats(),
                        new DataTracking.EventStats(Array.Empty<Event>())
                    });
                    AcceleratingMapBoat();
                }
            }

            void AcceleratingResourceBoat()
            {
                CityData fromCity = The.Progress.GetCityData(boat.cityFrom);
                CityData city = The.Progress.GetCityData(boat.cityTo);
                int artCityDataTech = 0;
                int techCityDataScience = 0;
                int scienceAmount = 0;
                // The locals are mismatched on purpose for FireEventCollectSoft's argument order.
                // Industrial cargo is counted in the third argument, science in the second and art
                // in the first. Keep this mapping if the tracking call changes.
                switch (fromCity.BoatSentResourceType)
                {
                    case ResourceBuildingType.Industrial:
                        city.TechResources += fromCity.BoatSentResourceAmount;
                        scienceAmount += fromCity.BoatSentResourceAmount;
                        break;
                    case ResourceBuildingType.Science:
                        city.ScienceResources += fromCity.BoatSentResourceAmount;
                        techCityDataScience += fromCity.BoatSentResourceAmount;
                        break;
                    case ResourceBuildingType.Art:
                        city.ArtResources += fromCity.BoatSentResourceAmount;
                        artCityDataTech += fromCity.BoatSentResourceAmount;
                        break;
                }
                // Clearing the timestamp marks the boat as unloaded. Saving right away means a
                // restart cannot hand out the cargo twice.
                fromCity.BoatSentTimeStamp = null;
                The.ApplicationData.Save();
                if (boats.All(other => other == boat))
                {
                    sidePanelWidget["ResCargoList"].RunAnimation("NoBoats");
                    sidePanelWidget["ResCargoList"].RunAnimation("Show", "ResCargoListShow/Hide");
                }
                DataTracking.FireEventCollectSoft(artCityDataTech, scienceAmount, techCityDataScience, 0, "port", boat.cityTo);
                // Unhook the handler before the hide animation so that a second tap during the
                // animation cannot add the resources again.
                boat.slot["BtnUnload"].Clicked -= AcceleratingResourceBoat;
                Root.Tasks.Add(HideBoat_Mode());
            }

            IEnumerator<object> HideBoat_Mode()
            {
                boat.slot["Message"].Text = boat.slot["Message"].Text.Localize(new object[]
                {
                    CityExtensions.GetLocalizationName(boat.cityTo, true)
                });
                yield return boat.slot.RunAnimation("Start", "SendingMessageAni");
                // Shrink the slot's height to zero over 0.2 seconds before removing it, so the
                // list closes up smoothly.
                foreach (float height in Task.LinearMotion(0.2f, boat.slot.Size.Y, 0f))
                {
                    boat.slot.Size = new Lime.Vector2(boat.slot.Size.X, height);
                    yield return null;
                }
                // Removal happens only after the animation, so the boat stays in boats until it
                // has disappeared.
                boats.Remove(boat);
                boatListView.Remove(boat.slot);
                boat.slot.UnlinkAndDispose();
            }

            void AcceleratingMapBoat()
            {
                // An arrived boat has nothing left to speed up, and moving its timestamp back
                // again would change nothing useful.
                if (boat.Arrived)
                {
                    return;
                }
                CityData ins = The.Progress.GetCityData(boat.cityFrom);
                // Backdates the send time by the full trip time plus 10 seconds. For example, with
                // a 3600 s trip the boat now appears to have left 3610 s ago, so the next arrival
                // check sees it as arrived.
                ins.BoatSentTimeStamp = new DateTime?(TimeServer.GetTime(false) - new System.TimeSpan(0, 0, CityExtensions.GetBoatTravelTimeTo(boat.cityFrom, (City)ins.BoatSentDestination) + 10));
                The.ApplicationData.Save();
            }

            boat.slot.Updating += UpdateArrival;
            boat.slot["BtnUnload"].Clicked += AcceleratingResourceBoat;
            boat.slot["BtnSkip"].Clicked += ShowSkipBoatDialog;
            boat.slot["BtnMovie"].Clicked += WatchAdForBoat;
        }

        private IEnumerator<object> RunMinigameTask()
        {
            Match.BuildYourIsland.BuildYourIsland buildYourIsland = The.EventManager.BuildYourIsland;
            // Skipping still marks the mini-game completed and saves before playing the city, so
            // it is not offered again.
            if (buildYourIsland.Progress.ShouldSkipMinigame)
            {
                buildYourIsland.Progress.IsMiniGameCompleted = true;
                The.ApplicationData.Save();
                PlayCity(buildYourIslandCityInfo, false, false, false);
                yield break;
            }
            MiniGame.MinigameSpentSeconds = 0f;
            DataTracking.FireEvent("buildyourisland", "minigame", "", "start", 0, new DataTracking.StatGroup[]
            {
                new DataTracking.StandardStats(),
                new DataTracking.UserStats(),
                new DataTracking.BalanceStats(default(City?)),
                new DataTracking.FlagStats(),
                new DataTracking.ABTestStats(),
                new DataTracking.EventStats(Array.Empty<Event>())
            });
            DisableBackButtonHandling = true;
            // Completion is saved before the game even starts, so leaving midway won't replay it.
            // NeedSelectIslandOnGlobe stays set until the player presses Play on the finisher
            // scene.
            buildYourIsland.Progress.IsMiniGameCompleted = true;
            buildYourIsland.Progress.NeedSelectIslandOnGlobe = true;
            The.ApplicationData.Save();
            var islandPin = FindPin("IslandMiniGame");
            islandPin.Visible = true;
            islandPin.Opaque = false;
            Root["CloudsFront"].Visible = false;
            Animating = true;
            manualRotationLocked = true;

            if (!MinigameFromReopen)
            {
                Widget btnPlay = Root["BtnPlay"];
                // On a fresh start the globe keeps spinning at about 0.15π rad/s until Play is
                // clicked. Reopening skips this idle spin.
                while (unityLoadingMode || !btnPlay.WasClicked())
                {
                    camera.Yaw += Task.Current.Delta * (Mathf.Pi / 2) * 0.3f;
                    yield return null;
                }
            }
            if (Toolbox.IsSkinEnabled(Skins.Birthday))
            {
                Widget widget3a = Root.TryFind<Widget>("MainMenuLegacy/BirthdaySkin/BirthdaySkin");
                if (widget3a != null)
                {
                    // When reopening, the birthday skin is hidden instantly instead of being
                    // animated out.
                    widget3a.TryRunAnimation(MinigameFromReopen
                        ? "Hidden"
                        : "Hide");
                }
            }
            Widget miniGameGroup = Root["IslandMiniGameGroup"];
            AssetLoader<Widget>.AssetResult globeGroupAsset;
            yield return new NodeAssetLoader<Widget>(buildYourIsland.GetFolderPath() + "/MiniGameGlobeGroup", out globeGroupAsset, null).LoadAsyncTask();
            // The loaded asset is disposed when the block ends; ReplaceContentSafe must have taken
            // what it needs by then.
            using (Widget asset = globeGroupAsset.Asset)
            {
                miniGameGroup.ReplaceContentSafe(asset);

                MiniGame miniGame = new MiniGame(this);
                miniGame.MoveCameraAwayFromTarget(MinigameFromReopen);
                if (!MinigameFromReopen)
                {
                    yield return Root.RunAnimation("IslandMiniGame");
                }
                else
                {
                    Root.RunAnimation("IslandMiniGameInstant");
                }

                yield return miniGame.ShowHideAni.Show(false);
                yield return miniGameGroup.RunAnimation("Run", "Intro");
                Animating = false;

                TutorialInfo minigameTutorialInfo = new TutorialInfo
                {
                    Text = "[26884]Scroll the Globe and use the Found-o-meter to find a mystery over the ocean. It will be filling up when you'll get closer. Let's start the searching!",
                    CloseMode = TutorialCloseMode.ClickThrough
                };

                const TravelMatch.Types.Sam.SamSkin samSkin = TravelMatch.Types.Sam.SamSkin.MiniGame;
                var tutorial = ShowTutorialScene(minigameTutorialInfo, null, samSkin, null);
                // Input is locked for 0.4 seconds so the first tutorial bubble cannot be clicked
                // away by accident.
                using (new LockingFrame(The.World, "IslandMiniGameTask", 397))
                {
                    yield return 0.4f;
                }
                manualRotationLocked = false;
                yield return tutorial.WaitClickThrough();
                yield return tutorial.WaitForDisappear();
                yield return 0.5f;
                yield return miniGame.Run();
                WaitPredicate hideMiniGame = miniGame.ShowHideAni.Hide(false);
                miniGame.CinematicShowHideAni.Show(false);

                // This lock is held across the finisher asset load and released by hand only after
                // the finisher has shown. That is why it is not in a using block.
                LockingFrame rootLockingFrame = new LockingFrame(Root, "IslandMiniGameTask", 408);
                AssetLoader<Widget>.AssetResult finisherAsset;
                yield return new NodeAssetLoader<Widget>(buildYourIsland.GetFolderPath() + "/MiniGameIslandOpening", out finisherAsset, null).LoadAsyncTask();
                // The hide animation was started before the load so the two overlap. Waiting on it
                // here keeps the finisher from appearing over the mini-game.
                yield return hideMiniGame;
                Widget finisherScene = finisherAsset.Asset;
                finisherScene.Layer = 23;

                finisherScene["Title"].Text = buildYourIsland.PinName;
                The.World.PushNode(finisherScene);
                finisherScene.Tasks.Add(PinElementsAnimationTask(), null).Advance(0);

                using (new LockingFrame(The.World, "IslandMiniGameTask", 417))
                {
                    Match.BuildYourIsland.Animations.ShowHide finisherShowHide = new Match.BuildYourIsland.Animations.ShowHide(finisherScene);
                    // The ShowPin marker triggers the pin building and highlight partway through
                    // the finisher animation.
                    finisherScene.Animations.Find("ShowHide").Markers["ShowPin"].CustomAction += ShowHideCustomAction;
                    finisherScene.Animations.Find("ShowHide").Markers["CinematicOff"].CustomAction += CinematicOffCustomAction;
                    WaitPredicate showFinisher = finisherShowHide.Show(false);
                    miniGame.PinHighlightShowHideAni.Hide(false);
                    const float ZOOM_SCALE = 1.5f;
                    Root.Tasks.Add(ZoomTask(scale, ZOOM_SCALE, 0.3f, false));
                    yield return showFinisher;
                    rootLockingFrame.Dispose();

                    manualRotationLocked = true;
                    Widget playBtn = finisherScene["BtnPlay"];
                    tutorial = ShowTutorialScene(new TutorialInfo
                    {
                        Text = "[26885]You have found a Mystery Island! You can own it now and decorate it however you want!",
                        CalcTargetPoint = delegate()
                        {
                            // The hint points at the lower part of the Play button, 80% down its
                            // height. It is recomputed every frame because the button animates.
                            return playBtn.LocalToWorldCoordinates(new Vector2(
                                playBtn.Size.X * 0.5f,
                                playBtn.Size.Y * 0.8f));
                        },
                        CloseMode = TutorialCloseMode.ManualNonBlocking,
                        UpdateHighlightEveryFrame = true
                    }, null, samSkin, null);
                    // This callback runs only once: it removes itself, then clears the flag when
                    // Play is pressed.
                    void ReleaseCallback()
                    {
                        playBtn.Clicked -= ReleaseCallback;
                        The.EventManager.BuildYourIsland.Progress.NeedSelectIslandOnGlobe = false;
                    }

                    playBtn.Clicked += ReleaseCallback;

                    void ShowHideCustomAction()
                    {
                        ShowPinBuilding(The.EventManager.BuildYourIsland, finisherScene);
                        ShowPinHighlight();
                    }
                }

                yield return tutorial.WaitForDisappear();
                // The flag is cleared again in case the tutorial closed without Play being
                // pressed.
                The.EventManager.BuildYourIsland.Progress.NeedSelectIslandOnGlobe = false;

                // Keeps the finisher's pin elements over the island pin while the globe turns.
                IEnumerator<object> PinElementsAnimationTask()
                {
                    while (true)
                    {
                        finisherScene["PinElements"].Position = GetModelNodeScreenPosition(islandPin, finisherScene);
                        yield return null;
                    }
                }

                void CinematicOffCustomAction() => miniGame.CinematicShowHideAni.Hide(false);

                void ShowPinHighlight() => miniGame.PinHighlightShowHideAni.Show(false);

                void ShowPinBuilding(Match.BuildYourIsland.BuildYourIsland island, Widget scene)
                {
                    islandPin.Visible = true;
                    islandPin.Opaque = true;
                }
            }
        }
    }
}
