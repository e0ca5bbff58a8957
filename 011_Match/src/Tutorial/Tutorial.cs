/*
 * Enums for tutorial visuals: which highlight animation to show, and the accent state of the
 * highlighted element, including a double-size enabled variant.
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

	public enum Accent
	{
		Default,
		Enabled,
		EnabledDoubleSize,
		Disabled,
	}
}
