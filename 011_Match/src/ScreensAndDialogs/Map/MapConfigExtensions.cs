using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public static class MapConfigExtensions
	{
		/// <summary>Sets the config up on the map. Its values are read by the map itself, so there is no animation controller.</summary>
		public static object Setup(this MapConfig config, Map map) => null;
	}
}
