/*
 * Stands in as the event configuration when the event is off. Its collections are empty instead of
 * null, so callers that iterate them see no items. The numeric values other than
 * RequiredCompletedLevels stay zero.
 */
using System.Collections.Generic;

namespace Match.Events.GummyOlympics
{
	#region GummyOlympicsConfig

	public class GummyOlympicsDisabledConfig : IGummyOlympicsConfig
	{
		/// <summary>
		/// An auto-property that is not linked to The.Config, so setting it changes only this
		/// instance.
		/// </summary>
		public bool Enable{ get; set; }
		public string Identifier => "Disabled";
		public UnlockRange UnlockRange { get; }
		public int RequiredCompletedLevels => 24;
		public IReadOnlyList<string> Competitions { get; } = new List<string>();
		public IReadOnlyDictionary<string, GummyOlympicsCompetitionRewardsConfig> CompetitionRewards { get; } = new Dictionary<string, GummyOlympicsCompetitionRewardsConfig>();
		public IReadOnlyDictionary<GummyOlympicsCup, int> CupsThresholds { get; } = new Dictionary<GummyOlympicsCup, int>();
		public IReadOnlyList<ChestBonusConfig> EventMainReward { get; } = new List<ChestBonusConfig>();
		public IReadOnlyList<DifficultyCurveValue> DifficultyCurve { get; } = new List<DifficultyCurveValue>();
		public int LevelsCount { get; }
		public int EventEndingNotificationTimeout { get; }

		public override string ToString()
		{
			return Identifier;
		}
	}

	#endregion
}
