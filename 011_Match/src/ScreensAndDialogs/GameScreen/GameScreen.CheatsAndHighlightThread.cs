/*
 * Builds the game screen's debug cheat menu, reports whether play is paused, sets up the event
 * icons in the bonus group, closes the in-game menu when an abort is requested, and searches for a
 * power-up to highlight on a background thread. PowerUpHighlightThread takes its inputs in the
 * constructor and runs the target finder on the calling thread. It then starts a worker that tests
 * each highlight candidate's Condition in priority order and fills parallel result lists. The main
 * thread polls TryGetPowerUpHighlights until the worker reports completion. A failure in either
 * phase is captured with ExceptionDispatchInfo and reported through
 * Application.InvokeOnMainThread, with lockObject guarding the state the two threads share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using System.Threading;
using Match.Analytics.Types;
using Match.CIAP;
using Match.GameScreenHighlights;
using static Match.PowerUps;
using Match.Testing;
using Match.Tutorial;
using RainbowDash;
using Yuzu;
using Lime;

namespace Match.ScreensAndDialogs.GameScreen
{
	public abstract partial class GameScreen : AsyncDialog
	{
		#region Input and Cheats
		/// <summary>
		/// Static, so every GameScreen instance shares these switches; they are plain fields with
		/// no locking.
		/// </summary>
		public static bool TimeLimitCheatEnabled = false;
		public static bool EnableTimeLeftPopUp = true;
		public static bool EnablePowerUpOverlay = true;
		public static bool LevelHelperEnabled = true;

		/// <summary>
		/// Labels such as "Enable"/"Disable" and "ON"/"OFF" are computed when the menu is filled,
		/// so after a click a label keeps its old text until the menu is filled again.
		/// </summary>
		public override void FillDebugMenuItems(Menu menu)
		{
			var mainSection = menu.Section("Main");
			mainSection.Item("Sort Tornados", Board.SortTornados);
			mainSection.Item($"{(FinalPowerUpHelperEnabled ? "Disable" : "Enable")} final PowerUp helper", () =>
			{
				// The config value is an int toggled between 0 and 1, so any nonzero value becomes
				// 0.
				The.Config.PowerUpHelperEnabled = The.Config.PowerUpHelperEnabled == 0 ? 1 : 0;
			});
			mainSection.Item($"{(colorBlockerBombHelperEnabled ? "Disable" : "Enable")} color blocker bomb level helper", () =>
			{
				colorBlockerBombHelperEnabled = !colorBlockerBombHelperEnabled;
			});
			mainSection.Item($"{(The.Config.ReversedPriorityForMatrch3Tips ? "Disable" : "Enable")} reversed priority for match3 tips", () =>
			{
				The.Config.ReversedPriorityForMatrch3Tips = !The.Config.ReversedPriorityForMatrch3Tips;
				// Clearing the cached tip keeps a tip chosen under the old priority order from
				// being reused.
				Board.choosedMatchTip = null;
			});
			// The win cheats only raise flags; each faster variant sets the flags of the slower
			// ones as well.
			mainSection.Item("Win", () => { forceCheatWin = true; });
			mainSection.Item("Win (fast)", () =>
			{
				forceCheatWin = true;
				forceCheatWinFast = true;
			});
			mainSection.Item("Win (fast + resources)", () =>
			{
				forceCheatWin = true;
				forceCheatWinFast = true;
				forceCheatWinFastWithResources = true;
			});
			// Offered only when the level has a turn limit; it forces a win with every turn marked
			// as used.
			if (turnLimit > 0) {
				mainSection.Item("Win (perfect match)", () =>
				{
					forceCheatWin = true;
					Board.TurnsMade = turnLimit;
				});
			}
			mainSection.Item("Lose", () => { forceCheatLose = true; });
			if (hasTimeLimit)
				mainSection.Item("Lose all time", () => { timeLimit = 0; });
			// The move-based lose cheats appear only for turn-limited levels; the warning dialog
			// does not stop the cheat, and TurnsMade is set either way.
			if (turnLimit > 0)
				mainSection.Item("Lose all moves", () =>
				{
					if (!Board.AtLeastOneTurnMade)
						new AlertDialog($"You've used this cheat without making a single move. Be prepared to face possible consequences", Layer.Alert);
					Board.TurnsMade = turnLimit;
				});
			if (turnLimit > 0)
				mainSection.Item("Lose all moves except 1", () =>
				{
					Board.TurnsMade = turnLimit - 1;
				});
			if (turnLimit > 0) {
				mainSection.Item("Lose all moves except 3", () =>
				{
					// With turnLimit 20 this sets TurnsMade to 17, which leaves 3 moves.
					Board.TurnsMade = turnLimit - 3;
				});
			}
			mainSection.Item("Show beat by score animation", () =>
			{
				// The two animation items build WinLevel with the same arguments except the last
				// two flags: (true, false) for beat by score and (false, true) for beat by
				// progress.
				new WinLevel(city, info, Board.Score, scoremeter.MyBestScore, previousAttempts, hasntBeatenYet,
					((Widget)Root)["TxtLevel"].Text, LevelIdentity, Tier + 1, soIndex, SurpriseRewardCompleted,
					BackpackEnabled, EoCTournamentLevel, true, false);
			});
			mainSection.Item("Show beat by progress animation", () =>
			{
				new WinLevel(city, info, Board.Score, scoremeter.MyBestScore, previousAttempts, hasntBeatenYet,
					((Widget)Root)["TxtLevel"].Text, LevelIdentity, Tier + 1, soIndex, SurpriseRewardCompleted,
					BackpackEnabled, EoCTournamentLevel, false, true);
			});
			mainSection.Item("Reverse last move", () =>
			{
				// Loads the bot's saved checkpoint onto the live cells; does nothing when no
				// checkpoint exists.
				if (Match.Testing.Bot.SavedCheckpoint != null)
				{
					Match.Testing.Bot.LoadCheckpoint(Match.Testing.Bot.SavedCheckpoint, Board.Cells);
				}
			});
			mainSection.Item("Get many Power-ups", GetManyPowerUpsCheat);
			// Only one of show or hide is added, depending on the panel's current visibility.
			// OrientationChanged runs before the panel becomes visible so its layout matches the
			// current orientation.
			if (!cheatsPanel.Visible)
			{
				mainSection.Item("Show bonus panel", () =>
				{
					cheatsPanel.OrientationChanged();
					cheatsPanel.Visible = true;
					cheatsPanel.Opened = true;
				});
			}
			else
			{
				mainSection.Item("Hide bonus panel", () =>
				{
					cheatsPanel.Visible = false;
				});
			}
			mainSection.Item("Drop cornerstone or dec wall stage or move chibi", () =>
			{
				Board.DropCornerstoneOrDecWallStageOrMoveChibi();
			});
			mainSection.Item("Set attempts to 5", () =>
			{
				previousAttempts = 5;
			});

			var squarePowerUpSection = menu.Section("Target Finder");
			squarePowerUpSection.CheckBox("earthquake logger",
				() => PlayBoard.EarthquakeTargetsLoggerEnabled,
				() => PlayBoard.EarthquakeTargetsLoggerEnabled = !PlayBoard.EarthquakeTargetsLoggerEnabled);
			squarePowerUpSection.CheckBox("kite logger",
				() => PlayBoard.KiteTargetsLoggerEnabled,
				() => PlayBoard.KiteTargetsLoggerEnabled = !PlayBoard.KiteTargetsLoggerEnabled);
			squarePowerUpSection.CheckBox("KiteAvailableOnAllLevels",
				() => The.Config.KiteAvailableOnAllLevels,
				() => The.Config.KiteAvailableOnAllLevels = !The.Config.KiteAvailableOnAllLevels);

			var FXSection = menu.Section("Test FX");
			// Adds combo items x4 through x14. iCopy is needed because a for-loop variable is a
			// single variable shared by all lambdas; without the copy every item would fire with
			// 15.
			for (int i = 4; i < 15; i++) {
				var iCopy = i;
				FXSection.Item($"Combo x{i}", () => OnBoardMulticombo(iCopy, true));
			}
			FXSection.Item("\"Gummy Drop!\"",  () => {
				PlayVoice("GirlCheering/GummyDrop");
				((Widget)Root)["Messages"]["GummyDrop"].RunAnimation("Start");
			});

			var powerUpHelperSection = menu.Section("Power Up Helper");
			// A foreach variable is fresh on each iteration, so each item captures its own ptype
			// without a copy.
			foreach (var ptype in availablePowerUps) {
				powerUpHelperSection.Item(
					text: $"{ptype}",
					action: () => HighlightPowerUpButton(ptype)
				);
			}

			mainSection.Item("Make fake turn", () => Board.MakeFakeTurn());
			mainSection.Item("Add 100k score", () => {
				// ScoreAdded is raised after Score changes so that listeners see the new value.
				Board.Score += 100000;
				Board.ScoreAdded.SafeInvoke();
			});
			mainSection.Item("Add n score", () =>
			{
				// When the dialog closes, the entered text is parsed with int.Parse and added the
				// same way as the 100k item.
				var addScoreDialog = new TextInputDialog("Add n score", new Regex(@"\d+"), "");
				addScoreDialog.Closed += n => {
					int score = int.Parse(n);
					Board.Score += score;
					Board.ScoreAdded.SafeInvoke();
				};
			});

			mainSection.Item(LevelPlaySummary.Enabled ? "Play summary ON" : "Play summary OFF", SwitchLevelPlaySummaryEnabled);

			// The getter reports false when no DebugData instance exists. The setter flips the
			// flag, saves it and refreshes the on-screen helper info only when an instance exists.
			mainSection.CheckBox(
				"Level helper debug info",
				() =>
				{
					DebugData debugData;
					return DebugData.TryGetInstance(out debugData) && debugData.LevelHelperDebugInfoEnabled;
				},
				() =>
				{
					DebugData debugData;
					if (DebugData.TryGetInstance(out debugData))
					{
						debugData.LevelHelperDebugInfoEnabled = !debugData.LevelHelperDebugInfoEnabled;
						debugData.Save();

						RefreshLevelHelperDebugInfo();
					}
				});
			mainSection.Item(The.Config.SkipFinalCascadeButtonEnabled != 0 ? "Disable skip final cascade" : "Enable skip final cascade",
				() =>
				{
					The.Config.SkipFinalCascadeButtonEnabled = The.Config.SkipFinalCascadeButtonEnabled == 0 ? 1 : 0;
				});
			// Tri-state switch. A null result means there is no cheat override, and the label then
			// shows the config result of City.ShouldReduceFinalCascadeLength(). A value means the
			// cheat forces that setting.
			mainSection.Switch(
				"Reduce final cascade",
				() =>
				{
					bool? result = null;
					if (DebugData.TryGetInstance(out var debugData))
					{
						result = debugData.ForceReduceFinalCascade;
					}

					return result;
				},
				v => !v.HasValue ? $"Config - {City.ShouldReduceFinalCascadeLength()}" : $"Cheat - {v}",
				ForceReduceFinalCascadeChanged, 3
			);

			mainSection.Item(Board.IsTesting ? "Disable testing mode" : "Enable testing mode", () =>
			{
				Board.IsTesting = !Board.IsTesting;
			});

			mainSection.CheckBox("Draw scores", () => Board.ShouldDrawScores,
				() => Board.ShouldDrawScores = !Board.ShouldDrawScores);

			var tutorialSection = menu.Section("Tutorials");
			// Removing the tutorial from ShownTutorials first makes ShowIfRequired treat it as
			// unseen, so it can show again.
			foreach (var tutorial in Toolbox.GetEnumValues<TutorialType>()) {
				tutorialSection.Item(tutorial.ToString(), () => {
					The.Progress.ShownTutorials.Remove((int)tutorial);
					inGameTutorial.ShowIfRequired(tutorial.ToString());
				});
			}

			var voiceoverSection = menu.Section("Voiceovers");
			// Adds one item per child node of the Messages widget, named by the node Id that is
			// passed to Cheer.
			foreach (var msg in ((Widget)Root)["Messages"].Nodes) {
				voiceoverSection.Item(msg.Id, () => Cheer(msg.Id));
			}
			// The base class items are appended after this screen's sections.
			base.FillDebugMenuItems(menu);
		}
		#endregion
		#region Pause

		/// <summary>
		/// True while the in-game menu is open, the window is unfocused, the board is hidden or a
		/// tournament diagram is open; the diagram flag is set by the Show*TournamentDiagram
		/// methods below.
		/// </summary>
		public bool IsPaused() =>
			inGameMenuControl.IsOpened || !Application.IsWindowFocused || isBoardHidden || isTournamentDialogOpened;


		#endregion
		#region Event Icons
		/// <summary>
		/// Chooses the new or old bonus group widget from config, registers every icon with one
		/// shared payload and then initializes the group. CanClickIcons is passed as a method, not
		/// as a bool value, so clickability is not fixed at setup. buildingRushMultiplier reaches
		/// the icons only through the payload.
		/// </summary>
		protected void InitializeEventIcons(int buildingRushMultiplier)
		{
			var bonusGroupName = The.Config.UseNewGameScreenUI ? "BonusGroup_New" : "BonusGroup";
			var bonusGroup = ((Widget)Root)[$"UILeftTopGroupRotation/{bonusGroupName}"];
			eventIconGroup = new EventIconGroup(bonusGroup);
			var payload = new GameScreenPayload
			{
				EoCTournamentLevel = EoCTournamentLevel,
				SoIndex = soIndex,
				BuildingRushMultiplier = buildingRushMultiplier,
				Tier = Tier,
				LevelInfo = info,
				RewardVideoWatched = RewardVideoWatched,
				LevelIdentity = LevelIdentityWithActualCity
			};

			// Icons are added in array order; some event icons receive the callback that opens
			// that event's dialog.
			foreach (var icon in new GameScreenIcon[]
			{
				new SawTheMovieGameScreenIcon(),
				new ResourcesBoostGameScreenIcon(info),
				The.EventManager.EoCTournament.GetGameScreenEventIcon(ShowEoCTournamentDiagram),
				The.EventManager.BuildingRush.GetGameScreenEventIcon(),
				The.EventManager.ActualTournament.GetGameScreenEventIcon(ShowTournamentDiagram),
				The.EventManager.DecorativeEvent.GetGameScreenEventIcon(),
				The.EventManager.DecorativeEventLite.GetGameScreenEventIcon(),
				The.EventManager.TeamTournament.GetGameScreenEventIcon(ShowTeamTournamentDiagram),
				The.EventManager.TicketMania.GetGameScreenEventIcon(),
				The.EventManager.ActualCascadeEvent.GetGameScreenEventIcon(),
				The.EventManager.MarbleEvent.GetGameScreenEventIcon(),
				The.EventManager.ActualBingo.GetGameScreenEventIcon(ShowBingoTutorial),
			})
			{
				eventIconGroup.Add(icon, payload);
			}

			eventIconGroup.Initialize(payload, IsPortrait, CanClickIcons);
		}

		/// <summary>
		/// Icons can be clicked only while the level is in play: not aborted, won, converting turns
		/// or time, finishing power-ups or lost, and with at least one active goal left.
		/// </summary>
		public bool CanClickIcons()
		{
			var goals = Board.GetActiveGoals();
			return state != State.Aborted &&
					state != State.Won &&
					state != State.WonConvertTurnsOrTime &&
					state != State.WonFinishPowerUps &&
					state != State.Lose &&
					goals.Count > 0;
		}

		private void ShowTournamentDiagram()
		{
			// The flag is set before the dialog is created and cleared on Closed, so IsPaused
			// stays true while the diagram is shown.
			isTournamentDialogOpened = true;
			var dialog = new TournamentDiagram();
			dialog.Closed += () => { isTournamentDialogOpened = false; };
		}

		private void ShowTeamTournamentDiagram()
		{
			isTournamentDialogOpened = true;
			var dialog = new TeamTournamentDiagram();
			dialog.Closed += () => { isTournamentDialogOpened = false; };
		}

		private void ShowBingoTutorial()
		{
			// The tutorial runs as a queued UI task anchored on the bingo icon's widget.
			var bingoWidget = eventIconGroup.GetIconForEvent<Bingo>().Root;
			uiTasks.Add(ShowBingoBallTutorial(bingoWidget));
		}

		private IEnumerator<object> ShowBingoBallTutorial(Widget target)
		{
			var goals = Board.GetActiveGoals();

			// The task rechecks the same in-play conditions as CanClickIcons because the level may
			// have ended after the task was queued. It then waits for the dialog to close, so the
			// task ends together with the tutorial.
			if (state != State.Aborted &&
				state != State.Won &&
				state != State.WonConvertTurnsOrTime &&
				state != State.WonFinishPowerUps &&
				state != State.Lose &&
				goals.Count > 0)
			{
				bingoTutorial = ShowTutorialScene(The.EventManager.ActualBingo.GetBingoBallGiftTutorialInfo(target), city);
				yield return bingoTutorial.Dialog.WaitTillClosed();
			}
		}
		#endregion
		#region PowerUps
		public class PowerUpHighlightParams
		{
			public PowerUpType PowerUpType { get; }
			/// <summary>
			/// Each element is an array of board positions that belongs to the highlighted
			/// power-up.
			/// </summary>
			public List<IntVector2[]> Cells { get; }

			public PowerUpHighlightParams(PowerUpType powerUpType, List<IntVector2[]> cells)
			{
				PowerUpType = powerUpType;
				Cells = cells;
			}
		}

		private void UpdatePowerUpsCount()
		{
			// Power-up types that have no button on this screen are skipped.
			foreach (var powerUp in Toolbox.GetEnumValues<PowerUpType>()) {
				var button = FindButtonForPowerUp(powerUp);
				if (button != null)
					UpdatePowerUpCount(button, powerUp);
			}
		}


		public class WrongMoveHighlightException : Exception
		{
			public WrongMoveHighlightException(PowerUpType powerUp, string goals)
				: base($"Failed to win with highlighted power up, powerup: {powerUp}, goals: {goals}")
			{

			}
		}
		#endregion

		#region Animated Root
		private static float stopwatchSoundVolumeMultiplier = 0.6f;

		/// <summary>
		/// Pause and resume set the extra animation controller's speed to 0 or 1, and do nothing
		/// when there is no controller. Resume sets 1 and does not restore any earlier speed.
		/// </summary>
		private void PauseExtraAnimation()
		{
			var controller = GetExtraAnimationController();
			if (controller != null)
			{
				controller.AnimationSpeed = 0f;
			}
		}

		private void ResumeExtraAnimation()
		{
			var controller = GetExtraAnimationController();
			if (controller != null)
			{
				controller.AnimationSpeed = 1f;
			}
		}

		/// <summary>
		/// The panel is moved by the old posFixup, AdjustForNotch updates both fixups for the
		/// helper, and the panel is moved back by the new posFixup. Example: posFixup (5,0) before
		/// the call and (12,0) after moves the panel by a net (-7,0).
		/// </summary>
		private void AdjustHelperForNotch(Widget panel, Widget helper, ref Vector2 posFixup, ref Vector2 sizeFixup)
		{
			panel.Position += posFixup;
			var accent = helper["Accent"];
			var accentGlobalPosition = accent.GlobalPosition;
			AdjustForNotch(helper, ref sizeFixup, ref posFixup, false);
			panel.Position -= posFixup;
			// The accent is moved back by however far it drifted globally so it stays in place on
			// screen. If it moved by (10,0), it and HighlightGroup are both shifted by (-10,0).
			var accentShift = accent.GlobalPosition - accentGlobalPosition;
			accent.Position = accent.Position - accentShift;
			accent.Size = ((Widget)The.World).Size;
			var highlightGroup = helper.FindSafe("HighlightGroup");
			if (highlightGroup != null)
			{
				highlightGroup.Position -= accentShift;
			}
		}
		#endregion

		#region Must Abort

		private IEnumerator<object> HandleMustAbortLevelValueChange(bool value)
		{
			// Every menu button is disabled first, then after one yielded frame the menu is
			// hidden. mustAbort is set only after that. When value is false or the menu is closed,
			// it is set at once.
			if (value && inGameMenuControl.IsOpened)
			{
				// Why not 'inGameMenuControl.Hide()'?
				// Since this method is a part of session end we want to be sure that no menu actions will affect anything else
				// on end session stage. Probably we can call just 'inGameMenuControl.Hide()' here and everything is going to be
				// okay, but lets play safe.
				foreach (var button in ((Widget)Root)["InGameMenu"].DescendantsOf<Button>())
				{
					button.Enabled = false;
				}

				yield return null;

				inGameMenuControl.Hide();
			}

			mustAbort = value;
		}

		#endregion


		/// <summary>
		/// Chosen once, when the type is initialized, and shared by all instances.
		/// </summary>
		private static bool alternativeSound_Weekend = Mathf.RandomBool();

		#region Loading

		/// <summary>
		/// Polls until the loader reports IsLoaded, then disposes it through IDisposable.
		/// </summary>
		internal static IEnumerator<object> WaitForLoaderAndDispose<T>(AssetLoader loader) where T : AssetLoader
		{
			yield return Lime.Task.WaitWhile(() => !loader.IsLoaded);
			((IDisposable)loader).Dispose();
		}

		private IEnumerator<object> InitializeAndShowCiapPopup()
		{
			// When CiapPopup is null the task yields null and Show is skipped.
			yield return CiapPopup?.InitializeAsync();
			CiapPopup?.Show();
		}

		public class SimulatedCrashException : Exception
		{
			public SimulatedCrashException(string message) : base(message) { }
		}
		#endregion

		private partial class PowerUpHighlightThread
		{
			#region Fields
			/// <summary>
			/// Main-pass results. The three lists are parallel: index i in each describes the same
			/// hit, in priority order. Only the worker writes them, and they are read after
			/// completion.
			/// </summary>
			private readonly List<PowerUpType> powerUps = new List<PowerUpType>();
			private readonly List<List<IntVector2[]>> positions = new List<List<IntVector2[]>>();
			private readonly List<PowerUpDirection?> directions = new List<PowerUpDirection?>();

			/// <summary>
			/// Simplifying-pass results in the same parallel layout; they are used only when the
			/// main pass found nothing.
			/// </summary>
			private readonly List<PowerUpType> simplifyingPowerUps = new List<PowerUpType>();
			private readonly List<List<IntVector2[]>> simplifyingPositions = new List<List<IntVector2[]>>();
			private readonly List<PowerUpDirection?> simplifyingDirections = new List<PowerUpDirection?>();

			private readonly NewPowerUpHighlightConfig powerUpHighlightConfig;
			private readonly SimplifyingPowerUpHighlightConfig simplifyingPowerUpHighlightConfig;
			private readonly List<PowerUpType> availablePowerUps;
			private readonly List<GoalType> incompleteGoals;
			private readonly Dictionary<GoalType, int> requiredGoals;
			private readonly float requiredScore;
			private readonly BoardModel boardModel;
			private readonly Thread thread;
			private readonly List<NewPowerUpHighlightInfo> powerUpHighlights;
			private readonly List<NewPowerUpHighlightInfo> simplifyingPowerUpHighlights;
			private readonly int turnsLeft;
			/// <summary>
			/// Positions from the earthquake target finder, computed in the constructor for the
			/// worker to use.
			/// </summary>
			private readonly HashSet<IntVector2> targetFinderPositions;
			private readonly PlayBoard board;
			private readonly BoardConfig boardConfig;

			/// <summary>
			/// Read under lockObject by IsWorking and GetBoardString; set by the constructor on
			/// failure or at the end of ThreadProc.
			/// </summary>
			private bool isCompleted;
			/// <summary>
			/// Non-null when the constructor or the worker has failed.
			/// </summary>
			private ExceptionDispatchInfo exceptionInfo;
			private readonly object lockObject = new object();
			//NOTE If we ever experiencing problem about highlights not working on some level and can't understand the reason we can
			//just delete this warnings check as maybe not needed (if there is on level we do not provide correct configs even for missed powerups)
			private readonly List<NoHighlightPriorityProvided> priorityExceptions = new List<NoHighlightPriorityProvided>();
			/// <summary>
			/// Text of the board model, captured by the worker before it evaluates any condition.
			/// </summary>
			private string boardString;
			#endregion
			#region Constructor
			/// <summary>
			/// If setup throws, including the simulated crash, the exception is captured and
			/// reported, isCompleted is set and no thread is started. IsWorking then returns false,
			/// and TryGetPowerUpHighlights returns false or rethrows under match-3 testing.
			/// </summary>
			public PowerUpHighlightThread(
				NewPowerUpHighlightConfig powerUpHighlightConfig,
				SimplifyingPowerUpHighlightConfig simplifyingPowerUpHighlightConfig,
				List<PowerUpType> availablePowerUps,
				List<GoalType> incompleteGoals,
				Dictionary<GoalType, int> requiredGoals,
				float requiredScore,
				PlayBoard board,
				BoardModel model,
				BoardConfig boardConfig,
				int turnsLeft,
				List<NewPowerUpHighlightInfo> powerUpHighlights,
				List<NewPowerUpHighlightInfo> simplifyingPowerUpHighlights)
			{
				try
				{
					this.board = board;
					boardModel = model;
					this.boardConfig = boardConfig;
					this.powerUpHighlightConfig = powerUpHighlightConfig;
					this.simplifyingPowerUpHighlightConfig = simplifyingPowerUpHighlightConfig;
					this.requiredScore = requiredScore;
					this.availablePowerUps = availablePowerUps;
					this.incompleteGoals = incompleteGoals;
					this.requiredGoals = requiredGoals;
					this.turnsLeft = turnsLeft;
					this.powerUpHighlights = powerUpHighlights;
					this.simplifyingPowerUpHighlights = simplifyingPowerUpHighlights;

					// Runs on the calling thread against the live PlayBoard; the worker receives
					// only the resulting positions.
					var targetFinder = new PlayBoard.TargetFinder(board, BoardRandomProvider.New("TargetFinder for highlights"));
					var positions = targetFinder.GetTargets(
							null,
							The.Config.EarthquakePowerUpDestroyCount,
							false,
							board.EarthquakePriorities,
							null)
						.Select(c => c.Position);
					// ToHashSet drops any duplicate positions.
					targetFinderPositions = positions.ToHashSet();

					if (ShouldBoardModelCrashOnNextHighlight)
					{
						throw new SimulatedCrashException("Crash board model on next game screen power up highlight");
					}
				}
				catch (Exception e)
				{
					exceptionInfo = ExceptionDispatchInfo.Capture(e);
					ThrowExceptionOnMainThread();
					isCompleted = true;
				}

				if (isCompleted)
				{
					return;
				}

				// The thread starts only after every field has been assigned.
				thread = new Thread(ThreadProc);
				thread.Start();
			}

			#endregion
			#region Work state methods
			public bool IsWorking()
			{
				lock (lockObject)
				{
					return !isCompleted;
				}
			}

			private bool IsCompletedCorrectly()
			{
				lock (lockObject)
				{
					return exceptionInfo == null;
				}
			}

			/// <summary>
			/// False while the worker runs or when it failed (rethrown at once under match-3 testing); else the first
			/// highlight by priority, falling back to the first simplifying one.
			/// </summary>
			public bool TryGetPowerUpHighlights(bool isMatch3Testing, out List<IntVector2[]> cells, out PowerUpType? powerUp,
				out PowerUpDirection? direction, out string boardString, out bool? wasSimplifying)
			{
				cells = null;
				powerUp = null;
				direction = null;
				boardString = null;
				wasSimplifying = null;
				if (IsWorking())
				{
					return false;
				}
				if (!IsCompletedCorrectly())
				{
					if (isMatch3Testing)
					{
						exceptionInfo.Throw();
					}
					return false;
				}
				// The simplifying results are used only when the main pass found nothing. Example:
				// main pass empty and simplifying [Kite, …] gives wasSimplifying true and returns
				// Kite with its targets. When both passes are empty, wasSimplifying goes back to
				// null.
				wasSimplifying = powerUps.Count == 0;
				var (types, targets, dirs) = wasSimplifying.Value ? (simplifyingPowerUps, simplifyingPositions, simplifyingDirections) : (powerUps, positions, directions);
				if (types.Count == 0)
				{
					wasSimplifying = null;
					return false;
				}
				// Only the first entry is returned; the lists were filled in priority order, so it
				// is the highest-priority hit.
				cells = targets[0];
				powerUp = types[0];
				direction = dirs[0];
				boardString = GetBoardString();
				return true;
			}

			private string GetBoardString()
			{
				lock (lockObject)
				{
					if (!isCompleted)
					{
						return null;
					}

					// Joining the dictionary prints each KeyValuePair as "[key, value]", one per
					// line.
					return $"Moves Left: {turnsLeft}\nGoals: {string.Join("\n", requiredGoals)}\n{boardString}";
				}
			}
			#endregion
			#region Thread methods
			/// <summary>
			/// When a power-up has no priority entry, QA builds throw, which ThreadProc's catch
			/// captures. Other builds record the exception and append the power-up to the config's
			/// own list, so it sorts last now and on later runs. If two infos share a missing
			/// power-up, the second finds it already appended and adds no exception.
			/// </summary>
			private void CheckAndFixPriorities(List<NewPowerUpHighlightInfo> infos, List<PowerUpType> configPriorities)
			{
				//We expect that board model and config are built in consistent with each other
				//And all powerups that is supported by model have it's respective priority listed in config
				//This check is to make sure so, if not we notify about this in selected way
				foreach (var highlightInfo in infos)
				{
					if (!configPriorities.Contains(highlightInfo.PowerUp))
					{
						var exception = new NoHighlightPriorityProvided(highlightInfo.PowerUp);

						if (Toolbox.QAEnvironment())
						{
							//Throw straightway in QA environment
							throw exception;
						}
						else
						{
							//Otherwise save exception to throw if on main thread after highlight calculations
							priorityExceptions.Add(exception);
							//Ignore this powerup on priority level, threated as least priority
							configPriorities.Add(highlightInfo.PowerUp);
						}
					}
				}
			}

			private void ThreadProc()
			{
				try
				{
					boardString = boardModel.ToString();


					CheckAndFixPriorities(powerUpHighlights, boardConfig.HighlightPriority);
					// OrderBy is a stable sort on the priority index. With priorities [A, B, C]
					// and infos [C, A], A is tested before C.
					foreach (var component in powerUpHighlights.OrderBy(h => boardConfig.HighlightPriority.IndexOf(h.PowerUp)))
					{
						List<IntVector2[]> targets;
						PowerUpDirection? direction;

						// A component counts only when its Condition returns true; its targets and
						// direction come back as out values.
						if (component.Condition(boardModel, powerUpHighlightConfig, simplifyingPowerUpHighlightConfig,
								availablePowerUps, incompleteGoals, requiredGoals, requiredScore, turnsLeft, out targets,
								out direction, targetFinderPositions,
								boardConfig))
						{
							powerUps.Add(component.PowerUp);
							positions.Add(targets);
							directions.Add(direction);
						}
					}

					// The simplifying pass runs even when the main pass found hits.
					CheckAndFixPriorities(simplifyingPowerUpHighlights, boardConfig.HighlightSimplifyPriority);
					foreach (var component in simplifyingPowerUpHighlights.OrderBy(h => boardConfig.HighlightSimplifyPriority.IndexOf(h.PowerUp)))
					{
						List<IntVector2[]> targets;
						PowerUpDirection? direction;

						if (component.Condition(boardModel, powerUpHighlightConfig, simplifyingPowerUpHighlightConfig,
								availablePowerUps, incompleteGoals, requiredGoals, requiredScore, turnsLeft, out targets,
								out direction, targetFinderPositions, boardConfig))
						{
							simplifyingPowerUps.Add(component.PowerUp);
							simplifyingPositions.Add(targets);
							simplifyingDirections.Add(direction);
						}
					}

					// Test hook that fails the worker after both passes have finished.
					if (ShouldCrashOnThreadOnNextHighlight)
					{
						throw new SimulatedCrashException("Crash highlight calculation on next game screen power up highlight");
					}
				}
				catch (Exception e)
				{
					lock (lockObject)
					{
						// ThrowExceptionOnMainThread takes lockObject again; C# locks are
						// re-entrant on the same thread, so this does not deadlock.
						exceptionInfo = ExceptionDispatchInfo.Capture(e);
						ThrowExceptionOnMainThread();
					}
				}

				// Set whether or not the worker failed. After this point the main thread reads the
				// result lists without locking.
				isCompleted = true;
			}


			/// <summary>
			/// Copies the exception and the priority exceptions under the lock, then posts a
			/// main-thread callback that logs moves, goals and board text. QA builds rethrow there;
			/// other builds record the exception to Crashlytics. Priority exceptions are reported
			/// only in the second case, when a main exception was captured.
			/// </summary>
			private void ThrowExceptionOnMainThread()
			{
				ExceptionDispatchInfo infoClosured;
				List<NoHighlightPriorityProvided> priorityExceptionsClosured;

				lock (lockObject)
				{
					if (exceptionInfo == null)
					{
						return;
					}

					infoClosured = exceptionInfo;
					priorityExceptionsClosured = priorityExceptions.ToList();

				}

				Application.InvokeOnMainThread(() =>
				{
					if (infoClosured == null)
					{
						return;
					}

					// boardString is read when the callback runs; it is null when the failure
					// happened in the constructor.
					Logger.Error($"Moves Left: {turnsLeft}\n" +
					             $"Goals:\n{string.Join("\n", requiredGoals)}\n\n" +
					             $"{boardString}");

					if (Toolbox.QAEnvironment())
					{
						infoClosured.Throw();
					}

					Crashlytics.RecordException(infoClosured.SourceException);

					foreach (var e in priorityExceptionsClosured)
					{
						Crashlytics.RecordException(e);
					}
				});
			}
			#endregion
		}
	}
}
