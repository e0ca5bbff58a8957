/*
 * Typed handles to content paths: each static field wraps one path string in an Item, nested in
 * static classes that mirror the folder layout.
 */
namespace Match
{
	/// <summary>
	/// Content paths named by folder, for code that reaches art through types instead of strings.
	/// </summary>
	public static class GameContent
	{
		public class Item
		{
			/// <summary>
			/// Set once in the constructor and readonly, so an Item's path cannot change
			/// afterwards.
			/// </summary>
			public readonly string Path;
			public Item(string path) { Path = path; }
		}

		public static class Levels
		{
			public static class ChristmasTreeContest
			{
				public static class Data
				{
					/// <summary>
					/// Shared prefix with a trailing slash, so each item appends only subfolder and
					/// name, e.g. KB_01 becomes
					/// Game/Levels/ChristmasTreeContest/Data/KeyBuildings/KB_01.
					/// </summary>
					private const string Dir = "Game/Levels/ChristmasTreeContest/Data/";

					public static class KeyBuildings
					{
						public static readonly Item KB_01 = new Item(Dir + "KeyBuildings/KB_01"), KB_02 = new Item(Dir + "KeyBuildings/KB_02"),
							KB_03 = new Item(Dir + "KeyBuildings/KB_03"), KB_04 = new Item(Dir + "KeyBuildings/KB_04"),
							KB_05 = new Item(Dir + "KeyBuildings/KB_05"), KB_06 = new Item(Dir + "KeyBuildings/KB_06");
					}

					public static class StoryAni
					{
						public static readonly Item SO1 = new Item(Dir + "StoryAni/SO1"), SO2 = new Item(Dir + "StoryAni/SO2"),
							SO3 = new Item(Dir + "StoryAni/SO3"), SO4 = new Item(Dir + "StoryAni/SO4"),
							SO5 = new Item(Dir + "StoryAni/SO5"), SO6 = new Item(Dir + "StoryAni/SO6");
					}
				}
			}
		}
	}
}
