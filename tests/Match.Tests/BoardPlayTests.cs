/*
 * Drives the game's own board and level reader directly, with no QA script. Boot builds the static
 * globals once per process: a temp HOME, the app, an empty profile, the shipped config, DLC
 * bundles and events. Start sets up a PlayBoard from a shipped level and attaches it to a bare
 * Frame, and Run advances that frame. Other tests build small boards from text through Rows,
 * reload saved boards, check hit rules of the highlights model and call GameScreen's private Init
 * by reflection. Every PlayBoard here is made after Boot has run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Lime;
using Xunit;

namespace Match.Tests
{
	// Plays the shipped first Sydney level on the game's own board, set up as GameScreen.Init does.
	public class BoardPlayTests
	{
		// A file of the app's shipped bundle folder.
		static string DataFile(string name)
		{
			var dir = new DirectoryInfo(AppContext.BaseDirectory);
			// Walks up from the test output folder to the first ancestor holding 011_Match, so the
			// path holds at any build output depth.
			while (!Directory.Exists(Path.Combine(dir.FullName, "011_Match"))) {
				dir = dir.Parent;
			}
			return Path.Combine(dir.FullName, "011_Match/Data.iOS/Levels", name);
		}

		// The globals as the start makes them: the app (its documents folder, here a temp one), an
		// empty profile, the shipped config, the events.
		static void Boot()
		{
			// The globals are static and shared by every test in the process; Events being set
			// means an earlier test has already booted.
			if (The.EventManager.Events != null) {
				return;
			}
			// HOME is set before the app is made, so its documents folder and profile land in a
			// fresh temp folder.
			Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory("match-tests").FullName);
			new Match.Application(new string[0]);
			ApplicationData.Load(true);
			var config = Config.LoadEmptyConfig();
			var lines = File.ReadAllLines(DataFile("Config.txt")).ToList();
			GameConfig.ConfigLoader.LoadLines(config, new[] { ("Config.txt", lines) }, "", The.Progress);
			The.Config = config;
			BundleSettings.Instance = new BundleSettings();
			DLCBundles.Init();
			The.EventManager.Initialize(new List<string>());
		}

		static PlayBoard Start(LevelInfo info, Frame container)
		{
			Boot();
			// The board version comes from Sydney, the city of the level file read.
			var board = new PlayBoard(Board.VersionFromCity(City.Sydney), true, null);
			board.LoadFromString(info.ActualBoard, false);
			board.SetAllowedItems(info.ActualItems);
			board.Create();
			board.ScoreMultiplier = info.scoreMultiplier;
			board.Attach(container, true);
			board.SwitchToFrameInputSource();
			board.Preload();
			return board;
		}

		static void Run(Frame container)
		{
			// 600 updates of 1/60 s are ten seconds of game time; the asserts after each Run
			// expect swaps, falls and cascades to have settled by then.
			for (int i = 0; i < 600; i++) {
				container.Update(1 / 60f);
			}
		}

		/// <summary>
		/// Maps kind 3 to 'v' through kind 7 to 'l'; the row must hold only marbles with kinds 3 to
		/// 7, or the index falls outside the string.
		/// </summary>
		static string Row(PlayBoard board, int y) =>
			new string(Enumerable.Range(0, 9).Select(x => "vbnml"[(int)board[x, y].Item.kind - 3]).ToArray());

		[Fact]
		public void MatchScoresCascadesAndCountsGoalWhileAStaleSwapIsUndone()
		{
			var info = LevelInfo.LoadLevels(File.OpenRead(DataFile("Sydney1.txt"))).First();
			// Goals are indexed by kind minus 3, the same offset Row uses.
			Assert.Equal(3, info.marbleGoals.Goals[(int)ItemKind.Marble8 - 3]);
			var container = new Frame();
			var board = Start(info, container);
			var collected = new Dictionary<ItemKind, int>();
			// Counts each marble the board tries to collect, by kind.
			board.TryToCollectMarble = (pos, kind) => {
				collected[kind] = collected.GetValueOrDefault(kind) + 1;
				return false;
			};
			Run(container);

			// v and b in the top row change places: no line of three forms, so they swap back.
			var top = Row(board, 0);
			board.SelectCell(new IntVector2(0, 0));
			// Swaps the selected cell with its neighbour one step right.
			Assert.True(board.TrySwap(1, 0));
			Run(container);
			Assert.Equal(top, Row(board, 0));
			Assert.Equal(0, board.Score);
			Assert.Empty(collected);

			// l and m on the bottom row: m m m clears, the l l above fall beside the l: a cascade.
			board.SelectCell(new IntVector2(2, 8));
			Assert.True(board.TrySwap(1, 0));
			Run(container);
			// 20 for the swap's line, 20 for the cascade's (combos count from the first new marble).
			Assert.True(board.Score >= 40);
			// The undone swap of the top row counted no turn.
			Assert.Equal(1, board.TurnsMade);
			Assert.True(collected.GetValueOrDefault(ItemKind.Marble7) >= 3);
			Assert.True(collected.GetValueOrDefault(ItemKind.Marble8) >= 3);
		}

		[Fact]
		public void LevelFileReadsCrLfCommentsAndNextBoardsAndBoardRejectsAMissingBorder()
		{
			// CRLF line ends, a # comment, an unknown key and a Next section in one text; the
			// board comes back with plain \n ends, and the Next section's items belong to the
			// first level's second board.
			var levels = LevelInfo.LoadLevels("Level\r\n# note\r\nturnLimit: 7\r\nbogus: 1\r\nBoard:\r\n --- \r\n|vb.|\r\n --- \r\nEnd\r\n" +
				"Next\r\nitems: 45\r\nLevel\r\nscoreGoal: 5\r\n").ToList();

			Assert.Equal(2, levels.Count);
			Assert.Equal(7, levels[0].turnLimit);
			Assert.Equal(" --- \n|vb.|\n --- \n", levels[0].board);
			Assert.Equal("45", levels[0].GetAllBoards()[1].items);
			Assert.Equal(5, levels[1].scoreGoal);
			Assert.NotEqual(levels[0].Hash, levels[1].Hash);

			Boot();
			var board = new PlayBoard(0, false);
			board.LoadFromString(levels[0].board, false);
			Assert.Equal(ItemKind.Marble5, board[1, 0].Item.kind);
			Assert.Null(board[2, 0]);
			// A board with no border line is rejected, and the message quotes the bad line in
			// brackets.
			var e = Assert.Throws<Exception>(() => board.LoadFromString("|vb.|\n", false));
			Assert.Contains("[|vb.|]", e.Message);
		}

		/// <summary>
		/// Wraps each nine-letter row in bars, with the border line above and below, the layout
		/// LoadFromString reads.
		/// </summary>
		static string Rows(params string[] rows) =>
			" --------- \n" + string.Concat(rows.Select(r => "|" + r + "|\n")) + " --------- \n";

		[Fact]
		public void CellBlockedUnderTheFirstBakingMoldIsNotSavedAsAnExtraMovesBomb()
		{
			Boot();
			var board = new PlayBoard(0, false);
			board.LoadFromString(Rows(Enumerable.Repeat("vbnmlvbnm", 9).ToArray()), false);
			board[0, 0].blocked = 11;
			board[0, 0].originallyBlocked = Board.BakingMoldOne;

			var reloaded = new PlayBoard(0, false);
			reloaded.LoadFromString(board.SaveToString(), false);
			Assert.NotEqual(ItemKind.ExtraMovesBomb, reloaded[0, 0].Item?.kind);
		}

		[Fact]
		public void CornerstoneGoalCompletesOnATargetAboveAWall()
		{
			Boot();
			var board = new PlayBoard(0, false);
			board.LoadFromString(Rows(new[] { "+OOOOOOOO", "OOOOOOOOO" }.Concat(Enumerable.Repeat(".........", 7)).ToArray()), false);
			board.BaffleWalls.horizontalWalls[0, 1] = Wall.Unbreakable;
			var model = new GameScreenHighlights.BoardModel(new GameScreenHighlights.BoardConfig(), board, null, null);

			// One hit at the top row's far end must be enough to complete the board's only
			// cornerstone mechanic.
			model.PerformHits(new List<GameScreenHighlights.HitEntry> { new() {
				Reason = GameScreenHighlights.HitReason.Empty, Hits = new() { [new IntVector2(8, 0)] = 1 } } });
			Assert.True(model.MultiCellMechanics.OfType<GameScreenHighlights.CornerstoneMechanic>().Single().IsCompleted);
		}

		[Fact]
		public void ShovelReachesABonusUnderADesertOnlyOnceTheDesertIsCleared()
		{
			var desert = new GameScreenHighlights.DesertMechanic();
			Assert.False(desert.IsAllowedToHitThrough(new GameScreenHighlights.AreaBombMechanic(), GameScreenHighlights.HitReason.Shovel));
			// With its hit points gone, the desert lets the shovel through.
			desert.HitPoints = 0;
			Assert.True(desert.IsAllowedToHitThrough(new GameScreenHighlights.AreaBombMechanic(), GameScreenHighlights.HitReason.Shovel));
		}

		// The next board of a level: the previous board's extra animation stages are added up.
		[Fact]
		public void NextBoardKeepsThePreviousBoardsExtraAnimationStages()
		{
			Boot();
			var type = typeof(ScreensAndDialogs.GameScreen.GameScreen);
			var flags = BindingFlags.Instance | BindingFlags.NonPublic;
			// GetUninitializedObject runs no constructor, so only the two fields set below hold
			// values; they are declared on GameScreen.
			var screen = RuntimeHelpers.GetUninitializedObject(typeof(ScreensAndDialogs.GameScreen.GameScreenImplementation));
			type.GetField("lastBoardExtraAnimationStage", flags).SetValue(screen, 1);
			type.GetField("currentExtraAnimationStage", flags).SetValue(screen, 2);
			var helper = ScreensAndDialogs.GameScreen.GameScreen.LevelHelperEnabled;
			// LevelHelperEnabled is static and shared with other tests, hence the restore in
			// finally.
			ScreensAndDialogs.GameScreen.GameScreen.LevelHelperEnabled = false;
			try {
				var init = (IEnumerator<object>)type.GetMethod("Init", flags, new[] { typeof(bool), typeof(PlayBoard), typeof(bool) })
					.Invoke(screen, new object[] { false, new PlayBoard(0, false), false });
				// MoveNext runs Init only up to its first yield; by then 1 + 2 has been stored as
				// 3 and the current stage reset to 0.
				init.MoveNext();
			} finally {
				ScreensAndDialogs.GameScreen.GameScreen.LevelHelperEnabled = helper;
			}
			Assert.Equal(3, type.GetField("lastBoardExtraAnimationStage", flags).GetValue(screen));
			Assert.Equal(0, type.GetField("currentExtraAnimationStage", flags).GetValue(screen));
		}
	}
}
