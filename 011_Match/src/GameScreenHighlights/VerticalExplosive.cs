using System.Collections.Generic;
using Lime;
using Match.BoardItems;

namespace Match.GameScreenHighlights;

/// <summary>
/// Explosive effect for vertical line bonus (hits entire column)
/// </summary>
public class VerticalExplosive : Explosive
{
	/// <summary>
	/// Generates explosion results for vertical line bonus (up and down from center)
	/// </summary>
	/// <param name="model">Board model instance</param>
	/// <param name="position">Center position of the explosion</param>
	/// <returns>Explosion results for up and down lines</returns>
	protected override IEnumerable<ExplosionResult> GetEnumerators(BoardModel model, IntVector2 position)
	{
		// Bottom is the board height with an inclusive test, so the walk can reach one row past
		// the board.
		var bounds = new IntRectangle(position.X - 1, top: 0, position.X + 1, model.MechanicBoard.GetLength(dimension: 1));
		yield return new ExplosionResult(EnumerateInDirection(model, position, IntVector2.Up, bounds), HitReason.VerticalLineBonus);
		yield return new ExplosionResult(EnumerateInDirection(model, position, IntVector2.Down, bounds), HitReason.VerticalLineBonus);
	}
}
