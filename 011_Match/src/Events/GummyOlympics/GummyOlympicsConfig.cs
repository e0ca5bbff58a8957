/*
 * Adapts the global game configuration to IGummyOlympicsConfig. Every property reads The.Config on
 * each access and caches nothing, so later changes to the global config show up right away. Enable
 * is the only member that also writes back.
 */
using System.Collections.Generic;

namespace Match.Events.GummyOlympics
{
	#region GummyOlympicsConfig

	public class GummyOlympicsConfig : IGummyOlympicsConfig
	{
		public bool Enable
		{
			get => The.Config.GummyOlympicsEnable;
			set => The.Config.GummyOlympicsEnable = value;
		}

		public string Identifier => The.Config.GummyOlympicsIdentifier;
		public UnlockRange UnlockRange => The.Config.GummyOlympicsUnlockRange;
		public int RequiredCompletedLevels => The.Config.GummyOlympicRequiredCompletedLevels;
		public IReadOnlyList<string> Competitions => The.Config.GummyOlympicsCompetitions;
		public IReadOnlyDictionary<string, GummyOlympicsCompetitionRewardsConfig> CompetitionRewards => The.Config.GummyOlympicsCompetitionsRewards;
		public IReadOnlyDictionary<GummyOlympicsCup, int> CupsThresholds => The.Config.GummyOlympicsCupsThresholds;
		public IReadOnlyList<ChestBonusConfig> EventMainReward => The.Config.GummyOlympicsEventMainReward;
		public IReadOnlyList<DifficultyCurveValue> DifficultyCurve => The.Config.GummyOlympicsDifficultyCurve;
		public int LevelsCount => The.Config.GummyOlympicsLevelsCount;
		public int EventEndingNotificationTimeout => The.Config.GummyOlympicsEventEndingNotificationTimeout;

		/// <summary>
		/// The identifier doubles as the display text, for example in logs.
		/// </summary>
		public override string ToString()
		{
			return Identifier;
		}
	}

	#endregion
}
