namespace TravelMatch.Types.Configs;

public class CollectibleMetadata
{
	public string DialogMarkerName;
	public string CharRootName;
	public string FlyingItemRootName;
	
	public string GoalString;
	public string InitialString;
	public string IconTexturePath;
	public string TipString;
	
	/// <summary>
	/// KeyBuildId to complete before showing collectible on map.
	/// </summary>
	public int AppearsAfterKeyBuildingId;
}
