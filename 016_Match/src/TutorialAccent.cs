/*
 * Accent shapes a tutorial can use; None is the zero default.
 */
namespace Match
{
	public enum TutorialAccent
	{
		None,
		Circle,
		CircleLarge,
		Cell,
		Fade,
	}
}
