/*
 * Lists monument dialog outcomes, with Exit = 0 as the default value.
 */
namespace Match.BuildYourIsland.IslandMap
{
	public enum MonumentDialogResult
	{
		Exit = 0,
		Info,
		Reskin,
		Summary,
	}
}
