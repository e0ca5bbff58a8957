namespace Match.BuildYourIsland.IslandMap
{
	/// <summary>Names of the markers that show a dialog.</summary>
	public enum ShowState
	{
		Show
	}
}
