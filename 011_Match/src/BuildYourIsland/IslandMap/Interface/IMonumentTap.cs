namespace Match.BuildYourIsland.IslandMap.Interface
{
	/// <summary>
	/// Marks the monument tap events, short and long.
	/// </summary>
	public interface IMonumentTap
	{
	}
}
