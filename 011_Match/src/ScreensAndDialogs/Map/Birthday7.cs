/*
 * Timed-gates event map that creates no collectibles.
 */
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Birthday7 : TimedGatesCityMap
	{
		protected override void CreateCollectibles()
		{
		}
	}
}
