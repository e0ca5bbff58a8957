using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.BuildYourIsland.IslandMap.Interface.ReskinMenu
{
	/// <summary>
	/// Tracks the last requested state so repeated calls do not restart the animation.
	/// </summary>
	public class TutorialArrow : BasicAnimation
	{
		/// <summary> Is true when tutorial arrow is shown, or null if still uninitialized. </summary>
		private bool? isTutorialArrowShown;

		/// <summary>
		/// Whether tutorial arrow is shown. When getting this property, ensure that animation is initialized.
		/// </summary>
		public bool IsTutorialArrowShown => isTutorialArrowShown.Value;

		public TutorialArrow(Widget root) : base(root.Animations.Find("TutorialArrow"))
		{ }

		/// <summary>
		/// Show tutorial arrow if it was hidden or not initialized.
		/// </summary>
		public WaitPredicate ShowTutorialArrow(bool instant = false)
		{
			// Also runs when still null, so the first call always applies a state.
			if (isTutorialArrowShown != true)
			{
				isTutorialArrowShown = true;
				animation.Run(instant ? "Shown" : "Show");
			}
			return instant ? TaskExtensions.CompletedPredicate : (WaitPredicate)Task.WaitForAnimation(animation);
		}

		/// <summary>
		/// Hide tutorial arrow if it was shown or not initialized.
		/// </summary>
		public WaitPredicate HideTutorialArrow(bool instant = false)
		{
			if (isTutorialArrowShown != false)
			{
				isTutorialArrowShown = false;
				animation.Run(instant ? "Hidden" : "Hide");
			}
			return instant ? TaskExtensions.CompletedPredicate : (WaitPredicate)Task.WaitForAnimation(animation);
		}
	}
}
