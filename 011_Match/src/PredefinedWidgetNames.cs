/*
 * Holds string constants for widget and animation ids that are looked up by name in scenes, so
 * every caller uses the same spelling of each id.
 */
namespace Match
{
	/// <summary>Widget names that scenes share.</summary>
	public static class PredefinedWidgetNames
	{
		public const string DecorativeEventPage = "DecorativeEventPage";
		public const string PuzzleCollectionsMainLeftPage = "PuzzleCollectionsMainLeftPage";
		public const string PuzzleCollectionsRightPage = "PuzzleCollectionsRightPage";
		public const string PuzzleTemplate = "PuzzleTemplate";
	}

	/// <summary>Animation names that scenes share.</summary>
	public static class AnimationTag
	{
		public const string CollectionType = "CollectionType";
	}
}
