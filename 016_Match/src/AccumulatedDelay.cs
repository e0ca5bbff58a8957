using Lime;

namespace Match
{
	public class AccumulatedDelay : WaitPredicate
	{
		public AccumulatedDelay()
		{
		}

		public override bool Evaluate()
		{
			// Add stores a negated total, so a positive Add keeps this waiting until TotalTime
			// rises past zero.
			return TotalTime < 0;  // for waiting -X just "yield return AccumulatedDelay.Add(-X);"
		}

		public AccumulatedDelay Add(float time)
		{
			TotalTime -= time;
			return this;
		}
	}
}
