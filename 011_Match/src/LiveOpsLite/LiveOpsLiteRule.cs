/*
 * Three live-ops rule names with implicit values 0 to 2.
 */
namespace Match.LiveOpsLite
{
	public enum LiveOpsLiteRule
	{
		RestoreLivesCheaper,
		TotalNumberOfLivesIncreased,
		LivesRechargeFaster
	}
}
