/*
 * A scroll-view slot that exposes whether it needs attention.
 */
using Match.BuildYourIsland;

namespace Match.Shop
{
	public interface IAttentionSlot : IScrollViewSlot
	{
		bool RequiresAttention { get; }
	}
}
