/*
 * Resource kinds with explicit values; 4 and 5 are skipped, GreenGem is 6.
 */
namespace Match.ScreensAndDialogs.Map
{
	public enum FlyResourceType
	{
		Gold = 0,
		Science = 1,
		Tech = 2,
		Art = 3,
		GreenGem = 6,
		Tournament = 7,
	}
}
