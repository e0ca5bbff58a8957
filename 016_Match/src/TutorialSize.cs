/*
 * Tutorial size: Small, which is the zero default, or Big.
 */
namespace Match
{
	public enum TutorialSize
	{
		Small,
		Big
	}
}
