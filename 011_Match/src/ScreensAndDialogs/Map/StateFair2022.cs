/*
 * Subclass of TimedGatesCityMap whose CreateCollectibles override creates nothing.
 */
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class StateFair2022 : TimedGatesCityMap
	{
		protected override void CreateCollectibles()
		{
		}
	}
}
