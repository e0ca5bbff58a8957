/*
 * Defines a source of camera bound rectangles, plus static helpers that ask an area's map dialog
 * for its camera bounds and pass a delegate choosing the regular or overflow bounds calculation.
 */
using Lime;
using TravelMatch.Types.Components;

namespace Match.BuildYourIsland.IslandMap
{
    public interface ICameraBoundsProvider
    {
        Rectangle[] GetRectangles();
        Rectangle[] GetOverflowRectangles();
        
        public static Rectangle GetAreaRectangle(Area area)
        {
            return area.MapDialog.GetAreaCameraBounds(area, c => c.CalcBounds());
        }

        public static Rectangle GetAreaOverflowRectangle(Area area)
        {
            return area.MapDialog.GetAreaCameraBounds(area, c => c.CalcOverflowBounds());
        }
    }
}
