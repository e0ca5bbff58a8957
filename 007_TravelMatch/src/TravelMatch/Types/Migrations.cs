/*
 * Registers one named game data layer and its version with the Lime application when Setup is
 * called.
 */
using Lime;

namespace TravelMatch.Types
{
	public static class Migrations
	{
		public const string GameLayerName = "gummy";
		public const int GameLayerVersion = 2;

		public static void Setup()
		{
			Lime.Application.RegisterDataLayers(new(string, int)[] {
				(GameLayerName, GameLayerVersion),
			});
		}
	}
}
