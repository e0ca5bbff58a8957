/*
 * Predicts booster and bonus outcomes on a 9×9 board (coordinates 0..8), drives the
 * tournament-star and goal-helper overlays, and flies collected marbles and event items along
 * splines to their icons. GetBoosterWinCell and RoughlyPredictBonusFire read the board through
 * IsDestroyableWithBooster, EnumerateCells and GetLineBonusBounds. RoughlyPredictBonusFire builds
 * a FireLink tree that FindLongestBonusChain then totals. The goal helper is opened by
 * ShowGoalHelper, which calls SetGoalHelper and SetupSplinePoints, and closed by HideGoalHelper;
 * the goalHelperShown flag keeps these two in step. Each fly task clones a prototype and re-aims
 * its spline end every frame while the animation runs, then updates counters and removes the
 * clone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.DecorativeEvents;
using Match.Events;
using Match.Tournament;
using TravelMatch.Types.Components;

namespace Match.ScreensAndDialogs.GameScreen;

public abstract partial class GameScreen : AsyncDialog {
	/// <summary>
	/// Returns false for a null cell, a wall in the given direction, a chained or tornado-blocked
	/// cell, trash, certain blocked values, or ice with certain blocked values; any other cell
	/// counts as clearable.
	/// </summary>
	private bool IsDestroyableWithBooster(Cell cell, IntVector2 fallDirection) {
		if (cell == null) {
			return false;
		}
		if (Board.IsWallOnDirection(cell.Position, fallDirection, Match.Board.WallDetectionMode.Default) ||
			cell.GetChainLevel() > 0 ||
			cell.blockedByTornado > 0 ||
			cell.blocked == 5 ||
			cell.blocked == 6 ||
			(cell.Item != null && cell.Item.IsTrash) ||
			(cell.IsIce && (cell.blocked == 8 || cell.blocked == 9))) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Finds a bomb whose firing would clear the cornerstone's path, or null. Every path cell must
	/// be clearable. A vertical bomb on the path wins first, then one found walking upward while
	/// cells stay clearable, then an area bomb near a path of one to three cells.
	/// </summary>
	private Cell GetBoosterWinCell(Cell cornerstoneCell) {
		if (!EnumerateCornerstoneValidPathCells(cornerstoneCell, out List<Cell> pathCells)) {
			return null;
		}
		foreach (var cell in pathCells) {
			if (!IsDestroyableWithBooster(cell, DirectionHelpers.ToIntVector(cell.FallDirection))) {
				return null;
			}
		}
		foreach (var cell in pathCells) {
			if (cell.Item != null && cell.Item.bonus == BonusType.VerticalBomb) {
				return cell;
			}
		}
		// The opposite of the cornerstone's fall direction, so the walk goes up the column until
		// it meets a cell that cannot be cleared.
		var upDirection = DirectionHelpers.ToIntVector(DirectionHelpers.Inverse(cornerstoneCell.FallDirection));
		var current = GetCellInFallDirection(cornerstoneCell, upDirection);
		while (current != null) {
			if (!IsDestroyableWithBooster(current, DirectionHelpers.ToIntVector(current.FallDirection))) {
				break;
			}
			if (current.Item != null && current.Item.bonus == BonusType.VerticalBomb) {
				return current;
			}
			current = GetCellInFallDirection(current, upDirection);
		}
		// An empty path, or one longer than three cells, ends the search before the area-bomb
		// scan.
		if (pathCells.Count > 3 || pathCells.Count == 0) {
			return null;
		}
		// Picks the rows of the 3-wide scan box from the path length. A count of 1 gives offsets
		// 0..1, a count of 2 gives 1..2, and a count of 3 gives 2..2 because the clamp keeps the
		// upper offset at 2.
		int minOffset = pathCells.Count - 1;
		int maxOffset = NumericExtensions.Clamp(minOffset + 1, 1, 2);
		var position = cornerstoneCell.Position;
		foreach (var neighbour in Board.GetCells(position.X - 1, position.Y + minOffset, position.X + 1, position.Y + maxOffset)) {
			// One missing cell in the box ends the whole search rather than skipping that spot.
			if (neighbour == null) {
				return null;
			}
			if (neighbour.Item != null && neighbour.Item.bonus == BonusType.AreaBomb) {
				if (neighbour.Position.X == position.X) {
					return neighbour;
				}
				// A side-column bomb must be clearable in the direction pointing back toward the
				// cornerstone's column; for a bomb to the right, that is (-1, 0).
				var direction = neighbour.Position.X > position.X ? new IntVector2(-1, 0) : new IntVector2(1, 0);
				if (IsDestroyableWithBooster(neighbour, direction)) {
					return neighbour;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Lazily yields the cells of an inclusive rectangle row by row, defaulting to the whole 0..8
	/// board and skipping spots where GetCellSafe returns null.
	/// </summary>
	private IEnumerable<Cell> EnumerateCells(IntVector2? mins = null, IntVector2? maxs = null) {
		var min = mins ?? new IntVector2(0, 0);
		var max = maxs ?? new IntVector2(8, 8);
		for (int y = min.Y; y <= max.Y; y++) {
			for (int x = min.X; x <= max.X; x++) {
				var cell = Board.GetCellSafe(x, y);
				if (cell != null) {
					yield return cell;
				}
			}
		}
	}

	/// <summary>
	/// Sums over the whole link tree, not a single branch. Fires counts only links accepted by
	/// checkBonus, but every descendant's totals are added either way. Example: an area-bomb root
	/// with two line-bomb children, checked for line bombs, gives Fires 2 and the children's summed
	/// scores.
	/// </summary>
	private Chain FindLongestBonusChain(FireLink initialLink, Func<BonusType, bool> checkBonus) {
		if (initialLink == null) {
			return null;
		}
		bool matches = checkBonus(initialLink.Type);
		int fires = matches ? 1 : 0;
		int score = matches ? initialLink.Score : 0;
		foreach (var link in initialLink.NextLinks) {
			var chain = FindLongestBonusChain(link, checkBonus);
			fires += chain.Fires;
			score += chain.Score;
		}
		return new Chain { InitialPosition = initialLink.Position, Fires = fires, Score = score };
	}

	/// <summary>
	/// Simulates one bonus firing and returns a tree of the bonuses it would set off, or null if
	/// the cell cannot be shoveled, has no bonus or is blocked. A kite becomes a leaf with a fixed
	/// config score.
	/// </summary>
	private FireLink RoughlyPredictBonusFire(Cell initial, List<IntVector2> checkedSpots = null) {
		if (!Board.CanApplyShovelTo(initial.Position) || initial.Item.bonus == BonusType.None || initial.blocked > 0) {
			return null;
		}
		var nextLinks = new List<FireLink>();
		if (initial.Item.bonus == BonusType.Kite) {
			return new FireLink { Type = BonusType.Kite, Position = initial.Position, Score = The.Config.FireKiteScore, NextLinks = nextLinks };
		}
		int score = 0;
		if (checkedSpots == null) {
			checkedSpots = new List<IntVector2>();
		}
		// The shared checkedSpots list starts with the firing cell. That keeps the bomb from
		// scoring itself, and it means each position is counted once across the whole recursion,
		// which also stops cycles between bombs that reach each other.
		checkedSpots.Add(initial.Position);
		switch (initial.Item.bonus) {
			case BonusType.HorizontalBomb:
			case BonusType.VerticalBomb:
				score += The.Config.FireLineBombScore;
				break;
			case BonusType.AreaBomb:
				score += The.Config.Fire3x3BombScore;
				break;
		}
		IEnumerable<Cell> affectedCells = null;
		switch (initial.Item.bonus) {
			case BonusType.HorizontalBomb:
			case BonusType.VerticalBomb:
				var bounds = GetLineBonusBounds(initial.Position, initial.Item.bonus == BonusType.HorizontalBomb);
				affectedCells = EnumerateCells(bounds.Item1, bounds.Item2);
				break;
			case BonusType.AreaBomb:
				// A 3×3 box clamped to the board; a bomb at (0,4) covers x 0..1 and y 3..5.
				int minX = Math.Max(initial.Position.X - 1, 0);
				int minY = Math.Max(initial.Position.Y - 1, 0);
				int maxX = Math.Min(initial.Position.X + 1, 8);
				int maxY = Math.Min(initial.Position.Y + 1, 8);
				affectedCells = EnumerateCells(new IntVector2(minX, minY), new IntVector2(maxX, maxY));
				break;
		}
		foreach (var cell in affectedCells) {
			// Each unvisited cell holding an item adds the kill score. Any bonus among them
			// recurses with the same list, and null results, such as blocked cells, are dropped.
			if (!checkedSpots.Contains(cell.Position) && cell.Item != null) {
				score += The.Config.BonusKillMarbleScore;
				checkedSpots.Add(cell.Position);
				if (cell.Item.bonus != BonusType.None) {
					var link = RoughlyPredictBonusFire(cell, checkedSpots);
					if (link != null) {
						nextLinks.Add(link);
					}
				}
			}
		}
		return new FireLink { Type = initial.Item.bonus, Position = initial.Position, Score = score, NextLinks = nextLinks };
	}

	/// <summary>
	/// Walks outward from the start in both directions until GetCell returns null, giving the
	/// unbroken run of cells. Example: a horizontal line at x=4 with gaps at x=1 and x=7 yields
	/// 2..6. If the start cell itself is null, min ends above max and the range is empty.
	/// </summary>
	private Tuple<IntVector2, IntVector2> GetLineBonusBounds(IntVector2 initial, bool horizontal) {
		int min = 0;
		int max = 8;
		if (horizontal) {
			for (int x = initial.X; x >= 0; x--) {
				if (Board.GetCell(x, initial.Y) == null) {
					min = x + 1;
					break;
				}
			}
			for (int x = initial.X; x <= 8; x++) {
				if (Board.GetCell(x, initial.Y) == null) {
					max = x - 1;
					break;
				}
			}
		} else {
			for (int y = initial.Y; y >= 0; y--) {
				if (Board.GetCell(initial.X, y) == null) {
					min = y + 1;
					break;
				}
			}
			for (int y = initial.Y; y <= 8; y++) {
				if (Board.GetCell(initial.X, y) == null) {
					max = y - 1;
					break;
				}
			}
		}
		int minX = horizontal ? min : initial.X;
		int maxX = horizontal ? max : initial.X;
		int minY = horizontal ? initial.Y : min;
		int maxY = horizontal ? initial.Y : max;
		return new Tuple<IntVector2, IntVector2>(new IntVector2(minX, minY), new IntVector2(maxX, maxY));
	}


	/// <summary>
	/// Pushes the given star count to the EoCTournament icon on the game screen.
	/// </summary>
	public void UpdateEoCTournamentStarsCount(int count) {
		this.UpdateEventIconScore<EoCTournament>(count);
	}

	private Widget GetEoCTournamentStars() {
		return ((Widget)Root)["EoCTournamentStarGroup"];
	}

	/// <summary>
	/// Star count is 3 minus the current attempt, never below 1: attempt 0 gives 3 stars, 1 gives
	/// 2, and 2 or more gives 1. Spline ends are set now and again on each orientation change until
	/// the animation stops. The icon's own animation starts only once the fly reaches the
	/// OnPosition marker.
	/// </summary>
	private IEnumerator<object> FlyEoCTournamentStarsFromLevelGoalsTask() {
		int starsCount = Math.Max(3 - The.EventManager.EoCTournament.Progress.TournamentData.EoCCurrentAttempt, 1);
		var icon = (EoCTournament.EoCTournamentGameScreenIcon)this.GetGameScreenIcon<EoCTournament>();
		var stars = GetEoCTournamentStars();
		UpdateSplinesPoints();
		The.Application.OrientationChanged += UpdateSplinesPoints;
		flyingStarActions.Add(UpdateSplinesPoints);
		var animation = stars.RunAnimation("StartFly", $"StarsAnimation{starsCount}");
		animation.Stopped = () => {
			The.Application.OrientationChanged -= UpdateSplinesPoints;
		};
		yield return animation.WaitUntilMarker("OnPosition");
		icon.RunStarsAnimation("Start", starsCount);
	}

	/// <summary>
	/// Recomputes spline ends for both the portrait and landscape layouts. Each star's spline
	/// starts at the star and ends at the icon target, both taken into the star group's space and
	/// divided by the spline size. The star count must match the formula used when the fly started.
	/// </summary>
	private void UpdateSplinesPoints() {
		var icon = (EoCTournament.EoCTournamentGameScreenIcon)this.GetGameScreenIcon<EoCTournament>();
		int starsCount = Math.Max(3 - The.EventManager.EoCTournament.Progress.TournamentData.EoCCurrentAttempt, 1);
		var stars = GetEoCTournamentStars();
		foreach (var orientation in new[] { "StarsPortrait", "StarsLandscape" }) {
			var group = stars[$"{orientation}/Stars0{starsCount}"];
			for (int i = 1; i <= starsCount; i++) {
				var starGroup = group[$"Star0{i}Group"];
				var star = starGroup[$"Star0{i}"];
				var target = icon.GetFlyingItemTarget();
				var start = star.ParentWidget.CalcTransitionToSpaceOf(starGroup) * star.Position;
				var end = target.ParentWidget.CalcTransitionToSpaceOf(starGroup) * target.Position;
				var spline = starGroup[$"SplineStar0{i}"];
				spline.Find<SplinePoint>("Start").Position = start / spline.Size;
				spline.Find<SplinePoint>("End").Position = end / spline.Size;
			}
		}
	}

	/// <summary>
	/// Falls back to the screen's own EoCTournament icon when none is passed.
	/// </summary>
	public void RunEoCTournamentStarsAnimation(string animation, int amount, EoCTournament.EoCTournamentGameScreenIcon icon = null) {
		if (icon == null) {
			icon = (EoCTournament.EoCTournamentGameScreenIcon)this.GetGameScreenIcon<EoCTournament>();
		}
		icon.RunStarsAnimation(animation, amount);
	}

	/// <summary>
	/// Takes at most one star per screen, and only on EoCTournament levels. Raising the attempt
	/// lowers the star count the formula gives from then on.
	/// </summary>
	public bool TakeEoCTournamentStar() {
		if (EoCTournamentLevel && !StarTaken) {
			The.EventManager.EoCTournament.Progress.TournamentData.EoCCurrentAttempt++;
			StarTaken = true;
			return true;
		}
		return false;
	}

	/// <summary>
	/// The flag stays set until the diagram's Closed event fires.
	/// </summary>
	private void ShowEoCTournamentDiagram() {
		isTournamentDialogOpened = true;
		var diagram = new EoCTournamentDiagram();
		diagram.Closed += () => {
			isTournamentDialogOpened = false;
		};
	}

	/// <summary>
	/// Resets the helper's layer before setup. After the Show animation starts, it lifts the helper
	/// above Root and marks it shown so HideGoalHelper will act.
	/// </summary>
	private void ShowGoalHelper(GoalType goalType, Widget goalWidget, Dictionary<GoalType, Widget> goals) {
		var helper = ((Widget)Root)["GoalHelper"];
		helper["Under/HUDBarSmallMoreBottom"].HitTestTarget = true;
		helper.Layer = 0;
		SetGoalHelper(helper, goalType, goalWidget, goals.Values);
		helper.RunAnimation("Show");
		helper.Layer = Root.Layer + 1;
		goalHelperShown = true;
	}

	/// <summary>
	/// Drops every goal widget to layer 0 and lifts only the chosen one. The animation name is Drop
	/// for Tech and Art, Science for Sci, Marble for marble goals, and the enum name otherwise; it
	/// selects both the description frame (via its marker) and the blocker hint.
	/// </summary>
	private void SetGoalHelper(Widget helper, GoalType goalType, Widget goalWidget, IEnumerable<Widget> goals) {
		foreach (var goal in goals) {
			goal.Layer = 0;
		}
		goalWidget.Layer = 18;
		string animation;
		switch (goalType) {
			case GoalType.Tech:
			case GoalType.Art:
				animation = "Drop";
				break;
			case GoalType.Sci:
				animation = "Science";
				break;
			default:
				animation = GoalTypeExtensions.IsMarbleGoal(goalType) ? "Marble" : goalType.ToString();
				break;
		}
		SetupSplinePoints(helper, goalType, goalWidget, animation);
		goalHelperGoalType = goalType;
		var description = helper["Info"]["Description"];
		description.DefaultAnimation.Frame = description.DefaultAnimation.Markers[animation].Frame;
		MigrationExtension.ApplyAnimators(description.DefaultAnimation, true);
		var blockerHints = helper["Ani"]["BlockerHints"];
		if (GoalTypeExtensions.IsMarbleGoal(goalType)) {
			ColorizeMarbleGoalHelper(blockerHints["Marble"], goalType);
			var kind = GoalTypeExtensions.GetMarbleGoalKind(goalType);
			// Name texts show remaining and total; a goal of 20 with 7 matched fills the format
			// with 13 and 20.
			int matched = matchedMarbles[(int)kind];
			int goalCount = info.marbleGoals.Goals[GoalTypeExtensions.GetMarbleGoalIndex(goalType)];
			foreach (var text in helper.DescendantsOf<SimpleText>("Name")) {
				text.Text = string.Format(text.Text.Localize(), NumericExtensions.Localize(goalCount - matched, "N0"), NumericExtensions.Localize(goalCount, "N0"));
			}
		}
		blockerHints.RunAnimation(animation);
		// A tiny update applies the new frames and animations before the helper is drawn, then
		// items matching the goal are highlighted.
		NodeCompatibilityExtensions.Update(helper, 0.001f);
		HighlightItemsForGoal(goalType);
	}

	/// <summary>
	/// Tech, Sci and Art helpers have three splines; Cornerstone, HiddenObject and Generator have
	/// one; others have none. Each spline gets a homing component aimed at the goal's icon group.
	/// </summary>
	private void SetupSplinePoints(Widget helper, GoalType goalType, Widget goalWidget, string animation) {
		int splinesCount;
		switch (goalType) {
			case GoalType.Tech:
			case GoalType.Sci:
			case GoalType.Art:
				splinesCount = 3;
				break;
			case GoalType.Cornerstone:
			case GoalType.HiddenObject:
			case GoalType.Generator:
				splinesCount = 1;
				break;
			default:
				splinesCount = 0;
				break;
		}
		for (int i = 0; i < splinesCount; i++) {
			helper["Ani"][animation][$"Spline{i + 1}"].Components.GetOrAdd<SplineHomingComponent>().Target = goalWidget["IcoGoalGroup/IcoGroup"];
		}
	}

	/// <summary>
	/// If the marble event animates matched marbles, the MarbleGroup node takes the event sprite
	/// and the other nodes play the indexed animation. Otherwise every node plays it. Index 2 gives
	/// "Marble12".
	/// </summary>
	private void ColorizeMarbleGoalHelper(Widget widget, GoalType type) {
		foreach (var marble in widget.Nodes.Where(n => n.Id == "Marble")) {
			foreach (var node in marble.Nodes) {
				if (The.EventManager.MarbleEvent.ShouldAnimateMarbleOnMatch(GoalTypeExtensions.GetMarbleGoalKind(type))) {
					if (node.Id == "MarbleGroup") {
						node.AsWidget["Marble"].Sprite = The.EventManager.MarbleEvent.GetMarbleSprite();
					} else {
						node.RunAnimation($"Marble{GoalTypeExtensions.GetMarbleGoalIndex(type) + 10:00}");
					}
				} else {
					node.RunAnimation($"Marble{GoalTypeExtensions.GetMarbleGoalIndex(type) + 10:00}");
				}
			}
		}
	}

	/// <summary>
	/// Does nothing unless shown, and clears the flag at once, so repeat calls during hiding are
	/// ignored. In immediate mode, layers drop now and a one-shot handler runs when the Hide
	/// animation stops. The handler is declared null first so the lambda can unsubscribe itself.
	/// </summary>
	private void HideGoalHelper(bool switchLayerImmediately = false, Action onHidden = null) {
		if (!goalHelperShown) {
			return;
		}
		if (switchLayerImmediately) {
			foreach (var goal in goals.Values) {
				goal.Layer = 0;
			}
			boardContainer.Layer = 0;
			((Widget)Root)["GoalHelper"].RunAnimation("Hide");
			// Holds the task current at this moment, so the handler disposes that one even if the
			// field changes before the animation stops.
			var hiddenTask = goalHelperReHighlightMasksTask;
			Action onHelperStopped = null;
			onHelperStopped = () => {
				((Widget)Root)["GoalHelper"].AnimationStopped -= onHelperStopped;
				hiddenTask?.Dispose();
				onHidden.SafeInvoke();
			};
			((Widget)Root)["GoalHelper"].AnimationStopped += onHelperStopped;
		} else {
			Root.Tasks.Add(HideGoalHelperTask(onHidden));
		}
		goalHelperShown = false;
	}

	/// <summary>
	/// Starts Hide and yields the helper to the task. After that it drops the goal and booster
	/// layers, disposes the re-highlight task and invokes the callback.
	/// </summary>
	private IEnumerator<object> HideGoalHelperTask(Action onHidden = null) {
		var boosters = ((Widget)Root)["UIRightBottomGroupRotation"];
		var helper = ((Widget)Root)["GoalHelper"];
		helper.RunAnimation("Hide");
		yield return helper;
		foreach (var goal in goals.Values) {
			goal.Layer = 0;
		}
		boosters.Layer = 0;
		goalHelperReHighlightMasksTask?.Dispose();
		onHidden.SafeInvoke();
	}

	/// <summary>
	/// Flies a matched marble from a board position to its goal icon. The start is converted from
	/// board space into the flying container's space and divided by the spline size; the end tracks
	/// the icon's centre every frame. A random speed of 0.8–1.2 staggers simultaneous flights. In
	/// bot frame-skip mode the flight is skipped, but counting still happens.
	/// </summary>
	protected IEnumerator<object> FlyMarbleTask(Vector2 pos, ItemKind type) {
		var goalType = GoalTypeExtensions.GetGoalTypeFromMarbleKind(type);
		var anim = flyingMarbleProto.DeepCloneFast().AsWidget;
		if (The.EventManager.MarbleEvent.ShouldAnimateMarbleOnMatch(type)) {
			anim["Ico/Ico"].Sprite = The.EventManager.MarbleEvent.GetMarbleSprite();
		} else {
			anim["Ico"].RunAnimation($"Marble{GoalTypeExtensions.GetMarbleGoalIndex(goalType) + 10:00}");
		}
		if (powerUpHelperShown) {
			anim.Layer = pupHelperFlyingAnimLayer;
		}
		var target = goals[goalType]["Ico"];
		flyingAnimsContainer.AddNode(anim);
		var spline = anim["Spline"];
		var startPt = spline.Find<SplinePoint>("Start");
		var endPt = spline.Find<SplinePoint>("End");
		startPt.Position = boardContainer.CalcTransitionToSpaceOf(flyingAnimsContainer) * pos / spline.Size;
		NodeCompatibilityExtensions.Update(anim, 0f);
		anim.AnimationSpeed = Mathf.RandomFloat(0.8f, 1.2f);
		if (!Match.Testing.Bot.FrameSkipMode) {
			anim.RunAnimation("Start");
			while (anim.DefaultAnimation.IsRunning) {
				endPt.Position = target.CalcTransitionToSpaceOf(flyingAnimsContainer) * (target.Size * 0.5f) / spline.Size;
				yield return null;
			}
		}
		// Counts only after arrival. The marble event is credited only outside the editor and when
		// replacement applies to this kind; the cascade event is credited when it animates this
		// kind.
		matchedMarbles[(int)type]++;
		if (!LaunchedFromEditor && The.EventManager.MarbleEvent.ShouldReplaceItems(info, Tier) && info.IsMarbleReplacement(type)) {
			The.EventManager.MarbleEvent.TrySetCollected(type);
		}
		int collected = The.EventManager.MarbleEvent.CurrentCollectedMarbles;
		this.UpdateEventIconScore<MarbleEvent>(collected);
		if (The.EventManager.ActualCascadeEvent.ShouldAnimateMarbles(type)) {
			CascadeEventScores++;
			The.EventManager.ActualCascadeEvent.TrySetCollected(type);
			this.UpdateEventIconScore<CascadeEvent>(CascadeEventScores);
		}
		anim.Unlink();
	}

	/// <summary>
	/// Same flight as FlyMarbleTask, but aimed at an event icon on layer 21 with no frame-skip
	/// shortcut. It credits the marble event outside the editor whenever items are being replaced,
	/// without the per-kind replacement check.
	/// </summary>
	private IEnumerator<object> FlyMarbleEventItemTask(Vector2 position, ItemKind type, GameScreenIcon icon) {
		var anim = flyingMarbleProto.DeepCloneFast() as Widget;
		anim["Ico/Ico"].Sprite = The.EventManager.MarbleEvent.GetMarbleSprite();
		anim.Layer = 21;
		flyingAnimsContainer.AddNode(anim);
		var target = icon.GetFlyingItemTarget();
		var spline = anim["Spline"];
		var startPt = spline.Find<SplinePoint>("Start");
		var endPt = spline.Find<SplinePoint>("End");
		startPt.Position = boardContainer.CalcTransitionToSpaceOf(flyingAnimsContainer) * position / spline.Size;
		NodeCompatibilityExtensions.Update(anim, 0f);
		anim.AnimationSpeed = Mathf.RandomFloat(0.8f, 1.2f);
		anim.RunAnimation("Start");
		while (anim.DefaultAnimation.IsRunning) {
			endPt.Position = target.CalcTransitionToSpaceOf(flyingAnimsContainer) * (target.Size * 0.5f) / spline.Size;
			yield return null;
		}
		icon.ShowCollectedAnimation();
		matchedMarbles[(int)type]++;
		if (!LaunchedFromEditor && The.EventManager.MarbleEvent.ShouldReplaceItems(info, Tier)) {
			The.EventManager.MarbleEvent.TrySetCollected(type);
		}
		icon.Update(The.EventManager.MarbleEvent.CurrentCollectedMarbles);
		anim.Unlink();
	}

	/// <summary>
	/// Cascade variant of the event flight. It takes the sprite for the kind from the board and
	/// always raises the cascade score and credits the event, even in the editor.
	/// </summary>
	private IEnumerator<object> FlyCascadeEventItemTask(Vector2 position, ItemKind type, GameScreenIcon icon) {
		var anim = flyingMarbleProto.DeepCloneFast().AsWidget;
		anim["Ico/Ico"].Sprite = Board.GetMarbleSprite(type);
		anim.Layer = 21;
		flyingAnimsContainer.AddNode(anim);
		var target = icon.GetFlyingItemTarget();
		var spline = anim["Spline"];
		var startPt = spline.Find<SplinePoint>("Start");
		var endPt = spline.Find<SplinePoint>("End");
		startPt.Position = boardContainer.CalcTransitionToSpaceOf(flyingAnimsContainer) * position / spline.Size;
		NodeCompatibilityExtensions.Update(anim, 0f);
		anim.AnimationSpeed = Mathf.RandomFloat(0.8f, 1.2f);
		anim.RunAnimation("Start");
		while (anim.DefaultAnimation.IsRunning) {
			endPt.Position = target.CalcTransitionToSpaceOf(flyingAnimsContainer) * (target.Size * 0.5f) / spline.Size;
			yield return null;
		}
		icon.ShowCollectedAnimation();
		matchedMarbles[(int)type]++;
		CascadeEventScores++;
		The.EventManager.ActualCascadeEvent.TrySetCollected(type);
		icon.Update(CascadeEventScores);
		anim.Unlink();
	}

	/// <summary>
	/// A second spline and icon are used when the multiplier is active at launch time. The item
	/// loses its decorative flag right after launch, but crediting happens at the count marker, not
	/// at the end. If that marker is absent, nothing is credited.
	/// </summary>
	private IEnumerator<object> FlyDecorativeItemTask(Item item, GameScreenIcon icon) {
		var position = item.position;
		var ani = flyingDecorativeItemProto.DeepCloneFast() as Widget;
		ani.Layer = 21;
		ani["ItemGroup/Ico"].RunAnimation("Spawn");
		var decorativeEvent = The.EventManager.DecorativeEvent;
		var now = TimeServer.GetTime(false);
		bool multiplierActive = decorativeEvent.IsMultiplierActive(now);
		if (multiplierActive) {
			ani["ItemGroupM/Ico"].RunAnimation("Spawn");
		}
		flyingAnimsContainer.AddNode(ani);
		var target = icon.GetFlyingItemTarget();
		var splines = new List<Widget>();
		splines.Add(ani["Spline"]);
		if (multiplierActive) {
			splines.Add(ani["SplineM"]);
		}
		foreach (var spline in splines) {
			var startPt = spline.Find<SplinePoint>("Start");
			startPt.Position = boardContainer.CalcTransitionToSpaceOf(flyingAnimsContainer) * position / spline.Size;
		}
		ani.AnimationSpeed = Mathf.RandomFloat(0.8f, 1.2f);
		if (multiplierActive) {
			ani.RunAnimation("StartMultiplier");
		} else {
			ani.RunAnimation("Start");
		}
		// The path-orientation animation runs only when the item icon defines a FlyingAnimation.
		if (ani["ItemGroup/Ico"].Animations.TryFind("FlyingAnimation", out var flyingAnimation)) {
			ani.RunAnimation("On", "AlongPathOrientation");
			flyingAnimation.Run("Start");
			if (multiplierActive) {
				ani["ItemGroupM/Ico"].RunAnimation("Start", "FlyingAnimation");
			}
		}
		item.HasDecorativeItem = false;
		string countMarkerId = multiplierActive ? "CountAniMultiplier" : "CountAni";
		if (ani.DefaultAnimation.Markers.TryFind(countMarkerId, out var countMarker)) {
			countMarker.CustomAction += () => {
				icon.ShowCollectedAnimation();
				if (!LaunchedFromEditor) {
					// Uses the launch time, so the multiplier decision matches the splines chosen.
					// A MultiplierValue of 3 credits three items.
					if (decorativeEvent.IsMultiplierActive(now)) {
						for (int i = 0; i < The.EventManager.DecorativeEvent.MultiplierValue; i++) {
							The.EventManager.DecorativeEvent.TrySetCollected();
						}
					} else {
						The.EventManager.DecorativeEvent.TrySetCollected();
					}
				}
				icon.Update(The.EventManager.DecorativeEvent.CurrentCollectedItems);
			};
		}
		while (ani.DefaultAnimation.IsRunning) {
			foreach (var spline in splines) {
				spline.Find<SplinePoint>("End").Position = target.CalcTransitionToSpaceOf(flyingAnimsContainer) * (target.Size * 0.5f) / spline.Size;
			}
			yield return null;
		}
		ani.UnlinkAndDispose();
	}
}
