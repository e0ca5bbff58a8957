using System.Collections.Generic;
using Lime;
using Match.BoardItems;

namespace Match.GameScreenHighlights;

/// <summary>
/// Explosive effect for horizontal line bonus (hits entire row)
/// </summary>
public class HorizontalExplosive : Explosive
{
	/// <summary>
	/// Generates explosion results for horizontal line bonus (left and right from center)
	/// </summary>
	/// <param name="model">Board model instance</param>
	/// <param name="position">Center position of the explosion</param>
	/// <returns>Explosion results for left and right lines</returns>
	protected override IEnumerable<ExplosionResult> GetEnumerators(BoardModel model, IntVector2 position)
	{
		// Right edge is the board width itself and the bound is inclusive, so the walk can reach
		// one column past the board.
		var bounds = new IntRectangle(left: 0, position.Y - 1, model.MechanicBoard.GetLength(dimension: 0), position.Y + 1);
		yield return new ExplosionResult(EnumerateInDirection(model, position, IntVector2.Left, bounds), HitReason.HorizontalLineBonus);
		yield return new ExplosionResult(EnumerateInDirection(model, position, IntVector2.Right, bounds), HitReason.HorizontalLineBonus);
	}
}
