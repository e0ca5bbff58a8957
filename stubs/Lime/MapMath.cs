// Stand-in for engine math members the game's city maps call (namespace Lime).
using System;

namespace Lime
{
	public static partial class Mathf
	{
		public static double Clamp(double v, double min, double max) => Math.Clamp(v, min, max);
	}
}
