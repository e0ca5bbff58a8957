/*
 * Event map on timed gates that creates no collectibles.
 */
namespace Match.ScreensAndDialogs.Map
{
	public class InternationalWomensDay2021 : TimedGatesCityMap
	{
		protected override void CreateCollectibles()
		{
		}
	}
}
