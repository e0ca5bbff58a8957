/*
 * Drives the globe screen's interface and its recurring background work: showing, hiding and
 * animating the UI, answering deep links, polling the message counter, the cross-promotion button,
 * the vacation and voucher labels, and the step-by-step globe tutorials. Most behaviour runs as
 * coroutines added to Root.Tasks, and they share instance flags such as closing, coinsCloudShown,
 * requestReload, pinsLocked and the rotation and zoom locks. The tutorial coroutines set those
 * locks, then clear them in their release callbacks, so each one must finish or be closed before
 * the globe takes input again. Static helpers decide whether a city counts as unlocked by a promo.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Components;
using Match.Events;
using Match.SocialManager;
using Match.Tutorial;

using Match.ScreensAndDialogs.Map;
using Match.Social;
using TravelMatch.Types;
using TravelMatch.Types.Sam;
using Toolbox = Match.Toolbox;
using MapFlowEvent = Match.MapFlowEvent<Match.GlobalMap>;
using Match;
using Match.BuildYourIsland.TicketMania;


namespace Match
{
    public partial class GlobalMap : AsyncDialog, IMapInternals, IIslandBadgeHandler
    {
        /// <summary>
        /// True only when the tier reported for this level and sub-level is exactly 3; any other
        /// value, including a higher one, gives false.
        /// </summary>
        private static bool AreAllTiersCompleted(CityData cityData, int level, int subLevel) =>
            cityData.GetTier(level, subLevel) == 3;

        /// <summary>
        /// Polls once per frame and fires the queued map events only when the dialog is idle and on
        /// top, so popups never appear during a transition or under another dialog.
        /// </summary>
        private IEnumerator<object> ShowPopupsTask()
        {
            while (Animating || !IsTopDialog())
            {
                yield return null;
            }

            globalMapFlowManager.ShowMapEvents();
        }

        /// <summary>
        /// Polls each frame while canUpdateBundles is set. The task ends on the first successful
        /// update, so it reopens the map at most once. During the intro or the island mini game it
        /// ends without reopening.
        /// </summary>
        private IEnumerator<object> BundlesUpdateTask()
        {
            while (true)
            {
                if (canUpdateBundles && DLCBundlesUpdater.TryUpdate())
                {
                    if (!intro && !islandMiniGame)
                    {
                        Logger.Write("Reopening global map since there are updated DLC");
                        Reopen();
                    }

                    yield break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// Returns false without showing anything when the city has no share assets. The icon
        /// argument, when given, replaces the asset's own icon.
        /// </summary>
        public bool ShowShareMessageCheat(City city, string icon = null)
        {
            var friendDataAndContext = city.GetEventCityFacebookShareAssets();
            if (friendDataAndContext == null)
            {
                return false;
            }
            new MapHelperMessage(
                friendDataAndContext.Text,
                friendDataAndContext.Message,
                icon ?? friendDataAndContext.Icon,
                friendDataAndContext.Title,
                null,
                SamSkin.Regular,
                SamAnimation.Urgent1,
                SocialManager.LoginPlacement.GlobalMapShareMessageCheat);

            return true;
        }

        /// <summary>
        /// Starts the animated hide of the main UI, side panel and control panel, and also hides
        /// the play group. ShowUI does not bring the play group back.
        /// </summary>
        public void HideUI()
        {
            Root["Ui"].RunAnimation("Hide");
            sidePanel.RunAnimation("Hide");
            Root["ControlPanelGroup"].RunAnimation("Hide", "Show/Hide");
            HidePlayGroup();
        }

        /// <summary>
        /// Same widgets as HideUI, but it runs the "Hidden" state so they vanish without a
        /// transition.
        /// </summary>
        public void HideUIImmediately()
        {
            Root["Ui"].RunAnimation("Hidden");
            sidePanel.RunAnimation("Hidden");
            Root["ControlPanelGroup"].RunAnimation("Hidden", "Show/Hide");
            HidePlayGroup();
        }

        /// <summary>
        /// Uses SwitchAnimation rather than RunAnimation for the same widgets and the same
        /// play-group hide.
        /// </summary>
        public void HideUICarefully()
        {
            Root["Ui"].SwitchAnimation("Hide");
            sidePanel.SwitchAnimation("Hide");
            Root["ControlPanelGroup"].SwitchAnimation("Hide", "Show/Hide");
            HidePlayGroup();
        }

        public void ShowUI()
        {
            Root["Ui"].RunAnimation("Show");
            sidePanel.RunAnimation("Show");
            Root["ControlPanelGroup"].RunAnimation("Show", "Show/Hide");
        }

        /// <summary>
        /// Chooses one of two flows from the current cascade event's threshold state.
        /// OnEventCompleted is chained to run after PlayEventTask finishes, and the task carries
        /// the flow's tag so it can be found or stopped by that tag.
        /// </summary>
        public void RunCascadeFlowEvent()
        {
            var cascadeEvent = The.EventManager.ActualCascadeEvent;
            MapFlowEvent flow;
            if (cascadeEvent.IsThresholdPassed())
            {
                flow = new Match.ScreensAndDialogs.Map.Map.CascadeEventThresholdPassedFlow<GlobalMap>(null);
            }
            else
            {
                flow = new Match.ScreensAndDialogs.Map.Map.CascadeEventThresholdNotPassedFlow<GlobalMap>(null);
            }
            Root.Tasks.Add(Toolbox.ContinueWith(flow.PlayEventTask(this), () => flow.OnEventCompleted()), flow.Tag);
        }

        /// <summary>
        /// Building is deferred: Act runs only when ShopBuilder.CheckIfReadyAndContinue calls it,
        /// so the tutorial flag is read at that moment and not when OpenStore is called.
        /// </summary>
        public void OpenStore(bool showKingPack = false, ShopPages page = ShopPages.None)
        {
            void Act()
            {
                var shop = new ShopBuilder().SetRequestedPage(page);
                // The tutorial flag is lowered only while the shop is built and then restored, so
                // progress still reports the tutorial afterwards. If Build throws, the flag stays
                // false.
                if (The.Progress.IsTutorial)
                {
                    The.Progress.IsTutorial = false;
                    shop.Build();
                    The.Progress.IsTutorial = true;
                }
                else
                {
                    shop.Build();
                }
            }

            ShopBuilder.CheckIfReadyAndContinue(Act);
        }
        /// <summary>
        /// Shows nothing unless the config allows auto-showing on the globe and a starter pack can
        /// be offered.
        /// </summary>
        private IEnumerator<object> ShowStarterPackPopupIfNeeded()
        {
            if (!The.Config.AutoShowStarterPackOnTheGlobe || !The.Progress.CanOfferStarterPackInShop())
            {
                yield break;
            }
            // Cooldown is in seconds. For example, with a cooldown of 3600 and a last show 1800
            // seconds ago, 1800 <= 3600, so the popup is skipped.
            if ((TimeServer.GetTime() - The.Progress.StarterPackPopupLastTimeAutoShown).TotalSeconds <= The.Config.StarterPackAutoShowCooldown)
            {
                yield break;
            }
            // The timestamp is stored before the dialog opens, so the cooldown starts even if the
            // player dismisses the offer at once.
            The.Progress.StarterPackPopupLastTimeAutoShown = TimeServer.GetTime();
            var dialog = new StarterPackOffer();
            yield return dialog.WaitForDisappear();
        }

        /// <summary>
        /// Counts one more event popup and records its time, then saves the application data at
        /// once so the count survives a restart.
        /// </summary>
        private void UpdatePopupLastTimeShown(DateTime time)
        {
            The.Progress.EventPopupShownCount++;
            The.Progress.EventPopupLastTimeShown = time;
            The.ApplicationData.Save();
        }

        /// <summary>
        /// The coroutine ends at once; the deep link is handled inside the ProcessDeeplinks
        /// callback.
        /// </summary>
        private IEnumerator<object> ShowCityDeeplink()
        {
            DeepLinkManager.Instance.ProcessDeeplinks(DeepLinkManager.DeepLinkEvents.City, city =>
            {
                // The lowercased link value "sydneynew" is rewritten to "sydney" before the enum
                // is parsed.
                if (city.ToLower() == "sydneynew")
                {
                    city = "sydney";
                }
                // Parsing ignores case. An unparsable or unavailable city falls through to the
                // "not available" alert.
                if (Toolbox.TryParseEnum<City>(city, true, out City highlightCity) && highlightCity.IsAvailable())
                {
                    var bundle = highlightCity.GetBundle();
                    // A null bundle means the city needs no download. A city must have its bundle
                    // installed or need none, and also be unlocked, to play directly.
                    if ((bundle == null || bundle.Installed) && CityTools.IsUnlocked(highlightCity))
                    {
                        new Confirmation(
                            "[15047]Deeplink - Taking you to {0}".Localize(highlightCity.GetLocalizationName(false)),
                            () => PlayCity(GetCityInfo(highlightCity), false, false, false));
                        return;
                    }
                    if (!CityTools.IsUnlocked(highlightCity))
                    {
                        new Confirmation(
                            "[15048]Deeplink - Sorry you don't have access to {0}".Localize(highlightCity.GetLocalizationName(false)),
                            () => SelectCityOrFlash(GetCityInfo(highlightCity)));
                        return;
                    }
                    // Reached only when the bundle is non-null and not installed and the city is
                    // unlocked, because a null bundle leads to one of the two branches above. The
                    // extra GetBundle call is therefore always non-null here.
                    if (!highlightCity.GetBundle().Installed)
                    {
                        new Confirmation(
                            "[15049]Deeplink - Please download {0}".Localize(highlightCity.GetLocalizationName(false)),
                            () => SelectCityOrFlash(GetCityInfo(highlightCity)));
                        return;
                    }
                }
                else
                {
                    new AlertDialog("[15613]Deeplink - city {0} is not available".Localize(city), Layer.Alert);
                }
            });
            yield break;
        }

        /// <summary>
        /// Handles event deep links in two ways: a value that parses as a City enum is checked as a
        /// challenge city, and any other value is compared with the configured mutable and
        /// weekend-getaway event IDs.
        /// </summary>
        private IEnumerator<object> ShowChallengeDeeplink()
        {
            DeepLinkManager.Instance.ProcessDeeplinks(DeepLinkManager.DeepLinkEvents.Event, eventCity =>
            {
                if (Toolbox.TryParseEnum<City>(eventCity, true, out City highlightChallenge))
                {
                    // A completed challenge shows its configured completion message instead of
                    // opening the city.
                    if (CityTools.IsCompleted(highlightChallenge))
                    {
                        new MapHelperMessage(
                            Match.ReskinnableCity.ReskinnableCityConfig.GetConfig(highlightChallenge).CompletedMessage.Localize(),
                            null,
                            null,
                            null,
                            null,
                            SamSkin.Regular,
                            SamAnimation.Talk,
                            SocialManager.LoginPlacement.Unknown);
                        return;
                    }
                    if (CityTools.IsChallengeActive(highlightChallenge))
                    {
                        if (highlightChallenge.GetBundle().Installed)
                        {
                            new Confirmation(
                                "[15050]Deeplink - Going to event {0}".Localize(highlightChallenge.GetLocalizationName(false)),
                                () => PlayCity(GetCityInfo(highlightChallenge), false, false, false));
                            return;
                        }
                        new Confirmation(
                            "[15051]Deeplink - Download {0} to play".Localize(highlightChallenge.GetLocalizationName(false)),
                            () => SelectCityOrFlash(GetCityInfo(highlightChallenge)));
                        return;
                    }
                    // A parsed city that is neither completed nor active gets the same alert as an
                    // unknown ID.
                    new AlertDialog("[15614]Deeplink - event city {0} is not available".Localize(eventCity), Layer.Alert);
                    return;
                }

                CityUnlockRange unlockRange;
                // Both sides are lowercased, so matching ignores case. When a configured ID is
                // null the comparison is false and the next option is tried.
                if (eventCity.ToLower() == The.Config.MutableEventCityId?.ToLower())
                {
                    highlightChallenge = City.MutableCity;
                    unlockRange = The.Config.MutableEventCityUnlockRange;
                }
                else if (eventCity.ToLower() == The.Config.WeekendGetawayCityId?.ToLower())
                {
                    highlightChallenge = City.WeekendGetawayCity;
                    unlockRange = The.Config.WeekendGetawayCityUnlockRange;
                }
                else
                {
                    new AlertDialog("[15614]Deeplink - event city {0} is not available".Localize(eventCity), Layer.Alert);
                    return;
                }

                var config = Match.ReskinnableCity.ReskinnableCityConfig.GetConfig(highlightChallenge);
                if (config.IsCompleted())
                {
                    new MapHelperMessage(
                        config.CompletedMessage.Localize(),
                        null,
                        null,
                        null,
                        null,
                        SamSkin.Regular,
                        SamAnimation.Talk,
                        SocialManager.LoginPlacement.Unknown);
                    return;
                }
                // Plays the event city only while its configured unlock range is in effect for the
                // current server time and progress; otherwise an alert is shown.
                if (unlockRange.IsEffective(TimeServer.GetTime(), The.Progress))
                {
                    PlayCity(highlightChallenge);
                    return;
                }
                new AlertDialog("[15614]Deeplink - event city {0} is not available".Localize(eventCity), Layer.Alert);
            });
            yield break;
        }

        /// <summary>
        /// Matches the shop tab name without regard to case. An unknown or empty tab opens the
        /// store on its default page.
        /// </summary>
        private IEnumerator<object> ShowStoreDeeplink()
        {
            DeepLinkManager.Instance.ProcessDeeplinks(DeepLinkManager.DeepLinkEvents.Store, shopTab =>
            {
                switch (shopTab.ToLower())
                {
                    case "coins":
                        OpenStore(ShopPages.Coins);
                        return;
                    case "upgrades":
                        OpenStore(ShopPages.Upgrades);
                        return;
                    case "resources":
                        OpenStore(ShopPages.Resources);
                        return;
                    case "vouchers":
                        OpenStore(ShopPages.Vouchers);
                        return;
                    default:
                        OpenStore();
                        return;
                }
            });
            yield break;
        }

        /// <summary>
        /// Opens the offer only when it is forced on or the "StarterPack" product has not been
        /// bought, and only after the shop reports it is ready.
        /// </summary>
        private void OnBtnStarterPackClick()
        {
            if (The.Application.StarterPackActiveForcedly || !The.Progress.IsPurchased("StarterPack"))
            {
                ShopBuilder.CheckIfReadyAndContinue(() =>
                {
                    new StarterPackOffer();
                });
            }
        }

        /// <summary>
        /// Runs for the whole life of the task, refreshing the message counter and then yielding 5f
        /// between refreshes.
        /// </summary>
        private IEnumerator<object> RefreshMsgGroupTask()
        {
            while (true)
            {
                RefreshMsgGroup();
                yield return 5f;
            }
        }

        /// <summary>
        /// Plays "NMShow" on the messages button and waits on the button group before starting its
        /// highlight loop.
        /// </summary>
        private IEnumerator<object> HighlightMessagesTask()
        {
            msgGroup["BtnMessagesGroup"].RunAnimation("NMShow");
            yield return msgGroup["BtnMessagesGroup"];
            msgGroup["BtnMessagesGroup/Highlight"].RunAnimation("Start");
        }

        private void RefreshMsgGroup()
        {
            // The "Connected" animation is run only once, on the first refresh, after which the
            // status flag stops it from repeating.
            if (msgGroupStatus != MsgGroupStatus.Connected)
            {
                msgGroup.RunAnimation("Connected");
                msgGroupStatus = MsgGroupStatus.Connected;
            }

            var sentRequestsCount = Match.BFGServices.Request.GetCount();
            // Highlights only when the count has grown since the last refresh, and never starts a
            // second highlight while one is still running. For example, going from 2 to 3
            // highlights, but going from 3 to 1 only updates the counter.
            if (sentRequestsCount > currentMsgCount)
            {
                if (higlightTask == null || higlightTask.Completed)
                {
                    higlightTask = Root.Tasks.Add(HighlightMessagesTask());
                }
            }

            currentMsgCount = sentRequestsCount;

            msgGroup["CounterGroup"].Visible = sentRequestsCount > 0;
            msgGroup["Counter"].Text = sentRequestsCount.ToString();
        }

        private void BtnMessagesClicked()
        {
            // The tip's layer is saved before the inbox opens because ShowPopupTip may raise it to
            // 28 for gift alerts. The inbox's second callback restores it after a short delay.
            var tip = Root["ResToFurtherCityTip"];
            int tipLayer = tip.Layer;
            // A highlight still running is stopped and the button reset to "Def", so the highlight
            // animation does not continue after the click.
            if (higlightTask != null && !higlightTask.Completed)
            {
                Root.Tasks.Stop(t => t == higlightTask);
                msgGroup["BtnMessagesGroup"].RunAnimation("Def");
            }

            msgGroup["BtnMessagesGroup/Highlight"].RunAnimation("Stop");
            // When social features are off for this iOS version the method returns here, and the
            // inbox never opens.
            if (!Toolbox.IsSocialFeaturesEnabledForCurrentIOSVersionOrShowAlert())
            {
                return;
            }
            new Inbox(null,
                resourceBuilding =>
                {
                    // The callback ignores ResourceBuildingType.None and shows the gift tip only
                    // for a real building type, naming the player's current city.
                    if (resourceBuilding == ResourceBuildingType.None)
                    {
                        return;
                    }

                    ShowPopupTip(
                        "[6529]Your gift has been sent to city {0}"
                            .Localize(The.Progress.GetCurrentCity().GetLocalizationName(false)), true);
                },
                () =>
                {
                    // The map may have closed while the inbox was open, so the restore work is
                    // skipped then.
                    if (closing || IsClosed)
                    {
                        return;
                    }
                    Root.Tasks.Add(RestoreTipLayerTask(tip, tipLayer));
                    livesComponent.LivesChanged();
                    RefreshVoucherCounter(true);
                },
                city =>
                {
                    // When a city is unlocked from the inbox, the unlock animation runs and the
                    // city slot and pins are rebuilt so the globe shows the new state.
                    var cityInfo = GetCityInfo(city);
                    Root.Tasks.Add(UnlockCityTask(cityInfo));
                    SetupCitySlot(cityInfo);
                    SetupPins();
                },
                (city, resources) =>
                {
                    ShowPopupTip(
                        "[6529]Your gift has been sent to city {0}"
                            .Localize(city.GetLocalizationName(false)), true);
                },
                () =>
                {
                    RefreshVoucherCounter(true);
                });
        }

        /// <summary>
        /// Waits 0.2f before putting the tip back on its saved layer.
        /// </summary>
        private IEnumerator<object> RestoreTipLayerTask(Widget tipWidget, int originalLayer)
        {
            yield return 0.2f;
            tipWidget.Layer = originalLayer;
        }

        /// <summary>
        /// Waits the given delay, then on each tick compares the top-dialog state with the last
        /// one. It shows the button when the map becomes top, or when a refresh is requested while
        /// it is top, and hides it when the map loses top. The task ends as soon as cross promotion
        /// is disabled.
        /// </summary>
        private IEnumerator<object> CcsUpdateTask(float timeout)
        {
            bool prevIsTop = false;
            yield return timeout;
            while (true)
            {
                if (!BFGCCS.IsBFGCrossPromotionEnabled())
                {
                    yield break;
                }
                bool isTop = IsTopDialog();
                // && binds tighter than ||, so this reads (isTop && !prevIsTop) || (ccsRefresh &&
                // isTop). ccsRefresh is left set until the map is top.
                if (isTop && !prevIsTop || ccsRefresh && isTop)
                {
                    ShowCcsButton();
                    ccsRefresh = false;
                }
                else if (!isTop && prevIsTop)
                {
                    HideCcsButton();
                }
                prevIsTop = isTop;
                yield return 0;
            }
        }

        private void ShowCcsButton()
        {
            if (!BFGCCS.IsBFGCrossPromotionEnabled())
            {
                return;
            }
            int xOffset, yOffset;
            // Main-menu placement starts at (25, 25). On iPhone X, portrait adds 40 to y, giving
            // 65, and landscape adds the notch offset to x.
            if (ccsIsMainMenu)
            {
                xOffset = 25;
                yOffset = 25;
                if (The.Application.IsPortraitOrientation && Toolbox.IsIPhoneX())
                {
                    yOffset += 40;
                }
                if (!The.Application.IsPortraitOrientation && Toolbox.IsIPhoneX())
                {
                    xOffset += (int)Toolbox.NotchOffset;
                }
                BFGCCS.ShowButton(BFGCCS.Location.BottomLeft, 14f, "title", new Vector2(xOffset, yOffset));
                return;
            }
            // Globe placement uses y 120 in portrait, or 160 on iPhone X. In landscape it keeps 25
            // and shifts x by the notch offset on iPhone X.
            xOffset = 25;
            yOffset = 25;
            if (The.Application.IsPortraitOrientation)
            {
                yOffset = 120;
                if (Toolbox.IsIPhoneX())
                {
                    yOffset += 40;
                }
            }
            else if (Toolbox.IsIPhoneX())
            {
                xOffset += (int)Toolbox.NotchOffset;
            }
            BFGCCS.ShowButton(BFGCCS.Location.BottomLeft, 14f, "globe", new Vector2(xOffset, yOffset));
        }

        private void HideCcsButton()
        {
            BFGCCS.HideButton();
        }

        /// <summary>
        /// Restarts the update task with a start delay that depends on the case: 3 seconds after a
        /// transition, none when a task was already running (the button was just there), and 1
        /// second otherwise.
        /// </summary>
        private void AddCcsButton(bool mainMenu = false, bool transition = false)
        {
            ccsIsMainMenu = mainMenu;
            bool hadCrosspromoBefore = RemoveCcsButton();
            Root.Tasks.Add(CcsUpdateTask(transition ? 3f : hadCrosspromoBefore ? 0 : 1f), CcsUpdateTaskTag);
        }

        /// <summary>
        /// Stops any running update task by its tag and always hides the button. Returns whether
        /// such a task existed, which AddCcsButton uses to choose the delay.
        /// </summary>
        private bool RemoveCcsButton()
        {
            bool hadCrosspromo = Root.Tasks.Any(t => t.Tag != null && t.Tag.Equals(CcsUpdateTaskTag));
            if (hadCrosspromo)
            {
                Root.Tasks.StopByTag(CcsUpdateTaskTag);
            }
            HideCcsButton();
            return hadCrosspromo;
        }

        /// <summary>
        /// Does nothing while the map is closing or closed. An alert puts the tip on layer 28, and
        /// this method never lowers it again; BtnMessagesClicked restores the earlier layer.
        /// </summary>
        private void ShowPopupTip(string msg, bool asAlert = false)
        {
            if (IsClosed || closing)
            {
                return;
            }
            Widget tipWidget = Root["ResToFurtherCityTip"];
            if (asAlert)
            {
                tipWidget.Layer = 28;
            }
            tipWidget["Tip"].Text = msg;
            tipWidget.RunAnimation("Show");
        }

        /// <summary>
        /// Runs every frame: it updates lives, the shop and badges, and handles deferred reload
        /// requests.
        /// </summary>
        private IEnumerator<object> UpdateTask()
        {
            while (true)
            {
                livesComponent.Update();
                shopComponent.Update();
                // DateTime.MaxValue marks an end time that has not been set. The first frame that
                // sees it sets it to now plus StarterPackTimeSpan seconds.
                if (The.Progress.StarterPackOfferEndTime == DateTime.MaxValue)
                {
                    The.Progress.StarterPackOfferEndTime = TimeServer.GetTime().AddSeconds(The.Config.StarterPackTimeSpan);
                }
                badgeManager.Update(Task.Current.Delta);
                // A reload requested while a reinitialization is running is kept, not dropped; it
                // starts on the first frame after that reinitialization ends.
                if (requestReload && !IsReinitializationInProgress())
                {
                    requestReload = false;
                    Logger.Write("[GlobalMap] Reloading by request");
                    Root.Tasks.Add(ReinitializationTask(), reinitializeTag);
                }
                yield return null;
            }
        }

        protected override void AfterShow()
        {
            base.AfterShow();
            // The island mini game plays its own looping track; every other case plays the main
            // theme. Both fade in over 1 second after a 0.5 second delay.
            music = islandMiniGame ? The.SoundManager.PlayMusic("SearchingIslandLoop", loop: true, fadeIn: 1f, delay: 0.5f) : The.SoundManager.PlayMusic("Theme", loop: true, fadeIn: 1f, delay: 0.5f);
            if (autoRestoreScale)
            {
                SetScale(The.Progress.GlobeScale);
            }

            OnAfterMapShow?.Invoke();
        }

        private bool NeedShowVacationLabel() => Toolbox.IsTravellingEnabled() && The.Progress.UniversalTicketCount > 0;

        /// <summary>
        /// Keeps the vacation label and the voucher group in step with progress every frame. The
        /// two are never shown together: vouchers appear only when travelling is enabled, passports
        /// are not suppressed, the vacation label is hidden and no coins cloud is visible.
        /// </summary>
        private IEnumerator<object> UpdateVacationLabelAndVouchersTask(bool immediateShow = false)
        {
            string showAnimationName = immediateShow ? "Shown" : "Show";
            var vacationGroup = Root["Vacation"];
            var vouchersGroup = Root["TravelVoucherGroup"];

            bool vacationShow = NeedShowVacationLabel();
            // vouchersEnabled is computed once, when the task starts. Later changes to the
            // travelling or passport settings only take effect when the task is restarted.
            bool vouchersEnabled = Toolbox.IsTravellingEnabled() && !The.Progress.ShouldSuppressPassports();
            bool vouchersShow = vouchersEnabled && !vacationShow && !coinsCloudShown;
            // The first state uses "Shown" when immediateShow is set, so it appears without
            // animation; later changes inside the loop always animate with "Show" or "Hide".
            vacationGroup.RunAnimation(vacationShow ? showAnimationName : "Hidden");
            vouchersGroup.RunAnimation(vouchersShow ? showAnimationName : "Hidden");

            Action refreshVacationAppearance = () =>
            {
                vacationGroup["Stuff"].RunAnimation((The.Progress.UniversalTicketKept) ? "KeepTicket" : "Vacation");
            };
            refreshVacationAppearance();
            RefreshVoucherCounter(immediate: false);

            while (true)
            {
                yield return null;

                {
                    bool local = NeedShowVacationLabel();
                    if (local != vacationShow)
                    {
                        vacationShow = local;
                        vacationGroup.RunAnimation(vacationShow ? "Show" : "Hide");
                        refreshVacationAppearance();
                    }
                }

                {
                    // Re-evaluated every frame, so a coins cloud appearing hides the vouchers and
                    // its hiding brings them back.
                    bool local = vouchersEnabled && !vacationShow && !coinsCloudShown;
                    if (local != vouchersShow)
                    {
                        vouchersShow = local;
                        vouchersGroup.RunAnimation(vouchersShow ? "Show" : "Hide");
                        RefreshVoucherCounter(immediate: false);
                    }
                }
            }
        }

        /// <summary>
        /// Like IsUnlockedByPromo but it skips the unlocked and unlocked-in-flow checks, so it can
        /// report a promo unlock whatever the player's progress. It gives false when all cities are
        /// unlocked (except for event cities) or when the unlock is permanent.
        /// </summary>
        private static bool IsUnlockedByPromoRegardlessProgress(CityInfo cityInfo)
        {
            if (!cityInfo.IsAvailable()) return false;
            if (AllCitiesAreUnlocked && !cityInfo.IsEventCity()) return false;
            if (Toolbox.Permanently(The.Progress.GetCityData(cityInfo.City).UnlockedUntil)) return false;
            return CityTools.IsUnlockedByPromoRegardlessProgress(cityInfo.City);
        }

        /// <summary>
        /// Gives false for cities that are unavailable, locked, unlocked through normal progress,
        /// covered by the all-cities unlock (unless they are event cities), or permanently
        /// unlocked. Only the remaining cities are passed on to CityTools.
        /// </summary>
        public static bool IsUnlockedByPromo(City city)
        {
            if (!city.IsAvailable()) return false;
            if (!CityTools.IsUnlocked(city)) return false;
            if (city.IsUnlockedInFlow(The.Progress)) return false;
            if (AllCitiesAreUnlocked && !city.IsEventCity()) return false;
            if (Toolbox.Permanently(The.Progress.GetCityData(city).UnlockedUntil)) return false;
            return CityTools.IsUnlockedByPromo(city);
        }

        private static bool IsUnlockedByPromo(CityInfo cityInfo)
        {
            if (!cityInfo.IsAvailable()) return false;
            if (!cityInfo.IsUnlocked()) return false;
            if (cityInfo.City.IsUnlockedInFlow(The.Progress)) return false;
            if (AllCitiesAreUnlocked && !cityInfo.IsEventCity()) return false;
            // Build-your-island entries and GummyOlympics count as promo unlocks once they are
            // available, unlocked and not unlocked in flow. For them the permanence check below is
            // never reached.
            if (cityInfo is BuildYourIslandCityInfo || cityInfo.City == City.GummyOlympics) return true;
            if (Toolbox.Permanently(The.Progress.GetCityData(cityInfo.City).UnlockedUntil)) return false;
            return CityTools.IsUnlockedByPromo(cityInfo.City);
        }
        /// <summary>
        /// True only for ActualCityInfo entries; any other CityInfo kind gives false even when its
        /// city would match. The two helpers below follow the same rule.
        /// </summary>
        private static bool IsCityInfoEverest(CityInfo cityInfo)
        {
            return cityInfo is ActualCityInfo && cityInfo.City.IsEverest();
        }
        private static bool IsCityInfoReef(CityInfo cityInfo)
        {
            return cityInfo is ActualCityInfo && cityInfo.City.IsReef();
        }

        private static bool IsCityInfoChallenge(CityInfo cityInfo)
        {
            return cityInfo is ActualCityInfo && cityInfo.City.IsChallengeCity();
        }
        /// <summary>
        /// Lazily filters the chain, so availability is evaluated each time the result is
        /// enumerated.
        /// </summary>
        private IEnumerable<CityInfo> EnumerateAvailableCityInfos()
        {
            return cityInfoChain.Where(ci => ci.IsAvailable());
        }

        private IEnumerable<City> EnumerateAvailableCitiesFromChain()
        {
            return EnumerateAvailableCityInfos().Select(ci => ci.City);
        }

        /// <summary>
        /// The tutorial is marked as shown before it plays. Input is limited to the side panel
        /// group, and other buttons are locked at level 2 except the side panel button; the release
        /// callback undoes both.
        /// </summary>
        private IEnumerator<object> ShowSidePanelTutorial()
        {
            TutorialType.GlobalMapSidePanel.SetAsShown();

            var sidePanelGroup = slideController.ActiveAreaWidget.ParentWidget;
            var sidePanelBtn = sidePanelGroup["SidePanelButton"];

            sidePanelGroup.Input.RestrictScope();
            LockButtons(2, sidePanelGroup, new[] { sidePanelBtn });

            var tutorialInfo = new TutorialInfo
            {
                Text = "[4036]Here is the city list. Open it.",
                Highlight = TutorialHighlight.Arrow,
                CalcTargetPoint = () => sidePanelBtn.CalcPositionInSpaceOf(The.World),
                Accent = TutorialAccent.Circle,
                CloseMode = TutorialCloseMode.ManualNonBlocking,
                UpdateHighlightEveryFrame = true,
                ReleaseCallback = scene => {
                    UnlockButtons(2);
                    sidePanelGroup.Input.DerestrictScope();
                }
            };
            var tutorial = ShowTutorialScene(tutorialInfo);

            // Waits until the panel opens or the player closes the tutorial; the tutorial is
            // closed here if it is still open.
            while (!SidePanelOpened)
            {
                if (tutorial.Closed)
                {
                    break;
                }

                yield return null;
            }

            if (!tutorial.Closed)
            {
                tutorial.Close();
            }

            yield return tutorial.Dialog?.WaitForDisappear();
        }

        /// <summary>
        /// The city is selected and the globe has settled before the tip appears. The highlight
        /// offset is the title bar's position minus the Play button's, so the highlight is shifted
        /// from the button toward the title bar.
        /// </summary>
        private IEnumerator<object> ShowPlayButtonTutorial()
        {
            yield return SelectCityForTutorial(false);
            TutorialType.GlobalMapPlayButton.SetAsShown();
            var tutorialInfo = new TutorialInfo
            {
                Text = "[4031]Tap the Play button if you want to travel there.",
                Highlight = TutorialHighlight.Arrow,
                Accent = TutorialAccent.Circle,
                CalcTargetPoint = () => Root["CityPlayGroup"]["BtnPlay"].CalcPositionInSpaceOf(The.World),
                CalcHighlightOffset = () =>
                    Root["CityPlayGroup"]["TitleBar"].CalcPositionInSpaceOf(The.World) -
                    Root["CityPlayGroup"]["BtnPlay"].CalcPositionInSpaceOf(The.World),
                CloseMode = TutorialCloseMode.TapAnywhere,
                UpdateHighlightEveryFrame = true
            };
            var tutorial = ShowTutorialScene(tutorialInfo);
            yield return tutorial.Dialog?.WaitForDisappear();
        }

        private IEnumerator<object> ShowPinPickTutorial()
        {
            // pinsLocked blocks pin input while the tutorial selects the current city and closes
            // its info popup. It is used only when no slot is already selected.
            TutorialType.GlobalMapPinPick.SetAsShown();
            pinsLocked = true;
            if (selectedCitySlot == null)
            {
                yield return SelectCityForTutorial(false);
                yield return CloseCityInfoPopupTask(true);
            }

            LookAtCity(GetCitySlotData(selectedCitySlot).CityInfo);
            // Waits 0.5 seconds for LookAtCity, then until rotation unlocks, so the arrow targets
            // a settled pin position.
            yield return 0.5f;
            while (manualRotationLocked)
            {
                yield return null;
            }

            pinsLocked = false;
            globeInput.RestrictScope();
            var tutorialInfo = new TutorialInfo
            {
                Text = "[4035]Choose the city",
                Highlight = TutorialHighlight.Arrow,
                CalcTargetPoint = () => GetPinScreenPosition(GetCitySlotData(selectedCitySlot).CityInfo, The.World),
                CloseMode = TutorialCloseMode.ManualNonBlocking,
                Accent = TutorialAccent.Circle,
                ReleaseCallback = _ =>
                {
                    pinchZoomLocked = false;
                    manualRotationLocked = false;
                    globeInput.DerestrictScope();
                },
                AccentAreaHitCallback = scene =>
                {
                    if (pinPickDone)
                    {
                        scene.Close();
                    }
                }
            };
            var tutorial = ShowTutorialScene(tutorialInfo);
            // Zoom and rotation are locked after the scene appears and unlocked only in
            // ReleaseCallback, so they stay locked for the whole tutorial.
            pinchZoomLocked = true;
            manualRotationLocked = true;
            while (!pinPickDone)
            {
                // The loop ends when pinPickDone is set elsewhere or when the tutorial is closed;
                // a close also sets the flag.
                pinPickDone |= tutorial.Closed;
                yield return null;
            }
            if (!tutorial.Closed)
            {
                tutorial.Close();
            }
            yield return tutorial.Dialog?.WaitForDisappear();
        }

        /// <summary>
        /// True only when the completed-puzzle globe tutorial has been shown and a last completed
        /// puzzle event is recorded.
        /// </summary>
        private bool ShouldImmedeatelyOpenPassportForCompletedPuzzle()
        {
            return TutorialType.PuzzleEventCompletedGlobeTutorial.IsShown()
                   && PuzzleEventCity.LastCompletedPuzzleEvent != null;
        }

        /// <summary>
        /// Checks only the vertical axis and needs the item fully inside the frame. For example,
        /// with a frame height of 500, an item at Y 450 and height 80 ends at 530 &gt; 500, so it
        /// gives false.
        /// </summary>
        private static bool IsItemShownInListView(Widget item, ListView listView)
        {
            var visibleListFrame = listView.Frame;
            var positionInFrame = item.CalcPositionInSpaceOf(visibleListFrame);
            return (positionInFrame.Y >= 0 && positionInFrame.Y + item.Height <= visibleListFrame.Height);
        }

        /// <summary>
        /// Selects the player's current city from the chain. A non-immediate selection adds a 0.1
        /// second pause and then waits for rotation to unlock.
        /// </summary>
        private IEnumerator<object> SelectCityForTutorial(bool immediate)
        {
            SelectCity(cityInfoChain[The.Progress.GetCurrentCity()], immediate, true, true);
            while (IsSelectCityTaskRunning)
            {
                yield return null;
            }

            if (!immediate)
            {
                yield return 0.1f;
                while (manualRotationLocked)
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Sums amounts per bonus type and drops types whose total is 0 or less. For example, Coins
        /// 5, Coins 3 and Lives 0 give a single entry, Coins 8. Groups keep the order in which each
        /// type first appears.
        /// </summary>
        private static List<ChestBonus> MergeBonuses(List<ChestBonus> rewards)
        {
            var result = new List<ChestBonus>();
            foreach (var group in rewards.GroupBy(bonus => bonus.Type))
            {
                int sum = group.Sum(bonus => bonus.Amount);
                if (sum > 0)
                {
                    result.Add(new ChestBonus { Type = group.Key, Amount = sum });
                }
            }
            return result;
        }
        /// <summary>
        /// Returns up to maxFriends users in database order, skipping users without progress data.
        /// A maxFriends of 0 or less gives an empty list.
        /// </summary>
        private List<SocialUser> GetFriendsInCity(City city, int maxFriends)
        {
            var result = new List<SocialUser>();
            foreach (var user in The.SocialDatabase.Users)
            {
                if (result.Count >= maxFriends)
                {
                    break;
                }
                if (user.GameProgress == null || user.GameProgress.GetCurrentCity() != city)
                {
                    continue;
                }
                result.Add(user);
            }
            return result;
        }
        private void OnBtnStoreClick()
        {
            // Clicks that arrive while the map is closing are ignored.
            if (closing)
            {
                return;
            }
            OpenStore(shopComponent.OpeningPage);
        }

        /// <summary>
        /// The flag is read every frame by the vacation and voucher task, which hides the vouchers
        /// while the cloud is shown.
        /// </summary>
        public override void OnCoinsCloudShown()
        {
            coinsCloudShown = true;
        }

        public override void OnCoinsCloudHidden()
        {
            coinsCloudShown = false;
        }

        /// <summary>
        /// The home bar is taken into account in both portrait and landscape.
        /// </summary>
        protected override bool NeedToConsiderHomeBar(bool portrait) => true;
    }
}
