/*
 * Lists the two slot states, Appear = 0 and Reveal.
 */
namespace Match.BuildYourIsland.IslandMap.Interface.WhatsNew
{
	public enum SlotState
	{
		Appear,
		Reveal,
	}
}
