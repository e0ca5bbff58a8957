/*
 * Defines the event's configuration contract and a test implementation that leaves nearly every
 * value unset. The interface's default method turns the per-cup point steps into running totals,
 * so callers get the absolute score needed for each cup.
 */
using System.Collections.Generic;

namespace Match.Events.GummyOlympics
{
	#region GummyOlympicsConfig

	public interface IGummyOlympicsConfig
	{
		public bool Enable { get; set; }
		public string Identifier { get; }
		public UnlockRange UnlockRange { get; }
		public int RequiredCompletedLevels { get; }
		public IReadOnlyList<string> Competitions { get; }
		public IReadOnlyDictionary<string, GummyOlympicsCompetitionRewardsConfig> CompetitionRewards { get; }
		public IReadOnlyDictionary<GummyOlympicsCup, int> CupsThresholds { get; }
		public IReadOnlyList<ChestBonusConfig> EventMainReward { get; }
		public IReadOnlyList<DifficultyCurveValue> DifficultyCurve { get; }
		public int LevelsCount { get; }
		public int EventEndingNotificationTimeout { get; }

		/// <summary>
		/// Cups are visited in the order Toolbox.GetEnumValues returns them. Each cup's step is
		/// added to a running sum. For example, steps of 10, 20 and 30 yield thresholds of 10, 30
		/// and 60. The indexer is used, so CupsThresholds must hold an entry for every cup value
		/// the enum yields.
		/// </summary>
		public IEnumerable<(GummyOlympicsCup cup, int cumulativeThreshold)> EnumerateCupThresholds()
		{
			int cumulativeThreshold = 0; // we count in points each cup threshold
			foreach (var c in Toolbox.GetEnumValues<GummyOlympicsCup>())
			{
				cumulativeThreshold += CupsThresholds[c];
				yield return (c, cumulativeThreshold);
			}
		}
	}

	/// <summary>
	/// Apart from Enable and the fixed RequiredCompletedLevels of 24, its properties are never
	/// assigned. Collections stay null and numbers stay zero.
	/// </summary>
	public class GummyOlympicsTestConfig : IGummyOlympicsConfig
	{
		public bool Enable { get; set; }
		public string Identifier { get; }
		public UnlockRange UnlockRange { get; private set; }
		public IReadOnlyList<string> Competitions { get; }
		public int RequiredCompletedLevels => 24;
		public IReadOnlyDictionary<string, GummyOlympicsCompetitionRewardsConfig> CompetitionRewards { get; }
		public IReadOnlyDictionary<GummyOlympicsCup, int> CupsThresholds { get; }
		public IReadOnlyList<ChestBonusConfig> EventMainReward { get; }
		public IReadOnlyList<DifficultyCurveValue> DifficultyCurve { get; }
		public int LevelsCount { get; }
		public int EventEndingNotificationTimeout { get; }

		public override string ToString()
		{
			return Identifier;
		}
	}

	#endregion
}
