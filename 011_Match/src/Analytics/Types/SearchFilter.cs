/*
 * Lists search filter modes, with None as the default value 0.
 */
namespace Match.Analytics.Types
{
	public enum SearchFilter
	{
		None,
		Normal,
		InGameLevelsOnly,
		SkipInGameLevels
	}
}
