/*
 * Holds two integer mode constants: Disabled is 0 and Mixed is 2.
 */
namespace Match
{
	public static class CityListWithImagesMode
	{
		public const int Disabled = 0, Mixed = 2;
	}
}
