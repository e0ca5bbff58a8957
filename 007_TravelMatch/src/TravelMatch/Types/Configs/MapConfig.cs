namespace TravelMatch.Types.Configs;

public class MapConfig
{
	public bool EnableMasks = true;
	public string BuildingInfoTitle;
	/// <summary>
	/// Measured in seconds.
	/// </summary>
	public float MainThemeFadeInDuration = 0.5f;

	/// <summary>Undoes what a set-up did to the map scene; the set-up here changes nothing.</summary>
	public static void CleanupMapScene() { }
}
