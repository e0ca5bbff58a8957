/*
 * A scroll-view slot that can refresh its visuals on demand.
 */
using Match.BuildYourIsland;

namespace Match.Shop
{
	public interface IUpdatableSlot : IScrollViewSlot
	{
		void UpdateVisuals();
	}
}
