namespace Match.BuildYourIsland.IslandMap.MonumentInfo
{
	/// <summary>
	/// Marks the monument info events that interrupt a bonus claim.
	/// </summary>
	public interface IClaimInterruptor
	{
	}
}
