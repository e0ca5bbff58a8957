/*
 * Supplies camera bounds for the whole island: rectangles for every unlocked area plus the first
 * area. Each list is rebuilt at most once per application frame by comparing the stored frame
 * index with the current one, and the cached array is returned otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.BuildYourIsland.IslandMap
{
    public class DefaultCameraBoundsProvider : ICameraBoundsProvider
    {
        private BasicIslandMapDialog island;
        private Rectangle[] cachedRectangles;
        private Rectangle[] cachedOverflowRectangles;
        /// <summary>
        /// Frame index at which each cache was last filled; a mismatch triggers recomputation.
        /// </summary>
        private long rectanglesSerial;
        private long overflowRectanglesSerial;

        public DefaultCameraBoundsProvider(BasicIslandMapDialog island)
        {
            this.island = island;
        }

        public Rectangle[] GetRectangles()
        {
            if (rectanglesSerial != The.Application.CurrentFrameIndex)
            {
                cachedRectangles = 
                    GetAreas().Select(ICameraBoundsProvider.GetAreaRectangle).ToArray();
                rectanglesSerial = The.Application.CurrentFrameIndex;
            }

            return cachedRectangles;
        }

        public Rectangle[] GetOverflowRectangles()
        {
            if (overflowRectanglesSerial != The.Application.CurrentFrameIndex)
            {
                cachedOverflowRectangles = 
                    GetAreas().Select(ICameraBoundsProvider.GetAreaOverflowRectangle).ToArray();
                overflowRectanglesSerial = The.Application.CurrentFrameIndex;
            }

            return cachedOverflowRectangles;
        }

        private IEnumerable<Area> GetAreas()
        {
            // The first area is appended whether or not it is unlocked, so it can appear twice.
            // With no unlocked areas there is still one rectangle. Areas must be non-empty,
            // because First throws otherwise.
            return island.Areas
                .Where(a => a.IsUnlocked)
                .Append(island.Areas.First());
        }
    }
}
