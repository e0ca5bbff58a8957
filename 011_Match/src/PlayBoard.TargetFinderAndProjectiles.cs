/*
 * Defines the play board's target-finding rules, a per-cell tally of the goals a hit would
 * advance, and projectiles animated over the board, plus small data holders for tornadoes, scores
 * and found moves. FindCellsWithGoalTargets walks the goal dictionary and, for each goal type it
 * recognises, hands the supplied callback a cell filter, a value function and the goal. CellValue
 * counts, per goal, how many affected cells serve it, caps those counts by the goal dictionary,
 * and recomputes them after cells are withdrawn. Projectiles share a lifetime field that Kill
 * zeroes. KeyProjectile waits out its delay, plays an animation stretched to its lifetime, fires
 * its callback once, and reports death when that animation stops.
 */
using System;
using System.Collections.Generic;
using Lime;
using System.Linq;
using Match.ScreensAndDialogs.GameScreen;

namespace Match
{
	public partial class PlayBoard : Board
	{
		public partial class TargetFinder
		{
			// Lower priorities == higher priority
			// Order is used for finding better targets. Keys have higher priority than blockers
			public enum TargetPriorities
			{
				TimeBombs = 0,
				Keys = 1,
				Goals = 2,
				Blockers = 3,
				ColorBlockerMarbles = 4,
				RandomMarbles = 5,
				RandomMarblesWithBonuses = 6,
				KiteGenerators = 7,
				BlockedKiteGenerators = 8,
			}

			/// <summary>
			/// The callback is invoked with a predicate selecting cells, a function giving each
			/// selected cell a value, and the goal. Goal types not handled by the switch produce no
			/// call. BlockerBomb and Cornerstone can produce several calls.
			/// </summary>
			private void FindCellsWithGoalTargets(Action<CellChecker, Func<Cell, int>, GameScreen.GoalType> AddCellsToGoalTargets, Dictionary<GameScreen.GoalType, int> goalScores)
			{
				var goals = goalScores.Keys;
				if (goals.Any())
				{
					foreach (var goal in goals)
					{
						switch (goal)
						{
							case GameScreen.GoalType.Tile:
							case GameScreen.GoalType.HiddenObject:
								AddCellsToGoalTargets(
									cell => cell.armour != 0,
									cell =>
									{
										// Armour is offset by -1000 so ordinary tile cells score
										// far below the 10000 returned for armoured match-around
										// cells. For example, armour 2 gives -998, or -898 if the
										// cell holds a blocker bomb, flash bomb or cornerstone.
										int priority = cell.armour - 1000;
										if (cell.Item != null && (cell.Item.kind == ItemKind.BlockerBomb || cell.Item.kind == ItemKind.FlashBomb || cell.Item.kind == ItemKind.Cornerstone))
										{
											priority += 100;
										}
										// This check runs after the bonus is added, so an armoured
										// match-around cell always returns 10000 whatever item it
										// holds.
										if (cell.armour > 0 && cell.IsMatchAround)
										{
											return 10000;
										}
										return priority;
									}, goal);
								break;
							case GameScreen.GoalType.AreaBomb:
								AddCellsToGoalTargets(
									cell => cell.Item != null && cell.Item.bonus == BonusType.AreaBomb,
									cell => cell.GetBlockerHitPoints(), goal);
								break;
							case GameScreen.GoalType.LineBomb:
								AddCellsToGoalTargets(
									cell => cell.Item != null && (cell.Item.bonus == BonusType.HorizontalBomb || cell.Item.bonus == BonusType.VerticalBomb),
									cell => cell.GetBlockerHitPoints(), goal);
								break;
							case GameScreen.GoalType.Ice:
								AddCellsToGoalTargets(
									cell => cell.IsIce,
									cell => cell.GetBlockerHitPoints(), goal);
								break;
							case GameScreen.GoalType.Desert:
								AddCellsToGoalTargets(
									cell => cell.blocked == -2,
									cell => 1, goal);
								break;
							case GameScreen.GoalType.MatchAround:
								// A match-around cell stays a target while either direction is
								// unbroken. Its value is the levels still left, e.g. 3 levels at
								// level 1 gives 2.
								AddCellsToGoalTargets(
									cell => cell.IsMatchAround && (!cell.MatchAroundVertBroken || !cell.MatchAroundHorzBroken),
									cell => cell.MatchAroundItem.NumLevels - cell.MatchAroundItem.Level, goal);
								break;
							case GameScreen.GoalType.Walker:
								AddCellsToGoalTargets(
									cell => cell.blocked == 10,
									cell => board.FindWalker(cell.Position).StepsLeft, goal);
								break;
							case GameScreen.GoalType.Trash:
								AddCellsToGoalTargets(
									cell => cell.Item != null && cell.Item.IsTrash,
									cell => Item.GetTrashLevel(cell.Item.kind), goal);
								break;
							case GameScreen.GoalType.Tech:
								AddCellsToGoalTargets(
									cell => cell.Item != null && cell.Item.kind == ItemKind.Marble1,
									cell => cell.GetBlockerHitPoints() + 1000, goal);
								break;
							case GameScreen.GoalType.Sci:
								AddCellsToGoalTargets(
									cell => cell.Item != null && cell.Item.kind == ItemKind.Marble3,
									cell => cell.GetBlockerHitPoints() + 1000, goal);
								break;
							case GameScreen.GoalType.Art:
								AddCellsToGoalTargets(
									cell => cell.Item != null && cell.Item.kind == ItemKind.Marble2,
									cell => cell.GetBlockerHitPoints() + 1000, goal);
								break;
							case GameScreen.GoalType.Obstacle:
								AddCellsToGoalTargets(
									cell => cell.IsObstacle,
									cell => cell.GetBlockerHitPoints(), goal);
								break;
							case GameScreen.GoalType.Sticker:
								AddCellsToGoalTargets(
									cell => cell.IsRegeneratingSticker,
									cell => cell.GetBlockerHitPoints(), goal);
								break;
							case GameScreen.GoalType.Generator:
								AddCellsToGoalTargets(
									cell => cell.IsGenerator,
									cell => 1, goal);
								break;
							case GameScreen.GoalType.BlockerBomb:
								// Each blocker bomb on the board adds its own target set. If two
								// bombs share a basis item kind, the same cells are offered twice.
								foreach (var blockerBombCell in board.SpecificCells(cell => cell.Item != null && cell.Item.kind == ItemKind.BlockerBomb))
								{
									AddCellsToGoalTargets(
										cell => cell.Item != null && cell.Item.kind == blockerBombCell.Item.blockerBombBasisItemKind,
										cell => cell.GetBlockerHitPoints() + board.BlockerBombCapacity - blockerBombCell.Item.blockerBombCollectedItems, goal);
								}
								break;
							case GameScreen.GoalType.BakingMold:
								AddCellsToGoalTargets(
									cell => cell.IsBakingMold,
									cell => board.GetBakingMoldCells(cell.BakingMold).Sum(c => c.GetBlockerHitPoints()),
									goal
								);
								break;
							case GameScreen.GoalType.Marble00:
							case GameScreen.GoalType.Marble01:
							case GameScreen.GoalType.Marble02:
							case GameScreen.GoalType.Marble03:
							case GameScreen.GoalType.Marble04:
							case GameScreen.GoalType.Marble05:
							case GameScreen.GoalType.Marble06:
							case GameScreen.GoalType.Marble07:
								AddCellsToGoalTargets(
									cell => cell.Item != null && (int)cell.Item.kind == 3 + (int)goal - 16,
									cell => cell.GetBlockerHitPoints() + 1000, goal);
								break;
							case GameScreen.GoalType.Carpet:
								AddCellsToGoalTargets(
									cell => !cell.HasCarpet,
									cell => cell.GetBlockerHitPoints() + goalScores[goal], goal);
								break;
							case GameScreen.GoalType.Cornerstone:
								// First pass: cornerstones that are still blocked.
								AddCellsToGoalTargets(
									cell => cell.blocked != 0 && cell.Item != null && cell.Item.kind == ItemKind.Cornerstone,
									cell => cell.GetBlockerHitPoints(), goal
								);
								// Second pass: for each unblocked cornerstone with a clear path,
								// the obstructions on that path (blocked cells or cells holding an
								// item) are targeted.
								foreach (var prostoCell in board.SpecificCells(c => c.Item != null && c.blocked == 0 && c.Item.kind == ItemKind.Cornerstone))
								{
									var clearPath = board.GetCornerstoneClearPath(prostoCell);
									if (clearPath != null)
									{
										AddCellsToGoalTargets(
											c => (c.blocked != 0 || c.Item != null) && clearPath.Contains(c),
											c => clearPath.IndexOf(c), goal);
									}
								}
								break;
							case GameScreen.GoalType.WrappedCandy:
								AddCellsToGoalTargets(
									cell => cell.Item != null && cell.Item.kind == ItemKind.WrappedCandy && cell.Item.WrappedCandy.Health > 0,
									cell => cell.Item.WrappedCandy.Health, goal);
								break;
						}
					}
				}
			}

			/// <summary>
			/// Records one candidate cell, the cells a hit there would affect with the goals each
			/// advances, and the resulting impact per goal.
			/// </summary>
			private class CellValue
			{
				public Cell Cell { get; private set; }

				/// <summary>
				/// This is the dictionary passed to the constructor, not a copy, so
				/// UpdateAffectedCells also changes the caller's dictionary and its lists.
				/// </summary>
				public Dictionary<Cell, List<GameScreen.GoalType>> AffectedCells { get; private set; }

				public Dictionary<GameScreen.GoalType, int> GoalImpact { get; private set; }

				public int OverallValue
				{
					get
					{
						// The total is the sum of the per-goal impacts after capping.
						return GoalImpact.Values.Sum();
					}
				}

				public CellValue(Cell cell, Dictionary<GameScreen.GoalType, int> goals, Dictionary<Cell, List<GameScreen.GoalType>> affectedCells)
				{
					Cell = cell;
					AffectedCells = affectedCells;
					UpdateOverallGoalImpact(goals);
				}

				private void UpdateOverallGoalImpact(Dictionary<GameScreen.GoalType, int> goals)
				{
					// Every goal starts at zero. A goal type found in AffectedCells but missing
					// from goals would throw on the increment below, so the affected lists may
					// only name keys of goals.
					var goalImpact = goals.ToDictionary(p => p.Key, p => 0);

					foreach (var goalTypes in AffectedCells.Values)
					{
						if (goalTypes != null)
						{
							foreach (var goalType in goalTypes)
							{
								goalImpact[goalType]++;
							}
						}
					}

					foreach (var goalType in goals.Keys)
					{
						if (!ShouldIgnoreGoalCount(goalType))
						{
							// Unless the goal is exempt, its count is capped by the goal's value.
							// For example, 5 affected ice cells against an ice value of 3 give an
							// impact of 3.
							goalImpact[goalType] = goalImpact[goalType].Clamp(0, goals[goalType]);
						}
					}

					GoalImpact = goalImpact;
				}

				/// <summary>
				/// Removes the given goals from the matching affected cells, drops cells left with
				/// no goals, and then recomputes the impact. Cells absent from either dictionary
				/// are skipped.
				/// </summary>
				public void UpdateAffectedCells(Dictionary<Cell, List<GameScreen.GoalType>> cellsToRemove, Dictionary<GameScreen.GoalType, int> goals)
				{
					foreach (var cell in cellsToRemove.Keys)
					{
						if (AffectedCells.TryGetValue(cell, out List<GameScreen.GoalType> goalTypes) && cellsToRemove.TryGetValue(cell, out List<GameScreen.GoalType> affGoalTypes))
						{
							if (affGoalTypes != null)
							{
								foreach (var goalType in affGoalTypes)
								{
									// The removal edits the shared list in place.
									goalTypes.Remove(goalType);
								}
							}

							if (goalTypes.IsNullOrEmpty())
							{
								AffectedCells.Remove(cell);
							}
						}
					}
					UpdateOverallGoalImpact(goals);
				}
			}

			/// <summary>
			/// The parameters are the candidate cells, a value function, a reason label and a
			/// count.
			/// </summary>
			private delegate void AddingCellsToTargets(List<Cell> targetCellCandidates, Func<Cell, int> getPriority, string reason, int count);
		}

		public class Tornado
		{
			public Widget widget;
			public IntVector2 currentCell;
			public IntVector2 previousCell;
			public bool moving;
			public Vector2 moveSource;
			public Vector2 moveTarget;
			public float moveTime;
			public Sound moveSound;
		}

		private class CellScore
		{
			/// <summary>
			/// When set, this position is presumably used instead of the one derived from coord;
			/// that use is not visible here.
			/// </summary>
			public Vector2? customPosition;
			public IntVector2 coord;
			public int score;
			public int combo;
			public ItemKind color;
			public CellScoreType type;
			public bool drawAbove;
		}

		public struct FoundMove
		{
			/// <summary>
			/// Stores the top-left cell of the move, whether it runs horizontally, and its
			/// priority.
			/// </summary>
			public IntVector2 leftTop;
			public bool horizontal;
			public int priority;

			public FoundMove(IntVector2 leftTop, bool horizontal, int priority)
			{
				this.leftTop = leftTop;
				this.horizontal = horizontal;
				this.priority = priority;
			}
		}

		/// <summary>
		/// Interface for projectiles flying over the BoardAnims.
		/// </summary>
		public abstract class BoardProjectile
		{
			/// <summary>
			/// Should the projectile be drawn under the moving marbles on the Board?
			/// Examples: balloons are drawn under, rocketeer and secret key over the marbles.
			/// </summary>
			public abstract bool UnderMarbles { get; }

			/// <summary>
			/// True if the projectile has to be drawn after marble animations were finished drawing.
			/// </summary>
			public virtual bool OverMarbleAnims => false;

			/// <summary>
			/// Derived classes may override this. KiteProjectile returns its own readonly field.
			/// </summary>
			public virtual KiteSource Source { get; protected set; }

			public virtual void Update(float delta) { }

			/// <summary>
			/// Zeroing lifeTime makes a projectile that counts it down, like KeyProjectile, expire
			/// on its next active Update.
			/// </summary>
			public virtual void Kill()
			{
				lifeTime = 0;
			}

			protected float lifeTime = 0;
			public abstract void AddToRenderChain(RenderChain chain);
			public abstract bool IsDead();
		}

		private class KeyProjectile : BoardProjectile
		{
			private readonly Widget widget;
			private bool dying = false;
			private float delay = 0;
			private readonly Action callBack;

			public override bool UnderMarbles => false;

			public override bool OverMarbleAnims => true;

			public KeyProjectile(Frame boardAnims, Board board, Vector2 startPos, Vector2 endPos, float lifeTime, float delay, Action callBack)
			{
				// Each projectile clones the "Key" node from the board animations, so several keys
				// can fly at the same time.
				widget = boardAnims.FindNode("Key").DeepCloneFast() as Widget;
				widget.Position = startPos;
				Matrix32 worldToWidget = boardAnims.CalcTransitionToSpaceOf(widget);
				Matrix32 widgetToWorld = boardAnims.CalcTransitionToSpaceOf(widget);
				Vector2 startWorld = worldToWidget * startPos;
				Vector2 targetWorld = widgetToWorld * endPos;

				var spline = widget["Spline"];
				// Spline points take positions relative to the spline's size, so the coordinates
				// are divided by it.
				spline.Find<SplinePoint>("Start").Position = startWorld / spline.Size;
				spline.Find<SplinePoint>("Target").Position = targetWorld / spline.Size;

				widget.RunAnimation("Born");

				// The playback speed is scaled so that the frames from the Born marker to the End
				// marker span the lifetime. For example, 30 marker frames over a lifetime of 60
				// frames gives speed 0.5.
				int numFrames = widget.DefaultAnimation.Markers["End"].Frame - widget.DefaultAnimation.Markers["Born"].Frame;
				int totalFrames = AnimationUtils.SecondsToFrames((double)lifeTime);
				widget.AnimationSpeed = (float)numFrames / (float)totalFrames;

				this.lifeTime = lifeTime;
				this.delay = delay;
				this.callBack = callBack;
			}

			public override void Update(float delta)
			{
				if (delay > 0)
				{
					// Time left over once the delay runs out is discarded rather than carried into
					// the first animated frame.
					delay -= delta;
					return;
				}

				widget.Update(widget.AnimationSpeed * delta);
				if (!dying)
				{
					lifeTime -= delta;
					// dying is set before the callback is invoked, so the callback fires exactly
					// once even though the animation keeps updating afterwards.
					if (lifeTime < 0)
					{
						dying = true;
						callBack.SafeInvoke();
					}
				}
			}

			public override void AddToRenderChain(RenderChain chain)
			{
				// Nothing is drawn until the delay has elapsed.
				if (delay <= 0)
				{
					widget.AddToRenderChain(chain);
				}
			}

			public override bool IsDead()
			{
				// Death waits for both expiry and the end of the clone's default animation, so the
				// key can finish its closing frames after the callback.
				return dying && !widget.DefaultAnimation.IsRunning;
			}
		}

		public partial class KiteProjectile : BoardProjectile
		{
			/// <summary>
			/// Public hooks that callers can assign. They are not invoked anywhere in the code
			/// shown here.
			/// </summary>
			public Action Died;
			public Action Finished;

			private bool dying = false;
			private float delay = 0;

			public readonly Widget Widget;
			private readonly KiteSource kiteSource;

			/// <summary>
			/// Kites are drawn over the moving marbles.
			/// </summary>
			public override bool UnderMarbles => false;

			public override KiteSource Source => kiteSource;
		}
	}
}
