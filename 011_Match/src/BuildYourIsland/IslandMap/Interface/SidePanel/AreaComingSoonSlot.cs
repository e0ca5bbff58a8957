/*
 * Makes an area slot with the id "ComingSoon" whose root clicks invoke the inherited Clicked
 * handler.
 */
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.SidePanel
{
    public class AreaComingSoonSlot : BasicAreaSlot
    {
        public AreaComingSoonSlot(Widget root) : base(root)
        {
            Root.Id = "ComingSoon";
            Root.Clicked = () => { Clicked?.Invoke(); };
        }
    }
}
