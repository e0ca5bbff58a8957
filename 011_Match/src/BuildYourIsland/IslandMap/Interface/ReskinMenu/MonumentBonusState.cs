/*
 * Two-state marker for whether a monument bonus applies in the reskin menu.
 */
namespace Match.BuildYourIsland.IslandMap.Interface.ReskinMenu
{
	public enum MonumentBonusState
	{
		NoBonus,
		Bonus,
	}
}
