/*
 * Tutorial accent styles, with None = 0 as the default.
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
		Badge,
		Custom,
		RoundedRectangle,
		Target,
		Cutout
	}
}
