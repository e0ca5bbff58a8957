/*
 * Adds nothing to TimedGatesCityMap; its constructor just calls the base.
 */
namespace Match.ScreensAndDialogs.Map
{
	public class PetMonth2024 : TimedGatesCityMap
	{
		public PetMonth2024() : base()
		{
		}
	}
}
