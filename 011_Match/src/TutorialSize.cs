/*
 * Tutorial sizes, Small = 0 or Big.
 */
namespace Match
{
	public enum TutorialSize
	{
		Small,
		Big
	}
}
