/*
 * A side panel slot with a Highlight animation and a refresh call that returns a WaitPredicate.
 */
using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.BuildYourIsland.IslandMap.Interface.SidePanel
{
	public interface IHighlightableSlot
	{
		Highlight HighlightAni { get; }
		WaitPredicate RefreshHighlight();
	}
}
