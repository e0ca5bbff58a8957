/*
 * Names the integer values zero to two for one configuration setting.
 */
namespace Match.ScreensAndDialogs.Map
{
	/// <summary>Values of Config.SydneyArrivalBehavior.</summary>
	public static class SydneyArrivalBehavior
	{
		public const int Current = 0, ImprovedKB0 = 1, WithoutKB0 = 2;
	}
}
