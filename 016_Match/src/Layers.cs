/*
 * Named integer layer constants for the city map, the interface and the topmost elements.
 */
namespace Match
	{
	public static class Layers
		{
		public const int CityMapInner = 10;
		public const int CityMapCharacterBubbles = 11;

		public const int Interface = 50;

		public const int OverInterface = 60;

		public const int AboveAllElse = 99;
		}
	}
