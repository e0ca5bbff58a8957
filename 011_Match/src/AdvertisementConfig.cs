/*
 * Settings for ad display: level threshold, cooldown, daily view cap and a non-payer flag.
 */
namespace Match
{
	public class AdvertisementConfig
	{
		public int MinLevelPlayed;
		public int Cooldown;
		public int ViewsPerDay;
		public bool ShouldLimitNonPayers;
	}
}
