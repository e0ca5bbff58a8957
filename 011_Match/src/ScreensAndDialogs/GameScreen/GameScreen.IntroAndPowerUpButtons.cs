/*
 * Runs the game screen's intro, tutorial, cheer, exit and power-up bar logic as coroutines and
 * button handlers on the partial GameScreen. Coroutines pause by yielding seconds, widgets or
 * Task.WaitWhile conditions. They fly a surprise reward to a board cell, grant extra moves bought
 * with a video, play level-type banners and run a one-time bonus-level tutorial that squeezes play
 * to the free power-up. Exit requests go through WantExit, which either aborts at once or opens an
 * ExitConfirmation whose callbacks call AbortLevel. Orientation changes recompute the board
 * position, and power-up buttons are paged three per page with their counts cached to skip
 * redundant refreshes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using TravelMatch.Types;
using Match.Tutorial;
using Match.Testing;
using TravelMatch.Types.Components;

namespace Match.ScreensAndDialogs.GameScreen
{
	public abstract partial class GameScreen : AsyncDialog
	{
		/// <summary>
		/// Signature for handlers that take a name, an integer value and three detail strings.
		/// </summary>
		public delegate void KontagentHandler(string name, int value, string details1, string details2, string details3);
		/// <summary>
		/// When SurpriseReward is set, picks a board cell, waits half a second, then flies a cloned
		/// animation from flyingAnimsContainer's position to that cell. The reward is placed on the
		/// cell only when the animation stops. If Board offers no cell, SurpriseReward is cleared
		/// and nothing flies.
		/// </summary>
		private IEnumerator<object> SetupSurpriseReward()
		{
			if (!SurpriseReward)
				yield break;
			var cell = Board.GetCellForSurpriseReward();
			if (cell == null)
			{
				SurpriseReward = false;
				yield break;
			}
			yield return 0.5f;

			var anim = flyingSurpriseRewardProtoIn.Clone() as Widget;
			flyingAnimsContainer.AddNode(anim);

			var spline = anim["Spline"];

			// Start and target are converted into the animation's space and divided by the spline
			// size, because spline points are stored as fractions of it; e.g. a target at
			// (200,100) on a spline sized (400,400) becomes (0.5,0.25).
			var start = flyingAnimsContainer.CalcTransitionToSpaceOf(anim) * flyingAnimsContainer.Position;
			spline.Find<SplinePoint>("Start").Position = (start / spline.Size);
			var target = boardContainer.CalcTransitionToSpaceOf(anim) * Board.CellCenter(cell.Position);
			spline.Find<SplinePoint>("Target").Position = (target / spline.Size);
			anim.Update(0);
			anim.RunAnimation("Born");

			// Counts flights in progress; the decrement in AnimationStopped balances this
			// increment.
			numTimeFlyingAnims++;

			// Unlinking, the counter decrement and placing the reward all happen together once the
			// flight ends, so the reward never appears before the animation reaches the cell.
			anim.AnimationStopped += () =>
			{
				anim.Unlink();
				numTimeFlyingAnims--;
				Board.SetupSurpriseReward(cell);
			};

			// Keeps the coroutine alive until the default animation stops, so a caller yielding
			// this task waits for the whole flight.
			while (anim.DefaultAnimation.IsRunning)
				yield return null;
		}

		/// <summary>
		/// Acts only if extraMovesVideoWatched is set, and waits 0.8 s first when delayExtraMoves
		/// is true. The loaded scene homes its spline toward the ExtraMoves icon. turnLimit is
		/// raised by ExtraMovesPowerUpGain only after the Show animation completes, and the use is
		/// then tracked as paid by ads.
		/// </summary>
		private IEnumerator<object> ShowApplyAnimationForWatchedRewardedExtraMovesVideo(bool delayExtraMoves)
		{
			if (extraMovesVideoWatched)
			{
				if (delayExtraMoves)
				{
					yield return 0.8f;
				}
				var extraMovesAnim = Node.Load<Widget>("Shell/UiScenes/GameScreenExtraMoves");
				var extraMovesIcon = Root["ExtraMoves"];
				Root.PushNode(extraMovesAnim);
				extraMovesAnim.CenterOnParent();
				var swoop = extraMovesAnim["Spline"].Components.GetOrAdd<SplineHomingComponent>();
				swoop.Target = extraMovesIcon;
				swoop.StartingPosition = extraMovesAnim["ExtraMovesFrame"];
				yield return extraMovesAnim["ExtraMovesFrame"].RunAnimation("Show");
				turnLimit += The.Config.ExtraMovesPowerUpGain;
				DataTrackingPowerUpUseEvent(PowerUpType.ExtraMoves, SpendBoosterType.Ads);
				// The scene is disposed before the sound and counter effect, which then play on
				// the existing LimitsGroup icon.
				extraMovesAnim.UnlinkAndDispose();
				The.SoundManager.PlaySound("+5Moves");
				yield return LimitsGroup["IconMoves/AddFX"].RunAnimation("Start");
			}
		}

		/// <summary>
		/// Chooses one banner. A timed level with turns left gets the timed-bomb banner, any other
		/// timed level gets the timed banner, and an untimed level with turns left gets the bomb
		/// banner. Otherwise nothing plays and the coroutine ends at once.
		/// </summary>
		private IEnumerator<object> ShowAnimationsForLevelType()
		{
			if (hasTimeLimit && Board.GetTurnsLeft(false) > 0)
			{
				// Freezes the timer as Temporarily only if it was not frozen, and unfreezes only
				// if it is still Temporarily afterwards, so a Permanent freeze or one set
				// elsewhere during the banner is kept.
				if (timeFrozen == TimeFrozenType.None)
					timeFrozen = TimeFrozenType.Temporarily;
				var ani = Root["TimedBombLevelAnimation"];
				ani.Find<SimpleText>("Text").OverflowMode = TextOverflowMode.Overflow;
				ani.RunAnimation("Start");
				// Waits for the banner animation before the timer state is restored.
				yield return ani;
				if (timeFrozen == TimeFrozenType.Temporarily)
					timeFrozen = TimeFrozenType.None;
			}
			else if (hasTimeLimit)
			{
				if (timeFrozen == TimeFrozenType.None)
					timeFrozen = TimeFrozenType.Temporarily;
				var ani = Root["TimedLevelAnimation"];
				ani.Find<SimpleText>("Text").OverflowMode = TextOverflowMode.Overflow;
				ani.RunAnimation("Start");
				yield return ani;
				if (timeFrozen == TimeFrozenType.Temporarily)
					timeFrozen = TimeFrozenType.None;
			}
			else if (Board.GetTurnsLeft(false) > 0)
			{
				var ani = Root["BombLevelAnimation"];
				ani.RunAnimation("Start");
				yield return ani;
			}
		}

		/// <summary>
		/// On a bonus level whose tutorial for freePowerUp has not run, shows up to two steps, one
		/// from each table. Each step waits out any running tutorial, squeezes the board so only
		/// the free power-up is allowed and points a tutorial bubble at its button. It then waits
		/// for the power-up to finish and the board to unlock before clearing the tutorial flags.
		/// </summary>
		private IEnumerator<object> ShowBonusLevelTutorial()
		{
			if (BonusLevel)
			{
				// Expects freePowerUp to hold a value on bonus levels, since reading Value from an
				// empty nullable throws.
				if (!The.Progress.BonusLevelTutorialRun(freePowerUp.Value))
				{
					// Two tables keyed by power-up type, built with different boolean arguments.
					// The Shovel text takes its string id from config, while the other entries use
					// fixed ids.
					var tutorials = new List<Dictionary<PowerUpType, BonusLevelTutorialInfo>>()
					{
						BonusLevelTutorialInfo.MakeTutorialInfosFromStrings(new Dictionary<PowerUpType,string>()
						{
							{ PowerUpType.Stripes,    "[18726] Try Line Crush Boost! It will turn any target gummy into a Line Crush. To use it, tap and drag in the direction you want it to clear." },
							{ PowerUpType.SonicWave,  "[18727] Try Sonic Wave! It clears 3 cells bellow all souvenirs." },
							{ PowerUpType.ColorBomb,  "[18728] Try Color Blast! It clears all gummies of the same color from the board." },
							{ PowerUpType.Shovel,     $"[{The.Config.PowerUpShovelTutorialStringId}] Try Shovel Boost! It clears a single gummy from the board." },
							{ PowerUpType.Shuffle,    "[18730] Let me show you the Shuffle boost! Tap and it randomly rearranges the board. Give it a try!" },
							{ PowerUpType.Earthquake, "[18731] This is the Quake Boost. It clears the cell you tap and 4 other random blocked elements. Give it a try!" },
							{ PowerUpType.Wind,       "[18732] Let me show you the Wind boost! Tap on a gummy or souvenir, and then tap on another to switch their places! Give it a try!" },
							{ PowerUpType.Waterfall,  "[18733] Try Waterfall Boost! It clears an entire vertical column. You have unlimited Waterfall Boosts on this level." },
							{ PowerUpType.Cloud,      "[18734] Let me show you how Rain clears away the sand! Tap on a sand tile to clear it and 4 other random sand tiles! Give it a try!" },
							{ PowerUpType.Oasis,      "[18735] Let me show you the Oasis boost! Tap on a cracked sand tile to stop it from generating more sand. Give it a try!" },
							{ PowerUpType.Sunshine,   "[18736] Let me show you the Sunshine Boost! This boost melts away a single layer of ice. Give it a try!" }
						}, true),

						BonusLevelTutorialInfo.MakeTutorialInfosFromStrings(new Dictionary<PowerUpType,string>()
						{
							{ PowerUpType.Stripes,    "[18737] You have unlimited Line Crush Boosts on this level." },
							{ PowerUpType.SonicWave,  "[18738] You have unlimited Sonic Waves on this level." },
							{ PowerUpType.ColorBomb,  "[18739] You have unlimited Color Blasts on this level." },
							{ PowerUpType.Shovel,     "[18740] You have unlimited Shovel Boosts on this level." },
							{ PowerUpType.Shuffle,    "[18741] You have an unlimited Shuffle Boosts to use on this level." },
							{ PowerUpType.Earthquake, "[18742] You have unlimited Quakes on this level!" },
							{ PowerUpType.Wind,       "[18743] You have an unlimited Wind Boosts to use on this level." },
							{ PowerUpType.Waterfall,  "[18744] You have unlimited Waterfall Boosts on this level." },
							{ PowerUpType.Cloud,      "[18745] You have an unlimited Rain boosts to use on this level." },
							{ PowerUpType.Oasis,      "[18746] You have an unlimited Oasis boosts to use on this level." },
							{ PowerUpType.Sunshine,   "[18747] You have unlimited Sunshines on this level!" }
						}, false)
					};
					// Steps run in list order, so the first table's message is always shown before
					// the second.
					foreach (var dict in tutorials)
					{
						if (dict.TryGetValue(freePowerUp.Value, out BonusLevelTutorialInfo info))
						{
							// wait until higher-prio tutorial is shown
							yield return Task.WaitWhile(() => state == State.Tutorial);

							var message = info;
							var button = FindButtonForPowerUp(freePowerUp.Value);
							if (button != null)
							{
								if (freePowerUp.Value == PowerUpType.Wind)
								{
									// Each kludge flag takes the NewFTUETutorials setting only for
									// its own power-up, and all of them are reset to false once
									// the step ends.
									Board.UglyWindTutorKludge = The.Config.NewFTUETutorials;
								}
								else if (freePowerUp.Value == PowerUpType.Shovel)
								{
									Board.UglyShovelTutorKludge = The.Config.NewFTUETutorials;
									powerUpHelperHighlightEnabled = true;
								}
								// The squeeze limits play, and AllowedBonusesInSqueeze is also
								// checked by the button click handler, so only the free power-up
								// can be activated.
								Board.SqeezePlayToCells();
								Board.AllowedBonusesInSqueeze = new List<PowerUpType>() { freePowerUp.Value };
								// CalcTargetPoint is a lambda, so the button's world position is
								// read whenever the scene asks for it. ReleaseCallback undoes the
								// squeeze when the scene is released.
								var tutorialInfo = new TutorialInfo()
								{
									Text = message.Text,
									Highlight = The.Config.CompactTutorialsEnabled ? TutorialHighlight.Off : TutorialHighlight.Circle,
									CalcTargetPoint = () => button.CalcPositionInSpaceOf(The.World),
									ReleaseCallback = (scene) => Board.UnsqeezePlay(),
									CloseMode = TutorialCloseMode.ClickThrough,
									DimMode = TutorialBackgroundDim.Dark,
									Accent = TutorialAccent.Circle,
									SamAnimation = TravelMatch.Types.Sam.SamAnimation.A,
									ForcePlacement = TutorialPlacement.Auto,
									PositionMode = PositionMode.AutomaticPreferHorizontal,
									Intro = The.Config.CompactTutorialsEnabled
								};
								// While state is Tutorial, BtnExitClick ignores exit clicks. The
								// state returns to TurnProcessing after the scene.
								state = State.Tutorial;
								// A hard message restricts input to the button's scope and lifts
								// the restriction after the scene; otherwise the scene reads input
								// from Root.
								if (message.IsHard)
								{
									button.Input.RestrictScope();
								}
								else
								{
									tutorialInfo.ForceInputSource = Root;
								}
								yield return inGameTutorial.ShowTutorialScene(tutorialInfo);
								if (message.IsHard)
								{
									button.Input.DerestrictScope();
								}
								state = State.TurnProcessing;
								// wait for the bonus to finish
								yield return Task.WaitWhile(() => Board.PowerUpMode != null);
								// wait until the board is completely stable
								yield return Task.WaitWhile(() => Board.LockControl() == true);
								Board.UglyWindTutorKludge = false;
								Board.UglyShovelTutorKludge = false;
								powerUpHelperHighlightEnabled = false;
							}
							else
							{
								Debug.Write($"Warning: button for {freePowerUp.Value} power-up not found, can't show tutorial");
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Fills the goals panel, locks the board and plays Intro, then waits for Intro to end and
		/// for a click on either the tap-anywhere button or the frame group. It then starts the
		/// intro music, reapplies the layout and plays Hide with the board still locked. Finally it
		/// unlocks the board, sets state to Tutorial and lets inGameTutorial show any level
		/// tutorials.
		/// </summary>
		private IEnumerator<object> IntroTask()
		{
			// initial animations
			goalsPanelFiller.FillGoalPanel(Root["GoalsLevel01"], true, Root["GoalsLevel01/TextGoals"]);

			Board.Locked = true;
			var btnTapAnywhere = Root["BtnTapAnywhere"];
			var btnFrameGroup = Root["FrameGroup"];
			Root.RunAnimation("Intro");
			
			// calls OrientationChanged() at the exact moment when the board becomes visible
			Root["CruiseShipIntro"].DefaultAnimation.Markers["ShowBoard"].CustomAction = () => this.OrientationChanged();
			yield return Root;
			while (!btnTapAnywhere.WasClicked() && !btnFrameGroup.WasClicked())
				yield return null;

			The.SoundManager.PlayMusic("SydneyIntroLoop", true, 1f, 0.5f);
			// The goals panel stays hidden during Hide when info.hiddenUI is nonzero and is shown
			// once Hide has finished.
			Root["GoalsLevel01"].Visible = info.hiddenUI == 0;
			OrientationChanged();
			Board.Locked = true;
			Root.RunAnimation("Hide");
			yield return Root;
			Board.Locked = false;
			Root["GoalsLevel01"].Visible = true;
			// Setting Tutorial before ShowIfRequired also holds ShowBonusLevelTutorial's wait
			// until the state changes.
			state = State.Tutorial;
			inGameTutorial.ShowIfRequired(info.tutorials1, info.tutorials2);
		}

		/// <summary>
		/// Maps a combo count to a cheer, from StrikeAMatch above 12 down to the tier above 2;
		/// counts of 2 or less play nothing. Counts from 3 to 8 alternate between two names through
		/// their own toggles, so successive counts of 3 switch between Great and WorldFamous.
		/// Nothing plays while losing or in bot frame-skip mode.
		/// </summary>
		private void OnBoardMulticombo(int comboCounter, bool ignoreBlockVoiceTimer)
		{
			if (isLosing || Bot.FrameSkipMode)
				return;
			string soundName = null;
			string soundOverride = null;
			if (comboCounter > 12)
				soundName = "StrikeAMatch";
			else if (comboCounter > 11)
				soundName = "Fantastic";
			else if (comboCounter > 10)
				soundName = "TopNotch";
			else if (comboCounter > 9)
				soundName = "Fabulous";
			else if (comboCounter > 8)
				soundName = "Terrific";
			else if (comboCounter > 7)
			{
				soundName = alternativeSound_NiceGoing ? "BouncingAlong" : "NiceGoing";
				alternativeSound_NiceGoing = !alternativeSound_NiceGoing;
			}
			else if (comboCounter > 6)
			{
				soundName = alternativeSound_Amazing ? "ThingsAreLookingUp" : "Amazing";
				alternativeSound_Amazing = !alternativeSound_Amazing;
			}
			else if (comboCounter > 5)
			{
				soundName = alternativeMessage_GoodJob ? "Excellent" : "GoodJob";
				alternativeMessage_GoodJob = !alternativeMessage_GoodJob;
			}
			else if (comboCounter > 4)
			{
				soundName = alternativeSound_Awesome ? "Success" : "Awesome";
				alternativeSound_Awesome = !alternativeSound_Awesome;
			}
			else if (comboCounter > 3)
			{
				soundName = alternativeSound_Monumental ? "YouReWorldLeader" : "Monumental";
				alternativeSound_Monumental = !alternativeSound_Monumental;
			}
			else if (comboCounter > 2)
			{
				soundName = alternativeSound_Great ? "WorldFamous" : "Great";
				alternativeSound_Great = !alternativeSound_Great;
			}

			if (soundName != null)
			{
				// If the VO bundle cannot be attached, the spoken line falls back to alternating
				// Great and GoodJob, while the on-screen message still uses soundName.
				if (!DLCBundles.VO.Attach())
				{
					soundOverride = alternative_Fallback ? "Great" : "GoodJob";
					alternative_Fallback = !alternative_Fallback;
				}
				Cheer(soundName, soundOverride, ignoreBlockVoiceTimer);
			}
		}

		/// <summary>
		/// Shortcut that shows the message in the Messages group.
		/// </summary>
		void Cheer(string message, string soundOverride = null, bool ignoreBlockVoiceTimer = false)
		{
			Cheer(message, soundOverride, Root["Messages"], ignoreBlockVoiceTimer);
		}

		/// <summary>
		/// Voice and message are handled separately. The voice plays only when blockVoiceTimer is
		/// at or below zero, or when the caller ignores it, and then rearms the timer to 3 seconds.
		/// The message animation plays on every call. Both are skipped when voiceovers are disabled
		/// or cheers are off for timed levels.
		/// </summary>
		void Cheer(string message, string soundOverride, Widget msgGroup, bool ignoreBlockVoiceTimer)
		{
			if (The.ApplicationData.DisableVoiceovers ||
				(The.Config.CheersOnTimedLevelsEnabled == 0 && hasTimeLimit))
			{
				return;
			}
			if (blockVoiceTimer <= 0 || ignoreBlockVoiceTimer)
			{
				PlayVoice(soundOverride ?? message);
				blockVoiceTimer = 3.0f;
			}
			msgGroup[message].RunAnimation("Start");
		}

		void BtnExitClick()
		{
			if (state == State.Idle || state == State.TurnProcessing)
			{
				WantExit();
			}
		}

		/// <summary>
		/// Any one of the listed conditions is enough to require confirmation.
		/// </summary>
		private bool ShouldShowExitConfirmation()
		{
			bool confirmationIsNeededForThisLevel =
				(takeLifeOnExit && lifeTaken) || // 1. a life has already been taken
				RewardVideoWatched || // 2. a reward video was watched
				GetTechScore() > 0 || GetArtScore() > 0 || GetSciScore() > 0 || // 3. stars were earned
				Match.SurpriseReward.IsNeedToShowExitConfirmation() || // 4. the surprise reward asks for it
				((CityExtensions.IsReef(city) || city.IsEverest()) && LevelIdentity.Index > 0) || // 5. past the Reef or Everest tutorial
				The.EventManager.NeedToShowExitConfirmation(LevelIdentity.City, LevelIdentity.Index, LevelIdentity.SubIndex, Tier, this.Board.AtLeastOneTurnMade); // 6. the event asks for it
			return confirmationIsNeededForThisLevel;
		}

		/// <summary>
		/// Ignored once the level is aborted, won or lost, or while a power-up ad is in use. From
		/// the editor, or when no confirmation is needed and no turn was made, the level aborts at
		/// once. Otherwise an ExitConfirmation opens, and both its answers hide the menu and clear
		/// inExitConfirmation.
		/// </summary>
		protected void WantExit()
		{
			if (state != State.Aborted && state != State.Won && state != State.WonConvertTurnsOrTime && state != State.WonFinishPowerUps && state != State.Lose && !powerUpAdState.IsPowerUpInUsing)
			{
				bool shouldShowExitConfirmation = ShouldShowExitConfirmation();
				if (LaunchedFromEditor || (!shouldShowExitConfirmation && !this.Board.AtLeastOneTurnMade))
				{
					inGameMenuControl.DisableClicks = true;
					AbortLevel(false, this.Board.AtLeastOneTurnMade && !lifeTaken);
				}
				else
				{
					inExitConfirmation = true;
					var onYes = new Action(() =>
					{
						// A confirmed exit counts as a loss if a life was already taken or the
						// city is Everest. It counts as a loss without losing a life when no life
						// was taken but a turn was made.
						AbortLevel(lifeTaken || city.IsEverest(), (!lifeTaken && this.Board.AtLeastOneTurnMade));
						if (lifeTaken && The.Progress.Lives == 0)
						{
							Toolbox.LogCustomPlacement("lives_zero");
							// Indirect measurement event
							The.LeanplumManager.PostTrackingEvent("livesZero");
						}
						inGameMenuControl.Hide();
						inExitConfirmation = false;
					});
					// Runs while the dialog is being built, before the player answers, and saves
					// application data when it returns true.
					if (TakeEoCTournamentStar())
					{
						The.ApplicationData.Save();
					}
					var onNo = new Action(() =>
					{
						inGameMenuControl.Hide();
						inExitConfirmation = false;
					});
					// Index and SubIndex are passed as -1 when LevelIdentity is null.
					new ExitConfirmation(onYes, 
						onNo, 
						city, 
						LevelIdentity == null ? -1 : LevelIdentity.Index, 
						LevelIdentity == null ? -1 : LevelIdentity.SubIndex, 
						info.IsHard, 
						EoCTournamentLevel,
						null, 
						lifeTaken,
						GetArtScore(),
						GetTechScore(),
						GetSciScore(),
						GetBingoGift(),
						RewardVideoWatched,
						this.Board.AtLeastOneTurnMade && !info.isSecondary,
						LevelTitle,
						Tier)
					.TryToggleNewUI();
				}
			}
		}

		/// <summary>
		/// Sets state to Aborted first, so WantExit and the click handlers stop reacting. It then
		/// restores Everest or Reef levels, reports refill stats if a handler is attached and calls
		/// CallLevelComplete with the two loss flags.
		/// </summary>
		private void AbortLevel(bool lose = false, bool loseWithoutLosingLife = false)
		{
			state = State.Aborted;
			RestoreEverestOrReefLevels();

			if (AddLivesRefillStats != null)
			{
				AddLivesRefillStats(false, lose);
			}

			CallLevelComplete(false, lose, false, loseWithoutLosingLife);
			Toolbox.LogCustomPlacement("level_quit");
		}

		/// <summary>
		/// The free power-up always shows a Limitless counter labelled Free and skips the count
		/// logic. A disabled button whose type holds the screen's ad switches to DisableAd and
		/// clears HasAdOnGameScreen. The button is refreshed only when its count differs from
		/// PowerupCountCache; e.g. a count of 2 cached as 2 returns early.
		/// </summary>
		private void UpdatePowerUpCount(Lime.Widget btn, PowerUpType type)
		{
			if (freePowerUp != null && freePowerUp == type)
			{
				btn.RunAnimation("Counter", "State");
				var counterGroup = btn["CounterGroup"];
				counterGroup.RunAnimation("Limitless");
				counterGroup["Counter"].Text = "[1914]Free".Localize();
				return;
			}

			if (!btn.Enabled)
			{
				if (powerUpAdState.HasAdOnGameScreen)
				{
					if (powerUpAdState.PowerUpType == type)
					{
						btn.RunAnimation("DisableAd", "State");
						powerUpAdState.HasAdOnGameScreen = false;
					}
				}
			}
			// don't spend too much time updating stuff that hasn't changed.
			int count = PowerUps.GetCount(type, null);
			if (PowerupCountCache.TryGetValue(type, out var cachedCount) && cachedCount == count)
			{
				return;
			}
			PowerupCountCache[type] = count;
			UpdatePowerUpButtonState(type, btn);
		}

		/// <summary>
		/// A zero count shows Plus only on an enabled button, and a disabled button with zero keeps
		/// its current state. Any nonzero count shows Counter with the number.
		/// </summary>
		private void UpdatePowerUpButtonState(PowerUpType type, Widget button)
		{
			var count = PowerUps.GetCount(type, null);
			bool isFree = count == 0;

			if (button.Enabled && isFree)
			{
				button.RunAnimation("Plus", "State");
			}
			else if (!isFree)
			{
				button.RunAnimation("Counter", "State");
				button["CounterGroup"].Components.Get<CounterComponent>().SetCount(count);
			}
		}

		/// <summary>
		/// Rebuilds the board layout from scratch: cell size 85, centred, shifted by
		/// Board.CalcOffset, and moved 80 toward negative y when an extra animation exists. The
		/// wide bonus panel then adds 50 times wideBonusPanelOffsetFactor toward negative y in
		/// portrait or negative x in landscape; e.g. a factor of 2 in portrait gives (0,-100).
		/// </summary>
		protected void OrientationChanged()
		{
			Match.Board.CellSize = new Vector2(85);
			boardContainer.CenterOnParent();
			boardContainer.Position += Board.CalcOffset();

			if (extraAnimation != null)
			{
				boardContainer.Position -= new Vector2(0, 80);
			}

			if (wideBonusPanel)
			{
				Vector2 offset = (The.Application.IsPortraitOrientation ? new Vector2(0, -50) : new Vector2(-50, 0)) * wideBonusPanelOffsetFactor;
				boardContainer.Position += offset;
			}

			if (deliverStoneGoal > 0)
				Board.ShowCornerstoneTargets();

			// defaultBoardPosition is captured before the longboard offset, so the offset is
			// always applied to the base position instead of stacking on repeated calls.
			defaultBoardPosition = boardContainer.Position;
			if (Board.LongboardActiveAreas != null)
			{
				boardContainer.Position = defaultBoardPosition + Board.LongboardOffset;
			}

			// Board overlays are refreshed only after the container has reached its final
			// position.
			Board.ShowTeleports();
			Board.ShowOrUpdateConveyorPortalsPositions();
			Board.UpdateCellGraphicsPositions();
			Board.UpdateDesertMaskSize();
			// Without NewSO(), the secondary-goal animation is reparented into the container that
			// matches the current orientation.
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
			RunOrientationAnimation();
			cheatsPanel.OrientationChanged();
			eventIconGroup?.OnOrientationChanged(The.Application.IsPortraitOrientation);
		}

		/// <summary>
		/// Builds the animation name from the orientation plus suffixes; e.g. landscape with no
		/// goals and no res gives LandscapeNoGoalsNoRes. Under NewSO() only NEWSO is appended.
		/// </summary>
		protected virtual void RunOrientationAnimation()
		{
			var animName = The.Application.IsPortraitOrientation ? "Portrait" : "Landscape";
			if (NewSO())
			{
				animName += "NEWSO";
			}
			else
			{
				if (goals.Count == 0)
					animName += "NoGoals";
				if (!hasRes)
					animName += "NoRes";
			}
			Root["UILeftTopGroupRotation"].RunAnimation(animName);
		}

		protected override void OnOrientationChanged()
		{
			base.OnOrientationChanged();
			OrientationChanged();
		}

		/// <summary>
		/// Shows the stored extra-moves count and plays Have when the count is positive, otherwise
		/// HaveNot.
		/// </summary>
		private void SetupExtraMovesPanel()
		{
			var extraMoves = Root["ExtraMoves"];
			extraMoves["CounterGroup"].Visible = true;
			extraMoves["FX"].Visible = true;
			extraMoves["PlusGroup"].Visible = true;
			extraMoves["Counter"].Text = The.Progress.PowerUpExtraMovesCount.ToString();
			extraMoves.RunAnimation(The.Progress.PowerUpExtraMovesCount > 0 ? "Have" : "HaveNot");
		}

		private void SetupExtraTimePanel()
		{
			var extraMoves = Root["ExtraTime"];
			extraMoves["Counter"].Text = The.Progress.PowerUpExtraTimeCount.ToString();
			extraMoves.RunAnimation(The.Progress.PowerUpExtraTimeCount > 0 ? "Have" : "HaveNot");
		}

		private void LockPowerUpButtons()
		{
			foreach (var type in availablePowerUps)
			{
				var btn = FindButtonForPowerUp(type);
				btn.Enabled = false;
				btn.RunAnimation("Disabled", "State");
			}
		}

		/// <summary>
		/// Unlocking restores each button's state from its count instead of playing a fixed
		/// animation.
		/// </summary>
		private void UnlockPowerUpButtons()
		{
			foreach (var type in availablePowerUps)
			{
				var btn = FindButtonForPowerUp(type);
				btn.Enabled = true;
				UpdatePowerUpButtonState(type, btn);
			}
		}

		/// <summary>
		/// Plays the type-named animation on BoosterTypeAni and enables the button, except
		/// FrozenTime while time is permanently frozen. Registers the button for its type,
		/// refreshes its counter and sets a click handler. Clicks are ignored while the power-up
		/// group animates or while the bonus tip is attached to this button. During a squeeze only
		/// allowed types pass, and if an allowed power-up is already active the click only signals
		/// TutorialConditionDone.
		/// </summary>
		private void SetBonusForPowerUpButton(Widget btn, PowerUpType type)
		{
			btn["BoosterTypeAni"].RunAnimation(type.ToString());

			if (type == PowerUpType.FrozenTime)
				(btn as Button).Enabled = (timeFrozen != TimeFrozenType.Permanent);
			else
				(btn as Button).Enabled = true;

			powerUpTypeToButton[type] = btn;
			UpdatePowerUpCount(btn, type);

			btn.Clicked = () =>
			{
				if (!powerUpGroup.DefaultAnimation.IsRunning && bonusTipAttachment != btn)
				{
					if ((Board == null) || (!Board.IsSqueezed) || (Board.AllowedBonusesInSqueeze.Contains(type)))
					{
						Board?.TutorialConditionDone?.SafeInvoke();
						if (Board.PowerUpMode != null && Board.AllowedBonusesInSqueeze.Contains(Board.PowerUpMode.Value))
							return;
						ActivatePowerUp(btn, type);
					}
				}
			};
		}

		/// <summary>
		/// Polls every button each frame. When a button's default animation stays on the Press
		/// marker for 0.6 s outside speed mode, the tip shows that button's booster description
		/// until the press ends, then hides. While shown, bonusTipAttachment makes that button's
		/// click handler ignore the press. Stops when the board is testing.
		/// </summary>
		private IEnumerator<object> UpdateBonusTip()
		{
			while (true)
			{
				if (Board.IsTesting)
				{
					yield break;
				}
				for (int i = 0; i < powerUpButtons.Length; i++)
				{
					var defaultAnimation = powerUpDefaultAnimations[i];

					if (defaultAnimation.RunningMarkerId == "Press" && !The.Application.SpeedMode)
					{
						float t = 0;
						while (defaultAnimation.RunningMarkerId == "Press")
						{
							yield return null;
							t += Task.Current.Delta;
							if (t >= 0.6f)
							{
								var btn = powerUpButtons[i];
								bonusTip.RunAnimation("Show");
								bonusTip["BonusDescription"].RunAnimation(btn["BoosterTypeAni"].CurrentAnimation);
								bonusTipAttachment = btn;
								yield return Task.WaitWhile(() => defaultAnimation.RunningMarkerId == "Press");
								bonusTip.RunAnimation("Hide");
								yield return bonusTip;
								bonusTipAttachment = null;
							}
						}
					}
				}
				yield return null;
			}
		}

		/// <summary>
		/// Returns null for a type that has no registered button.
		/// </summary>
		public Widget FindButtonForPowerUp(PowerUpType type)
		{
			if (powerUpTypeToButton.TryGetValue(type, out var widget))
			{
				return widget;
			}
			return null; // just in case
		}

		/// <summary>
		/// Page p starts at index 3p of availablePowerUps; e.g. page 1 with three buttons and five
		/// power-ups shows indices 3 and 4 and hides the third button. Afterwards the ad's button
		/// is set to Disabled, overriding the state just applied.
		/// </summary>
		private void UpdatePowerUpPage()
		{
			var lidx = currentPowerUpPage * 3;
			for (int i = 0; i < powerUpButtons.Length; i++)
			{
				var idx = lidx + i;
				if (idx < availablePowerUps.Count)
				{
					powerUpButtons[i].Visible = true;
					SetBonusForPowerUpButton(powerUpButtons[i], availablePowerUps[idx]);
				}
				else
				{
					powerUpButtons[i].Visible = false;
				}
			}

			if (powerUpAdState.HasAdOnGameScreen)
			{
				var button = FindButtonForPowerUp(powerUpAdState.PowerUpType);
				button.RunAnimation("Disabled", "State");
			}
		}

		/// <summary>
		/// Unlinks the old masks, then clones GoalHelper/CellOrigin once per goal cell.
		/// goalHelperCells and goalHelperCellMasks stay index-aligned, which the follow task relies
		/// on. Any previous follow task is disposed first, so only one updates the masks.
		/// </summary>
		private void HighlightItemsForGoal(GoalType goalType)
		{
			// Unlink all mask widgets
			foreach (Widget maskWidget in goalHelperCellMasks)
				maskWidget.Unlink();

			// Clear cells arrays
			goalHelperCells.Clear();
			goalHelperCellMasks.Clear();

			// Prepare
			var cellSize = BoardCellSize();
			Widget goalHelperOrigin = Root["GoalHelper/CellOrigin"];

			// Create new mask widgets
			foreach (IntVector2 cell in GetCellsForGoal(goalType))
			{
				Widget maskWidget = goalHelperOrigin.Clone() as Widget;
				maskWidget.Size = cellSize;
				maskWidget.Position = BoardCellPos(cell);
				maskWidget.Visible = true;
				maskWidget.PushToNode(goalHelperOrigin.Parent);

				goalHelperCellMasks.Add(maskWidget);
				goalHelperCells.Add(cell);
			}

			goalHelperReHighlightMasksTask?.Dispose();
			goalHelperReHighlightMasksTask = Root.Tasks.Add(GoalHelperReHighlightMasks());
		}

		/// <summary>
		/// Each frame moves and resizes every mask to its cell's current position, so the masks
		/// follow board moves such as orientation changes. Runs until its task is disposed.
		/// </summary>
		private IEnumerator<object> GoalHelperReHighlightMasks()
		{
			while (true)
			{
				var cellSize = BoardCellSize();
				for (var i = 0; i < goalHelperCells.Count; i++)
				{
					goalHelperCellMasks[i].Position = BoardCellPos(goalHelperCells[i]);
					goalHelperCellMasks[i].Size = cellSize;
				}
				yield return null;
			}
		}
	}
}
