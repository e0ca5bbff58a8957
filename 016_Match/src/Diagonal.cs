/*
 * A single diagonal direction, with Undefined as the zero default.
 */
namespace Match
{
	public enum Diagonal
	{
		Undefined,
		LeftTop,
		RightTop,
		RightBottom,
		LeftBottom,
	}
}
