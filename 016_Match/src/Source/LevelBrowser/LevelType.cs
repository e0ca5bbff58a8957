/*
 * Two level-category enums whose only shared member, Extra, is 2 in both.
 */
namespace Match.Source.LevelBrowser
	{
	internal enum LevelTypes
		{
		Base = 0,
		Branch = 1,
		Extra = 2
		}
	}

namespace Match.Source.LevelBrowser
	{
	public enum LevelType
		{
		Normal = 0,
		SecondaryObjective = 1,
		Extra = 2
		}
	}
