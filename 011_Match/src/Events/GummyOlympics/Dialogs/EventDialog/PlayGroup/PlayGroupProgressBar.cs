/*
 * Groups a play group's progress bar with its size, progress-FX and full-progress-FX animations,
 * all built from one root widget. The progression event drives them in order: grow, FX, fill, full
 * FX, shrink. SetGoalAmount forwards to the bar.
 */
using Lime;
using Match.Events.GummyOlympics.Dialogs.Common.ProgressBar;

namespace Match.Events.GummyOlympics.Dialogs.EventDialog.PlayGroup
{
	public class PlayGroupProgressBar
	{
		public ProgressBar ProgressBar { get; }
		
		public ProgressAnimation ProgressAnimation => ProgressBar.ProgressAnimation;
		
		public SizeAnimation SizeAnimation { get; }
		
		public ProgressFXAnimation ProgressFXAnimation { get; }
		
		public FullProgressFXAnimation FullProgressFXAnimation { get; }
		
		public PlayGroupProgressBar(Widget root)
		{
			ProgressBar = new ProgressBar(root);
			SizeAnimation = new SizeAnimation(root);
			ProgressFXAnimation = new ProgressFXAnimation(root);
			FullProgressFXAnimation = new FullProgressFXAnimation(root);
		}
		
		public void SetGoalAmount(int amount) => ProgressBar.SetGoalAmount(amount);
	}
}
