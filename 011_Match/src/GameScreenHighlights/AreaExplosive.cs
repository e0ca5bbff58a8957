using System.Collections.Generic;
using Lime;
using Match.BoardItems;

namespace Match.GameScreenHighlights;

/// <summary>
/// Explosive effect for area bomb mechanic (3x3 area explosion)
/// </summary>
public class AreaExplosive : Explosive
{
	/// <summary>
	/// Generates explosion results for area bomb (3x3 area around position)
	/// </summary>
	/// <param name="model">Board model instance</param>
	/// <param name="position">Center position of the explosion</param>
	/// <returns>Explosion result for 3x3 area pattern</returns>
	protected override IEnumerable<ExplosionResult> GetEnumerators(BoardModel model, IntVector2 position)
	{
		// A single result: the area bomb hits all nine cells under one reason.
		yield return new ExplosionResult(EnumerateCellsAround(model, position), HitReason.AreaBombBonus);
	}


	/// <summary>
	/// Enumerate 3x3 area around the given center position
	/// </summary>
	/// <param name="model">Board model instance</param>
	/// <param name="pos">Center position</param>
	/// <returns>Enumerable of affected cells</returns>
	private IEnumerable<CellMechanic> EnumerateCellsAround(BoardModel model, IntVector2 pos)
	{
		// The centre is always yielded first, even with walls around it.
		var cell = model.GetCellSafe(pos);
		if (cell != null)
		{
			yield return cell;
		}

		// A diagonal neighbour is skipped if either of its two walls facing the centre exists;
		// walls further around the corner are not checked.
		cell = model.GetCellSafe(pos + IntVector2.Up + IntVector2.Left);
		if (cell != null && !model.IsWallOnRight(cell.Position) && !model.IsWallBelow(cell.Position))
		{
			yield return cell;
		}

		cell = model.GetCellSafe(pos + IntVector2.Up);
		// Orthogonal neighbours only check the single wall between them and the centre.
		if (cell != null && !model.IsWallBelow(cell.Position))
		{
			yield return cell;
		}

		cell = model.GetCellSafe(pos + IntVector2.Up + IntVector2.Right);
		if (cell != null && !model.IsWallOnLeft(cell.Position) && !model.IsWallBelow(cell.Position))
		{
			yield return cell;
		}

		cell = model.GetCellSafe(pos + IntVector2.Left);
		if (cell != null && !model.IsWallOnRight(cell.Position))
		{
			yield return cell;
		}

		cell = model.GetCellSafe(pos + IntVector2.Right);
		if (cell != null && !model.IsWallOnLeft(cell.Position))
		{
			yield return cell;
		}

		cell = model.GetCellSafe(pos + IntVector2.Down + IntVector2.Left);
		if (cell != null && !model.IsWallOnRight(cell.Position) && !model.IsWallAbove(cell.Position))
		{
			yield return cell;
		}

		cell = model.GetCellSafe(pos + IntVector2.Down);
		if (cell != null && !model.IsWallAbove(cell.Position))
		{
			yield return cell;
		}

		cell = model.GetCellSafe(pos + IntVector2.Down + IntVector2.Right);
		if (cell != null && !model.IsWallOnLeft(cell.Position) && !model.IsWallAbove(cell.Position))
		{
			yield return cell;
		}
	}
}
