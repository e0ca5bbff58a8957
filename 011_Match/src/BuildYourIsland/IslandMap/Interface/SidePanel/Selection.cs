/*
 * Plays the On or Off segment of a widget's Selection animation, skipping repeats of the current
 * state.
 */
namespace Match.BuildYourIsland.IslandMap.Interface.SidePanel
{
	public class Selection : Match.BuildYourIsland.Animations.BasicAnimation
	{
		public bool IsSelected => isSelected.Value;
		
		
		
		bool? isSelected;
		
		public Selection(Lime.Widget root) : base(root.Animations.Find("Selection"))
		{
		}
		
		public Lime.WaitPredicate Select()
		{
			if (isSelected != true) {
				animation.Run("On");
				isSelected = true;
			}
			
			// Even when no segment starts, callers wait on whatever the animation is running.
			return Lime.Task.WaitForAnimation(animation);
		}
		
		public Lime.WaitPredicate Unselect()
		{
			if (isSelected != false) {
				animation.Run("Off");
				isSelected = false;
			}
			
			return Lime.Task.WaitForAnimation(animation);
		}
	}
}
