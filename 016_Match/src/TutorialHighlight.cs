/*
 * Tutorial pointer graphics: arrows, pinch arrows and fingers; None is zero.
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
	}
}
