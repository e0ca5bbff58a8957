namespace Match.BuildYourIsland.IslandMap
{
	/// <summary>
	/// An island object that the map camera can zoom and fly to.
	/// </summary>
	public interface ICameraZoomable
	{
	}
}
