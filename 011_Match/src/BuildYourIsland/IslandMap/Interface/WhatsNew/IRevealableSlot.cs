/*
 * A slot that reports whether it is revealed and runs its reveal animation, returning a
 * WaitPredicate.
 */
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.WhatsNew
{
	public interface IRevealableSlot
	{
		Widget Root { get; }
		bool IsRevealed { get; }

		WaitPredicate RunRevealAni();
	}
}
