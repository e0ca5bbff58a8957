using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lime;
using Xunit;

namespace Match.Tests
{
	// Plays the shipped first Sydney level on the game's own board, set up as GameScreen.Init does.
	public class BoardPlayTests
	{
		static string LevelFile()
		{
			var dir = new DirectoryInfo(AppContext.BaseDirectory);
			while (!Directory.Exists(Path.Combine(dir.FullName, "011_Match"))) {
				dir = dir.Parent;
			}
			return Path.Combine(dir.FullName, "011_Match/Data.iOS/Levels/Sydney1.txt");
		}

		static PlayBoard Start(LevelInfo info, Frame container)
		{
			if (The.EventManager.Events == null) {
				new Match.Application(new string[0]);
				ApplicationData.Load(true);
				var config = Config.LoadEmptyConfig();
				var lines = new List<string> { "Match3Score: 20", "Match4Score: 30", "Match5Score: 50" };
				GameConfig.ConfigLoader.LoadLines(config, new[] { ("Config.txt", lines) }, "", The.Progress);
				The.Config = config;
				BundleSettings.Instance = new BundleSettings();
				DLCBundles.Init();
				The.EventManager.Initialize(new List<string>());
			}
			var board = new PlayBoard(Board.VersionFromCity(City.Sydney), true, null);
			board.LoadFromString(info.ActualBoard, false);
			board.SetAllowedItems(info.ActualItems);
			board.Create();
			board.Attach(container, true);
			board.SwitchToFrameInputSource();
			board.ScoreMultiplier = info.scoreMultiplier;
			board.Preload();
			return board;
		}

		static void Run(Frame container, PlayBoard board, int frames = 600)
		{
			for (int i = 0; i < frames; i++) {
				container.Update(1 / 60f);
			}
		}

		static string Row(PlayBoard board, int y) =>
			new string(Enumerable.Range(0, 9).Select(x => "vbnml"[(int)board[x, y].Item.kind - 3]).ToArray());

		[Fact]
		public void MatchScoresCascadesAndCountsGoalWhileAStaleSwapIsUndone()
		{
			var info = LevelInfo.LoadLevels(File.OpenRead(LevelFile())).First();
			Assert.Equal(3, info.marbleGoals.Goals[(int)ItemKind.Marble8 - 3]);
			var container = new Frame();
			var board = Start(info, container);
			var collected = new Dictionary<ItemKind, int>();
			board.TryToCollectMarble = (pos, kind) => {
				collected[kind] = collected.GetValueOrDefault(kind) + 1;
				return false;
			};
			Run(container, board);

			// v and b in the top row change places: no line of three forms, so they swap back.
			var top = Row(board, 0);
			for (int y = 0; y < 9; y++) Console.WriteLine(string.Join(" ", Enumerable.Range(0, 9).Select(x => $"{board[x, y].Item?.kind}/{board[x, y].state}/{board[x, y].blocked}/{board[x,y].isSqueezed}/{board[x,y].lockState}")));
			Console.WriteLine(board.LockControl());
			board.SelectCell(new IntVector2(0, 0));
			Assert.True(board.TrySwap(1, 0));
			Run(container, board);
			Assert.Equal(top, Row(board, 0));
			Assert.Equal(0, board.Score);

			// l and m on the bottom row: m m m clears, the l l above fall beside the l: a cascade.
			board.SelectCell(new IntVector2(2, 8));
			Assert.True(board.TrySwap(1, 0));
			Run(container, board);
			Assert.True(board.Score > 0);
			Assert.Equal(3, collected.GetValueOrDefault(ItemKind.Marble7));
			Assert.True(collected.GetValueOrDefault(ItemKind.Marble8) >= 3);
		}
	}
}
