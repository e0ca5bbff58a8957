/*
 * Level search filters: none, normal, in-game levels only, or skip them.
 */
namespace Match.Analytics.Types
{
	public enum SearchFilter
	{
		None,
		Normal,
		InGameLevelsOnly,
		SkipInGameLevels,
	}
}
