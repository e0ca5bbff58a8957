namespace Match.BuildYourIsland.IslandMap.Interface.ReskinMenu
{
	/// <summary>
	/// Marks reskin menu events that interrupt a running reskin selection.
	/// </summary>
	public interface IReskinInterruptor
	{
	}
}
