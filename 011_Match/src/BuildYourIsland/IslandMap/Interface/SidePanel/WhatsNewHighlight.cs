/*
 * Wraps the WhatsNewHighlight animation: Run plays its Run marker and waits for it, and End blends
 * into the End marker over 0.15 and waits for that.
 */
using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.BuildYourIsland.IslandMap.Interface.SidePanel
{
	
	public class WhatsNewHighlight : BasicAnimation
	{
		public WhatsNewHighlight(Widget root) : base(root.Animations.Find("WhatsNewHighlight"))
		{ }

		public WaitPredicate Run()
		{
			animation.Run("Run");
			return Task.WaitForAnimation(animation);
		}

		/// <summary> Stop highlight animation smoothly. </summary>
		public WaitPredicate End()
		{
			return Task.WaitForAnimation(animation.OwnerNode.RunBlendedAnimation("End", 0.15f, animation.Id, true));
		}
	}
}
