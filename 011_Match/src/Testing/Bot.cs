/*
 * Automates match-three play, for single levels and for batches. Update polls keys each frame and,
 * in batch mode, opens each level through a caller-supplied factory, counting wins and losses
 * until per-level thresholds are met, then appends fail rates to a TSV file. Within a level,
 * OnBoardUpdate waits for a settled board, snapshots it into SavedCheckpoint and plays each found
 * swap as a test move. It scores each result against the pre-turn metrics, restores the snapshot,
 * and finally plays one chosen swap for real. All state is static and shared: gs and board are set
 * by OnStartRun and cleared by OnStopRun, so the per-frame board methods only work between those
 * two calls.
 */
using Lime;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Match;
using Match.Testing;
using Match.ScreensAndDialogs.GameScreen;
using Match.Analytics.Types;
using static Match.ScreensAndDialogs.GameScreen.GameScreen;
using Match.BoardLogger;
using static Match.BoardItems.WrappedCandy;
using Match.BoardItems;
using Match.GameScreenHighlights;

namespace Match.Testing
{
	public static class Bot
	{
		/// <summary>
		/// Relative path, so WriteBoardState appends to a file in the process working directory.
		/// </summary>
		const string ReportPath = "./bot_log.txt";
		/// <summary>
		/// Filled by RunBatch and read only there to seed winrateStats; the batch loop in Update
		/// walks levels, not this list.
		/// </summary>
		static List<(string, LevelInfo)> levelList;
		public static List<LevelInfoRecordPair> levels;
		/// <summary>
		/// Factory that Update calls with the level info, tier, current attempts count and a
		/// readable title; the returned screen becomes gs for the next run.
		/// </summary>
		static Func<LevelInfo, int, int, string, Match.ScreensAndDialogs.GameScreen.GameScreen> openGameScreenFunc;
		/// <summary>
		/// Index into levels; the batch ends once it reaches levels.Count, and in Organic backpack
		/// mode it can wrap back to zero.
		/// </summary>
		public static int currentLevelIndex = 0;
		private static LevelInfo currentLevelInfo;
		private static TurnCheckpoint StartCheckpoint;
		/// <summary>
		/// Snapshot of the board taken by OnBeginTurnSearch at the start of every turn search; each
		/// test move is undone by loading it back, and CalculateTurnWeight compares live counters
		/// against it.
		/// </summary>
		public static TurnCheckpoint SavedCheckpoint;
		static DateTime singleRunStartTime;
		static DateTime singleRunStopTime;

		/// <summary>
		/// While true, Update kills projectiles and removes finished match-around items every
		/// frame, and LoadCheckpoint leaves freshly created ice visuals unpositioned and
		/// unanimated.
		/// </summary>
		public static bool FrameSkipMode { get; private set; }

		/// <summary>
		/// Index of the next candidate in lastFoundMoves to test; zero marks the start of a new
		/// turn search, and it is reset to zero after the real move is played.
		/// </summary>
		private static int moveCounter = 0;
		/// <summary>
		/// When true, the current test swap is made from the second cell back toward the first;
		/// CalculateTurnWeight flips it whenever backMoveChangeRequired is set.
		/// </summary>
		private static bool BonusBackMove = false;
		private static bool backMoveChangeRequired = false;
		public static bool BatchRunning { get; private set; }
		/// <summary>
		/// All four orthogonal neighbours, used for edge, wall and generator adjacency checks.
		/// </summary>
		static readonly IntVector2[] directions = { IntVector2.Up, IntVector2.Down, IntVector2.Left, IntVector2.Right };
		/// <summary>
		/// Only down and right, so each adjacent pair of bonus items is counted once when tallying
		/// bonus-versus-bonus swap opportunities.
		/// </summary>
		static readonly IntVector2[] shortDirections = { IntVector2.Down, IntVector2.Right };

		/// <summary>
		/// Metrics of the board before any test move of the current turn; every test result is
		/// compared with this baseline.
		/// </summary>
		static BoardMetrics LastTurnMetrics;

		public static BotConfig config = new BotConfig();
		/// <summary>
		/// One scored entry per tested swap in the current turn; the selection step reads it, then
		/// clears it.
		/// </summary>
		static List<BestMove> movesResults;

		public enum BatchPlayGoal
		{
			Wins,
			Attempts
		}
		/// <summary>
		/// Chooses how HandleAttempts changes the attempts counter after each result, and so which
		/// difficulty attempt count the factory receives for the next run.
		/// </summary>
		public enum AttemptsResetMode
		{
			Everytime,
			AfterWin,
			NeverReset,
			DefaultHelper
		}
		/// <summary>
		/// Organic keeps a win streak in botBackpackProgress and treats any win as completing the
		/// level; FixedStage forces the configured stage before every level open.
		/// </summary>
		public enum BackpackTestMode
		{
			Disabled,
			Organic,
			FixedStage,
		}
		public struct BotRunOptions
		{
			public BatchPlayGoal PlayMode;
			public AttemptsResetMode AttemptsResetMode;
			public int WinsPerLevel;
			public int LoseInARow;
			public int TriesPerLevel;
			public bool DeleteOldStatsFile;
			public bool SaveLevelFaiRate;
			public BackpackTestMode BackpackTestMode;
			public int BackpackFixedStage;
		}

		/// <summary>
		/// Passed to openGameScreenFunc as the attempts argument; reset when a new level starts.
		/// </summary>
		static int attempts = 0;
		static Action onBatchEndAction;

		/// <summary>
		/// When false, spawning is blocked on the board during test turns; Init switches it on.
		/// </summary>
		public static bool SpawnModeOn;
		/// <summary>
		/// Set by Escape or Space during a batch and acted on only in Update's batch branch, which
		/// runs once the current run has finished.
		/// </summary>
		static bool stop;
		public static bool ForcedStop;
		static PlayBoard board;
		static GameScreen gs;
		public static bool Running;
		public static int Combo { get; set; }
		/// <summary>
		/// Whether the last swap OnBoardUpdate made was a simulated candidate or the chosen real
		/// move; None until the first turn of a run.
		/// </summary>
		static TurnStateType TurnState = TurnStateType.None;
		static Match.ScreensAndDialogs.GameScreen.GameScreen gameScreenInstance;
		public enum TurnStateType
		{
			TestTurn,
			RealTurn,
			None
		}
		/// <summary>
		/// Stores the screen that a Y key press later picks up through ReachGameScreen to start a
		/// single run.
		/// </summary>
		public static void UpdateGameScreenInstance(GameScreen gameScreen)
		{
			gameScreenInstance = gameScreen;
		}

		public static bool MadeRealTurn => Running && TurnState == TurnStateType.RealTurn;
		public static bool MadeTestTurn => Running && TurnState == TurnStateType.TestTurn;


		public static int batchTriesPerLevel;

		/// <summary>
		/// Per-level try number; OnStartRun seeds the initial checkpoint random seeds with it, and
		/// RunBatch starts it at TriesPerLevel.
		/// </summary>
		static int currentBatchLevelTry = 0;
		static int BatchLoseInARow;
		static int currentBatchLevelWin = 0;
		static int currentBatchLevelLose = 0;
		/// <summary>
		/// Keyed by level name, Item1 counts wins and Item2 fails; OnStopRun writes every entry to
		/// the batch stats file during a batch.
		/// </summary>
		static Dictionary<string, Tuple<int, int>> winrateStats = new Dictionary<string, Tuple<int, int>>();
		static DateTime batchRunStartDateTime;
		/// <summary>
		/// Candidate swaps captured at the start of a turn search, so the list stays fixed while
		/// test moves alter the board.
		/// </summary>
		static List<PlayBoard.FoundMove> lastFoundMoves = new List<PlayBoard.FoundMove>(); //for moves every batch

		/// <summary>
		/// CurrentLevelWin and CurrentLevelLose feed the info panel and the fail-rate file, while
		/// the currentBatchLevel counters drive the per-level thresholds; all are reset together
		/// when the next level opens.
		/// </summary>
		static int CurrentLevelWin = 0;
		static int CurrentLevelLose = 0;
		/// <summary>
		/// Defaults used when no options are passed: play each level until 100 wins or 100 losses
		/// in a row, with the attempts counter never reset.
		/// </summary>
		public static BotRunOptions botRunOptions = new BotRunOptions() { AttemptsResetMode = AttemptsResetMode.NeverReset, PlayMode = BatchPlayGoal.Wins, WinsPerLevel = 100, LoseInARow = 100, TriesPerLevel = 100, DeleteOldStatsFile = false, BackpackTestMode = Bot.BackpackTestMode.Disabled };

		public static bool botWeightStats = false;
		public static Frame label;
		public static int MinScore = 0;
		public static string SavedStats;
		public static Tuple<LevelInfo, bool> lastLevel;
		/// <summary>
		/// One entry per finished run, taken from the level's shuffle count; averaged for the panel
		/// and the fail-rate file.
		/// </summary>
		public static List<int> ShufflesCounter = new List<int>();
		public static List<int> Briks = new List<int>();
		public static List<int> Hats = new List<int>();
		public static List<int> Gems = new List<int>();
		/// <summary>
		/// One entry per real turn holding how many candidate swaps were scored; summed into
		/// MovesAVG when a run ends.
		/// </summary>
		public static List<int> MovesOnBoard = new List<int>();
		public static double MovesAVG = 0;

		public static BackpackEventProgress botBackpackProgress = new BackpackEventProgress();
		public static int BackpackAttempts = 0;
		private static bool FailureRateSaveEnabled = true;
		private static BoardLogger.Log log;
		/// <summary>
		/// Source of the checkpoint random seeds; Update recreates it for each batch level, seeded
		/// from the level's randomSeed when that is positive.
		/// </summary>
		private static System.Random rng = BoardRandomProvider.New("Bot Rng", default(int?));
		private static int waitAfterLongBoardTransition = 0;

		static class AnalyticsEventArgsFormat
		{
			public const string TriesFieldName = "tries";
			public const string StatusFieldName = "status";
		}

		/// <summary>
		/// Worked example: under NeverReset, win, lose, win leaves attempts at 3; under AfterWin,
		/// lose, lose gives 2 and a following win drops it to 0; Everytime keeps it at 0.
		/// </summary>
		private static void HandleAttempts(bool hasWon)
		{
			switch (botRunOptions.AttemptsResetMode)
			{
				case AttemptsResetMode.AfterWin:
				case AttemptsResetMode.DefaultHelper:
					if (hasWon)
						attempts = 0;
					else
						attempts++;
					break;

				case AttemptsResetMode.Everytime:
					attempts = 0;
					break;

				case AttemptsResetMode.NeverReset:
					attempts++;
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Only Organic mode tracks the streak: each win adds one and any loss drops it to zero.
		/// </summary>
		private static void HandleBackpack(bool hasWon)
		{
			if (botRunOptions.BackpackTestMode == BackpackTestMode.Organic)
			{
				if (hasWon)
				{
					botBackpackProgress.Streak++;
				}
				else
				{
					botBackpackProgress.Streak = 0;
				}
			}
		}

		static void Message(string text)
		{
			Logger.Write("[bot] {0}", text);
		}

		/// <summary>
		/// Used for move-scoring trace lines, which are emitted only when botWeightStats is set.
		/// </summary>
		static void WeightMessage(string text)
		{
			if (!botWeightStats) return;

			Logger.Write("[bot] {0}", text);
		}

		/// <summary>
		/// Overrides BotConfig defaults from BotConfig.txt when present; without it every weight
		/// keeps its default of 1, apart from ReductionForCombo.
		/// </summary>
		public static void Init()
		{
			if (CfgManager.FileExists("BotConfig.txt", true))
			{
				using (var stream = CfgManager.OpenConfigFile("BotConfig.txt", true))
				{
					LoadBotConfig(stream);
				}
			}
			else
			{
				Logger.Write("Error: botconfig.txt doesn't exist. All weights = 1");
			}
			SpawnModeOn = true;
		}

		/// <summary>
		/// Parses "Name: value" lines. For example, "ScoreWeight: 2.5 // tuned" loses its comment,
		/// splits at the first colon into "ScoreWeight" and "2.5", and sets that BotConfig field to
		/// 2.5 by reflection. Blank lines are skipped, lines without a colon are logged, and
		/// unknown names are skipped silently.
		/// </summary>
		static void LoadBotConfig(Stream stream)
		{
			string str;
			using (var confReader = new StreamReader(stream))
			{
				while ((str = confReader.ReadLine()) != null)
				{
					int idx = str.IndexOf("//");
					if (idx >= 0)
					{
						str = str.Substring(0, idx);
					}
					str = str.Trim();
					if (str.Length == 0) continue;
					// Splitting into at most two parts keeps any later colons inside the value,
					// which then fails to parse and is logged.
					var args = str.Split(new[] { ':' }, 2);
					if (args.Length != 2)
					{
						Logger.Write("Config syntax error in line  ({0})", str);
						continue;
					}
					string x = args[0].Trim();
					double res;
					if (double.TryParse(args[1].Trim(), out res))
					{
						// Looks up a public instance field by exact, case-sensitive name; every
						// BotConfig field is a public double, so the boxed double can be stored
						// into any of them.
						if (config.GetType().GetField(x) != null)
						{
							config.GetType().GetField(x).SetValue(config, res);
						}
						else
						{
							continue;
						}
					}
					else
					{
						Logger.Write("Line ({0}) has wrong value ({1})", str, res);
						continue;
					}
				}
			}
		}

		/// <summary>
		/// Builds the panel text for the current level. With Level 12, BranchIndex 0, Tier 1, 3
		/// wins and 1 loss, it shows "12_1-2", a fail rate of (1 - 3/4) * 100 = 25.00 and APS 4/3 =
		/// 1.33. With no wins, APS falls back to the loss count.
		/// </summary>
		private static void AddTextToFRLabel()
		{
			if (label == null)
				return;
			if (levels == null)
			{
				return;
			}
			float avgShuffles = (ShufflesCounter.Count == 0) ? 0 : (float)ShufflesCounter.Sum() / (float)ShufflesCounter.Count;
			SavedStats = $"{levels[currentLevelIndex].LevelRecord.Level.ToString() + (levels[currentLevelIndex].LevelRecord.BranchIndex != -1 ? "_" + (levels[currentLevelIndex].LevelRecord.BranchIndex + 1).ToString() : "")}-{levels[currentLevelIndex].LevelRecord.Tier + 1} : {CurrentLevelWin} wins, {CurrentLevelLose} losses \n {(1 - (float)CurrentLevelWin / (float)(CurrentLevelWin + CurrentLevelLose)) * 100:F2} failrate, {avgShuffles:F2} Shuffles\n MinScore: {MinScore}\n APS: {((CurrentLevelWin > 0) ? ((float)(CurrentLevelWin + CurrentLevelLose) / (float)CurrentLevelWin) : CurrentLevelLose)}";
			label["LabelText"].Text = SavedStats;
		}

		/// <summary>
		/// Subscribed to LevelComplete by OnStartRun. It records the result, then calls OnStopRun,
		/// which unsubscribes and clears Running so that, during a batch, Update opens the next run
		/// on a later frame.
		/// </summary>
		private static void onComplete(bool won, bool lose, bool replay, bool loseWithoutLosingLife)
		{
			singleRunStopTime = DateTime.Now;
			TimeSpan elapsedTime = singleRunStopTime - singleRunStartTime;
			if (board != null)
			{
				board.IsTesting = false;
			}
			if (won)
			{
				// Batch counters change only during a batch; a win clears the lose-in-a-row
				// counter, which is what the LoseInARow threshold checks.
				if (BatchRunning)
				{
					CurrentLevelWin++;
					currentBatchLevelTry++;
					currentBatchLevelWin++;
					currentBatchLevelLose = 0;
					HandleAttempts(true);
					// Zero means no winning score is recorded yet; otherwise the smaller score is
					// kept, so winning scores 5000 then 4200 leave 4200.
					MinScore = MinScore > gs.LevelPlaySummary.Score || MinScore == 0 ? gs.LevelPlaySummary.Score : MinScore;
					HandleBackpack(true);
				}
				// The first three matchedMarbles entries are logged per win into Briks, Hats and
				// Gems.
				if (Briks != null)
					Briks.Add(gs.matchedMarbles[0]);
				if (Hats != null)
					Hats.Add(gs.matchedMarbles[1]);
				if (Gems != null)
					Gems.Add(gs.matchedMarbles[2]);
				Message("won");
			}
			if (lose)
			{
				if (BatchRunning)
				{
					CurrentLevelLose++;
					currentBatchLevelTry++;
					currentBatchLevelLose++;
					HandleAttempts(false);
					HandleBackpack(false);
				}
				Message("lost");
			}
			// Adds the average number of tested candidates per turn; if the operands are integers,
			// 50 candidates over 12 turns adds 4 because the division truncates.
			if (board.TurnsMade > 0)
				MovesAVG += MovesOnBoard.Sum() / board.TurnsMade;
			MovesOnBoard.Clear();
			if (ShufflesCounter != null)
				ShufflesCounter.Add(gs.LevelPlaySummary.ShufflesCount);
			AddTextToFRLabel();

			Message(string.Format("Seconds: {0} - Minutes: {1} - Hours: {2}", elapsedTime.Seconds, elapsedTime.Minutes, elapsedTime.Hours));
			OnStopRun();
		}

		/// <summary>
		/// Needs gs to be set first. It hooks completion, takes the board, switches it to fast
		/// testing mode and resets the turn-search state, so the first OnBoardUpdate starts a new
		/// search.
		/// </summary>
		static void OnStartRun()
		{
			if (levels != null)
			{
				CreateInfoPanel();
			}
			if (!LevelPlaySummary.Enabled)
			{
				gs.SwitchLevelPlaySummaryEnabled();
			}
			else
			{
				gs.LevelPlaySummary.UserName = "Bot";
			}

            singleRunStartTime = DateTime.Now;

			BonusBackMove = false;
			moveCounter = 0;
			TurnState = TurnStateType.None;
			lastFoundMoves.Clear();
			gs.LevelComplete += onComplete;
			board = gs.Board;
			board.ConfigFast();
			board.IsTesting = true;
			// The log is created only in debug random mode and only if none exists, so during a
			// batch one log collects frames from every run until OnStopBatchRun saves it.
			if (log == null && BoardRandomProvider.Debug)
			{
				log = new BoardLogger.Log(gs.LevelIdentity);
				TryAddLogFrame();
			}
			// Both checkpoints start with random seeds equal to the try number; SaveCheckpoint
			// overwrites SavedCheckpoint's seeds at the first turn search.
			movesResults = new List<BestMove>();
			// Init data for turn emulation
			StartCheckpoint = new TurnCheckpoint
			{
				randomSeedLogicRng = currentBatchLevelTry,
				randomSeedGlobalRng = currentBatchLevelTry,
				walls = new BaffleWallsBoard(board.Width, board.Height)
			};
			SavedCheckpoint = new TurnCheckpoint
			{
				randomSeedLogicRng = currentBatchLevelTry,
				randomSeedGlobalRng = currentBatchLevelTry,
				walls = new BaffleWallsBoard(board.Width, board.Height)
			};

			// Kept for reference during the run; gs itself is cleared at run end.
			currentLevelInfo = gs.info;
		}
		/// <summary>
		/// Logs the run's results. The ratio checks flag goals beaten at least twice over (score
		/// 9000 against a goal of 4000 gives 2), and turn limit over turns left of 2 or less means
		/// at least half the turns went unused, for example a limit of 30 with 15 left.
		/// </summary>
		static void OnStopRunMessages()
		{
			if (gs.LevelIdentity != null)
			{
				Message($"Name: {gs.City}-{gs.LevelIdentity.Index + 1}-{gs.LevelIdentity.SubIndex + 1} tier {gs.Tier + 1}");
			}
			Message("Difficulty_level: -" + gs.previousAttempts);
			Message($"Statistics Key: {gs.info.StatisticsKey}");
			Message($"score: {gs.GetScore()}/{gs.info.scoreGoal}, art: {gs.GetArtScore(false)}/{gs.info.aestheticsGoal}, sci: {gs.GetSciScore(false)}/{gs.info.scienceGoal}, tech: {gs.GetTechScore(false)}/{gs.info.engineeringGoal}");
			if (gs.info.scoreGoal > 0 && gs.GetScore() / gs.info.scoreGoal >= 2)
			{
				Message("Twice+ more Score");
			}
			if (gs.GetArtScore(false) != 0 && gs.info.aestheticsGoal != 0 && gs.GetArtScore(false) / gs.info.aestheticsGoal >= 2)
			{
				Message("Twice+ more Art");
			}
			if (gs.GetSciScore(false) != 0 && gs.info.scienceGoal != 0 && gs.GetSciScore(false) / gs.info.scienceGoal >= 2)
			{
				Message("Twice+ more Science");
			}
			if (gs.GetTechScore(false) != 0 && gs.info.engineeringGoal != 0 && gs.GetTechScore(false) / gs.info.engineeringGoal >= 2)
			{
				Message("Twice+ more Bricks");
			}
			if (gs.GetArtScore(false) >= 30000 || gs.GetSciScore(false) >= 30000 || gs.GetTechScore(false) >= 30000)
			{
				Message("[WARNING]:Too much resources");
			}
			Message($"Turns: {(gs.GetTurnLimit() - gs.GetTurnsLeft())}/{gs.GetTurnLimit()}");
			if (gs.GetTurnLimit() != 0 && gs.GetTurnsLeft() != 0 && gs.GetTurnLimit() / gs.GetTurnsLeft() <= 2)
			{
				Message("Too much TurnLimit");
			}
			Message($"Tiles: {gs.GetCleanedTiles()}/{gs.GetClearTilesGoal()}");
			Message($"Stones: {gs.GetDeliveredStones()}/{gs.GetDeliverStoneGoal()}");
			Message($"Reshuffle Count: {gs.LevelPlaySummary.ShufflesCount}");
            if (gs.info.timeLimit > 0)
			{
				Message($"Time: {gs.timeLimit}/{gs.info.timeLimit}");
			}
		}

		/// <summary>
		/// Ends a run: it unsubscribes first so no further completion fires, saves and disposes the
		/// log only outside a batch, and clears the shared screen and board references.
		/// </summary>
		static void OnStopRun()
		{
			if (gs != null)
			{
				OnStopRunMessages();
				gs.LevelComplete -= onComplete;
			}
			if (!BatchRunning && log != null)
			{
				TryAddLogFrame();
				var tempLog = log;
				log = null;
				tempLog.Save();
				tempLog.Dispose();
			}
			gs = null;
			board = null;
			Running = false;
			if (BatchRunning)
			{
				// File.CreateText replaces the file, so after each batch run it holds the latest
				// totals under a name fixed by the batch start time.
				var batch_stats_file_name = batchRunStartDateTime.ToString("yyyyMMdd-hhmmss-") + "batch_stats.txt";
				using StreamWriter sw = File.CreateText(batch_stats_file_name);
				foreach (var kv in winrateStats)
				{
					float win = kv.Value.Item1;
					float fail = kv.Value.Item2;
					sw.WriteLine("{0}, win: {1}, fail: {2}, total: {3}, winrate: {4}", kv.Key, win, fail, win + fail, win / (win + fail));
				}
			}
		}

		/// <summary>
		/// Ends the whole batch: it saves any log, runs the single-run cleanup, drops the level
		/// lists and counters, removes the info panel, then notifies the caller.
		/// </summary>
		static void OnStopBatchRun()
		{
			if (log != null)
			{
				var tempLog = log;
				log = null;
				tempLog.Save();
				tempLog.Dispose();
			}
			OnStopRun();
			openGameScreenFunc = null;
			levels = null;
			levelList = null;
			winrateStats.Clear();
			attempts = 0;
			currentBatchLevelWin = 0;
			currentBatchLevelLose = 0;
			ShufflesCounter?.Clear();
			if (label != null)
			{
				label.UnlinkAndDispose();
				label = null;
			}
			if (onBatchEndAction != null)
			{
				onBatchEndAction();
			}
		}

		static GameScreen ReachGameScreen()
		{
			return gameScreenInstance;
		}

		/// <summary>
		/// Frame skipping can only be switched on while a run is active; when Running is false the
		/// result is always off, which is how batch shutdown restores normal particles and
		/// animation.
		/// </summary>
		public static void ToggleFrameSkipMode()
		{
			FrameSkipMode = !FrameSkipMode && Running;

			if (FrameSkipMode)
			{
				ParticleEmitter.GloballyEnabled = false;
				DefaultAnimationEngine.Instance = new FastForwardAnimationEngine();
			}
			else
			{
				ParticleEmitter.GloballyEnabled = true;
				DefaultAnimationEngine.Instance = new DefaultAnimationEngine();
			}
		}

		/// <summary>
		/// Creates the centred stats panel once per batch; later calls only leave the existing
		/// panel in place.
		/// </summary>
		public static void CreateInfoPanel()
		{
			if (label != null)
				return;
			label = new Frame();
			label.Size = new Vector2(300, 120);
			label.Pivot = Vector2.Half;
			label.Position = The.World.Position + The.World.Size * Vector2.Half;
			var bg = new Image();
			bg.Size = label.Size;
			bg.PushToNode(label);
			bg.Shader = ShaderId.Silhuette;
			bg.Color = Color4.DarkGray;

			var text = new SimpleText();
			text.Id = "LabelText";
			text.Size = label.Size;
			text.PushToNode(label);
			text.FontHeight = 32;
			text.HAlignment = HAlignment.Center;
			text.VAlignment = VAlignment.Center;
			text.Visible = true;

			label.Layer = 33;
			The.World.PushNode(label);
			label.Visible = true;
			AddTextToFRLabel();
		}

		public static void Update(float dt)
		{
			// Returning here also suppresses every key check until the screen has loaded.
			if (gs != null && !gs.IsLoaded)
			{
				return;
			}

			if (The.Window.Input.WasKeyPressed(Key.I) && (Running || BatchRunning))
			{
				Bot.ToggleFrameSkipMode();
			}

			// Y starts a single run on the stored screen when nothing is running; if no screen is
			// stored, Running stays false and nothing starts.
			if (!Running && !BatchRunning && The.Window.Input.WasKeyPressed(Key.Y))
			{
				gs = ReachGameScreen();
				Running = gs != null;
				if (!Running)
					return;
				OnStartRun();
			}
			else if (The.Window.Input.WasKeyPressed(Key.Y))
			{
				The.Window.Input.ConsumeKey(Key.Y);
				OnStopRun();
			}

			// Escape and Space only take effect during a batch; the stop is applied in the batch
			// branch once the current run has completed.
			if (The.Window.Input.WasKeyPressed(Key.Escape) || The.Window.Input.WasKeyPressed(Key.Space))
			{
				if (BatchRunning)
				{
					The.Window.Input.ConsumeKey(Key.Escape);
					The.Window.Input.ConsumeKey(Key.Space);
					stop = true;
					ForcedStop = true;
				}
			}

			// The batch step runs only between runs: onComplete clears Running, and the code below
			// sets it again when the next level is ready.
			if (BatchRunning && !Running)
			{
				if (Bot.botRunOptions.BackpackTestMode == BackpackTestMode.FixedStage)
				{
					The.EventManager.Backpack.CheatChangeStage(Bot.botBackpackProgress, Bot.botRunOptions.BackpackFixedStage);
				}

				// Writes the level's fail rate only when SaveLevelFaiRate is on and no statistics
				// file is set on the command line. The task is started and not awaited, so the
				// batch continues at once.
				Action OnLevelAttemptsReached = () =>
				{
					if (botRunOptions.SaveLevelFaiRate)
					{
						var levelName = levels[currentLevelIndex].LevelInfo.FileName is null ? levels[currentLevelIndex].LevelRecord.Level.ToString() : levels[currentLevelIndex].LevelInfo.FileName;
						if (string.IsNullOrWhiteSpace(The.Application.CommandLineFlags.StatisticsFile))
						{
							SaveFailRateToTsvFileAsync(
								levelName,
								levels[currentLevelIndex].LevelRecord.Tier + 1,
								CurrentLevelWin,
								CurrentLevelLose,
								ShufflesCounter.Sum() / (float)ShufflesCounter.Count
							);
						}
					}
				};

				if (stop)
				{
					// On a requested stop, the partial level is written only if it already has at
					// least 10 wins.
					if (CurrentLevelWin >= 10)
					{
						OnLevelAttemptsReached();
					}
					BatchRunning = false;
					stop = false;
					OnStopBatchRun();
					// OnStopRun has already cleared Running, so this call always switches frame
					// skipping off.
					ToggleFrameSkipMode();
					return;
				}

				//Level wins is reached or lost in a row
				Action onNextLevelOpen = () =>
				{
					currentLevelIndex++;
					currentBatchLevelTry = 0;
					currentBatchLevelWin = 0;
					currentBatchLevelLose = 0;
					CurrentLevelWin = 0;
					CurrentLevelLose = 0;
					attempts = 0;
					MovesAVG = 0;
					MinScore = 0;
					ShufflesCounter = new List<int>();
					Briks = new List<int>();
					Hats = new List<int>();
					Gems = new List<int>();
					MovesOnBoard = new List<int>();
				};

				// In organic test mode, bot tries to finish organically maximal count of levels until a fined amount of wins withing a single backpack stage.
				if (Bot.botRunOptions.BackpackTestMode == BackpackTestMode.Organic && currentBatchLevelWin > 0)
				{
					OnLevelAttemptsReached();
					onNextLevelOpen();

					// Start the level sequence again with another backpack stage
					if (currentLevelIndex >= levels.Count && BackpackAttempts <= Bot.botRunOptions.WinsPerLevel)
					{
						currentLevelIndex = 0;
						BackpackAttempts++;
						HandleBackpack(false);
						// Do not reset CurrentLevelWin
					}
				}
				else if (Bot.botRunOptions.BackpackTestMode != BackpackTestMode.Organic)
				{
					if (currentBatchLevelWin >= botRunOptions.WinsPerLevel || currentBatchLevelLose >= botRunOptions.LoseInARow)
					{
						OnLevelAttemptsReached();
						onNextLevelOpen();
					}
				}

				// The batch ends after the last level or, in Organic mode, once BackpackAttempts
				// reaches WinsPerLevel.
				if (currentLevelIndex >= levels.Count || (Bot.botRunOptions.BackpackTestMode == BackpackTestMode.Organic && BackpackAttempts >= Bot.botRunOptions.WinsPerLevel))
				{
					BatchRunning = false;
					// Running is false in this branch, so frame skipping is switched off before
					// the cleanup.
					ToggleFrameSkipMode();
					OnStopBatchRun();
					return;
				}

				var levelRecordPair = levels[currentLevelIndex];
				var levelRecord = levelRecordPair.LevelRecord;
				// Separates the branch with "-" here, while the panel text uses "_".
				string levelTitle = levelRecord.Level.ToString() + (levelRecord.BranchIndex != -1 ? "-" + (levelRecord.BranchIndex + 1).ToString() : ""); // readable full level name

				gs = openGameScreenFunc(levelRecordPair.LevelInfo, levelRecordPair.LevelRecord.Tier, attempts, levelTitle);

				// A randomSeed of zero or less gives an unseeded generator, so checkpoint seeds
				// differ between runs of such levels.
				rng = BoardRandomProvider.New("Bot Rng", (levelRecordPair.LevelInfo.randomSeed <= 0) ? default(int?) : levelRecordPair.LevelInfo.randomSeed, "Update");
				// The run can start only once the screen has loaded; otherwise Loaded starts it
				// later, and until then the loading guard at the top of Update keeps this branch
				// from running again.
				if (gs.IsLoaded)
				{
					Running = true;
					OnStartRun();
				}
				else
				{
					gs.Loaded += () =>
					{
						Running = true;
						OnStartRun();
					};
				}
			}

			// Keeps the board speed at normal and removes effects that would otherwise hold the
			// field non-static while frame skipping.
			if (FrameSkipMode && board != null)
			{
				board.Speed = 1.0f;
				if (board.projectiles.Count > 0)
				{
					foreach (var el in board.projectiles)
					{
						el.Kill();
					}
				}
				// Iterates over a copy because RemoveMatchAround changes board.MatchArounds during
				// the loop.
				var mtchc = new List<MatchAroundItem>();
				mtchc.InsertRange(0, board.MatchArounds);
				foreach (var matAr in mtchc)
				{
					// Only items whose level has reached their level count are removed.
					if (matAr.Level >= matAr.NumLevels)
					{
						board.RemoveMatchAround(matAr);
					}
				}
			}
		}

		/// <summary>
		/// Only prepares the batch; Update then opens and plays the levels one by one. It uses the
		/// last available city's bundle, and if that bundle cannot attach it shows an alert and the
		/// batch does not start.
		/// </summary>
		public static void TestLevelsWithBot(List<LevelInfoRecordPair> levels, Func<LevelInfo, int, int, string, Match.ScreensAndDialogs.GameScreen.GameScreen> OpenGameScreen, BotRunOptions options, Action onBatchEnd = null)
		{
			Toolbox.SkipMostAnnoyingTutorials();
			botRunOptions = options;
			var cty = Toolbox.EnumerateAvailableCities().Last();
			if (cty.GetBundle() != null && !cty.GetBundle().Attach())
			{
				new AlertDialog($"Please download {cty.Id()} assets first", Layer.Alert);
				return;
			}
			CurrentLevelWin = 0;
			CurrentLevelLose = 0;
			MinScore = 0;
			onBatchEndAction = onBatchEnd;
			batchRunStartDateTime = DateTime.Now;
			Bot.levels = levels;
			openGameScreenFunc = OpenGameScreen;
			currentLevelIndex = 0;
			BackpackAttempts = 0;
			Running = false;
			BatchRunning = true;
			ForcedStop = false;
			attempts = 0;
			foreach (var level in levels)
			{
				winrateStats[level.LevelRecord.Level.ToString()] = new Tuple<int, int>(0, 0);
			}
		}

		/// <summary>
		/// Takes name and level pairs instead of level records and starts the try counter at
		/// TriesPerLevel; winrateStats is keyed by the given names.
		/// </summary>
		public static void RunBatch(List<(string, LevelInfo)> levels, Func<LevelInfo, int, int, string, Match.ScreensAndDialogs.GameScreen.GameScreen> OpenGameScreen, int TriesPerLevel)
		{
			var cty = Toolbox.EnumerateAvailableCities().Last();
			if (cty.GetBundle() != null && !cty.GetBundle().Attach())
			{
				new AlertDialog($"Please download {cty.Id()} assets first", Layer.Alert);
				return;
			}
			batchRunStartDateTime = DateTime.Now;
			levelList = levels;
			openGameScreenFunc = OpenGameScreen;
			currentLevelIndex = 0;
			currentBatchLevelTry = TriesPerLevel;
			Running = false;
			BatchRunning = true;
			batchTriesPerLevel = TriesPerLevel;
			foreach (var level in levelList)
			{
				winrateStats[level.Item1] = new Tuple<int, int>(0, 0);
			}
		}

		/// <summary>
		/// Appends one tab-separated row and writes the header first when the file is empty. wins +
		/// lose must be nonzero, since Decimal.Divide throws on a zero divisor. For example, 7 wins
		/// and 3 losses give 0.3, written as "0,3", and 1.5 shuffles are written as "1,50".
		/// </summary>
		public static async Task SaveFailRateToTsvFileAsync(string levelTitle, int tier, int wins, int lose, float ShufflesPerLevel)
		{
			if (FailureRateSaveEnabled == false)
			{
				return;
			}

			var statsFilename = "failrates.tsv";
			using (var writer = File.AppendText(statsFilename))
			{
				if (writer.BaseStream.Length == 0)
				{
					string[] fileColumns = { "Level name", "Tier", "Wins", "Loses", "FailRate", "Shuffles" };

					await writer.WriteLineAsync(string.Join("\t", fileColumns.AsEnumerable()));
				}

				StringBuilder sb = new StringBuilder();
				sb.Append(levelTitle); sb.Append('\t');
				sb.Append(tier); sb.Append('\t');
				sb.Append(wins); sb.Append('\t');				//Implicit typecast x -> string
				sb.Append(lose); sb.Append('\t');

				Decimal failrate = Decimal.Divide(lose, (wins + lose));
				// Dots are turned into commas so spreadsheet tools using a comma decimal separator
				// read the numbers; the row ends with a trailing tab.
				sb.Append(Math.Round(failrate, 2).ToString().Replace('.', ',')); sb.Append('\t');
				sb.Append(ShufflesPerLevel.ToString("F2").Replace('.', ',')); sb.Append('\t');
				await writer.WriteLineAsync(sb.ToString());
			}
			return;
		}
		#region Signum Bot
		/// <summary>
		/// Appends the board's serialized form as one line to ReportPath.
		/// </summary>
		private static void WriteBoardState()
		{
			string serializedBoard = board.SaveToString();

			using (StreamWriter w = System.IO.File.AppendText(ReportPath))
			{
				w.WriteLine(serializedBoard);
				w.Close();
			}
		}

		/// <summary>
		/// Reports whether the board is settled enough to make or weigh a swap. It fails while
		/// spawning is timed out or a turn is processing, when no moves are found outside a test
		/// turn, and on any cell that is mid-animation, locked for falling, auto-breaking,
		/// regenerating a sticker, or not full.
		/// </summary>
		private static bool IsFieldReady(Cell[,] cells)
		{
			if (board.blockSpawnTimer > 0 || board.processingTurn)
				return false;

			// During a test turn the board can have no found moves and still be ready, so the
			// result of the swap can still be weighed.
			if (board.foundMoves.Count == 0 && !MadeTestTurn)
				return false;

			for (int x = 0; x < board.Width; x++)
			{
				for (int y = 0; y < board.Height; y++)
				{
					Cell cell = cells[x, y];
					if (cell == null)
						continue;
					if (cell.Item != null)
					{
						if (cell.Item != null)
						{
							// A blocker bomb still absorbing items, a non-full cell or a pending
							// auto-destroy means the last cascade is still resolving.
							if (cell.Item.blockerBombCollectedItems != cell.Item.blockerBombProgress || cell.state != CellState.Full || cell.Item.autoDestroyTimer > 0)
							{
								return false;
							}
						}
						if ((cell.lockedFromFallingTimer > 0) || (cell.autoBreakTimer > 0))
						{
							return false;
						}
						// An item still carrying a widget counts as animating, unless it is a
						// blocker bomb or sits in a longboard-locked cell.
						if (cell.Item.widget != null && cell.Item.kind != ItemKind.BlockerBomb && !cell.isLockedByLongboard)
						{
							return false;
						}
						else if (cell.state != CellState.Full || cell.lockedFromFallingTimer > 0 || cell.Item.blockerBombCollectedItems != cell.Item.blockerBombProgress)
						{
							return false;
						}
					}
					if (cell.stickerRegenerating)
					{
						return false;
					}
					if (cell.MatchAroundItem != null && cell.state != CellState.Full)
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Weight of an armoured tile: its armour plus 3 for each neighbour that is off-board or
		/// missing. For example, armour 2 in a corner with two missing neighbours gives 2 + 6 = 8;
		/// unarmoured cells weigh 0.
		/// </summary>
		private static int GetTileWeight(Cell[,] cells, Cell cell)
		{
			int weight = 0;
			if (cell.armour > 0)
			{
				weight = cell.armour;
				foreach (var d in directions)
				{
					if (!IsValidCell(cells, cell.Position + d))
					{
						weight += 3;
					}
				}
			}
			return weight;
		}

		/// <summary>
		/// True when any orthogonal neighbour inside the board is a generator cell.
		/// </summary>
		private static bool GeneratorAround(Cell[,] cells, Cell cell)
		{
			foreach (var d in directions)
			{
				if ((IsValidCell(cells, cell.Position + d)) && cells[cell.Position.X + d.X, cell.Position.Y + d.Y].IsGenerator)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Measures the board in one pass over every cell outside longboard-locked areas, then adds
		/// board-wide counters. The result is used both as the per-turn baseline and as each test
		/// move's outcome, so every field has to mean the same thing in both calls.
		/// </summary>
		private static BoardMetrics CalculateTurnMetrics(Cell[,] cells)
		{
			var turnMetrics = new BoardMetrics();

			turnMetrics.TilesConcentration = new ConcVector() { vector = new Vector2(0, 0), numVectors = 0 };
			turnMetrics.TrashConcentration = new ConcVector() { vector = new Vector2(0, 0), numVectors = 0 };
			for (int x = 0; x < board.Width; ++x)
			{
				for (int y = 0; y < board.Height; ++y)
				{
					if (cells[x, y] != null)
					{
						if (!cells[x, y].isLockedByLongboard)
						{
							// Ice layers weigh their depth: one, two or three per cell.
							if (cells[x, y].blocked == (int)BlockerType.Obstacle1)
							{
								turnMetrics.IceBlock++;
							}
							else if (cells[x, y].blocked == (int)BlockerType.Obstacle2)
							{
								turnMetrics.IceBlock += 2;
							}
							else if (cells[x, y].blocked == (int)BlockerType.Obstacle3)
							{
								turnMetrics.IceBlock += 3;
							}
							// Each baking-mold cell adds its offset above the minimum mold value.
							if (cells[x, y].blocked >= (int)BlockerType.BakingMoldMin && cells[x, y].blocked <= (int)BlockerType.BakingMoldMax)
							{
								turnMetrics.BakingMoldFill += cells[x, y].blocked - (int)BlockerType.BakingMoldMin;
							}
							// Armoured cell coordinates are summed with a count, so
							// CalculateTurnWeight can divide them into a centroid.
							if (cells[x, y].armour > 0)
							{
								turnMetrics.TilesConcentration.vector += new Vector2(x, y);
								turnMetrics.TilesConcentration.numVectors++;
							}

							turnMetrics.Blocker += BlockerWeight(cells[x, y].blocked, cells[x, y].armour, cells[x, y].Item != null && cells[x, y].Item.hasKey && cells[x, y].blocked > 0);
							turnMetrics.Tile += GetTileWeight(cells, cells[x, y]);
							if (cells[x, y].spawner)
							{

								// Spawner cells add their blocker weight without armour, so
								// freeing a spawner lowers this total.
								turnMetrics.BlockedSpawner += BlockerWeight(cells[x, y].blocked, 0, cells[x, y].Item != null && cells[x, y].Item.hasKey && cells[x, y].blocked > 0);

							}
							if (cells[x, y].BlockedByLock)
							{
								turnMetrics.Lock++;
							}
							if (cells[x, y].Item != null)
							{
								if (cells[x, y].blocked >= (int)BlockerType.Obstacle1 && cells[x, y].blocked <= (int)BlockerType.Obstacle3 && cells[x, y].Item != null)
								{
									if (cells[x, y].Item.bonus != BonusType.None || cells[x, y].Item.kind == ItemKind.BlockerBomb || cells[x, y].Item.kind == ItemKind.FlashBomb)
									{
										turnMetrics.BonusInIce += BlockerWeight(cells[x, y].blocked, 0, cells[x, y].Item.hasKey && cells[x, y].blocked > 0);
									}
								}
								// Each active time bomb adds one for every side that is off the
								// board or has a breakable wall. A bomb on the left edge with such
								// a wall above adds 2.
								if (cells[x, y].Item.turnLimit > 0 && cells[x, y].Item.turnsLeft > 0 && cells[x, y].Item.autoDestroyTimer == 0 && !cells[x, y].Item.iceBomb)
								{
									turnMetrics.TimeBombCount++;
									foreach (var d in directions)
									{
										if (!IsValidCell(cells, cells[x, y].Position + d) || board.IsWallOnDirection(x, y, d, Board.WallDetectionMode.OnlyBreakable))
										{
											turnMetrics.TimeBombEnvironment++;
										}
									}
								}
								if (cells[x, y].Item.kind <= ItemKind.Trash1 && cells[x, y].Item.kind >= ItemKind.Trash3)
								{
									turnMetrics.TrashConcentration.vector += new Vector2(x, y);
									turnMetrics.TrashConcentration.numVectors++;
								}
								if (cells[x, y].Item.turnLimit > 0 && cells[x, y].Item.turnsLeft > 0 && cells[x, y].Item.autoDestroyTimer == 0 && cells[x, y].Item.iceBomb)
								{
									turnMetrics.IceBombCount++;
								}
								if (cells[x, y].Item.kind == ItemKind.Cornerstone)
								{
									turnMetrics.CornerStoneOnBoard++;
									int wayLength = 0;
									// An unreachable cornerstone target marks the whole board as
									// deadlocked; otherwise the path cost and the cornerstone's
									// own blocker weight are added.
									if (!ClearWayToCornerstoneTarget(cells, x, y, out wayLength, PlayBoard.WallDetectionMode.OnlyUnbreakable))
									{
										turnMetrics.AnyDropInDeadLock = true;
									}
									else
									{
										turnMetrics.CornerStone += wayLength;
										turnMetrics.CornerStone += BlockerWeight(cells[x, y].blocked, 0, cells[x, y].Item.hasKey && cells[x, y].blocked > 0);
									}
								}
								// An unblocked area bomb adds the blocker weights in the 3x3 block
								// around it, its own cell included, as an estimate of what it
								// would clear.
								if (cells[x, y].Item.bonus == BonusType.AreaBomb && cells[x, y].blocked == 0)
								{
									turnMetrics.AreaBombsCount +=
									board.EnumerateCells().Where(c => c.Position.Y <= y + 1 &&
									c.Position.Y >= y - 1 && c.Position.X <= x + 1 &&
									c.Position.X >= x - 1).Select(ce => BlockerWeight(ce.blocked, ce.armour)).Sum();
									foreach (var d in shortDirections)
									{
										var cellPosition = new IntVector2(x + d.X, y + d.Y);
										if (IsValidCell(cells, cellPosition))
										{
											if (cells[cellPosition.X, cellPosition.Y].Item != null)
											{
												if (cells[cellPosition.X, cellPosition.Y].blocked == 0)
												{
													if (cells[cellPosition.X, cellPosition.Y].Item.bonus == BonusType.AreaBomb)
													{
														// Two adjacent area bombs add the weight of the 5x5
														// block around the first bomb, a larger area than a
														// single area bomb covers.
														turnMetrics.AreaBombVsAreaBombSwapCount +=
														board.EnumerateCells().Where(c => c.Position.Y <= y + 2 &&
														c.Position.Y >= y - 2 && c.Position.X <= x + 2 &&
														c.Position.X >= x - 2).Select(ce => BlockerWeight(ce.blocked, ce.armour)).Sum();
													}
													if (cells[cellPosition.X, cellPosition.Y].Item.bonus == BonusType.VerticalBomb || cells[cellPosition.X, cellPosition.Y].Item.bonus == BonusType.HorizontalBomb)
													{
														turnMetrics.AreaBombVsLineSwapCount++;
													}
													if (cells[cellPosition.X, cellPosition.Y].Item.kind == ItemKind.FlashBomb)
													{
														turnMetrics.FlashVsAreaBombSwapCount++;
													}
												}
											}
										}
									}
								}
								if (cells[x, y].Item.bonus == BonusType.VerticalBomb || cells[x, y].Item.bonus == BonusType.HorizontalBomb)
								{
									if (cells[x, y].blocked == 0)
									{
										bool horizontal = cells[x, y].Item.bonus == BonusType.HorizontalBomb;
										// A line bomb adds the blocker weights of its whole row or
										// column, depending on its orientation.
										turnMetrics.LinesCount +=
										board.EnumerateCells().Where(c => horizontal ? c.Position.Y == y : c.Position.X == x).Select(ce => BlockerWeight(ce.blocked, ce.armour)).Sum();
										foreach (var d in shortDirections)
										{
											var cellPosition = new IntVector2(x + d.X, y + d.Y);
											if (IsValidCell(cells, cellPosition))
											{
												if (cells[cellPosition.X, cellPosition.Y].Item != null)
												{
													if (cells[cellPosition.X, cellPosition.Y].blocked == 0)
													{
														if (cells[cellPosition.X, cellPosition.Y].Item.bonus == BonusType.AreaBomb)
														{
															turnMetrics.AreaBombVsLineSwapCount++;
														}
														if (cells[cellPosition.X, cellPosition.Y].Item.bonus == BonusType.VerticalBomb || cells[cellPosition.X, cellPosition.Y].Item.bonus == BonusType.HorizontalBomb)
														{
															turnMetrics.LineVsLineSwapCount++;
														}
														if (cells[cellPosition.X, cellPosition.Y].Item.kind == ItemKind.FlashBomb)
														{
															turnMetrics.FlashVsLineSwapCount++;
														}
													}
												}
											}
										}
									}

								}
								if (cells[x, y].Item.kind == ItemKind.FlashBomb && cells[x, y].blocked == 0)
								{
									turnMetrics.FlashCount++;
									foreach (var d in shortDirections)
									{
										var cellPosition = new IntVector2(x + d.X, y + d.Y);
										if (IsValidCell(cells, cellPosition))
										{
											if (cells[cellPosition.X, cellPosition.Y].Item != null)
											{
												if (cells[cellPosition.X, cellPosition.Y].blocked == 0)
												{
													if (cells[cellPosition.X, cellPosition.Y].Item.bonus == BonusType.AreaBomb)
													{
														turnMetrics.FlashVsAreaBombSwapCount++;
													}
													if (cells[cellPosition.X, cellPosition.Y].Item.bonus == BonusType.HorizontalBomb || cells[cellPosition.X, cellPosition.Y].Item.bonus == BonusType.VerticalBomb)
													{
														turnMetrics.FlashVsLineSwapCount++;
													}
													if (cells[cellPosition.X, cellPosition.Y].Item.kind == ItemKind.FlashBomb)
													{
														turnMetrics.FlashVsFlashSwapCount++;
													}
												}
											}
										}
									}
								}
								if (cells[x, y].Item.kind == ItemKind.BlockerBomb)
								{
									turnMetrics.ColorBombFill += cells[x, y].Item.blockerBombCollectedItems;
								}
								if (cells[x, y].Item.IsTrash)
								{
									turnMetrics.TrashHit += TrashLevel(cells[x, y].Item.kind);
								}
							}
						}
					}
				}
			}
			turnMetrics.HiddenObjectCovering = GetHiddenObjectValue(board);
			turnMetrics.HiddenObjectColected = gs.collectedHiddenObjects;
			turnMetrics.MatchAround = GetMatchAroundVal(board);
			turnMetrics.WallScore = GetBrokenWallsScore(board.BaffleWalls);
			turnMetrics.GoalsCompleated = gs.goalReached.Count();
			turnMetrics.Combo = board.comboCounter;
            turnMetrics.LevelGoals = new List<LevelGoal>();
			turnMetrics.BakingMoldRemoved = board.RemovedBakingMoldCount;
			// One entry per goal; the ice goal uses the ice layers counted in this pass, and other
			// goals read board counters through GetGoalValue.
			foreach (var goal in gs.Goals)
			{
				int goalVal = 0;
				if (goal.Key == GoalType.Ice)
				{
					goalVal = turnMetrics.IceBlock;
				}
				else
				{
					goalVal = GetGoalValue(goal.Key);
				}
				turnMetrics.LevelGoals.Add(new LevelGoal()
				{
					Goal = goal.Key,
					GoalCount = goalVal,
					Completed = gs.goalReached.Contains(goal.Key)
				});
			}
			foreach (var path in board.Paths)
			{
                // Sums every walker's current offset along its path, so progress along paths
                // raises this value.
                turnMetrics.PathCount += path.Walkers.Sum(c => c.CurrentOffset);
			}

			turnMetrics.Carpet = board.NumCellsWithCarpet(false, true);
			turnMetrics.Generator = gs.collectedGeneratorItems;
			// Sums blocker and trash weights over cells next to a generator.
			turnMetrics.GeneratorEnv = board.EnumerateCells().Where(c => GeneratorAround(board.Cells, c)).
									Select(ge => BlockerWeight(ge.blocked) + (ge.Item != null ? TrashLevel(ge.Item.kind) : 0)).Sum();

			turnMetrics.WrappedCandy = board.WrappedCandies.Sum(c => c.Health);
            turnMetrics.LightningGoal = gs.Goals.Any(goal => goal.Key == GoalType.Lightning) ? board.FlashItemsDestroyed : 0;
			return turnMetrics;
		}

		/// <summary>
		/// Trash items weigh 1 to 3 by kind; other kinds weigh 0.
		/// </summary>
		static int TrashLevel(ItemKind itemKind)
		{
			switch (itemKind)
			{
				case ItemKind.Trash1:
					return 1;
				case ItemKind.Trash2:
					return 2;
				case ItemKind.Trash3:
					return 3;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Maps a goal to its board counter; goals not listed give 0.
		/// </summary>
		static int GetGoalValue(GoalType g)
		{
			switch (g)
			{
				case GoalType.LineBomb:
					return board.ExplodedLineBombs;
				case GoalType.AreaBomb:
					return board.ExplodedAreaBombs;
				case GoalType.Ice:
					return board.IceCubesBroken;
				case GoalType.Trash:
					return board.TrashDestroyed;
				case GoalType.Lightning:
					return board.FlashItemsDestroyed;
			}
			return 0;
		}
		/// <summary>
		/// Blocker types weigh 1, 2 or 3, plus 5 per armour and KeyWeight cut to an integer when
		/// the item holds a key. Obstacle2 with armour 1, a key and KeyWeight 1.0 gives 2 + 5 + 1 =
		/// 8; unlisted types weigh 0 whatever their armour.
		/// </summary>
		static int BlockerWeight(int blocker, int armor = 0, bool hasKey = false)
		{
			switch (blocker)
			{
				case (int)BlockerType.BlockerBomb:
				case (int)BlockerType.Stone:
				case (int)BlockerType.Baffle1:
				case (int)BlockerType.Obstacle1:
					return 1 + (armor * 5) + (hasKey ? (int)config.KeyWeight : 0);
				case (int)BlockerType.DeepDesert:
				case (int)BlockerType.RangedStone:
				case (int)BlockerType.Baffle2:
				case (int)BlockerType.Stone2:
				case (int)BlockerType.Obstacle2:
					return 2 + (armor * 5) + (hasKey ? (int)config.KeyWeight : 0);
				case (int)BlockerType.Tornado:
				case (int)BlockerType.Baffle3:
				case (int)BlockerType.Obstacle3:
					return 3 + (armor * 5) + (hasKey ? (int)config.KeyWeight : 0);
				default:
					return 0;
			}
		}

		/// <summary>
		/// Follows a cornerstone down its fall path, or through teleports, adding each left cell's
		/// blocker weight plus one. It fails on a wall, on leaving the board, or on revisiting a
		/// cell, which stops endless loops. A start two empty cells above its target gives 2.
		/// </summary>
		private static bool ClearWayToCornerstoneTarget(Cell[,] cells, int x, int y, out int wayLength, PlayBoard.WallDetectionMode mode)
		{
			wayLength = 0;
			Cell cell = cells[x, y];
			List<Cell> listPath = new List<Cell>();
			while (!cell.cornerstoneTarget)
			{
				wayLength += BlockerWeight(cell.blocked) + 1;
				Cell cellNext = GetNextByGravityCell(cells, new IntVector2(cell.Position.X, cell.Position.Y));
				// A teleport takes priority over falling; the wall check applies only to ordinary
				// falls.
				if (cell.teleportTarget != Board.InvalidCell)
				{
					cell = cells[cell.teleportTarget.X, cell.teleportTarget.Y];
				}
				else
				{
					if (cellNext != null)
					{
						if (board.IsWallOnDirection(cell.Position.X, cell.Position.Y, cell.FallDirection, mode))
						{
							return false;
						}
						cell = cellNext;
					}
					else
					{
						return false;
					}
				}
				if (listPath.Contains(cell))
				{
					return false;
				}

				listPath.Add(cell);
			}
			return true;
		}

		/// <summary>
		/// Returns the neighbour in the cell's fall direction, or null when that step leaves the
		/// board or hits a missing cell.
		/// </summary>
		private static Cell GetNextByGravityCell(Cell[,] cells, IntVector2 cell)
		{
			IntVector2 cellPosition = cell + DirectionHelpers.ToIntVector(cells[cell.X, cell.Y].FallDirection);
			if (IsValidCell(cells, cellPosition))
			{
				return cells[cellPosition.X, cellPosition.Y];
			}
			return null;
		}

		/// <summary>
		/// Total levels still needed across match-around items; an item past its level count
		/// contributes 0, not a negative value.
		/// </summary>
		static int GetMatchAroundVal(Board board)
		{
			var levels = 0;
			foreach (var matchAround in board.MatchArounds)
			{
				levels += Math.Max(0, matchAround.NumLevels - matchAround.Level);
			}
			return levels;
		}

		/// <summary>
		/// Sums the armour over the cells each hidden object covers, so breaking cover lowers the
		/// value.
		/// </summary>
		static int GetHiddenObjectValue(Board board)
		{
			int counter = 0;
			foreach (var ho in board.HiddenObjects)
			{
				foreach (var v in ho.Cells())
				{
					counter += board[v.X, v.Y].armour;
				}
			}
			return counter;
		}

		/// <summary>
		/// Adds the numeric value of every wall in both grids, so breaking walls changes the total.
		/// </summary>
		private static int GetBrokenWallsScore(BaffleWallsBoard w)
		{
			int val = 0;
			foreach (Wall wall in w.horizontalWalls)
			{
				val += (int)wall;
			}
			foreach (Wall wall in w.verticalWalls)
			{
				val += (int)wall;
			}

			return val;
		}

		/// <summary>
		/// Adds a snapshot to the log only when logging is on; callers may receive null and must
		/// check it before attaching move data.
		/// </summary>
		static BoardLogger.LogFrame TryAddLogFrame()
		{
			if (log == null)
			{
				return null;
			}
			// The attempt number is the count of results so far in this level.
			var attempt = CurrentLevelWin + CurrentLevelLose;
			var model = new BoardModel(new BoardConfig(), board, null, null);
			var boardModel = model.ToString();
			var serializedBoard = board.SaveToString();
			var frame = new BoardLogger.LogFrame()
			{
				Board = serializedBoard,
				Model = boardModel,
				LongBoardIndex = board.CurrentLongboardAreaIndex,
				Attempt = attempt
			};
			log.Frames.Add(frame);
			return frame;
		}

		/// <summary>
		/// Drives the turn search in three phases on settled frames: at the start it saves the
		/// checkpoint and collects candidates, after each test swap it scores and restores the
		/// board, and when candidates run out it plays the selected swap for real. Any unsettled
		/// condition simply waits for a later call.
		/// </summary>
		public static void OnBoardUpdate(float delta, Cell[,] cells)//method for swaps
		{
			if (BatchRunning && !FrameSkipMode)
			{
				ToggleFrameSkipMode();
			}
			if (!IsFieldReady(board.Cells) || !board.IsFieldStatic2() || board.LockControl() || board.IsLockedByGameScreenAnimation || gs.isLosing || gs.Root.Tasks.Any())
			{
				return;
			}

			// First frame
			if (moveCounter == 0)
			{
				if (TurnState == TurnStateType.RealTurn || TurnState == TurnStateType.None)
				{
					TryAddLogFrame();
					// Without moves there is nothing to search, so it returns and tries again
					// later.
					if (!board.HasMoves())
					{
						return;
					}
					OnBeginTurnSearch();
					lastFoundMoves.Clear();
					lastFoundMoves.InsertRange(0, board.foundMoves);
					WeightMessage($"Moves on board: {lastFoundMoves.Count}");
					if (board.IsLongboard)
					{
						// Candidates in longboard-locked areas are dropped so only the visible
						// area is tested.
						lastFoundMoves = lastFoundMoves.Where(n => !board.Cells[n.leftTop.X, n.leftTop.Y].isLockedByLongboard).ToList();
					}
				}
			}
			// Last simulated move
			if (moveCounter != 0 && TurnState == TurnStateType.TestTurn)
			{
				// This branch runs after a test swap has settled; the result must be weighed
				// before LoadCheckpoint restores the board, because weighing reads the live board
				// and screen counters.
				TryAddLogFrame();
				board.InitSpawns();
				movesResults.Add(CalculateTurnWeight(cells));
				LoadCheckpoint(SavedCheckpoint, cells);
			}
			// In inner turn
			if (moveCounter < lastFoundMoves.Count)
			{
				TurnState = TurnStateType.TestTurn;
				Combo = 0;
				if (!SpawnModeOn)
				{
					board.BlockSpawn(true);
				}
				// Losing is suppressed during test swaps so a simulated move cannot end the level.
				gs.SuppressLosing = true;
				var move = lastFoundMoves[moveCounter];
				SelectAndSwap(move.leftTop, move.horizontal, BonusBackMove);
				WeightMessage("----------------------");
				WeightMessage($"TryMOVE x:{move.leftTop.X} y:{move.leftTop.Y} direction:{(Direction)(move.horizontal ? Direction.Right : Direction.Down)} backmove:{BonusBackMove}");
				// When both cells hold bonuses, the candidate is played forward without advancing
				// moveCounter, and backMoveChangeRequired makes the next weighting flip
				// BonusBackMove, so the same candidate is then played as a back move.
				if (BackMoveAvalable(move.leftTop, move.horizontal) && !BonusBackMove)
				{
					backMoveChangeRequired = true;
					return;
				}

				moveCounter++;

				if (BonusBackMove)
				{
					backMoveChangeRequired = true;
				}
			}
			// Select the best move, make it the current turn
			else
			{
				TurnState = TurnStateType.RealTurn;
				gs.SuppressLosing = false;
				MovesOnBoard.Add(movesResults.Count);
				// Caps combo-heavy moves. With maximum combo 10, minimum 2, two resource goals and
				// ReductionForCombo 0.16, the cap is 10 - 8 * 2 * 0.16 = 7.44. Moves are kept at
				// or under the cap, at combo 4 or less, or at the minimum combo. These calls need
				// at least one scored move.
				var maxCombo = movesResults.OrderByDescending(move => move.Combo).First();
				var minCombo = movesResults.OrderByDescending(move => move.Combo).Last();
				double comboCurrentRestriction = maxCombo.Combo - ((maxCombo.Combo - minCombo.Combo) * gs.GoalTypes.Where(goal => goal.IsResourceGoal()).Count() * config.ReductionForCombo);
				//Считает в зависимости от кол-ва целей
				List<BestMove> results = movesResults.Where(move => move.Combo <= comboCurrentRestriction || move.Combo <= 4 || !(move.Combo > movesResults.Min(c => c.Combo))).OrderByDescending(move => move.Combo).ToList();

				var maxMove = results.OrderByDescending(move => move.Weight).First();
				var minMove = results.OrderByDescending(move => move.Weight).Last();
				// BotStrength sets how far below the best weight the cut falls: with weights 10
				// and 2 and strength 0.75 the cut is 10 - 8 * 0.25 = 8, and strength 1 puts it at
				// the best move.
				double currentRestriction = (maxMove.Weight - (maxMove.Weight - minMove.Weight) * (1 - config.BotStrength));

				var abovelist = results.Where(move => move.Weight >= currentRestriction).OrderByDescending(move => move.Weight);

				var belowlist = results.Where(move => move.Weight <= currentRestriction).OrderByDescending(move => move.Weight);

				// abovelist.Last is the lightest move at or above the cut and belowlist.First the
				// heaviest at or below it, and a move on the cut is in both lists. With 9 and 7
				// and PermittedRange 1, the gap of 2 exceeds the range, so 9 is chosen.
				if (abovelist.Last().Weight - belowlist.First().Weight > config.PermittedRange)
				{
					maxMove = abovelist.Last();
					WeightMessage($"Picked last above restriction with weight: {maxMove.Weight}");
				}
				else
				{
					maxMove = belowlist.First();
					WeightMessage($"Picked first above restriction with weight: {maxMove.Weight}");
				}
				SelectAndSwap(maxMove);

				WeightMessage($"Above restriction count: {abovelist.Count()}");
				WeightMessage($"Below restriction count: {belowlist.Count()}");
				WeightMessage("----------------------------------------------------------");
				movesResults.Clear();
				moveCounter = 0;
			}
		}

		/// <summary>
		/// Returns the larger value divided by the smaller, so the order of the arguments does not
		/// matter: (4, 6) and (6, 4) both give 1.5. If either value is zero it returns the other,
		/// and 0 for both.
		/// </summary>
		private static double CalculateWeight(double lastTurnValue, double currentTurnValue)
		{
			if (lastTurnValue == 0 && currentTurnValue == 0)
			{
				return 0;
			}
			if (lastTurnValue == 0 || currentTurnValue == 0)
			{
				return Math.Max(currentTurnValue, lastTurnValue);
			}

			return (double)Decimal.Divide((decimal)Math.Max(currentTurnValue, lastTurnValue), (decimal)Math.Min(currentTurnValue, lastTurnValue));
		}

		/// <summary>
		/// Scores the board after one test swap. Each metric that improved on LastTurnMetrics or
		/// SavedCheckpoint adds its CalculateWeight ratio times the matching config weight; new
		/// blockers subtract weight and deadlocks scale the total. It reads the swapped candidate
		/// at moveCounter - 1, so it must run after moveCounter advances and before the checkpoint
		/// is loaded.
		/// </summary>
		private static BestMove CalculateTurnWeight(Cell[,] cells)
		{
			BoardMetrics turnMetrics = CalculateTurnMetrics(cells);
			double weight = 0;
			double BaseWeight = 0;
			bool IsScoreOnlyAndHigh = false;
			// True when the only unfinished goal is Score; flash creation and score gains are then
			// scored differently.
			IsScoreOnlyAndHigh = turnMetrics.LevelGoals.Where(g => g.Goal == GoalType.Score && !g.Completed).Count() == 1 && turnMetrics.LevelGoals.Where(g => !g.Completed).Count() == 1 ? true : false;
			if (!IsScoreOnlyAndHigh && turnMetrics.FlashCount > LastTurnMetrics.FlashCount)
			{
				BaseWeight = weight;
				// The ratio is divided by the new flash count, so going from 1 to 2 flashes adds 2
				// / 2 = 1 times FlashCountWeight. With no turns left the multiplier is 1.
				weight += (CalculateWeight(LastTurnMetrics.FlashCount, turnMetrics.FlashCount) / turnMetrics.FlashCount) * (gs.GetTurnsLeft() == 0 ? 1 : config.FlashCountWeight);
			}
			else if (IsScoreOnlyAndHigh && turnMetrics.FlashCount > LastTurnMetrics.FlashCount && turnMetrics.FlashCount <= 3)
			{
				BaseWeight = weight;
				weight += (CalculateWeight(LastTurnMetrics.FlashCount, turnMetrics.FlashCount) / turnMetrics.FlashCount) * (gs.GetTurnsLeft() == 0 ? 1 : config.FlashCountWeight);
				WeightMessage($"Flash weight: {weight - BaseWeight}, Current weight: {weight}");
			}
			// Using up flashes earns weight only while 5 or more remain afterwards.
			if (turnMetrics.FlashCount < LastTurnMetrics.FlashCount && (turnMetrics.FlashCount >= 5))
			{
				weight += (LastTurnMetrics.FlashCount - turnMetrics.FlashCount) * config.FlashCountWeight;
			}
			if (!IsScoreOnlyAndHigh && turnMetrics.FlashVsFlashSwapCount > LastTurnMetrics.FlashVsFlashSwapCount)
			{
				BaseWeight = weight;
				weight += (CalculateWeight(LastTurnMetrics.FlashCount, turnMetrics.FlashCount) / turnMetrics.FlashCount) * (gs.GetTurnsLeft() == 0 ? 1 : config.FlashCountWeight);
			}
			else if (IsScoreOnlyAndHigh && turnMetrics.FlashVsFlashSwapCount > LastTurnMetrics.FlashVsFlashSwapCount && turnMetrics.FlashVsFlashSwapCount <= 3)
			{
				BaseWeight = weight;
				weight += CalculateWeight(LastTurnMetrics.FlashVsFlashSwapCount, turnMetrics.FlashVsFlashSwapCount) * (gs.GetTurnsLeft() == 0 ? 1 : config.FlashVsFlashWeight);
				WeightMessage($"FlashXFlash weight: {weight - BaseWeight}, Current weight: {weight}");

			}
			if (turnMetrics.FlashVsAreaBombSwapCount > LastTurnMetrics.FlashVsAreaBombSwapCount)
			{
				BaseWeight = weight;
				weight += CalculateWeight(LastTurnMetrics.FlashVsAreaBombSwapCount, turnMetrics.FlashVsAreaBombSwapCount) * (gs.GetTurnsLeft() == 0 ? 1 : config.FlashVsAreaBombWeight);
				WeightMessage($"FlashXAreaBomb weight: {weight - BaseWeight}, Current weight: {weight}");

			}
			if (turnMetrics.FlashVsLineSwapCount > LastTurnMetrics.FlashVsLineSwapCount)
			{
				BaseWeight = weight;
				weight += CalculateWeight(LastTurnMetrics.FlashVsLineSwapCount, turnMetrics.FlashVsLineSwapCount) * (gs.GetTurnsLeft() == 0 ? 1 : config.FlashVsLineSwapWeight);
				WeightMessage($"FlashXLineBomb weight: {weight - BaseWeight}, Current weight: {weight}");
			}
			if (turnMetrics.AreaBombsCount > LastTurnMetrics.AreaBombsCount)
			{
				BaseWeight = weight;
				// The multiplier grows by BonusInGoal while an unfinished area-bomb goal exists,
				// and both multipliers drop to 1 when no turns are left.
				weight += (CalculateWeight(LastTurnMetrics.AreaBombsCount, turnMetrics.AreaBombsCount) * (gs.GetTurnsLeft() == 0 ? 1 : config.AreaBombWeight) * (gs.GetTurnsLeft() == 0 ? 1 : gs.Goals.Any(goal => goal.Key == GoalType.AreaBomb && !gs.goalReached.Contains(goal.Key)) ? config.BonusInGoal : 1));
				WeightMessage($"AreaBombs count weight: {weight - BaseWeight}, Current weight: {weight}");

			}
			if (turnMetrics.AreaBombVsAreaBombSwapCount > LastTurnMetrics.AreaBombVsAreaBombSwapCount)
			{
				BaseWeight = weight;
				weight += CalculateWeight(LastTurnMetrics.AreaBombVsAreaBombSwapCount, turnMetrics.AreaBombVsAreaBombSwapCount) * (gs.GetTurnsLeft() == 0 ? 1 : config.AreaBombVsAreaBombSwapWeight);
				WeightMessage($"AreaBombXAreaBomb weight: {weight - BaseWeight}, Current weight: {weight}");

			}
			if (turnMetrics.AreaBombVsLineSwapCount > LastTurnMetrics.AreaBombVsLineSwapCount)
			{
				BaseWeight = weight;
				weight += CalculateWeight(LastTurnMetrics.AreaBombVsLineSwapCount, turnMetrics.AreaBombVsLineSwapCount) * (gs.GetTurnsLeft() == 0 ? 1 : config.AreaBombVsLineSwapWeight);
				WeightMessage($"AreaBombXLineBomb weight: {weight - BaseWeight}, Current weight: {weight}");
			}
			if (turnMetrics.LinesCount > LastTurnMetrics.LinesCount)
			{
				BaseWeight = weight;
				weight += CalculateWeight(LastTurnMetrics.LinesCount, turnMetrics.LinesCount) * config.LinesWeight * (gs.GetTurnsLeft() == 0 ? 1 : gs.Goals.Any(goal => goal.Key == GoalType.LineBomb && !gs.goalReached.Contains(goal.Key)) ? config.BonusInGoal : 1);
				WeightMessage($"LineBombs count weight: {weight - BaseWeight}, Current weight: {weight}");
			}
			if (turnMetrics.LineVsLineSwapCount > LastTurnMetrics.LineVsLineSwapCount)
			{
				BaseWeight = weight;
				weight += (CalculateWeight(LastTurnMetrics.LineVsLineSwapCount, turnMetrics.LineVsLineSwapCount) * (gs.GetTurnsLeft() == 0 ? 1 : config.LineVsLineSwapWeight));
				WeightMessage($"LineBombXLineBomb count weight: {weight - BaseWeight}, Current weight: {weight}");
			}
			// Only a gain in remaining time counts, compared with the value saved at the start of
			// the turn.
			if (gs.timeLimit > SavedCheckpoint.TimeLimit)
			{
				BaseWeight = weight;
				weight += CalculateWeight(SavedCheckpoint.TimeLimit, gs.timeLimit) * config.TimeWeight;
				WeightMessage($"Time Limit weight: {weight - BaseWeight}, Current weight: {weight}");

			}
			// Score counts only while it is still below the goal. In the score-only case just the
			// fractional part of the ratio is used, so 1000 rising to 1250 gives 1.25 and adds
			// 0.25 times ScoreGoalOnlyWeight.
			if (board.Score > SavedCheckpoint.Score && gs.info.scoreGoal > board.Score && !IsScoreOnlyAndHigh)
			{
				BaseWeight = weight;
				weight += CalculateWeight(SavedCheckpoint.Score, board.Score) * config.ScoreWeight;
				WeightMessage($"Score weight: {weight - BaseWeight}, Current weight: {weight}");

			}
			else if (board.Score > SavedCheckpoint.Score && gs.info.scoreGoal > board.Score && IsScoreOnlyAndHigh)
			{
				BaseWeight = weight;
				var scoreCount = CalculateWeight(SavedCheckpoint.Score, board.Score);
				weight += (scoreCount - (int)scoreCount) * config.ScoreGoalOnlyWeight;
				WeightMessage($"Score weight: {weight - BaseWeight}, Current weight: {weight}");
			}

			foreach (var goalMarbles in gs.GoalTypes.Where(goal => goal.IsMarbleGoal() && !gs.goalReached.Contains(goal)))
			{
				// Marble goal indices address SavedMarbles, which holds matchedMarbles shifted
				// down by 3, so the current value is read from matchedMarbles shifted up by 3.
				var raport = SavedCheckpoint.SavedMarbles[goalMarbles.GetMarbleGoalIndex()];
				var marblesGoalNow = gs.matchedMarbles[goalMarbles.GetMarbleGoalIndex() + 3];
				if (marblesGoalNow > raport)
				{
					BaseWeight = weight;
					weight += CalculateWeight(raport, marblesGoalNow) * config.MarbleWeight;
					WeightMessage($"Marble Goal weight: {weight - BaseWeight}, Current weight: {weight}, marbleType: {goalMarbles.GetMarbleGoalIndex()}");
				}
			}
			// Resource goals use the first three matchedMarbles entries, compared with SavedRes
			// from the checkpoint.
			foreach (var goalResources in gs.GoalTypes.Where(goal => goal.IsResourceGoal() && !gs.goalReached.Contains(goal)))
			{
				var raport = SavedCheckpoint.SavedRes[goalResources.GetIndexFromResGoal()];
				var resourceGoalNow = gs.matchedMarbles[goalResources.GetIndexFromResGoal()];
				if (resourceGoalNow > raport)
				{
					BaseWeight = weight;
					weight += CalculateWeight(raport, resourceGoalNow) * config.MarbleWeight;
					WeightMessage($"Marble Goal weight: {weight - BaseWeight}, Current weight: {weight}, marbleType: {goalResources.GetIndexFromResGoal()}");
				}
			}
			// A shorter or cheaper cornerstone path earns weight, and removing cornerstones earns
			// weight separately below.
			if (turnMetrics.CornerStone < LastTurnMetrics.CornerStone)
			{
				BaseWeight = weight;
				weight += CalculateWeight(LastTurnMetrics.CornerStone, turnMetrics.CornerStone) * config.CornerStoneRemovedWeight;
				WeightMessage($"DropPath weight: {weight - BaseWeight}, Current weight: {weight}");
			}
			if (turnMetrics.CornerStoneOnBoard < LastTurnMetrics.CornerStoneOnBoard)
			{
				BaseWeight = weight;
				weight += CalculateWeight(LastTurnMetrics.CornerStoneOnBoard, turnMetrics.CornerStoneOnBoard) * config.CornerStoneWeight;
				WeightMessage($"DropRemoved weight: {weight - BaseWeight}, Current weight: {weight}");
			}
			if (turnMetrics.MatchAround < LastTurnMetrics.MatchAround)
			{
				BaseWeight = weight;
				weight += CalculateWeight(LastTurnMetrics.MatchAround, turnMetrics.MatchAround) * config.MatchAroundWeight;
				WeightMessage($"MatchAround weight: {weight - BaseWeight}, Current weight: {weight}");
			}
			if (turnMetrics.HiddenObjectCovering < LastTurnMetrics.HiddenObjectCovering)
			{
				BaseWeight = weight;
				weight += CalculateWeight(LastTurnMetrics.HiddenObjectCovering, turnMetrics.HiddenObjectCovering) * config.HiddenObjectWeight;
				WeightMessage($"MatchAround Covering weight: {weight - BaseWeight}, Current weight: {weight}");
			}
			if (turnMetrics.HiddenObjectColected > LastTurnMetrics.HiddenObjectColected)
			{
				BaseWeight = weight;
				weight += CalculateWeight(turnMetrics.HiddenObjectColected, LastTurnMetrics.HiddenObjectColected) * 5;
				WeightMessage($"MatchAround Colected weight: {weight - BaseWeight}, Current weight: {weight}");
			}
			if (gs.GoalTypes.Any(goal => (goal == GoalType.Tile) && !gs.goalReached.Contains(goal)))
			{
				if (turnMetrics.Tile < LastTurnMetrics.Tile)
				{
					BaseWeight = weight;
					weight += CalculateWeight(LastTurnMetrics.Tile, turnMetrics.Tile) * config.TilesWeight;
					WeightMessage($"Tile weight: {weight - BaseWeight}, Current weight: {weight}");
				}
			}
			// Favours swaps near the centroid of armoured tiles, adding 2 divided by the Manhattan
			// distance. A centroid at (3, 4) and a move at (1, 4) give a distance of 2, adding 1,
			// and a distance of 0 adds nothing.
			if (turnMetrics.TilesConcentration.vector != Vector2.Zero)
			{
				BaseWeight = weight;
				var cen = (Math.Abs(lastFoundMoves[moveCounter - 1].leftTop.X - turnMetrics.TilesConcentration.vector.X / turnMetrics.TilesConcentration.numVectors) +
					Math.Abs(lastFoundMoves[moveCounter - 1].leftTop.Y - turnMetrics.TilesConcentration.vector.Y / turnMetrics.TilesConcentration.numVectors));
				weight += (cen == 0) ? 0 : (2 / cen);
				WeightMessage($"Tiles Concentration weight: {weight - BaseWeight}, current weight: {weight} at: X{((turnMetrics.TilesConcentration.vector.X == 0) ? 0 : (turnMetrics.TilesConcentration.vector.X / turnMetrics.TilesConcentration.numVectors))}:Y{((turnMetrics.TilesConcentration.vector.Y == 0) ? 0 : (turnMetrics.TilesConcentration.vector.Y / turnMetrics.TilesConcentration.numVectors))}");
				WeightMessage($"Move at: X{lastFoundMoves[moveCounter - 1].leftTop.X}:Y{lastFoundMoves[moveCounter - 1].leftTop.Y}");
			}
			if (turnMetrics.WallScore < LastTurnMetrics.WallScore)
			{
				BaseWeight = weight;
				weight += CalculateWeight(LastTurnMetrics.WallScore, turnMetrics.WallScore) * config.BreakableWallsWeight;
				WeightMessage($"Walls removed weight: {weight - BaseWeight}, Current weight: {weight}");
			}
			if (gs.GoalTypes.Any(goal => (goal == GoalType.Trash) && !gs.goalReached.Contains(goal)))
			{
				BaseWeight = weight;
				// With no trash the centroid is 0 / 0, which gives NaN; the check below then adds
				// nothing.
				var cen = (Math.Abs(lastFoundMoves[moveCounter - 1].leftTop.X - turnMetrics.TrashConcentration.vector.X / turnMetrics.TrashConcentration.numVectors) +
				   Math.Abs(lastFoundMoves[moveCounter - 1].leftTop.Y - turnMetrics.TrashConcentration.vector.Y / turnMetrics.TrashConcentration.numVectors));
				weight += (cen == 0 || Double.IsNaN(cen)) ? 0 : (2 / cen);
				WeightMessage($"Trash Concentration weight: {weight - BaseWeight}, current weight: {weight} at: X{((turnMetrics.TrashConcentration.vector.X == 0) ? 0 : (turnMetrics.TrashConcentration.vector.X / turnMetrics.TrashConcentration.numVectors))}:Y{((turnMetrics.TrashConcentration.vector.Y == 0) ? 0 : (turnMetrics.TrashConcentration.vector.Y / turnMetrics.TrashConcentration.numVectors))}");
				WeightMessage($"Move at: X{lastFoundMoves[moveCounter - 1].leftTop.X}:Y{lastFoundMoves[moveCounter - 1].leftTop.Y}");

			}

			// Destroyed trash counts twice as much while a trash goal is unfinished.
			if (board.TrashDestroyed > SavedCheckpoint.TrashScore)
			{
				if (gs.GoalTypes.Any(goal => (goal == GoalType.Trash) && !gs.goalReached.Contains(goal)))
				{
					BaseWeight = weight;
					weight += CalculateWeight(SavedCheckpoint.TrashScore, board.TrashDestroyed) * config.TrashWeight * 2;
					WeightMessage($"Trash removed weight: {weight - BaseWeight}, Current weight: {weight}");
				}
				else
				{
					BaseWeight = weight;
					weight += CalculateWeight(SavedCheckpoint.TrashScore, board.TrashDestroyed) * config.TrashWeight;
					WeightMessage($"Trash removed weight: {weight - BaseWeight}, Current weight: {weight}");
				}
			}
			if (turnMetrics.TrashHit < LastTurnMetrics.TrashHit)
			{
				BaseWeight = weight;
				weight += CalculateWeight(turnMetrics.TrashHit, LastTurnMetrics.TrashHit) * config.TrashWeight;
				WeightMessage($"Trash removed weight: {weight - BaseWeight}, Current weight: {weight}");
			}
			if (turnMetrics.TimeBombCount < LastTurnMetrics.TimeBombCount)
			{
				BaseWeight = weight;
				weight += CalculateWeight(LastTurnMetrics.TimeBombCount, turnMetrics.TimeBombCount) * config.TimeBombRemoveWeight;
				WeightMessage($"TimeBomb removed weight: {weight - BaseWeight}, Current weight: {weight}");
			}
			if (turnMetrics.IceBombCount < LastTurnMetrics.IceBombCount)
			{
				BaseWeight = weight;
				weight += CalculateWeight(LastTurnMetrics.IceBombCount, turnMetrics.IceBombCount) * config.IceBombRemoveWeight;
				WeightMessage($"IceBomb removed weight: {weight - BaseWeight}, Current weight: {weight}");
			}
			if (turnMetrics.BlockedSpawner < LastTurnMetrics.BlockedSpawner)
			{
				BaseWeight = weight;
				weight += CalculateWeight(LastTurnMetrics.BlockedSpawner, turnMetrics.BlockedSpawner) * config.BlockedSpawner;
				WeightMessage($"BlockedSpowners removed weight: {weight - BaseWeight}, Current weight: {weight}");
			}
			if (turnMetrics.BonusInIce < LastTurnMetrics.BonusInIce)
			{
				BaseWeight = weight;
				weight += CalculateWeight(LastTurnMetrics.BonusInIce, turnMetrics.BonusInIce) * config.BonusInIceWeight;
				WeightMessage($"Bonus in Ice weight: {weight - BaseWeight}, Current weight: {weight}");

			}
			if (turnMetrics.Lock < LastTurnMetrics.Lock)
			{
				BaseWeight = weight;
				weight += CalculateWeight(LastTurnMetrics.Lock, turnMetrics.Lock) * config.LockWeight;
				WeightMessage($"Locks removed weight: {weight - BaseWeight}, Current weight: {weight}");
			}
			if (turnMetrics.Blocker < LastTurnMetrics.Blocker)
			{
				BaseWeight = weight;
				weight += CalculateWeight(LastTurnMetrics.Blocker, turnMetrics.Blocker) * config.AllBlockersWeight;
				WeightMessage($"Blockers removed weight: {weight - BaseWeight}, Current weight: {weight}");
			}
			if (turnMetrics.TimeBombEnvironment < LastTurnMetrics.TimeBombEnvironment)
			{
				BaseWeight = weight;
				weight += CalculateWeight(LastTurnMetrics.TimeBombEnvironment, turnMetrics.TimeBombEnvironment) * 2;
				WeightMessage($"TimeBombEnvironment: {weight - BaseWeight}, Current weight: {weight}");

			}
			// New blockers subtract twice the ratio; when that takes the total to zero or below,
			// it is set to 0.1 so the move still ranks just above zero.
			if (turnMetrics.Blocker > LastTurnMetrics.Blocker)
			{
				BaseWeight = weight;
				WeightMessage($"Blockers appears count last: {LastTurnMetrics.Blocker}, Current: {turnMetrics.Blocker}");
				weight -= CalculateWeight(turnMetrics.Blocker, LastTurnMetrics.Blocker) * 2;
				WeightMessage($"Blockers appears weight: {weight - BaseWeight}, Current weight: {weight}");
				if (weight <= 0)
				{
					weight = 0.1;
				}
			}
			if (turnMetrics.PathCount > LastTurnMetrics.PathCount)
			{
				weight += CalculateWeight(turnMetrics.PathCount, LastTurnMetrics.PathCount) * config.WalkerPath;
				WeightMessage($"Path weight: {weight - (CalculateWeight(turnMetrics.PathCount, LastTurnMetrics.PathCount) * config.WalkerPath)}, Current weight: {weight}");
			}
			if (turnMetrics.BakingMoldFill > LastTurnMetrics.BakingMoldFill)
			{
				weight += CalculateWeight(turnMetrics.BakingMoldFill, LastTurnMetrics.BakingMoldFill) * config.BakingMoldFillWeight;
				WeightMessage($"BakingMoldFill weight: {weight - (CalculateWeight(turnMetrics.BakingMoldFill, LastTurnMetrics.BakingMoldFill) * config.BakingMoldFillWeight)}, Current weight: {weight}");
			}
			if (turnMetrics.BakingMoldRemoved > LastTurnMetrics.BakingMoldRemoved)
			{
				weight += CalculateWeight(turnMetrics.BakingMoldRemoved, LastTurnMetrics.BakingMoldRemoved) * config.BakingMoldRemovedWeight;
				WeightMessage($"BakingMoldRemoved weight: {weight - (CalculateWeight(turnMetrics.BakingMoldRemoved, LastTurnMetrics.BakingMoldRemoved) * config.BakingMoldRemovedWeight)}, Current weight: {weight}");
			}
			if (turnMetrics.Carpet > LastTurnMetrics.Carpet)
			{
				weight += CalculateWeight(turnMetrics.Carpet, LastTurnMetrics.Carpet) * config.CarpetWeight;
				WeightMessage($"Carpet weight: {weight - (CalculateWeight(turnMetrics.Carpet, LastTurnMetrics.Carpet) * config.CarpetWeight)}, Current weight: {weight}");
			}
			if (turnMetrics.GeneratorEnv < LastTurnMetrics.GeneratorEnv)
			{
				weight += CalculateWeight(turnMetrics.GeneratorEnv, LastTurnMetrics.GeneratorEnv);
				WeightMessage($"GeneratorEnv weight: {weight - (CalculateWeight(turnMetrics.GeneratorEnv, LastTurnMetrics.GeneratorEnv) * config.GeneratorWeight)}, Current weight: {weight}");
			}
			if (turnMetrics.Generator > LastTurnMetrics.Generator)
			{
				weight += CalculateWeight(turnMetrics.Generator, LastTurnMetrics.Generator) * (config.GeneratorWeight);
				WeightMessage($"Generator weight: {weight - (CalculateWeight(turnMetrics.Generator, LastTurnMetrics.Generator) * config.GeneratorWeight)}, Current weight: {weight}");
			}
			if (turnMetrics.WrappedCandy < LastTurnMetrics.WrappedCandy)
			{
				weight += CalculateWeight(turnMetrics.WrappedCandy, LastTurnMetrics.WrappedCandy) * (config.WrappedCandyWeight);
				WeightMessage($"WrappedCandy weight: {weight - (CalculateWeight(turnMetrics.WrappedCandy, LastTurnMetrics.WrappedCandy) * config.WrappedCandyWeight)}, Current weight: {weight}");
			}
			if (turnMetrics.GoalsCompleated > LastTurnMetrics.GoalsCompleated)
			{
				weight += CalculateWeight(turnMetrics.GoalsCompleated, LastTurnMetrics.GoalsCompleated) * config.GoalCompleted;
			}
			// The baseline was built from the same gs.Goals, so each current goal finds its match;
			// any change in an unfinished goal's count adds weight.
			foreach (var currentGoal in turnMetrics.LevelGoals)
			{
				var LastGoal = LastTurnMetrics.LevelGoals.First(g => g.Goal == currentGoal.Goal);
				if (LastGoal.GoalCount != currentGoal.GoalCount && !currentGoal.Completed)
				{
					weight += (CalculateWeight(Math.Min(currentGoal.GoalCount, LastGoal.GoalCount), Math.Max(currentGoal.GoalCount, LastGoal.GoalCount)) * config.GoalProgress);
				}
			}
			// A drop already deadlocked before the swap divides the weight by DropDeadLock, and a
			// swap that creates a deadlock is scored 0.
			if (turnMetrics.AnyDropInDeadLock && LastTurnMetrics.AnyDropInDeadLock)
			{
				weight = weight / config.DropDeadLock;
			}
			else if (turnMetrics.AnyDropInDeadLock && !LastTurnMetrics.AnyDropInDeadLock)
			{
				weight = 0;
			}
			WeightMessage($"Combo on move: {(Combo - 1)}");
			BestMove turnResult = new BestMove() { Cell = lastFoundMoves[moveCounter - 1].leftTop, Direction = lastFoundMoves[moveCounter - 1].horizontal, Weight = weight, BackMove = BonusBackMove, Combo = Combo };
			// When all local goals of a non-final longboard area are complete, the candidates are
			// cleared; the caller adds this result to the emptied movesResults, so the selection
			// step plays this move for real at once.
			if (board.IsLongboard && gs.GetAreAllLongboardLocalGoalsComplete() && board.CurrentLongboardAreaIndex < board.LongboardActiveAreas.Count - 1)
			{
				lastFoundMoves.Clear();
				movesResults.Clear();
				BonusBackMove = false;
			}
			if (backMoveChangeRequired)
			{
				backMoveChangeRequired = false;
				BonusBackMove = !BonusBackMove;
			}
			WeightMessage($"Turn weight: {weight} IsDropInDeadlock:{turnMetrics.AnyDropInDeadLock}");
			return turnResult;
		}
		/// <summary>
		/// True when both swap cells hold area or line bombs, the case in which OnBoardUpdate also
		/// tries the swap in the reverse direction.
		/// </summary>
		private static bool BackMoveAvalable(IntVector2 vector, bool direction)
		{
			var secondvector = direction ? IntVector2.Right : IntVector2.Down;
			var newvector = vector + secondvector;
			var firstCellBonus = board.Cells[vector.X, vector.Y] != null && board.Cells[vector.X, vector.Y].Item != null && (board.Cells[vector.X, vector.Y].Item.bonus == BonusType.AreaBomb || board.Cells[vector.X, vector.Y].Item.bonus == BonusType.HorizontalBomb || board.Cells[vector.X, vector.Y].Item.bonus == BonusType.VerticalBomb);
			var secondCellBonus = board.Cells[newvector.X, newvector.Y] != null && board.Cells[newvector.X, newvector.Y].Item != null && (board.Cells[newvector.X, newvector.Y].Item.bonus == BonusType.AreaBomb || board.Cells[newvector.X, newvector.Y].Item.bonus == BonusType.HorizontalBomb || board.Cells[newvector.X, newvector.Y].Item.bonus == BonusType.VerticalBomb);
			return firstCellBonus && secondCellBonus;
		}
		/// <summary>
		/// A forward swap selects the left or top cell and moves it right or down. A back move, or
		/// an empty first cell, selects the second cell and moves it left or up, producing the same
		/// pair swapped from the other side. The log frame records both positions and whether this
		/// was a test move.
		/// </summary>
		private static void SelectAndSwap(IntVector2 vector, bool direction, bool backMove)
		{
			var frame = TryAddLogFrame();
			var secondvector = direction ? IntVector2.Right : IntVector2.Down;
			if (board.Cells[vector.X, vector.Y].Item != null && !backMove)
			{
				board.SelectCell(vector);
				if (frame != null)
				{
					frame.Move = new IntVector2[] { vector, vector + secondvector };
				}
				board.TrySwap(secondvector.X, secondvector.Y);
			}
			else
			{
				var firstvector = direction ? IntVector2.Left : IntVector2.Up;
				board.SelectCell(vector + secondvector);
				if (frame != null)
				{
					frame.Move = new IntVector2[] { vector + secondvector, vector + secondvector + firstvector };
				}
				board.TrySwap(firstvector.X, firstvector.Y);
			}
			if (frame != null)
			{
				frame.IsTestMove = TurnState == TurnStateType.TestTurn;
			}
		}

		/// <summary>
		/// Starts a turn search. When locks vanished since the last baseline in a timed level,
		/// their animation time is taken off the clock: 3 locks falling to 1 with LockAnimationTime
		/// 1 removes 2. The checkpoint and the new baseline are then taken from the same board
		/// state.
		/// </summary>
		private static void OnBeginTurnSearch()
		{
			int lockedNum = board.EnumerateCells().Where(c => c.BlockedByLock).Count();
			if (LastTurnMetrics != null && LastTurnMetrics.Lock > lockedNum && gs.timeLimit > 0)
			{
				gs.timeLimit -= (LastTurnMetrics.Lock - lockedNum) * (float)config.LockAnimationTime;
			}
			SaveCheckpoint(SavedCheckpoint, board.Cells);
			LastTurnMetrics = CalculateTurnMetrics(board.Cells);
		}

		private static void SelectAndSwap(BestMove move)
		{
			WeightMessage($"BEST MOVE  x:{move.Cell.X} y:{move.Cell.Y} direction:{move.Direction} BackMove:{move.BackMove} Weight:{move.Weight}");
			WeightMessage("--------------------------------------------------------------------------------------------------------------");

			SelectAndSwap(move.Cell, move.Direction, move.BackMove);
		}

		private static bool IsValidCell(Cell[,] cells, IntVector2 v)
		{
			return v.X >= 0 && v.X < board.Width && v.Y >= 0 && v.Y < board.Height && cells[v.X, v.Y] != null;
		}

		/// <summary>
		/// Everything needed to restore the board after a test swap: cloned cells and items, bombs,
		/// tornados, walls, match arounds, hidden objects, walker paths, generators and the board
		/// and screen counters, plus seeds that make random draws repeat.
		/// </summary>
		public class TurnCheckpoint
		{
			public Cell[,] SavedCells;
			public List<Item> SavedBombs;
			public List<PlayBoard.Tornado> SavedTornados;
			public List<MatchAroundItem> MatchArounds;
			public List<HiddenObject> HiddenObjects;
			public List<IntVector2> SavedGeneratorsPositions;
			public int[,] SavedTornadosCells;
			public int BombCounter;
			public int StoneCounter;
			public int StoneSpawnCounter;
			public int DesertCounter;
			public bool DesertDestroy;
			public int[] SavedRes;
			public int[] SavedMarbles;
			public int randomSeedGlobalRng;
			public int randomSeedLogicRng;
			public float TimeLimit;
			public int LineBombScore;
			public int AreaBombScore;
			public int FlashItemsDestroyed;
			public int IceScore;
			public int TrashScore;
			public int DroppedStones;
			public int CollectedHiddenObjects;
			public HashSet<GoalType> GoalReached;
			public BaffleWallsBoard walls;
			public int blockerBombsDestroyed;
			public int Score;
			public int TurnsMade;
			public Widget SpecialWallWidget;
			public List<WalkerPath> walkerPaths;
			public int BakingMoldRemoved;
			public int GeneratorItemsCollected;
			public List<WrappedCandyState> wrappedCandies;
			public int collectedWrappedCandies;

			public TurnCheckpoint(PlayBoard board)
			{
				walls = new BaffleWallsBoard(board.Width, board.Height);
			}

			public TurnCheckpoint()
			{
			}
		}

		/// <summary>
		/// Saved so LoadCheckpoint can rebuild each wrapped candy on the item at the same position.
		/// </summary>
		public struct WrappedCandyState
		{
			public int Health;
			public IntVector2 wrappedCandyPosition;
		}

		/// <summary>
		/// Sets the shared screen and board before saving, so a checkpoint can be taken without a
		/// bot run; ResetCheckpointData clears them again.
		/// </summary>
		public static void SaveCheckpoint(TurnCheckpoint b, PlayBoard playboard, GameScreen gamescreen)
		{
			gs = gamescreen;
			board = playboard;
			SaveCheckpoint(b, playboard.Cells);
		}

		public static void ResetCheckpointData()
		{
			gs = null;
			board = null;
		}

		/// <summary>
		/// Fills the checkpoint from the live board. Fresh seeds are drawn from rng on every save,
		/// and LoadCheckpoint reseeds both game generators from them, so every test swap in a turn
		/// sees the same random sequence.
		/// </summary>
		public static void SaveCheckpoint(TurnCheckpoint b, Cell[,] cells)
		{
			b.randomSeedGlobalRng = Mathf.RandomInt(rng, int.MaxValue);
			b.randomSeedLogicRng = Mathf.RandomInt(rng, int.MaxValue);
			b.SavedBombs = new List<Item>();
			foreach (var bomb in board.blockerBombs)
				b.SavedBombs.Add(bomb.Clone(null));
			b.MatchArounds = new List<MatchAroundItem>();
			foreach (var ma in board.MatchArounds)
				b.MatchArounds.Add(ma.Clone());
			b.HiddenObjects = new List<HiddenObject>();
			foreach (var ho in board.HiddenObjects)
				b.HiddenObjects.Add(ho.Clone());
			b.wrappedCandies = new List<WrappedCandyState>();
			foreach (var candie in board.WrappedCandies)
			{
				b.wrappedCandies.Add(new WrappedCandyState() { Health = candie.Health, wrappedCandyPosition = candie.Item.cell.Position });
			}
			b.collectedWrappedCandies = gs.Board.CollectedWrappedCandies;
			b.SavedGeneratorsPositions = board.generatorCells.Select(c => c.Position).ToList();
			b.SavedTornados = new List<PlayBoard.Tornado>();
			foreach (var tornado in board.tornados)
			{
				PlayBoard.Tornado res = new PlayBoard.Tornado()
				{
					currentCell = tornado.currentCell,
					previousCell = tornado.previousCell,
					moving = tornado.moving,
					moveSource = tornado.moveSource,
					moveTarget = tornado.moveTarget,
					moveTime = tornado.moveTime
				};
				b.SavedTornados.Add(res);
			}
			b.walkerPaths = CloneWalkerPaths(board.Paths);
			Array.Copy(board.BaffleWalls.horizontalWalls, b.walls.horizontalWalls, board.BaffleWalls.horizontalWalls.Length);
			Array.Copy(board.BaffleWalls.verticalWalls, b.walls.verticalWalls, board.BaffleWalls.verticalWalls.Length);
			b.SavedCells = new Cell[board.Width, board.Height];
			b.SavedTornadosCells = new int[board.Width, board.Height];
			for (int x = 0; x < board.Width; ++x)
			{
				for (int y = 0; y < board.Height; ++y)
				{
					if (cells[x, y] != null)
					{
						// Only one special wall widget is kept; if several cells qualify, the last
						// one scanned wins.
						if (cells[x, y].blockedVisual != null && cells[x, y].blockedHitCount > 0)
						{
							b.SpecialWallWidget = cells[x, y].blockedVisual.Clone<Widget>();
						}
						b.SavedTornadosCells[x, y] = cells[x, y].blockedByTornado;
						b.SavedCells[x, y] = cells[x, y].Clone();
						b.SavedCells[x, y].FallDirection = cells[x, y].FallDirection;
						if (cells[x, y].Item != null)
						{
							b.SavedCells[x, y].Item = new Item();
							b.SavedCells[x, y].Item = cells[x, y].Item.Clone(null);
							// Counts the items before this bomb in board.blockerBombs and puts the
							// cell's cloned item at that index, so the saved list and the saved
							// cell refer to the same object.
							if (cells[x, y].Item.kind == ItemKind.BlockerBomb)
							{
								int count = 0;
								bool objectFind = false;
								foreach (var obj in board.blockerBombs)
								{
									if (cells[x, y].Item != obj)
									{
										if (!objectFind)
										{
											count++;
										}
									}
									else
									{
										objectFind = true;
									}
								}
								b.SavedBombs[count] = b.SavedCells[x, y].Item;
							}
						}

					}
				}
			}
			// The first three resource counters come from the board and the rest of the screen's
			// counters are shifted down by 3; CalculateTurnWeight relies on this layout.
			b.SavedRes = new int[3];
			for (int i = 0; i < 3; i++)
			{
				b.SavedRes[i] = board.MatchedMarbles[i];
			}
			b.SavedMarbles = new int[8];
			for (int i = 3; i < gs.matchedMarbles.Length; i++)
			{
				b.SavedMarbles[i - 3] = gs.matchedMarbles[i];
			}
			b.blockerBombsDestroyed = board.BlockerBombsDestroyed;
			b.BombCounter = board.SpawnMoreBlockerBomb;
			b.StoneCounter = board.SpawnMoreStones;
			b.DesertCounter = board.deepDesertTurns;
			b.DesertDestroy = board.desertPieceDestroyed;
			b.StoneSpawnCounter = board.stoneSpawnCounter;
			b.TimeLimit = gs.timeLimit;
			b.AreaBombScore = board.ExplodedAreaBombs;
			b.LineBombScore = board.ExplodedLineBombs;
			b.FlashItemsDestroyed =  board.FlashItemsDestroyed;
			b.IceScore = board.IceCubesBroken;
			b.TrashScore = board.TrashDestroyed;
			b.GoalReached = new HashSet<GoalType>(gs.goalReached);
			b.DroppedStones = gs.GetDeliveredStones();
			b.CollectedHiddenObjects = gs.collectedHiddenObjects;
			b.Score = board.Score;
			b.TurnsMade = board.TurnsMade;
			b.BakingMoldRemoved = board.RemovedBakingMoldCount;
			b.GeneratorItemsCollected = gs.collectedGeneratorItems;
		}

		/// <summary>
		/// Restores the board from a checkpoint in place. It reseeds the global and logic
		/// generators, rebuilds bombs, walls and tornados, replaces every cell with a fresh clone
		/// and recreates its visuals, then restores counters, match arounds, hidden objects,
		/// wrapped candies, paths, conveyors and generators. The checkpoint is only cloned from, so
		/// it can be loaded once for each candidate.
		/// </summary>
		public static void LoadCheckpoint(TurnCheckpoint b, Cell[,] cells)
		{
			Mathf.RandomGenerator = BoardRandomProvider.New("gs_randomgenerator", b.randomSeedGlobalRng, "LoadCheckpoint");
			Toolbox.LogicRng = BoardRandomProvider.New("gs_logicrng", b.randomSeedLogicRng, "LoadCheckpoint");
			board.overlays.Nodes.Clear();
			board.blockerBombs = new List<Item>();
			foreach (var bomb in b.SavedBombs)
				board.blockerBombs.Add(bomb.Clone(null));
			Array.Copy(b.walls.horizontalWalls, board.BaffleWalls.horizontalWalls, board.BaffleWalls.horizontalWalls.Length);
			Array.Copy(b.walls.verticalWalls, board.BaffleWalls.verticalWalls, board.BaffleWalls.verticalWalls.Length);
			board.tornados = new List<PlayBoard.Tornado>();
			foreach (var tornado in b.SavedTornados)
			{
				PlayBoard.Tornado newTornado = new PlayBoard.Tornado()
				{
					currentCell = tornado.currentCell,
					previousCell = tornado.previousCell,
					moving = tornado.moving,
					moveSource = tornado.moveSource,
					moveTarget = tornado.moveTarget,
					moveTime = tornado.moveTime,
					widget = board.BoardAnimsFrame.FindNode("Tornado").DeepCloneFast() as Widget
				};
				if (newTornado.widget != null)
				{
					newTornado.widget.Position = board.CellCenter(newTornado.currentCell);
					newTornado.widget.RunAnimation("Run");
					board.overlays.AddNode(newTornado.widget);
				}
				board.tornados.Add(newTornado);
			}
			for (int x = 0; x < board.Width; ++x)
			{
				for (int y = 0; y < board.Height; ++y)
				{
					// Old visuals are disposed before the cells are replaced, since the new clones
					// get new widgets and the old ones would otherwise stay on screen.
					if (cells[x, y] != null && cells[x, y].Item != null && cells[x, y].Item.kind == ItemKind.BlockerBomb && cells[x, y].Item.widget != null)
					{
						cells[x, y].Item.widget.UnlinkAndDispose();
						cells[x, y].Item.widget = null;
					}
					if (cells[x, y] != null)
					{
						if (cells[x, y].iceVisual != null)
						{
							cells[x, y].iceVisual.UnlinkAndDispose();
							cells[x, y].iceVisual = null;
						}
						if (cells[x, y].lockVisual != null)
						{
							cells[x, y].lockVisual.UnlinkAndDispose();
							cells[x, y].lockVisual = null;
						}
						if (cells[x, y].generatorVisual != null)
						{
							cells[x, y].generatorVisual.UnlinkAndDispose();
							cells[x, y].generatorVisual = null;
						}
					}
					if (b.SavedCells[x, y] != null)
					{
						cells[x, y] = b.SavedCells[x, y].Clone();
						cells[x, y].FallDirection = b.SavedCells[x, y].FallDirection;
						if (b.SavedCells[x, y].Item != null)
						{
							cells[x, y].Item = new Item();
							cells[x, y].Item = b.SavedCells[x, y].Item.Clone(null);
							if (b.SavedCells[x, y].Item.kind == ItemKind.BlockerBomb)
							{
								// Finds the bomb's index in the saved list and puts the new cell
								// item there, so board.blockerBombs and the cell share one object;
								// the bomb widget is rebuilt with its fill progress.
								int count = 0;
								bool objectFind = false;
								foreach (var obj in b.SavedBombs)
								{
									if (b.SavedCells[x, y].Item != obj)
									{
										if (!objectFind)
										{
											count++;
										}
									}
									else
									{
										objectFind = true;
									}
								}

								board.blockerBombs[count] = cells[x, y].Item;
								cells[x, y].Item.widget = board.BoardAnimsFrame["BlockerBomb"].DeepCloneFast<Widget>();
								cells[x, y].Item.widget.RunAnimation("Def");
								board.marbleAnims.AddNode(cells[x, y].Item.widget);
								board.Colorize(cells[x, y].Item.widget, cells[x, y].Item.blockerBombBasisItemKind, null);
								// Fill is shown as collected items over capacity; 3 of 6 items
								// gives 0.5.
								cells[x, y].Item.widget["FillGroup"].SetProgressBarSafe("Start", "End", (double)cells[x, y].Item.blockerBombCollectedItems / board.BlockerBombCapacity);
							}
						}
					}
					Cell cell = cells[x, y];
					if (cell != null && cell.blocked >= (int)BlockerType.Obstacle1 && cell.blocked <= (int)BlockerType.Obstacle3)
					{
						cell.iceVisual = board.BoardAnimsFrame.FindNode("IceCube").DeepCloneFast() as Widget;
						board.iceContainer.AddNode(cell.iceVisual);
						if (cell.iceVisual != null && !FrameSkipMode)
						{
							cell.iceVisual.Position = board.CellCenter(x, y);
							if (cell.blocked == (int)BlockerType.Obstacle1)
							{
								cell.iceVisual["Cube"].RunAnimation("Level01");
							}
							else if (cell.blocked == (int)BlockerType.Obstacle2)
							{
								cell.iceVisual["Cube"].RunAnimation("Level02");
							}
							else if (cell.blocked == (int)BlockerType.Obstacle3)
							{
								cell.iceVisual["Cube"].RunAnimation("Level03");
							}
							cell.iceVisual.RunAnimation("Shown");
						}
					}
					if (cell != null && cell.IsGenerator)
					{
						cell.generatorVisual = board.BoardAnimsFrame.FindNode("Generator").DeepCloneFast() as Widget;
						board.GeneratorContainer.PushNode(cell.generatorVisual);
						cell.generatorVisual.Position = board.CellCenter(x, y);
					}
					if (cell != null && cell.BlockedByLock)
					{
						cell.lockVisual = board.BoardAnimsFrame.FindNode("Lock").DeepCloneFast() as Widget;
						board.lockContainer.AddNode(cell.lockVisual);
						cell.lockVisual.Scale = new Vector2(0.75f, 0.75f);
						cell.lockVisual.Position = board.CellCenter(x, y);
						cell.lockVisual.RunAnimation("Def");

					}
					// Match-around and hidden-object references on the cells are cleared here and
					// set up again below from the checkpoint lists.
					if (cells[x, y] != null)
					{
						cells[x, y].blockedByTornado = b.SavedTornadosCells[x, y];
						if (cells[x, y].IsMatchAround)
						{
							cells[x, y].MatchAroundItem = null;
						}
						if (cells[x, y].HiddenObject != null)
						{
							cells[x, y].HiddenObject = null;
						}
					}
					if (cell != null && cell.blockedHitCount > 0 && b.SpecialWallWidget != null)
					{
						if (cell.blockedVisual != null)
						{
							cell.blockedVisual = b.SpecialWallWidget.Clone<Widget>();
							board.overlays.AddNode(cell.blockedVisual);
						}
					}
				}
			}
			if (board.IsLongboard && board.HaveCornerstonesOnBoard(false) && board.LongboardPositionFactor == (board.LongboardActiveAreas.Count - 1) && Toolbox.Last(board.LongboardActiveAreas).Direction == LongboardDirection.Horizontal)
			{
				board.MarkCornerstoneTargets();
				board.ShowCornerstoneTargets();
			}
			//InitSpawns after filling all cells,BombsContainer
			board.InitSpawns();
			//InitDeepDesert after filling all cells
			board.InitDeepDeserts();
			for (int i = 0; i < 3; i++)
			{
				board.MatchedMarbles[i] = b.SavedRes[i];
				gs.matchedMarbles[i] = b.SavedRes[i];
			}
			for (int i = 3; i < gs.matchedMarbles.Length; i++)
			{
				gs.matchedMarbles[i] = b.SavedMarbles[i - 3];
			}
			board.BlockerBombsDestroyed = b.blockerBombsDestroyed;
			board.SpawnMoreBlockerBomb = b.BombCounter;
			board.SpawnMoreStones = b.StoneCounter;
			board.deepDesertTurns = b.DesertCounter;
			board.desertPieceDestroyed = b.DesertDestroy;
			board.stoneSpawnCounter = b.StoneSpawnCounter;
			// Each test move costs TimeForOneMove of time: 60 seconds saved with TimeForOneMove 1
			// restores 59.
			gs.timeLimit = b.TimeLimit - (float)config.TimeForOneMove;
			board.ExplodedAreaBombs = b.AreaBombScore;
			board.FlashItemsDestroyed = b.FlashItemsDestroyed;
			board.ExplodedLineBombs = b.LineBombScore;
			board.IceCubesBroken = b.IceScore;
			board.TrashDestroyed = b.TrashScore;
			board.Score = b.Score;
			board.TurnsMade = b.TurnsMade;
			// Visuals of the current match arounds are unlinked before the list is rebuilt from
			// the checkpoint.
			foreach (var ma in board.MatchArounds)
			{
				ma.Visual.Unlink();
			}
			board.MatchArounds = new List<MatchAroundItem>();
			foreach (var ma in b.MatchArounds)
			{
				board.SetupMatchAround(ma.Visual.Id, ma.CellMin);
				for (int x = ma.CellMin.X; x <= ma.CellMax.X; ++x)
				{
					for (int y = ma.CellMin.Y; y <= ma.CellMax.Y; ++y)
					{
						Cell cl = board.GetCell(x, y);
						if (cl.MatchAroundHorzBroken)
						{
							int indexX = x - ma.CellMin.X;
							int indexY = y - ma.CellMin.Y;
							// Child widgets are named by 1-based row then column, so the cell one
							// column right of CellMin in the top row is "Cells/12".
							var mainCellWidget = cl.MatchAroundItem.Visual["Cells/" + (indexY + 1) + (indexX + 1)];
							if (cl.MatchAroundHorzBroken)
							{
								mainCellWidget["Horz"].RunAnimation("Opened");
							}
							if (cl.MatchAroundVertBroken)
							{
								mainCellWidget["Vert"].RunAnimation("Opened");
							}
						}
					}
				}
				board.GetCell(ma.CellMin).MatchAroundItem.Level = ma.Level;
				ma.Visual.Unlink();
			}
			// Hidden objects already collected are not set up again.
			board.HiddenObjects = new List<HiddenObject>();
			foreach (var ho in b.HiddenObjects)
			{
				if (!ho.Collected)
				{
					board.SetupHiddenObject(ho.Id, ho.Rotated, ho.CellMin);
				}
			}
			gs.Board.CollectedWrappedCandies = b.collectedWrappedCandies;
			foreach (var cw in board.WrappedCandies)
			{
				cw.Widget.UnlinkAndDispose();
			}
			board.WrappedCandies = new List<WrappedCandy>();
			// Each wrapped candy is recreated on the item at its saved position with its saved
			// health, after which the widgets are rebuilt.
			foreach (var card in b.wrappedCandies)
			{
				var cell = board.GetCell(card.wrappedCandyPosition);
				cell.Item.kind = ItemKind.WrappedCandy;
				cell.Item.WrappedCandy = new WrappedCandy(cell.Item, card.Health);
				board.WrappedCandies.Add(cell.Item.WrappedCandy);
			}
			board.CreateWrappedCandiesWidgets();
			board.CreateKiteGeneratorsWidgets();
			if (board.Paths != null)
			{
				foreach (var path in board.Paths)
				{
					foreach (var walker in path.Walkers)
					{
						walker.Graphic.Unlink();
					}
				}
			}
			// Loading mode attaches the cloned walker graphics to the board and unlinks the
			// checkpoint's graphics.
			board.Paths = CloneWalkerPaths(b.walkerPaths, true);
			CountBakingMoldFilledCells(board);
			// Collected walkers are derived as the initial path count minus the paths that remain.
			gs.walkersCollected = board.InitialPathsCount - board.Paths.Count;
			board.UpdateFallSources();
			gs.droppedStones = b.DroppedStones;
			gs.collectedHiddenObjects = b.CollectedHiddenObjects;
			gs.goalReached = new HashSet<GoalType>(b.GoalReached);
			board.RemovedBakingMoldCount = b.BakingMoldRemoved;
			gs.collectedGeneratorItems = b.GeneratorItemsCollected;
			board.HittedGenerators = b.GeneratorItemsCollected;
			// Conveyors are pointed at the new cell objects, because the cells they referenced
			// were replaced by clones.
			foreach (var conv in board.Conveyors)
			{
				var cellPosition = conv.Cell.Position;
				conv.Cell = board.GetCell(cellPosition);
			}
			// Each saved generator position gets a fresh generator item and blocker value.
			board.generatorCells.Clear();
			foreach (var GeneratorCellPosition in b.SavedGeneratorsPositions)
			{
				Cell cell = cells[GeneratorCellPosition.X, GeneratorCellPosition.Y];
                cell.Item = new Item();
				cell.Item.kind = ItemKind.Generator;
				cell.blocked = (int)BlockerType.Generator;
				board.generatorCells.Add(cell);
			}
		}

		/// <summary>
		/// Copies each path's cells and walkers into new objects; the new walkers point at the new
		/// path and take cloned graphics, and their charge animation starts cleared.
		/// </summary>
		public static List<WalkerPath> CloneWalkerPaths(List<WalkerPath> original, bool loading = false)
		{
			List<WalkerPath> res = new List<WalkerPath>();
			foreach (var path in original)
			{
				WalkerPath clonnedPath = new WalkerPath();
				clonnedPath.Cells = new List<IntVector2>();
				clonnedPath.Cells.AddRange(path.Cells);
				List<Walker> newWalkers = new List<Walker>();
				foreach (var walker in path.Walkers)
				{
					Walker newWalker = new Walker(clonnedPath)
					{
						CurrentOffset = walker.CurrentOffset,
						PendingSteps = walker.PendingSteps,
						HaveFreeStep = walker.HaveFreeStep,
						IsHalf = walker.IsHalf,
						WasEverHitByMatch = walker.WasEverHitByMatch,
						HasArrived = walker.HasArrived,
						Graphic = walker.Graphic.Clone().AsWidget,
						ChargeGfx = walker.ChargeGfx.Clone().AsWidget,
						ChargeGfxCurrentAnimation = null,
						TrackColor = walker.TrackColor
					};
					newWalkers.Add(newWalker);
					if (loading)
					{
						board.AddToWalkersContainer(newWalker.Graphic);
						walker.Graphic.Unlink();
					}
				}
				clonnedPath.Walkers = newWalkers;
				res.Add(clonnedPath);
			}
			return res;
		}
		/// <summary>
		/// Recounts full cells per baking mold in two passes, clearing every count first because
		/// several cells share one mold object.
		/// </summary>
		private static void CountBakingMoldFilledCells(PlayBoard board)
		{
			foreach (Cell cell in board.Cells)
			{
				if (cell != null && cell.BakingMold != null)
				{
					cell.BakingMold.NumFilledCells = 0;
				}
			}
			foreach (Cell cell in board.Cells)
			{
				if (cell != null && cell.BakingMold != null && cell.IsBakingMoldFull)
				{
					cell.BakingMold.NumFilledCells++;
				}
			}
		}
		#endregion

		/// <summary>
		/// Snapshot of board features; the same calculation produces both LastTurnMetrics and each
		/// test result, so fields are compared directly.
		/// </summary>
		private class BoardMetrics
		{
			public int FlashCount { get; set; }
			public int FlashVsFlashSwapCount { get; set; }
			public int FlashVsAreaBombSwapCount { get; set; }
			public int FlashVsLineSwapCount { get; set; }
			public int AreaBombsCount { get; set; }
			public int AreaBombVsAreaBombSwapCount { get; set; }
			public int AreaBombVsLineSwapCount { get; set; }
			public int LinesCount { get; set; }
			public int LineVsLineSwapCount { get; set; }
			public int TimeBombCount { get; set; }
			public int TimeBombEnvironment { get; set; }
			public int IceBombCount { get; set; }
			public int Blocker { get; set; }
			public int WallScore { get; set; }
			public int CornerStone { get; set; }
			public int Tile { get; set; }
			public ConcVector TilesConcentration;
			public int MatchAround { get; set; }
			public int HiddenObjectCovering { get; set; }
			public int HiddenObjectColected { get; set; }
			public int ColorBombFill { get; set; }
			public int BlockedSpawner { get; set; }
			public int BonusInIce { get; set; }
			public bool AnyDropInDeadLock { get; set; } = false;
			public int GoalsCompleated { get; set; }
			public int CornerStoneOnBoard { get; set; }
			public int Combo { get; set; }
			public int LightningGoal { get; set; }
			public ConcVector TrashConcentration;
			public int IceBlock { get; set; }
			public List<LevelGoal> LevelGoals;
			public int Lock { get; set; }
			public int PathCount { get; set; }
			public int BakingMoldFill { get; set; }
			public int BakingMoldRemoved { get; set; }
			public int Carpet { get; set; }
			public int Generator { get; set; }
			public int TrashHit { get; set; }
			public int GeneratorEnv { get; set; }
			public int WrappedCandy { get; set; }
		}
		/// <summary>
		/// Direction true means a horizontal swap with the right-hand neighbour, false a vertical
		/// swap with the cell below.
		/// </summary>
		private struct BestMove
		{
			public double Weight;
			public IntVector2 Cell;
			public bool Direction;
			public bool BackMove;
			public int Combo;
		}
		/// <summary>
		/// Running sum of coordinates and how many were added; dividing gives the centroid.
		/// </summary>
		private struct ConcVector
		{
			public Vector2 vector;
			public int numVectors;
		}
		private struct LevelGoal
		{
			public GoalType Goal;
			public int GoalCount;
			public bool Completed;
		}
		/// <summary>
		/// Scoring weights; the fields must remain public doubles for LoadBotConfig's reflection.
		/// All default to 1 except ReductionForCombo, so a missing config file leaves equal
		/// weights.
		/// </summary>
		public class BotConfig
		{
			public double TrashWeight = 1.0f;
			public double DropDeadLock = 1.0f;
			public double CornerStoneWeight = 1.0f;
			public double MatchAroundWeight = 1.0f;
			public double TilesWeight = 1.0f;
			public double HiddenObjectWeight = 1.0f;
			public double MarbleWeight = 1.0f;
			public double ScoreWeight = 1.0f;
			public double TimeWeight = 1.0f;
			public double FlashCountWeight = 1.0f;
			public double FlashVsFlashWeight = 1.0f;
			public double FlashVsAreaBombWeight = 1.0f;
			public double FlashVsLineSwapWeight = 1.0f;
			public double AreaBombWeight = 1.0f;
			public double AreaBombVsAreaBombSwapWeight = 1.0f;
			public double AreaBombVsLineSwapWeight = 1.0f;
			public double LinesWeight = 1.0f;
			public double LineVsLineSwapWeight = 1.0f;
			public double TimedMarblesWeight = 1.0f;
			public double AllBlockersWeight = 1.0f;
			public double BreakableWallsWeight = 1.0f;
			public double ObstacleWeight = 1.0f;
			public double BotStrength = 1.0f;
			public double BonusInGoal = 1.0f;
			public double TimeForOneMove = 1.0f;
			public double ColorBombWeight = 1.0f;
			public double IceBombRemoveWeight = 1.0f;
			public double BonusInIceWeight = 1.0f;
			public double BlockedSpawner = 1.0f;
			public double TimeBombRemoveWeight = 1.0f;
			public double CornerStoneRemovedWeight = 1.0f;
			public double GoalCompleted = 1.0f;
			public double PermittedRange = 1.0f;
			public double ColorBombReduction = 1.0f;
			public double GoalProgress = 1.0f;
			public double ReductionForCombo = 0.16;
			public double LockWeight = 1.0f;
			public double KeyWeight = 1.0f;
			public double WalkerPath = 1.0f;
			public double BakingMoldFillWeight = 1.0f;
			public double BakingMoldRemovedWeight = 1.0f;
			public double CarpetWeight = 1.0f;
			public double GeneratorWeight = 1.0f;
			public double ScoreGoalOnlyWeight = 1.0f;
			public double LockAnimationTime = 1.0f;
			public double WrappedCandyWeight = 1.0f;
		}
	}
}
