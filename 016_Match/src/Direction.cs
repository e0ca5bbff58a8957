/*
 * A single orthogonal direction, with Undefined as the zero default.
 */
namespace Match
{
	public enum Direction
	{
		Undefined,
		Left,
		Up,
		Right,
		Down,
	}
}
