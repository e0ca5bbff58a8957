/*
 * Switches the side panel between its area list and one area's child pages by playing named
 * segments of the ChildSwitch animation, tracking which page is shown so repeated requests do
 * nothing.
 */
namespace Match.BuildYourIsland.IslandMap.Interface.SidePanel
{
	/// <summary>
	/// Handles child animation switchings in the sidePanel.
	/// Child animation to open, when user clicks on an area from the first SidePanel page.
	/// </summary>
	
	public class ChildSwitch : Match.BuildYourIsland.Animations.BasicAnimation
	{
		SidePanelGroup sidePanel;
		
		public enum Page
		{
			Areas,
			Child
		}
		
		/// <summary>
		/// Throws until the first SwitchPageTo call, since currentPage starts null.
		/// </summary>
		public Page CurrentPage => currentPage.Value;
		
		
		
		Page? currentPage;

		public ChildSwitch(SidePanelGroup sidePanel) : base(sidePanel.Root["SidePanelContent"].Animations.Find("ChildSwitch"))
		{
			this.sidePanel = sidePanel;
		}
		
		public Lime.WaitPredicate SwitchToChildsFor(AreaChildPages childPages, bool instant = false)
		{
			var area = childPages.Area;
			sidePanel.CurrentChildPages = childPages;
			sidePanel.SelectAreaSlot(area);
			sidePanel.SetupHeaders(area);
			childPages.RefreshUpgradesButton();
			return SwitchPageTo(Page.Child, instant);
		}
		
		public Lime.WaitPredicate SwitchPageTo(Page page, bool instant = false)
		{
			if (currentPage != page) {
				// Instant switches jump to the segment named after the page; otherwise Areas to
				// Child, for example, plays FromAreasToChild, and a first non-instant call yields
				// FromToChild.
				var animName = instant 
					? page.ToString()
					: $"From{currentPage}To{page}";
				
				currentPage = page;
				animation.Run(animName);
				
				if (CurrentPage == Page.Areas) {
					animation.Stopped += () => { sidePanel.CurrentChildPages = null; };
				}
			}
			
			return instant ? TaskExtensions.CompletedPredicate : Lime.Task.WaitForAnimation(animation);
		}
	}
}
