using System.Collections.Generic;
using Lime;
using Match.BoardItems;

namespace Match.GameScreenHighlights;

/// <summary>
/// Base class for explosive effects that can hit cells around a center point
/// </summary>
public abstract class Explosive
{
	/// <summary>
	/// Represents the result of an explosion for a specific direction/pattern
	/// </summary>
	protected class ExplosionResult
	{
		/// <summary>
		/// Cells that will be affected by this explosion part
		/// </summary>
		public IEnumerable<CellMechanic> AffectedCells;

		/// <summary>
		/// Reason for the hits in this explosion
		/// </summary>
		public HitReason HitReason;

		/// <summary>
		/// Creates an explosion result
		/// </summary>
		/// <param name="affectedCells">Enumerable of affected cells</param>
		/// <param name="hitReason">Reason for hitting</param>
		public ExplosionResult(IEnumerable<CellMechanic> affectedCells, HitReason hitReason)
		{
			AffectedCells = affectedCells;
			HitReason = hitReason;
		}
	}


	/// <summary>
	/// Gets explosion patterns for this explosive type
	/// </summary>
	/// <param name="model">Board model instance</param>
	/// <param name="position">Center position of the explosion</param>
	/// <returns>Enumerable of explosion results</returns>
	protected abstract IEnumerable<ExplosionResult> GetEnumerators(BoardModel model, IntVector2 position);


	/// <summary>
	/// Creates hit entries for each explosion pattern
	/// </summary>
	/// <param name="model">Board model instance</param>
	/// <param name="position">Center position of the explosion</param>
	/// <returns>List of hit entries for each exploration path</returns>
	public List<HitEntry> ProduceNewHits(BoardModel model, IntVector2 position)
	{
		var ret = new List<HitEntry>();

		foreach (var result in GetEnumerators(model, position))
		{
			// One entry per result, added even if it ends up with no hits.
			var entry = new HitEntry { Reason = result.HitReason, Hits = new Dictionary<IntVector2, int>() };
			ret.Add(entry);

			// Process each cell in this explosion pattern
			foreach (var cell in result.AffectedCells)
			{
				if (cell == null)
				{
					// A null cell ends this direction only; remaining results still run.
					break;
				}

				var v = cell.Position;
				var mechanics = model.GetCellSafe(v.X, v.Y)?.Mechanics;
				if (mechanics == null)
				{
					break;
				}

				// A cell is counted before the blocking and wall checks, so the cell that stops
				// the blast is itself hit.
				IncrementExistHits(entry, v);

				// Check if this explosion type hits through blocking mechanics
				if (result.HitReason != HitReason.AreaBombBonus && !IsHitsThrough(mechanics))
				{
					break;
				}

				// Check for walls that stop explosion propagation
				if (model.IsWallAbove(v) ||
					(model.IsWallBelow(v) && result.HitReason == HitReason.VerticalLineBonus) ||
					model.IsWallOnLeft(v) ||
					(model.IsWallOnRight(v) && result.HitReason == HitReason.HorizontalLineBonus))
				{
					break;
				}
			}
		}

		return ret;
	}


	/// <summary>
	/// Enumerates cells in a specific direction within bounds, respecting walls
	/// </summary>
	/// <param name="board">Board model instance</param>
	/// <param name="pos">Starting position</param>
	/// <param name="direction">Direction to enumerate</param>
	/// <param name="bounds">Boundary limits</param>
	/// <returns>Enumerable of cells in the direction</returns>
	protected IEnumerable<CellMechanic> EnumerateInDirection(BoardModel board, IntVector2 pos, IntVector2 direction, IntRectangle bounds)
	{
		// Starts one step away, so the centre cell is never part of a line.
		pos += direction;

		while (pos.X >= bounds.Left && pos.Y >= bounds.Top && pos.X <= bounds.Right && pos.Y <= bounds.Bottom)
		{
			// Check for walls that block direction propagation
			if (direction == IntVector2.Left)
			{
				// Moving left, the wall between cells sits on the entered cell's right side.
				if (board.IsWallOnRight(pos))
				{
					yield break;
				}
			}
			else if (direction == IntVector2.Right)
			{
				if (board.IsWallOnLeft(pos))
				{
					yield break;
				}
			}
			else if (direction == IntVector2.Up)
			{
				if (board.IsWallBelow(pos))
				{
					yield break;
				}
			}
			else if (direction == IntVector2.Down)
			{
				if (board.IsWallAbove(pos))
				{
					yield break;
				}
			}

			// Off-board positions inside the bounds yield null.
			yield return board.GetCellSafe(pos);
			pos += direction;
		}
	}


	/// <summary>
	/// Increments hit count for a specific position
	/// </summary>
	/// <param name="hitEntry">Hit entry to modify</param>
	/// <param name="pos">Position to increment hits for</param>
	private void IncrementExistHits(HitEntry hitEntry, IntVector2 pos)
	{
		if (!hitEntry.Hits.TryGetValue(pos, out var hitCount))
		{
			hitCount = 0;
			hitEntry.Hits[pos] = hitCount;
		}

		// First hit on a position stores 1, a repeat stores 2, and so on.
		hitEntry.Hits[pos] = hitCount + 1;
	}


	/// <summary>
	/// Checks if explosion hits through all mechanics in the array
	/// </summary>
	/// <param name="mechanics">Mechanics array to check</param>
	/// <returns>True if all mechanics allow hitting through</returns>
	private bool IsHitsThrough(Mechanic[] mechanics)
	{
		foreach (var mechanic in mechanics)
		{
			if (mechanic == null)
			{
				continue;
			}

			switch (mechanic)
			{
				case TrashMechanic:
					// Returns on the first matching mechanic, so later layers are not examined.
					return mechanic.HitPoints == 0;

				case MatchAroundCell cell:
					return cell.HorizontalBroken && cell.VerticalBroken;
			}
		}

		return true;
	}
}
