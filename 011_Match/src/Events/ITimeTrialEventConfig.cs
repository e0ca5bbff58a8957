/*
 * Time trial event settings. Enabled and the two coexistence switches are settable, and everything
 * else is read-only. Duration, cooldown, uptime and timeout are plain ints whose unit the
 * interface does not state.
 */
using System.Collections.Generic;
using Lime;
using ProtoBuf;
using Yuzu;

namespace Match.Events
{
	public interface ITimeTrialEventConfig
	{
		bool Enabled { get; set; }
		bool CoexistWithBackPack { get; set; }
		bool CoexistWithBuildingRush { get; set; }
		int LevelsToComplete { get; }
		int Duration { get; }
		int Cooldown { get; }
		List<ChestBonusConfig> Rewards { get; }
		int LivesCountActivation { get; }
		int UptimeActivation { get; }
		int RestrictMinLevel { get; }
		int RestrictMaxLevel { get; }
		int AssumeResourcePerLevelReward { get; }
		int KbResourcesPercentThreshold { get; }
		int FireLocalNotificationAfterTimeout { get; }
		int MinLevelsCompleted { get; }
		int RestoreLivesCount { get; }
	}
}
