/*
 * Decides which one-time in-game tutorials a level needs and plays them one after another as Lime
 * tasks over the game screen. ShowIfRequired at level start, and ShowMidGameTutorialsIfRequired
 * later, build an ordered list of TutorialType values from level strings and from board and goal
 * conditions, skipping types already shown. They then queue ShowLevelTutorialsTask on the frame.
 * That task waits for a quiet board, marks each type as shown and runs its coroutine, found
 * through the InvokeTutorial switch. Each coroutine fills a TutorialInfo whose callbacks give mask
 * cells and target points in frame space through BoardCellPos, then waits in ShowTutorialScene
 * until the scene closes; IsComplete tells callers whether tutorials are still pending.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Yuzu;
using Match.BoardItems;
using Match.DecorativeEvents;
using Match.DecorativeEventsLite;
using Match.ScreensAndDialogs.GameScreen;
using TravelMatch.Types.Sam;

namespace Match.Tutorial
{
	/// <summary>
	/// One instance serves one play board; every point it hands to a tutorial scene is expressed in
	/// the coordinate space of frame, the same widget whose task list runs the tutorial coroutines.
	/// </summary>
	public class InGameTutorial
	{
		/// <summary>
		/// Widget that owns the task list for ShowLevelTutorialsTask and whose space all mask cells
		/// and target points are converted into.
		/// </summary>
		private Frame frame;
		private PlayBoard board;
		private GameScreen gameScreen;

		/// <summary>
		/// Set to false when a non-empty tutorial list is queued and back to true when the task
		/// ends; set to true at once when nothing needs showing. ShowTutorialScene also forces it
		/// false while a scene is open and then restores whatever value it found.
		/// </summary>
		public bool IsComplete
		{
			get;
			private set;
		}

		/// <summary>
		/// Read only by BoardCellPos when the board or its frame is null; a coordinate with no
		/// entry here falls back to the centre of the world widget.
		/// </summary>
		private Dictionary<IntVector2, Vector2> boardPosCache = new Dictionary<IntVector2, Vector2>();

		/// <summary>
		/// Only stores the references; nothing is queued until ShowIfRequired or
		/// ShowMidGameTutorialsIfRequired is called.
		/// </summary>
		public InGameTutorial(Frame frame, PlayBoard board, GameScreen gameScreen)
		{
			this.board = board;
			this.frame = frame;
			this.gameScreen = gameScreen;
		}

		/// <summary>
		/// Parses a comma-separated list of enum names and appends the matching types to tutorials
		/// in string order. A type is kept if it was never shown, or if it is an intro tutorial and
		/// the progress flag asks for intro tutorials again. Example: "MakeMatches,Foo" adds
		/// MakeMatches when not yet shown and logs Foo as unknown.
		/// </summary>
		private void AddTutorialsFromString(List<TutorialType> tutorials, string str)
		{
			// Null or empty input adds nothing, which lets ShowIfRequired pass its optional second
			// string without checking it.
			if (! string.IsNullOrEmpty(str)) {
				var strings = str.Split(',');
				foreach (var s in strings) {
					TutorialType tutorialType;
					// Names that do not parse are not fatal; they are only written to the debug
					// log and the rest of the list is still read.
					if (Toolbox.TryParseEnum(s, out tutorialType)) {
						// Intro tutorials may repeat: when ShowIntroTutorials is on, one already
						// marked as shown is still queued.
						if(!tutorialType.IsShown() || (tutorialType.IsIntroTutorial() && The.Progress.ShowIntroTutorials)) {
							tutorials.Add(tutorialType);
						}
					} else {
						Logger.Write(LogLevel.Debug, "Unknown tutorial: {0}", s);
					}
				}
			}
		}
		/// <summary>
		/// True only when the player owns at least one of this power-up and the game screen has a
		/// button for it; both must hold.
		/// </summary>
		private bool CanUsePowerUp(PowerUpType powerUp)
		{
			return  PowerUps.GetCount(powerUp) > 0 && gameScreen.FindButtonForPowerUp(powerUp) != null;
		}
	
		/// <summary>
		/// Collects the start-of-level tutorials in a fixed order: first the two level strings,
		/// then one check per feature, then the mid-game checks. List order is the order in which
		/// ShowLevelTutorialsTask shows them. Each check pairs "not shown yet" with a board or goal
		/// condition, so a tutorial can be queued only when the level really contains its feature.
		/// </summary>
		public void ShowIfRequired(string tutorials1, string tutorials2 = null)
		{
			var tutorialsList = new List<TutorialType> ();
			this.AddTutorialsFromString (tutorialsList, tutorials1);
			this.AddTutorialsFromString (tutorialsList, tutorials2);
			// The surprise reward tutorial goes right after the level's own list, so it is shown
			// before the goal and limit tutorials.
			if (!TutorialType.SurpriseRewardIngame.IsShown() && gameScreen.SurpriseReward) {
				tutorialsList.Add (TutorialType.SurpriseRewardIngame);
			}
						
			// The goals tutorial needs more than one goal; a level with a single goal skips it.
			if (!TutorialType.GameScreenGoals.IsShown() && gameScreen.Goals.Count > 1) {
				tutorialsList.Add (TutorialType.GameScreenGoals);
			}
			// The moves tutorial is queued here only when the new first-time-user tutorials are
			// off and the level has a turn limit above zero.
			if (The.Config.NewFTUETutorials == false && !TutorialType.GameScreenMoves.IsShown() && gameScreen.GetTurnLimit () > 0) {
				tutorialsList.Add (TutorialType.GameScreenMoves);
			}
			if (!TutorialType.GameScreenTime.IsShown() && gameScreen.GetTimeLimit () > 0) {
				tutorialsList.Add (TutorialType.GameScreenTime);
			}
			if (!TutorialType.BreakIceCubes.IsShown ()) {
				// Queued only when the ice goal is among the screen's goal types, not merely when
				// ice is on the board.
				if(gameScreen.GoalTypes.Any(g => g == GameScreen.GoalType.Ice)) {
					tutorialsList.Add (TutorialType.BreakIceCubes);
				}
			}
			// Needs all three: not yet shown, blocker bombs on the board, and a blocker bomb goal;
			// the goal tutorial later reads that goal widget with the indexer.
			if (!TutorialType.BlockerBombGoal.IsShown () && board.HaveBlockerBombs (false) && gameScreen.Goals.ContainsKey(GameScreen.GoalType.BlockerBomb)) {
				tutorialsList.Add (TutorialType.BlockerBombGoal);
			}
			if (!TutorialType.ExplodeLineBombs.IsShown ()) {
				if(board.HaveLineBombs() && gameScreen.GoalTypes.Any(g => g == GameScreen.GoalType.LineBomb)) {
					tutorialsList.Add (TutorialType.ExplodeLineBombs);
				}
			}
			if (!TutorialType.ExplodeAreaBombs.IsShown ()) {
				if(board.HaveAreaBombs() && gameScreen.GoalTypes.Any(g => g == GameScreen.GoalType.AreaBomb)) {
					tutorialsList.Add (TutorialType.ExplodeAreaBombs);
				}
			}
			// The tornado list is read directly; any tornado on the board is enough.
			if (!TutorialType.Tornado.IsShown () && board.tornados.Count > 0) {
				tutorialsList.Add (TutorialType.Tornado);
			}
			if (!TutorialType.Gravity.IsShown() && board.HaveModifiedFallDirection) {
				tutorialsList.Add (TutorialType.Gravity);
			}
            // The two hidden object tutorials exclude each other in one call: the special one is
            // considered only when the regular one is not queued, because it was shown already or
            // no hidden objects are counted.
            if (!TutorialType.HiddenObjectGoal.IsShown() && board.NumHiddenObjects(false) > 0) {
                tutorialsList.Add(TutorialType.HiddenObjectGoal);
            } else if (!TutorialType.SpecialHiddenObjectGoal.IsShown ()) {
                // The special variant needs an uncollected hidden object whose type is not
                // Regular.
                if(board.HiddenObjects.Any(ho => !ho.Collected && ho.Type != HiddenObjectType.Regular)) {
                    tutorialsList.Add (TutorialType.SpecialHiddenObjectGoal);
                }
            }
			if (!TutorialType.DesertGoal.IsShown () && board.HaveDesert (false) && gameScreen.Goals.ContainsKey(GameScreen.GoalType.Desert)) {
				tutorialsList.Add (TutorialType.DesertGoal);
			}
			// Any goal whose key counts as a marble goal qualifies; TutorialMarbleGoal later picks
			// the first such goal.
			if (!TutorialType.MarbleGoal.IsShown () && gameScreen.Goals.Any (g => g.Key.IsMarbleGoal()))
				tutorialsList.Add (TutorialType.MarbleGoal);
			if (!TutorialType.LightingGoal.IsShown () && gameScreen.Goals.ContainsKey(GameScreen.GoalType.Lightning)) {
				tutorialsList.Add (TutorialType.LightingGoal);
			}
			if (!TutorialType.Carpet.IsShown () && gameScreen.Board.HasCarpetGoal ()) {
				tutorialsList.Add (TutorialType.Carpet);
			}
			if (!TutorialType.DecorativeItemOnBoard.IsShown () && gameScreen.Board.HasDecorativeItems (false)) {
				tutorialsList.Add (TutorialType.DecorativeItemOnBoard);
			}
			if (!TutorialType.DecorativeLiteItemOnBoard.IsShown () && gameScreen.Board.HasDecorativeLiteItems (false)) {
				tutorialsList.Add (TutorialType.DecorativeLiteItemOnBoard);
			}
			if (!TutorialType.TicketManiaOnBoard.IsShown () && gameScreen.Board.HasTicketManiaItems (false)) {
				tutorialsList.Add (TutorialType.TicketManiaOnBoard);
			}
			// Mid-game checks are appended last, so a feature present at the start is explained in
			// this same run; some types, such as the decorative items, can be added twice and are
			// collapsed later by Distinct.
			AddMidGameTutorials(tutorialsList);
			// With nothing to show, IsComplete becomes true at once and no task is queued, so
			// callers waiting on it do not stall.
			if (tutorialsList == null || tutorialsList.Count == 0) {
				IsComplete = true;
				return;
			}
			IsComplete = false;
			// The task runs on the frame's task list; the tutorials appear later, once
			// ShowLevelTutorialsTask finds the board idle.
			frame.Tasks.Add(ShowLevelTutorialsTask(tutorialsList));
		}

        /// <summary>
        /// Rechecks only the mid-game conditions, for features that show up during play; the same
        /// not-shown rules keep each type to one showing.
        /// </summary>
        public void ShowMidGameTutorialsIfRequired()
        {
            var tutorialsList = new List<TutorialType>();
            AddMidGameTutorials(tutorialsList);
            // IsComplete is set before the task is added, so a caller that polls it right after
            // this call sees false while tutorials are pending.
            if (tutorialsList.Count > 0) {
                IsComplete = false;
                frame.Tasks.Add(ShowLevelTutorialsTask(tutorialsList));
            } else {
                IsComplete = true;
            }
        }

        /// <summary>
        /// Appends, never clears: callers pass in their own list, and ShowIfRequired passes one
        /// that already holds the start-of-level types.
        /// </summary>
        private void AddMidGameTutorials(List<TutorialType> tutorials)
        {
			if (!TutorialType.Walls.IsShown () && board.HaveBaffleWalls(true)) {
				tutorials.Add (TutorialType.Walls);
			}

			if (!TutorialType.BreakableWalls.IsShown () && board.HaveBreakableWalls(true)) {
				tutorials.Add (TutorialType.BreakableWalls);
			}
				
			// A turn bomb counts only if GetTurnsLeft with these arguments is above zero.
			if (!TutorialType.TurnBomb.IsShown () && board.GetTurnsLeft (false, true) > 0) {
				tutorials.Add (TutorialType.TurnBomb);
			}
			IntVector2 lt;
			bool verticalMove;
			// The move found here is thrown away; only its existence matters, and
			// TutorialFlashAndPaper searches for it again when it runs.
			if (!TutorialType.FlashAndPaper.IsShown() && board.FindFlashAndPaperMove(out lt, out verticalMove)) {
				tutorials.Add(TutorialType.FlashAndPaper);
			}
			if (!TutorialType.Drop.IsShown() && board.HaveCornerstonesOnBoard(true)) {
				tutorials.Add(TutorialType.Drop);
			}
			if (!TutorialType.MatchAround.IsShown() && board.NumMatchArounds(true) > 0) {
				tutorials.Add(TutorialType.MatchAround);
			}
			// The trash goal tutorial needs trash on the board and a trash goal in the screen's
			// goal types.
			if (!TutorialType.DestroyTrashGoal.IsShown () && board.HaveTrash (false)) {
				if (gameScreen.GoalTypes.Any (g => g == GameScreen.GoalType.Trash)) {
					tutorials.Add (TutorialType.DestroyTrashGoal);
				}
			}
			// Queued only after the board reports a walker hit, while a walker goal is active and
			// at least one walker on some path has not arrived yet.
			if (!TutorialType.WalkerWasHit.IsShown () && board.WalkerWasHit && gameScreen.GoalTypes.Contains (GameScreen.GoalType.Walker)) {
				if (board.Paths.Any (p => p.Walkers.Any (w => !w.HasArrived))) {
					tutorials.Add (TutorialType.WalkerWasHit);
				}
			}
			// These three checks repeat ones in ShowIfRequired; when both run in one call the type
			// lands in the list twice and ShowLevelTutorialsTask shows it once.
			if (!TutorialType.DecorativeItemOnBoard.IsShown () && gameScreen.Board.HasDecorativeItems (false)) {
				tutorials.Add (TutorialType.DecorativeItemOnBoard);
			}
			if (!TutorialType.DecorativeLiteItemOnBoard.IsShown () && gameScreen.Board.HasDecorativeLiteItems (false)) {
				tutorials.Add (TutorialType.DecorativeLiteItemOnBoard);
			}
			if (!TutorialType.TicketManiaOnBoard.IsShown () && gameScreen.Board.HasTicketManiaItems (false)) {
				tutorials.Add (TutorialType.TicketManiaOnBoard);
			}
			// Both locks and keys must be on the board; TutorialLockAndKey then shows two scenes,
			// one for each.
			if (!TutorialType.LockAndKey.IsShown () && board.HaveLocks(true) && board.HaveKeys(true)) {
				tutorials.Add (TutorialType.LockAndKey);
			}
			if (!TutorialType.CoveredTiles.IsShown () && board.HaveArmouredTiles (true)) {
				tutorials.Add (TutorialType.CoveredTiles);
			}

			// Chain tutorial is held back on early levels of the Milk city: it is skipped there
			// when the level identity is known and its index is below 7.
			if (!TutorialType.Chain.IsShown ()) {
				// Example: City Milk with index 5 gives no chain tutorial; index 7, another city,
				// or a null identity lets the chain check run.
				if (gameScreen.City != City.Milk || gameScreen.LevelIdentity == null || gameScreen.LevelIdentity.Index >= 7) {
					if (board.HaveChain (true)) {
						tutorials.Add (TutorialType.Chain);
					}
				}
			}

			if (!TutorialType.Stickers.IsShown () && board.HaveObstacles (true)) {
				tutorials.Add (TutorialType.Stickers);
			}
			if (!TutorialType.RegeneratingSticker.IsShown () && board.HaveEvilStickers(true)) {
				tutorials.Add (TutorialType.RegeneratingSticker);
			}
			if (!TutorialType.ColorBlocker.IsShown () && board.HaveBlockerBombs (true)) {
				tutorials.Add (TutorialType.ColorBlocker);
			}
            if (!TutorialType.IceBomb.IsShown() && board.HaveFreezeBomb(true)) {
                tutorials.Add(TutorialType.IceBomb);
            }
			if (!TutorialType.Trash.IsShown () && board.HaveTrash (true)) {
				tutorials.Add (TutorialType.Trash);
			}
			if (!TutorialType.IceCubes.IsShown () && board.HaveIceCubes (true, true)) {
				tutorials.Add (TutorialType.IceCubes);
			}
			if (!TutorialType.WalkerGoal.IsShown () && gameScreen.Goals.ContainsKey(GameScreen.GoalType.Walker) && board.HasWalkerPaths(true)) {
				tutorials.Add (TutorialType.WalkerGoal);
			}
			if (!TutorialType.BakingMoldGoal.IsShown () && gameScreen.Board.NumBakingMolds (true) > 0) {
				tutorials.Add (TutorialType.BakingMoldGoal);
			}
			if (!TutorialType.Generator.IsShown () && gameScreen.Board.HasGenerators (true)) {
				tutorials.Add (TutorialType.Generator);
			}
			if (!TutorialType.Conveyor.IsShown ()) {
				// A conveyor qualifies only when its cell is not locked by a longboard, so a level
				// whose conveyors are all locked gets no conveyor tutorial.
				if (board.Conveyors.Any (conveyor => !conveyor.Cell.isLockedByLongboard)) {
					tutorials.Add (TutorialType.Conveyor);
				}
			}
			if (!TutorialType.WrappedCandy.IsShown ()) {
				// Same rule for wrapped candies: at least one must sit in a cell not locked by a
				// longboard.
				if (board.WrappedCandies.Any (candy => !candy.Item.cell.isLockedByLongboard)) {
					tutorials.Add (TutorialType.WrappedCandy);
				}
			}
			if (!TutorialType.KiteGenerator.IsShown ()) {
				// Same rule for kite generators, checked through the generator item's cell.
				if (board.KiteGenerators.Any (kiteGenerator => !kiteGenerator.Item.cell.isLockedByLongboard)) {
					tutorials.Add (TutorialType.KiteGenerator);
				}
			}
        }

		/// <summary>
		/// Converts a board cell to a point in frame space: the board's cell centre is multiplied
		/// by the matrix that maps board.Frame space into frame's space, so the point follows any
		/// scale or offset of the board widget.
		/// </summary>
		private Vector2 BoardCellPos(IntVector2 pos)
		{
			// Once the board or its frame is gone the transform cannot be computed, so a cached
			// point or the world centre is returned instead of throwing.
			if (board == null || board.Frame == null) {
				Vector2 pos2;
				if (boardPosCache.TryGetValue (pos, out pos2)) {
					return pos2;
				} else {
                    // Centre of the world widget: half of its size.
                    return The.World.Size / 2;
				}
			}
			return board.Frame.CalcTransitionToSpaceOf(frame) * ((board.CellCenter (pos)));
		}

		private Vector2 BoardCellPos(int x, int y)
		{
			return BoardCellPos(new IntVector2(x, y));
		}

		/// <summary>
		/// Takes fractional cell coordinates, scaled by Board.CellSize, so it can mark cell edges
		/// and corners; (3, 3.5) is the middle of the right edge of cell (2, 3). Unlike
		/// BoardCellPos it has no null guard.
		/// </summary>
		private Vector2 BoardCellFloatPos(float x, float y)
		{
			return board.Frame.CalcTransitionToSpaceOf(frame) * (new Vector2(x, y) * Board.CellSize);
		}

		/// <summary>
		/// Short builder for cell coordinates, used to keep the long tutorial cell lists readable.
		/// </summary>
		private IntVector2 IV2(int x, int y)
		{
			return new IntVector2(x, y);
		}

		/// <summary>
		/// Averages the frame-space centres of the given cells; for the pair (3, 2) and (3, 3) it
		/// yields the midpoint between them, where the swap finger is pointed. With no cells it
		/// returns zero rather than dividing by zero.
		/// </summary>
		private Vector2 GetCellsCenter(params IntVector2[] coords)
		{
			var gc = Vector2.Zero;
			foreach (var c in coords) {
				gc += BoardCellPos(c);
			}
			if (coords.Length > 0) {
				gc /= coords.Length;
			}
			return gc;
		}

		/// <summary>
		/// Maps cells to frame-space centres in the given order; tutorials turn the result into
		/// their cell mask arrays.
		/// </summary>
		private List<Vector2> CellCoordsList(params IntVector2[] coords)
		{
			var result = new List<Vector2>();
			foreach (var c in coords) {
				result.Add(BoardCellPos(c));
			}
			return result;
		}

		/// <summary>
		/// Size of one cell as it appears in frame space, taken as the offset from cell (0, 0) to
		/// cell (1, 1), so board scaling is included; if CellSize maps to 80 frame units the result
		/// is (80, 80).
		/// </summary>
		private Vector2 CalcCellSize()
		{
			return BoardCellPos(1, 1) - BoardCellPos(0, 0);
		}

		/// <summary>
		/// Sets a highlight timer of 2000 on the item in each given cell; GetCellSafe lets cells
		/// outside the board or without items be passed without error.
		/// </summary>
		private void HighlightItems(params IntVector2[] coords)
		{
			foreach (var coord in coords) {
				var cell = board.GetCellSafe(coord.X, coord.Y);
				if (cell != null && cell.Item != null) {
					cell.Item.matchHighlightTimer = 2000;
				}
			}
		}

		/// <summary>
		/// Clears the highlight timer on every item on the board, not only those highlighted
		/// before; release callbacks call it after each guided move.
		/// </summary>
		private void UnhighlightAllItems()
		{
			for (int x = 0; x < board.Width; x++) {
				for (int y = 0; y < board.Height; y++) {
					var cell = board.GetCell(x, y);
					if (cell != null && cell.Item != null) {
						cell.Item.matchHighlightTimer = 0;
					}
				}
			}
		}

		/// <summary>
		/// Yields every coordinate column by column: x in the outer loop, y in the inner loop, so
		/// (0,0), (0,1)… come before (1,0).
		/// </summary>
		private IEnumerable<IntVector2> EnumerateBoardCoords()
		{
			for (int x = 0; x < board.Width; x++) {
				for (int y = 0; y < board.Height; y++) {
					yield return new IntVector2(x, y);
				}
			}
		}

		/// <summary>
		/// Plays the queued tutorials one at a time and sets IsComplete true when the list is done.
		/// A running test bot skips all of them without marking any as shown.
		/// </summary>
		private IEnumerator<object> ShowLevelTutorialsTask(List<TutorialType> tutorials)
		{
			if (Testing.Bot.Running) {
				IsComplete = true;
			}else{
				// Distinct removes repeated types so a feature queued by both the start-of-level
				// and mid-game checks is shown once.
				foreach (var tutorialType in tutorials.Distinct()) {
					// Checked again at run time because time passes between queueing and showing,
					// and an earlier tutorial in this list may have marked this type.
					if (!tutorialType.IsShown ()) {
						// Waits until no turn is being processed, the game screen is the top
						// dialog, the game is not paused and the field is static; a scene opened
						// over falling marbles or another dialog would point at the wrong cells.
						while (board.processingTurn
						|| !(Dialog.GetTopDialog () is GameScreen)
						|| gameScreen.IsPaused()
							|| !board.IsFieldStatic ()) {
							yield return null;
						}
						// Marked as shown before the coroutine runs, so an interrupted scene is
						// not queued again next time.
						tutorialType.SetAsShown ();
						// The task runs the returned coroutine to its end before the loop moves
						// on; a type without a coroutine yields null and is skipped.
						yield return InvokeTutorial(tutorialType);
					}
				}
				
				IsComplete = true;
			}
		}

		/// <summary>
		/// Maps each tutorial type to its coroutine; every returned enumerator is created but does
		/// not run until the task steps it.
		/// </summary>
		private IEnumerator<object> InvokeTutorial(TutorialType tutorialType)
		{
			switch (tutorialType) {
			case TutorialType.MakeMatches:
				return TutorialMakeMatches();
			case TutorialType.ReachScore:
				return TutorialReachScore();
			case TutorialType.FourMarblesBonus:
				return TutorialFourMarblesBonus();
			case TutorialType.FiveMarblesBonus:
				return TutorialFiveMarblesBonus();
			case TutorialType.ResourceMarble:
				return TutorialResourceMarble();
			case TutorialType.CoveredTiles:
				return TutorialCoveredTiles();
			case TutorialType.Dolphins:
				return TutorialDolphins();
			case TutorialType.Stickers:
				return TutorialStickers();
			case TutorialType.Drop:
				return TutorialDrop();
			case TutorialType.TurnBomb:
				return TutorialTurnBomb();
			case TutorialType.ColorBlocker:
				return TutorialColorBlocker();
			case TutorialType.Walls:
				return TutorialWalls();
			case TutorialType.RegeneratingSticker:
				return TutorialEvilStickers();
			case TutorialType.FlashAndPaper:
				return TutorialFlashAndPaper();
			case TutorialType.IceCubes:
				return TutorialIceCubes();
			case TutorialType.BreakableWalls:
				return TutorialBreakableWalls();
			case TutorialType.IceBomb:
				return TutorialIceBomb();
			case TutorialType.BreakIceCubes:
				return TutorialBreakIceCubes();
			case TutorialType.ExplodeLineBombs:
				return TutorialExplodeLineBombs();
			case TutorialType.ExplodeAreaBombs:
				return TutorialExplodeAreaBombs();
			case TutorialType.MatchAround:
				return TutorialMatchAround();
			case TutorialType.Tornado:
				return TutorialTornado();
			case TutorialType.Chain:
				return TutorialChain();
			case TutorialType.Trash:
				return TutorialTrash();
			case TutorialType.GameScreenGoals:
				return TutorialGoals();
			case TutorialType.GameScreenMoves:
				return TutorialMoves();
			case TutorialType.GameScreenTime:
				return TutorialTime();
			case TutorialType.IntroMakeMatches:
				return TutorialIntroMakeMatches();
			case TutorialType.IntroFourMarblesBonus:
				return TutorialIntroFourMarblesBonus();
			case TutorialType.IntroFiveMarblesBonus:
				return TutorialIntroFiveMarblesBonus();
			case TutorialType.IntroTwoLines:
				return TutorialIntroTwoLines();
			case TutorialType.IntroTwoBombs:
				return TutorialIntroTwoBombs();
			case TutorialType.IntroLineAndBomb:
				return TutorialIntroLineAndBomb();
			case TutorialType.IntroLightning:
				return TutorialIntroLightning();
			case TutorialType.IntroOneLine:
				return TutorialIntroOneLine();
			case TutorialType.IntroStickers:
				return TutorialIntroStickers();
			case TutorialType.DestroyTrashGoal:
				return TutorialDestroyTrashGoal();
            case TutorialType.HiddenObjectGoal:
                return TutorialHiddenObjectGoal();
            case TutorialType.SpecialHiddenObjectGoal:
                return TutorialSpecialHiddenObjectGoal();
			case TutorialType.MarbleGoal:
				return TutorialMarbleGoal();
			case TutorialType.DesertGoal:
				return TutorialDesertGoal();
			case TutorialType.BlockerBombGoal:
				return TutorialBlockerBombGoal();
			case TutorialType.LightingGoal:
				return TutorialLightingGoal();
			case TutorialType.LockAndKey:
				return TutorialLockAndKey();
			case TutorialType.IntroBonuses:
				return TutorialIntroBonuses();
			case TutorialType.IntroLineBomb:
				return TutorialIntroLineBomb();
			case TutorialType.IntroAreaBombLShape:
				return TutorialIntroAreaBombLShape();
			case TutorialType.IntroAreaBombTShape:
				return TutorialIntroAreaBombTShape();
			case TutorialType.IntroResourceMarble:
				return TutorialIntroResourceMarble();
			case TutorialType.Gravity:
				return TutorialGravity();
			case TutorialType.SurpriseRewardIngame:
				return TutorialSurpriseReward();
			case TutorialType.IntroLightningAndBomb:
				return TutorialIntroLightningAndBomb();
			case TutorialType.WalkerGoal:
				return TutorialWalkerGoal();
			case TutorialType.WalkerWasHit:
				return TutorialWalkerWasHit();
			case TutorialType.BakingMoldGoal:
				return TutorialBakingMoldGoal();
			case TutorialType.Carpet:
				return TutorialCarpet();
			case TutorialType.Generator:
				return TutorialGenerator();
			case TutorialType.DecorativeItemOnBoard:
				return TutorialDecorativeItem();
			case TutorialType.DecorativeLiteItemOnBoard:
				return TutorialDecorativeLiteItem();
			case TutorialType.TicketManiaOnBoard:
				return TutorialTicketManiaItem();
			case TutorialType.Conveyor:
				return TutorialConveyor();
			case TutorialType.WrappedCandy:
				return TutorialWrappedCandy();
			case TutorialType.KiteGenerator:
				return TutorialKiteGenerator();
			// Types without a case return null, which ShowLevelTutorialsTask treats as nothing to
			// run.
			default:
				return null;
			}
		}

        /// <summary>
        /// Shows one tutorial scene and waits until it closes, saving and then restoring the shared
        /// state it changes: IsComplete, match tips, the intro options button and the menu button
        /// group. A ReleaseCallback in info means the scene waits for the board's tutorial
        /// condition.
        /// </summary>
        public IEnumerator<object> ShowTutorialScene(TutorialInfo info, TutorialType? type = null, SamSkin? skin = null)
		{
			// The old value is restored at the end, so a scene shown inside ShowLevelTutorialsTask
			// does not mark the whole run complete early.
			var lastIsComplete = IsComplete;
			IsComplete = false;
			// Match tips are turned off for the whole scene so the board's own hints do not
			// compete with the tutorial's highlighted cells.
			board.SuppressMatchTips = true;
			// Intro scenes disable the options button and force the highlight to refresh every
			// frame.
			if (info.Intro)
			{
				gameScreen.SetIntroOptionsButtonAvailability(false);
				info.UpdateHighlightEveryFrame = true;
			}
			TutorialScene tutorialScene = null;
            // The skin is passed through to the game screen; the city picks the scene's look.
            tutorialScene = gameScreen.ShowTutorialScene(info, gameScreen.City, skin);
            // With the new game screen UI, the scene's Fade widget plays the matching animation.
            if (The.Config.UseNewGameScreenUI)
            {
                (tutorialScene.Dialog.Root[@"Fade"] as Widget).RunAnimation("NewUI", "UIupdate");
            }
			// Hides the in-game menu button group while the scene is open; it is shown again after
			// the loop.
			frame.FindWidget("InGameMenu").FindWidget("BtnMenuGroup").RunAnimation("Hide");
		    // Scenes with a release callback are closed by the board instead of by tapping: the
		    // board calls TutorialConditionDone when the guided move is done.
		    if (info.ReleaseCallback != null)
			{
				board.TutorialConditionDone = delegate
				{
					// The handler removes itself first, so it can fire only once and a later board
					// condition cannot close a scene that no longer exists.
					board.TutorialConditionDone = null;
					tutorialScene.Close(false);
				};
			}
			// Waits frame by frame until the scene is closed by a tap, by the board condition or
			// by the check below.
			while (!tutorialScene.Closed)
			{
				// If the board or its frame goes away while the scene is open, the release
				// callback is run here and the scene is closed, so board changes made for the
				// tutorial are paired with their undo.
				if (board == null || board.Frame == null)
				{
					info.ReleaseCallback?.Invoke(tutorialScene);
					tutorialScene.Close(false);
					break;
				}
				yield return 0;
			}
			// Restoring runs after every way out of the loop, so the menu buttons always come back
			// once this coroutine ends normally.
			frame.FindWidget("InGameMenu").FindWidget("BtnMenuGroup").RunAnimation("Show");
			if (info.Intro)
			{
				gameScreen.SetIntroOptionsButtonAvailability(true);
			}
			IsComplete = lastIsComplete;
			board.SuppressMatchTips = false;
			yield break;
		}

		/// <summary>
		/// Points an arrow and a circle at the ice goal icon and states how many ice cubes are
		/// still needed: the extra goal count minus cubes already broken, for example 30 − 12 = 18.
		/// </summary>
		private IEnumerator<object> TutorialBreakIceCubes()
		{
			var goalsValue = gameScreen.GetExtraGoalCount (GameScreen.GoalType.Ice);
			// The goal widget is looked up with the indexer, which relies on ShowIfRequired having
			// checked that an ice goal exists.
			var iceWidget = gameScreen.Goals [GameScreen.GoalType.Ice].FindWidget ("Ico");
			// The target is recomputed every frame from the icon, so the arrow follows the icon if
			// the goal panel moves.
			var info = new TutorialInfo {
				Text = "[9772]Break {0} of ice cubes.".Localize(goalsValue - board.IceCubesBroken),
				Accent = TutorialAccent.Circle,
				CircleAccentRadius = 75f,
				SamAnimation = SamAnimation.Welcome,
				CloseMode = TutorialCloseMode.TapAnywhere,
				Highlight = TutorialHighlight.Arrow,
				ForcePlacement = TutorialPlacement.Bottom,
				UpdateHighlightEveryFrame = true,
				CalcTargetPoints = () => new Vector2 [] {
					iceWidget.CalcPositionInSpaceOf(frame),
				}
			};
			yield return ShowTutorialScene(info);
		}

		/// <summary>
		/// Same layout as the ice goal tutorial for the trash goal; the number passed in is the
		/// trash goal minus trash already destroyed.
		/// </summary>
		private IEnumerator<object> TutorialDestroyTrashGoal()
		{
			var goalsValue = gameScreen.GetExtraGoalCount(GameScreen.GoalType.Trash);
			var iceWidget = gameScreen.Goals [GameScreen.GoalType.Trash].FindWidget ("Ico");
			var info = new TutorialInfo {
				Text = "[12639]You need to destroy this amount of paper to reach the goal.".Localize(goalsValue - board.TrashDestroyed),
				Accent = TutorialAccent.Circle,
				SamAnimation = SamAnimation.Welcome,
				CloseMode = TutorialCloseMode.TapAnywhere,
				Highlight = TutorialHighlight.Arrow,
				UpdateHighlightEveryFrame = true,
				CircleAccentRadius = 75f,
				ForcePlacement = TutorialPlacement.Bottom,
				CalcTargetPoints = () => new Vector2 [] {
					iceWidget.CalcPositionInSpaceOf(frame),
				}
			};
			yield return ShowTutorialScene(info);
		}

		/// <summary>
		/// Area bomb goal: remaining count is the goal minus area bombs already exploded, shown
		/// next to the goal icon.
		/// </summary>
		private IEnumerator<object> TutorialExplodeAreaBombs()
		{			
			var goalsValue = gameScreen.GetExtraGoalCount(GameScreen.GoalType.AreaBomb);
			var iceWidget = gameScreen.Goals [GameScreen.GoalType.AreaBomb].FindWidget ("Ico");
			var info = new TutorialInfo {
				Text = "[9773]Explode area bombs {0}".Localize(goalsValue - board.ExplodedAreaBombs),
				Accent = TutorialAccent.Circle,
				CircleAccentRadius = 75f,
				SamAnimation = SamAnimation.Welcome,
				CloseMode = TutorialCloseMode.TapAnywhere,
				Highlight = TutorialHighlight.Arrow,
				ForcePlacement = TutorialPlacement.Bottom,
				UpdateHighlightEveryFrame = true,
				CalcTargetPoints = () => new Vector2 [] {
					iceWidget.CalcPositionInSpaceOf(frame),
				}
			};
			yield return ShowTutorialScene(info);
		}

		/// <summary>
		/// Line bomb goal: remaining count is the goal minus line bombs already exploded.
		/// </summary>
		private IEnumerator<object> TutorialExplodeLineBombs()
		{
			var goalsValue = gameScreen.GetExtraGoalCount (GameScreen.GoalType.LineBomb);
			var iceWidget = gameScreen.Goals [GameScreen.GoalType.LineBomb].FindWidget ("Ico");
			var info = new TutorialInfo {
				Text = "[9774]Explode line bombs {0}".Localize(goalsValue - board.ExplodedLineBombs),
				Accent = TutorialAccent.Circle,
				CircleAccentRadius = 75f,
				SamAnimation = SamAnimation.Welcome,
				CloseMode = TutorialCloseMode.TapAnywhere,
				Highlight = TutorialHighlight.Arrow,
				ForcePlacement = TutorialPlacement.Bottom,
				UpdateHighlightEveryFrame = true,
				CalcTargetPoints = () => new Vector2 [] {
					iceWidget.CalcPositionInSpaceOf(frame),
				}
			};
			yield return ShowTutorialScene(info);
		}

		/// <summary>
		/// Guided first swap: the board is told about the two swap cells (3, 2) and (3, 3), and the
		/// items that form the match after the swap are highlighted. Swapping (3, 3) into (3, 2)
		/// lines it up with (1, 2) and (2, 2).
		/// </summary>
		private IEnumerator<object> TutorialMakeMatches()
		{
			// Paired with UnsqeezePlay in the release callback, which runs when the board reports
			// the swap or when the board goes away.
			board.SqeezePlayToCells(IV2(3, 2), IV2(3, 3));
			HighlightItems(IV2(1, 2), IV2(2, 2), IV2(3, 3));
			// ManualNonBlocking with a release callback means the scene waits for the board to
			// report the move instead of closing on a tap.
			var info = new TutorialInfo {
				Text = "[97]Make matches by swapping adjacent marbles.",
				Highlight = TutorialHighlight.FingerDown,
				SamAnimation = SamAnimation.Welcome,
				Accent = TutorialAccent.Cell,
				CalcCellSize = CalcCellSize,
				CloseMode = TutorialCloseMode.ManualNonBlocking,
				CalcCellMask = () => CellCoordsList(
					IV2(1, 2),
					IV2(2, 2),
					IV2(3, 2),
					IV2(3, 3)
				).ToArray (),
				CalcTargetPoint = () => GetCellsCenter(
					IV2(3, 2),
					IV2(3, 3)
				),
				ReleaseCallback = delegate(TutorialScene _) {
					board.UnsqeezePlay();
					UnhighlightAllItems();
				}
			};
			yield return ShowTutorialScene(info);
		}

		/// <summary>
		/// Intro scene for bonus marbles around the swap (2, 2)–(2, 3); the mask covers the swap
		/// cells and the three items that end up matched.
		/// </summary>
		private IEnumerator<object> TutorialIntroBonuses()
		{
			LockingFrame lockingFrame;
			// With compact tutorials on, a LockingFrame is created on the world and disposed after
			// a short pause before the scene opens; otherwise there is no pause.
			if (The.Config.CompactTutorialsEnabled) {
				lockingFrame = new LockingFrame (The.World, "TutorialIntroBonuses", 667);
			} else
				lockingFrame = null;
			board.SqeezePlayToCells(IV2(2, 2), IV2(2, 3));
			HighlightItems(IV2(2, 3), IV2(1, 2), IV2(3, 2));
			var info = new TutorialInfo();
			info.Accent = TutorialAccent.Cell;
			info.Intro = true;
			info.Text = "[17474]Match the bonus marbles for the fast reaching the score!";
			info.Highlight = TutorialHighlight.FingerUp;
			info.SamAnimation = SamAnimation.Welcome;
			info.ForcePlacement = TutorialPlacement.Auto;
			info.PositionMode = PositionMode.Bottom;
			info.CalcTargetPoint = () => GetCellsCenter(
				IV2(2, 2),
				IV2(2, 3));
			info.CalcCellSize = CalcCellSize;
			info.CalcCellMask = () => CellCoordsList(
				IV2(2, 3),
				IV2(1, 2),
				IV2(2, 2),
				IV2(3, 2)).ToArray();
			
			info.ReleaseCallback = delegate(TutorialScene _) {
				board.UnsqeezePlay();
				UnhighlightAllItems();
			};
			// Yields 0.3f to the task before disposing the locking frame, so it stays in place for
			// that wait.
			if (lockingFrame != null) {
		
				yield return 0.3f;
				lockingFrame.Dispose ();
			}
			yield return ShowTutorialScene(info);
		}

		/// <summary>
		/// Intro version of the first swap, on the pair (1, 1)–(1, 2); swapping them puts (1, 1)'s
		/// item in line with (0, 1) and (2, 1).
		/// </summary>
		private IEnumerator<object> TutorialIntroMakeMatches()
		{
			
			board.SqeezePlayToCells(IV2(1, 1), IV2(1, 2));
			HighlightItems(IV2(0, 1), IV2(1, 2), IV2(2, 1));
			var info = new TutorialInfo {
				Accent = TutorialAccent.Cell,
				Intro = true,
				SamAnimation = SamAnimation.Welcome,
				Text = "[17481]Make matches by swapping adjacent marbles.",
				Highlight = TutorialHighlight.FingerUp,
				ForcePlacement = TutorialPlacement.Auto,
				PositionMode = PositionMode.Bottom,
				CalcTargetPoint = () => GetCellsCenter(
					IV2(1, 1),
					IV2(1, 2)),
				CalcCellSize = CalcCellSize,
				CalcCellMask = () => CellCoordsList(
					IV2(0, 1),
					IV2(1, 2),
					IV2(1, 1),
					IV2(2, 1)).ToArray(),
				ReleaseCallback = delegate(TutorialScene _) {
					board.UnsqeezePlay();
					UnhighlightAllItems();
				}
			};
			yield return ShowTutorialScene(info);
		}

		/// <summary>
		/// Waits until the player has made at least three turns before pointing at the score goal,
		/// so it does not overlap the first guided moves.
		/// </summary>
		private IEnumerator<object> TutorialReachScore()
		{
			while (!(board.TurnsMade >= 3)) {
				yield return null;
			}
			// First() throws if the screen has no score goal, so this type must only be queued for
			// score levels.
			var scoreWidget = gameScreen.Goals.Where(g => g.Key == GameScreen.GoalType.Score).First().Value;
			var info = new TutorialInfo {
				Accent = TutorialAccent.Circle,
				CloseMode = TutorialCloseMode.TapAnywhere,
				Intro = true,
				SamAnimation = SamAnimation.Welcome,
				Text = "[23555]This is your score goal. It shows your remaining score to clear!",
				Highlight = TutorialHighlight.Arrow,
				CalcTargetPoint = () => scoreWidget.CalcCenterInSpaceOf(frame),
			};
			yield return ShowTutorialScene(info);
		}

		/// <summary>
		/// Guided four-in-a-row swap: after swapping (3, 3) into (3, 2), it joins (1, 2), (2, 2)
		/// and (4, 2) to make four in a row.
		/// </summary>
		private IEnumerator<object> TutorialFourMarblesBonus()
		{
			board.SqeezePlayToCells(IV2(3, 2), IV2(3, 3));
			HighlightItems(IV2(1, 2), IV2(2, 2), IV2(3, 3), IV2(4, 2));
			var info = new TutorialInfo {
				Text = "[99]Swap these marbles to create a power up! Activate it!",
				Highlight = TutorialHighlight.FingerDown,
				SamAnimation = SamAnimation.Welcome,
				Accent = TutorialAccent.Cell,
				CalcCellSize = CalcCellSize,
				CloseMode = TutorialCloseMode.ManualNonBlocking,
				CalcCellMask = () => CellCoordsList(
					IV2(1, 2),
					IV2(2, 2),
					IV2(3, 2),
					IV2(3, 3),
					IV2(4, 2)).ToArray(),
				CalcTargetPoint = () => GetCellsCenter(
					IV2(3, 2),
					IV2(3, 3)),
				ReleaseCallback = delegate(TutorialScene _) {
					board.UnsqeezePlay();
					UnhighlightAllItems();
				}
			};
			yield return ShowTutorialScene(info);
		}
        /// <summary>
        /// Waits for the surprise reward item to appear on the board, then masks its single cell.
        /// SqeezePlayToCells is called with no cells and paired with UnsqeezePlay in the release
        /// callback.
        /// </summary>
        private IEnumerator<object> TutorialSurpriseReward()
        {
            board.SqeezePlayToCells();
            // Waits frame by frame; if the item never appears the coroutine never reaches the
            // scene.
            while (board.SurpriseRewardItem == null) {
                yield return null;
            }
            // The cell is read once; the mask and placement use this position even if the item
            // moves later.
            var coord = board.SurpriseRewardItem.cell.Position;
            // The text box goes to the top for cells in rows above 4 and to the bottom otherwise;
            // for example row 6 → Top, row 3 → Bottom.
            var info = new TutorialInfo {
                Accent = TutorialAccent.Cell,
                ForcePlacement = coord.Y > 4 ? TutorialPlacement.Top : TutorialPlacement.Bottom,
                CloseMode = TutorialCloseMode.TapAnywhere,
                SamAnimation = SamAnimation.Welcome,
                Text = "[18105]Unwrap the Surprise by matching marbles around!" +
                    "You have to win with a single try to claim it!",
                CalcCellSize = CalcCellSize,
                CalcCellMask = () => CellCoordsList(coord).ToArray(),
                ReleaseCallback = delegate(TutorialScene _)
                {
                    board.UnsqeezePlay();
                    UnhighlightAllItems();
                }
            };
            yield return ShowTutorialScene(info);
        }
		/// <summary>
		/// Both branches use the same cells, (4, 3)–(4, 4) swapped to line up with (3, 4), (5, 4)
		/// and (6, 4); they differ only in the order the swap pair is passed and the mask order.
		/// </summary>
		private IEnumerator<object> TutorialIntroFourMarblesBonus()
		{
			// ForceInputSource routes the scene's input to the game screen root in both branches.
			if (The.Config.NewFTUETutorials) {
				board.SqeezePlayToCells (IV2 (4, 4), IV2 (4, 3));
				HighlightItems (IV2 (3, 4), IV2 (4, 3), IV2 (5, 4), IV2 (6, 4));
				var info = new TutorialInfo {
					Accent = TutorialAccent.Cell,
					CloseMode = TutorialCloseMode.ManualNonBlocking,
					ForceInputSource = gameScreen.Root,
					SamAnimation = SamAnimation.Welcome,
					Intro = true,
					Text = "[17484]Swap these marbles to create a power up! Activate it!",
					Highlight = TutorialHighlight.FingerDown,
					ForcePlacement = TutorialPlacement.Auto,
					PositionMode = PositionMode.Bottom,
					CalcTargetPoint = () => GetCellsCenter (
						IV2 (4, 4),
						IV2 (4, 3)),
					CalcCellSize = CalcCellSize,
					CalcCellMask = () => CellCoordsList (
						IV2 (3, 4),
						IV2 (4, 4),
						IV2 (4, 3),
						IV2 (5, 4),
						IV2 (6, 4)).ToArray (),
					ReleaseCallback = delegate (TutorialScene _) {
						board.UnsqeezePlay ();
						UnhighlightAllItems ();
					}
				};
				yield return ShowTutorialScene (info);
			}

			else {
				
				board.SqeezePlayToCells (IV2 (4, 3), IV2 (4, 4));
				HighlightItems (IV2 (3, 4), IV2 (4, 3), IV2 (5, 4), IV2 (6, 4));
				var info = new TutorialInfo {
					Accent = TutorialAccent.Cell,
					CloseMode = TutorialCloseMode.ManualNonBlocking,
					ForceInputSource = gameScreen.Root,
					SamAnimation = SamAnimation.Welcome,
					Intro = true,
					Text = "[17484]Swap these marbles to create a power up! Activate it!",
					Highlight = TutorialHighlight.FingerDown,
					ForcePlacement = TutorialPlacement.Auto,
					PositionMode = PositionMode.Bottom,
					CalcTargetPoint = () => GetCellsCenter (
						IV2 (4, 3),
						IV2 (4, 4)),
					CalcCellSize = CalcCellSize,
					CalcCellMask = () => CellCoordsList (
						IV2 (3, 4),
						IV2 (4, 3),
						IV2 (5, 4),
						IV2 (6, 4),
						IV2 (4, 4)).ToArray (),
					ReleaseCallback = delegate (TutorialScene _) {
						board.UnsqeezePlay ();
						UnhighlightAllItems ();
					}
				};
				yield return ShowTutorialScene (info);
			}
		}

		/// <summary>
		/// Intro for matching a line bomb: swap (4, 4) with (4, 5) so it joins (3, 5) and (5, 5).
		/// </summary>
		private IEnumerator<object> TutorialIntroLineBomb()
		{
			board.SqeezePlayToCells(IV2(4, 4), IV2(4, 5));
			HighlightItems(IV2(3, 5), IV2(4, 5), IV2(5, 5));
			var info = new TutorialInfo {
				Accent = TutorialAccent.Cell,
				CloseMode = TutorialCloseMode.ManualNonBlocking,
				ForceInputSource = gameScreen.Root,
				SamAnimation = SamAnimation.Welcome,
				Intro = true,
				Text = "[17475]Match Line Crush to unleash its power",
				Highlight = TutorialHighlight.FingerDown,
				ForcePlacement = TutorialPlacement.Auto,
				PositionMode = PositionMode.Bottom,
				CalcTargetPoint = () => GetCellsCenter(
					IV2(4, 4),
					IV2(4, 5)),
				CalcCellSize = CalcCellSize,
				CalcCellMask = () => CellCoordsList(
					IV2(3, 5),
					IV2(4, 5),
					IV2(5, 5),
					IV2(4, 4)).ToArray(),
				ReleaseCallback = delegate(TutorialScene _) {
					board.UnsqeezePlay();
					UnhighlightAllItems();
				}
			};
			yield return ShowTutorialScene(info);
		}

		/// <summary>
		/// Five-in-a-row scene on the same row as the four-marble one, with (5, 2) added to the
		/// mask; unlike the others it changes no board state before showing, yet its release
		/// callback still calls UnsqeezePlay.
		/// </summary>
		private IEnumerator<object> TutorialFiveMarblesBonus()
		{
			var info = new TutorialInfo {
				Text = "[11913]Intro Lightning text",
				Highlight = TutorialHighlight.FingerDown,
				SamAnimation = SamAnimation.Welcome,
				Accent = TutorialAccent.Cell,
				CalcCellSize = CalcCellSize,
				CloseMode = TutorialCloseMode.ManualNonBlocking,
				CalcCellMask = () => CellCoordsList(
					IV2(1, 2),
					IV2(2, 2),
					IV2(3, 2),
					IV2(3, 3),
					IV2(4, 2),
					IV2(5, 2)
				).ToArray (),
				CalcTargetPoint = () => GetCellsCenter(
					IV2(3, 2),
					IV2(3, 3)
				),
				ReleaseCallback = delegate(TutorialScene _) {
					board.UnsqeezePlay();
					UnhighlightAllItems();
				}
			};
			yield return ShowTutorialScene(info);
		}

		/// <summary>
		/// Intro five-in-a-row: swapping (4, 3) with (4, 4) completes a line with (2, 4), (3, 4),
		/// (5, 4) and (6, 4). The two branches differ only in the order of highlighted and masked
		/// cells.
		/// </summary>
		private IEnumerator<object> TutorialIntroFiveMarblesBonus()
		{
			if (The.Config.NewFTUETutorials) {
				board.SqeezePlayToCells (IV2 (4, 3), IV2 (4, 4));
				HighlightItems (
					IV2 (2, 4),
					IV2 (3, 4),
					IV2 (4, 3),
					IV2 (5, 4),
					IV2 (6, 4)
				);
				var info = new TutorialInfo {
					Accent = TutorialAccent.Cell,
					SamAnimation = SamAnimation.Welcome,
					Intro = true,
					Text = "[17486]Intro Lightning text",
					Highlight = TutorialHighlight.FingerDown,
					PositionMode = PositionMode.Bottom,
					ForcePlacement = TutorialPlacement.Auto,
					CalcTargetPoint = () => GetCellsCenter (
						IV2 (4, 3),
						IV2 (4, 4)
					),
					CalcCellSize = CalcCellSize,
					CalcCellMask = () => CellCoordsList (
						IV2 (2, 4),
						IV2 (3, 4),
						IV2 (4, 4),
						IV2 (4, 3),
						IV2 (5, 4),
						IV2 (6, 4)
					).ToArray (),
					ReleaseCallback = delegate (TutorialScene _) {
						board.UnsqeezePlay ();
						UnhighlightAllItems ();
					}
				};
				yield return ShowTutorialScene (info);
			} else {
				board.SqeezePlayToCells (IV2 (4, 3), IV2 (4, 4));
				HighlightItems (
					IV2 (3, 4),
					IV2 (4, 3),
					IV2 (5, 4),
					IV2 (6, 4),
					IV2 (2, 4)
				);
				var info = new TutorialInfo {
					Accent = TutorialAccent.Cell,
					SamAnimation = SamAnimation.Welcome,
					Intro = true,
					Text = "[17486]Intro Lightning text",
					Highlight = TutorialHighlight.FingerDown,
					PositionMode = PositionMode.Bottom,
					ForcePlacement = TutorialPlacement.Auto,
					CalcTargetPoint = () => GetCellsCenter (
						IV2 (4, 3),
						IV2 (4, 4)
					),
					CalcCellSize = CalcCellSize,
					CalcCellMask = () => CellCoordsList (
						IV2 (3, 4),
						IV2 (4, 3),
						IV2 (5, 4),
						IV2 (6, 4),
						IV2 (2, 4),
						IV2 (4, 4)
					).ToArray (),
					ReleaseCallback = delegate (TutorialScene _) {
						board.UnsqeezePlay ();
						UnhighlightAllItems ();
					}
				};
				yield return ShowTutorialScene (info);
			}
		}

		/// <summary>
		/// Intro for a line bonus in a column: swap (4, 6) with (4, 5), matching with (4, 7) and
		/// (4, 8); the text box is forced to the top.
		/// </summary>
		private IEnumerator<object> TutorialIntroOneLine()
		{
			board.SqeezePlayToCells(IV2(4, 6), IV2(4, 5));
			HighlightItems(IV2(4, 5), IV2(4, 7), IV2(4, 8));
			var info = new TutorialInfo {
				Accent = TutorialAccent.Cell,
				Intro = true,
				ForcePlacement = TutorialPlacement.Top,
				Text = "[11909] Intro One Line Bonus Text",
				Highlight = TutorialHighlight.FingerDown,
				CalcTargetPoint = () => GetCellsCenter(
					IV2(4, 6),
					IV2(4, 5)),
				CalcCellSize = CalcCellSize,
				CalcCellMask = () => CellCoordsList(
					IV2(4, 6),
					IV2(4, 5),
					IV2(4, 7),
					IV2(4, 8)).ToArray(),
				ReleaseCallback = delegate(TutorialScene _) {
					board.UnsqeezePlay();
					UnhighlightAllItems();
				}
			};
			yield return ShowTutorialScene(info);
		}

		/// <summary>
		/// Intro for the L-shaped bomb match; the new-flow branch swaps (3, 2)–(4, 2) with a finger
		/// pointing left, the other branch swaps (7, 0)–(7, 1) with a finger pointing down. Both
		/// mask the swap cells and the four items that form the L.
		/// </summary>
		private IEnumerator<object> TutorialIntroAreaBombLShape()
		{
			if (The.Config.NewFTUETutorials) {
				board.SqeezePlayToCells (IV2 (3, 2), IV2 (4, 2));
				HighlightItems (IV2 (1, 2), IV2 (2, 2), IV2 (4, 2), IV2 (3, 3), IV2 (3, 4));
				var info = new TutorialInfo {
					Accent = TutorialAccent.Cell,
					Intro = true,
					ForcePlacement = TutorialPlacement.Auto,
					PositionMode = PositionMode.Bottom,
					Text = "[17476]Match 5 gummies at L-shape to create Bomb bonus",
					Highlight = TutorialHighlight.FingerLeft,
					SamAnimation = SamAnimation.Welcome,
					CalcTargetPoint = () => GetCellsCenter (IV2 (3, 2), IV2 (4, 2)),
					CalcCellSize = CalcCellSize,
					CalcCellMask = () => CellCoordsList (
						IV2 (1, 2),
						IV2 (2, 2),
						IV2 (3, 2),
						IV2 (4, 2),
						IV2 (3, 3),
						IV2 (3, 4)
					).ToArray (),
					ReleaseCallback = delegate (TutorialScene _) {
						board.UnsqeezePlay ();
						UnhighlightAllItems ();
					}
				};
				// Input on the board frame is restricted for the duration of the scene and lifted
				// after it, so the board takes no other input meanwhile; both calls are in the
				// same coroutine, so they stay paired when the scene closes normally.
				board.Frame.Input.RestrictScope ();
				yield return ShowTutorialScene (info);
				board.Frame.Input.DerestrictScope ();
			} else {
				board.SqeezePlayToCells (IV2 (7, 0), IV2 (7, 1));
				HighlightItems (IV2 (7, 0), IV2 (7, 2), IV2 (7, 3), IV2 (6, 1), IV2 (5, 1));
				var info = new TutorialInfo {
					Accent = TutorialAccent.Cell,
					Intro = true,
					ForcePlacement = TutorialPlacement.Auto,
					PositionMode = PositionMode.Bottom,
					Text = "[17476]Match 5 gummies at L-shape to create Bomb bonus",
					Highlight = TutorialHighlight.FingerDown,
					SamAnimation = SamAnimation.Welcome,
					CalcTargetPoint = () => GetCellsCenter (IV2 (7, 0), IV2 (7, 1)),
					CalcCellSize = CalcCellSize,
					CalcCellMask = () => CellCoordsList (
						IV2 (7, 0),
						IV2 (7, 1),
						IV2 (7, 2),
						IV2 (7, 3),
						IV2 (6, 1),
						IV2 (5, 1)
					).ToArray (),
					ReleaseCallback = delegate (TutorialScene _) {
						board.UnsqeezePlay ();
						UnhighlightAllItems ();
					}
				};
				board.Frame.Input.RestrictScope ();
				yield return ShowTutorialScene (info);
				board.Frame.Input.DerestrictScope ();
			}

		}

		/// <summary>
		/// Intro for the T-shaped bomb match with the same input restriction as the L-shape; the
		/// branches use different cell groups and finger directions.
		/// </summary>
		private IEnumerator<object> TutorialIntroAreaBombTShape()
		{
			if (The.Config.NewFTUETutorials) {
				board.SqeezePlayToCells (IV2 (5, 6), IV2 (6, 6));
				HighlightItems (IV2 (6, 5), IV2 (6, 7), IV2 (5, 6), IV2 (7, 6), IV2 (8, 6));
				var info = new TutorialInfo {
					Accent = TutorialAccent.Cell,
					Intro = true,
					ForcePlacement = TutorialPlacement.Auto,
					PositionMode = PositionMode.Top,
					Text = "[17477]Match 5 gummies at T-shape to create Bomb bonus",
					Highlight = TutorialHighlight.FingerRight,
					SamAnimation = SamAnimation.Welcome,
					CalcTargetPoint = () => GetCellsCenter (IV2 (5, 6), IV2 (6, 6)),
					CalcCellSize = CalcCellSize,
					CalcCellMask = () => CellCoordsList (
						IV2 (6, 5),
						IV2 (6, 7),
						IV2 (5, 6),
						IV2 (6, 6),
						IV2 (7, 6),
						IV2 (8, 6)
					).ToArray (),
					ReleaseCallback = delegate (TutorialScene _) {
						board.UnsqeezePlay ();
						UnhighlightAllItems ();
					}
				};
				board.Frame.Input.RestrictScope ();
				yield return ShowTutorialScene (info);
				board.Frame.Input.DerestrictScope ();
			} else {
				// The old-flow finger points up but is rotated by 90 through
				// CalcHighlightRotationAngle to match a sideways swap between (2, 6) and (3, 6).
				board.SqeezePlayToCells (IV2 (2, 6), IV2 (3, 6));
				HighlightItems (IV2 (0, 6), IV2 (1, 6), IV2 (3, 6), IV2 (2, 5), IV2 (2, 7));
				var info = new TutorialInfo {
					Accent = TutorialAccent.Cell,
					Intro = true,
					ForcePlacement = TutorialPlacement.Auto,
					PositionMode = PositionMode.Top,
					Text = "[17477]Match 5 gummies at T-shape to create Bomb bonus",
					Highlight = TutorialHighlight.FingerUp,
					SamAnimation = SamAnimation.Welcome,
					CalcTargetPoint = () => GetCellsCenter (IV2 (2, 6), IV2 (3, 6)),
					CalcHighlightRotationAngle = () => 90,
					CalcCellSize = CalcCellSize,
					CalcCellMask = () => CellCoordsList (
						IV2 (0, 6),
						IV2 (1, 6),
						IV2 (2, 6),
						IV2 (3, 6),
						IV2 (2, 5),
						IV2 (2, 7)
					).ToArray (),
					ReleaseCallback = delegate (TutorialScene _) {
						board.UnsqeezePlay ();
						UnhighlightAllItems ();
					}
				};
				board.Frame.Input.RestrictScope ();
				yield return ShowTutorialScene (info);
				board.Frame.Input.DerestrictScope ();
			}
		}

		/// <summary>
		/// Intro for combining two line bonuses on (4, 5) and (4, 4); only these two cells are
		/// masked and highlighted.
		/// </summary>
		private IEnumerator<object> TutorialIntroTwoLines()
		{
			// Swapping is disabled on (4, 5) while the scene is open and re-enabled in the release
			// callback.
			board.Cells[4, 5].allowToSwap = false;
			board.SqeezePlayToCells(new IntVector2[] {
				IV2(4, 5),
				IV2(4, 4)
			});
			HighlightItems(new IntVector2[] {
				IV2(4, 5),
				IV2(4, 4)
			});
			var info = new TutorialInfo {
				Accent = TutorialAccent.Cell,
				Intro = true,
				Text = "[11910]Intro Two Lines Text",
				Highlight = TutorialHighlight.FingerDown,
				CalcTargetPoint = () => GetCellsCenter(new IntVector2[] {
					IV2(4, 5),
					IV2(4, 4)
				}),
				CalcCellSize = CalcCellSize,
				CalcCellMask = () => CellCoordsList(new IntVector2[] {
					IV2(4, 5),
					IV2(4, 4)
				}).ToArray(),
				ReleaseCallback = delegate(TutorialScene _) {
					// Re-enabled before UnsqeezePlay so the cell is playable again as soon as the
					// guided move ends.
					board.Cells[4, 5].allowToSwap = true;
					board.UnsqeezePlay();
					UnhighlightAllItems();
				}
			};
			yield return ShowTutorialScene(info);
		}

		/// <summary>
		/// Same two cells and flow as the two-lines intro, but without the swap lock on (4, 5).
		/// </summary>
		private IEnumerator<object> TutorialIntroTwoBombs()
		{
			board.SqeezePlayToCells(new IntVector2[] {
				IV2(4, 5),
				IV2(4, 4)
			});
			HighlightItems(new IntVector2[] {
				IV2(4, 5),
				IV2(4, 4)
			});
			var info = new TutorialInfo {
				Accent = TutorialAccent.Cell,
				Intro = true,
				Text = "[11911]Intro Two Bombs Text",
				Highlight = TutorialHighlight.FingerDown,
				CalcTargetPoint = () => GetCellsCenter(new IntVector2[] {
					IV2(4, 5),
					IV2(4, 4)
				}),
				CalcCellSize = CalcCellSize,
				CalcCellMask = () => CellCoordsList(new IntVector2[] {
					IV2(4, 5),
					IV2(4, 4)
				}).ToArray(),
				ReleaseCallback = delegate(TutorialScene _) {
					board.UnsqeezePlay();
					UnhighlightAllItems();
				}
			};
			yield return ShowTutorialScene(info);
		}

		/// <summary>
		/// Intro for combining a line bonus and a bomb on (4, 1)–(4, 2); the type argument is
		/// passed to ShowTutorialScene along with the info.
		/// </summary>
		private IEnumerator<object> TutorialIntroLineAndBomb()
		{
			board.SqeezePlayToCells (IV2 (4, 1), IV2 (4, 2));
			HighlightItems (IV2 (4, 1), IV2 (4, 2));
			var info = new TutorialInfo {
				Accent = TutorialAccent.Cell,
				Intro = true,
				Text = "[17487]Intro Line And Bombs Text",
				Highlight = TutorialHighlight.FingerDown,
				SamAnimation = SamAnimation.Welcome,
				ForcePlacement = TutorialPlacement.Auto,
				PositionMode = PositionMode.Bottom,
				CalcTargetPoint = () => GetCellsCenter (
					IV2 (4, 1),
					IV2 (4, 2)),
				CalcCellSize = CalcCellSize,
				CalcCellMask = () => CellCoordsList (
					IV2 (4, 1),
					IV2 (4, 2)).ToArray (),
				ReleaseCallback = delegate (TutorialScene _) {
					board.UnsqeezePlay ();
					UnhighlightAllItems ();
				}
			};
			yield return ShowTutorialScene (info, TutorialType.IntroLineAndBomb);
		}

		/// <summary>
		/// Horizontal pair (0, 8)–(1, 8): the up-finger is rotated by 90 and mirrored on x by a
		/// scale of (-1, 1) so it points along the row toward the other cell.
		/// </summary>
		private IEnumerator<object> TutorialIntroLightningAndBomb()
		{
			board.SqeezePlayToCells (IV2 (0, 8), IV2 (1, 8));
			HighlightItems (IV2 (0, 8), IV2 (1, 8));
			var info = new TutorialInfo {
				Accent = TutorialAccent.Cell,
				Intro = true,
				Text = "[18423]Intro Lightning And Bomb Text",
				Highlight = TutorialHighlight.FingerUp,
				ForcePlacement = TutorialPlacement.Auto,
				PositionMode = PositionMode.Top,
				CalcHighlightRotationAngle = () => 90,
				CalcHighlightScale = () => new Vector2(-1, 1),
				SamAnimation = SamAnimation.Welcome,
				CalcTargetPoint = () => GetCellsCenter (IV2 (0, 8), IV2 (1, 8)),
				CalcCellSize = CalcCellSize,
				CalcCellMask = () => CellCoordsList (IV2 (0, 8), IV2 (1, 8)).ToArray (),
				ReleaseCallback = delegate (TutorialScene _) {
					board.UnsqeezePlay ();
					UnhighlightAllItems ();
				}
			};
			yield return ShowTutorialScene (info, TutorialType.IntroLineAndBomb);
		}

		/// <summary>
		/// Intro lightning swap between (4, 3) and (4, 4), with just those two cells masked and
		/// highlighted.
		/// </summary>
		private IEnumerator<object> TutorialIntroLightning()
		{
			board.SqeezePlayToCells(IV2(4, 3), IV2(4, 4));
			HighlightItems(IV2(4, 3), IV2(4, 4));
			var info = new TutorialInfo {
				Accent = TutorialAccent.Cell,
				Intro = true,
				Text = "[100]Get a lightning power up by making a line of 5 marbles! Activate it!",
				Highlight = TutorialHighlight.FingerUp,
				SamAnimation = SamAnimation.Welcome,
				PositionMode = PositionMode.Bottom,
				ForcePlacement = TutorialPlacement.Auto,
				CalcTargetPoint = () => GetCellsCenter(
					IV2(4, 3),
					IV2(4, 4)),
				CalcCellSize = CalcCellSize,
				CalcCellMask = () => CellCoordsList(
					IV2(4, 3),
					IV2(4, 4)).ToArray(),
				ReleaseCallback = delegate(TutorialScene _) {
					board.UnsqeezePlay();
					UnhighlightAllItems();
				}
			};
			yield return ShowTutorialScene(info);
		}

		/// <summary>
		/// Intro for resource marbles: swapping (4, 2) into (4, 1) lines it up with (3, 1) and (5,
		/// 1); input is restricted around the scene as in the bomb intros.
		/// </summary>
		private IEnumerator<object> TutorialIntroResourceMarble()
		{
			board.SqeezePlayToCells(IV2(4, 1), IV2(4, 2));
			HighlightItems(IV2(4, 2), IV2(3, 1), IV2(5, 1));
			var info = new TutorialInfo {
				Accent = TutorialAccent.Cell,
				Intro = true,
				Text = "[17478]Match 3 bricks to collect them",
				Highlight = TutorialHighlight.FingerUp,
				SamAnimation = SamAnimation.Welcome,
				ForcePlacement = TutorialPlacement.Auto,
				PositionMode = PositionMode.Bottom,
				CalcTargetPoint = () => GetCellsCenter(IV2(4, 1), IV2(4, 2)),
				CalcCellSize = CalcCellSize,
				CalcCellMask = () => CellCoordsList(
					IV2(4, 1),
					IV2(4, 2),
					IV2(3, 1),
					IV2(5, 1)).ToArray(),
				ReleaseCallback = delegate(TutorialScene _) {
					board.UnsqeezePlay();
					UnhighlightAllItems();
				}
			};
			board.Frame.Input.RestrictScope();
			yield return ShowTutorialScene(info);
			board.Frame.Input.DerestrictScope();
		}

		/// <summary>
		/// Masks every valid cell whose gravity marker is visible; the mask callback reruns each
		/// time it is asked, so it follows the current board.
		/// </summary>
		private IEnumerator<object> TutorialGravity()
		{
			var info = new TutorialInfo {
				Text = "[17794]Look here! The Gravity is changed at this level. Animation will show you the way!",
				Accent = TutorialAccent.Cell,
				SamAnimation = SamAnimation.Welcome,
				CalcCellSize = CalcCellSize,
				CloseMode = TutorialCloseMode.TapAnywhere,
				PositionMode = PositionMode.Bottom,
				CalcCellMask = () => board.SpecificCells(cell => board.IsValidCell(cell.Position) && cell.GravityVisible).Select(cell => BoardCellPos(cell.Position)).ToArray()
			};
			yield return ShowTutorialScene(info, TutorialType.Gravity);
		}

		/// <summary>
		/// Masks every valid cell holding a resource item; there is no target point, so only the
		/// cells are marked.
		/// </summary>
		private IEnumerator<object> TutorialResourceMarble()
		{
			var info = new TutorialInfo {
				Text = "[101]Create match with this marble to get building materials.",
				Accent = TutorialAccent.Cell,
				SamAnimation = SamAnimation.Welcome,
				CloseMode = TutorialCloseMode.TapAnywhere,
				CalcCellSize = CalcCellSize,
				PositionMode = PositionMode.Bottom,
				CalcCellMask = () => board.SpecificCells(cell => board.IsValidCell(cell.Position) && cell.Item != null && cell.Item.kind.IsResource()).Select(cell => BoardCellPos(cell.Position)).ToArray()
			};
			yield return ShowTutorialScene(info);
		}

		/// <summary>
		/// Masks armoured tiles not locked by a longboard; the cell set is taken once here and
		/// mapped to frame space when the mask is built.
		/// </summary>
		private IEnumerator<object> TutorialCoveredTiles()
		{
			var cellPositions = board.SpecificCells(cell => cell.armour > 0 && ! cell.isLockedByLongboard);
			var info = new TutorialInfo {
				Text = "[103]You have a new goal for the next level: clear those tiles to win.",
				CalcCellSize = CalcCellSize,
				CalcCellMask = () => cellPositions.Select(c => BoardCellPos(c.Position.X, c.Position.Y)).ToArray(),
				ForcePlacement = TutorialPlacement.Auto,
				Accent = TutorialAccent.Cell,
				SamAnimation = SamAnimation.Welcome,
				CloseMode = TutorialCloseMode.TapAnywhere,
				Intro = true
			};
			yield return ShowTutorialScene(info);
		}

		/// <summary>
		/// Finds cornerstone items once, not locked by a longboard, and uses that fixed array both
		/// to highlight them and as the mask.
		/// </summary>
		private IEnumerator<object> TutorialDolphins()
		{
			var cellBoardPositions = board.SpecificCells(cell => cell.Item != null && !cell.isLockedByLongboard && cell.Item.kind == ItemKind.Cornerstone).Select(c => c.Position).ToArray();
			var info = new TutorialInfo {
				Text = "[108]Drop the fishes like this one down to feed the dolphin.",
				Accent = TutorialAccent.Cell,
				CalcCellMask = () => CellCoordsList(cellBoardPositions).ToArray(),
				ReleaseCallback = delegate {
					// The release callback only clears highlights, since this scene does not call
					// SqeezePlayToCells.
					UnhighlightAllItems();
				},
				CalcCellSize = CalcCellSize,
				CloseMode = TutorialCloseMode.TapAnywhere
			};
			HighlightItems(cellBoardPositions);
			yield return ShowTutorialScene(info);
		}

		/// <summary>
		/// Masks valid obstacle cells; the intro flag also disables the options button and forces
		/// per-frame highlight refresh in ShowTutorialScene.
		/// </summary>
		private IEnumerator<object> TutorialStickers() 
		{
			var info = new TutorialInfo {
				Text = "[17491]Sticker prevents marbles from falling down. Make a match around the Sticker to remove it.",
				CalcCellSize = CalcCellSize,
				Intro = true,
				Accent = TutorialAccent.Cell,
				CloseMode = TutorialCloseMode.TapAnywhere,
				ForcePlacement = TutorialPlacement.Auto,
				PositionMode = PositionMode.Top,
				SamAnimation = SamAnimation.Welcome,
				CalcCellMask = () => board.SpecificCells(cell => board.IsValidCell(cell.Position) && cell.IsObstacle).
					Select(cell => BoardCellPos(cell.Position)).ToArray()
			};
			yield return ShowTutorialScene (info);
		}

		/// <summary>
		/// Same cells as TutorialStickers, with no finger or arrow highlight and default placement.
		/// </summary>
		private IEnumerator<object> TutorialIntroStickers() 
		{
			var info = new TutorialInfo {
				Accent = TutorialAccent.Cell,
				CloseMode = TutorialCloseMode.TapAnywhere,
				Intro = true,
				Text = "[17485]Sticker prevents marbles from falling down. Make a match around the Sticker to remove it.",
				Highlight = TutorialHighlight.None,
				SamAnimation = SamAnimation.Welcome,
				CalcCellSize = CalcCellSize,
				CalcCellMask = () => board.SpecificCells(cell => board.IsValidCell(cell.Position) && cell.IsObstacle).Select(cell => BoardCellPos(cell.Position)).ToArray()
			};
			yield return ShowTutorialScene (info);
		}

		/// <summary>
		/// Masks all cornerstone cells not locked by a longboard and points at the one closest to
		/// column 4; with compact tutorials on, no arrow is drawn.
		/// </summary>
		private IEnumerator<object> TutorialDrop()
		{
			var info = new TutorialInfo {
				Text = "[17489]Lets collect few souvenirs from our journey!. " +
					"Make matches below them to drop souvenirs out from the board.",
				CalcCellSize = CalcCellSize,
				CalcCellMask = () => board.EnumerateCellsWithItems().
					Where(cell => !cell.isLockedByLongboard && cell.Item.kind == ItemKind.Cornerstone).
					Select(cell => BoardCellPos(cell.Position)).ToArray(),
                CalcTargetPoint = () => {
                    // Starts invalid so the first cornerstone found is always taken.
                    var nearest = Board.InvalidCell;
                    foreach (var i in EnumerateBoardCoords()) {
                        var cell = board.GetCell(i);
                        if (cell != null && cell.Item != null && cell.Item.kind == ItemKind.Cornerstone) {
                            // Only a strictly smaller distance replaces the choice, so on a tie
                            // the lower column wins, since columns are scanned in order: x = 2 and
                            // x = 6 are both 2 away from 4, and x = 2 stays.
                            if (!board.IsValidCell(nearest) || System.Math.Abs(i.X - 4) < System.Math.Abs(nearest.X - 4)) {
                                nearest = i;
                            }
                        }
                    }
                    // When no cornerstone is found, nearest stays InvalidCell and that value goes
                    // to BoardCellPos.
                    return BoardCellPos(nearest);
                },
                Highlight = The.Config.CompactTutorialsEnabled ? TutorialHighlight.None : TutorialHighlight.Arrow,
				Accent = TutorialAccent.Cell,
				ForcePlacement = TutorialPlacement.Auto,
				PositionMode = PositionMode.Bottom,
				CloseMode = TutorialCloseMode.TapAnywhere,
				SamAnimation = SamAnimation.Welcome,
				Intro = true
			};
			yield return ShowTutorialScene(info);
		}

		/// <summary>
		/// Masks all match-around cells not locked by a longboard and aims the arrow at the centre
		/// of the big item closest to row 4.
		/// </summary>
		private IEnumerator<object> TutorialMatchAround()
		{
			var cells = board.SpecificCells (cell => cell.IsMatchAround && !cell.isLockedByLongboard);
		
            var nearest = Board.InvalidCell;
		    foreach (var cell in cells)
		    {
                // Picks by row distance from 4; on a tie the first cell in the order SpecificCells
                // returns is kept.
                if (!board.IsValidCell (nearest) || System.Math.Abs (cell.Position.Y - 4) < System.Math.Abs (nearest.Y - 4)) {
                    nearest = cell.Position;
                }
			}
			// The cast gives null for any other item type; the next lines read CellMin and CellMax
			// from it.
			var item = (board.GetCell(nearest).MatchAroundItem as MatchAroundItem);
			// Centre in board space is (CellMin + CellMax + 1) × CellSize / 2; for CellMin (2, 3)
			// and CellMax (3, 4) that is (6, 8) × half a cell = (3, 4) cells, the middle of the
			// 2×2 block.
			Vector2 maCenter = (Vector2)(item.CellMin + item.CellMax + IntVector2.One);
			maCenter *= Board.CellSize * 0.5f;
			var info = new TutorialInfo {
				Text = "[10444]Match 3 gummies or more around big gummy to unwrap it.",
				Accent = TutorialAccent.Cell,
				SamAnimation = SamAnimation.Welcome,
				CloseMode = TutorialCloseMode.TapAnywhere,
				PositionMode = PositionMode.Bottom,
				Highlight = TutorialHighlight.Arrow,
				CalcCellSize = CalcCellSize,
				CalcCellMask = () => cells.Select(cell => BoardCellPos(cell.Position)).ToArray(),
				CalcTargetPoint = () => board.Frame.CalcTransitionToSpaceOf(frame) * maCenter
			};
			yield return ShowTutorialScene(info);
		}

		/// <summary>
		/// Masks every item with a positive turn counter in a cell not locked by a longboard; the
		/// query runs each time the mask is built.
		/// </summary>
		private IEnumerator<object> TutorialTurnBomb()
		{
			var info = new TutorialInfo {
				Text = "[114]This marble is a bomb. Make a match with it before turn counter reache zero!",
				Accent = TutorialAccent.Cell,
				SamAnimation = SamAnimation.Welcome,
				CloseMode = TutorialCloseMode.TapAnywhere,
				CalcCellSize = CalcCellSize,
				PositionMode = PositionMode.Bottom,
				CalcCellMask = () => board.EnumerateCellsWithItems().
					Where(cell => !cell.isLockedByLongboard && cell.Item.turnsLeft > 0).
					Select(c => BoardCellPos(c.Position.X, c.Position.Y)).ToArray()
			};
			yield return ShowTutorialScene(info);
		}

		/// <summary>
		/// cells is a deferred LINQ query, so the mask re-reads the board each time, while the
		/// arrow target is fixed once here as the blocker closest to row 4.
		/// </summary>
		private IEnumerator<object> TutorialColorBlocker()
		{
			var cells =  board.EnumerateCellsWithItems().
				Where(cell => !cell.isLockedByLongboard && cell.Item.kind == ItemKind.BlockerBomb);
			var target = Board.InvalidCell;
			foreach (var cell in cells) {
				// Strict comparison keeps the first blocker found on ties in row distance.
				if (!board.IsValidCell (target) || System.Math.Abs (cell.Position.Y - 4) < System.Math.Abs (target.Y - 4)) {
					target = cell.Position;
				}
			}
			var info = new TutorialInfo {
				Text = "[1030]Color Blocker is the gummy you have to fill with other gummies of the same color. It explodes when fully charged.",
				Accent = TutorialAccent.Cell,
				SamAnimation = SamAnimation.Welcome,
				CloseMode = TutorialCloseMode.TapAnywhere,
				Highlight = TutorialHighlight.Arrow,
				PositionMode = PositionMode.Bottom,
				CalcCellSize = CalcCellSize,
				CalcCellMask = () => cells.Select(c => BoardCellPos(c.Position)).ToArray(),
				CalcTargetPoint = () => BoardCellPos(target)
			};
			yield return ShowTutorialScene(info);
		}

		/// <summary>
		/// Builds markers for walls from every cell: the middle of a right or bottom wall and any
		/// corner where two walls of the cell meet. Cell (2, 3) with a wall on its right gives a
		/// marker at (3, 3.5) cells.
		/// </summary>
		private IEnumerator<object> TutorialWalls()
		{
			var info = new TutorialInfo {
				Text = "[1854]Walls block gummies and guard them from all boosters.",
				Accent = TutorialAccent.Cell,
				SamAnimation = SamAnimation.Welcome,
				CloseMode = TutorialCloseMode.TapAnywhere,
				CalcCellSize = CalcCellSize,
				PositionMode = PositionMode.Bottom,
				CalcCellMask = () => {
					List<Vector2> wallMarkers = new List<Vector2>();
						
					for (var i = 0; i < board.Width; i++) {
						for (var j = 0; j < board.Height; j++) {
							var ij = new IntVector2(i, j);
							// Right and bottom edges only; left and top walls are picked up as the
							// right or bottom wall of the neighbouring cell, so shared walls are
							// not marked twice.
							if (board.IsWallOnRight(ij, Board.WallDetectionMode.Default)) {
								wallMarkers.Add(BoardCellFloatPos(i + 1, j + 0.5f));
							}
							
							if (board.IsWallBelow (ij, Board.WallDetectionMode.Default)) {
								wallMarkers.Add(BoardCellFloatPos(i + 0.5f, j + 1));
							}
							
							// Corner markers need two walls of the same cell to meet; a lone left
							// or top wall adds no marker of its own here.
							if (board.IsWallOnLeft(ij, Board.WallDetectionMode.Default) && board.IsWallAbove(ij, Board.WallDetectionMode.Default)) {
								wallMarkers.Add(BoardCellFloatPos(i, j));
							}
							
							if(board.IsWallOnLeft(ij, Board.WallDetectionMode.Default) && board.IsWallBelow(ij, Board.WallDetectionMode.Default)) {
								wallMarkers.Add(BoardCellFloatPos(i, j + 1));
							}
							
							if(board.IsWallOnRight(ij, Board.WallDetectionMode.Default) && board.IsWallAbove(ij, Board.WallDetectionMode.Default)) {
								wallMarkers.Add(BoardCellFloatPos(i + 1, j));
							}
							
							if(board.IsWallOnRight(ij, Board.WallDetectionMode.Default) && board.IsWallBelow(ij, Board.WallDetectionMode.Default)) {
								wallMarkers.Add(BoardCellFloatPos(i + 1, j + 1));
							}
						}
					}
					
					return wallMarkers.ToArray();
				}
			};
			yield return ShowTutorialScene(info);
		}

		/// <summary>
		/// Same edge and corner scan as TutorialWalls, but run while the board's default wall
		/// detection is switched to breakable walls only.
		/// </summary>
		private IEnumerator<object> TutorialBreakableWalls()
		{
			var info = new TutorialInfo {
				Text = "[6864]You can break these walls making matches in adjacent cells or using boosts.",
				Accent = TutorialAccent.Cell,
				SamAnimation = SamAnimation.Welcome,
				CloseMode = TutorialCloseMode.TapAnywhere,
				CalcCellSize = CalcCellSize,
				PositionMode = PositionMode.Bottom,
				CalcCellMask = () => {
					var wallMarkers = new List<Vector2>();
					// The previous mode is saved because the mask callback can run every frame and
					// must leave the board as it found it.
					var prevWallsMode = board.DefaultWallDetection;
					board.DefaultWallDetection = Board.WallDetectionMode.OnlyBreakable;
					try {
						for (var i = 0; i < board.Width; i++) {
							for (var j = 0; j < board.Height; j++) {
								var ij = new IntVector2(i, j);
								if (board.IsWallOnRight(ij, Board.WallDetectionMode.Default)) {
									wallMarkers.Add(BoardCellFloatPos(i + 1, j + 0.5f));
								}
								
								if (board.IsWallBelow (ij, Board.WallDetectionMode.Default)) {
									wallMarkers.Add(BoardCellFloatPos(i + 0.5f, j + 1));
								}
								
								if (board.IsWallOnLeft(ij, Board.WallDetectionMode.Default) && board.IsWallAbove(ij, Board.WallDetectionMode.Default)) {
									wallMarkers.Add(BoardCellFloatPos(i, j));
								}
								
								if(board.IsWallOnLeft(ij, Board.WallDetectionMode.Default) && board.IsWallBelow(ij, Board.WallDetectionMode.Default)) {
									wallMarkers.Add(BoardCellFloatPos(i, j + 1));
								}
								
								if(board.IsWallOnRight(ij, Board.WallDetectionMode.Default) && board.IsWallAbove(ij, Board.WallDetectionMode.Default)) {
									wallMarkers.Add(BoardCellFloatPos(i + 1, j));
								}
								
								if(board.IsWallOnRight(ij, Board.WallDetectionMode.Default) && board.IsWallBelow(ij, Board.WallDetectionMode.Default)) {
									wallMarkers.Add(BoardCellFloatPos(i + 1, j + 1));
								}
							}
						}
					} finally {
						// Restored in finally, so an exception in a wall query cannot leave the
						// board's wall detection in breakable-only mode.
						board.DefaultWallDetection = prevWallsMode;
					}

					return wallMarkers.ToArray();
				}
			};
			yield return ShowTutorialScene(info);
		}

		/// <summary>
		/// Masks regenerating sticker cells not locked by a longboard; the list is rebuilt each
		/// time the mask is built.
		/// </summary>
		private IEnumerator<object> TutorialEvilStickers()
		{
			var info = new TutorialInfo {
				Text = "[1855]These stickers able to regenerate if you do not clear them fast.",
				Accent = TutorialAccent.Cell,
				SamAnimation = SamAnimation.Welcome,
				CloseMode = TutorialCloseMode.TapAnywhere,
				PositionMode = PositionMode.Bottom,
				CalcCellSize = CalcCellSize,
				CalcCellMask = () => board.SpecificCells(cell => !cell.isLockedByLongboard && cell.IsRegeneratingSticker).
					Select(c => BoardCellPos(c.Position)).ToArray()
			};
			yield return ShowTutorialScene(info);
		}

		/// <summary>
		/// Searches the board again for a move that slides paper onto a lightning item, highlights
		/// its two cells and clears all highlights after the scene.
		/// </summary>
		private IEnumerator<object> TutorialFlashAndPaper()
		{
			IntVector2 leftTop;
			bool verticalMove;
			// If the move is gone by now, the coroutine ends at once; the type was already marked
			// as shown by the calling task.
			if (!board.FindFlashAndPaperMove(out leftTop, out verticalMove)) {
				yield break;
			}
			// The second cell is derived from the flag: verticalMove adds one to x, otherwise one
			// is added to y; leftTop (2, 5) gives (3, 5) or (2, 6).
			var rightBottom = verticalMove ? leftTop + new IntVector2(1, 0) : leftTop + new IntVector2(0, 1);
			HighlightItems(leftTop, rightBottom);
			var info = new TutorialInfo {
				Text = "[2965]Slide a paper to Lightning Strike to remove all of the papers.",
				Accent = TutorialAccent.Cell,
				SamAnimation = SamAnimation.Welcome,
				CloseMode = TutorialCloseMode.TapAnywhere,
				CalcCellSize = CalcCellSize,
				CalcCellMask = () => CellCoordsList(leftTop, rightBottom).ToArray()
			};
			yield return ShowTutorialScene(info);
			UnhighlightAllItems();
		}

		/// <summary>
		/// Masks ice cells not locked by a longboard; the query runs each time the mask is built.
		/// </summary>
		private IEnumerator<object> TutorialIceCubes()
		{
			var info = new TutorialInfo {
				Text = "[2966]Match 3 gummies or more to remove the Ice Cubes or the gummies won't bounce off the board.",
				Accent = TutorialAccent.Cell,
				SamAnimation = SamAnimation.Welcome,
				CloseMode = TutorialCloseMode.TapAnywhere,
				PositionMode = PositionMode.Bottom,
				CalcCellSize = CalcCellSize,
				CalcCellMask = () => board.SpecificCells(cell => cell.IsIce && !cell.isLockedByLongboard).Select(c => BoardCellPos(c.Position)).ToArray()
			};
			yield return ShowTutorialScene(info);
		}

		/// <summary>
		/// Two scenes in a row share one info: the first masks cells blocked by locks, the second
		/// masks items carrying keys. Both close on a tap.
		/// </summary>
		private IEnumerator<object> TutorialLockAndKey() {
			var info = new TutorialInfo {
				Text = "[16497]Look at the locks.",
				SamAnimation = SamAnimation.Welcome,
				Accent = TutorialAccent.Cell
			};
			// Placement goes to the top when any locked cell is in a row above 7; otherwise it is
			// left to the scene.
			if (board.EnumerateCells().Any(c => c.BlockedByLock && c.Position.Y > 7)) {
				info.ForcePlacement = TutorialPlacement.Top;
			}
			info.CalcCellMask = () => {
				var result = new List<Vector2>();
				for (var i = 0; i < board.Width; i++) {
					for (var j = 0; j < board.Height; j++) {
						if (board.IsValidCell(i, j) && board.GetCell(i, j).BlockedByLock) {
							result.Add(BoardCellPos(i, j));
						}
					}
				}
				return result.ToArray();
			};
			info.CalcCellSize = CalcCellSize;
			info.CloseMode = TutorialCloseMode.TapAnywhere;
			// The second scene starts only after the first is closed, since this waits for
			// ShowTutorialScene to finish.
			yield return ShowTutorialScene(info, TutorialType.LockAndKey);
			
			// Only text, placement and mask change; accent, cell size and close mode carry over
			// from the first scene.
			info.Text = "[16501]Look at the keys. Get the idea?";
			// Placement is set in both branches because the first scene may have left Top set.
			if (board.EnumerateCells().Any(c => c.Item != null && c.Item.hasKey && c.Position.Y > 7)) {
				info.ForcePlacement = TutorialPlacement.Top;
			} else {
				info.ForcePlacement = TutorialPlacement.Bottom;
			}
			info.CalcCellMask = () => {
				var result = new List<Vector2>();
				for (var i = 0; i < board.Width; i++) {
					for (var j = 0; j < board.Height; j++) {
						if (board.IsValidCell(i, j)) {
							var cell = board.GetCell(i, j);
							if (cell.Item != null && cell.Item.hasKey) {
								result.Add(BoardCellPos(i, j));
							}
						}
					}
				}
				return result.ToArray();
			};
			yield return ShowTutorialScene(info, TutorialType.LockAndKey);
		}

        /// <summary>
        /// Masks items that are ice bombs with a positive turn limit, in cells not locked by a
        /// longboard.
        /// </summary>
        private IEnumerator<object> TutorialIceBomb() {
            var info = new TutorialInfo {
				Text = "[7591]Ice bomb tutorial message placeholder",
				Accent = TutorialAccent.Cell,
				SamAnimation = SamAnimation.Welcome,
                CloseMode = TutorialCloseMode.TapAnywhere,
                PositionMode = PositionMode.Bottom,
				CalcCellSize = CalcCellSize,
                CalcCellMask = () => board.EnumerateCellsWithItems().
                    Where(cell => !cell.isLockedByLongboard && cell.Item.iceBomb && cell.Item.turnLimit > 0).
                    Select(c => BoardCellPos(c.Position)).ToArray()
			};
			yield return ShowTutorialScene(info);
		}

        /// <summary>
        /// Masks the current cell of each tornado.
        /// </summary>
        private IEnumerator<object> TutorialTornado()
        {
			var info = new TutorialInfo {
				Text = "[11838]Hurricane destroys one candy in a random cell. Nothing can exsits in this cell for one 1 turn.",
				Accent = TutorialAccent.Cell,
				SamAnimation = SamAnimation.Welcome,
                CloseMode = TutorialCloseMode.TapAnywhere,
                PositionMode = PositionMode.Bottom,
				CalcCellSize = CalcCellSize,
                CalcCellMask = () => board.tornados.Select(tornad => BoardCellPos(tornad.currentCell)).ToArray()
			};
			yield return ShowTutorialScene(info);
		}

        /// <summary>
        /// Masks cells blocked by a chain that are not locked by a longboard.
        /// </summary>
        private IEnumerator<object> TutorialChain() 
		{
			var info = new TutorialInfo {
				Text = "[11926]Chain tutorial message placeholder",
				Accent = TutorialAccent.Cell,
				SamAnimation = SamAnimation.Welcome,
                CloseMode = TutorialCloseMode.TapAnywhere,
                PositionMode = PositionMode.Bottom,
				CalcCellSize = CalcCellSize,
                CalcCellMask = () => board.SpecificCells(cell => cell.BlockedByChain && !cell.isLockedByLongboard).
                    Select(cell => BoardCellPos(cell.Position)).ToArray()
			};
			yield return ShowTutorialScene(info);
		}

        /// <summary>
        /// Masks trash items in cells not locked by a longboard.
        /// </summary>
        private IEnumerator<object> TutorialTrash()
        {
			var info = new TutorialInfo {
				Text = "[11927]Trash tutorial message placeholder",
				Accent = TutorialAccent.Cell,
				SamAnimation = SamAnimation.Welcome,
                CloseMode = TutorialCloseMode.TapAnywhere,
                PositionMode = PositionMode.Bottom,
				CalcCellSize = CalcCellSize,
                CalcCellMask = () => board.EnumerateCellsWithItems().
                    Where(cell => !cell.isLockedByLongboard && cell.Item.IsTrash).
                    Select(c => BoardCellPos(c.Position)).ToArray()
			};
			yield return ShowTutorialScene(info);
		}

		/// <summary>
		/// Points at the goals group with a dark dim behind; the group is lifted to layer 26 for
		/// the scene and put back to 0 afterwards.
		/// </summary>
		IEnumerator<object> TutorialGoals()
		{
			var info = new TutorialInfo();
			info.Accent = TutorialAccent.Fade;
			info.CloseMode = TutorialCloseMode.TapAnywhere;
			info.DimMode = TutorialBackgroundDim.Dark;
			info.Intro = true;
			info.SamAnimation = SamAnimation.Welcome;
			info.Text = "[17479]All special goals are shown here";
			info.ForcePlacement = TutorialPlacement.Auto;
            info.PositionMode = PositionMode.AutomaticPreferHorizontal;
            info.CalcTargetPoint = () =>
            {
                // The target is 50 units right of the group's centre, and in portrait also 50
                // units up; it is measured in world space.
                var vec = Vector2.Right * 50 + (The.Application.IsPortraitOrientation ? Vector2.Up * 50 : Vector2.Zero);
                return gameScreen.Root.FindWidget("GoalsGroup").CalcCenterInSpaceOf(The.World) + vec;
            };
			// Raised so the goals group draws above the tutorial fade while the scene is open.
			gameScreen.Root.FindWidget ("GoalsGroup").Layer = 26;
			if (!The.Config.NewFTUETutorials) {
				// In the old flow the second goal widget plays its tutorial animation.
				gameScreen.Root.FindWidget ("GoalsGroup/Goal02").RunAnimation ("StartTutorial");
			}
			yield return ShowTutorialScene(info);
			gameScreen.Root.FindWidget ("GoalsGroup").Layer = 0;
			if (!The.Config.NewFTUETutorials) {
				// After the scene, the Loop marker of that widget is set to jump, ending the
				// tutorial animation loop.
				gameScreen.Root.FindWidget ("GoalsGroup/Goal02").DefaultAnimation.Markers["Loop"].Action = MarkerAction.Jump;
			}
		}

		/// <summary>
		/// Same pattern for the moves counter: the limits group is raised to layer 26, both move
		/// widgets play TutorFX and afterwards their Loop markers are sent back to their normal
		/// animations.
		/// </summary>
		IEnumerator<object> TutorialMoves()
		{
			var info = new TutorialInfo();
			info.Text = "[17483]Moves are listed here";
			info.Accent = TutorialAccent.Fade;
			info.SamAnimation = SamAnimation.Welcome;
			info.CloseMode = TutorialCloseMode.TapAnywhere;
			info.ForcePlacement = TutorialPlacement.Auto;
            info.PositionMode = PositionMode.AutomaticPreferHorizontal;
			info.Intro = true;
            info.CalcTargetPoint = () =>
            {
                var vec = Vector2.Right * 50 + (The.Application.IsPortraitOrientation ? Vector2.Up * 50 : Vector2.Zero);
                return gameScreen.Root.FindWidget("LimitsGroup").CalcCenterInSpaceOf(The.World) + vec;
            };
            // The target point uses the same 50-unit offset as the goals tutorial, measured from
            // the limits group.
            gameScreen.Root.FindWidget("LimitsGroup").Layer = 26;
			gameScreen.Root.FindWidget ("LimitsMoves").RunAnimation ("TutorFX");
			gameScreen.Root.FindWidget ("IconMoves").RunAnimation ("TutorFX");
			yield return ShowTutorialScene(info, TutorialType.GameScreenMoves);
			gameScreen.Root.FindWidget ("LimitsGroup").Layer = 0;
			// Loop markers are redirected instead of restarting an animation, so the widgets go
			// back to their normal animations when the TutorFX loop ends.
			gameScreen.Root.FindWidget ("LimitsMoves").DefaultAnimation.Markers["Loop"].JumpTo = "Progress";
			gameScreen.Root.FindWidget ("IconMoves").DefaultAnimation.Markers["Loop"].JumpTo = "Def";

		}

		/// <summary>
		/// Arrow and circle on the time text; the target is recomputed every frame.
		/// </summary>
		IEnumerator<object> TutorialTime()
		{
			var info = new TutorialInfo {
				Text = "[11931]Time are listed here",
				SamAnimation = SamAnimation.Welcome,
				CloseMode = TutorialCloseMode.TapAnywhere,
				Highlight = TutorialHighlight.Arrow,
				Accent = TutorialAccent.Circle,
				UpdateHighlightEveryFrame = true,
				CalcTargetPoint = () => frame.FindWidget("LimitsTimeText").CalcCenterInSpaceOf(frame)
			};
			yield return ShowTutorialScene(info);
		}

        /// <summary>
        /// Points at the hidden object goal widget; the indexer needs that goal to exist on the
        /// screen.
        /// </summary>
        private IEnumerator<object> TutorialHiddenObjectGoal()
        {
            var iceWidget = gameScreen.Goals[GameScreen.GoalType.HiddenObject];
            var info = new TutorialInfo {
                Text = "[13704]Hidden object tutorial text",
                Accent = TutorialAccent.Circle,
                Highlight = TutorialHighlight.Arrow,
                CloseMode = TutorialCloseMode.TapAnywhere,
                SamAnimation = SamAnimation.Welcome,
                CircleAccentRadius = 75f,
                ForcePlacement = TutorialPlacement.Bottom,
                CalcTargetPoints = () => new Vector2[] { iceWidget.CalcCenterInSpaceOf(frame) }
            };
			yield return ShowTutorialScene(info, TutorialType.HiddenObjectGoal);
		}

		/// <summary>
		/// Desert goal: arrow and circle on the desert goal widget, text box at the bottom.
		/// </summary>
		private IEnumerator<object> TutorialDesertGoal()
		{
			var iceWidget = gameScreen.Goals [GameScreen.GoalType.Desert];
			var info = new TutorialInfo {
				Text = "[14235]Desert goal text",
				Accent = TutorialAccent.Circle,
				CircleAccentRadius = 75f,
				Highlight = TutorialHighlight.Arrow,
				CloseMode = TutorialCloseMode.TapAnywhere,
				ForcePlacement = TutorialPlacement.Bottom,
				SamAnimation = SamAnimation.Welcome,
				CalcTargetPoints = () => new Vector2 [] {
					iceWidget.CalcCenterInSpaceOf(frame),
				}
			};
			yield return ShowTutorialScene(info, TutorialType.DesertGoal);
		}

		/// <summary>
		/// Uses the first goal whose key counts as a marble goal, the same test ShowIfRequired used
		/// to queue this type.
		/// </summary>
		private IEnumerator<object> TutorialMarbleGoal() 
		{
			var iceWidget = gameScreen.Goals.Where(g => g.Key.IsMarbleGoal()).First().Value;
			var info = new TutorialInfo {
				Text = "[14233]Marble goal text",
				Accent = TutorialAccent.Circle,
				Highlight = TutorialHighlight.Arrow,
				CircleAccentRadius = 75f,
				CloseMode = TutorialCloseMode.TapAnywhere,
				ForcePlacement = TutorialPlacement.Bottom,
				SamAnimation = SamAnimation.Welcome,
				CalcTargetPoints = () => new Vector2[] { iceWidget.CalcCenterInSpaceOf(frame) }
			};
			yield return ShowTutorialScene(info, TutorialType.MarbleGoal);
		}

		/// <summary>
		/// Remaining count is the level's blocker bomb goal minus blocker bombs already destroyed,
		/// for example 10 − 4 = 6.
		/// </summary>
		private IEnumerator<object> TutorialBlockerBombGoal()
		{
			var iceWidget = gameScreen.Goals [GameScreen.GoalType.BlockerBomb];
			var info = new TutorialInfo {
				Text = "[14248]Destroy {0} blocker bombs".Localize(gameScreen.info.blockerBombGoal - board.BlockerBombsDestroyed),
				Accent = TutorialAccent.Circle,
				CircleAccentRadius = 75f,
				Highlight = TutorialHighlight.Arrow,
				CloseMode = TutorialCloseMode.TapAnywhere,
				ForcePlacement = TutorialPlacement.Bottom,
				SamAnimation = SamAnimation.Welcome,
				CalcTargetPoints = () => new Vector2 [] {
					iceWidget.CalcCenterInSpaceOf(frame),
				}
			};
			yield return ShowTutorialScene(info, TutorialType.BlockerBombGoal);
		}
			/// <summary>
			/// Lightning goal: arrow and circle on the lightning goal widget.
			/// </summary>
			private IEnumerator<object> TutorialLightingGoal()
			{
			var iceWidget = gameScreen.Goals [GameScreen.GoalType.Lightning];
			var info = new TutorialInfo {
				Text = "[14251]Lighting goal tutorial text",
				Accent = TutorialAccent.Circle,
				CircleAccentRadius = 75f,
				Highlight = TutorialHighlight.Arrow,
				CloseMode = TutorialCloseMode.TapAnywhere,
				ForcePlacement = TutorialPlacement.Bottom,
				SamAnimation = SamAnimation.Welcome,
				CalcTargetPoints = () => new Vector2 [] {
					iceWidget.CalcCenterInSpaceOf(frame),
				}
			};
			yield return ShowTutorialScene(info, TutorialType.LightingGoal);
		}

		/// <summary>
		/// A fade-only scene with text and no mask or target; it passes HiddenObjectGoal as the
		/// type.
		/// </summary>
		private IEnumerator<object> TutorialSpecialHiddenObjectGoal()
        {
            var info = new TutorialInfo {
                Text = "[13705]Special hidden object tutorial text",
                Accent = TutorialAccent.Fade,
                SamAnimation = SamAnimation.Welcome
            };
            yield return ShowTutorialScene(info, TutorialType.HiddenObjectGoal);
        }

		private IEnumerator<object> TutorialWalkerGoal() 
		{
			// Mask is the union of all walker path cells; Distinct keeps cells shared by several
			// paths from appearing twice.
			var info = new TutorialInfo {
				Text = "[18719]Walker goal tutorial text",
				SamAnimation = SamAnimation.Welcome,
				Accent = TutorialAccent.Cell,
				CircleAccentRadius = 75f,
				CloseMode = TutorialCloseMode.TapAnywhere,
				PositionMode = PositionMode.Bottom,
				CalcCellSize = CalcCellSize,
				CalcCellMask = () => board.Paths.SelectMany(p => p.Cells).Distinct().Select(cell => BoardCellPos(cell)).ToArray(),
			};
			yield return ShowTutorialScene(info, TutorialType.WalkerGoal);
		}
		
		/// <summary>
		/// Collects the cells each walker still has to cover: from its CurrentOffset to the end of
		/// its path. A path of 10 cells with offset 4 adds cells 4 to 9.
		/// </summary>
		private IEnumerator<object> TutorialWalkerWasHit() 
		{
			var visited = new HashSet<IntVector2>();
			foreach (var path in board.Paths) {
				foreach (var walker in path.Walkers) {
					// The HashSet merges the remaining stretches of walkers on the same path, so
					// the mask has each cell once.
					for (var i = walker.CurrentOffset; i < path.Cells.Count; i++) {
						visited.Add(path.Cells[i]);
					}
				}
			}

			var info = new TutorialInfo {
				Text = "[18720]Walker was hit tutorial text",
				SamAnimation = SamAnimation.Welcome,
				Accent = TutorialAccent.Cell,
				CloseMode = TutorialCloseMode.TapAnywhere,
				PositionMode = PositionMode.Bottom,
				CalcCellSize = CalcCellSize,
				CalcCellMask = () => visited.Select(cell => BoardCellPos(cell)).ToArray()
			};
			yield return ShowTutorialScene(info, TutorialType.WalkerWasHit);
		}

		/// <summary>
		/// Masks baking mold cells not locked by a longboard.
		/// </summary>
		private IEnumerator<object> TutorialBakingMoldGoal()
		{
			var info = new TutorialInfo {
				Text = "[19419] Baking Mold goal tutorial text placeholder",
				SamAnimation = SamAnimation.Welcome,
				Accent = TutorialAccent.Cell,
				CloseMode = TutorialCloseMode.TapAnywhere,
				PositionMode = PositionMode.Bottom,
				CalcCellSize = CalcCellSize,
				CalcCellMask = () => board.SpecificCells(cell => ! cell.isLockedByLongboard && cell.IsBakingMold).
					Select(cell => BoardCellPos(cell.Position)).ToArray()
			};
			yield return ShowTutorialScene(info, TutorialType.BakingMoldGoal);
		}

		/// <summary>
		/// Two guided steps: first a swap of (4, 0) with (4, 1) on the cover, then, once the board
		/// has settled, a bonus swap of (4, 3) with (4, 4) next to (3, 3) and (5, 3).
		/// </summary>
		private IEnumerator<object> TutorialCarpet()
		{
			var info = new TutorialInfo {
				Text = "[19901] Do a match with at least one gummy on the Cover to spread it.",
				SamAnimation = SamAnimation.Welcome,
				Accent = TutorialAccent.Cell,
				Highlight = TutorialHighlight.FingerDown,
				ForcePlacement = TutorialPlacement.Auto,
				CalcCellMask = () => CellCoordsList(IV2(4, 0), IV2(4, 1)).ToArray(),
				ReleaseCallback = delegate (TutorialScene _) {
					board.UnsqeezePlay();
					UnhighlightAllItems();
				},
				CalcCellSize = CalcCellSize
			};
			// The swap pair is set and highlighted after the info is built; its release callback
			// calls UnsqeezePlay when the move is done.
			board.SqeezePlayToCells(IV2(4, 0), IV2(4, 1));
			info.CalcTargetPoint = () => GetCellsCenter(
				IV2(4, 0),
				IV2(4, 1));
			HighlightItems(IV2(4, 0), IV2(4, 1));
			yield return ShowTutorialScene(info);

			// After the first move, yields a 0.5 delay and then waits until no turn is processing,
			// so the second scene opens on a settled board.
			var delay = 0.5f;
			yield return delay;
			while (gameScreen.Board.processingTurn) {
				yield return null;
			}
			// A fresh info replaces the first; it has its own mask, target and release callback
			// for the second swap.
			info = new TutorialInfo {
				Text = "[19902] The Bonuses can help you to spread the Cover much faster! Go on, try it.",
				SamAnimation = SamAnimation.Welcome,
				Accent = TutorialAccent.Cell,
				Highlight = TutorialHighlight.FingerUp,
				ForcePlacement = TutorialPlacement.Auto,
				CalcCellMask = () => CellCoordsList(IV2(3, 3), IV2(4, 3), IV2(5, 3), IV2(4, 4)).ToArray(),
				ReleaseCallback = delegate (TutorialScene _) {
					board.UnsqeezePlay();
					UnhighlightAllItems();
				},
				CalcCellSize = CalcCellSize
			};
			board.SqeezePlayToCells(IV2(4, 3), IV2(4, 4));
			info.CalcTargetPoint = () => GetCellsCenter(
				IV2(4, 4),
				IV2(4, 3));
			HighlightItems(IV2(3, 3), IV2(4, 3), IV2(5, 3), IV2(4, 4));
			yield return ShowTutorialScene(info);
		}

		/// <summary>
		/// Masks generator cells not locked by a longboard.
		/// </summary>
		private IEnumerator<object> TutorialGenerator()
		{
			var info = new TutorialInfo {
				Text = "[20506] Generator tutorial text placeholder",
				SamAnimation = SamAnimation.Welcome,
				Accent = TutorialAccent.Cell,
				CloseMode = TutorialCloseMode.TapAnywhere,
				PositionMode = PositionMode.Bottom,
				CalcCellSize = CalcCellSize,
				CalcCellMask = () => board.SpecificCells(cell => ! cell.isLockedByLongboard && cell.IsGenerator).
					Select(cell => BoardCellPos(cell.Position)).ToArray()
			};
			yield return ShowTutorialScene(info, TutorialType.Generator);
		}

		/// <summary>
		/// Text and Sam skin come from the current decorative event, the skin looked up by the
		/// event name stored in progress.
		/// </summary>
		private IEnumerator<object> TutorialDecorativeItem()
		{
			var eventToShow = The.EventManager.DecorativeEvent;
			var info = new TutorialInfo {
				Text = eventToShow.GetBoardTutorialMessage(),
				Accent = TutorialAccent.Cell,
				CloseMode = TutorialCloseMode.TapAnywhere,
				SamAnimation = SamAnimation.Welcome,
				PositionMode = PositionMode.Bottom,
				CalcCellSize = CalcCellSize,
				CalcCellMask = () => board.EnumerateCellsWithItems().
					Where(cell => ! cell.isLockedByLongboard && cell.Item.HasDecorativeItem).
					Select(cell => BoardCellPos(cell.Position)).ToArray()
			};
			// The skin is passed through ShowTutorialScene to the game screen so the guide matches
			// the event.
			yield return ShowTutorialScene(info, TutorialType.DecorativeItemOnBoard, eventToShow.GetSamSkin(The.Progress.DecorativeEventData.CurrentProgress.EventName));
		}

		/// <summary>
		/// Same as the decorative item scene but for the lite event; it passes no tutorial type,
		/// only the skin.
		/// </summary>
		private IEnumerator<object> TutorialDecorativeLiteItem()
		{
			var eventToShow = The.EventManager.DecorativeEventLite;
			var info = new TutorialInfo {
				Text = eventToShow.GetBoardTutorialMessage(),
				Accent = TutorialAccent.Cell,
				CloseMode = TutorialCloseMode.TapAnywhere,
				SamAnimation = SamAnimation.Welcome,
				PositionMode = PositionMode.Bottom,
				CalcCellSize = CalcCellSize,
				CalcCellMask = () => board.EnumerateCellsWithItems().
					Where(cell => ! cell.isLockedByLongboard && cell.Item.HasDecorativeLiteItem).
					Select(cell => BoardCellPos(cell.Position)).ToArray()
			};
			yield return ShowTutorialScene(info, null, eventToShow.GetSamSkin(The.Progress.DecorativeEventLiteData.CurrentProgress.EventName));
		}

		/// <summary>
		/// Masks items carrying ticket mania items and shows the scene with the TicketMania skin.
		/// </summary>
		private IEnumerator<object> TutorialTicketManiaItem()
		{
			var info = new TutorialInfo {
				Text = "[26888]Match gummies with Gold Bars on them to claim them. You must win the level to collect!",
				Accent = TutorialAccent.Cell,
				CloseMode = TutorialCloseMode.TapAnywhere,
				SamAnimation = SamAnimation.Welcome,
				PositionMode = PositionMode.Bottom,
				CalcCellSize = CalcCellSize,
				CalcCellMask = () => board.EnumerateCellsWithItems().
					Where(cell => ! cell.isLockedByLongboard && cell.Item.HasTicketManiaItem).
					Select(cell => BoardCellPos(cell.Position)).ToArray()
			};

			yield return ShowTutorialScene(info, TutorialType.TicketManiaOnBoard, SamSkin.TicketMania);
		}

		/// <summary>
		/// Masks conveyor cells not locked by a longboard, the same cells whose presence queued
		/// this tutorial.
		/// </summary>
		private IEnumerator<object> TutorialConveyor() 
		{
			var info = new TutorialInfo {
				Text = "[21622]After every move you take, the Conveyor will move the elements on it. Go on, try it!!",
				Accent = TutorialAccent.Cell,
				CloseMode = TutorialCloseMode.TapAnywhere,
				SamAnimation = SamAnimation.Welcome,
				PositionMode = PositionMode.Bottom,
				CalcCellSize = CalcCellSize,
				CalcCellMask = () => board.SpecificCells(cell => ! cell.isLockedByLongboard && cell.Conveyor != null).
					Select(cell => BoardCellPos(cell.Position)).ToArray()
			};
			yield return ShowTutorialScene(info, TutorialType.Conveyor);
		}

		/// <summary>
		/// Masks wrapped candies whose cell is not locked by a longboard, read through each candy's
		/// item cell.
		/// </summary>
		private IEnumerator<object> TutorialWrappedCandy() 
		{
			var info = new TutorialInfo {
				Text = "[25707]Match gummies around the wrapped candy to score it!",
				Accent = TutorialAccent.Cell,
				CloseMode = TutorialCloseMode.TapAnywhere,
				SamAnimation = SamAnimation.Welcome,
				PositionMode = PositionMode.Bottom,
				CalcCellSize = CalcCellSize,
				CalcCellMask = () => board.WrappedCandies.Where(
					candy => ! candy.Item.cell.isLockedByLongboard).
					Select(candy => BoardCellPos(candy.Item.cell.Position)).ToArray()
			};
			yield return ShowTutorialScene(info, TutorialType.WrappedCandy);
		}

		/// <summary>
		/// Masks kite generators not locked by a longboard, using a small text box with automatic
		/// placement.
		/// </summary>
		private IEnumerator<object> TutorialKiteGenerator() 
		{
			var info = new TutorialInfo {
				Text = "[28093]Match gummies next to Paper Windmills to charge and launch them!",
				Accent = TutorialAccent.Cell,
				CloseMode = TutorialCloseMode.TapAnywhere,
				SamAnimation = SamAnimation.Welcome,
				ForceSize = TutorialSize.Small,
				ForcePlacement = TutorialPlacement.Auto,
				CalcCellSize = CalcCellSize,
				CalcCellMask = () => board.KiteGenerators.Where(
					generator => ! generator.Item.cell.isLockedByLongboard).
					Select(generator => BoardCellPos(generator.Item.cell.Position)).ToArray()
			};
			yield return ShowTutorialScene(info, TutorialType.KiteGenerator);
		}
	}
}
