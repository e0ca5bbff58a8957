/*
 * Supplies the per-event settings that MarbleEvent reads through its config field, and the static
 * per-event data that goes with them. Live sources read values from The.Config (DefaultConfig,
 * RUEPersonalGoalConfig, FTUEPersonalGoalConfig), while TestConfig and its subclasses return fixed
 * values for cheat activation. DefaultConfig.Instance does not return a stored object: it calls
 * GetRelevantConfigInstance, which chooses between FTUE, RUE and default and can write unlock
 * ranges into progress. Marble and RandomFillupSound are computed on every read through
 * MarbleEventStaticConfig.GetConfig. That call can attach the marble-events bundle and read a
 * config file on first use of a name, then serves that name from a cache. The reward dialog turns
 * a stage index into a gift box tier.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Lime;
using Match.ConfigParser;
using Match.RewardDialogs.New;
using Match.ScreensAndDialogs;
using Match.Testing;
using Newtonsoft.Json.Linq;
using RainbowDash;

namespace Match
{
	public partial class MarbleEvent
	{
		/// <summary>
		/// Contract behind MarbleEvent.config; replacing the instance (Init, Disable, cheats)
		/// changes which event every other member of MarbleEvent works with.
		/// </summary>
		private interface IMarbleEventConfig
		{
			/// <summary>
			/// Combined with IsBlocked in MarbleEvent.IsEnabled, so a true value alone does not
			/// enable the event.
			/// </summary>
			bool Enabled { get; }

			/// <summary>
			/// When false, Init leaves any saved progress as it is and creates no new progress.
			/// </summary>
			bool CanStart { get; }

			string EventName { get; }

			/// <summary>
			/// Marble number from the event's static config, or 0 when no static config can be
			/// loaded.
			/// </summary>
			int Marble { get; }

			UnlockRange UnlockRange { get; }

			/// <summary>
			/// Compared with GameProgress.TotalLevelsCompletedInFlow in IsAvailableInConfig,
			/// inclusive.
			/// </summary>
			int MinLevelsCompleted { get; }

			/// <summary>
			/// Cumulative marble counts at which each stage ends, in stage order;
			/// IsAvailableInConfig needs at least as many entries as the event's stage count.
			/// </summary>
			int[] Thresholds { get; }

			/// <summary>
			/// Init calls GenerateBonuses on each stage list, and a null list becomes a null bonus
			/// list.
			/// </summary>
			List<ChestBonusConfig> Stage1Reward { get; }

			List<ChestBonusConfig> Stage2Reward { get; }

			List<ChestBonusConfig> Stage3Reward { get; }

			List<ChestBonusConfig> Stage4Reward { get; }

			bool RandomFillupSound { get; }
		}

		private class DefaultConfig : IMarbleEventConfig
		{
			/// <summary>
			/// Not cached: each read runs the config selection again and returns a new object,
			/// which may be an FTUE or RUE config rather than a DefaultConfig.
			/// </summary>
			public static IMarbleEventConfig Instance => GetRelevantConfigInstance();

			public virtual bool Enabled => The.Config.MarbleEventEnabled != 0;

			public virtual bool CanStart => The.Config.MarbleEventCanStart;

			public string EventName => The.Config.MarbleEventName;

			/// <summary>
			/// Resolved on every read via the cached static config for EventName.
			/// </summary>
			public int Marble => GetMarbleNumber(EventName);

			public UnlockRange UnlockRange => The.Config.MarbleEventUnlockRange;

			public int[] Thresholds => The.Config.MarbleEventThresholds;

			public int MinLevelsCompleted => The.Config.MarbleEventMinLevelsCompleted;

			public List<ChestBonusConfig> Stage1Reward => The.Config.MarbleEventStage1Reward;

			public List<ChestBonusConfig> Stage2Reward => The.Config.MarbleEventStage2Reward;

			public List<ChestBonusConfig> Stage3Reward => The.Config.MarbleEventStage3Reward;

			public List<ChestBonusConfig> Stage4Reward => The.Config.MarbleEventStage4Reward;

			public bool RandomFillupSound => ShouldUseRandomFillupSound(EventName);
		}

		/// <summary>
		/// Used by MarbleEvent.Disable to force Enabled to false. Its other members still read the
		/// plain marble event values from The.Config, not the values of the stashed config.
		/// </summary>
		private class DisabledConfig : DefaultConfig
		{
			public override bool Enabled => false;
		}

		/// <summary>
		/// Settings for the RUE-family event; unlike the others, its unlock range is stored in
		/// progress by GetRelevantConfigInstance rather than read from config.
		/// </summary>
		private class RUEPersonalGoalConfig : IMarbleEventConfig
		{
			public static readonly IMarbleEventConfig Instance = new RUEPersonalGoalConfig();

			public bool Enabled => The.Config.RUEPersonalGoalEnabled != 0;

			public bool CanStart => The.Config.RUEPersonalGoalCanStart;

			public string EventName => The.Config.RUEPersonalGoalEventName;

			public int Marble => GetMarbleNumber(EventName);

			public UnlockRange UnlockRange => The.Progress.RUEPersonalGoalUnlockRange;

			public int[] Thresholds => The.Config.RUEPersonalGoalThresholds;

			public int MinLevelsCompleted => The.Config.RUEPersonalGoalMinLevelsCompleted;

			public List<ChestBonusConfig> Stage1Reward => The.Config.RUEPersonalGoalStage1Reward;

			public List<ChestBonusConfig> Stage2Reward => The.Config.RUEPersonalGoalStage2Reward;

			public List<ChestBonusConfig> Stage3Reward => The.Config.RUEPersonalGoalStage3Reward;

			public List<ChestBonusConfig> Stage4Reward => The.Config.RUEPersonalGoalStage4Reward;

			public bool RandomFillupSound => ShouldUseRandomFillupSound(EventName);
		}

		/// <summary>
		/// Its event name is fixed in code, and MinLevelsCompleted reuses the FTUE activation
		/// level.
		/// </summary>
		private class FTUEPersonalGoalConfig : IMarbleEventConfig
		{
			public static readonly IMarbleEventConfig Instance = new FTUEPersonalGoalConfig();

			public bool Enabled => The.Config.FTUEPersonalGoalEnabled != 0;

			public bool CanStart => The.Config.FTUEPersonalGoalCanStart;

			public string EventName => "FTUEPersonalGoal";

			public int Marble => GetMarbleNumber(EventName);

			public UnlockRange UnlockRange => The.Progress.FTUEPersonalGoalUnlockRange;

			public int[] Thresholds => The.Config.FTUEPersonalGoalThresholds;

			public int MinLevelsCompleted => The.Config.FTUEPersonalGoalActivationLevel;

			public List<ChestBonusConfig> Stage1Reward => The.Config.FTUEPersonalGoalStage1Reward;

			public List<ChestBonusConfig> Stage2Reward => The.Config.FTUEPersonalGoalStage2Reward;

			public List<ChestBonusConfig> Stage3Reward => The.Config.FTUEPersonalGoalStage3Reward;

			public List<ChestBonusConfig> Stage4Reward => The.Config.FTUEPersonalGoalStage4Reward;

			public bool RandomFillupSound => ShouldUseRandomFillupSound(EventName);
		}

		/// <summary>
		/// Fixed values for cheat activation; the new lists and ranges it returns are built again
		/// on each property read.
		/// </summary>
		private class TestConfig : IMarbleEventConfig
		{
			public static readonly TestConfig Instance = new TestConfig();

			public virtual string EventName => "TestEvent";

			public virtual int Marble => GetMarbleNumber(EventName);

			/// <summary>
			/// A window of one day on each side of the current time, so the range moves with the
			/// clock whenever Init copies it into progress.
			/// </summary>
			public UnlockRange UnlockRange => new UnlockRange
			{
				Begin = DateTime.Now.Subtract(TimeSpan.FromDays(1.0)),
				End = DateTime.Now + TimeSpan.FromDays(1.0)
			};

			public bool Enabled => The.Config.MarbleEventEnabled != 0;

			public bool CanStart => The.Config.MarbleEventCanStart;

			/// <summary>
			/// The test event needs 25 completed levels before IsAvailableInConfig allows a start.
			/// </summary>
			public int MinLevelsCompleted => 25;

			/// <summary>
			/// Four entries, so IsAvailableInConfig accepts it for both the 3-stage and the 4-stage
			/// stage counts.
			/// </summary>
			public int[] Thresholds => new int[4] { 100, 500, 1000, 2000 };

			public List<ChestBonusConfig> Stage1Reward => new List<ChestBonusConfig>
			{
				new ChestBonusConfig
				{
					// MinAmount equals MaxAmount, so each generated reward is a fixed count of
					// shovels.
					MaxAmount = 1,
					MinAmount = 1,
					Type = ChestBonusType.Shovel
				}
			};

			public List<ChestBonusConfig> Stage2Reward => new List<ChestBonusConfig>
			{
				new ChestBonusConfig
				{
					MaxAmount = 3,
					MinAmount = 3,
					Type = ChestBonusType.Shovel
				}
			};

			public List<ChestBonusConfig> Stage3Reward => new List<ChestBonusConfig>
			{
				new ChestBonusConfig
				{
					MaxAmount = 5,
					MinAmount = 5,
					Type = ChestBonusType.Shovel
				}
			};

			public List<ChestBonusConfig> Stage4Reward => new List<ChestBonusConfig>
			{
				new ChestBonusConfig
				{
					MaxAmount = 7,
					MinAmount = 7,
					Type = ChestBonusType.Shovel
				}
			};

			public bool RandomFillupSound => ShouldUseRandomFillupSound(EventName);
		}

		/// <summary>
		/// Differs only in EventName; the new Instance hides the base one so the cheat menu gets an
		/// object of this subclass.
		/// </summary>
		private class WinterEventTestConfig : TestConfig
		{
			public new static readonly WinterEventTestConfig Instance = new WinterEventTestConfig();

			public override string EventName => "WinterEvent";
		}

		private class SpringEventTestConfig : TestConfig
		{
			public new static readonly SpringEventTestConfig Instance = new SpringEventTestConfig();

			public override string EventName => "SpringEvent";
		}

		private class SummerEventTestConfig : TestConfig
		{
			public new static readonly SummerEventTestConfig Instance = new SummerEventTestConfig();

			public override string EventName => "SummerEvent";
		}

		private class RUEPersonalGoalTestConfig : TestConfig
		{
			public new static readonly RUEPersonalGoalTestConfig Instance = new RUEPersonalGoalTestConfig();

			public override string EventName => "RUEPersonalGoal";
		}

		private class FTUEPersonalGoalTestConfig : TestConfig
		{
			public new static readonly FTUEPersonalGoalTestConfig Instance = new FTUEPersonalGoalTestConfig();

			public override string EventName => "FTUEPersonalGoal";
		}

		private class PacmanPersonalGoalTestConfig : TestConfig
		{
			public new static readonly PacmanPersonalGoalTestConfig Instance = new PacmanPersonalGoalTestConfig();

			public override string EventName => "PacmanPersonalGoal";
		}

		/// <summary>
		/// Takes its event name at construction, which lets the cheat menu start any event folder
		/// by name.
		/// </summary>
		private class CustomEventTestConfig : TestConfig
		{
			public override string EventName { get; }

			public override int Marble => GetMarbleNumber(EventName);

			public CustomEventTestConfig(string eventName)
			{
				EventName = eventName;
			}
		}

		/// <summary>
		/// Event data loaded from MarbleEvent.config inside the event's folder of the marble-events
		/// bundle, filled in by GenericConfigLoader.
		/// </summary>
		public class MarbleEventStaticConfig
		{
			public class FacebookConfig
			{
				public string Message;

				public string Icon;

				public string Text;

				public string Title;
			}

			public string ExitConfirmationMessage;

			public string EventCompletedMessage;

			public string EventEndedMessage;

			public string MarbleTexturePath;

			public int MarbleNumber;

			public FacebookConfig FacebookShare;

			public bool StopMusic = true;

			public bool RandomFillupSound;

			public bool ConstantProgressFillSpeedEnabled;

			/// <summary>
			/// Keyed by base event name and kept for the life of the process. Lookups that return
			/// null (bundle not installed, file missing) are not stored, so they are tried again on
			/// the next call.
			/// </summary>
			private static readonly Dictionary<string, MarbleEventStaticConfig> configCache = new Dictionary<string, MarbleEventStaticConfig>();

			/// <summary>
			/// Returns null for a blank name, a bundle that is not installed or a missing file.
			/// Otherwise it returns the cached or newly loaded config.
			/// </summary>
			public static MarbleEventStaticConfig GetConfig(string eventName)
			{
				// Normalises the name so RUE variants share the entry of their base event; for
				// example, "RUESummerEvent" becomes "SummerEvent".
				eventName = GetBaseEventName(eventName);
				if (eventName.IsNullOrWhiteSpace())
				{
					return null;
				}
				// Holding the lock across the check and the load means concurrent callers load a
				// given file only once.
				lock (configCache)
				{
					if (configCache.TryGetValue(eventName, out var value))
					{
						return value;
					}
					DLCBundle marbleEvents = DLCBundles.MarbleEvents;
					if (!marbleEvents.Installed)
					{
						return null;
					}
					// Attaches the bundle before the file existence check and the read below.
					marbleEvents.Attach();
					string configPath = GetConfigPath(eventName);
					if (!AssetBundle.Current.FileExists(configPath))
					{
						return null;
					}
					MarbleEventStaticConfig marbleEventStaticConfig = null;
					using (Stream stream = AssetBundle.Current.OpenFile(configPath))
					{
						marbleEventStaticConfig = GenericConfigLoader<MarbleEventStaticConfig>.LoadFromStream(stream, configPath);
					}
					Logger.Debug("Config for marble event " + eventName + " is loaded and cached");
					configCache[eventName] = marbleEventStaticConfig;
					return marbleEventStaticConfig;
				}
			}

			private static string GetConfigPath(string eventName)
			{
				// For example, "SummerEvent" gives
				// "Shell/Events/MarbleEvents/SummerEvent/MarbleEvent.config".
				return "Shell/Events/MarbleEvents/" + eventName + "/MarbleEvent.config";
			}
		}

		/// <summary>
		/// Reward dialog whose gift box tier is derived from the completed stage index.
		/// </summary>
		public class MarbleEventRewardDialog : EventRewardDialog
		{
			public MarbleEventRewardDialog(MarbleEvent @event, IEnumerable<ChestBonus> rewards, int stage, bool loadOnConstruct = true)
				: base(@event, rewards, StageToGiftBoxType(stage), loadOnConstruct)
			{
				Title = "[18704]Marble event reward dialog title";
				Description = "[19908]Marble event reward dialog description";
			}

			/// <summary>
			/// Stage 0 maps to Tier0, 1 to Tier1 and 2 to Tier2; any other value, such as 3,
			/// throws.
			/// </summary>
			private static GiftBoxType StageToGiftBoxType(int stage)
			{
				switch (stage)
				{
				case 0:
					return GiftBoxType.Tier0;
				case 1:
					return GiftBoxType.Tier1;
				case 2:
					return GiftBoxType.Tier2;
				default:
					throw new Exception($"Unknown marble event stage {stage}");
				}
			}
		}
	}
}
