/*
 * Wraps the side panel's upgrades button. A click enqueues the shared UpgradesClicked event
 * instance, and Refresh sets its state animation and two badge animations from the current page
 * and the area. On the Upgrades page the state is enabled and both badges are off. On other pages
 * the badges follow the economy manager's unseen upgrade-activity counts, but only when the area
 * allows access to upgrades.
 */
using Lime;
using Match.BuildYourIsland.Animations;
using Match.BuildYourIsland.IslandMap.Interface.SidePanel;
using Match.Tutorial;
using System.Linq;

namespace Match.BuildYourIsland.IslandMap.Interface.SidePanel
{
    public class UpgradesButton
    {
        public readonly Button Root;

        public EnableDisable StateAni { get; }
        public IndicationCount IndicationAni { get; }
        public EnableDisable IndicationNewAni { get; }

        public UpgradesButton(Widget root, EventQueue eventQueue)
        {
            Root = (Button)root;
            StateAni = new EnableDisable(Root.Animations.Find("State"));
            IndicationAni = new IndicationCount(root);
            IndicationNewAni = new EnableDisable(root.Animations.Find("IndicationNew"));
            Root.Clicked += () => eventQueue.Enqueue(BasicEventInstanced<UpgradesClicked>.Instance);
        }

        public void Refresh(AreaChildPages.Page currentPage, Area area, bool instant = false)
        {
            if (currentPage == AreaChildPages.Page.Upgrades)
            {
                StateAni.Enable(instant);
                IndicationAni.Disable(instant);
                IndicationNewAni.Disable(instant);
            }
            else
            {
                // A monument counts as ready only when all three conditions hold: its upgrades-tab
                // tutorial is still unshown, some monument in the area is purchased, and the map
                // dialog has any statue available.
                bool hasReadyMonument = !TutorialTypeExtensions.IsShown(TutorialType.BuildYourIslandMonumentUpgradesTab)
                    && area.Monuments.Any(m => m.Model.IsPurchased)
                    && area.MapDialog.AvailiableStatues.Any();

                if (area.CanAccessUpgradeSection())
                {
                    IndicationAni.AdjustForCount(
                        area.MapDialog.EconomyManager.GetUpgradesUnseenActivityCount(area.Model),
                        instant);
                    if (area.MapDialog.EconomyManager.GetUpgradesNewUnseenActivityCount(area.Model) > 0)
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

                // The state is enabled only when there is upgrade access and no ready monument, so
                // a ready monument disables the state even when access exists.
                if (area.CanAccessUpgradeSection() && !hasReadyMonument)
                {
                    StateAni.Enable(instant);
                }
                else
                {
                    StateAni.Disable(instant);
                }
            }
        }
    }
}
