using Lime;

namespace Match.BuildYourIsland.Animations
{
	/// <summary>Plays the "Bounce" animation of a map object: the full bounce on selection, a small one on a tap.</summary>
	public class BounceAnimation : BasicAnimation
	{
		public BounceAnimation(Widget root) : base(root.Animations.Find("Bounce")) { }

		public WaitPredicate Run()
		{
			animation.Run("Bounce");
			return Task.WaitForAnimation(animation);
		}

		public WaitPredicate RunSmall()
		{
			animation.Run("SmallBounce");
			return Task.WaitForAnimation(animation);
		}
	}
}
