namespace Match.BuildYourIsland.IslandMap.Interface.SidePanel
{
	/// <summary>
	/// Marks side panel events that interrupt a running focus (fly-to) on the map.
	/// </summary>
	public interface IFocusInteraptorEvent
	{
	}
}
