/*
 * Float form of the absolute-difference comparison, plus an overload in which a null right-hand
 * side never matches. The default epsilon of 1e-15f is far below float precision near 1, so values
 * of that size must be exactly equal.
 */
using System;
using System.Runtime.CompilerServices;

namespace Match
{
	public static class FloatExtensions
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static bool RelativeEquals(this float lhs, float rhs, float epsilon = 1e-15f)
		{
			return (lhs == rhs) || (Math.Abs(lhs - rhs) <= epsilon);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static bool RelativeEquals(this float lhs, float? rhs, float epsilon = 1e-15f)
		{
			return rhs.HasValue ? RelativeEquals(lhs, rhs.Value, epsilon) : false;
		}
	}
}
