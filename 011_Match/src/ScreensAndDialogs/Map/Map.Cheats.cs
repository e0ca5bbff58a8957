/*
 * Builds the map's debug menu and implements the cheats it triggers, each of which edits shared
 * state held in The.Progress, The.Config and the current city's cityData. FillDebugMenuItems
 * registers sections and items, and most items call a private method below that changes progress
 * and then refreshes the money and resource counters, notifies the lives widget, or calls Reopen
 * so the map is rebuilt from the changed data. Labels reading "Enable" or "Disable" are computed
 * once, when the menu is filled, so they show the state at that moment. Some groups appear only
 * for certain cities, such as Sydney, Tokyo, Everest, reef, reskinnable or single-tier cities.
 * Level cheats append LevelStats to cityData.Levels, whose length the code uses as the count of
 * levels played, and keep that length within levels.Count.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Lime;
using Match.BuildYourIsland.TicketMania;
using Match.ScreensAndDialogs.GameScreen;
using Match.ScreensAndDialogs.Map.Offers;
using Match.Social;
using Match.Source.Utility;
using Match.Testing;
using Newtonsoft.Json;
using RainbowDash;
using Yuzu;
using City = Match.City;

#endregion

namespace Match.ScreensAndDialogs.Map
{
    public partial class Map
    {
        /// <summary>
        /// Adds a social user whose progress is a clone of the player's, cut or padded so the
        /// current city shows exactly `level` levels played, and then republishes the friend list
        /// with it.
        /// </summary>
        private void CreateFakeFriendAtLevel(int level)
        {
            // Accepted range is 0 up to levels.Count - 1, checked against the live levels
            // collection of this map.
            if (level < 0 || level >= levels.Count)
            {
                new AlertDialog($"Select level from 1 to {levels.Count}");
                return;
            }

            var user = new SocialUser();

            // Cloning matters: trimming the list below must not touch the player's own progress.
            user.GameProgress = The.Persistence.Clone(The.Progress);
            var cityData = user.GameProgress.GetCityData(city);

            // Padding case, for example 2 recorded levels and level 5: three empty LevelStats are
            // added, leaving 5.
            while (cityData.Levels.Count < level)
            {
                cityData.Levels.Add(new LevelStats());
            }

            // Trimming case, for example 12 recorded levels and level 5: RemoveRange(5, 7) keeps
            // the first 5.
            if (cityData.Levels.Count > level)
            {
                cityData.Levels.RemoveRange(level, cityData.Levels.Count - level);
            }

            var aggregate = new List<SocialUser>();

            // With no known users yet, the list holds only the new user.
            if (The.SocialDatabase.Users != null)
            {
                aggregate = The.SocialDatabase.Users.ToList();
            }

            aggregate.Add(user);
            // Name is the last dash-separated group of a new GUID, so each fake friend gets a
            // different short hex name.
            user.Name = System.Guid.NewGuid().ToString().Split('-').Last();
            // The whole merged list is handed over, existing users plus the new one.
            The.SocialDatabase.NewUsersListReceived(aggregate);
        }

        public override void FillDebugMenuItems(Menu menu)
        {
            var mainSection = menu.Section("Main");
            mainSection.Item("Add fake friend at level", () =>
            {
                // The regex limits input to digits before int.Parse runs in the Closed handler.
                var dialog = new TextInputDialog("Add fake friend at level", new Regex(@"\d+"));
                dialog.Closed += n => CreateFakeFriendAtLevel(int.Parse(n));
            });

            var resourcesSection = mainSection.SubSection("Resources");
            // Every resource gets the same six +/- buttons built by FillHotKeyButtons.
            Action<string, Action<int>> addHotKeyButtons = (name, action) => FillHotKeyButtons(resourcesSection, name, action);

            // Result is clamped at zero, for example 50 gold with -100 gives 0 instead of -50.
            addHotKeyButtons("Gold", v => The.Progress.Gold = Math.Max(The.Progress.Gold + v, 0));
            addHotKeyButtons("Bricks/Tech", CheatAdjustBricks);
            addHotKeyButtons("Hats/Science", CheatAdjustHats);
            addHotKeyButtons("Art", CheatAdjustArt);
            addHotKeyButtons("GreenGem", v => The.Progress.GemsResources = Math.Max(The.Progress.GemsResources + v, 0));

            mainSection.Item("Memory Game", OpenMemoryGameDialog);

            // Secret-branch cheats go into their own section, only for cities that have such a
            // branch.
            if (city.IsContainsSecretBranch())
            {
                FillMenuWithSecretBranchCheats(menu);
            }

            mainSection.CheckBox("New Worker Flow Enabled", () => The.Config.IsNewWorkerFlowEnabled,
                () => The.Config.IsNewWorkerFlowEnabled = !The.Config.IsNewWorkerFlowEnabled);
            mainSection.CheckBox("New HTL Flow Enabled", () => The.Config.IsNewHTLFlowEnabled,
                () => The.Config.IsNewHTLFlowEnabled = !The.Config.IsNewHTLFlowEnabled);

            if (city.IsReskinnableCity())
            {
                // Label is fixed at fill time; after toggling, the text updates only once the menu
                // is filled again.
                mainSection.Item((ReskinnableCity.EnableLevelReplay ? "Disable" : "Enable") + " levels replayability",
                    () => ReskinnableCity.EnableLevelReplay = !ReskinnableCity.EnableLevelReplay);
            }
            else if (city.IsSingleTierCity())
            {
                mainSection.Item(
                    (LevelReplayForSingleTierSitiesEnabled ? "Disable" : "Enable") + " levels replayability",
                    () => LevelReplayForSingleTierSitiesEnabled = !LevelReplayForSingleTierSitiesEnabled);
            }

            // Both arguments are null here, so the offers are generated without any prior offer
            // data.
            mainSection.Item("Reset offers",
                () => The.Progress.SellOffers = ExchangeDialog.GenerateOffers(null, null));

            // TimeSpan.Zero is passed as the delay, and the returned task runs on the world's task
            // list.
            mainSection.Item("Refresh friends progresses",
                () => The.World.Tasks.Add(
                    SocialActionsManager.Instance.RefreshFriendProgresses(The.SocialDatabase.Users, TimeSpan.Zero)));

            mainSection.Item("Refresh friends avatars",
                () => The.World.Tasks.Add(
                    SocialActionsManager.Instance.RefreshUserAvatars(The.SocialDatabase.Users, TimeSpan.Zero)));

            // One item per key building slot; each builds that slot and reopens the map.
            if (city.UsingNewKeyBuildingAnimation())
            {
                var buildSection = menu.Section("Build");
                for (int i = 0; i < cityData.KeyBuildings.Count; i++)
                {
                    // Copying the loop counter gives each lambda its own index; capturing `i`
                    // would leave every item with the final value.
                    var index = i;
                    buildSection.Item($"Build {index}", () => BuildKeyBuilding(index));
                }
            }

            EconomyTracker.AddCheatSection(menu, city);

            if (city == City.Sydney)
            {
                var sydneyArrivalSection = menu.Section("Sydney Arrival");

                sydneyArrivalSection.Item("Set current",
                    () => The.Config.SydneyArrivalBehavior = SydneyArrivalBehavior.Current);
                sydneyArrivalSection.Item("Set improved kb0",
                    () => The.Config.SydneyArrivalBehavior = SydneyArrivalBehavior.ImprovedKB0);
                sydneyArrivalSection.Item("Set without kb0",
                    () => The.Config.SydneyArrivalBehavior = SydneyArrivalBehavior.WithoutKB0);
            }

            var timedPreLevelBoosterSection = menu.Section("Free timed prelevel booster");
            // One item per booster type; the foreach variable gives each lambda its own type.
            foreach (var type in Enum.GetValues(typeof(BoosterType)))
            {
                timedPreLevelBoosterSection.Item("Add 10 min " + type.ToString(), () =>
                {
                    var timedBoosters = The.Progress.TimedPreLevelBoosters;
                    // Server time, not local time, is the base for the new unlock window.
                    var newDate = TimeServer.GetTime();
                    if (timedBoosters.ContainsKey((BoosterType)type))
                    {
                        var unlockRange = timedBoosters[(BoosterType)type];
                        // Still-running window: keep its Begin and push End out by 10 minutes, for
                        // example End 12:05 becomes 12:15.
                        if (unlockRange.IsEffective(newDate))
                        {
                            timedBoosters[(BoosterType)type] = new UnlockRange
                                { Begin = unlockRange.Begin, End = unlockRange.End.AddMinutes(10) };
                        }
                        else
                        {
                            // Expired window: restart it from now for 10 minutes.
                            timedBoosters[(BoosterType)type] =
                                new UnlockRange { Begin = newDate, End = newDate.AddMinutes(10) };
                        }
                    }
                    else
                    {
                        timedBoosters.Add((BoosterType)type,
                            new UnlockRange { Begin = newDate, End = newDate.AddMinutes(10) });
                    }

                    // Persisted at once so the booster survives a restart.
                    The.ApplicationData.Save();
                });
            }

            timedPreLevelBoosterSection.Item("Remove all",
                () => The.Progress.TimedPreLevelBoosters = new Dictionary<BoosterType, UnlockRange>());

            if (city.IsReef())
            {
                var reefSection = menu.Section("Reef");
                // Selected branch is read each time an item runs, not when the menu is built.
                Func<ReefCityMap.ReefBranch> getBranch = () => ReefCityMap.GetSelectedBranch(city);

                // The third argument is a predicate on current state, paired with the action.
                reefSection.Item("Complete all levels before last",
                    () => CheatCompleteAllReefLevelsExceptLastInBranch(getBranch()),
                    CanCompleteAllReefLevelsExceptLastInBranch);
                reefSection.Item("Complete available branch", () => CheatCompleteReefAvailableBranch(getBranch()),
                    CanCompleteReefAvailableBranch);
            }

            mainSection.Item("Show last available keytier level", () => ShowKeyTierLevel());

            var ktToCollect = mainSection.SubSection("KT to Collect");
            // One item per basic collectible, labelled with its marker name and base level,
            // showing the reward dialog for that level.
            foreach (var kb in basicCollectibles)
            {
                ktToCollect.Item(kb.GetDialogMarkerName() + "(" + kb.BaseLevel + ")",
                    () => ShowLevelCompletedDialog(kb.BaseLevel));
            }

            if (city.IsEverest())
            {
                mainSection.Item(The.Config.ShowFriendsWhoFinishedEverest == 0 ? "Show friends who finished EC" : "Not show friends who finished EC",
                    () => ShowFriendsWhoFinishedEverestReload());
            }

            mainSection.Item("Unlock Passport", () => CheatUnlockPassport());

            mainSection.Item("Show Full Map", () => ShowFullMapCheat());

            mainSection.Item("Reset Zoom", () => ApplyCityZoomFactorCheat());

            mainSection.Item("Enable plane", () => EnablePlaneCheat());

            mainSection.Item((Root["UI"].Visible ? "Disable" : "Enable") + " UI", () => ToggleUICheat());

            mainSection.Item("Set all resources to zero", CheatSetAllResourcesToZero);

            mainSection.Item("Get resources", GetManyResourcesCheat);

            mainSection.Item("Get 500 gold", CheatGet500Gold);

            mainSection.Item("Refill lives", () => RefillLives());

            mainSection.Item("Get many Boosts and Power-ups", GetManyBoostsAndPowerUpsCheat);

            // Limited to the listed platforms through supportedPlatforms.
            mainSection.Item("Show help stuck friends dialog", () => SelectFriends.ShowHelpStuckFriends(), supportedPlatforms: Platform.Gameroom | Platform.PC | Platform.Amazon | Platform.Google | Platform.iOS);

            mainSection.Item("help friends dialog", () =>
            {
                // Builds an extra-moves prize with an empty callback, just to drive the
                // friend-selection dialog.
                var prizeData = new PrizeData(0, "ExtraMoves", PrizeCategory.PowerUp, SocialRequestType.SendExtraMoves,
                        () => { })
                    ;
                _ = new SelectFriends(SelectFriends.Type.HelpStuckFriends, prizeData, null,
                    "help_stuck_friends");
            }, supportedPlatforms: Platform.Gameroom | Platform.PC | Platform.Amazon | Platform.Google | Platform.iOS);

            
            var gameScreenSection = menu.Section("Game Screen");
            gameScreenSection.CheckBox("Toggle new UI", () => The.Config.UseNewGameScreenUI,
                () => The.Config.UseNewGameScreenUI = !The.Config.UseNewGameScreenUI);
            gameScreenSection.Item((GameScreen.GameScreen.EnableAllPowerUps ? "Disable" : "Enable") + " all PowerUps",
                () => GameScreen.GameScreen.EnableAllPowerUps = !GameScreen.GameScreen.EnableAllPowerUps);
            gameScreenSection.Item((GameScreen.GameScreen.EnableTimeLeftPopUp ? "Disable" : "Enable") + " time left popup",
                () => GameScreen.GameScreen.EnableTimeLeftPopUp = !GameScreen.GameScreen.EnableTimeLeftPopUp);
            gameScreenSection.Item((GameScreen.GameScreen.EnablePowerUpOverlay ? "Disable" : "Enable") + " powerup overlay",
                () => GameScreen.GameScreen.EnablePowerUpOverlay = !GameScreen.GameScreen.EnablePowerUpOverlay);

            var rewardCalendarSection = menu.Section("Reward Calendar (Daily Reward)");
            // Treats any value below or equal to 0 as off and flips it to 1, anything else becomes
            // 0; the calendar progress is then recomputed.
            rewardCalendarSection.Item(The.Config.RewardCalendarEnabled == 0 ? "Enable" : "Disable",
                () =>
                {
                    The.Config.RewardCalendarEnabled = The.Config.RewardCalendarEnabled <= 0 ? 1 : 0;
                    RewardCalendar.UpdateProgress();
                });

            var progressSubSection = rewardCalendarSection.SubSection("Progress");
            progressSubSection.Item("Show",
                () => { new AlertDialog(The.Progress.RewardCalendarProgress.Progression.ToString()); });
            progressSubSection.Item("Open StreakSaver",
                () => { StartLevelStreakSaver(); });
            progressSubSection.Item("Reset",
                () => { The.Progress.RewardCalendarProgress.Progression = 0; });
            // Moves the cheat clock forward a day without changing Progression.
            progressSubSection.Item("Advance (1 day)",
                () => { TimeServer.AdvanceTimeCheat(System.TimeSpan.FromDays(1)); });
            progressSubSection.Item("Advance (3 day)",
                () =>
                {
                    int days = 3;
                    // If today is already claimed, one day of the three is spent on moving the
                    // clock, so Progression rises by 2, making 3 in total.
                    if (RewardCalendar.ClaimedToday())
                    {
                        TimeServer.AdvanceTimeCheat(System.TimeSpan.FromDays(1));
                        days = 2;
                    }

                    The.Progress.RewardCalendarProgress.Progression += days;
                });
            progressSubSection.Item("Advance (15 day)",
                () =>
                {
                    int days = 15;
                    // Same split as the 3-day item: 1 day of clock advance plus 14 of Progression
                    // when today is claimed.
                    if (RewardCalendar.ClaimedToday())
                    {
                        TimeServer.AdvanceTimeCheat(System.TimeSpan.FromDays(1));
                        days = 14;
                    }

                    The.Progress.RewardCalendarProgress.Progression += days;
                });
            progressSubSection.Item("Set Next Diamond Chest Day",
                () =>
                {
                    int chestUnlockDay = The.Config.RewardCalendarDiamondChestUnlockDay;
                    int curDay = The.Progress.RewardCalendarProgress.Progression;
                    // Next multiple of chestUnlockDay strictly above curDay, for example unlock
                    // day 7 and day 10 gives 10 - 3 + 7 = 14; day 14 gives 21.
                    int newDay = (curDay - (curDay % chestUnlockDay)) + chestUnlockDay;
                    if (RewardCalendar.ClaimedToday())
                    {
                        TimeServer.AdvanceTimeCheat(System.TimeSpan.FromDays(1));
                    }

                    // Progression stops one short of that multiple.
                    The.Progress.RewardCalendarProgress.Progression = newDay - 1;
                });

            var generateSection = menu.Section("Generate");
            // The daily-event cheat returns a bool, which is passed to
            // AddCheatWithConditionalReopen.
            AddCheatWithConditionalReopen(generateSection, "Generate daily event", CheatGenerateDailyEvent);
            generateSection.Item("Generate lottery ticket", CheatGenerateLottery);
            generateSection.Item("Generate lottery ticket with gold", CheatGenerateLotteryWithGold);

            var showCutSceneSection = menu.Section("Show cutscene");
            FillCutsceneTestMenu(showCutSceneSection);

            if (city == City.Tokyo)
            {
                mainSection.Item("Open Casino", ShowCasinoDialog);
            }

            mainSection.Item("Show locals initial text", () => ShowInitialLocalsSpeechCheat());

            mainSection.Item(The.Application.StarterPackActiveForcedly ? "Deactivate starter pack" : "Activate starter pack", () => ToggleStarterPackLifetimeCheat());

            var bonusLevelsTutorialSection = menu.Section("Bonus levels tutorials");
            bonusLevelsTutorialSection.Item("Set all as shown", () =>
            {
                // Marks every bonus-level tutorial as run and every booster and power-up as
                // presented; power-ups are also marked seen.
                foreach (PowerUpType powerUpType in Toolbox.GetEnumValues<PowerUpType>())
                {
                    The.Progress.SetBonusLevelTutorialRun(powerUpType, true);
                }

                foreach (BoosterType boosterType in Toolbox.GetEnumValues<BoosterType>())
                {
                    Boosters.SetPresented(boosterType, true);
                }

                foreach (PowerUpType powerUpType in Toolbox.GetEnumValues<PowerUpType>())
                {
                    PowerUps.SetPresented(powerUpType, true);
                    PowerUps.MarkAsSeen(powerUpType);
                }
            });
            bonusLevelsTutorialSection.Item("Reset", () =>
            {
                // Reset also deletes the stored presentation level and sub-level of each power-up,
                // keyed by its int value.
                foreach (PowerUpType powerUpType in Toolbox.GetEnumValues<PowerUpType>())
                {
                    The.Progress.SetBonusLevelTutorialRun(powerUpType, false);
                    The.Progress.PowerUpPresentationLevel.Remove((int)powerUpType);
                    The.Progress.PowerUpPresentationSubLevel.Remove((int)powerUpType);
                    PowerUps.SetPresented(powerUpType, false);
                }

                foreach (BoosterType boosterType in Toolbox.GetEnumValues<BoosterType>())
                {
                    Boosters.SetPresented(boosterType, false);
                }
            });

            var resetSection = menu.Section("Reset...");
            resetSection.Item("Reset city progress", CheatResetCityProgress);
            resetSection.Item("Reset RB upgrades", CheatResetRB);
            resetSection.Item("Reset RB progress", CheatResetRBProgress);
            resetSection.Item("Reset tutorials", () => The.Progress.ShownTutorials.Clear());
            resetSection.Item("Reset HH cards", () => CheatResetHHCards());

            resetSection.Item("Reset collectible rewards", () =>
            {
                // Empties the rewarded-collectibles record and saves at once.
                cityData.RewardedCollectibles.Clear();
                The.ApplicationData.Save();
            });
            resetSection.Item("Reset shared KBs", () =>
            {
                cityData.SharedBuildingInfo.Clear();
                The.ApplicationData.Save();
            });
            resetSection.Item("Reset all built KB's", () =>
            {
                // Clears every key building flag but keeps the list length, so the slot count
                // stays the same.
                for (int i = 0; i < cityData.KeyBuildings.Count; i++)
                {
                    cityData.KeyBuildings[i] = false;
                }
                Reopen();

                The.ApplicationData.Save();
            });

            // A rating change of -levels.Count sends every rating to the lower bound, for example
            // 3 - 50 = -47, clamped to 1.
            AddCheatWithReopen(mainSection, "Complete", () => CheatAdjustTiers(rating: -levels.Count));

            AddCheatWithReopen(mainSection, "Complete 100%", CheatFullCompletion);

            AddCheatWithReopen(mainSection, "Unlock all levels w/branches", CheatUnlockAllLevelsAndBranches);
            
            AddCheatWithReopen(mainSection, "Unlock all trunk levels", CheatUnlockAllTrunkLevels);

            mainSection.Item((dontShowKeyBuildingTutorials ? "Enable" : "Disable") + " KB tutorials",
                ToggleShowKeyBuildingTutorials);


            AddCheatWithReopen(mainSection, "Progress one tier for all levels", CheatProgressAllOneTier);
            AddCheatWithReopen(mainSection, "Regress one tier for all levels", CheatRegressAllOneTier);
            AddCheatWithReopen(mainSection, "Win all tiers of all levels", CheatWinAllLevels);
            AddCheatWithReopen(mainSection, "Win all tiers of ten levels", CheatWinAllTiersTenLevels);
            // Uses the conditional variant because CheatWinAllTiersCurrentLevel reports whether a
            // level was added.
            AddCheatWithConditionalReopen(mainSection, "Win all tiers of current level", CheatWinAllTiersCurrentLevel);
            AddCheatWithReopen(mainSection, "Win all levels except last", CheatWinAllLevelsExceptLast);
            AddCheatWithReopen(mainSection, "Win ten levels", () => CheatWinNLevels(10));
            // No reopen wrapper here, unlike the neighbouring win items.
            mainSection.Item("Win current level", CheatWinCurrentLevel);

            AddCheatWithReopen(mainSection, "Win ten levels + resources", WinTenLevelsAndGiveResourcesCheat);

            mainSection.Item("Progress levels until selected", ProgressLevelsUntilSelected);

            AddCheatWithReopen(mainSection, "Make all Key buildings built", () => CheatBuildAllKeyBuildings(false));

            AddCheatWithReopen(mainSection, "Make all KB built except last", () => CheatBuildAllKeyBuildings(true));

            AddCheatWithReopen(mainSection, "Enable sales", () =>
            {
                // One deal instance with 99 percent off is shared by every deal field below.
                ShopDeal deal = new ShopDeal() { PercentOff = 99 };
                
                The.Config.AbilityLifeDeal = deal;
                The.Config.AbilityDemolitionBallDeal = deal;
                The.Config.AbilityResourceExchangeDeal = deal;
                
                The.Config.CoinPackDeal1 = deal;
                The.Config.CoinPackDeal2 = deal;
                The.Config.CoinPackDeal3 = deal;
                The.Config.CoinPackDeal4 = deal;
                The.Config.CoinPackDeal5 = deal;
                The.Config.CoinPackDeal6 = deal;
                
                The.Config.StarterPackDeal = deal;
                
                The.Config.VoucherPackDeal1 = deal;
                The.Config.VoucherPackDeal2 = deal;
                The.Config.VoucherPackDeal3 = deal;
                The.Config.VoucherPackDeal4 = deal;
            });

            mainSection.Item("Win N levels", CheatWinNLevels);

            mainSection.Item("Get welcome back gift", () => ShowWelcomeBackCheat());

            WelcomeBack.AddCheatsSection(menu);

            mainSection.Item("Run current level", () => OpenCurrentLevelCheat());

            GlobalCheats.AddGlobalCheatsToMenu(menu);

            // Back-dated by 25 hours so the last request looks more than a day old.
            mainSection.Item("Allow ask friends for resources",
                () => The.Progress.LatestAskFriendsForResourcesTimeStamp =
                    DateTime.Now.Subtract(TimeSpan.FromHours(25)));
            
            
            var removeSection = menu.Section("Remove...");
            removeSection.Item("Remove one life", () => CheatRemoveOneLife());
            removeSection.Item("Remove all lives", () => CheatRemoveAllLives());
            removeSection.Item("Remove gold", () => CheatRemoveGold());
            removeSection.Item("Remove art", () => CheatRemoveArt());
            removeSection.Item("Remove science", () => CheatRemoveScience());
            removeSection.Item("Remove tech", () => CheatRemoveTech());
            removeSection.Item("Remove Green Gems", () => CheatRemoveGreenGems());
            removeSection.Item("Remove Powerups", () => CheatRemovePowerups());
            removeSection.Item("Remove Life Lifter", () => CheatRemoveLifeLifter());

            var secondaryLevelsSection = menu.Section("Secondary Levels");
            // One item per secondary level; `index` is copied for the same capture reason as the
            // key building loop.
            for (int soId = 0; soId < cityData.SecondaryLevels.Count; soId++)
            {
                int index = soId;
                secondaryLevelsSection.Item(index.ToString(), () => OpenSecondaryLevel(index));
            }

            var checkConfigSection = menu.Section("Check configs");
            checkConfigSection.Item("Check duplicate key tiers", LevelsGroup.CheckForDuplicateKeyTiers);

            var levelPassTracker = menu.Section("Level pass tracker");
            levelPassTracker.Item(LevelPassTracker.Enabled ? "Stop tracking" : "Start tracking", LevelPassTracker.Toggle);
            levelPassTracker.Item("Write to log", () => Logger.Write(LevelPassTracker.ToCsv()));

            if (city.IsEverest())
            {
                var everestPackSection = menu.Section("Everest level pack");
                // Fixed packs 1 to 6; the predicate matches only while Everest is the city and the
                // stored pack equals p.
                for (var pack = 1; pack <= 6; pack++)
                {
                    var p = pack;
                    everestPackSection.Item(p.ToString(), () => ShowEverestPack(p),
                        () => city == City.Everest && GameProgress.EverestLevelPack == p);
                }
            }

            // Shown only when the city has an active level pack other than 0.
            if (Toolbox.GetActiveLevelPack(city) != 0)
            {
                var citySection = menu.Section(city + " level pack");
                // Packs are numbered from 1; the loop stops at the first p with no levels file and
                // never goes past 30.
                for (int pack = 0; pack < 30; pack++)
                {
                    var p = pack + 1;
                    if (!CfgManager.FileExists(LevelsGroup.GetLevelsFile(city.ToString(), -1, p)))
                    {
                        break;
                    }

                    citySection.Item(p.ToString(), () => ShowAlternativeLevelPack(p),
                        () => The.Progress.GetLevelPack(city) == p);
                }
            }

            mainSection.Item("Show city completion reward dialog", () => ShowCityCompletionRewardCheat());

            mainSection.CheckBox("Enable Speed Up for prelevels", () => The.Config.IsPrelevelSpeedUpEnabled, () => The.Config.IsPrelevelSpeedUpEnabled = !The.Config.IsPrelevelSpeedUpEnabled);
            // The per-city toggle appears only where the city offers the prelevel speed-up.
            if (city.IsPrelevelSpeedUpProvidedInCity())
            {
                mainSection.CheckBox("Enable Speed Up for prelevels in events of current type", () => city.IsPrelevelSpeedUpEnabledInCity(), () => city.TogglePrelevelSpeedUp());
            }
        }

        public static void AddReopenCheat(Section section)
        {
            // Only visible dialogs that are Map instances get reopened; other dialogs are skipped
            // by the `as` cast.
            section.Item("Reopen map", () =>
            {
                // Copy to array because Reopen() modifies VisibleDialogs.
                foreach (var dialog in VisibleDialogs.ToArray())
                {
                    (dialog as Map)?.Reopen();
                }
            });
        }

        /// <summary>
        /// Adds 10 million of each city resource and 10,000 gold; Sydney gets no green gems.
        /// </summary>
        private void GetManyResourcesCheat()
        {
            cityData.ArtResources += 10_000_000;
            cityData.ScienceResources += 10_000_000;
            cityData.TechResources += 10_000_000;
            The.Progress.Gold += 10_000;
            if (city != City.Sydney)
            {
                The.Progress.GemsResources += 100;
            }

            RefreshMoneyAndResources();
        }

        /// <summary>
        /// Sets every booster and power-up count to 100 rather than adding to it.
        /// </summary>
        private void GetManyBoostsAndPowerUpsCheat()
        {
            foreach (var boosterType in Toolbox.GetEnumValues<BoosterType>())
            {
                Boosters.SetCount(boosterType, 100);
            }

            foreach (var powerUpType in Toolbox.GetEnumValues<PowerUpType>())
            {
                PowerUps.SetCount(powerUpType, 100);
            }
        }

        private void CheatGenerateLottery()
        {
            Root.Tasks.Add(ShowLotteryTask());
        }

        private void CheatGenerateLotteryWithGold()
        {
            Root.Tasks.Add(ShowLotteryTaskWithGold());
        }

        /// <summary>
        /// Clears the daily event of every available city, raises levels rated 0 to 1, adds trunk
        /// levels, then tries to generate a new event here.
        /// </summary>
        private bool CheatGenerateDailyEvent()
        {
            foreach (var city in Toolbox.EnumerateAvailableCities())
            {
                The.Progress.GetCityData(city).DailyEvent = null;
            }

            foreach (var level in cityData.Levels.Where(level => level.rating == 0))
            {
                level.rating = 1;
            }

            AddMissingTrunkLevels(1);

            // On success the new-event and new-goals flags are set and the event word is logged;
            // false means no event was generated.
            if (cityData.GenerateDailyEvent(levels))
            {
                The.Progress.HasNewDailyEvent = true;
                cityData.HasNewGoals = true;
                Logger.Write("Started daily event \"{0}\" in {1}", cityData.DailyEvent.Word, city.Id());
                return true;
            }

            return false;
        }

        /// <summary>
        /// Wins the next unplayed level through AdjustTierCheat, passing Levels.Count + 1 as the
        /// level, and records a won attempt for it; nothing happens once every level is played.
        /// </summary>
        private void CheatWinCurrentLevel()
        {
            if (cityData.Levels.Count < levels.Count)
            {
                AdjustTierCheat(cityData.Levels.Count + 1, 0, true);
                The.Progress.LevelAttemptsStatistics.OnLevelPlayed(true, cityData.Levels.Count, 0, city);
            }
        }

        /// <summary>
        /// Appends one level with full rating 3; returns false when every level is already played.
        /// </summary>
        private bool CheatWinAllTiersCurrentLevel()
        {
            if (cityData.Levels.Count < levels.Count)
            {
                cityData.Levels.Add(new LevelStats { rating = 3 });
                return true;
            }

            return false;
        }

        /// <summary>
        /// Asks for a count, wins that many levels and reopens the map.
        /// </summary>
        private void CheatWinNLevels()
        {
            var dialog = new TextInputDialog("Win N levels", new Regex(@"\d+"));
            dialog.Closed += n =>
            {
                var count = int.Parse(n);
                CheatWinNLevels(count);
                Reopen();
            };
        }

        /// <summary>
        /// Stops early at levels.Count, for example 7 played of 12 with count 10 adds only 5; each
        /// added level is reported as a win with its 1-based number.
        /// </summary>
        private void CheatWinNLevels(int count)
        {
            for (int i = 0; i < count && cityData.Levels.Count < levels.Count; i++)
            {
                var s = new LevelStats { rating = 1, topScore = 0 };
                cityData.Levels.Add(s);
                The.Progress.LevelAttemptsStatistics.OnLevelPlayed(true, cityData.Levels.Count, 0, city);
            }
        }

        /// <summary>
        /// Target is a level number, not a count; values above levels.Count are ignored.
        /// </summary>
        private void ProgressLevelsUntilSelected()
        {
            var dialog = new TextInputDialog("Select level", new Regex(@"\d+"));
            dialog.Closed += n =>
            {
                var count = int.Parse(n);
                if (count > levels.Count)
                {
                    return;
                }
                // Wins the gap to the target; a target at or below the played count gives zero or
                // a negative count, so the loop adds nothing.
                CheatWinNLevels(count - cityData.Levels.Count);
                // One key building per ten played levels, for example 37 levels gives 3.
                CheatBuildKeyBuildings(cityData.Levels.Count / 10);
                Reopen();
            };
        }

        /// <summary>
        /// Here the argument is a number of levels to win, not a target level.
        /// </summary>
        private void ProgressLevelsUntilSelected(int count)
        {
            CheatWinNLevels(count);
            CheatBuildKeyBuildings(cityData.Levels.Count / 10);
            Reopen();
        }

        private void CheatWinAllTiersTenLevels()
        {
            // Up to ten levels with rating 3, stopping at levels.Count.
            for (int i = 0; i < 10 && cityData.Levels.Count < levels.Count; i++)
            {
                cityData.Levels.Add(new LevelStats { rating = 3 });
            }
        }

        private void CheatWinAllLevelsExceptLast()
        {
            // Fills levels with rating 1 until one level is left unplayed.
            for (int i = 0; i < levels.Count - 1 && cityData.Levels.Count < levels.Count - 1; i++)
            {
                cityData.Levels.Add(new LevelStats { rating = 1 });
            }

            // While Building Rush is active for this city, its last level is set to the new played
            // count.
            if (The.EventManager.BuildingRush.IsActiveTimeSafe(The.Progress, city))
            {
                The.EventManager.BuildingRush.SetLastLevel(The.Progress, city, cityData.Levels.Count);
            }

            CheatBuildAllKeyBuildings(true);
        }

        private void CheatUnlockAllLevelsAndBranches()
        {
            //для reef может проиходить неправильное добавление уровней(по  ветвямследуя порядку), поэтому сначала строим основной путь ищем какие уровни добавлены
            //потом добавляем доступные(ветви)
            AddMissingTrunkLevels();
            // Branch levels come after the trunk, in that order.
            AddMissingBranchLevels();

            The.EventManager.BuildingRush.FixLastLevelIfNecessary(city);
            // Also turns off key building tutorials, which is reflected in the KB tutorials item
            // label.
            dontShowKeyBuildingTutorials = true;
        }

        private void CheatUnlockAllTrunkLevels()
        {
            AddMissingTrunkLevels();
            The.EventManager.BuildingRush.FixLastLevelIfNecessary(city);
            dontShowKeyBuildingTutorials = true;
        }

        private void CheatProgressAllOneTier()
        {
            // Raises each rating by one, capped at 3, so a level at 3 stays at 3.
            ChangeAllProgress(stats => { stats.rating = Math.Min(stats.rating + 1, 3); });
        }

        /// <summary>Items that add or take the amount of a resource, then refresh the counters.</summary>
        private void FillHotKeyButtons(Section section, string name, Action<int> action)
        {
            // Three amounts are added and three taken away, for six items per resource.
            foreach (var amount in new[] { 100, 1000, 10000, -100, -1000, -10000 })
            {
                // The "+#;-#" format prints the sign, for example "Gold +100" and "Gold -1000".
                section.Item($"{name} {amount:+#;-#}", () =>
                {
                    action(amount);
                    RefreshMoneyAndResources();
                });
            }
        }

        /// <summary>
        /// Same clamping rule as gold: the result never drops below zero.
        /// </summary>
        private void CheatAdjustBricks(int amount) => cityData.TechResources = Math.Max(cityData.TechResources + amount, 0);

        private void CheatAdjustHats(int amount) => cityData.ScienceResources = Math.Max(cityData.ScienceResources + amount, 0);

        private void CheatAdjustArt(int amount) => cityData.ArtResources = Math.Max(cityData.ArtResources + amount, 0);

        private void CheatSetAllResourcesToZero()
        {
            // Chained assignment zeroes all three city resources in one step, and gold and gems in
            // the next.
            cityData.ArtResources = cityData.ScienceResources = cityData.TechResources = 0;
            The.Progress.Gold = The.Progress.GemsResources = 0;
            RefreshMoneyAndResources();
        }

        private void CheatGet500Gold()
        {
            The.Progress.Gold += 500;
            RefreshMoneyAndResources();
        }

        private void RefillLives()
        {
            // Lives go to the maximum given by GetMaxLives, then the lives widget is notified.
            The.Progress.Lives = The.Progress.GetMaxLives();
            livesComponent.LivesChanged();
        }

        private void CheatRemoveOneLife()
        {
            // Lowers lives by one, clamped at zero.
            The.Progress.Lives = Math.Max(The.Progress.Lives - 1, 0);
            livesComponent.LivesChanged();
        }

        private void CheatRemoveAllLives()
        {
            The.Progress.Lives = 0;
            livesComponent.LivesChanged();
        }

        private void CheatRemoveGold() => CheatSet(() => The.Progress.Gold = 0);

        private void CheatRemoveArt() => CheatSet(() => cityData.ArtResources = 0);

        private void CheatRemoveScience() => CheatSet(() => cityData.ScienceResources = 0);

        private void CheatRemoveTech() => CheatSet(() => cityData.TechResources = 0);

        private void CheatRemoveGreenGems() => CheatSet(() => The.Progress.GemsResources = 0);

        /// <summary>
        /// Shared by the remove cheats: run the setter, then refresh the counters.
        /// </summary>
        private void CheatSet(Action set)
        {
            set();
            RefreshMoneyAndResources();
        }

        private void CheatRemovePowerups()
        {
            // Sets every power-up count to zero; boosters are left as they are.
            foreach (var powerUpType in Toolbox.GetEnumValues<PowerUpType>())
            {
                PowerUps.SetCount(powerUpType, 0);
            }
        }

        private void ToggleUICheat() => Root["UI"].Visible = !Root["UI"].Visible;

        private void EnablePlaneCheat() => InitPlane();

        /// <summary>
        /// Flies to the map centre at the minimum scale.
        /// </summary>
        private void ShowFullMapCheat() => ZoomAndFlyTo(map.Size / 2, MapScaleMin);

        /// <summary>
        /// Keeps the current view position and zooms to the maximum scale.
        /// </summary>
        private void ApplyCityZoomFactorCheat() => ZoomAndFlyTo(Camera.ViewPos, MapScaleMax);

        private void StartLevelStreakSaver() => new RewardCalendar.StreakSaver(city);

        private void ToggleStarterPackLifetimeCheat() =>
            The.Application.StarterPackActiveForcedly = !The.Application.StarterPackActiveForcedly;

        private void ShowFriendsWhoFinishedEverestReload()
        {
            // Toggles the setting between 0 and 1, then reopens the map so the label and map
            // update.
            The.Config.ShowFriendsWhoFinishedEverest = The.Config.ShowFriendsWhoFinishedEverest == 0 ? 1 : 0;
            Reopen();
        }

        private void CheatResetCityProgress()
        {
            CityExtensions.ResetCurrentProgress(city, The.Progress);
            Reopen();
        }

        private void CheatResetRB()
        {
            // Keeps the resource building entries but sets each level to 0; the next cheat removes
            // the entries instead.
            foreach (var building in cityData.ResourceBuildings)
            {
                building.Level = 0;
            }
            Reopen();
        }

        private void CheatResetRBProgress()
        {
            cityData.ResourceBuildings.Clear();
            Reopen();
        }

        private void CheatResetHHCards()
        {
            foreach (var card in cityData.SecondaryLevels)
            {
                // Puts every secondary level back to Initial status.
                card.Status = SecondaryLevelStatus.Initial;
            }
            Reopen();
        }

        /// <summary>
        /// Index is a slot in cityData.KeyBuildings, as set up by the Build section loop.
        /// </summary>
        private void BuildKeyBuilding(int index)
        {
            cityData.KeyBuildings[index] = true;
            Reopen();
        }

        private void ShowEverestPack(int pack)
        {
            // Stores the pack as the Everest level pack for this city, then reopens so the map
            // loads it.
            The.Config.SetEverestLevelPack(city, pack);
            Reopen();
        }

        private void ShowAlternativeLevelPack(int pack)
        {
            Toolbox.SetActiveLevelPack(city, pack);
            Reopen();
        }

        private void ShowWelcomeBackCheat() => WelcomeBack.TryShowWelcomeBackDialog(city);

        private void OpenSecondaryLevel(int index)
        {
            // Marks the chosen secondary level as Unlocked.
            cityData.SecondaryLevels[index].Status = SecondaryLevelStatus.Unlocked;
            Reopen();
        }
    

        /// <summary>
        /// Branch values are shifted by one to get the levels group index, so the branch with value
        /// 1 reads group 0.
        /// </summary>
        private int ReefBranchLevelsCount(ReefCityMap.ReefBranch branch) => levels.GetLevelsCount((int)branch - 1);

        /// <summary>
        /// Makes the branch current, then pads played levels with rating 1 up to count; it never
        /// removes levels.
        /// </summary>
        private void CheatCompleteReefLevels(ReefCityMap.ReefBranch branch, int count)
        {
            cityData.CurrentReefBranch = (int)branch;
            while (cityData.Levels.Count < count)
            {
                cityData.Levels.Add(new LevelStats { rating = 1 });
            }
        }

        private void CheatCompleteAllReefLevelsExceptLastInBranch(ReefCityMap.ReefBranch branch) =>
            CheatCompleteReefLevels(branch, ReefBranchLevelsCount(branch) - 1);

        /// <summary>
        /// After completing every level of the branch, records the branch as completed once,
        /// without duplicates.
        /// </summary>
        private void CheatCompleteReefAvailableBranch(ReefCityMap.ReefBranch branch)
        {
            CheatCompleteReefLevels(branch, ReefBranchLevelsCount(branch));
            if (!cityData.CompletedReefBranches.Contains((int)branch))
            {
                cityData.CompletedReefBranches.Add((int)branch);
            }
        }

        private bool CanCompleteAllReefLevelsExceptLastInBranch()
        {
            var branch = ReefCityMap.GetSelectedBranch(city);
            // True only with a selected branch and at least two levels of it unplayed.
            return branch != ReefCityMap.ReefBranch.None && cityData.Levels.Count < ReefBranchLevelsCount(branch) - 1;
        }

        private bool CanCompleteReefAvailableBranch()
        {
            var branch = ReefCityMap.GetSelectedBranch(city);
            return branch != ReefCityMap.ReefBranch.None && !ReefCityMap.IsBranchCompleted(branch, city);
        }

        /// <summary>Opens the last unlocked level whose key tier is not cleared yet.</summary>
        private void ShowKeyTierLevel()
        {
            // The returned number is 1-based while BulletClicked takes a 0-based index; 0 or less
            // means no such level.
            var level = FlowTestingGetLastAvailableLevelWithKeyTier();
            if (level > 0)
            {
                BulletClicked(level - 1);
            }
        }

        private void ShowLevelCompletedDialog(int level) => new RewardDialogs.ClaimRewards(city, new Rewards { level = level }).StartLoading();

        /// <summary>Wins Sydney up to the level that unlocks the passport.</summary>
        private void CheatUnlockPassport()
        {
            // Works on Sydney whatever city the map shows, padding with rating 1 until the
            // passport threshold.
            var sydney = The.Progress.GetCityData(City.Sydney);
            while (sydney.Levels.Count < GameProgress.PassportUnlockLevelsCompleted)
            {
                sydney.Levels.Add(new LevelStats { rating = 1 });
            }
        }

        private void ShowInitialLocalsSpeechCheat()
        {
            // Every basic collectible shows its character's initial text.
            foreach (var basicCollectible in basicCollectibles)
            {
                basicCollectible.ShowCharacterInitialTextCheat();
            }
        }

        /// <summary>Every level gets stats; each rating moves by the given amount within 1..3.</summary>
        private void CheatAdjustTiers(int rating) => ChangeAllProgress(stats => stats.rating = Math.Clamp(stats.rating + rating, 1, 3));

        /// <summary>
        /// Opens the first unplayed level, capped at the last index, for example 50 played of 50
        /// opens index 49.
        /// </summary>
        private void OpenCurrentLevelCheat() => BulletClicked(Math.Min(cityData.Levels.Count, levels.Count - 1));

        /// <summary>
        /// Removes the trial discount ids and the Life Lifter id from the set of permanent
        /// purchases, then refreshes counters.
        /// </summary>
        private void CheatRemoveLifeLifter() => CheatSet(() => The.Progress.PermanentPurchases.ExceptWith(Purchases.GetTrialLifeLifterDiscountIds().Append(Purchases.GetLifeLifterId())));

        /// <summary>
        /// Runs the completion reward task with applyReward false, so the dialog is shown without
        /// the reward being applied.
        /// </summary>
        private void ShowCityCompletionRewardCheat() => Root.Tasks.Add(RewardCompletionTask(applyReward: false));
    }
}
