/*
 * Moves the side panel to an adjacent area's child pages. SwapPages runs as a task on the panel
 * root, builds the new pages under NextAreaChildsUI, then plays a transition whose markers install
 * them and change the headers.
 */
using System.Collections.Generic;
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.SidePanel
{
	/// <summary>
	/// Handles areas switchings in the sidePanel.
	/// </summary>
	
	public class AreaSwitch : Match.BuildYourIsland.Animations.BasicAnimation
	{
		readonly SidePanelGroup sidePanel;
		
		public AreaSwitch(SidePanelGroup sidePanel) : base(sidePanel.Root["SidePanelContent"].Animations.Find("AreaSwitch"))
		{
			this.sidePanel = sidePanel;
		}
		
		public WaitPredicate SwitchToNextArea(Area area)
		{
			var t = sidePanel.Root.Tasks.Add(SwapPages("Next", area));
			t.Advance(0);
			return t.WaitTask();
		}
		
		public WaitPredicate SwitchToPreviousArea(Area area)
		{
			var t = sidePanel.Root.Tasks.Add(SwapPages("Previous", area));
			t.Advance(0);
			return t.WaitTask();
		}
		
		IEnumerator<object> SwapPages(string direction, Area area)
		{
			var newPages = sidePanel.MakeChildPagesFor(area);
			
			// New pages keep the panel's Spots or Upgrades page, using Spots when the area lacks
			// upgrade access.
			if (sidePanel.CurrentPage == SidePanelPage.Spots || !area.CanAccessUpgradeSection()) {
				newPages.PageSwitchAni.SwitchState(AreaChildPages.Page.Spots, instant: true);
			} else if (sidePanel.CurrentPage == SidePanelPage.Upgrades) {
				newPages.PageSwitchAni.SwitchState(AreaChildPages.Page.Upgrades, instant: true);
			}
			
			newPages.RefreshUpgradesButton();
			yield return newPages.Rebuild();
			
			sidePanel.Root["NextAreaChildsUI"].AddNode(newPages.Root);
			
			// With direction "Next" the markers are SwapNextAreaHere and ChangeNextAreaTitleHere
			// inside ToNextArea; at the swap point the time rewinds to the ToNextArea marker and
			// the animation stops, ending the wait below.
			animation.Markers["Swap" + direction + "AreaHere"].CustomAction = () => {
				newPages.Root.Unlink();
				sidePanel.CurrentChildPages = newPages;
				animation.Time = animation.Markers["To" + direction + "Area"].Time;
				animation.IsRunning = false;
			};
			animation.Markers["Change" + direction + "AreaTitleHere"].CustomAction = () => {
				sidePanel.SetupHeaders(area);
			};
			animation.Run("To" + direction + "Area");
			yield return animation;
		}
	}
}
