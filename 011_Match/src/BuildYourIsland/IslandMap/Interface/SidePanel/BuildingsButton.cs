/*
 * Wraps the side panel's buildings button. A click enqueues the shared BuildingsClicked event
 * instance, and RefreshIndication drives two badge animations from the economy manager's
 * unseen-activity counts for the area's spots. The badges track those counts only while the
 * current page is Upgrades; on any other page both badges are turned off.
 */
using Lime;
using Match.BuildYourIsland.Animations;
using Match.BuildYourIsland.IslandMap.Interface.SidePanel;

namespace Match.BuildYourIsland.IslandMap.Interface.SidePanel
{
    public class BuildingsButton
    {
        public readonly Button Root;

        public IndicationCount IndicationAni { get; }
        public EnableDisable IndicationNewAni { get; }

        public BuildingsButton(Widget root, EventQueue eventQueue)
        {
            Root = (Button) root;
            IndicationAni = new IndicationCount(root);
            IndicationNewAni = new EnableDisable(root.Animations.Find("IndicationNew"));
            Root.Clicked += () => eventQueue.Enqueue(BasicEventInstanced<BuildingsClicked>.Instance);
        }

        public void RefreshIndication(AreaChildPages.Page currentPage, Area area, bool instant = false)
        {
            if (currentPage == AreaChildPages.Page.Upgrades)
            {
                IndicationAni.AdjustForCount(
                    area.MapDialog.EconomyManager.GetSpotsUnseenActivityCount(area.Model),
                    instant);

                // The "new" badge is only on or off, and it is enabled when at least one new
                // unseen spot activity exists; for example, a count of 2 enables it and 0 disables
                // it.
                if (area.MapDialog.EconomyManager.GetSpotsNewUnseenActivityCount(area.Model) > 0)
                {
                    IndicationNewAni.Enable(instant);
                }
                else
                {
                    IndicationNewAni.Disable(instant);
                }
            }
            else
            {
                IndicationAni.Disable(instant);
                IndicationNewAni.Disable(instant);
            }
        }
    }
}
