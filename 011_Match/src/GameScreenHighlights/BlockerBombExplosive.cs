using System.Collections;
using System.Collections.Generic;
using Lime;
using Match.BoardItems;

namespace Match.GameScreenHighlights;

/// <summary>
/// Explosive effect for blocker bomb mechanic (cross-shaped explosion)
/// </summary>
public class BlockerBombExplosive : Explosive
{
	/// <summary>
	/// Generates explosion results for blocker bomb (cross pattern - 5 lines total)
	/// </summary>
	/// <param name="model">Board model instance</param>
	/// <param name="position">Center position of the explosion</param>
	/// <returns>Explosion results for cross pattern</returns>
	protected override IEnumerable<ExplosionResult> GetEnumerators(BoardModel model, IntVector2 position)
	{
		// Horizontal line: 3 cells wide (center + 1 on each side)
		var horizontalBounds = new IntRectangle(left: 0, position.Y - 1, model.MechanicBoard.GetLength(dimension: 0), position.Y + 1);
		yield return new ExplosionResult(EnumerateInDirection(model, position, IntVector2.Left, horizontalBounds), HitReason.HorizontalLineBonus);
		yield return new ExplosionResult(EnumerateInDirection(model, position, IntVector2.Right, horizontalBounds), HitReason.HorizontalLineBonus);

		// Vertical line: 3 cells tall (center + 1 on each side)
		var verticalBounds = new IntRectangle(position.X - 1, top: 0, position.X + 1, model.MechanicBoard.GetLength(dimension: 1));
		yield return new ExplosionResult(EnumerateInDirection(model, position, IntVector2.Up, verticalBounds), HitReason.VerticalLineBonus);
		yield return new ExplosionResult(EnumerateInDirection(model, position, IntVector2.Down, verticalBounds), HitReason.VerticalLineBonus);

		// Center position
		yield return new ExplosionResult(EnumerateCenter(), HitReason.VerticalLineBonus);
		yield break;

		// Return center cell
		IEnumerable<CellMechanic> EnumerateCenter()
		{
			// May yield null off the board; ProduceNewHits stops that result on null.
			yield return model.GetCellSafe(position);
		}
	}
}
