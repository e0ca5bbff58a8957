/*
 * Runs key building purchases and secondary level cards on the map as coroutines, and declares the
 * map's shared enums, flags, structs and delegates. KeyBuildingCoroutineRun shows a construction
 * dialog and waits for it to close. A failed build then leads to a resource hint or an offer; a
 * successful one spends the cost, marks the building built, grants rewards and plays camera and
 * map animations. SecondaryLevelCoroutineRun fills one extra level widget with a character, a card
 * image and reward icons, then picks its look and goal from the level's status and the city's
 * progress. Both coroutines read and write state on their Owner map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland.TicketMania;
using Match.CityResourceOfferPack;
using Match.RewardDialogs;

namespace Match.ScreensAndDialogs.Map
{
    public partial class Map : AsyncDialog,  IMapInternals, ICameraSettings, IIslandBadgeHandler
    {
        /// <summary>
        /// Callback signature carrying the level, sub-level, gold amount, whether a key tier was
        /// completed, and the ClaimRewards dialog involved.
        /// </summary>
        public delegate void BeforeGoldRewardDelegate(int level, int subLevel, int goldBunch, bool completedKeyTier, ClaimRewards dialog);

        private sealed partial class KeyBuildingCoroutine
        {
            /// <summary>
            /// Set to the "ResBar" widget when the coroutine starts, whatever the city's resource
            /// bar size.
            /// </summary>
            public Lime.Widget resBar;
            /// <summary>
            /// Resource bar the dialog works with: "ResBarSmall" when the city uses the small bar,
            /// otherwise "ResBar".
            /// </summary>
            public Lime.Widget hud;
            public bool skipButtownShown;
            /// <summary>
            /// Every sibling of hud under its parent, plus the map, each paired with the render
            /// chain builder it had when the dialog was opened.
            /// </summary>
            public ValueTuple<Node, IRenderChainBuilder>[] elementsToHide;

            /// <summary>
            /// Shows the construction dialog and waits until isBuildingDialogClosed is set. If
            /// settings.Build() fails, it shows a hint or an offer and ends. Otherwise it spends
            /// the cost, marks the building built, grants rewards and plays the build and map
            /// animations before running the after-construction task.
            /// </summary>
            public IEnumerator<object> KeyBuildingCoroutineRun()
            {
                resBar = Owner.Root.AsWidget["ResBar"];
                building = Owner.cityConfig.KeyBuildings[buildingId];
                if (TutorialScene.Instance != null)
                {
                    // Any open tutorial scene is closed first so it does not overlap the
                    // construction dialog.
                    TutorialScene.Instance.Close(false);
                }

                // Cleared here; the wait loop further down does not continue until it becomes
                // true.
                Owner.isBuildingDialogClosed = false;
                hud = Owner.Root.AsWidget[CityExtensions.UsingSmallResourceBar(Owner.city) ? "ResBarSmall" : "ResBar"];
                HUD.ShowResAddButtons(hud);
                Owner.shouldShowKBText = false;

                // The new animation path uses BuildingConstructionDialog, which has extra hooks
                // that toggle the resource add buttons as its animation starts, speeds up or
                // completes.
                if(CityExtensions.UsingNewKeyBuildingAnimation(Owner.city))
                {
                    HUD.EnableClicksFromOtherDialogs(hud);

                    var message = new BuildingConstructionDialog(Owner.city, buildingId, building, hud)
                    {
                        RefreshMoneyAndResources = x => Owner.RefreshMoneyAndResources(x),
                        Closed = () => HUD.ShowResAddButtons(hud),
                        AnimationStartedCallback = () => HUD.SetResAddButtonsVisibility(hud, false)
                    };
                    message.AnimationAccelerated += () => HUD.ShowResAddButtons(hud);
                    message.GoldBarProvider = () => Owner.GetGoldBar();
                    message.resBar = hud;
                    Owner.ChildDialog = message;
                    message.AnimationCompletedCallback = () => HUD.SetResAddButtonsVisibility(hud, true);
                    // Centres the camera on the card widget. The loop makes up to 100 attempts to
                    // get a widget with a non-zero size: after each failed check it logs an error,
                    // looks up "InitialIcon" under the sibling "BuildingConstruction" node and
                    // updates the parent by one frame.
                    message.CenterScreenCallback = (realWidget, speed) =>
                    {
                        Widget pivotToCenter = realWidget;
                        Window.Current.Input.CancelMouse();

                        Lime.Vector2 pos = pivotToCenter.CalcPositionInSpaceOf(Owner.Root);
                        Node parentOfPivot = pivotToCenter.Parent;
                        for (int i = 0; i < 100; i++)
                        {
                            if(pivotToCenter.Width > 0 && pivotToCenter.Height > 0)
                            {
                                break;
                            }

                            Logger.Error(
                                $"Pivot to center widget for KB card has zero width/height (attempt #{i}). KB buildingId: {buildingId}");
                            pivotToCenter =
                                (Widget) parentOfPivot
                                .Nodes.First(n => n.Id == "BuildingConstruction")
                                .Find<Lime.Widget>("InitialIcon");
                            Toolbox.UpdateOneFrame(parentOfPivot);
                        }

                        Owner.ZoomAndFlyTo(pos, Owner.map.Scale.X, immediately: true);
                    };

                    // Caps the dialog's zoom at the map's maximum scale relative to the value
                    // GetMagicScale returns.
                    message.MaxScaleMultiplier = Owner.MapScaleMax / Owner.GetMagicScale();

                    settings = message;
                }
                else
                {
                    HUD.EnableClicksFromOtherDialogs(hud);

                    var message = new BuildThisBuilding(Owner.city, buildingId, building, hud)
                    {
                        RefreshMoneyAndResources = x => Owner.RefreshMoneyAndResources(x),
                        Closed = () => HUD.ShowResAddButtons(hud)
                    };
                    message.GoldBarProvider = () => Owner.GetGoldBar();
                    Owner.ChildDialog = message;
                    // False only when the city is the new Sydney and buildingId is 1; in every
                    // other case skip buttons may appear.
                    Owner.canShowSkipButtonsOnCityMap = !
                        CityExtensions.IsSydneyNew(Owner.City) ||
                        buildingId != 1;
                    settings = message;
                }

                // Collects the nodes next to the HUD, plus the map, together with their current
                // render chain builders.
                elementsToHide = ((Node) hud).Parent.Nodes.Where(n => n != hud ).Append(Owner.map).Select(n => (n, n.RenderChainBuilder)).ToArray();
                var asyncDialog = (AsyncDialog) settings;
                asyncDialog.OnAfterShow += Started;
                asyncDialog.Closed += Closed;
                // Handlers are attached before the wait so that no show or close event from the
                // dialog is missed.
                yield return asyncDialog.WaitTillLoaded();

                Owner.OnBuildBuildingClicked(buildingId);
                // The per-city offer progress records that this key building dialog was shown, and
                // the save is scheduled for the next frame.
                The.EventManager.CityResourceOfferPack.Progress.GetOrAddCityProgress(Owner.City.Id()).CurrentKBDialogShown = true;
                The.ApplicationData.SaveOnNextFrame();

                // Polls once per frame until the dialog's close path sets isBuildingDialogClosed.
                while (!Owner.isBuildingDialogClosed)
                {
                    yield return 0;
                }

                // A failed build does not reach the purchase steps below; the coroutine handles
                // hints and offers here and then ends.
                if (!settings.Build())
                {
                    Owner.shouldShowKBText = true;
                    // Starts as an already completed predicate, so the yield below does not wait
                    // when no hint is shown.
                    WaitPredicate finishTask = TaskExtensions.CompletedPredicate;
                    Owner.LockBullets(BulletLockKey.CityResourceOfferSequence);
                    if (!settings.IsEnoughResources() && settings.NeedFindHelpers())
                    {
                        // Example: buildingId 2 gives hint id 20 in a city with a key building 0,
                        // and (2 + 1) * 10 = 30 in other cities.
                        int hintId = (buildingId + (CityExtensions.IsCityWithKB0(Owner.city) ? 0 : 1)) * 10;
                        var hintSource = new ResourcesHintSource($"KB {buildingId}", hintId, ResourcesHintSourceType.KeyBuilding);
                        // In the new Sydney, building 0 gets no hint. The last argument is true
                        // only for building 3 with SydneyHHBehavior 1, or for building 6 with
                        // SydneyHHBehavior 2.
                        if (CityExtensions.IsSydneyNew(Owner.City))
                        {
                            if (buildingId != 0)
                            {
                                finishTask = Owner.ShowGetAdditionalResourcesHint(building.Cost, hintSource,
                                    (buildingId == 3 &&
                                     The.Config.SydneyHHBehavior == 1) ||
                                    (buildingId == 6 &&
                                     The.Config.SydneyHHBehavior == 2));
                            }
                        }
                        else
                        {
                            finishTask = Owner.ShowGetAdditionalResourcesHint(building.Cost, hintSource);
                        }
                    }

                    yield return finishTask;

                    // The bullet lock is released when an offer is already active (its badge is
                    // highlighted if shown) or when no new offer could be made. When TryMakeOffer
                    // succeeds, the lock is left held here.
                    var offerManager = The.EventManager.CityResourceOfferPack;
                    if(offerManager.IsActive(Owner.City.Id()))
                    {
                        Owner.UnlockBullets(BulletLockKey.CityResourceOfferSequence);
                        var badge = Owner.BadgeManager?.GetFirstBadgeOfType<CityResourceOfferPackBadge>();
                        if (badge is {Shown: true})
                        {
                            badge.Highlight();
                        }
                    }
                    else if(!offerManager.TryMakeOffer(Owner, buildingId, out var _))
                    {
                        Owner.UnlockBullets(BulletLockKey.CityResourceOfferSequence);
                    }

                    yield break;
                }

                {
                    // The build succeeded, so the flags that track the dialog and promo for the
                    // current key building are reset.
                    var progress = The.EventManager.CityResourceOfferPack.Progress.GetOrAddCityProgress(Owner.City.Id());
                    progress.CurrentKBDialogShown = false;
                    progress.PromoShownOnCurrentKB = false;
                    The.ApplicationData.SaveOnNextFrame();
                }
                Owner.goals.Opened = false;

                // With the old animation, a "CameraTarget" widget inside buildAnimation, if
                // present, becomes the camera target; the fly-to further down is skipped when a
                // target is set.
                if (!CityExtensions.UsingNewKeyBuildingAnimation(Owner.city) && buildAnimation.TryFind("CameraTarget", out Lime.Widget cameraTarget))
                {
                    Owner.Camera.CameraTargetWidget = cameraTarget;
                }

                // If the map is closing, the coroutine stops before any resources are spent or
                // state is changed.
                if (Owner.closing || Owner.IsClosed)
                {
                    yield break;
                }

                Owner.OnKeyBuildingPurchased(buildingId);
                Owner.IsBuildingInProgress = true;

                if(buildingId == Owner.cityConfig.KeyBuildings.Count - 1)
                {
                    //Suspend background rotations till the end of the animation.
                    Owner.cityFlowManager.SuspendFlow();
                }

                Owner.StopPlane();
                // Incremented here and decremented after the info task, so it counts build
                // animations in progress.
                Owner.kbBuildAnims += 1;

                // Clearing the handler stops the build button from firing again while it fades
                // out.
                button.Clicked = null;

                // The fade length shrinks with animation speed: at speed 2 it is 0.15 seconds.
                yield return Toolbox.FadeOutAndKill(button.Parent.AsWidget, 0.3f / Owner.animationAccelerator.CurrentAnimationSpeed);

                #region ShowAnimation

                skipButtownShown = false;
                if (Owner.canShowSkipButtonsOnCityMap)
                {
                    // The skip group starts at its "Def" animation, and both skip buttons get
                    // click handlers for the length of the build animation.
                    Owner.skipAnimationGroup.RunAnimation("Def");
                    Owner.skipAnimationGroup["ShowSkipButton"].Clicked += OnShowSkipButtonClicked;
                    Owner.skipAnimationGroup["SkipAniButton"].Clicked += OnSkipAnimationButtonClicked;
                }

                // Each resource cost is deducted directly; the resource bar animation and the
                // tracking calls then report the same building costs.
                Owner.cityData.ArtResources -= building.CostArt;
                Owner.cityData.ScienceResources -= building.CostScience;
                Owner.cityData.TechResources -= building.CostTech;
                The.Progress.GemsResources -= building.CostGems;
                Owner.AnimateResourceBarAfterKeyBuildingPurchased(building);
                DataTracking.FireEventSpendSoft(building.CostGems, building.CostArt, building.CostTech, building.CostScience,
                    $"kb_{buildingId + 1}_built", Owner.city, "", 0, false, 0);
                // Resources.Zero - building.Cost gives the cost as a negative change for the
                // economy event.
                EconomyTracker.NewEvent((buildingId + 1).ToString(), EconomyTracker.EconomyEventType.BuildKB, Resources.Zero - building.Cost, Owner.city, The.Progress);
                // The building is marked built before the count below, so the count includes it.
                Owner.cityData.KeyBuildings[buildingId] = true;

                List<ChestBonus> chestBonuses = null;
                if (building.Reward != null && building.Reward.Any())
                {
                    // Bonuses are generated and applied only when the building has rewards;
                    // otherwise chestBonuses stays null for the info task.
                    chestBonuses = ChestBonusExtensions.GenerateBonuses(building.Reward, false, true);
                    Toolbox.Apply(chestBonuses, null);
                }

                if (Owner.goals != null)
                {
                    Owner.goals.RemoveGoal(goal);
                }

                // Counts built key buildings; allKBsBuilt stays true only if every entry is true.
                bool allKBsBuilt = true;
                int kbBuildedCount = 0;
                foreach(var builded in Owner.cityData.KeyBuildings)
                {
                    if(builded)
                    {
                        kbBuildedCount++;
                    }
                    else
                    {
                        allKBsBuilt = false;
                    }
                }

                //This desabling exists to cover missing "TaskAfterKeyBuildingConstructed(bool allKBsBuilt)" task
                if (allKBsBuilt)
                {
                    Owner.canShowEoCTournamentBadge = false;
                }

                #endregion ShowAnimation

                #region CameraAnimationAndMapUpdating

                var commonMap = Owner.map["Common"];
                Widget cameraWidget = null;

                // Marker name for the step between the previous and current count; with 3
                // buildings built it is "2to3".
                string marker_from_to = $"{kbBuildedCount-1}to{kbBuildedCount}";

                // Defaults for when no camera keyframes are found: the maximum map scale, and the
                // build animation's map position offset by -100 on Y.
                float magicScale = Owner.MapScaleMax;
                Vector2 commonCameraPlace = buildAnimation.CalcPositionInSpaceOf(Owner.map) - new Vector2(0, 100);

                #region CameraPlaceAndScaleSearch

                // When map progress is used, the "Camera" node's Scale and Position keyframes at
                // the marker's frame override the default scale and target.
                if (Owner.usingMapProgressInsteadOfCityBlocks)
                {
                    if (commonMap.Nodes.FirstOrDefault(n => n.Id == "Camera") is Node camera )
                    {
                        cameraWidget = camera.AsWidget;

                        //determine frame/keyframe of the marker:
                        var markerFrame = commonMap.DefaultAnimation.Markers[marker_from_to].Frame;

                        if(cameraWidget.Animators.TryFind("Scale", out IAnimator scaleAnimator))
                            if(scaleAnimator.Keys.FirstOrDefault(f => f.Frame == markerFrame) is IKeyframe scaleKeyFrame )
                        {
                            var scaleAtMarkerKeyframes = (Lime.Vector2)scaleKeyFrame.Value;

                            // The keyframe scale is averaged over X and Y and clamped to the map's
                            // scale range; for example, (1.2, 1.4) gives 1.3 if that is inside the
                            // range.
                            magicScale = ((scaleAtMarkerKeyframes.X + scaleAtMarkerKeyframes.Y)/2).Clamp(Owner.MapScaleMin, Owner.MapScaleMax);
                        }

                        if (cameraWidget.Animators.TryFind("Position", out IAnimator positionAnimator))
                            if(positionAnimator.Keys.FirstOrDefault(f => f.Frame == markerFrame) is { } positionKeyFrame )
                            {
                                var positionAtMarker = (Lime.Vector2)positionKeyFrame.Value;
                                // The keyframe position is in commonMap space and is transformed
                                // into map space.
                                commonCameraPlace = commonMap.CalcTransitionToSpaceOf(Owner.map).TransformVector(positionAtMarker);
                            }
                    }
                }

                #endregion


                Owner.SydneySeamanMethod(buildingId);

                Owner.SaveViewPosAndApplicationData(true);

                Owner.RefreshPassportGoals();

                // The fly-to is skipped when a camera target widget was set above or when the new
                // animation is used.
                if(Owner.Camera.CameraTargetWidget == null && !CityExtensions.UsingNewKeyBuildingAnimation(Owner.city))
                {
                    Owner.ZoomAndFlyTo(commonCameraPlace, magicScale, cameraWidget == null, false, true, cameraWidget == null, false, null);
                }

                // Starts the building's "Start" animation and the "Build{id}" animation on the
                // common map, for example "Build2".
                Owner.animationAccelerator.RunAnimation(buildAnimation, "Start");

                // Run animation to build current KB
                ((Node)commonMap).TryRunAnimation($"Build{buildingId}");

                Owner.OnKeyBuildingBuildAnim(buildingId);
                // The back button and input outside the skip group are blocked while the build
                // animation runs; both are restored after the map animation and a delay.
                Owner.DisableBackButtonHandling = true;
                Owner.skipAnimationGroup.Input.RestrictScope();
                yield return Owner.WaitBuildAnimationTask(buildAnimation);

                // The description buttons are shown again once the build animation has finished.
                foreach (var h in descButtons)
                {
                    h.Visible = true;
                }

                // Sets the grid transition source to the unlocked grid's current mask at full
                // fraction before the map animation; Casablanca is excluded.
                if(Owner.EnableMasks() && Owner.city != City.Casablanca)
                {
                    Owner.gridTransitionFromSprite = Owner.gridUnlocked.MaskSprite;
                    Owner.gridTransitionFromMask = Owner.gridUnlocked.CellMask;
                    Owner.gridTransitionFraction = 1;
                    Owner.UpdateGridMask();
                }

                yield return Owner.AnimateMapAfterKeyBuildingBuilt(buildingId, cityblockAnimation, commonMap, marker_from_to);

                // A one-second pause scaled by animation speed; at speed 2 it lasts 0.5 seconds.
                yield return 1.0f / Owner.animationAccelerator.CurrentAnimationSpeed;

                Owner.DisableBackButtonHandling = false;
                Owner.skipAnimationGroup.Input.DerestrictScope();

                // Plays "Hide" if the skip button was shown, otherwise "Hidden", and clears the
                // flag.
                if(skipButtownShown)
                {
                    skipButtownShown = false;
                    Owner.skipAnimationGroup.RunAnimation("Hide");

                }
                else
                {
                    Owner.skipAnimationGroup.RunAnimation("Hidden");
                }

                Owner.animationAccelerator.Decelerate();

                // Building info is shown at this point only for key buildings without two-stage
                // construction.
                if (!CityTools.IsTwoStageKeybuildingConstruction(Owner.city, buildingId))
                {
                    yield return Owner.ShowBuildingInfoAfterConstructionTask(buildingId, chestBonuses);
                }



                #endregion CameraAnimationAndMapUpdating

                // Matches the increment before the build animation.
                Owner.kbBuildAnims -= 1;

                Owner.InitPlane();

                if (Owner.city == City.Sydney)
                {
                    Toolbox.LogCustomPlacement($"sydney_kb{buildingId}_built");
                }

                Owner.IsBuildingInProgress = false;

                // Runs last, after IsBuildingInProgress is cleared, and receives whether every key
                // building is now built.
                yield return Owner.AfterKeyBuildingConstructedTask(buildingId, allKBsBuilt);

            }
        }

        private sealed partial class SecondaryLevelCoroutine
        {
            public Map Owner;
            public int id;
            /// <summary>
            /// Widgets that already have a view culler; any widget not in this set gets one
            /// attached.
            /// </summary>
            public HashSet<Lime.Widget> culledWidgets;
            /// <summary>
            /// Zero-based level index, taken as the configured extra level number minus one.
            /// </summary>
            public int level;
            public Lime.Widget widget;
            /// <summary>
            /// Key building index the card depends on; set only while the status is Initial.
            /// </summary>
            public int kb;
            public Goal goal;

            /// <summary>
            /// Sets up the map widget for one extra level card, then chooses its state from
            /// SecondaryLevelStatus. Initial shows a scientist with a help goal, an unreached click
            /// handler or a locked look. Unlocked shows the card with a play goal. Any other status
            /// shows the completed card.
            /// </summary>
            public IEnumerator<object> SecondaryLevelCoroutineRun()
            {
                int levelsCount = Owner.cityData.Levels.Count;
                level = Owner.cityConfig.ExtraLevels[id].Level - 1;
                var status = Owner.cityData.SecondaryLevels[id].Status;
                // Widget names are one-based: level index 4 reads "SecondGoal_5".
                widget = Owner.map["SecondGoal_" + (level + 1)];
                if (Owner.city == City.Sydney)
                {
                    widget["CardHolder/GreenGemIndication"].Layer = 4;
                }

                var extraLevel = Owner.cityConfig.ExtraLevels[id];
                if (!culledWidgets.Contains(widget))
                {
                    // The cull margin is 400, or 900 for the three Halloween cities listed.
                    int cullMargin = 400;
                    if (Owner.city == City.Halloween2018 || Owner.city == City.Halloween2021 || Owner.city == City.Halloween2024)
                    {
                        cullMargin = 900;
                    }
                    MapViewCullerHelper.AttachViewCuller(widget, cullMargin);
                }

                var scientist = widget["Scientist"];
                // A character is attached only if the Scientist container is empty or the city
                // matches one of the listed conditions.
                if (scientist.Nodes.Count == 0 || (int)Owner.city < 100 || Owner.city == City.ComicCon2019_ ||
                    Owner.city == City.ComicCon2022 || Owner.city == City.ComicCon2024)
                {
                    Lime.Widget character;
                    if (CityExtensions.UsingSeparateCharacterScenes(Owner.city))
                    {
                        // Separate character scenes are awaited through their loader before use;
                        // other cities clone allChars and pick an animation from the level's
                        // configuration.
                        if (!Owner.separateCharactersLoaders[id].IsLoaded)
                        {
                            yield return Owner.separateCharactersLoaders[id].WaitLoaded();
                        }

                        character = Owner.separateCharactersLoaders[id].Asset;
                        character.RunAnimation("Show");
                    }
                    else
                    {
                        character = (Lime.Widget)Owner.allChars.Clone();
                        if (CityExtensions.UsingNewLVLRotation(Owner.city))
                        {
                            var soConfigs = CityExtensions.GetSOConfigs(Owner.city);
                            if (!character.TryRunAnimation(soConfigs[id].Character))
                            {
                                Logger.Warn("Couldn't run character animation in SO container on map: " + soConfigs[id].Character);
                            }
                        }
                        else
                        {
                            character.RunAnimation(CityExtensions.ConvertLegacySecretaryOverrides(Owner.city, Owner.levels.tier[3][id].secretaryOverride));
                        }
                    }

                    character.PushToNode(scientist);
                    // The character fills the Scientist container: it takes its size, sits at zero
                    // position and is anchored on all sides.
                    character.Size = scientist.Size;
                    character.Position = Vector2.Zero;
                    character.Anchors = Anchors.LeftRightTopBottom;
                    Toolbox.UpdateOneFrame(character);
                }

                // The card image path is the city's card folder plus the one-based level number.
                var cardSprite = new SerializableSprite(CityExtensions.CardMapImagesFolder(Owner.city) + (level + 1));
                foreach (var image in WidgetExtensions.DescendantsOf<Lime.Image>(widget, "CardPlaceholder"))
                {
                    image.Sprite = cardSprite;
                }

                // Reward resources come from the first non-empty source: the config, then the
                // resources collected for this level, then amounts derived from the tier 3
                // resource levels.
                var rewardResources = Owner.cityConfig.ExtraLevels[id].GetRewardResources();
                if (rewardResources.Count == 0)
                {
                    rewardResources = Owner.cityData.SecondaryLevels[id].GetCollectedResources();
                    if (rewardResources.Count == 0)
                    {
                        var levelInfo = Owner.levels.tier[3][id];
                        // Each amount is the cost for the resource's level divided by the level 1
                        // cost; with costs 10, 20 and 40, a resource at level 2 gives 40 / 10 = 4.
                        int[] costs = { The.Config.ResourceLevel1Cost, The.Config.ResourceLevel2Cost, The.Config.ResourceLevel3Cost };
                        rewardResources = Toolbox.MakeResourcePairs(
                            levelInfo.HasScienceResource ? costs[levelInfo.scienceLevel] / costs[0] : 0,
                            levelInfo.HasTechResource ? costs[levelInfo.engineeringLevel] / costs[0] : 0,
                            levelInfo.HasArtResource ? costs[levelInfo.aestheticsLevel] / costs[0] : 0,
                            0, 0);
                    }
                }

                var gemIndication = widget.TryFind<Lime.Widget>("GreenGemIndication");
                if (gemIndication != null)
                {
                    gemIndication.Visible = rewardResources.Count > 0;
                    if (gemIndication.Visible)
                    {
                        gemIndication["ResGemBig2"].Visible = extraLevel.GivesGems != 0;
                        int iconCount = 0;
                        // Icons "Ico/1", "Ico/2" and so on are filled until a slot is missing; the
                        // count then picks an animation, for example "Res2" for two icons.
                        for (int i = 0; i < rewardResources.Count; i++)
                        {
                            var icon = gemIndication.TryFind<Lime.Widget>("Ico/" + (i + 1));
                            if (icon == null)
                            {
                                break;
                            }
                            icon.RunAnimation(rewardResources[i].Item1);
                            iconCount++;
                        }

                        if (iconCount > 0)
                        {
                            gemIndication["Ico"].RunAnimation("Res" + iconCount);
                        }
                    }
                }

                var resourceIco = widget.TryFindNode("ResourceIco");
                if (resourceIco != null)
                {
                    if (rewardResources.Count > 0)
                    {
                        // Only 1 to 3 resources are shown, and the group animation is named by the
                        // count. Four or more logs an error and leaves the icons as they are.
                        if (rewardResources.Count < 4)
                        {
                            for (int i = 0; i < rewardResources.Count; i++)
                            {
                                resourceIco.FindNode("Ico" + (i + 1)).RunAnimation(rewardResources[i].Item1);
                            }
                            resourceIco.RunAnimation(rewardResources.Count.ToString());
                        }
                        else
                        {
                            Logger.Write(LogLevel.Error, "More than three resources given as reward in card at level {0}", (level + 1).ToString());
                        }
                    }
                }
                else
                {
                    Logger.Write(LogLevel.Error, "No 'ResourceIco' group in map card for level {0}", (level + 1).ToString());
                }

                // Compares against the level rounded down to a multiple of 10; for level 24, fewer
                // than 20 reached levels shows "UnWach" and ends the coroutine.
                if (levelsCount < level / 10 * 10)
                {
                    widget.RunAnimation("UnWach");
                    yield break;
                }

                // A level counts as reached only if it is within the reached levels and, when it
                // has branches, at least that many branch levels are recorded.
                bool levelReached = levelsCount > level;
                if (levelReached && Owner.branches.TryGetValue(level, out int branchCount))
                {
                    var branchLevels = Owner.cityData.Levels[level].BranchLevels;
                    if (branchLevels == null || branchLevels.Count < branchCount)
                    {
                        levelReached = false;
                    }
                }

                if (status == SecondaryLevelStatus.Initial)
                {
                    // Example: level 24 gives kb 2, or 3 in the new Sydney. The previous key
                    // building check is skipped when kb is 0.
                    kb = level / 10;
                    if (CityExtensions.IsSydneyNew(Owner.city))
                    {
                        kb++;
                    }

                    bool previousKeyBuildingBuilt = kb == 0 || Owner.cityData.IsKeyBuildingConstructed(kb - 1);
                    if (levelReached)
                    {
                        widget.RunAnimation("ScientistNormal");
                        WidgetExtensions.DraggableClicked(widget["ScientistBtn"], OnScientistClicked);
                        var helpGoal = Owner.goals.CreateGoal(Goal.Priorities.SecondaryObject, "SO");
                        // Waits one frame after creating the goal before its slot animation, text,
                        // click handler and reward are set.
                        yield return null;

                        helpGoal.Slot.RunAnimation("Def");
                        helpGoal.Text = "[366]Help citizen at level {0}".Localize(level + 1);
                        helpGoal.Clicked = OnHelpCitizenGoalClicked;
                        Owner.SetupSecondaryLevelGoalReward(helpGoal, id, rewardResources);
                    }
                    else if (previousKeyBuildingBuilt)
                    {
                        widget.RunAnimation("ScientistNormal");
                        WidgetExtensions.DraggableClicked(widget["ScientistBtn"],
                            Owner.CreateUnreachedThingClickHandler(level, widget["ScientistBtn"], null, null));
                    }
                    else
                    {
                        // For a card that cannot be reached yet, the culler's frozen state is
                        // released, the card shows "UnWach" and it listens for the next key
                        // building construction.
                        if (widget.Components.TryGet<TravelMatch.Types.ViewCullerComponent>(out var culler))
                        {
                            culler.FreezeCulled = false;
                        }
                        widget.RunAnimation("UnWach");
                        Owner.OnAfterKeyBuildingContructed += OnKeyBuildingConstructed;
                    }
                }
                else if (status == SecondaryLevelStatus.Unlocked)
                {
                    if (Owner.unlockedNewCard == id)
                    {
                        // The task is advanced by zero time, so the new card task starts straight
                        // away.
                        Owner.Root.Tasks.Add(ShowNewCardTask).Advance(0);
                    }
                    else
                    {
                        widget.RunAnimation("CardNormal");
                    }

                    goal = Owner.goals.CreateGoal(Goal.Priorities.SecondaryObject, "SO");
                    goal.Slot.RunAnimation("PlayCard");
                    goal.Text = "[367]Play card at level {0}".Localize(level + 1);
                    goal.Clicked = OnPlayCardGoalClicked;
                    Owner.SetupSecondaryLevelGoalReward(goal, id, rewardResources);
                    yield return null;

                    WidgetExtensions.DraggableClicked(widget["Cardbtn"], OnCardClicked);
                }
                else
                {
                    widget.RunAnimation("ComplitCard");
                }
            }
        }


        /// <summary>
        /// Area to highlight: a target point, a radius, and whether the highlight shows under other
        /// dialogs.
        /// </summary>
        private struct HighlightSettings
        {
            public Vector2 Target;
            public float Radius;
            public bool ShowUnderOtherDialogs;
        }

        /// <summary>
        /// Pairs the lock and unlock events for map buttons of one type.
        /// </summary>
        struct MapButtonEvents<T>
        {
            public LockMapButtonsEvent<T> LockEvent;
            public UnlockMapButtonsEvent<T> UnlockEvent;
        }

        private enum MsgGroupStatus
        {
            None,
            Connecting,
            Connected,
            Disconnected
        }

        /// <summary>
        /// Gold to Art take 0 to 3 and GreenGem is fixed at 6, so the members after it run from 7
        /// to 16 and no member has 4 or 5.
        /// </summary>
        public enum FlyResourceType
        {
            Gold,
            Science,
            Tech,
            Art,
            GreenGem = 6,
            Tournament,
            CommunityGoal,
            MarbleEventItem,
            SecretAreaItem,
            DecorativeEventItem,
            DecorativeEventLiteItem,
            TicketManiaItem,
            TeamTournament,
            OpenRoad,
            PassportGoal,
        }

        /// <summary>
        /// Bit flags: Resources is Art | Tech | Science | Gems, which is 30, and All is 31 because
        /// Gems is already part of Resources.
        /// </summary>
        [Flags]
        protected enum RefreshFlags
        {
            Gold = 1 << 0,
            Art = 1 << 1,
            Tech = 1 << 2,
            Science = 1 << 3,
            Gems = 1 << 4,
            Resources = Art | Tech | Science | Gems,
            All = Gold | Resources | Gems
        }

        /// <summary>
        /// Try-pattern getter that returns whether a resource location was found and passes it out.
        /// </summary>
        private delegate bool ResourceLocationGetter(out ResourceLocation location);

        public enum ResourceLocationTag
        {
            LockedCitizen,
            Citizen,
            Card,
            Offer,
            Box,
            Collectible,
            CitizenGift,
            UniqueCitizen,
            Bonus,
            Booster,
            BoosterGiftTag
        }

        /// <summary>
        /// Source kind for a resources hint; the key building coroutine uses KeyBuilding.
        /// </summary>
        public enum ResourcesHintSourceType
        {
            KeyBuilding, Offer, Card
        }
    }
}
