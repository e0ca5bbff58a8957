/*
 * Evaluates a·e^(b·x·scale)+c and inverts it to find the time at which a value is reached.
 */
using System;

namespace Match.BuildYourIsland.IslandMap
{
	/// <summary>a·e^(b·x) + c; the time x runs Scale times faster.</summary>
	public class ExponentialFunction : IMotionFunction
	{
		private readonly float a, b, c;

		public ExponentialFunction(float a, float b, float c)
		{
			this.a = a;
			this.b = b;
			this.c = c;
		}

		public float CalcValue(float x, float scale) => a * MathF.Exp(b * x * scale) + c;

		/// <summary>
		/// The log argument is clamped to 1e-6, so a target at or past c gives a finite time
		/// instead of NaN.
		/// </summary>
		public float Solve(float y, float scale) => MathF.Log(Math.Max((y - c) / a, 1e-6f)) / b / scale;
	}
}
