/*
 * Drives a competition group's milestone animation; a state is the number of thresholds in
 * progressionСurve that a level index has reached.
 */
using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.Events.GummyOlympics.Dialogs.EventDialog.PlayGroup
{
	public class CompetitionProgressAnimation : BasicAnimation
	{
		private static readonly int[] progressionСurve = { 1, 4, 8, 12, 16, 20 };

		public CompetitionProgressAnimation(Widget root) : base(root.Animations.Find("CompetitionProgressAnimation")) { }

		public WaitPredicate SwitchState(int targetState, bool instantly)
		{
			// Instant calls jump to the marker named by the state number; animated calls play a
			// transition such as "2to3".
			string animationName = instantly ? targetState.ToString() : $"{targetState - 1}to{targetState}";
			animation.Run(animationName);
			return Task.WaitForAnimation(animation);
		}

		public WaitPredicate PlayFullAnimation()
		{
			animation.Run("Final");
			return Task.WaitForAnimation(animation);
		}

		/// <summary>
		/// Examples: level 0 gives 0, level 8 gives 3, level 25 gives 6.
		/// </summary>
		public static int GetTargetState(int currentLevel)
		{
			var targetState = 0;
			foreach (var levelIndex in progressionСurve) {
				if (levelIndex > currentLevel)
					break;
				targetState++;
			}
			return targetState;
		}
	}
}
