/*
 * Places and tracks walkers moving along paths, and builds, orients and removes conveyor belt
 * graphics. It also holds helpers for longboard area bounds, baking mold quad drawing, big fish
 * sprite choice and an adjuster for fall animations. Walkers live in WalkerPath objects inside
 * Paths, and a walker's cell is looked up by its CurrentOffset into the path's Cells. A walker
 * graphic sits in walkersContainer and unlinks itself once its walker no longer belongs to a path
 * in Paths. Conveyor graphics are cloned for each conveyor first, then positioned and mirrored
 * using each conveyor's next neighbour on the belt, which wraps from last to first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Yuzu;
using Match.BoardItems;

namespace Match
{
	/// <summary>
	/// Represents Match-3 game board. Independent from Lime API.
	/// Holds and manages cell states, provides methods for accessing cells.
	/// </summary>
	public partial class Board
	{
		/// <returns>Whole board rectangle if no active areas</returns>
		public IntRectangle GetLongboardAreaRectangle(int areaIndex)
		{
			IntVector2 min;
			IntVector2 max;

			// When CalcLongboardMaxMins fails, the fallback is the full width by height board.
			if (!CalcLongboardMaxMins(areaIndex, out min, out max))
				return new IntRectangle(0, 0, width, height);

			// A horizontal area spans the whole board height and is bounded only along X. max.X is
			// raised by one, so an area whose max column is 7 yields a right edge of 8.
			if (LongboardActiveAreas[areaIndex].Direction == LongboardDirection.Horizontal)
			{
				min.Y = 0;
				max.Y = height;
				max.X++;
			}
			else
			{
				// A vertical area spans the whole board width, with max.Y raised by one in the
				// same way.
				min.X = 0;
				max.X = width;
				max.Y++;
			}

			return new IntRectangle(min, max);
		}

		/// <summary>
		/// Helper method to unify CellCutout type
		/// </summary>
		/// <returns>Cell rectangle in IntRectangle</returns>
		private IntRectangle GetCellCutout()
		{
			// Each CellCutout edge is rounded up to a whole number, so a Left of 0.2 becomes 1 and
			// a Right of 8.0 stays 8.
			var guidanceBoardRectangle = new IntRectangle(
				(int)Math.Ceiling((double)CellCutout.Left),
				(int)Math.Ceiling((double)CellCutout.Top),
				(int)Math.Ceiling((double)CellCutout.Right),
				(int)Math.Ceiling((double)CellCutout.Bottom));
			return guidanceBoardRectangle;
		}

		public void AddToWalkersContainer(Widget walkerGraphics)
		{
			// The null-conditional call makes this do nothing while walkersContainer is unset.
			walkersContainer?.AddNode(walkerGraphics);
		}

		protected void UpdateWalkerGraphicPosition(Walker walker)
		{
			// GetCell(0) is the walker's current cell. While the walker is moving, the position is
			// interpolated between this cell and GetCell(-1).
			var toCell = CellCenter(walker.GetCell(0));
			if (walker.IsMoving)
			{
				var fromCell = CellCenter(walker.GetCell(-1));
				// MoveFrac is clamped to 0..1 before interpolating. With this argument order a
				// frac of 0 yields toCell and 1 yields fromCell, so 0.25 places the graphic a
				// quarter of the way from the current cell toward the previous one.
				var frac = walker.MoveFrac.Clamp(0, 1);
				toCell = Vector2.Lerp(frac, toCell, fromCell);
			}

			walker.Graphic.Position = toCell;
		}

		protected virtual Widget CreateWalkerGfx(string id)
		{
			return (Widget)BoardAnimsFrame["Walkers"][id].Clone();
		}

		/// <returns>Walker at position if exist in board. null if none walker on position</returns>
		public Walker FindWalker(IntVector2 pos)
		{
			// Linear scan over every path and walker, returning the first walker whose offset maps
			// to pos. Walkers whose offset lies outside the path's Cells are skipped rather than
			// indexed.
			foreach (var path in Paths)
			{
				if (path.Walkers != null && path.Cells != null)
				{
					foreach (var walker in path.Walkers)
					{
						if (walker.CurrentOffset >= 0 && walker.CurrentOffset < path.Cells.Count)
						{
							var gamePosition = path.Cells[walker.CurrentOffset];

							if (gamePosition == pos)
								return walker;
						}
					}
				}
			}

			return null;
		}

		public void SetWalkerGraphic(Walker walker, string id)
		{
			// The clone is added to walkersContainer before it is positioned. Unlike
			// AddToWalkersContainer, this call has no null guard.
			var gfx = CreateWalkerGfx(id);
			walker.Graphic = gfx;
			walkersContainer.AddNode(gfx);
			UpdateWalkerGraphicPosition(walker);

			// Halves mode comes from the graphic id prefix, so any id starting with Half sets
			// IsHalf.
			walker.IsHalf = id.StartsWith("Half");

			// Each frame the graphic checks three things: it is still the walker's graphic, the
			// walker is still in its parent's Walkers, and that parent is still in Paths. If any
			// check fails, the graphic unlinks itself, so replaced or removed walkers drop their
			// visuals without explicit cleanup.
			gfx.Updating += delta =>
			{
				// A graphic already detached or moved elsewhere is left alone.
				if (gfx.Parent != walkersContainer)
					return;

				// While the Merged animation plays, the removal check is skipped so the animation
				// can finish even after the walker is gone.
				if (gfx.DefaultAnimation.IsRunning && gfx.CurrentAnimation == "Merged")
					return;

				bool walkerLinksToGraphics = (walker.Graphic == gfx &&
					walker.Parent?.Walkers?.Contains(walker) == true && Paths.Contains(walker.Parent));

				if (!walkerLinksToGraphics)
				{
					gfx.Unlink();
				}
			};

			// The ChargeState child is optional; when present it starts on its Def animation.
			walker.ChargeGfx = gfx.TryFind<Widget>("ChargeState");
			if (walker.ChargeGfx != null)
			{
				walker.ChargeGfxRunAnimation("Def");
			}
		}

		protected PathRenderOptions GetPathRenderOptions(WalkerPath path)
		{
			// Options are computed once and cached on the path. Later calls return the cached
			// value even if the walkers have changed.
			if (path.LockedRenderOptions != null)
				return path.LockedRenderOptions.Value;

			PathRenderOptions res = default(PathRenderOptions);
			res.Color = Color4.White;
			if (path.Walkers != null)
			{
				// Each walker overwrites the color and the halves flag, so the last walker in the
				// list wins. With no walkers the color stays white.
				foreach (var walker in path.Walkers)
				{
					res.Color = walker.TrackColor;
					res.HalvesMode = walker.IsHalf;
				}
			}

			// The target texture follows the first walker's graphic id. With no walkers, or while
			// Testing.Bot.Running, null is passed and the default texture is used.
			res.TexturePath = GetWalkerTargetTexturePath(path.Walkers.Count > 0 && !Testing.Bot.Running
				? path.Walkers[0].Graphic.Id
				: null);

			path.LockedRenderOptions = res;

			return res;
		}

		protected string GetWalkerTargetTexturePath(string walkerId)
		{
			// A null or unknown id falls to the default case together with Chibi.
			switch (walkerId)
			{
				case "ChibiMarathon": return "Shell/Board/Targets/FinishTape";
				case "ChibiBuilder": return "Shell/Board/Targets/FinishBuilder";
				case "ChibiTourist": return "Shell/Board/Targets/FinishTourist";
				case "Chibi":
				default: return "Shell/Board/Targets/FinishGummy";
			}
		}

		public ISprite GetWalkersGoalIconSprite()
		{
			return new SerializableSprite("Shell/Board/Walkers/GoalIcon");
		}

		/// <returns>True if path end is no halves mode</returns>
		public bool IsPathTarget(IntVector2 pos)
		{
			// A position is a target only if it is a path's last cell and that path is not in
			// halves mode. Halves mode is judged by the cached render options or by the first
			// walker's IsHalf.
			foreach (var path in Paths)
			{
				if (path.LockedRenderOptions?.HalvesMode == true)
					continue;

				if (path.Walkers.Count > 0 && path.Walkers[0].IsHalf)
					continue;

				if (Toolbox.Last(path.Cells) == pos)
					return true;
			}
			return false;
		}

		/// <returns>True if path contain position</returns>
		public bool IsPathPart(IntVector2 pos)
		{
			foreach (var path in Paths)
			{
				if (path.Cells.Contains(pos))
					return true;
			}
			return false;
		}

		/// <returns>Number of alive walkers on longboard for goal if provided</returns>
		public int NumWalkers(bool localOnLongboard = false, int goalId = -1)
		{
			// Counts walkers across Paths. When goalId is non-negative, only paths with a matching
			// GoalId are counted.
			var count = 0;
			foreach (var path in Paths)
			{
				if (goalId >= 0 && path.GoalId != goalId)
					continue;

				foreach (Walker walker in path.Walkers)
				{
					// With localOnLongboard set, walkers on cells locked by the longboard, or on
					// cells not belonging only to the current area, are not counted.
					if (localOnLongboard)
					{
						IntVector2 boardPosition = walker.GetCell(0);
						if (GetCell(boardPosition).isLockedByLongboard || !IsCellBelongsToCurrentAreaOnly(boardPosition))
							continue;
					}

					count++;

					// A half walker is counted and then ends counting for its path. For example,
					// walkers [normal, half, normal] count 2.
					if (walker.IsHalf)
						break;
				}
			}

			return count;
		}

		protected void RemoveWalkers(WalkerPath path)
		{
			// Each walker's cell is released before the list is cleared, so no cell keeps a walker
			// mark.
			if (path.Walkers != null)
			{
				foreach (var walker in path.Walkers)
				{
					ClearCellFromWalker(walker);
				}
				path.Walkers.Clear();
			}
		}

		protected void ClearCellFromWalker(Walker walker)
		{
			var path = walker.Parent;
			// Only in-range offsets are used. The cell is reset only when its blocked value equals
			// Walker, so other blocking values stay intact.
			if (path.Cells != null && walker.CurrentOffset >= 0 && walker.CurrentOffset < path.Cells.Count)
			{
				var cell = GetCellSafe(path.Cells[walker.CurrentOffset]);
				if (cell != null && cell.blocked == Walker)
				{
					cell.blocked = 0;
				}
			}
		}

		protected void ClearPaths()
		{
			foreach (var path in Paths)
			{
				RemoveWalkers(path);
			}
			// Every path's walkers are removed before the list is emptied. The graphics then
			// unlink themselves in their Updating handler once their path has left Paths.
			Paths.Clear();
		}

		protected void ClearPathsOnPosition(IntVector2 pos)
		{
			// ToArray takes a snapshot so paths can be removed while iterating. Every path passing
			// through pos is dropped, not only the first.
			foreach (var path in Paths.ToArray())
			{
				if (path.Cells.Contains(pos))
				{
					RemoveWalkers(path);
					Paths.Remove(path);
				}
			}
		}

		public void UpdateConveyorsGraphic(float delta)
		{
			foreach (var belt in ConveyorBelts)
			{
				foreach (var conveyor in belt.ConveyorChain)
				{
					// Conveyor graphics and portal widgets are advanced by hand with the given
					// delta.
					conveyor.Graphic?.Update(delta);
					conveyor.PortalWidget?.Update(delta);
				}
			}
		}

		public void SetupConveyorsGraphic()
		{
			foreach (var belt in ConveyorBelts)
			{
				for (int i = 0; i < belt.ConveyorChain.Count; i++)
				{
					var conveyor = belt.ConveyorChain[i];
					Conveyor nextConveyor = null;

					// The next conveyor wraps from the last back to the first; for example, with 4
					// conveyors index 3 gets index 0. A single-conveyor belt has no next, so its
					// graphic is positioned but never mirrored.
					if (belt.Count > 1)
					{
						nextConveyor = (i + 1 < belt.Count)
							? belt.ConveyorChain[i + 1]
							: belt.ConveyorChain[0];
					}

					if (conveyor.Graphic != null)
					{
						conveyor.Graphic.Position = CellCenter(conveyor.Cell.Position);
						MirrorConveyorGraphic(conveyor, nextConveyor);
					}
				}
			}
		}

		/// <summary>
		/// Scales conveyor graphics to point behind the belt
		/// </summary>
		protected void MirrorConveyorGraphic(Conveyor conveyor, Conveyor next)
		{
			// No mirroring happens without a graphic or a next conveyor.
			if (conveyor?.Graphic == null || next == null)
				return;

			// Flow is the step from this conveyor to the next. For the last conveyor it points
			// back to the first.
			var conveyorFlowDirection = next.Cell.Position - conveyor.Cell.Position;
			var belt = conveyor.Belt;

			if (conveyor == belt.Last)
			{
				// For the last conveyor, the flow is replaced by the attached wall direction, when
				// there is one, in two cases. The first is a wrap step longer than one cell, such
				// as (3,0). The second is a belt with fewer than 3 conveyors.
				if (conveyorFlowDirection.ToVector2().Length > 1 || belt.Count < 3)
				{
					var wallDir = GetAttachedWallDirection(conveyor.Cell);
					if (wallDir != null)
						conveyorFlowDirection = wallDir.Value;
				}
			}

			bool needMirror = false;
			// UpLeft and DownRight corners are mirrored when the flow has an X component, DownLeft
			// and UpRight when it has a Y component. Other directions are never mirrored.
			switch (conveyor.Direction)
			{
				case ConveyorDirection.UpLeft:
				case ConveyorDirection.DownRight:
					needMirror = conveyorFlowDirection.X != 0;
					break;
				case ConveyorDirection.DownLeft:
				case ConveyorDirection.UpRight:
					needMirror = conveyorFlowDirection.Y != 0;
					break;
			}

			if (needMirror)
			{
				// Flipping Y and adding 90 degrees of rotation turns the corner graphic to the
				// opposite handedness.
				conveyor.Graphic.Scale *= new Vector2(1, -1);
				conveyor.Graphic.Rotation += 90;
			}
		}

		public void InitializeConveyorsGraphic()
		{
			foreach (var conveyor in Conveyors)
			{
				CreateConveyorGraphic(conveyor);
			}

			// Setup runs only after every graphic exists, because mirroring reads the neighbouring
			// conveyor.
			SetupConveyorsGraphic();
		}

		protected void CreateConveyorGraphic(Conveyor conveyor)
		{
			Vector2? cachedPosition = null;
			// An existing graphic is disposed, but its position is carried over to the new clone
			// so a rebuild keeps its place.
			if (conveyor.Graphic != null)
			{
				cachedPosition = conveyor.Graphic.Position;
				conveyor.Graphic?.UnlinkAndDispose();
			}

			// Undefined and straight directions use the line piece; every other direction uses the
			// angle piece.
			switch (conveyor.Direction)
			{
				case ConveyorDirection.Undefined:
				case ConveyorDirection.Up:
				case ConveyorDirection.Down:
				case ConveyorDirection.Left:
				case ConveyorDirection.Right:
					conveyor.Graphic = (Widget)BoardAnimsFrame["ConveyorLine"].Clone();
					break;
				default:
					conveyor.Graphic = (Widget)BoardAnimsFrame["ConveyorAngle"].Clone();
					break;
			}

			// Rotation follows the direction. Right, DownRight and Undefined keep the clone's own
			// rotation.
			switch (conveyor.Direction)
			{
				case ConveyorDirection.Down:
				case ConveyorDirection.DownLeft:
					conveyor.Graphic.Rotation = 90;
					break;
				case ConveyorDirection.Up:
				case ConveyorDirection.UpRight:
					conveyor.Graphic.Rotation = -90;
					break;
				case ConveyorDirection.Left:
				case ConveyorDirection.UpLeft:
					conveyor.Graphic.Rotation = 180;
					break;
			}

			if (cachedPosition != null)
			{
				conveyor.Graphic.Position = cachedPosition.Value;
			}
		}

		protected void ClearConveyors()
		{
			// The snapshot is needed because RemoveConveyorFrom deletes the belt from
			// ConveyorBelts. Each belt is removed through its first conveyor's cell.
			foreach (var belt in ConveyorBelts.ToArray())
			{
				RemoveConveyorFrom(belt[0].Cell);
			}
		}

		protected void RemoveConveyorFrom(Cell cell)
		{
			if (cell?.Conveyor == null)
				return;

			var belt = cell.Conveyor.Belt;

			// Each conveyor is removed from Conveyors, from the belt and from its cell, then the
			// belt is dropped. Removing from any one cell therefore takes out the whole belt.
			foreach (var conveyor in belt.ConveyorChain.ToArray())
			{
				Conveyors.Remove(conveyor);
				belt.RemoveConveyor(conveyor);

				conveyor.Cell.Conveyor = null;
			}
			ConveyorBelts.Remove(belt);
		}

		protected bool IsConveyorBeltBlockedByWall(ConveyorBelt belt, WallDetectionMode wallDetectionMode = WallDetectionMode.Default)
		{
			// Tests each step from conveyor i to conveyor i+1 and returns true at the first step
			// that has a wall in that direction.
			for (int pointIndex = 0; pointIndex < belt.Count; pointIndex++)
			{
				var cell = belt[pointIndex].Cell;

				// For a belt with a portal, the loop returns false on reaching the last conveyor,
				// with no wall test for that conveyor.
				if (IsConveyorBeltHavingPortal(belt) && (belt.Count - 1) == pointIndex)
				{
					return false;
				}

				if (IsConveyorBlockedByWall(belt[pointIndex], belt[pointIndex + 1].Cell.Position - cell.Position, wallDetectionMode))
				{
					return true;
				}
			}
			return false;
		}

		protected bool IsConveyorBlockedByWall(Conveyor conveyor, IntVector2 direction, WallDetectionMode wallDetectionMode = WallDetectionMode.Default)
		{
			return IsWallOnDirection(conveyor.Cell.Position, direction, wallDetectionMode);
		}

		/// <summary>
		/// Static flags shared by all boards. DrawMoldTriangle reads them to choose, for each of
		/// the four quarters, whether to use the corner sprite.
		/// </summary>
		private static readonly bool[] cornerFlags = new bool[4];

		protected IntVector2? GetAttachedWallDirectionFromConveyorDirection(Cell cell)
		{
			IntVector2? wallDir = null;
			if (cell.Conveyor != null)
			{
				var conveyor = cell.Conveyor;
				var belt = conveyor.Belt;
				var conveyorDir = conveyor.Direction.ToIntVector2();

				IntVector2 conveyorFlowDir = IntVector2.Zero;
				int multiplier = 1;

				// For the first conveyor the flow points toward belt[1] and the result is negated.
				// For the last conveyor the flow comes from the second-to-last one. Middle
				// conveyors keep a zero flow.
				if (belt[0] == conveyor)
				{
					conveyorFlowDir = belt[1].Cell.Position - conveyor.Cell.Position;
					multiplier = -1;
				}
				else if (belt.Last == conveyor)
				{
					conveyorFlowDir = conveyor.Cell.Position - belt[belt.Count - 2].Cell.Position;
				}

				// For a corner direction the wall candidate is the direction vector minus the
				// flow. It is kept only when axis-aligned and pointing off the board; for example,
				// a direction vector (1,1) with flow (1,0) on the last conveyor gives (0,1).
				if (conveyor.Direction.IsComplexDirection())
				{
					var dir = multiplier * (conveyorDir - conveyorFlowDir);
					if ((dir.X == 0 || dir.Y == 0) && GetCellSafe(cell.Position + dir) == null)
					{
						wallDir = dir;
					}
				}
				else
				{
					// A straight conveyor reports a wall only when its flow matches its direction
					// and the neighbour that way is missing.
					var dir = multiplier * conveyorDir;
					if (conveyorFlowDir == conveyorDir && GetCellSafe(cell.Position + dir) == null)
					{
						wallDir = dir;
					}
				}
			}
			else
			{
				wallDir = null;
			}

			return wallDir;
		}

		/// <summary>
		/// Finds a side of the cell that borders on a wall
		/// </summary>
		/// <returns>Direction from conveyor to attached wall</returns>
		protected IntVector2? GetAttachedWallDirection(Cell cell)
		{
			// The result from the conveyor's own direction wins. Otherwise the first missing
			// neighbour is returned, checked in the order x-1, x+1, y-1, y+1.
			var wallDirection = GetAttachedWallDirectionFromConveyorDirection(cell);
			if (wallDirection != null)
			{
				return wallDirection;
			}

			int x = cell.Position.X, y = cell.Position.Y;
			if (GetCellSafe(x - 1, y) == null)
			{
				return new IntVector2(-1, 0);
			}
			else if (GetCellSafe(x + 1, y) == null)
			{
				return new IntVector2(+1, 0);
			}
			else if (GetCellSafe(x, y - 1) == null)
			{
				return new IntVector2(0, -1);
			}
			else if (GetCellSafe(x, y + 1) == null)
			{
				return new IntVector2(0, +1);
			}
			return null;
		}

		/// <summary>
		/// Determine is belt path contain portal: the belt has exactly two conveyors or its first and last conveyors are not adjacent
		/// </summary>
		protected bool IsConveyorBeltHavingPortal(ConveyorBelt belt)
		{
			if (belt.Count < 2)
				return false;

			// This is the offset from the first conveyor to the last, and a length above 1 means
			// they are not adjacent. First (0,0) and last (2,0) give 2, and a diagonal (1,1) gives
			// about 1.41, so both count as portals.
			var firstPointPosition = (belt.Last.Cell.Position - belt[0].Cell.Position).ToVector2();
			var isInvalidBeltBecauseOfPosition = ((belt.Count == 2) || (firstPointPosition.Length > 1));

			if (isInvalidBeltBecauseOfPosition)
				return true;

			return false;
		}

		/// <summary>
		/// Cell size used to scale cell coordinates into drawing positions, as in mold.position *
		/// CellSize.
		/// </summary>
		public static Vector2 CellSize = new Vector2(85, 85);
		public static IntVector2 InvalidCell = new IntVector2(-1, -1);
		public static float SwapTime = 0.225f;
		public static string[,] palettes = new string[,]{
			{"Ozxcvbnmlàáâ+{åæ127p¼ɯ","?ZXCVBNMLÀÁÂ #ÅÆ   P½ɰ"},
			{"@asdfghjkèéê=}ìí348[¾ɱ","!ASDFGHJKÈÉÊ☮^ÌÍ   ]¿ɥ"},
			{"%qwertyuiùúû-)îï569&»ɦ","$QWERTYUIÙÚÛ☩(ÎÏ   *ºɧ"}
		};

		static Vertex[] fanVertices = new Vertex[3];

		public static bool NoTransitionEffect = false;

		/// <summary>
		/// Water data for a cell: texture and animation numbers fixed at construction, plus a
		/// caustic widget created later by InitializeCaustic.
		/// </summary>
		public class Water
		{
			public const int AnimationVariantCount = 3;

			public const int CenterTextureNumber = 15;

			public readonly int TextureNumber;
			public readonly int TextureVariant;
			public readonly int AnimationVariant;
			public readonly int AnimationRotationMultiplier;

			public Widget Caustic { get; private set; }

			private IMaterial originalMaterial;
			public bool CausticDisabled;
			public Water(int textureNumber, int textureVariant, int animationVariant, int animationRotationMultiplier)
			{
				TextureNumber = textureNumber;
				TextureVariant = textureVariant;
				AnimationVariant = animationVariant;
				AnimationRotationMultiplier = animationRotationMultiplier;
			}

			public void InitializeCaustic(Widget boardAnimsFrame, string widgetName, Vector2 position)
			{
				// Widget names are 1-based: AnimationVariant 0 looks up widgetName followed by 1.
				// The rotation is the multiplier times 90, so a multiplier of 2 gives 180 degrees.
				Caustic = (Widget)boardAnimsFrame[$"{widgetName}{AnimationVariant + 1}"].Clone();
				Caustic.RunAnimation("1");
				Caustic.Rotation = AnimationRotationMultiplier * 90;
				Caustic.Position = position;
				Caustic.Pivot = new Vector2(0.5f);
				// The Sand_Mask_2 material is saved so RestoreMaterial can put it back after it
				// has been replaced.
				originalMaterial = Caustic.Find<Image>("Sand_Mask_2").Material;
			}

			public void DisableCaustic()
			{
				// Only sets the flag; the caustic widget itself stays in place.
				CausticDisabled = true;
			}

			public void RestoreMaterial()
			{
				// Does nothing until InitializeCaustic has run.
				if (Caustic != null && originalMaterial != null) {
					Caustic.Find<Image>("Sand_Mask_2").Material = originalMaterial;
				}
			}
		};

		private static readonly Color4 shadowColor = new Color4(0, 0, 0, 70);
		private static readonly Color4 bombFXColor = new Color4(255, 255, 255, 180);

		public class BakingMoldRemovalEffect
		{
			private readonly Vector2 center;
			private readonly Widget anim;
			private readonly Widget template;
			private Matrix32 currentTemplateTransform;

			public BakingMoldRemovalEffect(List<Cell> cells, Widget anim)
			{
				this.anim = anim;
				anim.Position = Vector2.Zero;
				template = anim["BG"];
				anim.RunAnimation("Hide");
				// Update(0) fills currentTemplateTransform from the BG child before any offset is
				// requested.
				Update(0);
				center = Vector2.Zero;
				// The center is the mean cell position plus half a cell, so cells (2,3) and (4,3)
				// give (3.5,3.5).
				foreach (var m in cells)
				{
					center += (Vector2)m.Position;
				}
				center /= cells.Count;
				center += Vector2.Half;
			}

			public bool Update(float delta)
			{
				anim.Update(delta);
				currentTemplateTransform = template.LocalToWorldTransform;
				// Returns true while the default animation is still running, which lets callers
				// know when the effect has ended.
				return anim.DefaultAnimation.IsRunning;
			}

			public Color4 GetColor()
			{
				return template.GlobalColor;
			}

			public Vector2 GetOffset(Vector2 pos)
			{
				// Makes pos relative to the center and scales it by 100 with a 50 offset into
				// template units. It then applies the BG transform, scales back and subtracts pos,
				// giving a displacement in cell units. An identity transform gives (0.5,0.5).
				pos -= center;
				return currentTemplateTransform.TransformVector(pos * 100 + Vector2.One * 50) / 100 - pos;
			}
		}

		/// <summary>
		/// Draws one quarter of a cell, each quarter half a cell wide. An offset of (0,0), (1,0),
		/// (0,1) or (1,1) picks the quarter, and the same offset times 0.5 picks the matching
		/// quarter of the sprite's texture.
		/// </summary>
		private static void DrawMoldTriangle2(ISprite sprite, IntVector2 offset, ref BakingMoldQuad mold)
		{
			const float halfCellSize = 0.5f;
			const float deltaSize = halfCellSize;
			const float packedTextureS = halfCellSize;
			Vector2 packedTextureMax = new Vector2(packedTextureS, packedTextureS);
			var s = (Vector2)offset * deltaSize;
			var hL = CellSize * halfCellSize;
			var moldPos = (mold.position + s) * CellSize;
			var tl = moldPos;
			var tr = moldPos + Vector2.Right * hL;
			var br = moldPos + hL;
			var bl = moldPos + Vector2.Down * hL;
			var tlc = mold.color;
			var trc = mold.color;
			var brc = mold.color;
			var blc = mold.color;
			// With a removal effect, each corner moves by the effect's offset at that corner's
			// cell-space point and is tinted by the effect color. The quarters can therefore move
			// independently.
			if (mold.removalEffect != null)
			{
				var sS = (Vector2)mold.pos + s;
				tl += mold.removalEffect.GetOffset(sS) * CellSize;
				tr += mold.removalEffect.GetOffset(sS + Vector2.Right * 0.5f) * CellSize;
				br += mold.removalEffect.GetOffset(sS + Vector2.Half) * CellSize;
				bl += mold.removalEffect.GetOffset(sS + Vector2.Down * 0.5f) * CellSize;
				tlc *= mold.removalEffect.GetColor();
				trc *= mold.removalEffect.GetColor();
				brc *= mold.removalEffect.GetColor();
				blc *= mold.removalEffect.GetColor();
			}

			Toolbox.DrawQuad(
				sprite,
				tl, tr, br, bl,
				s,
				s + Vector2.Right * packedTextureMax.X,
				s + packedTextureMax,
				s + Vector2.Down * packedTextureMax.X,
				tlc,
				trc,
				brc,
				blc);
		}

		private void DrawMoldTriangle(ISprite sprite, bool withCorners, ref BakingMoldQuad mold)
		{
			// The cell is split into four quarters when a removal effect is active, or when
			// withCorners is set and any corner flag is on. Flags 0 to 3 map to the top-left,
			// top-right, bottom-left and bottom-right quarters, and a set flag swaps in
			// bakingMoldCorners. Otherwise the whole cell is drawn as one sprite.
			if (mold.removalEffect != null || (withCorners && (cornerFlags[0] || cornerFlags[1] || cornerFlags[2] || cornerFlags[3])))
			{
				DrawMoldTriangle2(
					withCorners && cornerFlags[0] ? bakingMoldCorners : sprite,
					IntVector2.Zero,
					ref mold);
				DrawMoldTriangle2(
					withCorners && cornerFlags[1] ? bakingMoldCorners : sprite,
					IntVector2.Right,
					ref mold);
				DrawMoldTriangle2(
					withCorners && cornerFlags[2] ? bakingMoldCorners : sprite,
					IntVector2.Down,
					ref mold);
				DrawMoldTriangle2(
					withCorners && cornerFlags[3] ? bakingMoldCorners : sprite,
					IntVector2.One,
					ref mold);
			}
			else
			{
				RendererWrapper.Current.DrawSprite(
					sprite,
					mold.color,
					mold.position * CellSize,
					CellSize);
			}
		}

		ISprite GetBigFishPieceSprite(Direction dir, ref BigFishSprites set)
		{
			switch (dir)
			{
				// End pieces sit at sprite indices 6 to 9, for Left, Up, Right and Down.
				case Direction.Left: return set.sprites[6];
				case Direction.Up: return set.sprites[7];
				case Direction.Right: return set.sprites[8];
				case Direction.Down: return set.sprites[9];
				default: return null;
			}
		}

		ISprite GetPathSprite(Direction dir, ref BigFishSprites set)
		{
			switch (dir)
			{
				// Picks from pathSprites according to the direction.
				case Direction.Down: return pathSprites[Walker];
				case Direction.Left: return pathSprites[11];
				case Direction.Up: return pathSprites[BakingMoldOne];
				case Direction.Right: return pathSprites[BakingMoldTwo];
				default: return null;
			}
		}

		ISprite GetBigFishSprite(Direction dir1, Direction dir2, ref BigFishSprites set)
		{
			// If either direction is Undefined, the other one selects an end piece.
			switch (dir1)
			{
				case Direction.Undefined:
					return GetBigFishPieceSprite(dir2, ref set);
			}
			switch (dir2)
			{
				case Direction.Undefined:
					return GetBigFishPieceSprite(dir1, ref set);
			}

			// Ordering the pair by enum value makes the lookup independent of argument order. The
			// branches below cover the six pairs with indices 0 to 5, and equal directions return
			// null.
			if (dir1 > dir2)
			{
				Lime.Toolbox.Swap(ref dir1, ref dir2);
			}
			if (dir1 == Direction.Left)
			{
				if (dir2 == Direction.Up) return set.sprites[0];
				if (dir2 == Direction.Right) return set.sprites[1];
				if (dir2 == Direction.Down) return set.sprites[2];
			}
			else if (dir1 == Direction.Up)
			{
				if (dir2 == Direction.Right) return set.sprites[3];
				if (dir2 == Direction.Down) return set.sprites[4];
			}
			else if (dir1 == Direction.Right)
			{
				if (dir2 == Direction.Down) return set.sprites[5];
			}
			return null;
		}

		/// <summary>
		/// Overrides a falling item's animated position and scale so the fall animation points
		/// along the cell's fall direction. Each frame it eases rotation and a horizontal blend
		/// factor toward that direction.
		/// </summary>
		public class FallAnimationAdjuster
		{
			private readonly Item item;
			private readonly Node node;
			private readonly Widget shadow;
			private Direction dir;
			private float rotation;
			private float horFactor;
			private Vector2? cachedPosition = null;
			private Vector2? cachedScale = null;
			private bool blended = false;
			readonly private int softDroppedFrame;

			public FallAnimationAdjuster(
				Item item,
				Node node,
				UpdateBehaviourNode behaviourNode,
				bool legacyBoardUpdates,
				Node shadow = null)
			{
				this.item = item;
				this.node = node;
				if (shadow != null)
				{
					this.shadow = shadow.AsWidget;
				}
				// The starting direction is the inverse of currentFallSource while the cell is
				// falling, otherwise the cell's FallDirection. It is Down when the item has no
				// cell.
				dir = item.cell != null ?
					(item.cell.state == CellState.Falling ?
						item.cell.currentFallSource.Inverse() :
						item.cell.FallDirection) :
					Direction.Down;
				rotation = dir.ToAngleDeg();
				// horFactor is 0 for vertical falls and 1 for horizontal ones.
				horFactor = dir == Direction.Down || dir == Direction.Up ? 0 : 1;
				// Handlers attach either directly to the widget's events or through behaviourNode,
				// depending on legacyBoardUpdates.
				if (legacyBoardUpdates)
				{
					node.AsWidget.Updating += Update;
					node.AsWidget.Updated += Updated;
				}
				else
				{
					behaviourNode.RegisterUpdating(node, Update);
					behaviourNode.RegisterUpdated(node, Updated);
				}
				// The frame of the parent animation's SoftDropped marker limits when the override
				// applies; see IsInEffect.
				softDroppedFrame = node.Parent.DefaultAnimation.Markers.Find("SoftDropped").Frame;
			}

			private void Update(float delta)
			{
				if (item.cell != null && item.cell.state == CellState.Falling)
				{
					dir = item.cell.currentFallSource.Inverse();
				}
				// Rotation turns toward the target at up to 700 degrees per second. horFactor
				// moves by 6 per second, so a full vertical to horizontal change takes about 0.17
				// seconds.
				rotation = Toolbox.MoveAngleTo(rotation, dir.ToAngleDeg(), delta * 700);
				var h = dir == Direction.Down || dir == Direction.Up ? 0 : 1;
				if (horFactor < h)
				{
					horFactor = Mathf.Min(horFactor + delta * 6, h);
				}
				else if (horFactor > h)
				{
					horFactor = Mathf.Max(horFactor - delta * 6, h);
				}
			}

			private void Updated(float delta)
			{
				// While the parent animation runs, its raw position and scale are cached each
				// frame. After it stops, the last cached values remain.
				if (node.Parent.DefaultAnimation.IsRunning)
				{
					cachedPosition = node.AsWidget.Position;
					cachedScale = node.AsWidget.Scale;
				}
				if (IsInEffect)
				{
					// Position and scale are always cached together, so checking cachedScale also
					// covers cachedPosition.
					if (cachedScale != null)
					{
						SetPositionHelper(cachedPosition.Value);
						SetScaleHelper(cachedScale.Value);
					}
				}
			}

			public void BlendInto(string animation)
			{
				Board.BlendInto(node, animation, cachedPosition, cachedScale);
				if (shadow != null)
				{
					Board.BlendInto(shadow, animation, cachedPosition, cachedScale);
				}
				blended = true;
				// The blended flag clears when the node's animation stops. The override then ends
				// unless the parent frame is still at or before SoftDropped.
				node.AnimationStopped += () => {
					blended = false;
				};
			}

			bool IsInEffect
			{
				get
				{
					var frame = node.Parent.DefaultAnimation.Frame;
					return blended || frame <= softDroppedFrame;
				}
			}

			private void SetPositionHelper(Vector2 value)
			{
				// Rotates about (46.5,46.5) by rotation minus 90 degrees, so at a rotation of 90
				// positions pass through unchanged.
				var context = Matrix32.Transformation(new Vector2(46.5f, 46.5f), Vector2.One, (rotation - 90) * Mathf.DegToRad, Vector2.Zero);
				node.AsWidget.Position = context.TransformVector(value);
				if (shadow != null)
				{
					shadow.Position = context.TransformVector(value);
				}
			}

			private void SetScaleHelper(Vector2 value)
			{
				// Blends the X and Y of the animated scale. horFactor 0 keeps (x,y) and 1 swaps it
				// to (y,x); for example, scale (1.2,0.8) at horFactor 0.5 gives (1,1).
				var v = 1 - horFactor;
				node.AsWidget.Scale = new Vector2(horFactor, v) * value.Y + new Vector2(v, horFactor) * value.X;
				if (shadow != null)
				{
					shadow.Scale = new Vector2(horFactor, v) * value.Y + new Vector2(v, horFactor) * value.X;
				}
			}
		}
	}
}
