/*
 * Tutorial placements, with Center = 0 as the default.
 */
namespace Match
{
	public enum TutorialPlacement
	{
		Center,
		Bottom,
		Top,
		Auto,
	}
}
