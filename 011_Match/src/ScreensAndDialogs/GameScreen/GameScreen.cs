/*
 * Suggests a power-up to the player and ends the level. It also holds small board-effect handlers,
 * goal logging and debug cheats. Each frame UpdateFinalPowerUpHelper counts up finalPowerUpTimer.
 * After finalPowerUpHighlightDelay it fills finalPowerUp and finalPowerUpCells by one of three
 * routes, a legacy search, a PowerUpHighlightThread polled over several frames, or
 * TryGetPowerUpHighlight. It then reports the pick and calls HighlightPowerUpButton, which calls
 * HighlightCell. ResetFinalPowerUp clears that state so a new search can start. Win and
 * ShowLoseBar settle lives and restore the stashed streak levels, then show the result dialog, and
 * CallLevelComplete runs when it closes.
 */
using Lime;
using Match.Analytics.Types;
using Match.BoardItems;
using Match.CIAP;
using Match.GameScreenHighlights;
using Match.Overlay.Modes;
using Match.Testing;
using Match.Tutorial;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using static Match.GameScreenHighlights.BoardModel;

namespace Match.ScreensAndDialogs.GameScreen
{
    public abstract partial class GameScreen : AsyncDialog
    {
        /// <summary>
        /// Invoked with the suggested power-up and its cell groups each time
        /// UpdateFinalPowerUpHelper gets a successful pick.
        /// </summary>
        public Action<PowerUpHighlightParams> PowerUpHighlighted;
        /// <summary>
        /// Created on the first HighlightCell call by cloning the BonusGroup/CellHighlight template
        /// under PowerUpHelper, then reused and only re-animated after that.
        /// </summary>
        private Widget cellHighlight;
        /// <summary>
        /// Static, so it outlives this screen. It is set here only when a simplifying Stripes
        /// suggestion is shown, at the same moment the stripes-highlight events are told.
        /// </summary>
        public static bool WasStripesHighlightShown;
        /// <summary>
        /// Copied from finalPowerUp at the start of every ResetFinalPowerUp, before the current
        /// pick is cleared.
        /// </summary>
        private PowerUpType? lastFinalPowerUp;
        private List<IntVector2[]> lastFinalPowerUpCells;
        private PowerUpType? lastAppliedPowerUp;
        private bool? lastAppliedPowerUpWasSimplifying;
        private IntVector2? lastAppliedPowerUpPosition;
        /// <summary>
        /// Set only by the background-thread route, together with lastAppliedPowerUpWasSimplifying,
        /// when that route reports a board string.
        /// </summary>
        private string lastBoardString;
        /// <summary>
        /// The current suggestion, where null means none. While it is set, every timer cycle
        /// highlights it again without running a new search.
        /// </summary>
        public PowerUpType? finalPowerUp;
        public PowerUpDirection? finalPowerUpDirection;
        /// <summary>
        /// Cell-position groups, one per highlight stage. HighlightCell reads only the first
        /// position of the group at highlightStage.
        /// </summary>
        public List<IntVector2[]> finalPowerUpCells;
        /// <summary>
        /// Index into finalPowerUpCells. It is reset to 0 on every successful pick.
        /// </summary>
        private int highlightStage;
        /// <summary>
        /// While true, no new search runs and the "show" analytics event is not fired again. Only
        /// ResetFinalPowerUp sets it back to false.
        /// </summary>
        public bool finalPowerUpChecked;
        /// <summary>
        /// Compared against finalPowerUpHighlightDelay. It is reset to 0 after each finished check
        /// cycle, and jumped straight to the delay when a freeze-time hint is found.
        /// </summary>
        private float finalPowerUpTimer;
        /// <summary>
        /// Built at most once per reset cycle. While IsWorking reports true, the update returns
        /// early each frame so the result is polled again.
        /// </summary>
        private PowerUpHighlightThread powerUpHighlightThread;
        public static bool ShouldCrashOnThreadOnNextHighlight;
        public static bool ShouldBoardModelCrashOnNextHighlight;
        public bool goalHelperShown;
        protected GoalType goalHelperGoalType;
        private List<SpawnableBonus> spawnablePreLevelBonuses;
        private List<SpawnableBonus> spawnableBackpackBonuses;
        private bool shouldSpawnVerticalLineBomb;
        public int walkersCollected;
        private Widget flyingWalkerProto;
        public static bool EnableAllPowerUps;
        protected City city;
        public bool SurpriseReward;
        protected Frame boardContainer;
        public PlayBoard Board;
        private PlayBoard preloadedBoard;
        public ISprite Background;
        private bool showGoals;
        private int clearTilesGoal;
        private int spreadCarpetGoal;
        protected int deliverStoneGoal;
        private int clearWallsGoal;
        private int wallStages;
        private int totalWallStages;
        private int matchAroundGoal;
        private int hiddenObjectGoal;
        protected bool hasTimeLimit;
        private bool forceCheatWin;
        private bool forceCheatWinFast;
        private bool forceCheatWinFastWithResources;
        private bool forceCheatLose;
        protected LevelInfo[] infos;
        protected int curInfoIndex;
        private Widget limitsTimeText;
        private Widget limitsTime;
        private Widget limitsMovesText;
        private Widget limitsMoves;
        private Widget unlimitMoves;
        public float timeLimit;
        private float elapsedTime;
        private int extraTime;
        private int totalTimeFrozen;
        private float visibleTimeLimit;
        private Widget alarmGroup;
        private Widget flyingAnimsContainer;
        private Widget flyingTechProto;
        private Widget flyingSciProto;
        private Widget flyingArtProto;
        private Widget flyingMarbleProto;
        private Widget flyingTimeProto;
        private Widget flyingSurpriseRewardProtoIn;
        private Widget flyingSurpriseRewardProtoOut;
        private Widget flyingCornerstoneProto;
        private Widget flyingHiddenObjectProto;
        private Widget flyingDecorativeItemProto;
        private Widget flyingDecorativeLiteItemProto;
        private Widget flyingWrappedCandyProto;
        private Widget flyingTicketManiaItemProto;
        private Widget flyingTournamentScore;
        private Widget flyingTeamTournamentScore;
        private Widget flyingGeneratorScorePortrait;
        private Widget flyingGeneratorScoreLandscape;
        private Widget powerUpButtonTemplate;
        protected Scoremeter scoremeter;
        private int[] costFromLevel;
        protected int finishTurns;
        private int finishTurnsInitial;
        protected bool displayFinishTurns;
        private float timer;
        private int displayScore;
        private int displayArtScore;
        private int displayTechScore;
        private int displaySciScore;
        public int droppedStones;
        public int collectedHiddenObjects;
        public int collectedGeneratorItems;
        private float displayScoreUpdateTimer;
        public int previousAttempts;
        private bool hasntBeatenYet;
        private int turnLimit;
        private bool extraMovesPanelVisible;
        private bool extraTimePanelVisible;
        private bool shovelIndicatorActive;
        public int CascadeEventScores;
        private Widget extraAnimation;
        private Widget extraAnimationHighlight;
        private bool extraAnimationFinalPlayed;
        private int extraAnimationStages;
        private int currentExtraAnimationStage;
        private int lastBoardExtraAnimationStage;
        private Widget LimitsGroup;
        private int currentPowerUpPage;
        private Widget powerUpGroup;
        protected Widget[] powerUpButtons;
        private Animation[] powerUpDefaultAnimations;
        private Dictionary<PowerUpType, Widget> powerUpTypeToButton;
        private bool hasRes;
        private bool showingInitialization;
        public bool BonusLevel;
        private float lastTimeTimeReminderShown;
        private float timeReminderNotificationDuration;
        private Widget okGroup;
        private bool setAsPending;
        /// <summary>
        /// Tag string shared by code that marks items flying to the goals panel.
        /// </summary>
        protected const string itemFlyingToGoalTag = "ItemFlyingToGoalTag";
        public bool EoCTournamentLevel;
        private bool isTournamentDialogOpened;
        private int difficulty;
        private bool tutorialLevelPresented;
        private const int pupHelperFlyingAnimLayer = 17;
        private const int pupHelperBoardLayer = 16;
        protected Match.Tutorial.InGameTutorial inGameTutorial;
        protected GoalsPanelFiller goalsPanelFiller;
        private bool takeLifeOnExit;
        /// <summary>
        /// When set, Win refunds one life (up to the maximum) and ShowLoseBar does not take
        /// another.
        /// </summary>
        private bool lifeTaken;
        private bool extraMovesVideoWatched;
        private BoosterType? rewardedVideoBooster;
        public bool StarTaken;
        private float shakeTimer;
        private float shakeAmplitude;
        private float shakeOfstLeft;
        private float shakeOfsRight;
        private bool shakeOfsResetLeft;
        private int numTimeFlyingAnims;
        /// <summary>
        /// SlowDownEffect sets this to 1.0 whenever a chain reaction happens during turn
        /// processing.
        /// </summary>
        private float slowDownEffectFraction;
        private int numItemsAtSloMoStart;
        private CheatsPanel cheatsPanel;
        private Widget cheatsPanelHighlight;
        /// <summary>
        /// Non-null only while a stashed copy is waiting. RestoreEverestOrReefLevels writes it back
        /// and nulls it.
        /// </summary>
        private List<LevelStats> everestOrReefLevelsCopy;
        private int reefBranchCopy;
        public PowerUpType? freePowerUp;
        private TimeFrozenType timeFrozen;
        private float timeFrozenSecondsLeft;
        public LevelIdentity LevelIdentity;
        private float convertTurnsPeriod;
        private bool isStuck;
        private bool mustAbort;
        private int numShuffles;
        /// <summary>
        /// Set by explosion handlers: 5 for a big explosion, 3 for a flash bomb.
        /// </summary>
        private float targetShakeAmplitude;
        private Widget bonusTip;
        private Widget bonusTipAttachment;
        private bool losingBecauseOfTimeBombs;
        public bool isLosing;
        private bool isBoardHidden;
        private float blockVoiceTimer;
        private bool inExitConfirmation;
        private bool exitConfirmed;
        public bool RewardVideoWatched;
        /// <summary>
        /// A negative value makes the level-helper debug panel show "Item ratio: OFF".
        /// </summary>
        private int mainMarblesWeight;
        private int otherMarblesWeight;
        /// <summary>
        /// A negative value makes the debug panel show "Trash period factor: OFF".
        /// </summary>
        private float trashPeriodFactor;
        private bool wideBonusPanel;
        private float wideBonusPanelOffsetFactor;
        public int PreviousTopScore;
        private int[] wallsRemainingHits;
        private Sound stopwatchSound;
        protected bool isContainsBingoGift;
        private TutorialScene bingoTutorial;
        protected bool levelPlaySummaryCollected;
        private bool levelPlaySummarySaved;
        protected InGameMenuControl inGameMenuControl;
        public LevelCompleteHandler BeforeLevelComplete;
        public AddLivesRefillStatsDelegate AddLivesRefillStats;
        public LevelCompleteHandler LevelComplete;
        public bool SurpriseRewardCompleted;
        public bool SuppressLosing;
        public int Tier;
        public string LevelTitle;
        private static bool colorBlockerBombHelperEnabled;
        private bool hasAdjustedDifficulty;
        private bool haveBlockerBombs;
        private int prevBlockerBombs;
        private int prevBlockerBombsDestroyed;
        /// <summary>
        /// Volume that Win slides the Effects channel back to when a cascade skip was requested.
        /// </summary>
        private float preCascadeVolume;
        public bool ExtraLivesWasActive;
        public CIAPPopup CiapPopup;
        private bool initOrientationChangedCalled;
        private EventIconGroup eventIconGroup;
        private int multicomboCounter;
        private Widget buttonsContainer;
        private Vector2 defaultBoardPosition;
        private Widget powerUpActivationGfx;
        private Node specialWallVisual;
        public string CustomSOAnim;
        protected Widget fingerUpAni;
        protected Widget fingerDownAni;
        private bool communityGoalIsActiveAtStart;
        public bool LaunchedFromEditor;
        public bool BackpackEnabled;
        private Widget skipFinalCascadeGroup;
        private Widget skipFinalCascadeButton;
        /// <summary>
        /// Win clears this flag, unhooks UpdateRootOnSkipCascade from Root.Updating and restores
        /// the effects volume.
        /// </summary>
        private bool skipFinalCascadeRequested;
        private bool skipFinalCascadeWasRequested;
        private bool screenTappedOnCascade;
        /// <summary>
        /// Win stops this timer and drops it, so no auto-show can fire after the level is won.
        /// </summary>
        private Stopwatch skipFinalCascadeAutoshowTimer;
        public int CornerstoneNum;
        private int savedBoardTurnsMade;
        protected bool finalCascadeExpanded;
        public bool Testing;
        public bool PreventLoggerInjection;
        private UpdateBehaviourNode gameScreenUpdateBehaviourNode;
        /// <summary>
        /// Task list that the win bar coroutine is added to.
        /// </summary>
        private TaskList uiTasks;
        private UpdateBehaviourNode gameScreenUpdateBehaviorNode;
        private static DialogAssetLoader rootLoader;
        private static NodeAssetLoader<Frame> boardLoader;
        private static DialogAssetLoader levelGoalsLoader;
        private NodeAssetLoader<Frame> savedBoardLoader;
        private bool willBeReinitialized;
        /// <summary>
        /// Asset path of this screen's scene.
        /// </summary>
        public const string Path = "Shell/GameScreenNew";
        private UIKit.UIView coverView;
        protected Vector2 goalsHelperPosFixup;
        protected Vector2 goalsHelperSizeFixup;
        private Vector2 boosterHelperPosFixup;
        private Vector2 boosterHelperSizeFixup;
        private Vector2 boosterPanelPosFixup;
        private bool extraAnimationHighlighted;
        private bool alternativeSound_Great;
        private bool alternativeSound_Monumental;
        private bool alternativeSound_Awesome;
        private bool alternativeSound_Amazing;
        private bool alternativeSound_NiceGoing;
        private bool alternativeMessage_GoodJob;
        private bool alternative_Fallback;
        private Task goalHelperReHighlightMasksTask;
        protected bool powerUpHelperShown;
        private Widget UIRightBottomGroupRotation;
        private Task powerUpHelperReHighlightMasksTask;
        private bool powerUpHelperHighlightEnabled;
        private Widget directionTemplate;
        private float freezeTimeForFrozenTimeBoosterAnimation;
        private Sound currentVoice;
        private PowerUpType prevPowerUp;
        private bool endOfLimits;
        private Action ShowEndOfLimits;
        protected float totalTimeOnBoard;
        private const string EndOfLimitsDialogShowTag = "EndOfLimitsDialogShowTag";
        private Vector2 longTapPosition;
        private float longTapTimer;
        private DateTime ciapPurchasedTimeout;
        private PowerUpType ciapPurchasedPowerUpType;

        /// <summary>
        /// Returns true only when a matching button was found and put into its "WarningLoop"
        /// animation, after which the board cell is also highlighted. Returns false while a
        /// power-up mode is active, when board speed is 0, or when the type is not among
        /// availablePowerUps.
        /// </summary>
        private bool HighlightPowerUpButton(PowerUpType type)
        {
            // Resets this type's button and hides the cell overlay first, so a refused highlight
            // leaves nothing lit from before.
            StopPowerUpButtonHighlight(type);
            if (Board.PowerUpMode != null || Board.Speed == 0 || !availablePowerUps.Contains(type))
                return false;

            var typeString = type.ToString();
            // A button is identified by its BoosterTypeAni's current animation name, which must
            // equal the enum name. Only the first such button is used, and if no button carries
            // that name the call fails.
            var button = powerUpButtons.Where(b => b.Find<Node>("BoosterTypeAni").CurrentAnimation == typeString).FirstOrDefault();
            if (button == null)
                return false;

            var anim = button.Find<Node>("BoosterType");
            anim.RunAnimation("WarningLoop");
            HighlightCell();
            return true;
        }

        /// <summary>
        /// With a type, only the first button whose animation name matches is reset to "Def", and
        /// nothing happens if none matches. With null, every button is reset. In both cases the
        /// cell overlay is hidden.
        /// </summary>
        private void StopPowerUpButtonHighlight(PowerUpType? powerUp = null)
        {
            if (powerUp != null)
            {
                var typeString = powerUp.ToString();
                var button = powerUpButtons.Where(b => b.Find<Node>("BoosterTypeAni").CurrentAnimation == typeString).FirstOrDefault();
                button?.Find<Node>("BoosterType").RunAnimation("Def");
            }
            else
            {
                foreach (var button in powerUpButtons)
                {
                    var anim = button.Find<Node>("BoosterType");
                    anim.RunAnimation("Def");
                }
            }
            StopCellHighlight();
        }

        /// <summary>
        /// Moves the shared overlay to the first cell of the current highlight stage and plays
        /// "Start".
        /// </summary>
        private void HighlightCell()
        {
            if(cellHighlight == null)
            {
                cellHighlight = Root.Find("BonusGroup/CellHighlight").DeepCloneFast() as Widget;
                cellHighlight.Unlink();
                cellHighlight.PushToNode(Root.Find("PowerUpHelper"));
                cellHighlight.Visible = true;
            }
            // With no cell groups, a stage past the end, or an empty group, the overlay is created
            // but not moved or restarted.
            if (finalPowerUpCells == null || finalPowerUpCells.Count == 0 || highlightStage >= finalPowerUpCells.Count)
                return;

            if (finalPowerUpCells[highlightStage].Length == 0)
            {
                return;
            }
            var cell = Board.GetCell(finalPowerUpCells[highlightStage][0]);
            // In a match-around item, the overlay moves to the first member cell that still has
            // its vertical or horizontal side unbroken. If every side is broken, the original cell
            // is kept.
            if (cell.IsMatchAround)
            {
                foreach (var i in cell.MatchAroundItem.Cells())
                {
                    var c = Board.GetCell(i);
                    if (!c.MatchAroundVertBroken || !c.MatchAroundHorzBroken)
                    {
                        cell = c;
                        break;
                    }
                }
            }
            var pos = BoardCellPos(cell.Position);
            // On notched devices the position is shifted by Toolbox.NotchOffset: up in portrait,
            // left in landscape. For example, (200, 300) in portrait becomes (200, 300 −
            // NotchOffset).
            if (Toolbox.IsIPhoneX() || Toolbox.IsIPhone14())
            {
                if(The.Application.IsPortraitOrientation)
                    pos = new Vector2(pos.X, pos.Y - Toolbox.NotchOffset);
                else
                    pos = new Vector2(pos.X - Toolbox.NotchOffset, pos.Y);
            }

            cellHighlight.Position = pos;
            cellHighlight.RunAnimation("Start");
        }

        /// <summary>
        /// Does nothing before the overlay exists. Otherwise it only plays "Hidden" and keeps the
        /// widget for reuse.
        /// </summary>
        private void StopCellHighlight()
        {
            if (cellHighlight == null)
                return;

            cellHighlight.RunAnimation("Hidden");
        }

        /// <summary>
        /// Any nonzero config value turns the helper on.
        /// </summary>
        private bool FinalPowerUpHelperEnabled => The.Config.PowerUpHelperEnabled != 0;

        private bool NewHighlightsEnabled => The.Config.NewHighlightsEnabled;

        /// <summary>
        /// Clears the current suggestion and its highlight so the next timer cycle searches again.
        /// </summary>
        private void ResetFinalPowerUp()
        {
            lastFinalPowerUp = finalPowerUp;
            lastFinalPowerUpCells = finalPowerUpCells;
            if (finalPowerUp != null)
            {
                // Keeps a FrozenTime hint in place on a timed level while the freeze is neither
                // permanent nor eternal, timeLimit is at or below the config's
                // FrozenTimeSecondsLeft, and the level is not in a won state. In that case the
                // thread, the debug lists and finalPowerUpChecked are all left untouched.
                if (hasTimeLimit && finalPowerUp == PowerUpType.FrozenTime && timeFrozen != TimeFrozenType.Permanent && timeFrozen != TimeFrozenType.EternalFreeze
                    && timeLimit <= powerUpHighlightConfig.FrozenTimeSecondsLeft && state != State.Won && state != State.WonConvertTurnsOrTime && state != State.WonFinishPowerUps)
                {
                    return;
                }
                StopPowerUpButtonHighlight(finalPowerUp);
                finalPowerUp = null;
                finalPowerUpCells = null;
                finalPowerUpTimer = 0;
                finalPowerUpDirection = null;
            }
            // With new highlights, the idle count restarts after every reset even when nothing was
            // suggested.
            if(NewHighlightsEnabled)
            {
                finalPowerUpTimer = 0;
            }
            // Drops the thread reference so the next check cycle builds a fresh one against the
            // current board.
            powerUpHighlightThread = null;
            Board.DebugHighlightMatchesList = null;
            Board.DebugHighlightMatchesGroup = 0;
            // Lets the next timer cycle run a new search.
            finalPowerUpChecked = false;
        }

        private void FirePowerupHelperEvent(PowerUpType powerup, string action, string packShortId = "")
        {
            // The local value shadows the difficulty field: Tier + 1 on the main branch (soIndex
            // == -1) and 1 elsewhere, so Tier 2 on the main branch reports 3.
            int difficulty = soIndex == -1 ? Tier + 1 : 1;

            DataTracking.FireEvent("powerup_highlight", PowerUps.GetDataTrackingName(powerup), packShortId, action, MetricWeight.Information,
                new DataTracking.StandardStats(), new DataTracking.LocationStats(city, LevelTitle, difficulty, info.difficulty, soIndex == -1 ? "main" : "secondary", 
                DataTracking.LocationStats.GetReason(info, difficulty),
                previousAttempts, SurpriseReward, info.blockerBombCapacity > 0, info.Hash, GetCurrentLevelHelper()),
                new DataTracking.EventStats(), new DataTracking.UserStats(), new DataTracking.ABTestStats(), new DataTracking.BalanceStats(), new DataTracking.FlagStats());
        }

        /// <summary>
        /// Per-frame driver of the power-up helper. It needs a completed check cycle before it
        /// gives up on a search, and ResetFinalPowerUp before it searches again.
        /// </summary>
        private void UpdateFinalPowerUpHelper(float delta)
        {
            // With new highlights, time counts only while the board is static by both checks, the
            // state is Idle and nothing is flying. Otherwise all frame time counts.
            if (NewHighlightsEnabled)
                finalPowerUpTimer += Board.IsFieldStatic() && Board.IsFieldStatic2() && state == State.Idle && !flyingAnimsContainer.Nodes.Any() ? delta : 0;
            else
                finalPowerUpTimer += delta;

            if (finalPowerUp == null && hasTimeLimit && timeFrozen == TimeFrozenType.None)
            {
                // A freeze-time hint is tried on timed, unfrozen levels with the new behaviour
                // flag on. When new highlights are enabled, it is also limited to non-longboard
                // boards or the last longboard area.
                if ((!The.Config.NewHighlightsEnabled || (The.Config.NewHighlightsEnabled && (!Board.IsLongboard || Board.IsOnLastLongboardArea())))
                    && The.Config.NewBehaviourForPowerUpHelperEnabled != 0)
                {
                    if (TryHighlightFreezeTime(out finalPowerUp))
                    {
                        // Jumping the timer to the delay makes the block below show this hint in
                        // the same call.
                        finalPowerUpTimer = finalPowerUpHighlightDelay;
                        finalPowerUpChecked = false;
                    }
                }
            }

            if (finalPowerUpTimer >= finalPowerUpHighlightDelay)
            {
                BoardModel boardModel = null;
                BoardConfig boardConfig = null;

                // With the QA model-highlight overlay open, all match solutions are listed for
                // drawing once per check cycle. The model and config built here are reused below.
                if (Toolbox.QAEnvironment() && The.Application.DebugOverlayManager.CurrentMode is GameScreenModelHighlights && !finalPowerUpChecked)
                {
                    boardConfig = new BoardConfig();
                    boardModel = new BoardModel(boardConfig, Board, costFromLevel, GetResourceLevelByGoalType);
                    var matchSolutions = boardModel.FindMatchSolutions(true);
                    Board.DebugHighlightMatchesList = matchSolutions.SelectMany(kvp => kvp.Value).ToList();
                    Board.DebugHighlightMatchesGroup = 0;
                }

                // The background search runs only on untimed levels after the first turn (or under
                // tests or the editor). It is skipped when the walker goal is incomplete, or when
                // the fall direction is modified while the cornerstone goal is incomplete.
                if (NewHighlightsEnabled 
                    && !hasTimeLimit
                    && powerUpHighlightThread == null 
                    && (Board.AtLeastOneTurnMade || IsMatch3TestingRunning || LaunchedFromEditor) 
                    && (!Board.HaveModifiedFallDirection || !IncompleteGoals.Contains(GoalType.Cornerstone)) 
                    && !IncompleteGoals.Contains(GoalType.Walker))
                {
                    if (boardConfig == null)
                    {
                        boardConfig = new BoardConfig();
                    }

                    if (boardModel == null)
                    {
                        boardModel = new BoardModel(boardConfig, Board, costFromLevel, GetResourceLevelByGoalType);
                    }

                    // The goal collections are copied for the thread. The remaining score is
                    // clamped at 0, so a goal of 5000 with a score of 6200 passes 0.
                    powerUpHighlightThread = new PowerUpHighlightThread(newPowerUpHighlightConfig, simplifyingPowerUpHighlightConfig, availablePowerUps, goalIncomplete.ToList(),
                        goalScores.ToDictionary(kvp => kvp.Key, kvp => kvp.Value), Mathf.Clamp((float)(info.scoreGoal - Board.Score), 0, float.PositiveInfinity), Board, boardModel, boardConfig, GetTurnsLeft(), GetNewPowerUpHighlightInfos(),
                        GetSimplifyingBoardHighlights());
                }

                string boardString = null;
                bool? wasSimplifying = null;
                // Starts as true when a suggestion already exists, so a standing pick is
                // re-announced and re-highlighted every cycle without another search.
                bool workerSucceeded = finalPowerUp != null;
                if (finalPowerUp == null && !finalPowerUpChecked)
                {
                    // Legacy route: a single-goal search first, falling back to a search across
                    // all goals. Neither of these gives a direction.
                    if (The.Config.NewBehaviourForPowerUpHelperEnabled == 0)
                    {
                        workerSucceeded = TryGetFinalPowerUp(out this.finalPowerUpCells, out this.finalPowerUp) || TryGetFinalPowerUpForAllGoals(out this.finalPowerUpCells, out this.finalPowerUp);
                    }
                    else if(NewHighlightsEnabled)
                    {
                        // Without a thread this counts as no result. Only this route fills
                        // boardString and wasSimplifying.
                        workerSucceeded = powerUpHighlightThread?.TryGetPowerUpHighlights(this.IsMatch3TestingRunning, out this.finalPowerUpCells, out this.finalPowerUp, out this.finalPowerUpDirection, out boardString, out wasSimplifying) ?? false;
                    }
                    else
                    {
                        workerSucceeded = TryGetPowerUpHighlight(out this.finalPowerUpCells, out this.finalPowerUp, out this.finalPowerUpDirection);
                    }
                }

                if (workerSucceeded)
                {
                    // A new or repeated pick always starts highlighting from its first cell group.
                    highlightStage = 0;
                    if (boardString != null)
                    {
                        lastBoardString = boardString;
                        lastAppliedPowerUpWasSimplifying = wasSimplifying;
                    }

                    PowerUpHighlighted?.Invoke(new PowerUpHighlightParams(finalPowerUp.Value, finalPowerUpCells));

                    // The analytics "show" event fires only in the first cycle after a reset, not
                    // on the repeats.
                    if (!finalPowerUpChecked)
                        FirePowerupHelperEvent(finalPowerUp.Value, "show");

                    if (finalPowerUp == PowerUpType.Stripes && wasSimplifying != null && wasSimplifying.Value)
                    {
                        WasStripesHighlightShown = true;
                        foreach (var ev in The.EventManager.Events.OfType<IStripesHighlightEvent>())
                        {
                            ev.SetGameScreenStripesHighlightShown(true);
                        }
                    }
                    HighlightPowerUpButton(finalPowerUp.Value);
                }

                // While the thread is still busy, the timer and flag stay as they are, so this
                // block runs again next frame and polls the thread again.
                if (powerUpHighlightThread?.IsWorking() ?? false)
                    return;

                // Closes the cycle. No new search runs until ResetFinalPowerUp, and a standing
                // pick is re-highlighted after each further delay.
                finalPowerUpTimer = 0;
                finalPowerUpChecked = true;
            }

        }

        private bool hasAdWatchedOnStartLevel;
        /// <summary>
        /// Shared across FreezeCellDuration calls from one freeze effect. It counts the bombs still
        /// to be extended.
        /// </summary>
        private AddTurnsScope freezeTurns;

        /// <summary>
        /// Ends the level as won: skip-cascade speed and volume are restored, the streak levels put back, a life
        /// taken at the start refunded, and the win bar shown.
        /// </summary>
        protected void Win()
        {
            // Stops any pending auto-show of the skip-cascade button.
            skipFinalCascadeAutoshowTimer?.Stop();
            skipFinalCascadeAutoshowTimer = null;
            if (skipFinalCascadeRequested)
            {
                skipFinalCascadeRequested = false;
                Root.Updating -= UpdateRootOnSkipCascade;
                The.World.Tasks.Add(Toolbox.SlideVolume(AudioChannelGroup.Effects, preCascadeVolume));
            }
            RestoreEverestOrReefLevels();
            // The refund is skipped at maximum lives, so the count never goes above the cap here.
            if (lifeTaken && The.Progress.Lives < The.Progress.GetMaxLives())
            {
                The.Progress.AddLives(1);
            }
            LevelPlaySummary.FinishReasonsDescription = FinishReasonFlags.Win;
            The.SoundManager.PlayMusic(city == City.LasVegas ? "LasVegas/LasVegasWinJingle" : "Win", false);
            // The board is locked and the state set to Won before the bar is shown, so no further
            // turns are taken during the dialog.
            Board.Locked = true;
            state = State.Won;
            inGameMenuControl.Hide();
            uiTasks.Add(ShowWinBar());
        }

        /// <summary>Waits until this dialog is on top, then shows the win stats; the level completes when they close.</summary>
        protected virtual IEnumerator<object> ShowWinBar()
        {
            while (!IsTopDialog())
            {
                yield return null;
            }
            AddLivesRefillStats?.Invoke(true, false);
            // With win stats off or a bot playing, the level completes at once without a dialog.
            if (!ShowWinStats || Bot.Running)
            {
                CallLevelComplete(true, false, false, false);
                yield break;
            }
            Root.Tasks.Add(HideGameScreenTask);
            // The WinLevel dialog is created here, and completion runs from its Complete callback.
            new WinLevel(city, info, Board.Score, scoremeter.MyBestScore, previousAttempts, hasntBeatenYet, Root["TxtLevel"].Text,
                LevelIdentity, Tier + 1, soIndex, SurpriseRewardCompleted, BackpackEnabled, EoCTournamentLevel)
            {
                Complete = () => CallLevelComplete(true, false, false, false)
            };
        }

        /// <summary>
        /// After a bomb blast and any dialog over this one, takes the life (unless taken at the start) or refunds
        /// a taken one, then shows the lose dialog; the level completes when it closes, with the replay choice.
        /// </summary>
        private IEnumerator<object> ShowLoseBar(bool bombExploded, bool loseLife)
        {
            if (bombExploded)
            {
                // After a bomb explosion the dialog is held back by 1.5 before waiting for the
                // top-dialog check.
                yield return 1.5f;
            }
            while (!IsTopDialog())
            {
                yield return null;
            }
            The.ApplicationData.GetLivesByTime();
            // Lives: losing with no life taken at start costs one; losing with one taken costs
            // nothing more; not losing refunds a taken life, up to the maximum.
            if (loseLife)
            {
                if (!lifeTaken)
                {
                    The.Progress.AddLives(-1);
                }
            }
            else if (lifeTaken && The.Progress.Lives < The.Progress.GetMaxLives())
            {
                The.Progress.AddLives(1);
            }
            AddLivesRefillStats?.Invoke(false, true);
            // For a bot, levels are restored and completion runs immediately. Otherwise both
            // happen only when the lose dialog closes, passing the player's replay choice.
            if (Bot.Running)
            {
                RestoreEverestOrReefLevels();
                CallLevelComplete(false, true, false, !loseLife);
                yield break;
            }
            Root.Tasks.Add(HideGameScreenTask);
            new LoseLevel(city, info, goalsPanelFiller, bombExploded, loseLife, soIndex, ExtraLivesWasActive, EoCTournamentLevel, LevelTitle, Tier).Closed = replay =>
            {
                RestoreEverestOrReefLevels();
                CallLevelComplete(false, true, replay, !loseLife);
            };
        }

        /// <summary>Puts back the streak city's level list and reef branch stashed after the first turn, once.</summary>
        private void RestoreEverestOrReefLevels()
        {
            // Nulling the copy makes later calls no-ops, since both the win and lose paths call
            // this.
            if (everestOrReefLevelsCopy != null)
            {
                var cityData = The.Progress.GetCityData(city);
                cityData.Levels = everestOrReefLevelsCopy;
                cityData.CurrentReefBranch = reefBranchCopy;
                everestOrReefLevelsCopy = null;
                // Saves progress so the restored level list and reef branch persist.
                The.ApplicationData.Save();
            }
        }

        private void SlowDownEffect()
        {
            The.SoundManager.PlaySound("TimeWarp", null, 0, 50, 1.0f, 0.9f);
            slowDownEffectFraction = 1.0f;
            // Stores how many items the board has as the effect starts.
            numItemsAtSloMoStart = Board.CalcNumberOfItems();
        }

        /// <summary>Records the nonzero goals as "Name: count, " pairs in the level play summary.</summary>
        private void SummarizeGoals()
        {
            var parts = new List<string>();
            // Zero and negative counts are skipped. Each pair keeps its trailing ", ", so Art 20
            // and Marble0 5 give "Art: 20, Marble0: 5, ".
            void Add(string name, int count) { if (count > 0) parts.Add($"{name}: {count}, "); }
            Add("Art", info.aestheticsGoal);
            Add("Science", info.scienceGoal);
            Add("Tech", info.engineeringGoal);
            Add("Trash", info.destroyTrashGoal);
            Add("Ice", info.iceBreakGoal);
            Add("Lightning", info.lightningGoal);
            Add("LineBomb", info.lineBombGoal);
            Add("AreaBomb", info.areaBombGoal);
            Add("CornerStones", deliverStoneGoal);
            Add("Tiles", LevelPlaySummary.TilesGoal);
            Add("HiddenObjects", Board.NumHiddenObjects());
            Add("MatchArounds", Board.NumMatchArounds());
            Add("BlockerBomb", info.blockerBombGoal);
            var marbleGoals = info.marbleGoals.Goals;
            for (int i = 0; i < marbleGoals.Length; i++)
            {
                Add("Marble" + i, marbleGoals[i]);
            }
            LevelPlaySummary.InitialGoals = string.Concat(parts);
        }

        private void RefreshLevelHelperDebugInfo()
        {
            var node = Root["LevelHelperGroup"];
            // Shown only when a debug-data instance exists with level-helper info enabled.
            node.Visible = DebugData.TryGetInstance(out var debugData) && debugData.LevelHelperDebugInfoEnabled;
            if (node.Visible)
            {
                node["LHItemRatio"].Text = mainMarblesWeight >= 0 ? $"Item ratio: {mainMarblesWeight}/{otherMarblesWeight}" : "Item ratio: OFF";
                // F03 prints three decimals, so 0.75 shows as "0.750".
                node["LHTrashPeriod"].Text = trashPeriodFactor >= 0 ? $"Trash period factor: {trashPeriodFactor:F03}" : "Trash period factor: OFF";
            }
        }

        private void GetManyPowerUpsCheat()
        {
            // Sets every available power-up to 100, then refreshes the page so the buttons show
            // the new counts.
            foreach (var powerUp in availablePowerUps)
            {
                PowerUps.SetCount(powerUp, 100);
            }
            UpdatePowerUpPage();
        }

        /// <summary>The cheat steps through config value, forced on and forced off.</summary>
        private void ForceReduceFinalCascadeChanged(bool? value)
        {
            if (DebugData.TryGetInstance(out var debugData))
            {
                // Maps null to true, true to false and false to null. Nothing is stored when no
                // debug-data instance exists.
                debugData.ForceReduceFinalCascade = value == null ? true : value.Value ? false : null;
                debugData.Save();
            }
        }

        private void OnChainReaction()
        {
            // Only chain reactions during turn processing trigger the slow-down.
            if (state == State.TurnProcessing)
            {
                SlowDownEffect();
            }
        }

        private void OnBigExplosion() => targetShakeAmplitude = 5f;

        private void OnFlashBomb() => targetShakeAmplitude = 3f;

        /// <summary>
        /// Gives the timed bomb in the cell `amount` more turns; the last bomb of one freeze effect unlocks the
        /// board and returns the screen to Idle.
        /// </summary>
        private void FreezeCellDuration(Cell cell, int amount)
        {
            // The first call of an effect counts timed-bomb cells with a positive turn limit that
            // are not locked by the longboard. Its amount is stored in the scope, while each call
            // still adds its own amount to its cell.
            freezeTurns ??= new AddTurnsScope { screen = this, amount = amount,
                count = Board.TimedBombPositions().Select(Board.GetCell).Count(c => c.Item?.turnLimit > 0 && !c.isLockedByLongboard) };
            cell.Item.turnsLeft += amount;
            // Raises the limit so it is never below the remaining turns. For example, 3 turns left
            // with a limit of 5, plus 4, gives 7 left and a limit of 7.
            cell.Item.turnLimit = Math.Max(cell.Item.turnLimit, cell.Item.turnsLeft);
            // When the count reaches 0, or drops below it because the first cell was not counted,
            // the scope is dropped and the board unlocked.
            if (--freezeTurns.count <= 0)
            {
                freezeTurns = null;
                Board.Locked = false;
                state = State.Idle;
            }
        }

        /// <summary>A landed pre-level bonus frees its cell for later placements.</summary>
        private void ResetPreLevelPowerUp(IntVector2 pos) => Board.GetCell(pos).Item.reservedBySpawnableBonus = false;

        // A plasmaball goes on a free non-marble-based spot first, else on a marble cell by the bonus rules.
        private bool CanPlaceInitialPlasmaballHereStrict(IntVector2 pos) => CanPlaceInitialBonusHereStrict_NotMarbleBased(pos);

        /// <summary>
        /// Marble-cell placement under the strict bonus rules.
        /// </summary>
        private bool CanPlaceInitialPlasmaballOnMarbleStrict(IntVector2 pos) => CanPlaceInitialBonusHereStrict_MarbleBased(pos);

        /// <summary>
        /// Marble-cell placement under the loose bonus rules.
        /// </summary>
        private bool CanPlaceInitialPlasmaballOnMarbleLoose(IntVector2 pos) => CanPlaceInitialBonusHereLoose_MarbleBased(pos);

        /// <summary>
        /// Builds a new search scope holding the start cell and this screen, and returns that
        /// scope's matching-pair result.
        /// </summary>
        private List<Cell> TryFindPossibleMatchInLine(Cell cell, int incX, int incY, int offsetX, int offsetY) =>
            new MatchSearchScope { cell = cell, screen = this }.FindMatchingPair(incX, incY, offsetX, offsetY);

        /// <summary>
        /// Initialization is the Init coroutine.
        /// </summary>
        protected override IEnumerator<object> InitializeTask() => Init();

        /// <summary>
        /// Returns an iterator starting in state 0 that holds this screen and the widget to fly.
        /// </summary>
        private IEnumerator<object> FlyHiddenObjectTask(HiddenObject ho, Widget w) => new FlyHiddenObjectIterator(0) { screen = this, w = w };
    }
}
