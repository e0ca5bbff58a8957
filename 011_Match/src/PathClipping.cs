/*
 * A pair of Min and Max floats that bound a path's clipping.
 */
namespace Match
{
	public struct PathClipping
	{
		public float Min;
		public float Max;
	}
}
