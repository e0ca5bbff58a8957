/*
 * Configuration for the Magic Hat event. Multipliers is declared as a fixed five-element
 * collection, one value per streak index, with defaults 1 through 5.
 */
using Match.ConfigParser;

namespace Match
{
	public partial class MagicHat
	{
		public class EventConfig
		{
			public bool Enabled;
			public UnlockRange UnlockRange;
			public int RequiredCompletedLevelsCount = 3;
			public int ExcludedLastCitiesCount;
			public bool EnabledInAllTiers;
			[FixedSizeCollection(5)] public int[] Multipliers = new int[] { 1, 2, 3, 4, 5 };
		}
	}
}
