using System;

namespace Match.BuildYourIsland.IslandMap
{
	/// <summary>a·x² + b·x + c, read on its falling side (a &gt; 0, before the vertex); the time x runs Scale times faster.</summary>
	public class QuadraticFunction : IMotionFunction
	{
		private readonly float a, b, c;

		public QuadraticFunction(float a, float b, float c)
		{
			this.a = a;
			this.b = b;
			this.c = c;
		}

		public float CalcValue(float x, float scale)
		{
			x *= scale;
			return (a * x + b) * x + c;
		}

		public float Solve(float y, float scale) => (-b - MathF.Sqrt(Math.Max(b * b - 4 * a * (c - y), 0))) / (2 * a) / scale;
	}
}
