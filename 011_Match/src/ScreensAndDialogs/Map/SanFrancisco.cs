namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// San Francisco's city map: the common map flow over its scene, with no city-specific collectibles.
	/// </summary>
	public class SanFrancisco : Map
	{
	}
}
