/*
 * Two debug pages for the board of the first visible GameScreen; they print nothing while no game
 * screen is open. One reports the move search, the other which slice of the highlighted matches is
 * on show.
 */
using System;
using System.Linq;
using Lime;
using Match.ScreensAndDialogs.GameScreen;

namespace Match.Overlay.Modes
{
	public class GameScreenBoardHighlights : OverlayMode
	{
		public GameScreenBoardHighlights() : base("GameScreenBoardHighlights")
		{
		}

		public override void Update(float delta)
		{
			var gameScreen = Dialog.VisibleDialogs.FirstOrDefault(d => d is GameScreen) as GameScreen;
			if (gameScreen == null) {
				return;
			}

			// Moves are counted only once the board reports that the search is complete; until
			// then only a waiting line shows.
			if (!gameScreen.Board.AreAllMovesFound()) {
				AddInfoString("Searching for moves...");
				return;
			}

			if (gameScreen.Board.foundMoves == null || gameScreen.Board.foundMoves.Count == 0) {
				AddInfoString("No moves found");
				return;
			}

			AddInfoString($"Found {gameScreen.Board.foundMoves.Count} moves");
		}
	}

	public class GameScreenModelHighlights : OverlayMode
	{
		public GameScreenModelHighlights() : base("GameScreenModelHighlights")
		{
		}

		public override void Update(float delta)
		{
			var gameScreen = Dialog.VisibleDialogs.FirstOrDefault(d => d is GameScreen) as GameScreen;
			if (gameScreen == null) {
				return;
			}

			if (gameScreen.Board.DebugHighlightMatchesList == null) {
				AddInfoString("Searching for matches...");
				return;
			}

			var debugMatchesList = gameScreen.Board.DebugHighlightMatchesList;
			var group = gameScreen.Board.DebugHighlightMatchesGroup;
			// Matches are shown five per group, so group 2 of 12 matches reads from 10 to 12, with
			// the upper end (15) clamped to the total.
			AddInfoString($"Currently displaying from {group * 5} "
			              + $"to {NumericExtensions.Clamp((group + 1) * 5, 0, debugMatchesList.Count)} out of total {debugMatchesList.Count} found matches");
			AddInfoString("Scroll the mouse wheel to advance displayed group of matches");
		}
	}
}
