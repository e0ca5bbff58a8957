/*
 * Drives the end of intro levels, shows intro reward banners, places and scales the board per
 * screen orientation, and runs the final power-up helper that points the player at a booster once
 * moves run low. On intro levels, leftover moves are first turned into line bonuses one per call,
 * then random power-ups are fired, and a fade-and-win task is queued once the board settles. Board
 * scale and position are looked up by orientation key, trying narrow, then 4:3, then the plain
 * orientation. The helper waits until all moves are found, searches once for a booster, and keeps
 * re-highlighting its button and cell until ResetFinalPowerUp clears it.
 */
#pragma warning disable 0219

using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using BFG;
using Lime;
using Match.Tutorial.Conditions;
using Match.Scenario;
using Match.Transitions;
using Match.Tutorial;
using Match.Tutorial.Effects;
using Match.Tutorial.Triggers;
using TravelMatch.DownloadableContent;
using Match.Scenario.BoardConfigurator;

using TravelMatch;

namespace Match.ScreensAndDialogs.GameScreen
{
    public partial class GameScreen : Dialog
    {
        /// <summary>
        /// Maps each marker Id of the board container's parent to a board position. Filled once by
        /// CacheBoardPositions and null until then, so ApplyCachedPosition does nothing before
        /// caching.
        /// </summary>
        Dictionary<string, Vector2> introCachedBoardPositions;
        /// <summary>
        /// Set once the intro fade-out task has been queued; from then on HandleIntroFinishPowerUps
        /// returns at once, so the win task is never queued twice.
        /// </summary>
        bool introwintask = false;
        /// <summary>
        /// Number of random power-ups fired by HandleIntroFinishPowerUps. Firing is allowed while
        /// this is 5 or less, so at most six fire.
        /// </summary>
        int fired = 0;

        /// <summary>
        /// Created lazily by HighlightCell from the BonusGroup/CellHighlight template and reused
        /// after that.
        /// </summary>
        private Widget cellHighlight;
        /// <summary>
        /// Holds the suggestion that was active when ResetFinalPowerUp last ran, which may be null.
        /// </summary>
        private PowerUpType? lastFinalPowerUp;
        private PowerUpType? finalPowerUp;
        /// <summary>
        /// Cells tied to the current suggestion. HighlightCell uses only the first entry.
        /// </summary>
        private IntVector2[] finalPowerUpCells;
        /// <summary>
        /// True once the helper has searched after the delay. It blocks further searches, and
        /// repeat stat events, until ResetFinalPowerUp clears it.
        /// </summary>
        private bool finalPowerUpChecked;
        /// <summary>
        /// Grows only while the board reports all moves found, and is reset to zero each time the
        /// helper delay passes.
        /// </summary>
        private float finalPowerUpTimer;
        /// <summary>
        /// Static, so the value is shared by every GameScreen instance.
        /// </summary>
        public static bool EnableAllPowerUps = false;

        City city;
        bool intro;
        Frame boardContainer;
        public PlayBoard board;
        private int clearTilesGoal;
        private int deliverStoneGoal;
        private int clearWallsGoal;
        private int wallStages;
        private int totalWallStages;
        private int matchAroundGoal;
        private int hiddenObjectGoal;

        private bool hasTimeLimit;

        private bool forceCheatWin;
        private bool forceCheatWinFast;
        private bool forceCheatWinFastWithResources;
        private bool forceCheatLose;

        private LevelInfo[] infos;
        private int curInfoIndex;

        Widget limitsTimeText;
        Widget limitsTime;
        Widget limitsMovesText;
        Widget limitsMoves;
        Widget unlimitMoves;

        public float timeLimit;
        private float elapsedTime;
        private int extraTime;
        private float visibleTimeLimit;

        Widget flyingAnimsContainer;
        Widget flyingTechProto;
        Widget flyingSciProto;
        Widget flyingArtProto;
        Widget flyingMarbleProto;
        Widget flyingTimeProto;
        Widget flyingCornerstoneProto;
        Widget flyingHiddenObjectProto;
        Widget flyingTournamentScore;
        Widget powerUpButtonTemplate;

        Scoremeter scoremeter;
        int[] costFromLevel;

        int finishTurns = 0;
        int finishTurnsInitial = 0;
        bool displayFinishTurns = false;
        float timer = 0;

        int displayScore;
        int displayArtScore;
        int displaySciScore;
        int displayTechScore;

        public int droppedStones;
        public int collectedHiddenObjects;

        float displayScoreUpdateTimer;

        public int previousAttempts;
        private bool hasntBeatenYet;
        int turnLimit = 99999;

        bool extraMovesPanelVisible;
        bool extraTimePanelVisible;
        bool shovelIndicatorActive;

        Widget extraAnimation;
        Widget extraAnimationHighlight;
        bool extraAnimationFinalPlayed;

        int extraAnimationStages = 0;
        int currentExtraAnimationStage = 0;

        int lastBoardExtraAnimationStage = 0;

        Widget LimitsGroup;

        int currentPowerUpPage;
        Widget powerUpGroup;
        Widget[] powerUpButtons;
        bool hasRes;
        bool showingInitialization = false;
        private bool bonusLevel;
        float lastTimeTimeReminderShown;
        float timeReminderNotificationDuration;
        Widget okGroup;
        bool setAsPending;

        int soIndex;
        int difficulty;

        InGameTutorial inGameTutorial;
        GoalsPanelFiller goalsPanelFiller;
        bool takeLifeOnExit;
        bool lifeTaken;

        float shakeTimer = 0;
        float shakeAmplitude = 0;
        float shakeOfstLeft = 0;
        float shakeOfsRight = 0;
        bool shakeOfsResetLeft = false;

        int numTimeFlyingAnims = 0;
        float slowDownEffectFraction = 0f;
        int numItemsAtSloMoStart;

        CheatsPanel cheatsPanel;
        Widget cheatsPanelHighlight;
        List<LevelStats> everestLevelsCopy;

        public PowerUpType? freePowerUp;

        enum TimeFrozenType
        {
            Out,
            In,
            Entering,
            Leaving,
        }

        TimeFrozenType timeFrozen;

        public LevelIdentity levelIdentity;

        private float convertTurnsPeriod = 0;
        private bool isStuck;

        private bool mustAbort;

        private int numShuffles;
        float targetShakeAmplitude;

        Widget bonusTip;
        Widget bonusTipAttachment;
        private bool losingBecauseOfTimeBombs;
        public bool isLosing;
        private bool isBoardHidden;
        private float blockVoiceTimer;
        private bool inExitConfirmation;
        private bool exitConfirmed;
        private bool rewardVideoWatched;
        private int mainMarblesWeight;
        private int otherMarblesWeight;
        private float trashPeriodFactor;
        private bool wideBonusPanel;
        private float wideBonusPanelOffsetFactor;
        private bool showWinStats;
        private int previousTopScore;
        private int[] wallsRemainingHits;
        private RecordedVideo longestRecordedVideo;
        private Sound stopwatchSound;
        private bool levelPlaySummaryCollected;
        private InGameMenuControl inGameMenuControl;
        private KontagentHandler kontagentEvent;
        public LevelCompleteHandler BeforeLevelComplete;
        public AddLivesRefillStatsDelegate AddLivesRefillStats;
        public LevelCompleteHandler LevelComplete;
        public WheelOfFortune.KontagentHandler WoFKontagentEvent;
        public bool SuppressLosing;
        public readonly int Tier;
        public readonly string LevelTitle;
        private bool hasAdjustedDifficulty;
        private int prevBlockerBombs;
        private int prevBlockerBombsDestroyed;
        private float preCascadeVolume;
        public bool FreeFrozenTimeTutorialPending;
        private int multicomboCounter;

        /// <summary>
        /// Turns one random marble into a line bonus per call while finishTurns is positive.
        /// Returns true only when a conversion took place. Each success resets timer, shortens the
        /// period by 0.05 s down to 0.1 s, and raises the sound pitch by 0.08 up to 4.3. For
        /// example, a 0.3 s period goes to 0.25, 0.2, 0.15, then stays at 0.1.
        /// </summary>
        bool UpdateIntroFinishPowerUpPlacing(float delta)
        {
            // The timer is decremented here, but the conversion below does not depend on it.
            timer -= delta;
            if (finishTurns > 0 && board.ConvertRandomMarbleToLineBonus ())
            {
                timer = convertTurnsPeriod;
                convertTurnsPeriod = Mathf.Max (0.1f, convertTurnsPeriod - 0.05f);
                finishTurns--;
                The.SoundManager.PlaySound ("LineAppear", null, 0, 50, convertTurnsPitch, 0.5f, 1, false);
                convertTurnsPitch = Mathf.Min (4.3f, convertTurnsPitch + 0.08f);
                return true;
            }
            return false;
        }

        void HandleIntroFinishPowerUps(float delta)
        {
            // Nothing else happens while the win task is queued or while leftover moves are still
            // being converted. The && makes conversion run only when finishTurns is positive.
            if (introwintask || (finishTurns > 0 && UpdateIntroFinishPowerUpPlacing(delta)))
                return;
            timeout -= delta;
            // Each firing resets the countdown to 10 s and pushes the win deadline out by 7 s.
            // This gives the fired power-up time to play out before the board is checked for
            // stillness.
            if (timeout <= 0 && fired <= 5)
            {
                board.FireRandomPowerUp();
                fired++;
                timeout = 10f;
                wintimeout += 7f;
            }
            wintimeout -= delta;
            // The win is queued only after the deadline has passed and the board has settled, so a
            // cascade still running delays it.
            if (wintimeout < 0 && board.IsFieldStatic2())
            {
                introwintask = true;
                Root.Tasks.Add(IntroFadeOutAndWinTask());
            }
        }

        /// <summary>
        /// Plays the PerfectMatch animation, plus its voice line only if the voice bundle attaches.
        /// It then changes the screen opacity, stabilizes spawns, waits 1.1 seconds, and calls Win.
        /// </summary>
        IEnumerator<object> IntroFadeOutAndWinTask()
        {
            Root ["PerfectMatch"].RunAnimation("Start");
            if (DLCBundles.VO.Attach())
                PlayVoice("PerfectMatch");

            ChangeWholeOpacity(0, 1);
            board.StabilizeSpawns();
            yield return 1.1f;
            Win();
        }

        /// <summary>
        /// With Conditional, calls to this empty method are removed unless ENABLE_CHEATS is
        /// defined.
        /// </summary>
        [Conditional("ENABLE_CHEATS")]
        void UpdateFiringFinishPowerUps(float delta)
        {
        }

        private Widget buttonsContainer;
        private Vector2 defaultBoardPosition;
        Widget powerUpActivationGfx;
        Node specialWallVisual;
        string customSOAnim;
        private Widget skipFinalCascadeGroup;
        private bool skipFinalCascadeRequested;
        private bool screenTappedOnCascade;

        private Stopwatch skipFinalCascadeAutoshowTimer;

        /// <summary>
        /// The leftover-move count is looked up from curInfoIndex, not from completedLevel. With a
        /// count of 5, up to five marbles become line bonuses (each step waits 0.2 s and then one
        /// more frame). Five random power-ups then fire 0.5 s apart, and the task ends once the
        /// board is static. A count of 0 ends the task at once.
        /// </summary>
        private IEnumerator<object> IntroFinishPowerUps(int completedLevel)
        {
            int powerUps = GetIntroLeftMovesCount (curInfoIndex);

            if (powerUps > 0) {
                finishTurns = powerUps;
                displayFinishTurns = true;
                while (UpdateIntroFinishPowerUpPlacing (Task.Current.Delta)) {
                    yield return 0.2f;
                    yield return null;
                }

                for (int i = 0; i < powerUps; i++) {
                    board.FireRandomPowerUp ();
                    yield return 0.5f;
                }

                while (!board.IsFieldStatic2())
                    yield return null;
            }


            yield break;
        }
        private ITexture _bonusesAtlasCacheSoIntroWontLagWhenBonusesAppearForFirstTime;
        private Vector2? defaultPortraitBoostersPanelPos;
        private Vector2? defaultPortraitGoalsPanelPos;
        private Vector2? defaultPortraitMenuButtonPos;
        private Vector2? defaultPortraitGoalsHelperPos;
        private Vector2? defaultPortraitGoalsHelperSize;
        private Vector2? defaultPortraitBoosterHelperPos;
        private Vector2? defaultPortraitBoosterHelperSize;

        /// <summary>
        /// Builds an intro tutorial scene that fades the background and closes on any tap. The
        /// frame is reloaded before the scene is returned, so the caller gets it ready to show.
        /// </summary>
        private TutorialScene ShowIntroCompleteScoreGoalMessage()
        {
            var tutorial = new TutorialScene(new TutorialInfo {
                Accent = TutorialAccent.Fade,
                CloseMode = TutorialCloseMode.TapAnywhere,
                Intro = true,
                Text = "[11932]Great! Now just complete the score goal."
            }, Layer.Dialog, City.Sydney, Sam.Skin.Intro);
            tutorial.ReloadFrame();
            return tutorial;
        }

        /// <summary>
        /// Maps a completed intro level to a voice key and a widget group name, which are the same
        /// string in every case. For example, 7 gives WellDone. Levels without a reward give null,
        /// which ShowIntroRewardMessage checks for.
        /// </summary>
        public Tuple<string, string> GetIntroRewardText(int completedLevel)
        {
            string text = null;
            string group = null;

            switch (completedLevel) {
            case 3:
                text = "Awesome";
                group = "Awesome";
                break;
            case 4:
            case 7:
                text = "WellDone";
                group = "WellDone";
                break;
            case 5:
            case 6:
                text = "Great";
                group = "Great";
                break;
            case 8:
                text = "Amazing";
                group = "Amazing";
                break;
            default:
                return null;
            }

            return new Tuple<string, string>(text, group);
        }

        /// <summary>
        /// Levels 4, 7, 8 and 9 leave 5 moves to spend on finishing power-ups; every other level
        /// gives 0, so IntroFinishPowerUps skips straight to its end.
        /// </summary>
        public int GetIntroLeftMovesCount(int completedLevel)
        {
            switch (completedLevel) {
            case 4:
            case 7:
            case 8:
            case 9:
                return 5;
            default:
                return 0;
            }
        }

        /// <summary>
        /// Returns null when the level has no reward. Otherwise it plays the group widget's Start
        /// animation at 1.5 times speed and the matching voice line.
        /// </summary>
        Widget ShowIntroRewardMessage (int completedLevel)
        {
            var message = GetIntroRewardText (completedLevel);
            if (message == null)
                return null;

            var widget = Root [message.Item2];
            widget.AnimationSpeed = 1.5f;
            widget.RunAnimation ("Start");
            PlayVoice (message.Item1);
            return widget;
        }

        /// <summary>
        /// Runs only once, on the first call. It pairs the parent's i-th marker with the i-th key
        /// of the board's Position animator, so the keys must be in marker order and at least as
        /// many as the markers.
        /// </summary>
        void CacheBoardPositions()
        {
            if (introCachedBoardPositions == null) {
                introCachedBoardPositions = new Dictionary<string, Vector2> ();
                var container = boardContainer.Parent as Widget;
                var animator = boardContainer.Animators ["Position"];
                for (int i = 0; i < container.Markers.Count; i++) {

                    var v = (Vector2)animator.Keys [i].Value;
                    introCachedBoardPositions [container.Markers [i].Id] = v;
                }
                // Clearing the animators stops the animation from driving the board. Later
                // position changes come only from ApplyCachedPosition.
                boardContainer.Animators.Clear ();
            }
        }

        void ApplyScale()
        {
            string orientation = The.Application.IsPortraitOrientation ?
                "@Portrait" : "@Landscape";
            string preferredNarrow = null;
            string preferrediPad = null;

            if (The.Application.IsWindowSizeNarrow)
                preferredNarrow = The.Application.IsPortraitOrientation ?
                    "@NarrowPortrait" : "@NarrowLandscape";

            if (The.Application.IsWindowSize4x3)
                preferrediPad = The.Application.IsPortraitOrientation ?
                    "@iPadPortrait" : "@iPadLandscape";

            ApplyBoardScale (orientation, preferredNarrow, preferrediPad);
        }

        void ApplyBoardScale(string name, string preferredNarrow, string preferrediPad)
        {
            Func<string, bool> set = (key) => {
                if (introBoardScales.ContainsKey (key) && boardContainer != null) {
                    boardContainer.Scale = introBoardScales [key];
                    return true;
                }
                return false;
            };

            if (preferredNarrow == null || !set (preferredNarrow))
                if (preferrediPad == null || !set (preferrediPad))
                    set (name);
        }

        /// <summary>
        /// Same key choice as ApplyScale, but for positions. It is a no-op until
        /// CacheBoardPositions has filled the cache.
        /// </summary>
        void ApplyCachedPosition()
        {
            if (introCachedBoardPositions != null) {
                string name = The.Application.IsPortraitOrientation ?
                    "@Portrait" : "@Landscape";
                string preferredNarrow = null;
                string preferrediPad = null;

                if (The.Application.IsWindowSizeNarrow)
                    preferredNarrow = The.Application.IsPortraitOrientation ?
                        "@NarrowPortrait" : "@NarrowLandscape";

                if (The.Application.IsWindowSize4x3)
                    preferrediPad = The.Application.IsPortraitOrientation ?
                        "@iPadPortrait" : "@iPadLandscape";

                ApplyBoardOrientationAnimation (name, preferredNarrow, preferrediPad);
            }
        }

        /// <summary>
        /// Same fallback order as ApplyBoardScale, reading from introCachedBoardPositions. If no
        /// key matches, the position is left unchanged.
        /// </summary>
        void ApplyBoardOrientationAnimation(string name, string preferredNarrow, string preferrediPad)
        {
            Func<string, bool> set = (key) => {
                if (introCachedBoardPositions.ContainsKey (key) && boardContainer != null) {
                    boardContainer.Position = introCachedBoardPositions [key];
                    return true;
                }
                return false;
            };

            if (preferredNarrow == null || !set (preferredNarrow))
                if (preferrediPad == null || !set (preferrediPad))
                    set (name);
        }

        Vector2 CalcIntroBoardSize()
        {
            return new Vector2(765, 765);
        }

        /// <summary>
        /// Maps the world's centre into the board parent's local space using the inverse of the
        /// parent's transform. It adds 50 downward in portrait, and 42.5 sideways when the board's
        /// width in cells is a multiple of 8. For example, columns 0 to 7 give a width of 8, so the
        /// offset applies; a width of 9 gets none.
        /// </summary>
        Vector2 CalcIntroBoardPosition()
        {
            float boardOfs = 0;
            var tr = (boardContainer.Parent as Widget).LocalToWorldTransform.CalcInversed();
            IntVector2 min, max;
            if (board.CalcBoardMaxMins(out min, out max) && (max.X - min.X + 1) % 8 == 0)
                boardOfs += 42.5f;

            return new Vector2(boardOfs, The.Application.IsPortraitOrientation? 50 : 0) + (Vector2)((Widget)The.World).Size / 2 * tr;
        }

        /// <summary>
        /// Clears any highlight for this type first, so a failed attempt still leaves it
        /// unhighlighted. The button is found by matching its BoosterTypeAni current animation name
        /// to the type's name. Returns true only when the button and cell were both highlighted.
        /// </summary>
        bool HighlightPowerUpButton(PowerUpType type)
        {
            StopPowerUpButtonHighlight(type);

            if (board.PowerUpMode != null)
                return false; // already in power up mode

            if (!availablePowerUps.Contains(type))
                return false;

            var typeString = type.ToString();
            var button = powerUpButtons.Where(b => ((Node)b["BoosterTypeAni"]).CurrentAnimation == typeString).FirstOrDefault();
            if (button == null)
                return false;

            ((Node)button["BoosterType"]).RunAnimation("WarningLoop");
            HighlightCell();

            return true;
        }

        /// <summary>
        /// A null argument resets every booster button. Either way the cell highlight is hidden
        /// too.
        /// </summary>
        void StopPowerUpButtonHighlight(PowerUpType? powerUp)
        {
            if (powerUp != null)
            {
                var typeString = powerUp.ToString();
                var button = powerUpButtons.Where(b => ((Node)b["BoosterTypeAni"]).CurrentAnimation == typeString).FirstOrDefault();
                if (button != null)
                     ((Node)button["BoosterType"]).RunAnimation("Def");
            }
            else
            {
                foreach (var button in powerUpButtons)
                    ((Node)button["BoosterType"]).RunAnimation("Def");
            }
            StopCellHighlight();
        }

        /// <summary>
        /// The highlight widget is created even when there are no cells to show; in that case it is
        /// only left in place.
        /// </summary>
        void HighlightCell()
        {
            if (cellHighlight == null) {
                cellHighlight = ((Node)Root ["BonusGroup/CellHighlight"]).DeepCloneFast() as Widget;
                ((Node)cellHighlight).Unlink();
                ((Node)cellHighlight).PushToNode(Root ["PowerUpHelper"]);
                cellHighlight.Visible = true;
            }

            if (finalPowerUpCells == null || finalPowerUpCells.Length == 0)
                return;

            var cell = board.GetCell(finalPowerUpCells[0]);
            // For a match-around item, the marker moves to the first of its cells that still has
            // an unbroken direction. If every direction is broken, the original cell is kept.
            if (cell.IsMatchAround) {
                foreach (var pos in cell.MatchAroundItem.Cells ()) {
                    var c = board.GetCell (pos);
                    if (!c.MatchAroundVertBroken || !c.MatchAroundHorzBroken) {
                        cell = c;
                        break;
                    }
                }
            }

            var pos2 = BoardCellPos(cell.Position);

            // On iPhone X the marker is shifted 60 units up in portrait or 60 left in landscape.
            if (Toolbox.IsIPhoneX())
            {
                if (The.Application.IsPortraitOrientation)
                {
                    pos2 = new Vector2(pos2.X, pos2.Y - 60f);
                }
                else
                {
                    pos2 = new Vector2(pos2.X - 60f, pos2.Y);
                }
            }

            cellHighlight.Position = pos2;
            cellHighlight.RunAnimation("Start");
        }

        void StopCellHighlight()
        {
            // Nothing to hide if HighlightCell has never created the widget.
            if (cellHighlight == null)
                return;

            cellHighlight.RunAnimation("Hidden");
        }

        bool FinalPowerUpHelperEnabled
        {
            get {
                return The.Config.PowerUpHelperEnabled != 0;
            }
        }

        /// <summary>
        /// Records the current suggestion even when it is null. The checked flag is always cleared,
        /// so the next delay expiry searches again.
        /// </summary>
        void ResetFinalPowerUp()
        {
            lastFinalPowerUp = finalPowerUp;
            if (finalPowerUp != null)
            {
                StopPowerUpButtonHighlight (finalPowerUp);
                finalPowerUp = null;
                finalPowerUpCells = null;
                finalPowerUpTimer = 0;
            }
            finalPowerUpChecked = false;
        }

        private bool extraAnimationHighlighted;

        private bool alternativeSound_Great;
        private bool alternativeSound_Monumental;
        private bool alternativeSound_Awesome;
        private bool alternativeSound_Amazing;
        private bool alternativeSound_NiceGoing;
        private bool alternativeMessage_GoodJob;
        private bool alternative_Fallback;
        private Vector2 iPhoneBoardOffset;
        private bool goalHelperShown;
        private GoalType goalHelperGoalType;
        private Task goalHelperReHighlightMasksTask;
        private bool powerUpHelperShown;
        private Task powerUpHelperReHighlightMasksTask;
        private Sound currentVoice;
        private PowerUpType prevPowerUp;
        private int framesOfFinishingVideoRecording;
        private static bool everySwapTriggersVideoRecording;

        /// <summary>
        /// Time counts only while the board reports all moves found. Once the delay passes, an
        /// existing suggestion is highlighted again; otherwise one search runs, trying
        /// TryGetFinalPowerUp before the all-goals search. Either way the timer restarts and the
        /// checked flag is set. A search that finds nothing is therefore not repeated until
        /// ResetFinalPowerUp.
        /// </summary>
        private void UpdateFinalPowerUpHelper(float delta)
        {
            if (board.AreAllMovesFound ())
                finalPowerUpTimer += delta;

            if (finalPowerUpTimer > finalPowerUpHighlightDelay)
            {
                if (finalPowerUp != null || (!finalPowerUpChecked && (TryGetFinalPowerUp(out finalPowerUpCells, out finalPowerUp) || TryGetFinalPowerUpForAllGoals(out finalPowerUpCells, out finalPowerUp)))) {
                    // Stat events are sent only on the first successful search, not on each
                    // re-highlight.
                    if (!finalPowerUpChecked) {
                        Stat.Event(The.Config.PowerUpHelperHighlightedKontagentEventEnabled, this.city, "powerup_helper", "highlighted", finalPowerUp.Value.ToString(), 0);
                        Stat.FabricEvent(this.city, "powerup_helper_highlighted", null, 0, finalPowerUp.Value.ToString());
                    }

                    HighlightPowerUpButton (finalPowerUp.Value);
                }

                finalPowerUpTimer = 0;
                finalPowerUpChecked = true;
            }
        }

        /// <summary>
        /// Suggests Earthquake only when every incomplete goal can be served by it and the combined
        /// effect covers the missing score. It refuses on long boards outside their last area,
        /// during turn processing or any won state, when the turns left are unknown (-1), or when
        /// the turns left are above the threshold.
        /// </summary>
        private bool TryGetFinalPowerUpForAllGoals(out IntVector2[] cells, out PowerUpType? powerUp)
        {
            cells = null;
            powerUp = null;

            if (board.IsLongboard && !board.IsOnLastLongboardArea ())
                return false;

            if (state == State.TurnProcessing || state == State.Won || state == State.WonConvertTurnsOrTime || state == State.WonFinishPowerUps)
                return false;

            // Only suggest on a certain number of moves left
            int turnsLeft = GetTurnsLeft();
            if (turnsLeft == -1)
                return false;
            if (turnsLeft > finalPowerUpHighlightForAllGoalsTurnsTreshold)
                return false;

            // With no incomplete goals, a single GoalType.None entry with score 0 stands in, so
            // the search still runs once.
            var incompleteGoalTypes = goalIncomplete.Count == 0 ? new [] { GoalType.None } : goalIncomplete.ToArray();
            // The missing score, floored at 0. A goal of 5000 with 3200 scored gives 1800; a score
            // of 6000 gives 0.
            var effectivenessTreshold = Mathf.Clamp((float)(info.scoreGoal - board.Score), 0f, float.PositiveInfinity);
            var incompleteGoalScores = (
                from type in incompleteGoalTypes
                select (type == GoalType.None) ? 0 : goalScores[type]).ToArray();
            // Only Colorada and Earthquake are considered, so a suggestion can never name any
            // other booster.
            var availablePowerUpsCopy = availablePowerUps.Where(p => p == PowerUpType.Colorada || p == PowerUpType.Earthquake).ToList();

            // Trying to collect possible results for each goal
            // We're looking for all results that share the same powerup
            var suggestedCellsForGoals = new Dictionary<GoalType, Tuple<IntVector2[], PowerUpType?, float>>();
            for (var i = 0; i < incompleteGoalTypes.Length; i++) {

                var goalType = incompleteGoalTypes[i];
                var goalScore = incompleteGoalScores[i];

                IntVector2[] localCells;
                PowerUpType? localPowerUp;
                float localEffectiveness;
                if (TryGetPowerUpForGoal(goalType, goalScore, availablePowerUpsCopy, out localCells, out localPowerUp, out localEffectiveness)) {
                    // All goals must agree on one booster. The first goal with no suggestion, or
                    // with a different booster, ends the search with false.
                    if (suggestedCellsForGoals.Count > 0 && suggestedCellsForGoals.Values.First().Item2 != localPowerUp)
                        return false;
                    suggestedCellsForGoals.Add (goalType, new Tuple<IntVector2 [], PowerUpType?, float> (localCells, localPowerUp, localEffectiveness));
                } else {
                    return false;
                }
            }

            if (suggestedCellsForGoals.Count == 0)
                return false;

            // Situation is complex with earthquake, because main effect is same for all goals (destroying)
            // We have to check, that there's enough cells to destroy
            if (suggestedCellsForGoals.Values.First ().Item2 == PowerUpType.Earthquake && availablePowerUpsCopy.Contains(PowerUpType.Earthquake)) {

                if (suggestedCellsForGoals.ContainsKey(GoalType.MatchAround) && suggestedCellsForGoals.ContainsKey(GoalType.Cornerstone))
                    return false; // special exception (matcharound can be with cornerstones)

                var uniqueCells = new HashSet<IntVector2>();
                foreach (var e in suggestedCellsForGoals.Values) {
                    foreach (var cell in e.Item1)
                        uniqueCells.Add(cell);
                }

                // Earthquake budget left after cells already hard-masked are subtracted. For
                // example, a destroy count of 10 with 3 hard-masked cells leaves 7, so up to 7
                // distinct target cells fit.
                var remainingCells = The.Config.EarthquakePowerUpDestroyCount - EnumerateCells().Where(c => c.blocked >= Cell.blockedFlags.hardmask_0 && c.blocked <= Cell.blockedFlags.hardmask_mask).Count();
                if (uniqueCells.Count <= remainingCells) {
                    // Enough cells to destroy

                    var totalEffectiveness = suggestedCellsForGoals.Values.Sum (t => t.Item3);
                    // Effectiveness values of all goals are summed and compared with the missing
                    // score; a threshold of 0 always passes.
                    if (totalEffectiveness >= effectivenessTreshold) {
                        // Using some "show" cells

                        if (suggestedCellsForGoals.ContainsKey(GoalType.Cornerstone)) {
                            cells = suggestedCellsForGoals [GoalType.Cornerstone].Item1;
                        } else if (suggestedCellsForGoals.ContainsKey (GoalType.MatchAround)) {
                            cells = suggestedCellsForGoals [GoalType.MatchAround].Item1;
                        } else {
                            cells = uniqueCells.ToArray ();
                        }

                        powerUp = PowerUpType.Earthquake;
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
