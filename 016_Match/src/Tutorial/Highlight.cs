/*
 * Enumerates tutorial highlight kinds; None is zero, so an unset field holds it.
 */
using Lime;

namespace Match.Tutorial
{
	public enum Highlight
	{
		None,
		Arrow,
		DoubleArrow,
		GentleFade,
		RotationArrow,
		PinchOutArrow,
		PinchInArrow,
		DownArrow,
		FingerDown,
		FingerUp,
	}
}
