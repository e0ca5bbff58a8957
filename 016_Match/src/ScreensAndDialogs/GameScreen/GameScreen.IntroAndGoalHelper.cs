/*
 * Runs the game screen's scripted intro sequences and in-level helper UI. Coroutines added to
 * Root.Tasks play level-type banners, the recap panel between board stages and the opening intro;
 * each locks the board and sets state before handing over to inGameTutorial. Combo events become
 * cheer messages and voice lines, with the voice throttled by blockVoiceTimer. Exit requests may
 * pass through a confirmation dialog before AbortLevel ends the level, and OrientationChanged
 * recomputes board scale, position and layout animations. Power-up buttons are paged three at a
 * time and show a tip while held, and the goal helper highlights a goal's cells with mask clones
 * that a looping task keeps aligned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Orange;
using Match;

using Yuzu;
using Match.Tutorial;
using Match.Scenario;
using Match.Texts;
using Match.Advices;
using Match.Analytics;
using Match.Rave;
using Action = System.Action;
using Match.Rewards;

namespace Match.ScreensAndDialogs.GameScreen
{
    public partial class GameScreen : Dialog
    {
      /// <summary>
      /// Coroutine that plays one banner chosen by whether the level has a time limit, a turn
      /// limit, or both, and then on bonus levels may show a one-time tutorial pointing at the free
      /// power-up's button.
      /// </summary>
      private IEnumerator<object> ShowAnimationsForLevelType()
            {
                // A positive turn count marks the level as turn-limited; zero or less counts as
                // unlimited turns.
                bool turnsLimited = board.GetTurnsLeft(false, false) > 0;
                // The combined time-and-turns case is tested first, so it takes priority over the
                // two single-limit branches below.
                if (hasTimeLimit & turnsLimited)
                {
                    // The timer is frozen only if it is not already frozen, so an existing freeze
                    // such as Permanent is never downgraded to Temporarily.
                    if (timeFrozen == TimeFrozenType.None)
                    {
                        timeFrozen = TimeFrozenType.Temporarily;
                    }
                    var lvlAnimation = Root["TimedBombLevelAnimation"];
                    // Long banner text is cut off with an ellipsis instead of overflowing its box.
                    lvlAnimation.Find<SimpleText>("Text").OverflowMode = TextOverflowMode.Ellipsis;
                    lvlAnimation.RunAnimation("Start");
                    yield return lvlAnimation;
                    // Only the temporary freeze set above is lifted; any other freeze kind set
                    // before or during the banner is left in place.
                    if (timeFrozen == TimeFrozenType.Temporarily)
                    {
                        timeFrozen = TimeFrozenType.None;
                    }
                }
                else if (hasTimeLimit)
                {
                    if (timeFrozen == TimeFrozenType.None)
                    {
                        timeFrozen = TimeFrozenType.Temporarily;
                    }
                    var lvlAnimation = Root["TimedLevelAnimation"];
                    lvlAnimation.Find<SimpleText>("Text").OverflowMode = TextOverflowMode.Ellipsis;
                    lvlAnimation.RunAnimation("Start");
                    yield return lvlAnimation;
                    if (timeFrozen == TimeFrozenType.Temporarily)
                    {
                        timeFrozen = TimeFrozenType.None;
                    }
                }
                else if (turnsLimited)
                {
                    // Turn-only levels have no running timer, so timeFrozen is not touched here.
                    var lvlAnimation = Root["BombLevelAnimation"];
                    lvlAnimation.RunAnimation("Start");
                    yield return lvlAnimation;
                }

                // freePowerUp is read through .Value in this branch, so bonus levels rely on it
                // being set.
                if (bonusLevel)
                {
                    // The tutorial runs only when the tracker reports false for this power-up
                    // type.
                    if (!Match.Source.Game.BonusLevelTracker.BonusLevelTutorialRun(freePowerUp.Value))
                    {
                        // Maps each power-up to its tutorial text key; a type missing from this
                        // table gets no tutorial at all.
                        var messages = new Dictionary<PowerUpType, string>
                        {
                            { PowerUpType.Stripes, "[11863]" },
                            { PowerUpType.FrozenTime, "[11864]" },
                            { PowerUpType.SonicWave, "[11865]" },
                            { PowerUpType.ColorBomb, "[11866]" },
                            { PowerUpType.Shovel, "[11867]" },
                            { PowerUpType.Shuffle, "[11868]" },
                            { PowerUpType.Earthquake, "[11869]" },
                            { PowerUpType.Wind, "[11870]" },
                            { PowerUpType.Waterfall, "[11871]" },
                            { PowerUpType.ExtraTime, "[11872]" },
                            { PowerUpType.BombFreeze, "[11873]" },
                            { PowerUpType.Cloud, "[11874]" },
                            { PowerUpType.Oasis, "[11875]" },
                            { PowerUpType.Sunshine, "[11876]" },
                        };
                        if (messages.ContainsKey(freePowerUp.Value))
                        {
                            // Waits for any tutorial already on screen to end, so two tutorials
                            // never overlap.
                            yield return Task.WaitWhile(() => state == State.Tutorial);
                            string message = messages[freePowerUp.Value];
                            // Buttons are found by their type animation, so only a button
                            // currently assigned this power-up can be returned; null skips the
                            // tutorial.
                            var btn = FindButtonForPowerUp(freePowerUp.Value);
                            if (btn != null)
                            {
                                // Squeezing play and allowing only the free power-up makes the
                                // button click handler reject every other type until
                                // ReleaseCallback calls UnsqueezePlay when the tutorial is
                                // released.
                                board.SqeezePlayToCells();
                                board.AllowedBonusesInSqueeze = new List<PowerUpType> { freePowerUp.Value };
                                var info = new TutorialInfo
                                {
                                    Text = message,
                                    Highlight = TutorialHighlight.Arrow,
                                    CalcTargetPoint = () => btn.CalcPositionInSpaceOf(The.World),
                                    ReleaseCallback = _ => board.UnsqeezePlay(),
                                    CloseMode = TutorialCloseMode.ClickThrough,
                                    DimMode = TutorialBackgroundDim.Dark,
                                    Accent = TutorialAccent.Circle
                                };
                                // State is set to Tutorial before the scene starts, which also
                                // makes other waits on State.Tutorial hold until it changes.
                                state = State.Tutorial;
                                yield return inGameTutorial.ShowTutorialScene(info);
                            }
                            else
                            {
                                Debug.Write("Warning: button for Cloud power-up not found, can't show tutorial");
                            }
                        }
                    }
                }

            }

        /// <summary>
        /// Locks the board and raises LevelTransitionInProcess at once, before the task first runs,
        /// so input is blocked from the calling frame onward.
        /// </summary>
        private void TryIntroBoardTransitionTask(bool showScore=true, bool showGoals=true)
        {
            board.Locked = true;
            LevelTransitionInProcess = true;
            Root.Tasks.Add(IntroBoardTransitionTask(showScore, showGoals));
        }

        /// <summary>
        /// Coroutine for moving to the next board stage: an optional reward window, the
        /// finish-power-ups step, hiding the board, the recap panel, waiting for the Next button,
        /// then showing the board again and starting any tutorials.
        /// </summary>
        private IEnumerator<object> IntroBoardTransitionTask(bool showScore=true, bool showGoals=true)
        {
            // A reward window for the current stage index, when one is returned, is waited on
            // before anything else happens.
            var rewardWindow = ShowIntroRewardMessage(curInfoIndex);
            if (rewardWindow != null)
            {
                yield return rewardWindow;
            }
            // The board is locked again after the reward window and stays locked through the
            // finish-power-ups step and the recap.
            board.Locked = true;
            yield return IntroFinishPowerUps(curInfoIndex);
            var recap = Root["Recap"];
            var cruise = Root["CruiseShipIntro"];
            var match3UI = Root["Match3UIGroup"];

            recap["TextGoals"].Visible = showGoals;
            state = State.Greetings;

            cruise.RunAnimation("HideBoard");
            match3UI.RunAnimation("Hide");
            // Both hide animations are polled once per frame; the recap appears only after the
            // board and the match-3 UI are fully hidden.
            while (cruise.IsRunning || match3UI.IsRunning)
            {
                yield return null;
            }

            // The layout is recomputed for the new board before the recap is shown over it.
            OrientationChanged();
            // "Def" shows the score group and "Hidden" hides it, following the showScore argument.
            recap["ScoreGroup"].RunAnimation(showScore?"Def":"Hidden");
            recap["ScoreValue"].Text = board.Score.Localize();
            recap.RunAnimation("Show");
            The.SoundManager.PlaySound("GoalsAniUp");
            board.Detach();

            SetupControls(false, null, board);

            // Goals are written into the recap before waiting on it, so they are visible during
            // the Show animation.
            goalsPanelFiller.FillGoalPanel(recap, true, recap["TextGoals"]);
            yield return recap;

            // The ship animation name comes from the stage counter; for example transitionIdx 0
            // plays "0to1" and becomes 1, so the next transition plays "1to2".
            Root["TutorialShip"].RunAnimation(transitionIdx + "to" + (transitionIdx + 1));
            transitionIdx++;

            board.Locked = true;
            var btnNext = recap["BtnNext"];
            // The task stays here, polling once per frame, until the player clicks Next; the board
            // remains locked meanwhile.
            while (!btnNext.WasClicked())
            {
                yield return null;
            }

            // The board and UI come back while the recap plays its Goals animation and then its
            // Hide animation.
            cruise.RunAnimation("ShowBoard");
            match3UI.RunAnimation("Show");

            recap.RunAnimation("Goals");
            The.SoundManager.PlaySound("GoalsAniDown");

            yield return recap;
            recap.RunAnimation("Hide");

            yield return recap;

            // Input is re-enabled only after the recap's Hide animation has finished.
            LevelTransitionInProcess = false;
            board.Locked = false;

            // State moves to Tutorial before asking inGameTutorial to show the level's two
            // tutorial lists if they are required.
            state = State.Tutorial;
            inGameTutorial.ShowIfRequired(info.tutorials1, info.tutorials2);
        }

        /// <summary>
        /// Coroutine for the opening intro: plays the Intro animation, waits for a tap anywhere,
        /// shows the level goals, hides, then unlocks the board and starts tutorials.
        /// </summary>
        private IEnumerator<object> IntroTask()
            {
                // The music starts when the Intro animation reaches the RunThemeSong marker, not
                // when the task begins.
                Root.Markers["RunThemeSong"].CustomAction = () =>
                {
                    The.SoundManager.PlayMusic("SydneyIntroLoop");
                };
                // The goals panel is filled before any animation runs, so it is ready when the
                // LevelGoal01 animation shows it.
                goalsPanelFiller.FillGoalPanel(Root["GoalsLevel01"], true, Root["GoalsLevel01/TextGoals"]);
                var btn = Root["BtnTapAnywhere"];
                Root.RunAnimation("Intro");
                yield return Root;
                while (!btn.WasClicked())
                {
                    yield return null;
                }
                // During the goal animation the goals panel is shown only when hiddenUI is 0; it
                // is made visible again once the Hide animation ends.
                Root["GoalsLevel01"].Visible = info.hiddenUI == 0;
                OrientationChanged();
                Root.RunAnimation("LevelGoal01");
                // The board stays locked through the goal and hide animations and is unlocked only
                // after both finish.
                board.Locked = true;
                yield return Root;
                Root.RunAnimation("Hide");
                yield return Root;
                board.Locked = false;
                Root["GoalsLevel01"].Visible = true;
                state = State.Tutorial;
                inGameTutorial.ShowIfRequired(info.tutorials1, info.tutorials2);
            }

        /// <summary>
        /// Maps a combo count to a cheer message; counts of 2 or less produce nothing. Counts 3 to
        /// 8 each alternate between two messages via their own flag, so two combos of 6 give
        /// "GoodJob" and then "Excellent"; counts 9 to 12 and above each have one fixed message.
        /// </summary>
        private void OnBoardMulticombo(int comboCounter, bool ignoreBlockVoiceTimer)
        {
            // No cheers are shown or spoken once the level is being lost.
            if (isLosing)
                return;
            string message = null;
            string soundOverride = null;

            if (comboCounter > 12)
                message = "StrikeAMatch";
            else if (comboCounter > 11)
                message = "Fantastic";
            else if (comboCounter > 10)
                message = "TopNotch";
            else if (comboCounter > 9)
                message = "Fabulous";
            else if (comboCounter > 8)
                message = "Terrific";
            else if (comboCounter > 7)
            {
                message = alternativeSound_NiceGoing ? "BouncingAlong" : "NiceGoing";
                alternativeSound_NiceGoing = !alternativeSound_NiceGoing;
            }
            else if (comboCounter > 6)
            {
                message = alternativeSound_Amazing ? "ThingsAreLookingUp" : "Amazing";
                alternativeSound_Amazing = !alternativeSound_Amazing;
            }
            else if (comboCounter > 5)
            {
                message = alternativeMessage_GoodJob ? "Excellent" : "GoodJob";
                alternativeMessage_GoodJob = !alternativeMessage_GoodJob;
            }
            else if (comboCounter > 4)
            {
                message = alternativeSound_Awesome ? "Success" : "Awesome";
                alternativeSound_Awesome = !alternativeSound_Awesome;
            }
            else if (comboCounter > 3)
            {
                message = alternativeSound_Monumental ? "YouReWorldLeader" : "Monumental";
                alternativeSound_Monumental = !alternativeSound_Monumental;
            }
            else if (comboCounter > 2)
            {
                message = alternativeSound_Great ? "WorldFamous" : "Great";
                alternativeSound_Great = !alternativeSound_Great;
            }

            if (message != null)
            {
                // When the voice-over bundle fails to attach, only the spoken line is replaced,
                // alternating between "Great" and "GoodJob", while the message animation still
                // uses the chosen tier's message.
                bool fallback = !DLCBundles.VO.Attach();
                if (fallback)
                {
                    soundOverride = alternative_Fallback ? "Great" : "GoodJob";
                    alternative_Fallback = !alternative_Fallback;
                }
                Cheer(message, soundOverride, ignoreBlockVoiceTimer);
            }
        }

        /// <summary>
        /// Uses the screen's default Messages group as the parent of the message widgets.
        /// </summary>
        private void Cheer(string message, string soundOverride, bool ignoreBlockVoiceTimer)
        {
            Cheer(message, soundOverride, Root["Messages"], ignoreBlockVoiceTimer);
        }

        private void Cheer(string message, string soundOverride, Widget msgGroup, bool ignoreBlockVoiceTimer)
        {
            // With timed-level cheers disabled in config, both the voice and the message animation
            // are skipped on time-limited levels.
            if (The.Config.CheersOnTimedLevelsEnabled == 0 && hasTimeLimit)
            {
                return;
            }

            // The voice plays only when the block timer has run down to zero or below, or when the
            // caller ignores it; playing resets the timer to 3, while the message animation below
            // runs either way.
            if (blockVoiceTimer <= 0 || ignoreBlockVoiceTimer)
            {
                PlayVoice(soundOverride != null? soundOverride : message);
                blockVoiceTimer = 3f;
            }
            // A child widget whose id equals the message name is expected in msgGroup.
            msgGroup[message].RunAnimation("Start");
        }

        private void BtnExitClick()
        {
            // fix fast-exit-button
            if (state != State.Idle && state != State.TurnProcessing)
                return;
            // Only Idle and TurnProcessing states let the exit button go on to the exit flow.
            WantExit();
        }

        /// <summary>
        /// Handles a request to leave the level; it does nothing once the level has already been
        /// won, lost or aborted, so repeated requests after the outcome are ignored.
        /// </summary>
        private void WantExit()
        {
            if (state == State.Aborted || 
                state == State.Won || 
                state == State.WonConvertTurnsOrTime ||
                state == State.WonFinishPowerUps ||
                state == State.Lose)
                return;

            // Las Vegas levels always ask for confirmation; confirming aborts the level as a loss,
            // and both choices hide the in-game menu and clear inExitConfirmation.
            if (city == City.LasVegas)
            {
                new RichConfirmation(City.LasVegas, "You will lose your bet!", () =>
                {
                    AbortLevel(true);
                    inGameMenuControl.Hide();
                    inExitConfirmation = false;
                }, true, () =>
                {
                    inGameMenuControl.Hide();
                    inExitConfirmation = false;
                });
                return;
            }

            // A confirmation dialog is needed when a life was taken and exiting keeps it taken,
            // when the tournament asks for one, or when at least one turn was made; otherwise the
            // level is aborted at once without a loss.
            bool needLifeTakenConfirmation = takeLifeOnExit && lifeTaken;
            bool isNeedToShowExitConfirmation = Tournament.Tournament.IsNeedToShowExitConfirmation();
            bool needBetConfirmation = city == City.LasVegas;

            if (needLifeTakenConfirmation || needBetConfirmation || isNeedToShowExitConfirmation || board.AtLeastOneTurnMade)
            {
                inExitConfirmation = true;
                Action onQuit = () =>
                {
                    // A quit counts as a loss when a life was taken or the city is Everest; for
                    // example, with no life taken, at least one turn made and a non-Everest city,
                    // this calls AbortLevel(false, true).
                    AbortLevel(lifeTaken || city.IsEverest(), !lifeTaken && board.AtLeastOneTurnMade);
                    // A placement is logged when quitting has used up the last life.
                    if (lifeTaken && The.Progress.Lives == 0)
                    {
                        Toolbox.LogCustomPlacement("lives_zero");
                    }
                    inGameMenuControl.Hide();
                    inExitConfirmation = false;
                };
                bool isHard = info.IsHard;
                // The level index and sub-index are passed as -1 when levelIdentity is null.
                new ExitConfirmation(lifeTaken, !city.IsEverest() || takeLifeOnExit, onQuit, 
                    () =>
                    {
                        // on cancel
                        inGameMenuControl.Hide();
                        inExitConfirmation = false;
                    }, SuppressCarnival, city, levelIdentity == null ? -1 : levelIdentity.Index, 
                    levelIdentity == null ? -1 : levelIdentity.SubIndex, !The.Progress.InfiniteLives(), true, board.Score, isHard);
            }
            else
            {
                // With no turns made and no confirmation required, the level is aborted as a
                // non-loss with no dialog.
                AbortLevel(false);
            }
        }

        /// <summary>
        /// Ends the level early. State becomes Aborted first, so WantExit and the exit button
        /// ignore any further requests during teardown; then it restores Everest levels, stops
        /// video recording, reports stats and passes lose and loseWithoutLosingLife on to
        /// LevelComplete.
        /// </summary>
        private void AbortLevel(bool lose = false, bool loseWithoutLosingLife = false)
        {
            state = State.Aborted;
            RestoreEverestLevels();
            FinishVideoRecording(false);
            AddLivesRefillStats?.Invoke(false, lose);
            LevelComplete(false, lose, false, loseWithoutLosingLife);
            Toolbox.LogCustomPlacement("level_quit");
        }

        /// <summary>
        /// Updates powerup counter and switches between "plus" and "counter" groups as needed
        /// </summary>
        private void UpdatePowerUpCount(Widget btn, PowerUpType type)
        {
            // The level's free power-up always shows the counter group with the "Limitless"
            // animation and a localized "Free" label, whatever the stored count is.
            if (freePowerUp != null && freePowerUp == type)
            {
                btn["PlusGroup"].Visible = false;
                var limitlessGroup = btn["CounterGroup"];
                limitlessGroup.Visible = true;
                limitlessGroup.RunAnimation("Limitless");
                limitlessGroup["Counter"].Text = "[1914]Free".Localize();
                return;
            }

            // A count of 0 shows the plus group, but only on an enabled button, so a disabled
            // button with count 0 shows neither group; a count of 12 shows "12" and resizes the
            // counter for its length.
            int count = PowerUps.GetCount(type);
            bool showPlus = count == 0;
            // Widgets that are not Buttons are treated as enabled.
            var button = btn as Button;
            bool enabled = true;
            if (button != null)
                enabled = enabled && button.Enabled;
            btn["PlusGroup"].Visible = showPlus && enabled;
            btn["CounterGroup"].Visible = !showPlus;
            if (!showPlus)
            {
                var counterGroup = btn["CounterGroup"];
                var text = count.ToString();
                counterGroup["Counter"].Text = text;
                counterGroup.AdjustForLength(text);
            }
        }

        private void ShopPowerUpsPurchasedHandler(PowerUpType type, int quantity)
        {
            // Only a button currently showing the purchased type is refreshed; if none matches,
            // nothing changes.
            var btn = FindButtonForPowerUp(type);
            if (btn != null)
            {
                UpdatePowerUpCount(btn, type);
            }
        }

        /// <summary>
        /// Recomputes board layout for the current orientation and screen shape: scale, position
        /// offsets, UI layout animations and board graphics positions. It runs on orientation
        /// change and also from the intro and transition tasks.
        /// </summary>
        private void OrientationChanged()
        {
            // A landscape screen that is not 4:3 counts as the small-board case, the only case in
            // which the board may be scaled down.
            bool isSmallBoard = !The.Application.IsWindowSize4x3 && !The.Application.IsPortraitOrientation;
            Board.CellSize = new Vector2(85f, 85f);
            iPhoneBoardOffset = new Vector2();
            var scale = Vector2.One;
            if (isSmallBoard)
            {
                IntVector2 minPos, maxPos;
                if (isSmallBoard && board.CalcBoardMaxMins(out minPos, out maxPos))
                {
                    // The extent is taken along Y; the board is shrunk when it reaches the limit
                    // of 9, or 7 with an extra animation. For example 9 gives f = (765 - 40) / 765
                    // ≈ 0.948, and 7 gives (595 - 40) / 595 ≈ 0.933.
                    int width = maxPos.Y - minPos.Y + 1;
                    int maxBoardWidth = extraAnimation == null? 9: 7;
                    if (width >= maxBoardWidth)
                    {
                        var f = (85f * maxBoardWidth - 40f) / (85f * maxBoardWidth);
                        scale = new Vector2(f);
                        // The iPhone X offset is applied only when the board has been scaled down.
                        if (Toolbox.IsIPhoneX())
                        {
                            iPhoneBoardOffset = new Vector2(0, 20);
                        }
                    }
                }
            }
            // Outside the intro the container is centered on its parent and shifted by the board's
            // own offset; in the intro, position comes from the intro size or from cached
            // positions.
            if (!intro)
            {
                boardContainer.CenterOnParent();
                boardContainer.Position += board.CalcOffset();
            }
            if (intro)
            {
                ApplyScale();
                if (info.hiddenUI != 0 || The.Application.IsPortraitOrientation)
                {
                    CacheBoardPositions();
                    boardContainer.Size = CalcIntroBoardSize();
                    boardContainer.Position = CalcIntroBoardPosition();
                }
                else
                {
                    ApplyCachedPosition();
                }
                ((boardContainer.Parent as Widget)["Messages"]).Position = boardContainer.Position;
            }
            // An extra animation moves the board up by 80 to make room for it.
            if (extraAnimation != null)
                boardContainer.Position -= new Vector2(0, 80);

            // A wide bonus panel shifts the board by 50 times the factor, upward in portrait and
            // left in landscape.
            if (wideBonusPanel)
            {
                Vector2 offset = (The.Application.IsPortraitOrientation ? new Vector2(0, -50) : new Vector2(-50, 0))
                    * wideBonusPanelOffsetFactor;
                boardContainer.Position += offset;
            }
            buttonsContainer.ArrangeChildren();

            if (deliverStoneGoal > 0)
            {
                board.ShowCornerstoneTargets();
            }
            // The default position includes the iPhone offset; on longboards each area index adds
            // that offset again, so area 2 on a scaled iPhone X adds (0, 40) on top of
            // LongboardOffset.
            defaultBoardPosition = boardContainer.Position + iPhoneBoardOffset;
            if (board.LongboardActiveAreas != null)
            {
                boardContainer.Position = defaultBoardPosition + board.LongboardOffset
                    + board.CurrentLongboardAreaIndex * iPhoneBoardOffset;
            }
            // Scale is applied after the position has been settled.
            boardContainer.Scale = scale;
            // The first position key, when it sits at frame 0, has its X moved to the center of
            // the board container's parent, converted into the keys' parent space; its Y is kept.
            if (city == City.OutbackChallenge)
            {
                var keys = Root["OutbackChallengeKeys"];
                var anim = keys.Animators["Position"] as Vector2Animator;
                if (anim.Keys.Count > 0 && anim.Keys[0].Frame == 0)
                {
                    var position = anim.Keys[0].Value;
                    var FishermanGroup = boardContainer.Parent.AsWidget;
                    position.X = FishermanGroup.CalcTransitionToSpaceOf(keys.Parent.AsWidget).TransformVector(FishermanGroup.Size/2).X;
                    anim.Keys[0].Value = position;
                }
            }
            // Teleports, cell graphics and the desert mask are refreshed after the container has
            // moved or been rescaled.
            board.ShowTeleports();
            board.UpdateCellGraphicsPositions();
            board.UpdateDesertMaskSize();

            // Outside the NewSO layout, the extra animation is moved into the container for the
            // current orientation.
            if (extraAnimation != null && !NewSO())
            {
                extraAnimation.Unlink();
                if (The.Application.IsPortraitOrientation)
                {
                    Root["SecondaryGoalAnimsContainerPortrait"].AddNode(extraAnimation);
                }
                else
                {
                    Root["SecondaryGoalAnimsContainerLandscape"].AddNode(extraAnimation);
                }
            }

            // The layout animation name is built from parts; for example landscape with no goals
            // and no res gives "LandscapeNoGoalsNoRes", NewSO gives "PortraitNEWSO" or
            // "LandscapeNEWSO" whatever the goals are, and an intro with hidden UI plays "NoUI".
            string aniName = The.Application.IsPortraitOrientation ? "Portrait" : "Landscape";
            if (NewSO())
            {
                aniName = aniName + "NEWSO";
            }
            else
            {
                if (goals.Count == 0)
                {
                    aniName = aniName + "NoGoals";
                }
                if (!hasRes)
                {
                    aniName = aniName + "NoRes";
                }
            }
            Root["UILeftTopGroupRotation"].RunAnimation(intro && info.hiddenUI > 0 ? "NoUI" : aniName);
            cheatsPanel.OrientationChanged();
        }


        private void SetupExtraMovesPanel()
        {
            Widget panel = Root["ExtraMoves"];
            panel["Counter"].Text = The.Progress.PowerUpExtraMovesCount.ToString();
            // "Have" or "HaveNot" is chosen by whether the stored count is above zero.
            panel.RunAnimation(The.Progress.PowerUpExtraMovesCount > 0 ? "Have" : "HaveNot");
        }

        private void SetupExtraTimePanel()
        {
            Widget panel = Root["ExtraTime"];
            panel["Counter"].Text = The.Progress.PowerUpExtraTimeCount.ToString();
            panel.RunAnimation(The.Progress.PowerUpExtraTimeCount > 0 ? "Have" : "HaveNot");
        }

        /// <summary>
        /// Assigns a power-up type to a button. The BoosterTypeAni animation name doubles as the
        /// key FindButtonForPowerUp matches and as the tip description UpdateBonusTip shows;
        /// FrozenTime is disabled while time is frozen permanently.
        /// </summary>
        private void SetBonusForPowerUpButton(Widget btn, PowerUpType type)
        {
            btn["BoosterTypeAni"].RunAnimation(type.ToString());
            if (type == PowerUpType.FrozenTime)
            {
                (btn as Button).Enabled = timeFrozen != TimeFrozenType.Permanent;
            }
            else
            {
                (btn as Button).Enabled = true;
            }

            UpdatePowerUpCount(btn, type);

            // The click handler is replaced on every call, so a button only ever acts for its
            // latest type.
            btn.Clicked = () =>
            {
                // Clicks are ignored while the power-up group is animating, while this button's
                // tip is showing, and during a squeeze for types not in AllowedBonusesInSqueeze.
                if (!powerUpGroup.IsStopped)
                    return;
                if (bonusTipAttachment == btn)
                    return;
                if (board != null && board.IsSqueezed && !board.AllowedBonusesInSqueeze.Contains(type))
                {
                    return;
                }
                if (board != null)
                {
                    // A pending tutorial condition is reported before the power-up is activated.
                    board.TutorialConditionDone?.Invoke();
                }
                ActivatePowerUp(btn, type);
            };
        }

        /// <summary>
        /// Returns the first button whose current animation is "Press", or null when none is being
        /// pressed.
        /// </summary>
        private Widget FindPressedPowerUpButton()
        {
            foreach (var b in powerUpButtons)
            {
                if (b.CurrentAnimation == "Press")
                {
                    return b;
                }
            }

            return null;
        }

        /// <summary>
        /// Endless coroutine that shows a description tip for a held power-up button. A button must
        /// stay pressed for six 0.1-second checks, about 0.6 seconds, or the scan starts over; the
        /// tip then stays until release, and bonusTipAttachment marks the button so its click
        /// handler ignores the release.
        /// </summary>
        private IEnumerator<object> UpdateBonusTip()
        {
            while (true)
            {
                var btn = FindPressedPowerUpButton();
                if (btn != null)
                {
                    bool stillPressed = true;
                    for (int i = 0; i < 6; i++)
                    {
                        yield return 0.1f;
                        if (btn.CurrentAnimation != "Press")
                        {
                            stillPressed = false;
                            break;
                        }
                    }
                    if (!stillPressed)
                    {
                        continue;
                    }

                    bonusTip.RunAnimation("Show");
                    // The description animation has the same name as the button's type animation.
                    bonusTip["BonusDescription"].RunAnimation(btn["BoosterTypeAni"].CurrentAnimation);
                    bonusTipAttachment = btn;

                    do
                    {
                        yield return 0;

                    } while (btn.CurrentAnimation == "Press");

                    bonusTip.RunAnimation("Hide");
                    yield return bonusTip;
                    // The attachment is cleared only after the Hide animation finishes, so clicks
                    // on this button stay blocked until then.
                    bonusTipAttachment = null;
                }

                // Waits one frame between scans for a pressed button.
                yield return 0;
            }
        }

        #region Goal helper button

        /// <summary>
        /// Returns power-up button for a given type, so that user could find 
        /// the button for a power-up after he has got it
        /// </summary>
        public Widget FindButtonForPowerUp(PowerUpType type)
        {
            // Matches on the type name that SetBonusForPowerUpButton set as the animation; returns
            // null when no button has it.
            var typeStr = type.ToString();
            foreach (var b in powerUpButtons)
            {
                if (b["BoosterTypeAni"].CurrentAnimation == typeStr)
                {
                    return b;
                }
            }
            return null;
        }

        private void UpdatePowerUpPage()
        {
            // Pages advance by 3 entries; for example page 1 with 5 available power-ups and 3
            // buttons shows entries 3 and 4 and hides the third button.
            int start = currentPowerUpPage * 3;
            for (int i = 0; i < powerUpButtons.Length; i++)
            {
                int index = start + i;
                if (index < availablePowerUps.Count)
                {
                    powerUpButtons[i].Visible = true;
                    SetBonusForPowerUpButton(powerUpButtons[i], availablePowerUps[index]);
                }
                else
                {
                    powerUpButtons[i].Visible = false;
                }
            }
        }

        /// <summary>
        /// Raises the boosters group to the helper board layer and fills the helper for the chosen
        /// goal, whose widget is placed two layers above that.
        /// </summary>
        private void ShowGoalHelper(GoalType goalType, Widget goalWidget, Dictionary<GoalType, Widget> goals)
        {
            var pupHelperBoosters = Root["UIRightBottomGroupRotation"];
            var goalHelper = Root["GoalHelper"];
            pupHelperBoosters.Layer = pupHelperBoardLayer;
            goalHelper.Layer = 0;
            SetGoalHelper(goalHelper, goalType, goalWidget, goals.Values);
            goalHelper.RunAnimation("Show");
            goalHelperShown = true;
        }

        private void SetGoalHelper(Widget helper, GoalType goalType, Widget goalWidget, 
            IEnumerable<Widget> goals)
        {
            // Every goal widget is reset to layer 0 first, so only the selected goal stands out.
            foreach (var value in goals)
            {
                value.Layer = 0;
            }
            goalWidget.Layer = pupHelperBoardLayer + 2;
            string animation = null;
            // Cornerstone and Walls share the "Drop" hints, and all eight marble goals share
            // "Marble".
            switch (goalType)
            {
                case GoalType.Tech: animation = "Tech"; break;
                case GoalType.Sci: animation = "Science"; break;
                case GoalType.Art: animation = "Art"; break;
                case GoalType.Tile: animation = "Tile"; break;
                case GoalType.Cornerstone:
                case GoalType.Walls: animation = "Drop"; break;
                case GoalType.MatchAround: animation = "MatchAround"; break;
                case GoalType.Trash: animation = "Trash"; break;
                case GoalType.Ice: animation = "Ice"; break;
                case GoalType.Desert: animation = "Desert"; break;
                case GoalType.AreaBomb: animation = "AreaBomb"; break;
                case GoalType.LineBomb: animation = "LineBomb"; break;
                case GoalType.Lightning: animation = "Lightning"; break;
                case GoalType.BlockerBomb: animation = "BlockerBomb"; break;
                case GoalType.HiddenObject: animation = "HiddenObject"; break;
                case GoalType.Marble00:
                case GoalType.Marble01:
                case GoalType.Marble02:
                case GoalType.Marble03:
                case GoalType.Marble04:
                case GoalType.Marble05:
                case GoalType.Marble06:
                case GoalType.Marble07:
                    animation = "Marble"; break;
            }
            goalHelperGoalType = goalType;
            var description = helper["Info"]["Description"];
            (description["Name"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
            // The description jumps straight to the goal's marker frame and applies its animators
            // there, instead of playing an animation.
            description.DefaultAnimation.Frame = description.Markers[animation].Frame;
            description.DefaultAnimation.ApplyAnimators(description);
            var hintsGroup = helper["Ani"]["BlockerHints"];
            // For marble goals the name shows remaining and total counts; a goal of 20 with 7
            // destroyed shows 13 and 20, and a marble kind with no destroyed entry counts as 0.
            if (goalType.IsMarbleGoal())
            {
                ColorizeMarbleGoalHelper(hintsGroup["Marble"], goalType);
                var marbleKind = goalType.GetMarbleGoalKind();
                var marblesDestroyed = board.ItemsOfKindDestoryed.ContainsKey(marbleKind)?
                    board.ItemsOfKindDestoryed[marbleKind] : 0;
                var marblesGoal = info.marbleGoals.Goals[goalType.GetMarbleGoalIndex()];
                description["Name"].Text = string.Format(description["Name"].Text.Localize(),
                    (marblesGoal - marblesDestroyed).Localize(),
                    marblesGoal.Localize());
            }
            hintsGroup.RunAnimation(animation);
            helper.Update(0.001f);
            HighlightItemsForGoal(goalType);
        }

        /// <summary>
        /// Runs a color animation on each child of every direct child named "Marble"; goal index 0
        /// gives "Marble10" and index 3 gives "Marble13".
        /// </summary>
        private void ColorizeMarbleGoalHelper(Widget widget, GoalType type)
        {
            var marble = widget.Nodes.Where(n => n.Id == "Marble");
            foreach (var marbleGroup in marble)
            {
                foreach (var marbleAnim in marbleGroup.Nodes)
                {
                    marbleAnim.RunAnimation($"Marble{type.GetMarbleGoalIndex() + 10:00}");
                }
            }
        }

        private void HideGoalHelper(bool switchLayerImmediately = false, Action onHidden = null)
        {
            // Does nothing when the helper is not shown; the flag is cleared at the end, so a
            // second call before the hide finishes is also ignored.
            if (!goalHelperShown)
            {
                return;
            }
            // The immediate path resets layers at once and cleans up when the hide animation
            // stops; the other path resets layers only after the hide has finished.
            if (switchLayerImmediately)
            {
                foreach (var goal in goals.Values)
                {
                    goal.Layer = 0;
                }
                var pupHelperBoosters = Root["UIRightBottomGroupRotation"];
                var goalHelper = Root["GoalHelper"];
                boardContainer.Layer = 0;
                pupHelperBoosters.Layer = 0;
                Root["GoalHelper"].RunAnimation("Hide");
                // The handler removes itself when the hide ends, so later stops of this widget do
                // not rerun it.
                var hiddenTask = goalHelperReHighlightMasksTask;
                Action onHelperStopped = null;
                onHelperStopped = () =>
                {
                    goalHelper.AnimationStopped -= onHelperStopped;
                    // The mask task is captured when the hide starts, so the task disposed is the
                    // one running then, not one started later by a new highlight.
                    hiddenTask?.Dispose();
                    onHidden?.SafeInvoke();
                };
                goalHelper.AnimationStopped += onHelperStopped;
            }
            else
            {
                Root.Tasks.Add(HideGoalHelperTask(onHidden));
            }
            goalHelperShown = false;
        }

        /// <summary>
        /// Plays the helper's Hide animation, then resets goal and booster layers, stops the mask
        /// task and calls onHidden.
        /// </summary>
        private IEnumerator<object> HideGoalHelperTask(Action onHidden = null)
        {
            var boosters = Root["UIRightBottomGroupRotation"];
            var goalHelper = Root["GoalHelper"];
            goalHelper.RunAnimation("Hide");
            yield return goalHelper;
            foreach (var goal in goals.Values)
            {
                goal.Layer = 0;
            }
            boosters.Layer = 0;
            goalHelperReHighlightMasksTask?.Dispose();
            onHidden?.SafeInvoke();
        }

        /// <summary>
        /// Replaces the highlight masks: old clones are unlinked, and one clone of the CellOrigin
        /// template is made per goal cell. goalHelperCells and goalHelperCellMasks grow together,
        /// so the same index refers to the same cell in both lists.
        /// </summary>
        private void HighlightItemsForGoal(GoalType goalType)
        {
            foreach (var m in goalHelperCellMasks)
            {
                m.Unlink();
            }
            goalHelperCells.Clear();
            goalHelperCellMasks.Clear();
            Vector2 csize = BoardCellSize();
            var origin = Root["GoalHelper/CellOrigin"];
            foreach (IntVector2 cell in GetCellsForGoal(goalType))
            {
                var c = origin.DeepCloneFast<Widget>();
                c.Size = csize;
                c.Position = BoardCellPos(cell);
                c.Visible = true;
                c.PushToNode(origin.Parent);
                goalHelperCellMasks.Add(c);
                goalHelperCells.Add(cell);
            }
            goalHelperReHighlightMasksTask?.Dispose();
            // Any earlier re-highlight task is disposed before a new one starts, so only one task
            // updates the masks.
            goalHelperReHighlightMasksTask = Root.Tasks.Add(GoalHelperReHighlightMasks());
        }

        // MAN2-3055 didn't found the reason why masks move on game start (or was fixed by project settings corrections).
        // fix consists of frequent position update of a few nodes, engine does needed job in next update cell
        private IEnumerator<object> GoalHelperReHighlightMasks()
        {
            // Runs once per frame until disposed, resetting each mask's position and size from its
            // cell; it relies on both lists keeping equal length and matching order.
            while (true)
            {
                Vector2 csize = BoardCellSize();
                for (int i = 0; i < goalHelperCells.Count; ++i)
                {
                    goalHelperCellMasks[i].Position = BoardCellPos(goalHelperCells[i]);
                    goalHelperCellMasks[i].Size = csize;
                }
                yield return null;
            }
        }
        #endregion




    }
}
