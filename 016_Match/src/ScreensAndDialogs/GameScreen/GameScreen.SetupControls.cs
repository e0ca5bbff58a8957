using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lime;
#if !MAC
using VideoRecording;
#endif
using Match.Analytics.Logging;
using Match.Analytics.Types;
using Match.Asset;
using Match.Backend.Entities;
using Match.Localization;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.GameScreen.EntityEditor;
using Match.Testing;
using Match.Tutorial;
using Match.Utility;

namespace Match.ScreensAndDialogs.GameScreen {
	public partial class GameScreen : Dialog {

		private void SetupControls(bool showGoals, PlayBoard preloadedBoard = null, PlayBoard prevBoard = null)
		{
		        if (prevBoard != null) {
		                collectedHiddenObjects = 0;
		                droppedStones = 0;
		                displayTechScore = 0;
		                displaySciScore = 0;
		                displayArtScore = 0;
		                matchedMarbles = new int[10];
		                displayScore = 0;
		                elapsedTime = 0f;
		                finishTurns = 0;
		                displayFinishTurns = false;
		                finishTurnsInitial = 0;
		                convertTurnsPeriod = 0f;
		                convertTurnsPitch = 1f;

		                lastBoardExtraAnimationStage += currentExtraAnimationStage;
		                currentExtraAnimationStage = 0;
		        }

		        if (intro) {
		                FireBoardStartKontagentEventForCruiseShip();
		        }

		        LimitsGroup = Root["LimitsGroup"];
		        limitsTime = LimitsGroup["LimitsTime"];
		        limitsMoves = LimitsGroup["LimitsMoves"];
		        unlimitMoves = LimitsGroup.FindSafe("UnlimitMoves");
		        limitsTimeText = limitsTime["LimitsTimeText"];
		        limitsMovesText = limitsMoves["LimitsMovesText"];
		        bonusTip = Root["BonusTip"];

		        (bonusTip["Description"] as IText).OverflowMode = TextOverflowMode.Ellipsis;

		        (Root["TxtLevel"] as IText).OverflowMode = TextOverflowMode.Ellipsis;

		        foreach (SimpleText st in Root.DescendantsOf<SimpleText>("ShuffleText")) {
		                st.OverflowMode = TextOverflowMode.Ellipsis;
		        }

		        costFromLevel = new int[3] { The.Config.ResourceLevel1Cost, The.Config.ResourceLevel2Cost,
		                The.Config.ResourceLevel3Cost };
		        if (city != City.LasVegas) {
		                for (int i = 0; i < costFromLevel.Length; i++) {
		                        costFromLevel[i] *= The.Config.TokyoResourceMultiplier;
		                }
		        }

		        int index = levelIdentity == null ? -1 : levelIdentity.Index;
		        int subIndex = levelIdentity == null ? -1 : levelIdentity.SubIndex;

		        timeLimit = AdjustTimeLimit(city, info, Tier, index, subIndex);
		        if (timeLimit > 0) {
		                visibleTimeLimit = timeLimit;
		                hasTimeLimit = true;
		        }

		        Lime.Logger.Write("Attempts: {0}", previousAttempts);
		        Lime.Logger.Write("Difficulty level: {0}", -difficulty);

		        board = preloadedBoard != null ? preloadedBoard : new PlayBoard(Board.VersionFromCity(city));
		        board.TournamentDisabled = intro;

		        if (Toolbox.CheatsEnabled()) {
		                board.Score += DebugIntialScore;
		                DebugIntialScore = 0;
		        }

		        board.AfterBlockerBombBlast += () => {
		                targetShakeAmplitude = 10f;
		        };

		        if (city != City.LasVegas) {
		                if (Toolbox.HalloweenSkin()) {
		                        board.SetMarbleTexture(4, new SerializableTexture("Shell/Board/Items/Pumpkin11"));
		                }
		                if (Toolbox.ChristmasSkin()) {
		                        board.SetMarbleTexture(10, new SerializableTexture("Shell/Board/Items/Snowflake17"));
		                }
		        }

		        inGameTutorial = new InGameTutorial(Root, board, this);

		        bool skipBoardCreation = true;

		        if (preloadedBoard == null) {
		                skipBoardCreation = false;
		                using (StringReader sr = new StringReader(info.board)) {
		                        board.Load(sr, false);
		                }
		        }

		        bool hasBlockerBombsAlready = board.SpawnMoreBlockerBomb > 0 || board.HaveBlockerBombs();
		        bool newPlayer = TimeServer.GetTime() < The.Progress.GetCityData(city).UnlockedUntil && !city.IsUnlockedInFlow(The.Progress);
		        bool has6hInfParams = !The.Progress.InfiniteLives() || The.Config.LevelHelperEnabledWhenInfiniteLives != 0;
		        mainMarblesWeight = otherMarblesWeight = -1;
		        board.AllowedItems = (hasBlockerBombsAlready && !colorBlockerBombHelperEnabled) || city.IsEverest() || !has6hInfParams
		                ? info.items
		                : AdjustDifficulty(info.items, newPlayer, hasBlockerBombsAlready, out mainMarblesWeight, out otherMarblesWeight);
		        hasAdjustedDifficulty = !hasBlockerBombsAlready;

		        if (!skipBoardCreation) {
		                board.Create();
		        }

		        losingBecauseOfTimeBombs = false;

		        LevelPlaySummary = new LevelPlaySummary(info);
		        LevelPlaySummary.TilesGoal = board.NumArmoredTiles();

		        trashPeriodFactor = -1;
		        board.TrashPeriod = (hasBlockerBombsAlready && !colorBlockerBombHelperEnabled) || city.IsEverest() || !has6hInfParams
		                ? info.trashPeriod
		                : AdjustTrashPeriod(info.trashPeriod, newPlayer, out trashPeriodFactor);
		        board.SpawnMoreStones = info.stones;
		        board.StoneSpawnInterval = info.stoneInterval;
		        board.SpawnMoreBlockerBomb = info.blockerBombs;
		        board.BlockerBombSpawnInterval = info.blockerBombInterval;
		        board.BlockerBombCapacity = info.blockerBombCapacity;
		        board.SpawnMoreExtraMovesBombs = info.extraMovesBombs;
		        board.ExtraMovesBombSpawnInterval = info.extraMovesBombInterval;
		        board.ExtraMovesBombMoves = info.extraMovesBombMoves;
		        board.ScoreMultiplier = info.scoreMultiplier;

		        if (NewSO())
		                boardContainer = Root["BoardContainerNEWSO"] as Frame;
		        else
		                boardContainer = Root["BoardContainer"] as Frame;

		        board.Attach(boardContainer);
		        board.Preload();

		        hiddenObjectGoal = board.NumHiddenObjects();
		        clearTilesGoal = hiddenObjectGoal > 0 ? 0 : (board.NumArmoredTiles());
		        deliverStoneGoal = board.NumCornerstones();
		        matchAroundGoal = board.NumMatchArounds();

		        turnLimit = AdjustTurnLimit(city, info, Tier, index, subIndex);

		        if (!string.IsNullOrEmpty(info.extraAnimation)) {
		                if (extraAnimation == null) {
		                        if (customSOAnim != null) {
		                                extraAnimation = new Frame(customSOAnim)[info.extraAnimation];
		                        } else {
		                                extraAnimation = new Frame(city.ExtraAnimationsPath())[city.ConvertLegacyExtraAnimations(info.extraAnimation)];
		                        }

		                        if (NewSO()) {
		                                if (Toolbox.IsIPhoneX()) {
		                                  extraAnimation.Scale = new Vector2(1.05f);
		                                }

		                                extraAnimation.Unlink();
		                                extraAnimation.PushToNode(Root["SOContainer"]);

		                                Toolbox.AdjustOrientation(extraAnimation);

		                                extraAnimationHighlight = extraAnimation.TryFind<Widget>("Highlight");
		                                if (extraAnimationHighlight != null) {
		                                  extraAnimationHighlight.Layer = 14;
		                                }

		                                extraAnimation = extraAnimation["SO"];
		                        } else {
		                                (extraAnimation as Frame).ClipChildren = ClipMethod.ItemBoundingRect;
		                        }

		                        GetExtraAnimationStages();

		                        extraAnimation.Visible = true;

		                        extraAnimation.TryRunAnimation("0");

		                        specialWallVisual = extraAnimation.TryFindNode("WallReplacement");

		                        if (specialWallVisual != null) {
		                                specialWallVisual.Unlink();
		                        }
		                }

		                if (customSOAnim == null) {
		                        board.ReplaceCornerstoneTexture(city.SecondaryObjectiveCornerstonePrefix() + city.ConvertLegacyExtraAnimations(info.extraAnimation));
		                } else if (extraAnimation != null) {
		                        board.ReplaceCornerstoneTexture("Shell/Board/Items/" + new DirectoryInfo(customSOAnim).Parent.Name + "/" + info.extraAnimation);
		                }

		                if (specialWallVisual != null) {
		                        board.ConvertWalls(specialWallVisual as Widget, out wallStages);

		                        clearWallsGoal = board.NumSpecialWalls();
		                        totalWallStages = board.NumWallStages();

		                        if (NewSO()) {
		                                wallsRemainingHits = new int[clearWallsGoal];
		                                extraAnimationWalls.Clear();
		                                extraAnimationFinalPlayed = false;

		                                for (int i = 0; i < clearWallsGoal; i++) {
		                                        wallsRemainingHits[i] = wallStages;
		                                        extraAnimationWalls.Add(extraAnimation["Grow" + (i + 1)]);
		                                }
		                        }
		                }
		        } else {
		                city.SetupCornerstoneTextures(board);
		        }

		        if (city.IsEverest()) {
		                Widget decor = Root["EverestDecoration"];
		                decor.Visible = true;

		                board.ScoreAdded = () => {
		                        if (!decor.IsRunning) {
		                                decor.RunAnimation("Go");
		                        }
		                };
		        }

		        if (city.IsReef()) {
		                Widget decor = Root[string.Format("Scoremeter{0}/Decoration", city)];
		                decor.Visible = true;

		                board.ScoreAdded = () => {
		                        if (!decor.IsRunning) {
		                                decor.RunAnimation("Go");
		                        }
		                };
		        }

		        board.CornerstoneDropped = pos => {
		                Root.Tasks.Add(FlyStoneTask(pos)).Advance(0);
		        };

		        board.CollectedResource = (pos, type) => {
		                Root.Tasks.Add(FlyResTask(pos, type)).Advance(0);
		        };

		        board.TryToCollectMarble = (pos, type) => {
		                GoalType gt = type.GetGoalTypeFromMarbleKind();
		                if (goals.ContainsKey(gt) && !goalReached.Contains(gt)) {
		                        Root.Tasks.Add(FlyMarbleTask(pos, type)).Advance(0);
		                        return true;
		                }
		                return false;
		        };

		        board.HiddenObjectCollected = ho => {
		                if (ho.Type == HiddenObjectType.Regular) {
		                        Widget visu = (Widget)ho.Visual.DeepCloneFast();
		                        ho.Visual = null;

		                        Root.Tasks.Add(FlyHiddenObjectTask(ho, visu)).Advance(0);
		                } else {
		                        collectedHiddenObjects++;
		                }
		        };

		        for (int i = 0; i < info.tornados; i++) {
		                board.SpawnTornado();
		        }

		        board.SortTornados();

		        if (hasTimeLimit) {
		                board.OnTimeBonus = (pos) => {
		                        if (state == State.Idle || state == State.TurnProcessing) {
		                                Widget timerTarget = Root["TimeFlyingTarget"];
		                                Widget p = flyingTimeProto.DeepCloneFast() as Widget;
		                                flyingAnimsContainer.AddNode(p);
		                                Widget spline = p["Spline"];
		                                spline.Find<SplinePoint>("Start").Position = boardContainer.CalcTransitionToSpaceOf(flyingAnimsContainer) * pos / spline.Size;
		                                spline.Find<SplinePoint>("End").Position = timerTarget.CalcTransitionToSpaceOf(flyingAnimsContainer) * (timerTarget.Size / 2) / spline.Size;
		                                p.Update(0);
		                                p.RunAnimation("Start");
		                                numTimeFlyingAnims++;
		                                p.AnimationStopped += () => {
		                                        AddExtraTime(5);
		                                        p.Unlink();
		                                        numTimeFlyingAnims--;
		                                        LimitsGroup["AddFX"].RunAnimation("Start");
		                                };
		                        }
		                };
		        }

		        board.OnTournamentPopup += (score, position) => {
		                if (intro) {
		                        return;
		                }

		                Root.Tasks.Add(FlyBloggerTournamentTask(score, position));
		        };

		        board.OnBonusSpawned = item => {
		                if (levelPlaySummaryCollected) {
		                        return;
		                }

		                if (Bot.MadeTestTurn) {
		                        return;
		                }

		                if (item.kind == ItemKind.BomberPowerUp) {
		                        LevelPlaySummary.EarnedLightningBonuses++;
		                        Lime.Logger.Write(Lime.LogLevel.Debug, "Lightning spawned");
		                } else if (item.bonus == BonusType.HorizontalBomb || item.bonus == BonusType.VerticalBomb) {
		                        LevelPlaySummary.EarnedLinearBonuses++;
		                        Lime.Logger.Write(Lime.LogLevel.Debug, "Linear bomb spawned");
		                } else if (item.bonus == BonusType.AreaBomb) {
		                        LevelPlaySummary.EarnedBomb3x3Bonuses++;
		                        Lime.Logger.Write(Lime.LogLevel.Debug, "Bomb 3x3 spawned");
		                }
		        };

		        board.OnSwap = (Item item1, Item item2) => {
		                ResetFinalPowerUp();

		                if (levelPlaySummaryCollected) {
		                        return;
		                }

		                if (Bot.MadeTestTurn) {
		                        return;
		                }

		                if (item1.kind == ItemKind.BomberPowerUp && item2.kind == ItemKind.BomberPowerUp) {
		                        LevelPlaySummary.UsedLightningOnLightningBonus++;
		                        Lime.Logger.Write(Lime.LogLevel.Debug, "Bomb on Bomb");
		                } else if (item1.bonus != BonusType.None && item2.bonus != BonusType.None) {
		                        LevelPlaySummary.UsedBonusOnBonus++;
		                        Lime.Logger.Write(Lime.LogLevel.Debug, "Bonus on bonus");
		                } else if (item1.bonus != BonusType.None || item1.kind == ItemKind.BomberPowerUp) {
		                        if (item2.bonus != BonusType.None || item2.kind == ItemKind.BomberPowerUp) {
		                                Lime.Logger.Write(Lime.LogLevel.Debug, "Bonus on lightning");
		                        }
		                }

		                if (!intro && !The.VideoRecorder.Recording && IsSwapTriggersVideoRecording(item1, item2)) {
		                        The.VideoRecorder.Start();
		                }
		        };

		        board.OnFireBonus = item => {
		                if (levelPlaySummaryCollected) {
		                        return;
		                }

		                if (Bot.MadeTestTurn) {
		                        return;
		                }

		                LevelPlaySummary.UsedBonusOnMarble++;
		                Lime.Logger.Write(Lime.LogLevel.Debug, "Bonus fired: " + item.bonus);
		        };

		        board.OnBeginTurn = () => {
		                if (levelPlaySummaryCollected) {
		                        return;
		                }

		                if (Bot.MadeTestTurn) {
		                        return;
		                }

		                LevelPlaySummary.TurnsUsed++;
		                Lime.Logger.Write(Lime.LogLevel.Debug, "Begin next turn");
		        };

		        board.OnEndTurn += ResetFinalPowerUp;

		        board.OnAllMovesFound = noMoves => {
		                if (board.IsSqueezed) {
		                        return;
		                }

		                if (board.IsLongboard && GetAreAllLongboardLocalGoalsComplete()) {
		                        return;
		                }

		                if (Bot.MadeTestTurn && !Bot.SpawnModeOn) {
		                        return;
		                }

		                if (!noMoves) {
		                        if (state == State.Idle && idleUpdatesBeforeTutorialCheck == 0) {
		                                inGameTutorial.ShowMidGameTutorialsIfRequired();

		                                if (!inGameTutorial.IsComplete) {
		                                        state = State.Tutorial;
		                                        board.SuppressMatchTips = true;
		                                }
		                        }

		                        return;
		                }

		                if (state == State.Reshuffling || LevelTransitionInProcess) {
		                        return;
		                }

		                if (timeFrozen == TimeFrozenType.None) {
		                        timeFrozen = TimeFrozenType.Temporarily;
		                }

		                LevelPlaySummary.ShufflesCount++;
		                state = State.Reshuffling;

		                board.PowerUpMode = null;

		                Node reshuffleNode = Root["NoMovesAnimation"];
		                reshuffleNode.RunAnimation("Start");
		                board.Locked = true;

		                reshuffleNode.AnimationStopped += () => {
		                        board.Locked = false;

		                        ++numShuffles;

		                        if (!board.Shuffle()) {
		                                isStuck = true;
		                        }

		                        if (timeFrozen == TimeFrozenType.Temporarily) {
		                                timeFrozen = TimeFrozenType.None;
		                        }

		                        state = State.Idle;
		                };
		        };

		        board.PreventMatchedColumns = true;

		        board.OnChainReaction = () => {
		                if (state == State.TurnProcessing) {
		                        SlowDownEffect();
		                }
		        };

		        board.OnBigExplosion = () => {
		                targetShakeAmplitude = 5f;
		        };

		        bool hasFreeTimeBonus = freePowerUp == PowerUpType.FrozenTime || freePowerUp == PowerUpType.ExtraTime;

		        if (turnLimit > 0 || hasTimeLimit) {
		                if (unlimitMoves != null) {
		                        unlimitMoves.Visible = false;
		                }
		                limitsMoves.Visible = turnLimit > 0;
		                limitsTime.Visible = hasTimeLimit;

		                LimitsGroup["TitleBar"].RunAnimation(hasTimeLimit ? "Time" : "Moves");

		                Root["OkeyGroup"].Visible = !hasTimeLimit;
		                Root["OkeyGroupTime"].Visible = hasTimeLimit;
		                okGroup = Root[hasTimeLimit ? "OkeyGroupTime" : "OkeyGroup"];
		        } else {
		                if (unlimitMoves != null) {
		                        unlimitMoves.Visible = true;
		                }
		                limitsMoves.Visible = false;
		                limitsTime.Visible = false;

		                LimitsGroup["TitleBar"].RunAnimation(hasFreeTimeBonus ? "Time" : "Moves");

		                Root["OkeyGroup"].Visible = !hasFreeTimeBonus;
		                Root["OkeyGroupTime"].Visible = hasFreeTimeBonus;
		                okGroup = Root[hasFreeTimeBonus ? "OkeyGroupTime" : "OkeyGroup"];
		        }

		        goals.Clear();
		        goalFlashed.Clear();
		        goalReached.Clear();

		        Widget goalsNode = NewSO() ? Root["SOGoals"] : Root["Goals"];

		        if (deliverStoneGoal > 0) {
		                Widget goalNode = goalsNode["Goal0" + (goals.Count + 1)];
		                goalNode["Ico"].RunAnimation("Drop");
		                goalNode["DropImg"].Texture = board.GetCornerstoneTexture();
		                goals[GoalType.Cornerstone] = goalNode;
		        }

		        if (clearWallsGoal > 0) {
		                Widget goalNode = goalsNode["Goal0" + (goals.Count + 1)];
		                goalNode["Ico"].RunAnimation("Drop");
		                goalNode["DropImg"].Texture = board.GetCornerstoneTexture();
		                goals[GoalType.Walls] = goalNode;
		        }

		        if (board.NumMatchArounds() > 0) {
		                Widget goalNode = goalsNode["Goal0" + (goals.Count + 1)];
		                goalNode["Ico"].RunAnimation("MatchAround");
		                goals[GoalType.MatchAround] = goalNode;
		        }

		        if (board.NumHiddenObjects() > 0) {
		                Widget goalNode = goalsNode["Goal0" + (goals.Count + 1)];
		                goalNode["Ico"].RunAnimation("HiddenObject");
		                goals[GoalType.HiddenObject] = goalNode;
		        }

		        if (info.blockerBombGoal > 0) {
		                Widget goalNode = goalsNode["Goal0" + (goals.Count + 1)];
		                goalNode["Ico"].RunAnimation("BlockerBomb");
		                goals[GoalType.BlockerBomb] = goalNode;
		        }

		        if (info.desertGoal) {
		                Widget goalNode = goalsNode["Goal0" + (goals.Count + 1)];
		                goalNode["Ico"].RunAnimation("Desert");
		                goals[GoalType.Desert] = goalNode;
		        }

		        if (info.lightningGoal > 0) {
		                Widget goalNode = goalsNode["Goal0" + (goals.Count + 1)];
		                goalNode["Ico"].RunAnimation("Lightning");
		                goals[GoalType.Lightning] = goalNode;
		        }

		        if (info.marbleGoals != null) {
		                for (int i = 0; i < info.marbleGoals.Goals.Length; i++) {
		                        if (info.marbleGoals.Goals[i] > 0) {
		                                Widget goalNode = goalsNode["Goal0" + (goals.Count + 1)];
		                                goalNode["Ico"].RunAnimation("Marble{0:00}".Format(10 + i));
		                                goals[(GoalType)Enum.Parse(typeof(GoalType), "Marble{0:00}".Format(i))] = goalNode;
		                        }
		                }
		        }

		        if (clearTilesGoal > 0) {
		                Widget goalNode = goalsNode["Goal0" + (goals.Count + 1)];
		                goalNode["Ico"].RunAnimation("Tile");
		                goals[GoalType.Tile] = goalNode;
		        }

		        if (info.lineBombGoal > 0) {
		                Widget goalNode = goalsNode["Goal0" + (goals.Count + 1)];
		                goalNode["Ico"].RunAnimation("LineBomb");
		                goals[GoalType.LineBomb] = goalNode;
		        }

		        if (info.areaBombGoal > 0) {
		                Widget goalNode = goalsNode["Goal0" + (goals.Count + 1)];
		                goalNode["Ico"].RunAnimation("AreaBomb");
		                goals[GoalType.AreaBomb] = goalNode;
		        }

		        if (info.iceBreakGoal > 0) {
		                Widget goalNode = goalsNode["Goal0" + (goals.Count + 1)];
		                goalNode["Ico"].RunAnimation("Ice");
		                goals[GoalType.Ice] = goalNode;
		        }

		        if (info.destroyTrashGoal > 0) {
		                Widget goalNode = goalsNode["Goal0" + (goals.Count + 1)];
		                goalNode["Ico"].RunAnimation("Trash");
		                goals[GoalType.Trash] = goalNode;
		        }

		        if (info.engineeringGoal > 0) {
		                Widget goalNode = goalsNode["Goal0" + (goals.Count + 1)];
		                goalNode["Ico"].RunAnimation("Tech");
		                goals[GoalType.Tech] = goalNode;
		        }

		        if (info.scienceGoal > 0) {
		                Widget goalNode = goalsNode["Goal0" + (goals.Count + 1)];
		                goalNode["Ico"].RunAnimation("Science");
		                goals[GoalType.Sci] = goalNode;
		        }

		        if (info.aestheticsGoal > 0) {
		                Widget goalNode = goalsNode["Goal0" + (goals.Count + 1)];
		                goalNode["Ico"].RunAnimation("Art");
		                goals[GoalType.Art] = goalNode;
		        }

		        if (goals.Count > 0 && !NewSO()) {
		                goalsNode.RunAnimation("Goals" + goals.Count);
		        }

		        foreach (KeyValuePair<GoalType, Widget> kv in goals) {
		                kv.Value["IcoGoalGroup"].RunAnimation("Def");
		                kv.Value["BtnGoal"].Clicked = () => {
		                        if (info.isSecondary) {
		                                return;
		                        }

		                        if (goalHelperShown) {
		                                if (goalHelperGoalType == kv.Key) {
		                                        HideGoalHelper(false, () => { });
		                                } else if (!goalReached.Contains(kv.Key)) {
		                                        SetGoalHelper(Root["GoalHelper"], kv.Key, kv.Value, goals.Values);
		                                }
		                        } else if (board.IsFieldStatic2() && !goalReached.Contains(kv.Key)) {
		                                ShowGoalHelper(kv.Key, kv.Value, goals);
		                        }
		                };
		                ((IText)kv.Value["GoalsText"]).OverflowMode = TextOverflowMode.Ellipsis;
		        }

		        Root["Scoremeter"].Visible = !(city.IsEverest() || city.IsReef());
		        Root["ScoremeterEverest"].Visible = city.IsEverest();

		        Widget reefScorometer = null;
		        if (city.IsReef()) {
		                reefScorometer = Root.TryFind<Widget>(string.Format("Scoremeter{0}", city));
		                if (reefScorometer != null) {
		                        reefScorometer.Visible = true;
		                }
		        }

		        if (info.showPrevScoremeter > 0 && prevBoard != null) {
		                board.Score = prevBoard.Score;
		        } else {
		                int goal = info.displayScoreGoal > 0 ? info.displayScoreGoal : info.scoreGoal;
		                if (scoremeter != null) {
		                        scoremeter.Dispose();
		                }
		                if (city.IsEverest()) {
		                        scoremeter = new Scoremeter(Root["ScoremeterEverest"], Root["ScoremeterEverest/TextScoreFlash"], goal, false, 1.0f);
		                } else if (city.IsReef() && reefScorometer != null) {
		                        scoremeter = new Scoremeter(reefScorometer, reefScorometer["TextScoreFlash"], goal, false, 0.5f);
		                } else {
		                        scoremeter = new Scoremeter(Root["Scoremeter"], Root["Scoremeter/TextScoreFlash"], goal, false, 1f);
		                }
		        }

		        scoremeter.MyBestScoreButNowReallyMy = previousTopScore;

		        if (!intro) {
		                List<PowerUpType> newPowerUps = PowerUps.GetUnlocked(city);
		                if (!hasTimeLimit && !EnableAllPowerUps) {
		                        newPowerUps.Remove(PowerUpType.FrozenTime);
		                        newPowerUps.Remove(PowerUpType.ExtraTime);
		                }
		                if (deliverStoneGoal <= 0 && !EnableAllPowerUps) {
		                        newPowerUps.Remove(PowerUpType.SonicWave);
		                        newPowerUps.Remove(PowerUpType.Waterfall);
		                }
		                if (board.NumArmoredTiles() <= 0 && !EnableAllPowerUps) {
		                        newPowerUps.Remove(PowerUpType.Earthquake);
		                }
		                if (board.GetTurnsLeft() <= 0) {
		                        newPowerUps.Remove(PowerUpType.BombFreeze);
		                }
		                bool haveCloudTiles = board.NumBlockedCells((int)Colors.Cloud) > 0;
		                bool haveSandTiles = board.NumBlockedCells((int)Colors.Sand) > 0;
		                bool haveIceCubes = board.HaveIceCubes(countIceCubesAsTiles: true);
		                bool haveFreezeBomb = board.HaveFreezeBomb();
		                if (!haveCloudTiles && !haveSandTiles && !EnableAllPowerUps) {
		                        newPowerUps.Remove(PowerUpType.Cloud);
		                }
		                if (!haveSandTiles && !EnableAllPowerUps) {
		                        newPowerUps.Remove(PowerUpType.Oasis);
		                }
		                if (!haveIceCubes && !haveFreezeBomb && !EnableAllPowerUps) {
		                        newPowerUps.Remove(PowerUpType.Sunshine);
		                }

		                if (freePowerUp != null) {
		                        newPowerUps.Clear();
		                        newPowerUps.Add(freePowerUp.Value);
		                }

		                availablePowerUps.Clear();
		                availablePowerUps.AddRange(newPowerUps);

		                if (city != City.LasVegas) {
		                        // skip presentation for available power ups
		                        foreach (PowerUpType powerUp in availablePowerUps) {
		                                if (powerUp == PowerUpType.Waterfall) {
		                                        The.Progress.SydneySkipWaterfallPresentation = true;
		                                }
		                                if (powerUp == PowerUpType.Shuffle) {
		                                        The.Progress.SydneySkipShufflePresentation = true;
		                                }
		                                if (powerUp == PowerUpType.BombFreeze) {
		                                        The.Progress.SydneySkipBombFreezePresentation = true;
		                                }
		                                if (powerUp == PowerUpType.Earthquake) {
		                                        The.Progress.SydneySkipEarthquakePresentation = true;
		                                }
		                                if (powerUp == PowerUpType.ExtraTime) {
		                                        The.Progress.SydneySkipExtraTimePresentation = true;
		                                }
		                                if (powerUp == PowerUpType.Wind) {
		                                        The.Progress.SydneySkipWindPresentation = true;
		                                }
		                        }
		                }

		                if (city != City.LasVegas && city != City.Tokyo) {
		                        // skip presentation for available power ups
		                        foreach (PowerUpType powerUp in availablePowerUps) {
		                                if (powerUp == PowerUpType.Cloud) {
		                                        The.Progress.TokyoSkipCloudPresentation = true;
		                                }
		                                if (powerUp == PowerUpType.Oasis) {
		                                        The.Progress.TokyoSkipOasisPresentation = true;
		                                }
		                        }
		                }
		        }

		        cheatsPanel = new CheatsPanel(Root["CheatsGroup"], cheatsPanelHighlight, board, LevelPlaySummary);

		        powerUpGroup = Root["BonusGroup"];

		        int numPowerUps = availablePowerUps.Count;

		        bool l = false;
		        bool moreThanSevenPowerUps = numPowerUps > 10;

		        ////////////////
		        //screen ratio//
		        ////////////////

		        float screenRatio = Mathf.Max(The.Window.ClientSize.Width, The.Window.ClientSize.Height) / Mathf.Min(The.Window.ClientSize.Width, The.Window.ClientSize.Height);

		        if (float.IsInfinity(screenRatio) || float.IsInfinity(screenRatio)) {
		                screenRatio = 1.5f;
		        }
		        wideBonusPanel = (l && (screenRatio > 1.775f || Mathf.Abs(screenRatio - 1.775f) <= 1e-06f));

		        if (wideBonusPanel) {
		                wideBonusPanelOffsetFactor = Mathf.Clamp(screenRatio - 1.775f + 1, 1, 1.5f);
		        }

		        if (wideBonusPanel) {
		                powerUpGroup.RunAnimation("OnWidescreen");
		        } else if (moreThanSevenPowerUps) {
		                powerUpGroup.RunAnimation("MoreThanSeven");
		        } else if (numPowerUps > 0) {
		                powerUpGroup.RunAnimation("On");
		        } else {
		                powerUpGroup.RunAnimation("Off");
		        }

		        powerUpButtons = new Widget[numPowerUps];

		        if (buttonsContainer != null) {
		                buttonsContainer.Nodes.Clear();
		        }

		        buttonsContainer = wideBonusPanel ? Root["ButtonsContainerRotationWideScreen/ButtonsContainer"] : Root["ButtonsContainerRotation/ButtonsContainer"];

		        for (int i = 0; i < numPowerUps; i++) {
		                powerUpButtons[i] = powerUpButtonTemplate.DeepCloneFast() as Widget;
		                buttonsContainer.AddNode(powerUpButtons[i]);
		                powerUpButtons[i].Visible = true;
		        }

		        OrientationChanged();

		        UpdatePowerUpPage();

		        Root["ExtraMovesGroup"].RunAnimation("Hidden");
		        extraMovesPanelVisible = false;
		        Root["BtnExtraMovesBonus"].Clicked = () => {
		                if (The.Progress.PowerUpExtraMovesCount > 0) {
		                        turnLimit += The.Config.ExtraMovesPowerUpGain;
		                        ResetFinalPowerUp();
		                        LimitsGroup["AddFX"].RunAnimation("Start");
		                        The.SoundManager.PlaySound("+5Moves", null, 0, 50);
		                        The.Progress.PowerUpExtraMovesCount--;

		                        extraMovesPanelVisible = false;
		                        Root["ExtraMovesGroup"].RunAnimation("Hide");

		                        AddUsedPowerUpToStatistics("extra_moves");

		                        The.ApplicationData.Save();
		                } else {
		                        HidePowerUpHelper(true, true);

		                        PowerUps.ShowPurchaseDialog(city, PowerUpType.ExtraMoves, (quantity, price) => {
		                                The.Progress.PowerUpExtraMovesCount += quantity;
		                                The.ApplicationData.Save();
		                                SetupExtraMovesPanel();
		                                KontagentPowerUpPurchaseEvent(PowerUps.GetKontagentName(PowerUpType.ExtraMoves), quantity, price);
		                                DataTracking.FireEventBuyPowerup(price, PowerUps.GetKontagentName(PowerUpType.ExtraMoves), quantity, "level", city, LevelTitle, Tier >= 0 ? Tier + 1 : 0);
		                        }, allowMinimalCoinPacks: The.Config.AllowMinimalCoinPackInContextSensitiveIAPsOnGameScreen != 0);
		                }
		        };

		        Root["ExtraTimeGroup"].RunAnimation("Hidden");
		        extraTimePanelVisible = false;
		        Root["BtnExtraTimeBonus"].Clicked = () => {
		                if (The.Progress.PowerUpExtraTimeCount > 0) {
		                        AddExtraTime(The.Config.ExtraTimePowerUpGain);

		                        LimitsGroup["AddFX"].RunAnimation("Start");
		                        The.SoundManager.PlaySound("+5Moves", null, 0, 50);
		                        The.Progress.PowerUpExtraTimeCount--;

		                        extraTimePanelVisible = false;
		                        Root["ExtraTimeGroup"].RunAnimation("Hide");

		                        AddUsedPowerUpToStatistics("extra_time");

		                        The.ApplicationData.Save();
		                } else {
		                        HidePowerUpHelper(true, true);

		                        PowerUps.ShowPurchaseDialog(city, PowerUpType.ExtraTime, (quantity, price) => {
		                                The.Progress.PowerUpExtraTimeCount += quantity;
		                                The.ApplicationData.Save();
		                                SetupExtraMovesPanel();
		                                KontagentPowerUpPurchaseEvent(PowerUps.GetKontagentName(PowerUpType.ExtraTime), quantity, price);
		                                DataTracking.FireEventBuyPowerup(price, PowerUps.GetKontagentName(PowerUpType.ExtraTime), quantity, "level", city, LevelTitle, Tier >= 0 ? Tier + 1 : 0);
		                        }, allowMinimalCoinPacks: The.Config.AllowMinimalCoinPackInContextSensitiveIAPsOnGameScreen != 0);
		                }
		        };

		        string goalTextOverride = !string.IsNullOrEmpty(info.goalTextOverride)
		                ? info.goalTextOverride
		                : city.UsingNewLVLRotation() && soIndex != -1
		                ? city.GetSOConfigs()[soIndex].GoalText
		                : null;

		        goalsPanelFiller = new GoalsPanelFiller(info, board, clearTilesGoal > 0, deliverStoneGoal, clearWallsGoal, matchAroundGoal, hiddenObjectGoal,
		                GetSciScore, GetArtScore, GetTechScore, goalTextOverride);

		        ShowInitialScreens(showGoals);

		        board.OnMulticombo = comboCointer => {
		                multicomboHandled = false;
		                multicomboCounter = comboCointer;

		                if (Bot.MadeRealTurn) {
		                        LevelPlaySummary.Combo += multicomboCounter;
		                }

		                int biggestCombo = Math.Max(comboCointer, The.Progress.BiggestCombo);
		                if (The.Progress.BiggestCombo != biggestCombo) {
		                        The.Progress.BiggestCombo = biggestCombo;
		                        The.ApplicationData.Save();
		                }

		        };

		        Root["IconMoves"].Visible = turnLimit > 0 || (!hasTimeLimit && !hasFreeTimeBonus);
		        Root["IconTime"].Visible = hasTimeLimit | hasFreeTimeBonus;
		        Root["Alarm"].RunAnimation("Start");

		        if (prevBoard == null || intro) {
		                Root.Updating += Update;
		        }

		        RefreshLevelHelperDebugInfo();

		        Widget powerUpHelper = Root.TryFind<Widget>("PowerUpHelper");
		        if (powerUpHelper != null) {
		                powerUpHelper["CellOrigin"].Visible = false;
		                ((IText)powerUpHelper["RewardDescriptionPortrait/Text"]).OverflowMode = TextOverflowMode.Ellipsis;
		                ((IText)powerUpHelper["RewardDescriptionLandscape/Text"]).OverflowMode = TextOverflowMode.Ellipsis;
		        }

		        Widget goalHelper = Root.TryFind<Widget>("GoalHelper");
		        if (goalHelper != null) {
		                goalHelper["CellOrigin"].Visible = false;
		        }
		}
	}
}
