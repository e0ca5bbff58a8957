/*
 * Builds a level's game screen before play starts, as a coroutine that pauses once, then is
 * resumed. It sets the level header, resource costs, the optional secondary-objective animation
 * and walls, and every board callback that routes gameplay events back to this screen. It then
 * fills the goal slots in a fixed order and builds the move/time limits, scoremeter, cheats panel
 * and power-up buttons. It picks a rewarded-ad power-up, shows the initial screens unless a
 * match-3 test is running, and hooks the screen into updates. Running it again on the same screen
 * reuses and replaces state from the previous run, so several steps guard against repeating
 * themselves.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.Advertisement;
using System.Linq;
using Match.BoardItems;
using Match;
using Match.Analytics.Types;
using Match.Overlay;
using Match.Overlay.Modes;
using Match.Testing;

namespace Match.ScreensAndDialogs.GameScreen
{
    public abstract partial class GameScreen : AsyncDialog
    {
        private IEnumerator<object> ShowInitialScreensAsync(bool showGoals, PlayBoard prevBoard, bool reinitialization)
        {
            FireBoardStartDataTrackingEventForCruiseShipIfNecessary();

            LimitsGroup = Root["LimitsGroup"];
            limitsTime = LimitsGroup["LimitsTime"];
            limitsMoves = LimitsGroup["LimitsMoves"];
            // UnlimitMoves is looked up with FindSafe because it is optional; it may be null, and
            // every later use checks for that.
            unlimitMoves = LimitsGroup.FindSafe("UnlimitMoves");
            limitsTimeText = limitsTime["LimitsTimeText"];
            limitsMovesText = limitsMoves["LimitsMovesText"];
            bonusTip = Root["BonusTip"];
            ((IText)bonusTip["Description"]).OverflowMode = TextOverflowMode.Minify;
            ((IText)Root["TxtLevel"]).OverflowMode = TextOverflowMode.Minify;
            foreach (var st in Root.DescendantsOf<SimpleText>("ShuffleText"))
            {
                st.OverflowMode = TextOverflowMode.Minify;
            }

            // The replay flag is taken before Tier is clamped: a Tier of 5 sets replayTier and
            // then becomes 3, while Tiers 0 to 2 stay unchanged and are not replays.
            var replayTier = Tier > 2;
            Tier = Math.Min(Tier, 3);
            var levelGroupOnScreen = Root["LevelGroupOnScreen"];
            if (city.IsReef())
            {
                levelGroupOnScreen.RunAnimation(city.ToString(), null);
                levelGroupOnScreen["BigBarrierReefLevelNumber"].Text = LevelTitle;
            }
            else
            {
                if (info.isSecondary)
                {
                    levelGroupOnScreen.RunAnimation("SO", null);
                    levelGroupOnScreen["SONumber"].Text = (soIndex + 1).Localize("N0");
                }
                else
                {
                    if (EoCTournamentLevel)
                    {
                        levelGroupOnScreen.RunAnimation("EoCTournament", null);
                        levelGroupOnScreen["EoCTournamentNumber"].Text = levelGroupOnScreen["EoCTournamentNumber"].Text.Localize(The.EventManager.EoCTournament.Progress.TournamentData.EoCCurrentLevel + 1);
                    }
                    else
                    {
                        levelGroupOnScreen.RunAnimation("Default", null);
                        // The tier badge checks run in a fixed order: Everest, locked tiers,
                        // replay, then tiers 0, 1 and 2. A negative Tier matches none of them and
                        // runs no badge animation.
                        if (city.IsEverest())
                        {
                            levelGroupOnScreen["Tiers"].RunAnimation("Everest", null);
                        }
                        else if (LevelIdentity != null && NormalLevelTracker.TierLocked(city, LevelIdentity.Index, LevelIdentity.SubIndex))
                        {
                            levelGroupOnScreen["Tiers"].RunAnimation(info.IsHard ? "NoTiersHard" : "NoTiers", null);
                        }
                        else if (replayTier)
                        {
                            levelGroupOnScreen["Tiers"].RunAnimation("Replay", null);
                        }
                        else if (Tier == 0)
                        {
                            levelGroupOnScreen["Tiers"].RunAnimation("1st", null);
                        }
                        else if (Tier == 1)
                        {
                            levelGroupOnScreen["Tiers"].RunAnimation("2nd", null);
                        }
                        else if (Tier == 2)
                        {
                            levelGroupOnScreen["Tiers"].RunAnimation("3rd", null);
                        }
                    }
                }
            }

            costFromLevel = new[]
            {
                The.Config.ResourceLevel1Cost,
                The.Config.ResourceLevel2Cost,
                The.Config.ResourceLevel3Cost,
            };
            // The cost multiplier applies in every city except Edo, and in Edo too while a match-3
            // test is running. For example, a base cost of 10 with a multiplier of 2 becomes 20 at
            // each of the three levels.
            if (city != City.Edo || IsMatch3TestingRunning)
            {
                for (int i = 0; i < costFromLevel.Length; i++)
                {
                    costFromLevel[i] *= The.Config.TokyoResourceMultiplier;
                }
            }

            Logger.Write("Attempts: {0}", previousAttempts);
            Logger.Write("Difficulty level: {0}", -difficulty);
            Board.UpdateAnimatableMarbleOnMatch();
            // Returns control once, after the header and costs are set; the extra animation, board
            // hooks and goals are built only when the enumerator is resumed.
            yield return null;
            if (!string.IsNullOrEmpty(info.extraAnimation))
            {
                // The extra animation is loaded only while the field is still null, so a later run
                // on the same screen reuses the widget from the earlier one.
                if (extraAnimation == null)
                {
                    if (CustomSOAnim != null)
                    {
                        extraAnimation = ((Frame)Node.Load(CustomSOAnim))[info.extraAnimation];
                    }
                    else
                    {
                        extraAnimation = ((Frame)Node.Load(city.ExtraAnimationsPath()))[city.ConvertLegacyExtraAnimations(info.extraAnimation)];
                    }
                    // In the new layout the loaded animation is moved under SOContainer, its
                    // optional Highlight is raised to layer 15, and the field is then pointed at
                    // the child named SO. Later code such as the Grow lookups therefore works on
                    // that child and not on the loaded root.
                    if (NewSO())
                    {
                        if (Toolbox.IsIPhoneX() || Toolbox.IsIPhone14())
                        {
                            extraAnimation.Scale = new Vector2(1.05f);
                        }
                        extraAnimation.Unlink();
                        extraAnimation.PushToNode(Root["SOContainer"]);
                        extraAnimationHighlight = extraAnimation.TryFind<Widget>("Highlight");
                        if (extraAnimationHighlight != null)
                        {
                            extraAnimationHighlight.Layer = 15;
                        }
                        extraAnimation = extraAnimation["SO"].AsWidget;
                    }
                    else
                    {
                        (extraAnimation as Frame).ClipChildren = ClipMethod.StencilBuffer;
                    }
                    GetExtraAnimationStages();
                    extraAnimation.Visible = true;
                    extraAnimation.TryRunAnimation("0");
                    // WallReplacement is unlinked from the animation so it stops drawing there; it
                    // is kept only as the template passed to ConvertWalls below.
                    specialWallVisual = extraAnimation.TryFindNode("WallReplacement");
                    if (specialWallVisual != null)
                    {
                        specialWallVisual.Unlink();
                    }
                }
                if (CustomSOAnim == null)
                {
                    Board.ReplaceCornerstoneTexture(city.SecondaryObjectiveCornerstonePrefix() + city.ConvertLegacyExtraAnimations(info.extraAnimation));
                }
                else if (extraAnimation != null)
                {
                    // The texture folder is the name of the directory that holds the custom
                    // animation file. For example, a CustomSOAnim of a/b/c.tan gives
                    // Shell/Board/Items/b/ followed by the extra animation name.
                    Board.ReplaceCornerstoneTexture("Shell/Board/Items/" + new System.IO.DirectoryInfo(CustomSOAnim).Parent.Name + "/" + info.extraAnimation);
                }
                if (specialWallVisual != null)
                {
                    Board.ConvertWalls(specialWallVisual as Widget, out wallStages);
                    clearWallsGoal = Board.NumSpecialWalls();
                    totalWallStages = Board.NumWallStages();
                    if (NewSO())
                    {
                        // Every special wall starts with the same number of remaining hits,
                        // wallStages from ConvertWalls, and is paired with a Grow widget numbered
                        // from 1. A goal of 3 walls uses Grow1, Grow2 and Grow3, so the animation
                        // must contain that many.
                        wallsRemainingHits = new int[clearWallsGoal];
                        extraAnimationWalls.Clear();
                        extraAnimationFinalPlayed = false;
                        for (int i = 0; i < clearWallsGoal; i++)
                        {
                            wallsRemainingHits[i] = wallStages;
                            extraAnimationWalls.Add(extraAnimation["Grow" + (i + 1)]);
                        }
                    }
                }
            }
            else
            {
                city.SetupCornerstoneTextures(Board, CornerstoneNum);
            }
            if (city.IsEverest())
            {
                var decor = Root["EverestDecoration"];
                decor.Visible = true;
                // The decoration's Go animation plays each time score is added but is not
                // restarted while its default animation is still running. ScoreAdded is assigned
                // rather than added to, so it replaces any earlier handler.
                Board.ScoreAdded = () =>
                {
                    if (!decor.DefaultAnimation.IsRunning)
                    {
                        decor.RunAnimation("Go");
                    }
                };
            }
            if (city.IsReef())
            {
                var decor = Root[$"Scoremeter{city.ToString()}/Decoration"];
                decor.Visible = true;
                Board.ScoreAdded = () =>
                {
                    if (!decor.DefaultAnimation.IsRunning)
                    {
                        decor.RunAnimation("Go");
                    }
                };
            }

            // These hooks route board events back to screen methods; assigning with = replaces
            // whatever handler a previous run left on the board.
            Board.CornerstoneDropped = ShowStoneCollectedAnimation;
            Board.CollectedResource = ShowDecorativeItemCollectedAnimation;
            Board.DecorativeItemCollected = OnDecorativeItemCollected;
            Board.DecorativeLiteItemCollected = OnDecorativeLiteItemCollected;
            Board.TicketManiaItemCollected = OnTicketManiaItemCollected;
            Board.TryToCollectMarble = OnStoneCollected;
            Board.HiddenObjectCollected = OnHiddenObjectCollected;
            Board.GeneratorHitted = OnGeneratorItemCollected;
            Board.GeneratorGoal = info.GeneratorGoal;
            Board.GetActiveGoals = GetGoalStorage;

            Board.KiteGeneratorsLaunched = OnKiteGeneratorLaunched;

            // Spawns as many tornados as the level info asks for, then sorts them once after they
            // have all been added.
            for (var i = 0; i < info.tornados; i++)
            {
                Board.SpawnTornado();
            }

            Board.SortTornados();

            if (hasTimeLimit)
            {
                Board.OnTimeBonus = AddFlyingTimeAnimation;
            }
            Board.OnSurpriseRewardPopup = position => AddFlyingSurpriseRewardAnimation(position);
            Board.OnMarbleSpawned = OnItemDropped;
            foreach (var cell in Board.EnumerateCellsFromCurrentArea())
            {
                // Counts marbles already in the current area at start, so they are included in
                // MarblesSeen along with those reported later by OnMarbleSpawned.
                if (cell?.Item?.IsMarble ?? false)
                {
                    LevelPlaySummary.MarblesSeen++;
                }
            }
            Board.OnBonusSpawned = OnBonusSpawned;
            // Bonuses placed on the board before the hook existed are passed to OnBonusSpawned
            // here, so they are handled like ones spawned during play. Unlike the marble count,
            // this scans every cell and not just the current area.
            foreach (var cell in Board.EnumerateCells())
            {
                if ((cell?.Item?.bonus ?? BonusType.None) != BonusType.None)
                {
                    Board.OnBonusSpawned(cell.Item);
                }
            }
            Board.OnSwap = OnBonusesCombined;
            Board.OnFireBonus = OnBonusFired;
            Board.OnBeginTurn = OnNextTurnBegin;
            // These subscribe with += instead of assigning, so they are added alongside any
            // handlers already attached to the board.
            Board.OnEndTurn += OnFinalPowerUpChanged;
            Board.OnPowerUpApplied += OnPowerUpApplied;
            Board.OnWindPowerUpFirstCellSelected += HighlightNextPowerUpSet;
            Board.OnWindPowerUpFirstCellDeselected += OnLastAppliedPowerUpPositionChanged;
            Board.OnAllMovesFound = CheckNoMoves;
            Board.PreventMatchedColumns = true;
            Board.OnChainReaction = OnChainReaction;
            Board.OnBigExplosion = OnBigExplosion;
            Board.OnFlashBomb = OnFlashBomb;

            // The flag is set when the free power-up is FrozenTime or ExtraTime. It makes a level
            // with no limits still show the time title, OK group and time icon.
            bool iS = freePowerUp == PowerUpType.FrozenTime || freePowerUp == PowerUpType.ExtraTime;
            // && binds tighter than ||, so a time limit counts only when the bot is not in
            // frame-skip mode. A level with no turn limit and a time limit, run in frame-skip
            // mode, takes the unlimited branch.
            if (turnLimit > 0 || hasTimeLimit && !Bot.FrameSkipMode)
            {
                if (unlimitMoves != null)
                {
                    unlimitMoves.Visible = false;
                }
                limitsMoves.Visible = turnLimit > 0;
                limitsTime.Visible = hasTimeLimit;
                LimitsGroup["TitleBar"].RunAnimation(hasTimeLimit ? "Time" : "Moves");
                Root["OkeyGroup"].Visible = !hasTimeLimit;
                Root["OkeyGroupTime"].Visible = hasTimeLimit;
                okGroup = Root[hasTimeLimit ? "OkeyGroupTime" : "OkeyGroup"];
            }
            else
            {
                if (unlimitMoves != null)
                {
                    unlimitMoves.Visible = true;
                }
                limitsMoves.Visible = false;
                limitsTime.Visible = false;
                LimitsGroup["TitleBar"].RunAnimation(iS ? "Time" : "Moves");
                Root["OkeyGroup"].Visible = !iS;
                Root["OkeyGroupTime"].Visible = iS;
                okGroup = Root[iS ? "OkeyGroupTime" : "OkeyGroup"];
            }

            var goalsGroup = NewSO() ? Root["SOGoals"] : Root["Goals"];
            // The SO goals text replaces the default one only on a first run. After the rename the
            // original GoalsText no longer exists, so repeating this on reinitialization would
            // dispose the renamed node.
            if (The.Config.UseNewGameScreenUI && NewSO() && !reinitialization)
            {
                goalsGroup["GoalsText"].UnlinkAndDispose();
                goalsGroup["GoalsTextSO"].Id = "GoalsText";
            }
            goals.Clear();
            goalFlashed.Clear();
            goalReached.Clear();
            if (info.scoreGoal > 0)
            {
                // Each active goal takes the next free slot, Goal01, Goal02 and so on, in the
                // order of these checks. The first two goals present therefore fill Goal01 and
                // Goal02 whatever their types, and each GoalType can hold only one slot.
                var goal = goalsGroup["Goal0" + (goals.Count + 1)];
                goal["Ico"].RunAnimation("Score");
                goals[GoalType.Score] = goal;
            }

            if (deliverStoneGoal > 0)
            {
                var goal = goalsGroup["Goal0" + (goals.Count + 1)];
                goal["Ico"].RunAnimation("Drop");
                goal["DropImg"].Sprite = Board.GetCornerstoneSprite();
                goals[GoalType.Cornerstone] = goal;
            }

            if (clearWallsGoal > 0)
            {
                var goal = goalsGroup["Goal0" + (goals.Count + 1)];
                goal["Ico"].RunAnimation("Drop");
                goal["DropImg"].Sprite = Board.GetCornerstoneSprite();
                goals[GoalType.Walls] = goal;
            }

            if (Board.NumMatchArounds(false) > 0)
            {
                var goal = goalsGroup["Goal0" + (goals.Count + 1)];
                goal["Ico"].RunAnimation("MatchAround");
                goals[GoalType.MatchAround] = goal;
            }

            if (Board.NumHiddenObjects(false) > 0)
            {
                var goal = goalsGroup["Goal0" + (goals.Count + 1)];
                goal["Ico"].RunAnimation("HiddenObject");
                goals[GoalType.HiddenObject] = goal;
            }

            if (Board.NumWalkers(false) > 0)
            {
                var goal = goalsGroup["Goal0" + (goals.Count + 1)];
                goal["Ico"].RunAnimation("Walker");
                goal["DropImg"].Sprite = Board.GetWalkersGoalIconSprite();
                goals[GoalType.Walker] = goal;
            }

            if (info.BakingMoldGoal > 0)
            {
                var goal = goalsGroup["Goal0" + (goals.Count + 1)];
                // The icon takes its color from the first baking mold on the board, so this goal
                // needs at least one mold to be present.
                goal["Ico"].RunAnimation($"BakingMold{Board.GetAllBakingMolds()[0].Color.ToString()}");
                goals[GoalType.BakingMold] = goal;
            }

            if (info.blockerBombGoal > 0)
            {
                var goal = goalsGroup["Goal0" + (goals.Count + 1)];
                goal["Ico"].RunAnimation("BlockerBomb");
                goals[GoalType.BlockerBomb] = goal;
            }

            if (info.desertGoal)
            {
                var goal = goalsGroup["Goal0" + (goals.Count + 1)];
                goal["Ico"].RunAnimation("Desert");
                goals[GoalType.Desert] = goal;
            }

            if (info.lightningGoal > 0)
            {
                var goal = goalsGroup["Goal0" + (goals.Count + 1)];
                goal["Ico"].RunAnimation("Lightning");
                goals[GoalType.Lightning] = goal;
            }

            if (info.marbleGoals != null)
            {
                for (var i = 0; i < info.marbleGoals.Goals.Length; i++)
                {
                    if (info.marbleGoals.Goals[i] > 0)
                    {
                        var goal = goalsGroup["Goal0" + (goals.Count + 1)];
                        // Index i maps to item kind Marble8 + i, icon animation Marble(10 + i) and
                        // goal key Marble(i) with two digits. For example, i = 2 gives Marble8 +
                        // 2, animation Marble12 and key Marble02. Enum.Parse throws if GoalType
                        // has no member with that name.
                        ItemKind kind = (ItemKind)(i + (int)ItemKind.Marble8);
                        if (Board.ShouldAnimateMarbleOnMatch(kind))
                        {
                            goal["Ico/Ico"].Sprite = The.EventManager.MarbleEvent.GetMarbleSprite();
                        }
                        else
                        {
                            goal["Ico"].RunAnimation("Marble{0:00}".Format(10 + i));
                        }
                        goals[(GoalType)Enum.Parse(typeof(GoalType), "Marble{0:00}".Format(i))] = goal;
                    }
                }
            }

            if (clearTilesGoal > 0)
            {
                var goal = goalsGroup["Goal0" + (goals.Count + 1)];
                goal["Ico"].RunAnimation("Tile");
                goals[GoalType.Tile] = goal;
            }

            if (info.lineBombGoal > 0)
            {
                var goal = goalsGroup["Goal0" + (goals.Count + 1)];
                goal["Ico"].RunAnimation("LineBomb");
                goals[GoalType.LineBomb] = goal;
            }

            if (info.areaBombGoal > 0)
            {
                var goal = goalsGroup["Goal0" + (goals.Count + 1)];
                goal["Ico"].RunAnimation("AreaBomb");
                goals[GoalType.AreaBomb] = goal;
            }

            if (spreadCarpetGoal > 0)
            {
                var goal = goalsGroup["Goal0" + (goals.Count + 1)];
                goal["Ico"].RunAnimation("Carpet");
                goal["GoalsText"].Text = spreadCarpetGoal.Localize("N0");
                goals[GoalType.Carpet] = goal;
            }

            if (info.iceBreakGoal > 0)
            {
                var goal = goalsGroup["Goal0" + (goals.Count + 1)];
                goal["Ico"].RunAnimation("Ice");
                goals[GoalType.Ice] = goal;
            }

            if (info.destroyTrashGoal > 0)
            {
                var goal = goalsGroup["Goal0" + (goals.Count + 1)];
                goal["Ico"].RunAnimation("Trash");
                goals[GoalType.Trash] = goal;
            }

            if (info.engineeringGoal > 0)
            {
                var goal = goalsGroup["Goal0" + (goals.Count + 1)];
                goal["Ico"].RunAnimation("Tech");
                goals[GoalType.Tech] = goal;
            }

            if (info.scienceGoal > 0)
            {
                var goal = goalsGroup["Goal0" + (goals.Count + 1)];
                goal["Ico"].RunAnimation("Science");
                goals[GoalType.Sci] = goal;
            }

            if (info.aestheticsGoal > 0)
            {
                var goal = goalsGroup["Goal0" + (goals.Count + 1)];
                goal["Ico"].RunAnimation("Art");
                goals[GoalType.Art] = goal;
            }

            if (info.GeneratorGoal > 0)
            {
                var goal = goalsGroup["Goal0" + (goals.Count + 1)];
                goal["Ico"].RunAnimation("Generator");
                goals[GoalType.Generator] = goal;
            }

            if (info.ObstacleGoal > 0)
            {
                var goal = goalsGroup["Goal0" + (goals.Count + 1)];
                goal["Ico"].RunAnimation("Obstacle");
                goals[GoalType.Obstacle] = goal;
            }

            if (Board.WrappedCandies.Count > 0)
            {
                var goal = goalsGroup["Goal0" + (goals.Count + 1)];
                goal["Ico"].RunAnimation("WrappedCandy");
                goals[GoalType.WrappedCandy] = goal;
            }

            if (info.StickerGoal > 0)
            {
                var goal = goalsGroup["Goal0" + (goals.Count + 1)];
                goal["Ico"].RunAnimation("Sticker");
                goals[GoalType.Sticker] = goal;
            }

            // The old goals group has one layout animation per goal count, such as Goals3 for
            // three goals; the new SO layout skips it.
            if (goals.Count > 0 && !NewSO())
            {
                goalsGroup.RunAnimation("Goals" + goals.Count);
            }

            foreach (var g in goals)
            {
                g.Value["IcoGoalGroup"].RunAnimation("Def");
                // Each button gets its own scope object holding that goal entry and this screen,
                // so every click handler is tied to its own goal.
                g.Value["BtnGoal"].Clicked = new GoalClickScope { g = g, scope = new ScreenScope { screen = this } }.OnGoalClicked;
                ((IText)g.Value["GoalsText"]).OverflowMode = TextOverflowMode.Minify;
            }
            Root["Scoremeter"].Visible = !city.IsStreakEventCity();
            Root["ScoremeterEverest"].Visible = city.IsEverest();

            Widget scoremeterReef = null;
            if (city.IsReef())
            {
                scoremeterReef = Root.TryFind<Widget>($"Scoremeter{city.ToString()}");
                if (scoremeterReef != null)
                {
                    scoremeterReef.Visible = true;
                }
            }
            
            // A positive display score goal takes the place of the real score goal on the
            // scoremeter only; the goal slots above still test scoreGoal.
            var scoreGoal = info.displayScoreGoal > 0 ? info.displayScoreGoal : info.scoreGoal;
            // When the previous scoremeter should stay, only the score is carried over from the
            // previous board and the existing scoremeter is kept. Otherwise the old one is
            // disposed and a new one is built for the city's layout.
            if (info.showPrevScoremeter > 0 && prevBoard != null)
            {
                Board.Score = prevBoard.Score;
            }
            else
            {
                if (scoremeter != null)
                {
                    scoremeter.Dispose();
                }
                if (city.IsEverest())
                {
                    scoremeter = new Scoremeter(Root["ScoremeterEverest"], Root["ScoremeterEverest/TextScoreFlash"], scoreGoal, false);
                }
                else if (city.IsReef() && scoremeterReef != null)
                {
                    scoremeter = new Scoremeter(scoremeterReef, scoremeterReef["TextScoreFlash"], scoreGoal, true, 0.5f);
                }
                else
                {
                    scoremeter = new Scoremeter(Root["Scoremeter"], Root["Scoremeter/TextScoreFlash"], scoreGoal, false);
                }
            }

            cheatsPanel?.Dispose();
            // The cheats panel is disposed and rebuilt on every run so that it points at the
            // current board and play summary.
            cheatsPanel = new CheatsPanel(Root["CheatsGroup"], cheatsPanelHighlight, Board, LevelPlaySummary);

            powerUpGroup = Root["BonusGroup"];
            int numPUs = availablePowerUps.Count;

            // Fixes issue with having 12+ powerups and lack of widescreen design
            bool isWide = false;

            // Past 11 power-ups the buttons no longer fit one column, so the MoreThanSeven layout
            // below is used.
            bool turningBonusLayoutIntoTwoColumnsRequired = numPUs > 11;

            // The aspect ratio is the long side over the short side, so portrait and landscape
            // give the same value; 1920 by 1080 gives about 1.78.
            float ratio = (float)Mathf.Max(The.Window.ClientSize.X, The.Window.ClientSize.Y) / (float)Mathf.Min(The.Window.ClientSize.X, The.Window.ClientSize.Y);

            if (float.IsInfinity(ratio) || float.IsInfinity(ratio))
            {
                ratio = 1.5f; 
            }

            wideBonusPanel = isWide && (ratio > 1.775f || Mathf.Abs(ratio - 1.775f) <= 1e-6f);

            if (wideBonusPanel)
            {
                // The offset grows with how far the ratio passes 1.775, kept between 1 and 1.5. A
                // ratio of 2.0 gives 1.225.
                wideBonusPanelOffsetFactor = Mathf.Clamp(ratio - 1.775f + 1.0f, 1.0f, 1.5f);
            }

            // Only one power-up panel layout is chosen, in this priority: widescreen, two columns,
            // one column, then Off when there are no power-ups.
            if (wideBonusPanel)
            {
                powerUpGroup.RunAnimation("OnWidescreen");
            }
            else if (turningBonusLayoutIntoTwoColumnsRequired)
            {
                powerUpGroup.RunAnimation("MoreThanSeven");
            }
            else if (numPUs > 0)
            {
                powerUpGroup.RunAnimation("On");
            }
            else
            {
                powerUpGroup.RunAnimation("Off");
            }
            powerUpButtons = new Widget[numPUs];
            powerUpDefaultAnimations = new Animation[numPUs];
            powerUpTypeToButton = new Dictionary<PowerUpType, Widget>();
            // The previous container's buttons are cleared before the field is pointed at the
            // container for this layout, so buttons from an earlier run do not remain.
            if (buttonsContainer != null)
            {
                buttonsContainer.Nodes.Clear();
            }
            buttonsContainer = wideBonusPanel ? Root["ButtonsContainerRotationWideScreen/ButtonsContainer"] : Root["ButtonsContainerRotation/ButtonsContainer"];
            buttonsContainer.Components.GetOrAdd<BonusesLayout>();
            UIRightBottomGroupRotation = Root["UIRightBottomGroupRotation"];
            // Each power-up gets a fresh clone of the template, and its default animation is
            // stored at the same index.
            for (int i = 0; i < numPUs; i++)
            {
                powerUpButtons[i] = powerUpButtonTemplate.Clone() as Widget;
                buttonsContainer.AddNode(powerUpButtons[i]);
                powerUpDefaultAnimations[i] = powerUpButtons[i].DefaultAnimation;
                powerUpButtons[i].Visible = true;
            }
            // OrientationChanged is forced only on the first run on this screen; the flag keeps
            // later runs from calling it again.
            if (!initOrientationChangedCalled)
            {
                OrientationChanged();
                initOrientationChangedCalled = true;
            }

            // In-level mid-game data
            hasAdWatchedOnStartLevel
                = extraMovesVideoWatched
                || rewardedVideoBooster != null
                || RewardVideoWatched;
            InLevelPowerUpAdvertisement.TryInitializeLevelData(LevelIdentity);
            InLevelPowerUpAdvertisementOverlay.UpdateRestrictionReasonOnCurrentLevel = ShouldShowExtraMovesPowerUpAd;
            if (InLevelPowerUpAdvertisement.ShouldShowAdOnCurrentLevel(LevelIdentity, hasAdWatchedOnStartLevel, out _))
            {
                // Candidates are the available power-ups that the config also allows for this ad.
                // A power-up with a filter condition is kept only if the condition passes for the
                // ad-watched flag, and one without a condition is always kept.
                var possiblePowerUpsForAdReward = availablePowerUps
                    .Intersect(The.Config.RewardedVideoInLevelPowerValidPowerUps)
                    .Where(powerUp => InLevelPowerUpAdvertisement.FilterPowerUpConditions.TryGetValue(powerUp, out var condition)
                        ? condition(hasAdWatchedOnStartLevel)
                        : true)
                    .ToList();
                // One candidate is picked at random; with no candidates the ad state is left
                // untouched.
                if (possiblePowerUpsForAdReward.Count > 0)
                {
                    powerUpAdState.PowerUpType = Toolbox.Random(possiblePowerUpsForAdReward);
                    powerUpAdState.HasAdOnGameScreen = true;
                }
            }

            // Both extra-move and extra-time panels start hidden, with their visibility flags kept
            // in step so later code knows they are not shown.
            UpdatePowerUpPage();
            (Root["ExtraMovesGroup"]).RunAnimation("Hidden");
            extraMovesPanelVisible = false;
            Root["BtnExtraMovesBonus"].Clicked = OnExtraMovesPowerUpHelperClick;
            (Root["ExtraTimeGroup"]).RunAnimation("Hidden");
            extraTimePanelVisible = false;
            Root["BtnExtraTimeBonus"].Clicked = OnExtraTimePowerUpHelperClick;

            // The panel text comes first from the level's override, then from the SO config's goal
            // text when the city uses the new rotation and has a secondary objective index, and is
            // otherwise null.
            string panelText = !string.IsNullOrEmpty(info.goalTextOverride)
                ? info.goalTextOverride
                : (city.UsingNewLVLRotation() && soIndex != -1)
                    ? city.GetSOConfigs()[soIndex].GoalText
                    : null;
            goalsPanelFiller = new GoalsPanelFiller(info, Board, clearTilesGoal > 0, deliverStoneGoal, clearWallsGoal, matchAroundGoal,
                                                            hiddenObjectGoal, GetSciScore, GetArtScore, GetTechScore, panelText, Board.NumWalkers(false));
            // During a match-3 test the initial screens are shown only on reinitialization, not on
            // the first run.
            if (!IsMatch3TestingRunning || reinitialization)
            {
                ShowInitialScreens(showGoals);
            }
            Board.OnMulticombo = OnMulticombo;
            Board.WalkerCollected += OnWalkerCollected;
            Board.WrappedCandyCollected += OnWrappedCandyCollected;
            // The moves icon shows with a turn limit, or when there is neither a time limit nor a
            // time power-up; the time icon covers the other cases.
            Root["IconMoves"].Visible = turnLimit > 0 || (!hasTimeLimit && !iS);
            Root["IconTime"].Visible = hasTimeLimit || iS;

            Root["Alarm"].RunAnimation("Start");

            // A match-3 test drives Update and Updated through its own node in the update chain;
            // normal play subscribes through SubscribeUpdates using the previous board.
            if (IsMatch3TestingRunning)
            {
                gameScreenUpdateBehaviourNode = new UpdateBehaviourNode(Root);
                gameScreenUpdateBehaviourNode.UpdatingEvent    += Update;
                gameScreenUpdateBehaviourNode.UpdatedEvent    += Updated;
                UpdateBehaviourChain.Add(gameScreenUpdateBehaviourNode);
            }
            else
            {
                SubscribeUpdates(prevBoard);
            }

            RefreshLevelHelperDebugInfo();
            var BPUhelper = Root.TryFind<Widget>("PowerUpHelper");
            if (BPUhelper != null)
            {
                // The helpers' CellOrigin markers are hidden. Both helpers are optional, so they
                // are looked up with TryFind and checked before use.
                BPUhelper["CellOrigin"].Visible = false;
                ((IText)BPUhelper["RewardDescriptionPortrait/Text"]).OverflowMode = TextOverflowMode.Minify;
                ((IText)BPUhelper["RewardDescriptionLandscape/Text"]).OverflowMode = TextOverflowMode.Minify;
            }
            var goalhelper = Root.TryFind<Widget>("GoalHelper");
            if (goalhelper != null)
            {
                goalhelper["CellOrigin"].Visible = false;
            }
            // The messages node is moved to the power-up helper's flying animation layer.
            Root["Messages"].Layer = pupHelperFlyingAnimLayer;

            SummarizeGoals();
            // Only sets the tutorial flag, and never clears it here, so it stays set on later runs
            // on the same screen.
            if (info.IsTutorialLevel)
            {
                tutorialLevelPresented = true;
            }

            LoseBingoBall();
        }
    }
}
