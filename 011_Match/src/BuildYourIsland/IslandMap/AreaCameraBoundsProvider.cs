/*
 * Supplies camera bounds for a single area: each method wraps that area's regular or overflow
 * rectangle, computed by the shared interface helpers, in a one-element array.
 */
using Lime;

namespace Match.BuildYourIsland.IslandMap
{
    public class AreaCameraBoundsProvider : ICameraBoundsProvider
    {
        private Area area;

        public AreaCameraBoundsProvider(Area area)
        {
            this.area = area;
        }
        
        public Rectangle[] GetRectangles()
        {
            return new []{ICameraBoundsProvider.GetAreaRectangle(area)};
        }

        public Rectangle[] GetOverflowRectangles()
        {
            return new []{ICameraBoundsProvider.GetAreaOverflowRectangle(area)};
        }
    }
}
