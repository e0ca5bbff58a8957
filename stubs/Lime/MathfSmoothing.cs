// Stand-in for the engine's interpolation helpers (namespace Lime): where a value lies between two ends, and the
// smootherstep curve.
namespace Lime
{
	public static partial class Mathf
	{
		/// <summary>The fraction t at which Lerp(t, a, b) gives value; 0 where a equals b.</summary>
		public static float InverseLerp(float value, float a, float b) => a == b ? 0 : (value - a) / (b - a);

		public static float Smootherstep(float t) => t * t * t * (t * (t * 6 - 15) + 10);
	}
}
