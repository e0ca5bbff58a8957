/*
 * Tutorial highlight styles, with None = 0 as the default. Off and Disabled come later, at 14 and
 * 17.
 */
namespace Match
{
	public enum TutorialHighlight
	{
		None,
		Arrow,
		DoubleArrow,
		RotationArrow,
		PinchOutArrow,
		PinchInArrow,
		DownArrow,
		FingerDown,
		FingerUp,
		FingerLeft,
		FingerRight,
		FingerLongTap,
		Custom,
		FingerTap,
		Off,
		Circle,
		SmallGlow,
		Disabled
	}
}
