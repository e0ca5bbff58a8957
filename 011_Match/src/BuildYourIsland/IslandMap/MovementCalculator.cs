namespace Match.BuildYourIsland.IslandMap
{
	/// <summary>
	/// Moves over a distance along a motion function (the distance left as a function of time); Scale speeds the motion
	/// up (above 1) or slows it down.
	/// </summary>
	public class MovementCalculator
	{
		public IMotionFunction Function;
		public float Scale = 1;

		/// <summary>The step over the given time (speed) and the time the whole distance takes (advanceTime).</summary>
		public void CalculateMotion(float distance, float delta, out float speed, out float advanceTime)
		{
			var start = Function.Solve(distance, Scale);
			var end = Function.Solve(0, Scale);
			advanceTime = System.Math.Max(end - start, 0);
			speed = start + delta >= end ? distance : System.Math.Max(distance - Function.CalcValue(start + delta, Scale), 0);
		}

		/// <summary>The scale at which the distance takes the given time.</summary>
		public float CalcScaleForAdvanceTime(float distance, float time) =>
			time > 0 ? (Function.Solve(0, 1) - Function.Solve(distance, 1)) / time : 1;
	}
}
