/*
 * Holds app-wide settings: three gold reward tiers each for regular and event cities, a City slot
 * count taken as one more than the largest numeric City value, and a cheat flag read once when the
 * class is first used.
 */
using System.Linq;

namespace Match
{
	internal static class Globals
	{
		public const string FacebookAppId = "YOUR_FACEBOOK_APP_ID";

		public static readonly int MaxClientAvailableCities = System.Enum.GetValues(typeof(City)).Cast<int>().Max() + 1;

		public const int GoldRewardTier1 = 10;

		public const int GoldRewardTier2 = 30;

		public const int GoldRewardTier3 = 60;

		public const int EventCityGoldRewardTier1 = 10;

		public const int EventCityGoldRewardTier2 = 20;

		public const int EventCityGoldRewardTier3 = 30;

		public static bool CheatsEnabled = Toolbox.CheatsEnabled();
	}
}
