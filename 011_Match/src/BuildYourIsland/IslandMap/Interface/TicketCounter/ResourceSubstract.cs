/*
 * Shows an amount being subtracted from a counter. Substract writes the amount, plays Start, and
 * when the Countdown marker fires tells the ScoreUpdater to count to currentValue. The counting
 * time is the Countdown-to-CountUntilHere span, measured once in the constructor.
 */
using Match.BuildYourIsland.Animations;
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.TicketCounter
{
	public class ResourceSubstract : BasicAnimation
	{
		private IText substractAmount;
		private ScoreUpdater scoreUpdater;
		private float duration;

		public ResourceSubstract(Widget root, ScoreUpdater scoreUpdater) : base(root.Animations.Find("ResourceSubstract"))
		{
			this.scoreUpdater = scoreUpdater;
			substractAmount = (IText)(Widget)root["Amount"];
			duration = (float)animation.CalcDurationForMarker("Countdown", "CountUntilHere");
		}

		public WaitPredicate Substract(int currentValue, int amount)
		{
			substractAmount.Text = amount.ToString();
			animation.Run("Start");
			// The marker action is replaced on each call, so it always counts toward that call's
			// currentValue.
			animation.Markers["Countdown"].CustomAction = () => scoreUpdater.Set(currentValue, false, duration);
			return Task.WaitForAnimation(animation);
		}
	}
}
