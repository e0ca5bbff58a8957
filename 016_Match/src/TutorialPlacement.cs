/*
 * Placement of tutorial content; Center is the zero default.
 */
namespace Match
{
	public enum TutorialPlacement
	{
		Center,
		Bottom,
		Top
	}
}
