/*
 * Declares a function computed from x at a given scale, with Solve taking a y value instead.
 */
namespace Match.BuildYourIsland.IslandMap
{
	public interface IMotionFunction
	{
		float Solve(float y, float scale);
		float CalcValue(float x, float scale);
	}
}
