/*
 * A scroll-view slot that exposes its ShowHide animation object.
 */
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;

namespace Match.Shop
{
	public interface IShowHideSlot : IScrollViewSlot
	{
		ShowHide ShowHideAni { get; }
	}
}
