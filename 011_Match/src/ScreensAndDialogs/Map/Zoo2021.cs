/*
 * Gives this timed-gates map no collectibles; CreateCollectibles is overridden with an empty body.
 */
using Lime;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	public class Zoo2021 : TimedGatesCityMap
	{
		protected override void CreateCollectibles()
		{

		}
	}
}
