/*
 * Animates collected items (marbles, resources, hidden objects, cornerstones, tournament score)
 * flying from the board to their HUD targets, and runs the level's opening sequence. Most fly
 * coroutines clone a prototype widget, place its spline start at the board position, and re-aim
 * the spline end at the target's centre every frame until the clip ends. Only then do they bump
 * the matching counter, pulse the goal icon and unlink the clone. The file also steps the level's
 * extra animation and its per-wall animations, and records booster and power-up use for analytics.
 * The opening sequence runs goals dialog, longboard pan, tutorial, then places pre-level boosters,
 * whose icons fly into their cells before the board transition starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Tutorial;
using Match.Analytics;
using Match.Data;

namespace Match.ScreensAndDialogs.GameScreen
{
	public partial class GameScreen : Dialog
	{
		/// <summary>
		/// Picks the icon clip from the goal's marble index offset by 10, so index 2 plays
		/// "Marble12". The target lookup goals[goalType] runs without a check, so the marble's goal
		/// must be present in goals. matchedMarbles[type] grows only once the flight has finished,
		/// not at launch.
		/// </summary>
		private IEnumerator<object> FlyMarbleTask(Vector2 pos, int type)
		{
			var goalType = GoalTypeExtensions.GetGoalTypeFromMarbleKind(type);
			var anim = flyingMarbleProto.DeepCloneFast() as Widget;
			anim["Ico"].RunAnimation(string.Format("Marble{0:00}", 10 + GoalTypeExtensions.GetMarbleGoalIndex(goalType)));
			bool hasGoal = goals.ContainsKey(goalType);
			bool isGoalReached = goalReached.Contains(goalType);
			if (powerUpHelperShown) {
				anim.Layer = pupHelperFlyingAnimLayer;
			}
			Widget target = goals[goalType]["Ico"];
			flyingAnimsContainer.AddNode(anim);
			var spline = anim["Spline"];
			var startPt = spline.Find<SplinePoint>("Start");
			var endPt = spline.Find<SplinePoint>("End");
			// The board-space position is mapped into the container's space and divided by the
			// spline size, giving a fraction of the spline; for example, (200,100) in a 400×400
			// spline becomes (0.5,0.25).
			startPt.Position = (boardContainer.CalcTransitionToSpaceOf(flyingAnimsContainer) * pos) / spline.Size;
			anim.Update(0);
			// A random speed between 0.8 and 1.2 keeps items launched in the same frame from
			// landing in lockstep.
			anim.AnimationSpeed = Mathf.RandomFloat(0.8f, 1.2f);
			anim.RunAnimation("Start");
			while (anim.IsRunning) {
				// Recomputed every frame so the end point follows the target's centre (half its
				// size in its own space) even if the target moves during the flight.
				endPt.Position = target.CalcTransitionToSpaceOf(flyingAnimsContainer) * (target.Size * 0.5f) / spline.Size;
				yield return null;
			}
			matchedMarbles[type]++;
			anim.Unlink();
		}

		private IEnumerator<object> FlyResTask(Vector2 pos, int type)
		{
			GoalType goal;
			Widget anim;
			// Type 0 maps to Tech and 1 to Art; any other value, not only 2, falls through to Sci.
			if (type == 0) {
				anim = flyingTechProto.DeepCloneFast() as Widget;
				goal = GoalType.Tech;
			} else if (type == 1) {
				anim = flyingArtProto.DeepCloneFast() as Widget;
				goal = GoalType.Art;
			} else {
				anim = flyingSciProto.DeepCloneFast() as Widget;
				goal = GoalType.Sci;
			}
			if (powerUpHelperShown) {
				anim.Layer = pupHelperFlyingAnimLayer;
			}
			anim.Visible = true;
			bool hasGoal = goals.ContainsKey(goal);
			bool isGoalReached = goalReached.Contains(goal);
			// Goal state is captured at launch: with no goal, or one already reached, the item
			// flies to the "Tiers" widget instead. The same flags decide the pulse after landing,
			// even if the goal completes mid-flight.
			Widget target = hasGoal && !isGoalReached ? goals[goal]["Ico"] : Root["Tiers"];
			flyingAnimsContainer.AddNode(anim);
			var spline = anim["Spline"];
			var startPt = spline.Find<SplinePoint>("Start");
			var endPt = spline.Find<SplinePoint>("End");
			startPt.Position = (boardContainer.CalcTransitionToSpaceOf(flyingAnimsContainer) * pos) / spline.Size;
			anim.Update(0);
			anim.AnimationSpeed = Mathf.RandomFloat(0.8f, 1.2f);
			anim.RunAnimation("Start");
			while (anim.IsRunning) {
				endPt.Position = target.CalcTransitionToSpaceOf(flyingAnimsContainer) * (target.Size * 0.5f) / spline.Size;
				yield return null;
			}
			// Uses the raw resource type as the index, so it shares the counters that
			// FlyMarbleTask increments.
			matchedMarbles[type]++;
			if (hasGoal && !isGoalReached) {
				var animateWid = goals[goal]["IcoGroup"];
				// Skipping the pulse while it already runs keeps several arrivals in a row from
				// restarting it.
				if (!animateWid.IsRunning) {
					animateWid.RunAnimation("Update");
				}
			}
			anim.Unlink();
		}

		private IEnumerator<object> FlyBloggerTournamentTask(int score, Vector2 position)
		{
			// The flight only runs when soIndex is -1; otherwise the score is added at once with
			// no animation.
			if (soIndex == -1) {
				var anim = flyingTournamentScore.DeepCloneFast() as Widget;
				anim.Layer = 20;
				flyingAnimsContainer.AddNode(anim);
				// The HUD path depends on orientation, read once at launch, so rotating mid-flight
				// keeps the old target.
				string rotationGroup = The.Application.IsPortraitOrientation ? "Portrait" : "Landscape";
				Widget target = Root[string.Format("UILeftTopGroupRotation/BonusGroup/BloggerTournament/BloggerTournament{0}/LineIconGroup", rotationGroup)];
				var spline = anim["Spline"];
				var startPt = spline.Find<SplinePoint>("Start");
				var endPt = spline.Find<SplinePoint>("End");
				startPt.Position = (boardContainer.CalcTransitionToSpaceOf(flyingAnimsContainer) * position) / spline.Size;
				anim.Update(0);
				anim.AnimationSpeed = Mathf.RandomFloat(0.8f, 1.2f);
				anim.RunAnimation("Start");
				while (anim.IsRunning) {
					endPt.Position = target.CalcTransitionToSpaceOf(flyingAnimsContainer) * (target.Size * 0.5f) / spline.Size;
					yield return null;
				}
				if (!target.ParentWidget["LineIconGroup"].IsRunning) {
					target.ParentWidget["LineIconGroup"].RunAnimation("Start");
				}
				anim.Unlink();
			}
			// Reached after the flight when it runs, so the displayed score rises when the item
			// lands.
			TournamentScore += score;
		}

		private IEnumerator<object> FlyHiddenObjectTask(HiddenObject ho, Widget w)
		{
			var anim = flyingHiddenObjectProto.DeepCloneFast() as Widget;
			// The board's own widget is moved into the flying clone rather than copied.
			anim["MarbleGroup"].PushNode(w);
			flyingAnimsContainer.AddNode(anim);
			Widget target = goals[GoalType.HiddenObject]["Ico"];
			var spline = anim["Spline"];
			var startPt = spline.Find<SplinePoint>("Start");
			var endPt = spline.Find<SplinePoint>("End");
			// Position must be read before CenterOnParent overwrites it. Scale and rotation are
			// compensated by the board-to-group transform so the object keeps its on-board look
			// after reparenting.
			var pos = w.Position;
			var trans = boardContainer.CalcTransformInSpaceOf(anim["MarbleGroup"]);
			w.Scale = w.Scale * trans.Scale;
			w.Rotation = w.Rotation + trans.Rotation;
			w.CenterOnParent();
			startPt.Position = (boardContainer.CalcTransitionToSpaceOf(flyingAnimsContainer) * pos) / spline.Size;
			anim.Update(0);
			anim.AnimationSpeed = Mathf.RandomFloat(0.8f, 1.2f);
			anim.RunAnimation("Start");
			while (anim.IsRunning) {
				endPt.Position = target.CalcTransitionToSpaceOf(flyingAnimsContainer) * (target.Size * 0.5f) / spline.Size;
				yield return null;
			}
			collectedHiddenObjects++;
			var animateWid = goals[GoalType.HiddenObject]["IcoGroup"];
			if (!animateWid.IsRunning) {
				animateWid.RunAnimation("Update");
			}
			anim.Unlink();
		}

		private IEnumerator<object> FlyStoneTask(Vector2 pos)
		{
			var anim = flyingCornerstoneProto.DeepCloneFast() as Widget;
			anim.Visible = true;
			// The flying souvenir shows the same texture the board uses for cornerstones.
			anim
				["Souvenir"]
					.Texture = board.GetCornerstoneTexture();
			flyingAnimsContainer.AddNode(anim);
			Widget target = goals[GoalType.Cornerstone]["Ico"];
			var spline = anim["Spline"];
			var startPt = spline.Find<SplinePoint>("Start");
			var endPt = spline.Find<SplinePoint>("End");
			startPt.Position = (boardContainer.CalcTransitionToSpaceOf(flyingAnimsContainer) * pos) / spline.Size;
			anim.Update(0);
			anim.AnimationSpeed = Mathf.RandomFloat(0.8f, 1.2f);
			anim.RunAnimation("Start");
			while (anim.IsRunning) {
				endPt.Position = target.CalcTransitionToSpaceOf(flyingAnimsContainer) * (target.Size * 0.5f) / spline.Size;
				yield return null;
			}
			droppedStones++;
			var animateWid = goals[GoalType.Cornerstone]["IcoGroup"];
			if (!animateWid.IsRunning) {
				animateWid.RunAnimation("Update");
			}
			anim.Unlink();
		}

		private Node GetExtraAnimationController()
		{
			// Prefers an "_Internal" child as the animation driver and falls back to
			// extraAnimation itself. The result is null when extraAnimation is null.
			var node = extraAnimation != null ? extraAnimation.TryFindNode("_Internal") : null;
			return node ?? extraAnimation;
		}

		private void GetExtraAnimationStages()
		{
			var controller = GetExtraAnimationController();
			extraAnimationStages = 0;
			// Counts consecutive markers "1", "2", … and stops at the first gap, so markers 1, 2,
			// 3 and 5 give 3 stages. The controller must be non-null here.
			while (controller.Markers.TryFind((extraAnimationStages + 1).ToString()) != null) {
				extraAnimationStages++;
			}
		}

		private bool IsExtraAnimationWithNewWallsPlaying()
		{
			bool isPlaying = extraAnimation.IsRunning;
			foreach (var wall in extraAnimationWalls)
				isPlaying |= wall.IsRunning;
			return isPlaying;
		}

		private void TryAdvanceExtraAnimationWithNewWalls()
		{
			// Takes a fresh snapshot of remaining hits per wall index. Every cell's wallIndex must
			// be below clearWallsGoal. When several cells share an index, the last one scanned
			// (column by column) wins.
			var tempWallsRemainingHits = new int[clearWallsGoal];
			for (int i = 0; i < board.Width; ++i) {
				for (int j = 0; j < board.Height; ++j) {
					var cell = board.Cells[i, j];
					if (cell != null && cell.wallIndex >= 0)
						tempWallsRemainingHits[cell.wallIndex] = cell.blockedHitCount;
				}
			}
			bool walksClearedAllHits = true;
			// This checks the stored counts, not the snapshot, so the final clip can only come
			// after every wall's stored count has been advanced to 0 by the branch below.
			for (int i = 0; i < wallsRemainingHits.Length; ++i) {
				if (wallsRemainingHits[i] != 0) {
					walksClearedAllHits = false;
					break;
				}
			}
			if (walksClearedAllHits) {
				if (!extraAnimationFinalPlayed) {
					bool extraAnimationsStopped = extraAnimation.IsStopped;
					if (extraAnimationsStopped) {
						foreach (var exAnimWall in extraAnimationWalls) {
							if (exAnimWall.IsRunning) {
								extraAnimationsStopped = false;
								break;
							}
						}
					}
					// The final clip plays once, and only when the main and every wall animation
					// are stopped; otherwise a later call retries.
					if (extraAnimationsStopped) {
						extraAnimation.RunAnimation("final");
						extraAnimationFinalPlayed = true;
					}
				}
			} else {
				for (int i = 0; i < wallsRemainingHits.Length; ++i) {
					var extraAnimationWall = extraAnimationWalls[i];
					// A wall whose count has changed adopts the new value only when both its own
					// and the main animation are idle. A busy wall keeps its old count and catches
					// up on a later call.
					if (wallsRemainingHits[i] == tempWallsRemainingHits[i])
						continue;
					bool extraAnimationsStopped = extraAnimation.IsStopped && extraAnimationWall.IsStopped;
					if (extraAnimationsStopped) {
						wallsRemainingHits[i] = tempWallsRemainingHits[i];
						// The marker is the number of hits already dealt; for example, wallStages
						// 3 with 1 hit left runs marker "2". This assumes extraAnimationWalls is
						// at least as long as wallsRemainingHits.
						extraAnimationWalls[i].RunAnimation(
							(wallStages - wallsRemainingHits[i]).ToString());
					}
				}
			}
		}

		private void AdvanceExtraAnimation()
		{
			// The marker name is the sum of both stage counters; for example, 2 and 1 run marker
			// "3".
			GetExtraAnimationController().RunAnimation((lastBoardExtraAnimationStage + currentExtraAnimationStage).ToString());
		}

		private void HighlightExtraAnimation()
		{
			// The flag keeps "Show" from replaying on repeated calls, and lets
			// UnhighlightExtraAnimation know whether a "Hide" is due.
			if (extraAnimationHighlight != null && !extraAnimationHighlighted) {
				extraAnimationHighlight.RunAnimation("Show");
				extraAnimationHighlighted = true;
			}
		}

		private void UnhighlightExtraAnimation()
		{
			if (extraAnimationHighlighted) {
				extraAnimationHighlight.RunAnimation("Hide");
				extraAnimationHighlighted = false;
			}
		}

		private bool IsExtraAnimationPlaying()
		{
			var controller = GetExtraAnimationController();
			// Returns false rather than throwing when there is no extra animation.
			return controller != null && !controller.IsStopped;
		}

		void AddUsedPowerUpToStatistics(string kontagentName)
		{
			// Usage is tallied per name under "<name>_used". The tier is reported 1-based, with 0
			// sent when Tier is negative.
			string statisticsKey = kontagentName + "_used";
			if (!powerUpUsageStatistics.TryGetValue(statisticsKey, out int count))
				count = 0;
			powerUpUsageStatistics[statisticsKey] = count + 1;
			DataTracking.FireEventSpendPowerup(kontagentName, 1, "level", city, LevelTitle, Tier >= 0 ? Tier + 1 : 0);
		}

		void KontagentBoosterUseEvent(string kontagentName)
		{
			if (kontagentEvent != null) {
				// Booster use is tagged "prelevel" and power-up use "in_level"; both also go to
				// the usage tally.
				kontagentEvent(kontagentName, -1, "economy", "prelevel", "use");
			}
			AddUsedPowerUpToStatistics(kontagentName);
		}

		void KontagentPowerUpUseEvent(string kontagentName)
		{
			if (kontagentEvent != null) {
				kontagentEvent(kontagentName, -1, "economy", "in_level", "use");
			}
			AddUsedPowerUpToStatistics(kontagentName);
		}

		void KontagentPowerUpPurchaseEvent(string kontagentName, int count, int coinsSpent)
		{
			if (kontagentEvent != null) {
				// A purchase sends two events, one with the item count and one with the coins
				// spent, and is not added to the usage tally.
				kontagentEvent(kontagentName, count, "economy", "in_level", "purchase");
				kontagentEvent(kontagentName, coinsSpent, "economy", "premium_currency_spend", "item_purchase");
			}
		}

		private IEnumerator<object> SetupBonuses()
		{
			// Each selected booster follows the same steps: place it on board cells, clear the
			// selection flag, and decrement its count (never below 0) unless it is timed. Then log
			// the use.
			bool hasChanges = false;
			var gameProgress = The.Progress;
			// Previously generated bonuses are the value of this dictionary. For best gameplay experience this dictionary must have size value in range [0..4].
			Dictionary<string, List<IntVector2>> generatedBonuses = new Dictionary<string, List<IntVector2>>();
			// Lightning
			if (The.Progress.BoosterLightningSelected) {
				generatedBonuses.Add("Lightning", new List<IntVector2>());
				for (int i = 0; i < 3; ++i) {
					// Runs three times, each time picking from cells that pass the strict check,
					// with the loose set passed as the alternative. Chosen cells get item kind -2.
					board.SpecificCellPositions(CanPlaceInitialBonusHereStrict_NotMarbleBased).ForRandomIn(
						board.SpecificCellPositions(CanPlaceInitialBonusHereLoose_NotMarbleBased),
						(pos) => {
						generatedBonuses["Lightning"].Add(pos);
						board.GetCell(pos).Item.kind = -2;
					});
				}
				The.Progress.BoosterLightningSelected = false;
				if (!Boosters.IsTimedBooster(BoosterType.Lightning, gameProgress)) {
					The.Progress.BoosterLightningCount = Math.Max(The.Progress.BoosterLightningCount - 1, 0);
				}
				hasChanges = true;
				KontagentBoosterUseEvent(Boosters.GetKontagentName(BoosterType.Lightning));
			}
			if (The.Progress.BoosterEnergySelected) {
				generatedBonuses.Add("Energy", new List<IntVector2>());
				// Energy places three different bombs. Highlight timers of 1.5, 2 and 2.5 stagger
				// their highlights. Summary counts are skipped once the test bot has made a turn.
				board.SpecificCellPositions(CanPlaceInitialBonusHereStrict_MarbleBased).ForRandomIn(
					board.SpecificCellPositions(CanPlaceInitialBonusHereLoose_MarbleBased),
					(pos) => {
						if (!Testing.Bot.MadeTestTurn)
							LevelPlaySummary.EarnedBomb3x3Bonuses++;
					generatedBonuses["Energy"].Add(pos);
					board.GetCell(pos).Item.bonus = BonusType.AreaBomb;
					board.GetCell(pos).Item.bonusHighlightTimer = 1.5f;});
				board.SpecificCellPositions(CanPlaceInitialBonusHereStrict_MarbleBased).ForRandomIn(
					board.SpecificCellPositions(CanPlaceInitialBonusHereLoose_MarbleBased),
					(pos) => {
						if (!Testing.Bot.MadeTestTurn)
							LevelPlaySummary.EarnedLinearBonuses++;
						generatedBonuses["Energy"].Add(pos);
					board.GetCell(pos).Item.bonus = BonusType.HorizontalBomb;
					board.GetCell(pos).Item.bonusHighlightTimer = 2;});
				board.SpecificCellPositions(CanPlaceInitialBonusHereStrict_MarbleBased).ForRandomIn(
					board.SpecificCellPositions(CanPlaceInitialBonusHereLoose_MarbleBased),
					(pos) => {
						if (!Testing.Bot.MadeTestTurn)
							LevelPlaySummary.EarnedLinearBonuses++;
						generatedBonuses["Energy"].Add(pos);
					board.GetCell(pos).Item.bonus = BonusType.VerticalBomb;
					board.GetCell(pos).Item.bonusHighlightTimer = 2.5f;});
				The.Progress.BoosterEnergySelected = false;
				if (!Boosters.IsTimedBooster(BoosterType.Energy, gameProgress)) {
					The.Progress.BoosterEnergyCount = Math.Max(The.Progress.BoosterEnergyCount - 1, 0);
				}
				hasChanges = true;
				KontagentBoosterUseEvent(Boosters.GetKontagentName(BoosterType.Energy));
			}
			// Kites
			if (The.Progress.BoosterKitesSelected) {
				generatedBonuses.Add("Kites", new List<IntVector2>());
				for (int i = 0; i < 3; ++i) {
					board.SpecificCellPositions(CanPlaceInitialBonusHereStrict_MarbleBased).ForRandomIn(
						board.SpecificCellPositions(CanPlaceInitialBonusHereLoose_MarbleBased),
						(pos) => {
						generatedBonuses["Kites"].Add(pos);
						board.GetCell(pos).Item.bonus = BonusType.Kite;
					});
				}
				The.Progress.BoosterKitesSelected = false;
				if (!Boosters.IsTimedBooster(BoosterType.Kites, gameProgress)) {
					The.Progress.BoosterKitesCount = Math.Max(The.Progress.BoosterKitesCount - 1, 0);
				}
				hasChanges = true;
				KontagentBoosterUseEvent(Boosters.GetKontagentName(BoosterType.Kites));
			}
			// Plasma
			if (The.Progress.BoosterPlasmaBallSelected) {
				generatedBonuses.Add("PlasmaBall", new List<IntVector2>());
				var spawnPoint = Board.InvalidCell;
				// First tries strict cells that are also cornerstone spawners. Only when none is
				// used does it fall back to the general strict/loose choice.
				if (!board.SpecificCellPositions(
					pos => CanPlaceInitialBonusHereStrict_NotMarbleBased(pos)
						&& board.GetCell(pos).cornerstoneSpawner
					).ForRandomIn(cellPos => spawnPoint = cellPos)) {
					board
						.SpecificCellPositions(CanPlaceInitialBonusHereStrict_NotMarbleBased)
						.ForRandomIn(
							board.SpecificCellPositions(CanPlaceInitialBonusHereLoose_NotMarbleBased),
							cellPos => spawnPoint = cellPos);
				}
				// The count is decremented only if a valid cell was found, but the selection flag
				// is cleared and the use logged either way.
				if (board.IsValidCell(spawnPoint)) {
					board.GetCell(spawnPoint).Item.kind = -4;
					if (!Boosters.IsTimedBooster(BoosterType.PlasmaBall, gameProgress)) {
						The.Progress.BoosterPlasmaBallCount = Math.Max(The.Progress.BoosterPlasmaBallCount - 1, 0);
					}
					generatedBonuses["PlasmaBall"].Add(spawnPoint);
				}
				The.Progress.BoosterPlasmaBallSelected = false;
				hasChanges = true;
				KontagentBoosterUseEvent(Boosters.GetKontagentName(BoosterType.PlasmaBall));
			}
			// Saves once, after all boosters are consumed, instead of per booster.
			if (hasChanges) {
				The.ApplicationData.Save();
			}
			// With four booster branches the count is at most 4, so the else branch covers the
			// case where no booster was selected.
			if (generatedBonuses.Count > 0 && generatedBonuses.Count <= 4) {
				List<Task> flyTasks = new List<Task>();
				List<Widget> bonuses = new List<Widget>();
				Widget preLevelBonusAnimation = Root["PreLevelBonusAnimation"];
				// The strip layout is chosen by count; for example, three boosters play
				// "Boosts03".
				preLevelBonusAnimation["BoostsIconsGroup"].RunAnimation("Boosts0" + generatedBonuses.Count);
				foreach (var el in generatedBonuses.Select((value, index) => new {value, index})) {
					// The entry at index n fills HUD slot "Boost0" + (n + 1), with its button
					// disabled and counter and plus hidden.
					Widget icon = Root["Boost0" + (el.index + 1)];
					icon["IcoGroup"].RunAnimation(el.value.Key);
					icon["BtnBonus"].HitTestMethod = HitTestMethod.Skip;
					icon["CounterGroup"].Visible = false;
					icon["PlusGroup"].Visible = false;
					var powerup = el.value;
					foreach (var gridPosition in powerup.Value) {
						// One clone per placed cell, so three Lightning cells launch three
						// separate icons from the same slot.
						var bonus = new Frame("Shell/UiScenes/BonusTemplate");
						bonus.Pivot = icon.Pivot;
						bonus.Position = icon.Position;
						bonus.Size = icon.Size;
						bonus.AddToNode(icon.Parent);
						bonus["BtnBonus"].HitTestMethod = HitTestMethod.Skip;
						bonus["IcoGroup"].RunAnimation(el.value.Key);
						bonus["CounterGroup"].Visible = false;
						bonus["PlusGroup"].Visible = false;
						bonuses.Add(bonus);
						bonus.Visible = false;
						var flyTask = new Task(FlyToCell(bonus, gridPosition));
						// Advancing by zero runs FlyToCell's first step, so each clone starts at
						// its slot at scale 0.75 and full opacity. The task is only handed to
						// Root.Tasks at the "SpawnNow" marker.
						flyTask.Advance(0f);
						flyTasks.Add(flyTask);
					}
				}
				bool spawnStarted = false;
				preLevelBonusAnimation.RunAnimation("Start");
				preLevelBonusAnimation.Markers["SpawnNow"].CustomAction = () => {
					foreach (var task in flyTasks) {
						Root.Tasks.Add(task);
					}
					spawnStarted = true;
				};

				bonuses.ForEach((b) => b.Visible = true);
				// Waits for the marker callback, then half a second, before starting the board
				// transition while the icons are still flying.
				while (!spawnStarted)
					yield return null;
				yield return 0.5f;
				board.StartTransition();
				while (flyTasks.Any((t) => !t.Completed))
					yield return null;
				// The clones are disposed only after every flight task has completed.
				bonuses.ForEach(b => b.UnlinkAndDispose());
				bonuses.Clear();
			} else {
				board.StartTransition();
			}
		}

		private IEnumerator<object> FlyToCell(Widget widget, IntVector2 cell)
		{
			var cellCenter = board.CellCenter(cell);
			// The cell centre is converted into the widget's parent space because Position is
			// relative to the parent.
			var target = boardContainer.CalcTransitionToSpaceOf(widget.Parent as Widget) * cellCenter;
			var initial = widget.Position;
			var distance = target - initial;
			var t = 0f;
			const float flySpeed = 0.75f;
			// t grows by delta × 0.75, so a flight lasts about 1.33 s. The loop ends exactly when
			// t clamps to 1.
			while (t != 1) {
				t = Mathf.Min(1f, t + Task.Current.Delta * flySpeed);
				var it = Mathf.Sin(Mathf.HalfPi * t);
				var it2 = Mathf.Pow(t, 4f);
				// Position eases out with sin, and scale shrinks from 0.75 to 0.25. Alpha fades
				// with t⁴, so at t = 0.5 it is about 239 and the icon vanishes mostly at the end.
				widget.Position = initial + distance * it;
				widget.Scale = new Vector2(0.25f + (1f - it) / 2);
				widget.Color = new Color4((byte)(255), (byte)(255), (byte)(255), (byte)(255f - (255f * it2)));
				yield return null;
			}
		}

		private IEnumerator<object> ShowFullLongboardTask()
		{
			// The board stays locked, with teleports hidden, from the start of the pan until it
			// ends.
			board.IsLockedByGameScreenAnimation = true;
			if (deliverStoneGoal > 0) {
				board.ShowCornerstoneTargets();
			}
			board.HideTeleports();
			board.StartTransition();
			// Waits 1.6 s after the transition starts before panning.
			yield return 1.6f;
			board.LongboardPositionFactor = (float)(board.LongboardActiveAreas.Count - 1);
			var lastAreaOffset = board.LongboardOffset;
			var lastAreaCutout = (Rectangle)board.CalcLongboardAreaCutout(board.LongboardActiveAreas.Count - 1);
			var firstAreaCutout = (Rectangle)board.CalcLongboardAreaCutout(0);
			foreach (var k in Task.SinMotion(2f, 1f)) {
				// Board position and cell cutout are blended by the same factor k, between the
				// first and last active areas, so the visible window tracks the movement.
				board.Frame.Position = defaultBoardPosition
					+ (iPhoneBoardOffset * (board.LongboardActiveAreas.Count) + lastAreaOffset) * k;
				board.CellCutout = Rectangle.Lerp(k, firstAreaCutout, lastAreaCutout);
				yield return 0;
			}
			board.LongboardPositionFactor = 0;
			board.IsLockedByGameScreenAnimation = false;
			if (deliverStoneGoal > 0) {
				board.ShowCornerstoneTargets();
			}
			board.ShowTeleports();
		}

		private IEnumerator<object> ShowInitialScreensTask(bool showGoals)
		{
			// These flags stay set for the whole sequence, bonus placement included.
			showingInitialization = true;
			board.ShowingInitialization = true;
			if (showGoals) {
				board.Locked = true;
				board.SuppressMatchTips = true;
				state = State.Greetings;
				if (board.IsLongboard) {
					// A longboard starts framed on its last active area while the goals are shown,
					// and ShowFullLongboardTask then pans it.
					board.CurrentLongboardAreaIndex = board.LongboardActiveAreas.Count - 1;
					board.LongboardPositionFactor = (float)(board.LongboardActiveAreas.Count - 1);
					board.Frame.Position = defaultBoardPosition + board.LongboardOffset;
					board.CellCutoutEnabled = true;
					board.CellCutout = (Rectangle)board.CalcLongboardAreaCutout(board.LongboardActiveAreas.Count - 1);
				}
				var dialog = new LevelGoals(city, info, goalsPanelFiller, SuppressCarnival, soIndex);
				// Each stage waits for the previous one: dialog closed, pan finished, tutorial
				// complete, level-type animations done.
				while (!dialog.IsClosed) {
					yield return null;
				}
				if (board.IsLongboard) {
					yield return ShowFullLongboardTask();
				}
				board.Locked = false;
				state = State.Tutorial;
				inGameTutorial.ShowIfRequired(info.tutorials1, info.tutorials2);
				while (!inGameTutorial.IsComplete) {
					yield return null;
				}
				yield return ShowAnimationsForLevelType();
			}
			// Bonus placement runs whether or not goals were shown, and it starts the board
			// transition.
			yield return SetupBonuses();
			showingInitialization = false;
			board.ShowingInitialization = false;
		}

		private void ShowInitialScreens(bool showGoals)
		{
			// Advancing by zero runs the coroutine up to its first wait, so the initialization
			// flags are set before this method returns.
			Root.Tasks.Add(ShowInitialScreensTask(showGoals)).Advance(0);
		}
	}
}
