namespace Match.BuildYourIsland.IslandMap.Interface.ReskinMenu
{
	/// <summary>
	/// Marks reskin menu events that a tutorial keeps instead of discarding.
	/// </summary>
	public interface IDontSkipOnTutorial
	{
	}
}
