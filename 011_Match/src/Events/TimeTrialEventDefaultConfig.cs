/*
 * Provides two sets of event settings. One forwards to the global game config, with its three
 * flags writable so cheat toggles change the global values; the other holds fixed values for
 * testing and is chosen from the cheat menu. Durations are in seconds, since the event adds them
 * with AddSeconds.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match.Events {
	public class TimeTrialEventDefaultConfig : ITimeTrialEventConfig {
		public bool Enabled {
			get => The.Config.TimeTrialEnabled;
			set => The.Config.TimeTrialEnabled = value;
		}

		public bool CoexistWithBackPack {
			get => The.Config.TimeTrialCoexistWithBackPack;
			set => The.Config.TimeTrialCoexistWithBackPack = value;
		}

		public bool CoexistWithBuildingRush {
			get => The.Config.TimeTrialCoexistWithBuildingRush;
			set => The.Config.TimeTrialCoexistWithBuildingRush = value;
		}

		public int LevelsToComplete => The.Config.TimeTrialLevels;

		public int Duration => The.Config.TimeTrialDuration;

		public int Cooldown => The.Config.TimeTrialCooldown;

		public List<ChestBonusConfig> Rewards => The.Config.TimeTrialRewards;

		public int LivesCountActivation => The.Config.TimeTrialLivesCountActivation;

		public int UptimeActivation => The.Config.TimeTrialUptimeActivation;

		public int RestrictMinLevel => The.Config.TimeTrialRestrictMinLevel;

		public int RestrictMaxLevel => The.Config.TimeTrialRestrictMaxLevel;

		public int AssumeResourcePerLevelReward => The.Config.TimeTrialAssumeResourcePerLevelReward;

		public int KbResourcesPercentThreshold => The.Config.TimeTrialKbResourcesPercentThreshold;

		public int FireLocalNotificationAfterTimeout => The.Config.TimeTrialFireLocalNotificationAfterTimeout;

		public int MinLevelsCompleted => The.Config.TimeTrialMinLevelsCompleted;

		public int RestoreLivesCount => The.Config.TimeTrialRestoreLivesCount;
	}

	public class TimeTrialEventCheatConfig : ITimeTrialEventConfig {
		public bool Enabled { get; set; } = true;
		public bool CoexistWithBackPack { get; set; }
		public bool CoexistWithBuildingRush { get; set; }
		public int LevelsToComplete => 11;
		/// <summary>
		/// 90 minutes is 5400 seconds, rounded to an int.
		/// </summary>
		public int Duration => TimeSpan.FromMinutes(90).TotalSeconds.Round();
		public int Cooldown => TimeSpan.FromHours(72).TotalSeconds.Round();
		/// <summary>
		/// Each access builds a new list; the event reads it in Init to generate bonuses.
		/// </summary>
		public List<ChestBonusConfig> Rewards => new List<ChestBonusConfig> {
			new ChestBonusConfig(ChestBonusType.ExtraLives2, TimeSpan.FromDays(3).TotalSeconds.Round()),
			new ChestBonusConfig(ChestBonusType.Earthquake, 1),
		};
		public int LivesCountActivation => 1;
		public int UptimeActivation => TimeSpan.FromMinutes(30).TotalSeconds.Round();
		public int RestrictMinLevel => 1;
		public int RestrictMaxLevel => 30;
		/// <summary>
		/// Per-level resource estimate used by the key building check, cut to 950 in City.Hoth.
		/// </summary>
		public int AssumeResourcePerLevelReward => 9_500;
		public int KbResourcesPercentThreshold => 75;
		public int FireLocalNotificationAfterTimeout => TimeSpan.FromMinutes(10).TotalSeconds.Round();
		public int MinLevelsCompleted => 40;
		public int RestoreLivesCount => 1;
	}
}
