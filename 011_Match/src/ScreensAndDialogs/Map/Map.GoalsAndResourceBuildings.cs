/*
 * Builds and refreshes the city map's goal panel entries and its resource-building plots, and
 * handles exit, store and lottery-reward actions. Passport goals are rebuilt from per-tier level
 * completion, and their later updates run through OnRefreshPassportGoals, which
 * RefreshPassportGoals invokes. Resource buildings are set up one per frame by
 * CreateResourceBuildingsTask. A plot already holding a building goes through
 * SetupConstructedResourceBuilding. An unbuilt but reachable plot gets a worker-count plate and a
 * goal, and clicking either calls ConstructResourceBuilding. That method saves the new type, swaps
 * the plate for an animated building and, once the build animation stops, initialises the building
 * or runs type-specific follow-up.
 */
namespace Match.ScreensAndDialogs.Map
{
    using System.Collections.Generic;
    using System.Linq;
    using Lime;
    using Match;
    using Toolbox = Match.Toolbox;
    using Passport;
    using static GlobalMap;
    using static GlobalMap;
    using static Rewards;
    using Tutorial;
    using Components;
    using TravelMatch.Types;
    using TravelMatch.Types.Sam;
    using BuildYourIsland.TicketMania;

    public partial class Map : AsyncDialog, IMapInternals, ICameraSettings, IIslandBadgeHandler
    {
        /// <summary>
        /// Finds the map bullet for the level the player should play next. It adds up the level
        /// counts of all branches that come before the current one, then adds the number of
        /// completed levels. If that index is past the end of the bullet list, CurrentBulletButton
        /// is returned instead.
        /// </summary>
        private Button GetCurrentBullet()
        {
            int levelIndex = 0;
            // On the main branch, the base index depends on how many reef branches have been
            // completed in an unbroken run starting at 1.
            if (this.cityData.CurrentReefBranch == 0)
            {
                int toB = 0;
                // Walks the sorted completed branches and stops at the first gap. For example,
                // completed {1, 2, 4} gives toB 1, then 2, then breaks at 4 because its from value
                // 3 is greater than 2. Branches 0 and 1 are then summed.
                foreach (int key in cityData.CompletedReefBranches.OrderBy(b => b))
                {
                    int from = key - 1;
                    if (from > toB)
                    {
                        break;
                    }
                    else
                    {
                        toB = from + 1;
                    }
                }

                for (int branch = 0; branch < toB; branch++)
                {
                    levelIndex += levels.GetLevelsCount(branch);
                }
            }
            else 
            {
                // On a reef branch, branches 1 .. CurrentReefBranch-1 map to level-count indices 0
                // .. CurrentReefBranch-2. For example, CurrentReefBranch 3 sums the counts at
                // indices 0 and 1.
                for (int branch = 1; branch < cityData.CurrentReefBranch; branch++)
                {
                    int index = branch - 1;
                    levelIndex += levels.GetLevelsCount(index);
                }
            }

            int levelIndexOfCurrentBullet = levelIndex + cityData.Levels.Count;
            var bullets = BulletsController.Bullets;
            if (levelIndexOfCurrentBullet < bullets.Count)
            {
                return bullets[levelIndexOfCurrentBullet].Button;
            }

            return this.CurrentBulletButton;
        }

        /// <summary>
        /// Shows lottery winnings by flying coin and resource icons from the current bullet. Gold
        /// drops one icon per coin. Science, tech and art drop one icon per 200 units. Every drop
        /// count is clamped to 1..30, so sci 50 still drops 1 icon, sci 1000 drops 5, and gold 45
        /// drops 30.
        /// </summary>
        private void GotLotteryResources(int gold, int tech, int sci, int art)
        {
            var currentBullet = this.GetCurrentBullet();
            // When the map is closing or no bullet is found, nothing is animated. Only a gold win
            // refreshes the money display, and the other resources get no visual update here.
            if (!(closing || IsClosed || currentBullet == null))
            {
                ZoomAndFlyTo(currentBullet, -1, false, false, true);
                SetupGenericGoldContainer(currentBullet, new Vector2(0, -50));

                if (gold > 0)
                {
                    DropResourcesHelper(genericGoldContainer, (gold).Clamp(1, 30), FlyResourceType.Gold);
                }

                if (sci > 0)
                {
                    DropResourcesHelper(genericGoldContainer, (sci / 200).Clamp(1, 30), FlyResourceType.Science);
                }

                if (tech > 0)
                {
                    DropResourcesHelper(genericGoldContainer, (tech / 200).Clamp(1, 30), FlyResourceType.Tech);
                }

                if (art > 0)
                {
                    DropResourcesHelper(genericGoldContainer, (art / 200).Clamp(1, 30), FlyResourceType.Art);
                }
            }
            else if (gold > 0)
            {
                RefreshMoneyAndResources(false, RefreshFlags.Gold);
            }
        }

        /// <summary>
        /// Counts the distinct keys in buttonsLockKeyQueue, so a key queued more than once counts
        /// once. Returns true while that count is below the Count of BitSet32.Full.
        /// </summary>
        private bool IsButtonsLocked()
        {
            var buttonsLockKeyCount = this.buttonsLockKeyQueue.Distinct().Count();
            var fullBitSet = BitSet32.Full;
            return buttonsLockKeyCount < fullBitSet.Count;
        }

        /// <summary>
        /// Always reports the back press as handled. An open goals panel is closed first, and that
        /// press stops there. Otherwise the map exits to the menu unless back handling is disabled
        /// or IsButtonsLocked returns true.
        /// </summary>
        protected override bool HandleAndroidBackButton()
        {
            if (goals != null && goals.Opened)
            {
                goals.Opened = false;
                return true;
            }

            if (!this.DisableBackButtonHandling && !IsButtonsLocked())
            {
                OnBtnExitToMenuClick();
            }

            return true;
        }

        /// <summary>
        /// Ignored while already closing or during city completion, so repeated taps cannot start a
        /// second transition. OnClosing sets closing before the transition starts.
        /// </summary>
        protected void OnBtnExitToMenuClick()
        {
            if (closing || cityCompletionActive)
            {
                return;
            }

            OnClosing();

            TransitionScreen.Transit("Shell/LoadingCrossfadeCloudsBack", ExitToGlobalMapTask(), null, null, false);
        }

        protected virtual void OnExitedByMenu()
        {
            The.EventManager.ActualCascadeEvent.ApplyScoresSilently(this);
        }

        protected virtual void OnUiHide()
        {
            this.ccsForceHide = true;
        }

        protected virtual void OnUiShow()
        {
            this.ccsForceHide = false;
        }

        /// <summary>
        /// The CCS button is removed only when the top dialog is not a GlobalMap. Setting closing
        /// here is what later guards OnBtnExitToMenuClick and GotLotteryResources.
        /// </summary>
        protected virtual void OnClosing()
        {
            if (!(Dialog.GetTopDialog() is GlobalMap))
            {
                this.RemoveCcsButton();
            }

            closing = true;
        }

        private void OnBtnExchangeClick(string source)
        {
            this.OnBtnExchangeClick(null, source);
        }

        /// <summary>
        /// Opens the store on the Resources page. postProcessShop can adjust the builder before the
        /// shop is built.
        /// </summary>
        private void OnBtnExchangeClick(System.Action<ShopBuilder> postProcessShop, string source)
        {
            this.OpenStore(ShopPages.Resources, postProcessShop);
        }

        private void OnBtnStoreClick()
        {
            this.OpenStore(this.shopComponent.OpeningPage);
        }

        public void OpenStore(ShopPages page)
        {
            OpenStore(page, null);
        }

        /// <summary>
        /// isStoreOpened blocks a second store while one is open. It is cleared only by the shop's
        /// exit action, and only if the map is not closed by then. The returned dialog is whatever
        /// the callback has assigned by the time CheckIfReadyAndContinue returns, so it is null if
        /// the callback has not run yet.
        /// </summary>
        public Dialog OpenStore(ShopPages page, System.Action<ShopBuilder> postProcessShop = null)
        {
            if (isStoreOpened)
            {
                return null;
            }

            isStoreOpened = true;
            Dialog shop = null;
            ShopBuilder.CheckIfReadyAndContinue(() =>
            {
                var builder = new ShopBuilder().SetCity(city).SetRequestedPage(page).SetOnExitAction(delegate
                {
                    if (!this.IsClosed)
                    {
                        isStoreOpened = false;
                    }
                });
                postProcessShop?.Invoke(builder);
                shop = builder.Build(ShopType.City);
            });
            return shop;
        }

        /// <summary>
        /// Walks tiles in blocks of ten and reports a coin achievement for each block, with
        /// progress equal to ten times the number of tiles at tier 3 or above. For example, 4 such
        /// tiles gives 40. The walk ends as soon as any tile has tier 0, and a block cut short that
        /// way reports nothing.
        /// </summary>
        private void CreateTierGoals()
        {
            int tile = 0;
            for (;;)
            {
                int full = 0;
                for (int i = 0; i < 10; ++i)
                {
                    int tier = GetTier(tile + i);

                    if (tier == 0)
                    {
                        return;
                    }

                    if (tier >= 3)
                    {
                        ++full;
                    }
                }

                if (full > 0)
                {
                    // tile / 10 is the block number, so tiles 20..29 use achievement index 2.
                    // Blocks with no achievement id are skipped.
                    var achievementId = city.CoinAchievementId(tile / 10);
                    if (achievementId != null)
                    {
                        Achievements.ReportAchievement(achievementId, full * 10);
                    }
                }

                tile += 10;
            }
        }

        /// <summary>
        /// Each click on the goal zooms to the next target. When the enumeration runs out, it
        /// starts over from a fresh enumerator, so a lazy source such as
        /// GoalsFor100PercentCompletion is evaluated again and reflects the current map state. An
        /// empty source makes the click do nothing, and clicks are ignored while camera dragging is
        /// locked.
        /// </summary>
        private void SetupFlyAndZoomCycler(Goal goal, IEnumerable<Widget> targets)
        {
            var enumerator = targets.GetEnumerator();

            goal.Clicked = () =>
            {
                if (!Camera.IsDraggingLocked)
                {
                    if (!enumerator.MoveNext())
                    {
                        enumerator = targets.GetEnumerator();
                        if (!enumerator.MoveNext())
                        {
                            return;
                        }
                    }
                    ZoomAndFlyToFromGoal(enumerator.Current, false, false, false, true);
                }
            };
        }

        /// <summary>
        /// Lazily yields the map widgets that still block 100% completion, in this order: bullets
        /// below tier 3, unbuilt key buildings, secondary levels that are not activated, the
        /// resource port while it is unbuilt or not fully upgraded, and build plates that are empty
        /// or hold a farm below level 2. Widgets that are not found are skipped.
        /// </summary>
        private IEnumerable<Widget> GoalsFor100PercentCompletion()
        {
            foreach (Widget widget in BulletsController.EnumerateBulletsWithTierLessThan(3))
            {
                yield return widget;
            }
            for (int i = 0; i < cityConfig.KeyBuildings.Count; ++i)
            {
                if (!cityData.IsKeyBuildingConstructed(i))
                {
                    // Key building i maps to a widget named Building_{i+1}Ani, so index 0 looks up
                    // Building_1Ani.
                    Widget widget = map.TryFind<Widget>("Building_" + (i + 1) + "Ani");
                    if (widget != null)
                    {
                        yield return widget;
                    }
                }
            }
            for (int i = 0; i < cityData.SecondaryLevels.Count; ++i)
            {
                SecondaryLevelStatus status = cityData.SecondaryLevels[i].Status;
                if (status != SecondaryLevelStatus.Activated)
                {
                    Widget extraLevel = map.TryFind<Widget>("SecondGoal_" + cityConfig.ExtraLevels[i].Level);
                    if (extraLevel != null)
                    {
                        // An Initial level points at its scientist button and an Unlocked level at
                        // its card button. Any other non-activated status yields nothing.
                        if (status == SecondaryLevelStatus.Initial)
                        {
                            yield return extraLevel["ScientistBtn"];
                        }
                        else if (status == SecondaryLevelStatus.Unlocked)
                        {
                            yield return extraLevel["Cardbtn"];
                        }
                    }
                }
            }
            // A null upgrade-capacity array counts as zero upgrades, so any constructed port then
            // counts as finished.
            int cargoUpgradeCapacitiesCount = The.Config.ResCargoUpgradeCapacities == null ? 0 : The.Config.ResCargoUpgradeCapacities.Length;
            if (!cityData.ResourcePortConstructed || cityData.ResourcePortLevel < cargoUpgradeCapacitiesCount)
            {
                Widget resourcesPort = map.TryFind<Widget>("ResourcesPort");
                if (resourcesPort != null)
                {
                    yield return resourcesPort;
                }
            }

            for (int i = 0; i < cityData.ResourceBuildings.Count; ++i)
            {
                ResourceBuilding b = cityData.ResourceBuildings[i];
                // Skips every slot except an empty one or a resource farm below level 2.
                if (!(Toolbox.IsResourceFarm(b.Type) && b.Level < 2) && b.Type != ResourceBuildingType.None)
                {
                    continue;
                }
                Widget plate = map.TryFind<Widget>("BuildPlate" + (i + 1));
                if (plate != null)
                {
                    yield return plate;
                }
            }
        }

        protected void RefreshPassportGoals()
        {
            this.OnRefreshPassportGoals?.Invoke();
        }

        /// <summary>
        /// Rebuilds the passport goals from scratch. Clearing OnRefreshPassportGoals first drops
        /// the refresh callbacks of earlier goals. Event cities not unlocked by promo, reskinnable
        /// cities, time-gate cities, and cases where the passport is unavailable get no passport
        /// goals.
        /// </summary>
        private void CreatePassportGoals()
        {
            this.OnRefreshPassportGoals = null;

            if (CityExtensions.IsEventCity(city) && !CityTools.IsUnlockedByPromo(city) || CityExtensions.IsReskinnableCity(city) || CityExtensions.IsTimeGateCity(city))
            {
                return;
            }

            if (!Toolbox.IsPassportAvailable())
            {
                return;
            }

            // incompleteLevels holds the count of levels still below each tier. have[t] is true
            // when no level is left below tier t.
            int[] incompleteLevels = CityTools.CalcIncompleteLevelTiers(city, CityTools.GetConfigLight(city), cityData, branches);
            float totalMissions = CityTools.CalcNumberOfLevels(city);
            bool[] have = new bool[3] {
                incompleteLevels[0] == 0,
                incompleteLevels[1] == 0,
                incompleteLevels[2] == 0
            };
            bool added = false;
            // The 100% goal appears once tier 3 is complete everywhere and the reward is not yet
            // claimed. Its progress comes from Reward100Percent, and its refresh callback turns it
            // into a claim button once full completion is reached.
            if (!cityData.Claimed100PercentReward && have[2])
            {
                Goal goal = goals.CreateGoal(Goal.Priorities.Passport, "PassportMissions");
                goal.Slot["Tiers"].RunAnimation("100Percents");
                goal.Slot["BoxGroup"].RunAnimation("Super");
                SetupFlyAndZoomCycler(goal, GoalsFor100PercentCompletion());
                this.OnRefreshPassportGoals += () =>
                {
                    // The goal removes itself once the reward is claimed, or when the city has
                    // become an event city not unlocked by promo.
                    if (this.cityData.Claimed100PercentReward ||
                        CityExtensions.IsEventCity(this.city) && !CityTools.IsUnlockedByPromo(city))
                    {
                        this.goals.RemoveGoal(goal);
                        return;
                    }

                    CityCompletionStatus.CityGoal g = CityTools.GetCompletionStatus(city).FullCompletion;
                    goal.Progress = Match.Passport.Reward100Percent.GetProgressFraction(city);
                    if (g.IsCompleted)
                    {
                        goal.Clicked = null;
                        goal.Slot.RunAnimation("Claim");
                        goal.Slot["BtnClaim"].Clicked = new System.Action(this.OpenPassportAtThisCity);
                    }
                }
                ;
                this.OnRefreshPassportGoals();
                // If the city is already fully complete, added marks that a claimable goal exists,
                // so the tier loop will not add a second claim goal.
                if (CityTools.Is100PercentComplete(city))
                {
                    added = true;
                }
            }
            string[] sTier = new string[] { "1st", "2nd", "3rd" };
            string[] sCup = new string[] { "Small", "Medium", "Large" };
            // Tiers are walked from highest to lowest. A tier is offered only if it is unclaimed
            // and the tier below it is complete (tier 0 always qualifies). A completed tier is
            // skipped once a claim goal exists. For example, with have = {true, true, false} and
            // nothing claimed, tier 2 gets a progress goal, tier 1 gets the claim goal, and tier 0
            // is skipped.
            for (int tierIndex = 2; tierIndex >= 0; --tierIndex)
            {
                // The loop variable is one variable shared by every iteration, so the callbacks
                // below capture this per-iteration copy instead.
                int tier = tierIndex;
                if (cityData.HasClaimedTierReward(tier))
                {
                    continue;
                }
                if (!(tier == 0 || have[tier - 1]))
                {
                    continue;
                }
                if (have[tier] && added)
                {
                    continue;
                }
                Goal goal;
                goal = goals.CreateGoal(Goal.Priorities.Passport, "PassportMissions");
                if (NormalLevelTracker.TierLocked(city, cityData.Levels.Count, -1))
                {
                    goal.Slot["Tiers"].RunAnimation("NoTiers");
                }
                else
                {
                    goal.Slot["Tiers"].RunAnimation(sTier[tier]);
                }
                goal.Slot["BoxGroup"].RunAnimation(sCup[tier]);
                // Progress is the share of missions already at this tier. For example, 12
                // incomplete out of 60 gives 0.8.
                goal.Progress = 1 - incompleteLevels[tier] / totalMissions;
                if (have[tier])
                {
                    added = true;
                    goal.Slot.RunAnimation("Claim");
                    goal.Slot["BtnClaim"].Clicked = new System.Action(this.OpenPassportAtThisCity);
                    // A claim goal stays until its tier reward is claimed, or until the city
                    // becomes an event city not unlocked by promo.
                    this.OnRefreshPassportGoals += () =>
                    {
                        if (this.cityData.HasClaimedTierReward(tier) ||
                            CityExtensions.IsEventCity(this.city) && !CityTools.IsUnlockedByPromo(city))
                        {
                            this.goals.RemoveGoal(goal);
                        }
                    }
                    ;
                }
                else
                {
                    // An incomplete tier's goal cycles the camera through the bullets at that
                    // tier.
                    SetupFlyAndZoomCycler(goal, BulletsController.EnumerateBulletsAtTier(tier));
                }
            }
        }

        protected void ShowCasinoDialog()
        {
            // RefreshMoneyAndResources is passed as the slot machine's callback for refreshing the
            // map's money display.
            SlotMachine casino = new SlotMachine(city, RefreshMoneyAndResources);
            this.ChildDialog = casino;
        }

        /// <summary>
        /// Pads the saved building list to the configured count so index id is valid in both lists.
        /// It then sets up one plot per frame, using plates named BuildPlate1, BuildPlate2 and so
        /// on.
        /// </summary>
        private IEnumerator<object> CreateResourceBuildingsTask()
        {
            int cnt = cityConfig.ResourceBuildings.Count;
            while (cityData.ResourceBuildings.Count < cnt)
            {
                cityData.ResourceBuildings.Add(new ResourceBuilding());
            }

            for (int i = 0; i < cnt; ++i)
            {
                var plate = this.map["BuildPlate" + (i + 1)];
                SetupResourceBuilding(i, plate);
                yield return null;
            }
        }

        /// <summary>
        /// Prepares one resource-building plot. The original plate is always hidden. A constructed
        /// building is shown through SetupConstructedResourceBuilding. An unbuilt plot gets a
        /// worker plate and a goal only once the player's completed-level count reaches level. For
        /// example, cfg.Levels 4 gives level 40, which needs at least 40 completed levels.
        /// </summary>
        private void SetupResourceBuilding(int id, Widget plate)
        {
            var cfg = cityConfig.ResourceBuildings[id];
            int level = cfg.Levels * 10;

            plate.Visible = false;
            SetupMemoryGame(id);
            // In Tokyo, the casino config setting switches the plot between Casino and
            // UnderMaintenance. Both the shared config and the saved building type are changed, so
            // a saved building follows the setting.
            if (city == Match.City.Tokyo && cfg.SpecificType == ResourceBuildingType.Casino && !The.Config.CasinoEnabledInTokyo)
            {
                cfg.SpecificType = ResourceBuildingType.UnderMaintenance;
                if (cityData.ResourceBuildings[id].Type == ResourceBuildingType.Casino)
                {
                    cityData.ResourceBuildings[id].Type = ResourceBuildingType.UnderMaintenance;
                }
            }

            if (city == Match.City.Tokyo && cfg.SpecificType == ResourceBuildingType.UnderMaintenance && The.Config.CasinoEnabledInTokyo)
            {
                cfg.SpecificType = ResourceBuildingType.Casino;
                if (cityData.ResourceBuildings[id].Type == ResourceBuildingType.UnderMaintenance)
                {
                    cityData.ResourceBuildings[id].Type = ResourceBuildingType.Casino;
                }
            }

            if (city == Match.City.Tokyo && cfg.SpecificType == ResourceBuildingType.Casino && The.Config.CasinoEnabledInTokyo && cityData.ResourceBuildings[id].Type == ResourceBuildingType.UnderMaintenance)
            {
                cityData.ResourceBuildings[id].Type = ResourceBuildingType.Casino;
            }

            // In the default city, the plot at level 40 is always forced to be a resource
            // exchange.
            if (city == City.DefaultCity && level == 40)
            {
                cfg.SpecificType = ResourceBuildingType.ResourceExchange;
            }

            int level2 = cityData.Levels.Count;
            // type is read after the adjustments above, so construction uses the adjusted type.
            ResourceBuildingType type = cfg.SpecificType;
            if (cityData.ResourceBuildings[id].Type != ResourceBuildingType.None)
            {
                SetupConstructedResourceBuilding(id, plate);
                return;
            }

            if (level <= level2)
            {
                var newPlate = cityStuff["ResourceBuildingBase"].Clone() as Widget;
                // The new plate is named after the block number, so level 40 gives
                // ExtendedBuildPlate4.
                newPlate.Id = string.Format("ExtendedBuildPlate{0}", level / 10);
                newPlate.Visible = true;
                newPlate.Position = plate.Position;
                newPlate.InsertBefore(plate);
                if (city == Match.City.Johannesburg)
                {
                    newPlate.Scale /= new Vector2(1.6f);
                }

                var nodes = from Node n in newPlate["HardHat"].Nodes
                            where n.Id != null
                            where n.Id == "HardHatSmGroup"
                            select n;

                // Picks the hard-hat icon animation to match the building type. Tokyo's
                // under-maintenance plot shows the slot machine icon.
                string templateName = "ResourceBuilding";
                switch (type)
                {
                case ResourceBuildingType.GreenGemFactory:
                    templateName = "GreenGem";
                    break;
                case ResourceBuildingType.ResourceExchange:
                    templateName = "ExchangeMarket";
                    break;
                case ResourceBuildingType.Casino:
                    templateName = "SlotMachine";
                    break;
                case ResourceBuildingType.MemoryGame:
                    templateName = "SlotMachine";
                    break;
                case ResourceBuildingType.UnderMaintenance:
                    if (city == City.Tokyo)
                    {
                        templateName = "SlotMachine";
                    }
                    break;
                }

                foreach (Node node in nodes)
                {
                    node.RunAnimation(templateName);
                }

                bool ready = cityData.ResourceBuildings[id].AlreadyBuilt;
                int currentWorkers = 0;
                // Counts workers over the ten levels starting at level. A level supplies a worker
                // when its tier is above its key tier, and a building that was already built
                // counts all ten.
                for (int i = 0; i < 10; ++i)
                {
                    if (ready || GetTier(level + i) > levels.GetKeyTier(level + i))
                    {
                        currentWorkers++;
                    }
                }

                // Tokyo's casino-type plots need an 11th worker, granted once CasinoUnlockLevel is
                // completed at tier 2.
                bool isCasinoOrMemoryGame = city == City.Tokyo && (cfg.SpecificType == ResourceBuildingType.Casino || cfg.SpecificType == ResourceBuildingType.UnderMaintenance || cfg.SpecificType == ResourceBuildingType.MemoryGame);
                if(isCasinoOrMemoryGame && The.Progress.TokyoData.IsLevelCompleted(CasinoUnlockLevel, 2))
                {
                    currentWorkers++;
                }

                int workers = isCasinoOrMemoryGame ? 11 : 10;

                // For example, 7 of 10 workers shows "7 / 10" with the Enabled animation, while 10
                // of 10 switches the plate to Unlocked.
                newPlate.RunAnimation(currentWorkers == workers ? "Unlocked" : "Enabled");

                newPlate["Counter"].Text = string.Format("{0} / {1}", currentWorkers, workers);
                newPlate["CounterNew"].Text = string.Format("{0} / {1}", currentWorkers - 1, workers);

                // While workers are missing, the plate's button explains which workers to unlock
                // and over which levels, using the type-specific message.
                if (currentWorkers < workers)
                {
                    string messageFormat;
                    if (cfg.SpecificType == ResourceBuildingType.ResourceExchange)
                    {
                        messageFormat = "[362]Unlock all white office workers on levels from {0} to {1} to build Resource Exchange.";
                    }
                    else if (cfg.SpecificType == ResourceBuildingType.Casino)
                    {
                        messageFormat = "[542]Unlock all croupiers on levels from {0} to {1} to build Casino.";
                    }
                    else if (cfg.SpecificType == ResourceBuildingType.GreenGemFactory)
                    {
                        messageFormat = "[543]Unlock all yellow workers on levels from {0} to {1} to build Gem Factory.";
                    }
                    else if (cfg.SpecificType == ResourceBuildingType.MemoryGame)
                    {
                        messageFormat = "[19421]Unlock all hosts on levels from {0} to {1} to build Memory Game Building";
                    }
                    else
                    {
                        messageFormat = "[68]Unlock all blue workers on levels from {0} to {1} to build Resource Building.";
                    }

                    if (city == Match.City.Tokyo && cfg.SpecificType == ResourceBuildingType.UnderMaintenance)
                    {
                        messageFormat = "[542]Unlock all croupiers on levels from {0} to {1} to build Casino.";
                    }

                    newPlate["BtnNeedWorkers"].DraggableClicked(() =>
                    {
                        // In Mexico City, an exchange plot opens the corporation dialog instead
                        // when the exchange ability has been purchased. Its layer is set to 9999
                        // so it shows on top.
                        if (city == Match.City.MexicoCity
                            && cfg.SpecificType == ResourceBuildingType.ResourceExchange
                            && The.Progress.IsPurchased("AbilityResourceExchange"))
                        {
                            Dialog dlg = ShowCorporationDialog(ResourceType.Coins);
                            dlg.Root.Layer = 9999;
                        }
                        else
                        {
                            // Lists the unmet lock requirements as localized badge phrases joined
                            // with a localized "and". The level range shown runs from the current
                            // level count to that count plus 9.
                            var lockedLevelsInfo = NormalLevelTracker.GetLockedLevelsInfo(city, cityData.Levels.Count);
                            string allBadges =
                               lockedLevelsInfo.UnmetRequirements.Select(req =>
                               {
                                   if (req.Info.TryGetLockedBadgeLocFormat(out string badgeClass))
                                   {
                                       return string.Format(Lime.StringExtensions.Localize(badgeClass, ""), req.Count);
                                   }
                                   return string.Empty;
                               }).Where(s => !string.IsNullOrEmpty(s)).JoinToString(Lime.StringExtensions.Localize("[154]", " and "));
                            string message = string.Format(Lime.StringExtensions.Localize(messageFormat,
                                ""), Universal.LevelIndexToString(cityData.Levels.Count),
                                Universal.LevelIndexToString(cityData.Levels.Count + 9));
                            string messageWithDetails = string.Format("{0}\n{1}", message, allBadges);
                            new MapHelperMessage(messageWithDetails);
                        }
                    });
                }

                // The goal text shows RoadLevel when it is set, otherwise five levels into the
                // block. For example, level 40 gives 45.
                int buildLevel = (cfg.RoadLevel > 0) ? cfg.RoadLevel : level + 5;
                // Progress is the worker fraction while incomplete and is fixed at 0.95 once every
                // worker is present. The default-city achievement below also uses this value.
                float progress = (currentWorkers < workers) ? (float)currentWorkers / workers : 0.95f;

                Goal goal;
                if (cfg.SpecificType == ResourceBuildingType.ResourceExchange)
                {
                    goal = goals.CreateGoal(Goal.Priorities.Default, "BuildRes");
                    goal.Text = "[363]Build resource exchange\nat level {0}".Localize(buildLevel);
                    if (currentWorkers < workers)
                    {
                        goal.Progress = progress;
                        goal.Slot["IconGroup"].RunAnimation("ExchangeMarket");
                    }
                    else
                    {
                        goal.Slot.RunAnimation("ResReady");
                        goal.Slot.RunAnimation("TradeCenter", "UniqueBuildings");
                    }
                }
                else if (cfg.SpecificType == ResourceBuildingType.Casino)
                {
                    goal = goals.CreateGoal(Goal.Priorities.Default, "BuildRes");
                    string casinoBuildLevel = string.Format("{0}-{1}", 72, 3); //city=3 level=72
                    goal.Text = "[544]Build Casino\nat level {0}".Localize(casinoBuildLevel);
                    goal.Progress = progress;
                    goal.Slot["IconGroup"].RunAnimation("SlotMachine");
                }
                else if (cfg.SpecificType == ResourceBuildingType.MemoryGame)
                {
                    goal = goals.CreateGoal(Goal.Priorities.Default, "BuildRes");
                    string casinoBuildLevel = string.Format("{0}-{1}", 72, 3); //city=3 level=72
                    goal.Text = "[19422]Build Memory Game\nat level {0}".Localize(casinoBuildLevel);
                    if (currentWorkers < workers)
                    {
                        goal.Progress = progress;
                        goal.Slot["IconGroup"].RunAnimation("SlotMachine");
                    }
                    else
                    {
                        goal.Slot.RunAnimation("ResReady");
                        goal.Slot.RunAnimation("MemoryGame", "UniqueBuildings");
                    }
                }
                else if (cfg.SpecificType == ResourceBuildingType.GreenGemFactory)
                {
                    goal = goals.CreateGoal(Goal.Priorities.Default, "BuildRes");
                    goal.Text = "[545]Build Gem Factory\nat level {0}".Localize(buildLevel);
                    if (currentWorkers < workers)
                    {
                        goal.Progress = progress;
                        goal.Slot["IconGroup"].RunAnimation("GreenGem");
                    }
                    else
                    {
                        goal.Slot.RunAnimation("ResReady");
                        goal.Slot.RunAnimation("GemFactory", "UniqueBuildings");
                    }
                }
                else
                {

                    goal = goals.CreateGoal(Goal.Priorities.Default, "BuildRes");
                    if (currentWorkers < workers)
                    {
                        goal.Progress = (float)currentWorkers / workers;
                    }
                    else
                    {
                        goal.Slot.RunAnimation("ResReady");
                    }
                    goal.Text = "[364]Build resource building\nat level {0}".Localize(buildLevel);
                }
                // The goal and the plate button share the same action. If the exchange ability is
                // purchased, they open the corporation dialog. Otherwise they construct the
                // building and clear MapIsOpened.
                goal.Clicked = delegate
                {
                    if (The.Progress.IsPurchased("AbilityResourceExchange"))
                    {
                        Dialog dlg = ShowCorporationDialog(ResourceType.Coins);
                        dlg.Root.Layer = 9999;
                    }
                    else
                    {
                        ConstructResourceBuilding(id, type, plate, newPlate, goal);
                        Map.MapIsOpened = false;
                    }
                };

                newPlate["BtnResourse"].DraggableClicked(delegate
                {
                    if (The.Progress.IsPurchased("AbilityResourceExchange"))
                    {
                        Dialog dlg = ShowCorporationDialog(ResourceType.Coins);
                        dlg.Root.Layer = 9999;
                    }
                    else
                    {
                        ConstructResourceBuilding(id, type, plate, newPlate, goal);
                        Map.MapIsOpened = false;
                    }
                });

                if (cfg.SpecificType == ResourceBuildingType.ResourceExchange)
                {
                    // For the exchange plot, MakeResourceExchangeBuilt is stored so that it can
                    // later retext the goal and detach this plate.
                    this.MakeResourceExchangeBuilt = delegate
                   {
                        goal.Text = "[544]Build Casino at level {0}".Localize(72);
                        newPlate.Unlink();
                    };
                }
                if (city == City.DefaultCity && id == 0)
                {
                    // The achievement is reported as a percentage. For example, 7 of 10 workers
                    // reports 70, and a full crew reports 95.
                    Achievements.ReportAchievement("worldsagaF2P10_resourcemagnate", progress * 100);
                }
            }
        }

        /// <summary>
        /// Returns a fresh deep clone of the cityStuff template for the building type. Any type
        /// without a template, including None, throws.
        /// </summary>
        protected Widget ResourceBuildingTemplateForType(ResourceBuildingType type)
        {
            switch (type)
            {
                case ResourceBuildingType.Science:
                    return cityStuff["ResourceBuildingScience"].DeepCloneFast() as Widget;
                case ResourceBuildingType.Industrial:
                    return cityStuff["ResourceBuildingTech"].DeepCloneFast() as Widget;
                case ResourceBuildingType.Art:
                    return cityStuff["ResourceBuildingArt"].DeepCloneFast() as Widget;
                case ResourceBuildingType.ResourceExchange:
                    return cityStuff["MoneyExchangeBuilding"].DeepCloneFast() as Widget;
                case ResourceBuildingType.Casino:
                    return cityStuff["SlotMachineBuilding"].DeepCloneFast() as Widget;
                case ResourceBuildingType.GreenGemFactory:
                    return cityStuff["GreenGemBuilding"].DeepCloneFast() as Widget;
                case ResourceBuildingType.UnderMaintenance:
                    return cityStuff["UnderMaintenanceBuilding"].DeepCloneFast() as Widget;
                case ResourceBuildingType.MemoryGame:
                    return cityStuff["MemoryGameBuilding"].DeepCloneFast() as Widget;
                default:
                    throw new System.Exception($"Invalid building type in {nameof(ResourceBuildingTemplateForType)} ({(int)type})");
            }
        }

        /// <summary>
        /// Shows an already built resource building in place of its plate and then initialises it.
        /// The animation frame reflects the upgrade level: 0 or a resource exchange shows Builded,
        /// 1 shows Uped01, and anything higher shows Uped02.
        /// </summary>
        private void SetupConstructedResourceBuilding(int id, Widget plate)
        {
            ResourceBuildingType type = cityData.ResourceBuildings[id].Type;
            int level = cityData.ResourceBuildings[id].Level;
            int totalLvl = cityConfig.ResourceBuildings[id].Levels * 10;

            Widget building = ResourceBuildingTemplateForType(type);
            if (city == City.DefaultCity)
            {
                if (type == ResourceBuildingType.Art ||
                    type == ResourceBuildingType.Science ||
                    type == ResourceBuildingType.Industrial)
                {
                    // In the default city, the collect icon of the three resource-producing types
                    // is moved to layer 4.
                    building["ResIndicator"]["BtnCollect/Ico"].Layer = 4;
                }
            }

            if (city == Match.City.Johannesburg)
            {
                building.Scale /= new Vector2(1.6f);
            }

            building.Position = plate.Position;

            // Both the plate and the building get view cullers sized from these boxes, scaled by
            // the widget's own scale. The gem factory box extends 500 upward instead of 300.
            // Freezing and hiding are both turned off on these cullers.
            var baseSize = new Vector2(300, 300);
            var increasedBaseSize = new Vector2(300, 300);
            if (type == ResourceBuildingType.GreenGemFactory)
            {
                baseSize.Y = 500;
            }

            ViewCullerComponent cullerComponent = MapViewCullerHelper.AttachViewCuller(plate, -baseSize * plate.Scale, increasedBaseSize * plate.Scale);
            cullerComponent.FreezeCulled = false;
            cullerComponent.HideCulled = false;
            ViewCullerComponent cullerComponent2 = MapViewCullerHelper.AttachViewCuller(building, -baseSize * building.Scale, increasedBaseSize * building.Scale);
            cullerComponent2.FreezeCulled = false;
            cullerComponent2.HideCulled = false;
            plate.Visible = false;

            building.InsertAfter(plate);
            if (level == 0 || type == ResourceBuildingType.ResourceExchange)
            {
                building.RunAnimation("Builded");
            }
            else if (level == 1)
            {
                building.RunAnimation("Uped01");
            }
            else
            {
                building.RunAnimation("Uped02");
            }

            InitResourceBuilding(id, type, building, plate, totalLvl);
        }

        /// <summary>
        /// Builds the chosen type on plot id. The new state and collection time are saved before
        /// any visuals, and passport goals are refreshed. The plate is then replaced with a
        /// building playing its Build animation, and the camera flies there while the goal is
        /// removed.
        /// </summary>
        private void ConstructResourceBuilding(int id, ResourceBuildingType type, Widget plate, Widget newPlate, Goal goal)
        {
            int totalLvl = cityConfig.ResourceBuildings[id].Levels * 10;

            cityData.ResourceBuildings[id].Type = type;
            // A building that was built before gets its last collection time set one full fill
            // time in the past, so it starts ready to collect. A first build starts its timer now.
            if (cityData.ResourceBuildings[id].AlreadyBuilt)
            {
                int fillTime = cityConfig.ResourceBuildings[id].FillTime;
                cityData.ResourceBuildings[id].LastResourcesCollectedTime = TimeServer.GetTime().Subtract(System.TimeSpan.FromSeconds(fillTime));
            }
            else
            {
                cityData.ResourceBuildings[id].LastResourcesCollectedTime = TimeServer.GetTime();
            }

            SaveViewPosAndApplicationData(true);
            RefreshPassportGoals();

            Widget building = ResourceBuildingTemplateForType(type);
            if (city == City.DefaultCity)
            {
                if (type == ResourceBuildingType.Art ||
                    type == ResourceBuildingType.Science ||
                    type == ResourceBuildingType.Industrial)
                {
                    building["ResIndicator"]["BtnCollect/Ico"].Layer = 4;
                }
            }
            building.Position = newPlate.Position;
            // The building takes the plate's position and place in the node tree before the plate
            // is unlinked. Update(0) applies the first frame of the Build animation right away.
            building.InsertBefore(newPlate);
            building.RunAnimation("Build");
            building.Update(0);

            if (city == Match.City.Johannesburg)
            {
                building.Scale /= new Vector2(1.6f);
            }

            newPlate.Unlink();
            ZoomAndFlyTo(building.Position, MapScaleMin, false, false, true);
            goals.RemoveGoal(goal);

            // When the build animation stops, the voice line plays and the passport icon and
            // reward count refresh. A non-exchange building then plays the animation for its saved
            // upgrade level and is initialised.
            building.AnimationStopped += delegate
            {
                The.SoundManager.PlayVoice("WayToBuildIt", false, 2f);
                passportComponent.RefreshPassportIcon();
                passportComponent.RefreshRewardsCount();

                if (type != ResourceBuildingType.ResourceExchange)
                {
                    int level = cityData.ResourceBuildings[id].Level;
                    if (level == 1)
                    {
                        building.RunAnimation("Up01");
                    }
                    else if (level == 2)
                    {
                        building.RunAnimation("Up02");
                    }
                    InitResourceBuilding(id, type, building, plate, totalLvl);
                }
            };
            // A resource exchange is removed from the map after its build animation, and the
            // exchange state is updated in its place.
            if (type == ResourceBuildingType.ResourceExchange)
            {
                The.EventManager.ActualCascadeEvent.ApplyScoresSilently(this);

                building.AnimationStopped += delegate
                {
                    building.Unlink();
                    this.UpdateResourceExchangeState();
                };
            }
            else if (type == ResourceBuildingType.GreenGemFactory)
            {
                The.EventManager.ActualCascadeEvent.ApplyScoresSilently(this);

                // After the gem factory is built, a tutorial arrow points at it. The text depends
                // on whether a trade center has been built or the exchange ability purchased.
                building.AnimationStopped += () =>
                {
                    string text;
                    if (The.Progress.IsResourceExchangeBuildingConstructed() || The.Progress.IsPurchased("AbilityResourceExchange"))
                    {
                        text = "[691]From now on you can drill for green gems using other resources!";
                    }
                    else
                    {
                        text = "[640]Green Gem Drill can't work without the Trade Center. Build one at Sydney.";
                    }

                    TutorialInfo tutorial = new TutorialInfo
                    {
                        Text = text,
                        Highlight = TutorialHighlight.Arrow,
                        CalcTargetPoint = () => building.CalcPositionInSpaceOf(The.World),
                        SamAnimation = TravelMatch.Types.Sam.SamAnimation.Attention,
                        Accent = TutorialAccent.Circle,
                        UpdateHighlightEveryFrame = true,
                        CloseMode = TutorialCloseMode.TapAnywhere
                    };

                    ShowTutorialScene(tutorial, this.city);
                };
            }
        }
    }
}
