/*
 * Handles the side-panel events shared by the area content pages. Back or back-to-areas switches
 * the panel to the area list and hands control to an AreasPageController. Previous or next flies
 * the map to the neighbouring area, plays the area switch animation, and then hands control to a
 * Spots or Upgrades controller for that area. Any other event goes to the base PageController.
 */
using System.Collections.Generic;
using Lime;
using Yuzu;
using Match.Tutorial;
using Match.BuildYourIsland.IslandMap.Interface;
using Match.BuildYourIsland.IslandMap.Interface.SidePanel;

namespace Match.BuildYourIsland.IslandMap
{
    public abstract class AreaContentPageController : PageController
    {
        protected readonly Area area;

        public AreaContentPageController(Area area, IslandMapDialog map) : base(map)
        {
            this.area = area;
        }

        public override IEnumerator<object> HandleEvent(object @event, TaskResult<bool> wasHandled)
        {
            // Starts as handled; only the final else branch clears it, which is what sends unknown
            // events to base.HandleEvent at the end.
            wasHandled.Value = true;
            if (@event is BackButtonPressed || @event is BackToAreasClicked) {
                // The slot sync and selection run while the page animation is playing. Control
                // passes to the area list only after both the animation and the union counter
                // hiding have finished.
                var ani = sidePanel.ChildSwitchAni.SwitchPageTo(ChildSwitch.Page.Areas);
                sidePanel.SynchronizeAreaSlots();
                sidePanel.SelectAreaSlot(map.GetClosestToViewArea());
                yield return TaskExtensions.WaitAll(ani, ui.CountersGroup.HideUnionCounters());
                ExitLoop(new AreasPageController(map));
            } else if (@event is PreviousAreaClicked) {
                // Unlike the next-area branch, there is no unlock check here. The target is null
                // when there is no current area or no earlier area.
                Area targetArea = sidePanel.CurrentArea?.PreviousArea;
                if (targetArea == null) {
                    yield break;
                }
                TutorialType.BuildYourIslandPreviousArea.SetAsShown();
                // Dragging stays locked through the fly-to and the switch animation, and is
                // released when the using block ends after ExitLoop.
                using(map.LockDragging()) {
                    map.ZoomAndFlyTo(targetArea);
                    Interface.SidePanelPage currentPage = sidePanel.CurrentPage;
                    yield return sidePanel.AreaSwitchAni.SwitchToPreviousArea(targetArea);
                    // The controller is chosen from the page that shows after the switch. Spots
                    // gives a SpotsPageController; any other page gives an UpgradesPageController.
                    // Both are built for targetArea.
                    if(sidePanel.CurrentPage == Interface.SidePanelPage.Spots) {
                        ExitLoop(new SpotsPageController(targetArea, map));
                    } else {
                        ExitLoop(new UpgradesPageController(targetArea, map));
                    }
                }
            } else if (@event is NextAreaClicked) {
                Area targetArea = sidePanel.CurrentArea?.NextArea;
                // Comparing with true rejects both a missing next area (null) and a locked one.
                if (targetArea?.IsUnlocked != true) {
                    yield break;
                }
                TutorialType.BuildYourIslandPreviousArea.SetAsShown();
                using(map.LockDragging()) {
                    map.ZoomAndFlyTo(targetArea);
                    yield return sidePanel.AreaSwitchAni.SwitchToNextArea(targetArea);
                    if(sidePanel.CurrentPage == Interface.SidePanelPage.Spots) {
                        ExitLoop(new SpotsPageController(targetArea, map));
                    } else {
                        ExitLoop(new UpgradesPageController(targetArea, map));
                    }
                }
            } else {
                wasHandled.Value = false;
            }
            if(!wasHandled.Value) {
                yield return base.HandleEvent(@event, wasHandled);
            }
        }
    }
}
