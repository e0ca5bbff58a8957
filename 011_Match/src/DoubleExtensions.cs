/*
 * Compares doubles by absolute difference within epsilon; the == test comes first so that equal
 * infinities match, since their difference is NaN.
 */
using System;
using System.Runtime.CompilerServices;

namespace Match
{
	public static class DoubleExtensions
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static bool RelativeEquals(this double lhs, double rhs, double epsilon = 1e-15)
		{
			return (lhs == rhs) || (Math.Abs(lhs - rhs) <= epsilon);
		}
	}
}
