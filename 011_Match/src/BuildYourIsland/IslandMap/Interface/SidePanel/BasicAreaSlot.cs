/*
 * Base for side-panel area slots; it builds a ShowHide from the TutorialShowAni animation and
 * starts it shown instantly.
 */
using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.BuildYourIsland.IslandMap.Interface.SidePanel
{
	
	public abstract class BasicAreaSlot : BasicSlot
	{
		public ShowHide ShowHideAni { get; }

		public BasicAreaSlot(Widget root) : base(root)
		{
			ShowHideAni = new ShowHide(root.Animations.Find("TutorialShowAni"));
			ShowHideAni.Show(true);
		}
	}
}
