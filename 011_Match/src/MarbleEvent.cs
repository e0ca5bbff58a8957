/*
 * Runs a collection event in which a marble item found in levels adds toward cumulative stage
 * thresholds that grant chest rewards. All persistent state lives in
 * The.Progress.MarbleEventProgress, and the active settings come from the config field. Init picks
 * that config (FTUE, returning-user RUE, default, or a cheat config kept by cheatConfig) and then
 * keeps, refreshes or discards the saved progress and may start a new one. Gameplay hooks count
 * marbles per level and add them on completion. Most queries go through IsActiveInGameProgress,
 * which needs the event enabled, progress present, the current time in range and assets available.
 * While an RUE-family event runs, it can block other events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Lime;
using Match.RewardDialogs.New;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.GameScreen;
using Match.SocialManager;
using Match.Testing;
using Match.Tutorial;
using RainbowDash;
using TravelMatch.Types;
using TravelMatch.Types.MarbleEvents;
using TravelMatch.Types.Sam;

namespace Match
{
	public partial class MarbleEvent : Event, IClaimRewardsEvent, Match.ILevelAllowedItemsRangeOverrider, IEventBlocker
	{
		public const string RUEPersonalGoalEventName = "RUEPersonalGoal";

		public const string FTUEPersonalGoalEventName = "FTUEPersonalGoal";

		public const string PacmanPersonalGoalEventName = "PacmanPersonalGoal";

		public const string FallEventName = "FallEvent";

		public const string RUEFallEventName = "RUEFallEvent";

		/// <summary>
		/// Assigned in the static constructor; it includes the FTUE name as well as the RUE
		/// variants.
		/// </summary>
		public static readonly string[] RUEEventNames;

		/// <summary>
		/// While true, the SavedLastTimeSeen setter ignores writes. Cheats set it to keep a
		/// simulated absence, and choosing the RUE config clears it.
		/// </summary>
		public static bool LastTimeSeenChangingPrevented;

		/// <summary>
		/// MinValue means unset; GetRelevantConfigInstance then fills it from
		/// GameProgress.LastTimeSeen.
		/// </summary>
		private static DateTime savedLastTimeSeen;

		/// <summary>
		/// While true, Init keeps the current config instead of selecting one again.
		/// </summary>
		private bool cheatConfig;

		private IMarbleEventConfig config;

		public const int DefaultStageCount = 3;

		/// <summary>
		/// Marbles matched in the current level; reset when the level completes and used for the
		/// exit confirmation.
		/// </summary>
		public int CurrentCollectedMarbles;

		/// <summary>
		/// Once computed, the file check result is reused for any progress passed in later.
		/// </summary>
		private bool? isAssetsAvailable;

		/// <summary>
		/// Holds the real config while Disable has swapped in a DisabledConfig.
		/// </summary>
		private IMarbleEventConfig stashedConfig;

		public override void AddCheatSection(Menu menu)
		{
			Section section = menu.Section("MarbleEvent");
			section.Item("Add collected marbles", delegate
			{
				if (The.Progress.MarbleEventProgress != null)
				{
					TextInputDialog textInputDialog = new TextInputDialog("Collected", new Regex("\\d+"));
					textInputDialog.Closed += delegate(string contribution)
					{
						// The input is restricted to digits, and the parsed value is added to
						// Collected; an open event dialog then replays its fill.
						The.Progress.MarbleEventProgress.Collected += int.Parse(contribution);
						MarbleEventDialog marbleEventDialog = Dialog.VisibleDialogs.Where((Dialog d) => d is MarbleEventDialog).FirstOrDefault() as MarbleEventDialog;
						if (marbleEventDialog != null)
						{
							marbleEventDialog.ApplyCheatChanges();
						}
					};
				}
			});
			section.Item("Remove collected marbles", delegate
			{
				if (The.Progress.MarbleEventProgress != null)
				{
					// Regenerates rewards from all four config lists, but only stage-count entries
					// are written back.
					List<List<ChestBonus>> list = (from c in new List<ChestBonusConfig>[4] { config.Stage1Reward, config.Stage2Reward, config.Stage3Reward, config.Stage4Reward }
						select (c != null) ? c.GenerateBonuses() : null).ToList();
					for (int i = 0; i < GetStageCount(The.Progress.MarbleEventProgress); i++)
					{
						The.Progress.MarbleEventProgress.Rewards[i] = RewardList.Create(list[i]);
					}
					The.Progress.MarbleEventProgress.LastSeenCollected = 0;
					The.Progress.MarbleEventProgress.Collected = 0;
					MarbleEventDialog marbleEventDialog = Dialog.VisibleDialogs.Where((Dialog d) => d is MarbleEventDialog).FirstOrDefault() as MarbleEventDialog;
					if (marbleEventDialog != null)
					{
						marbleEventDialog.ApplyCheatChanges();
					}
				}
			});
			section.Item("Disable and purge all marble events data", delegate
			{
				The.Progress.MarbleEventProgress = null;
				// Reading DefaultConfig.Instance runs config selection, so the result may not be a
				// DefaultConfig.
				config = DefaultConfig.Instance;
				The.Config.MarbleEventEnabled = 0;
				The.Config.MarbleEventName = null;
				The.Config.MarbleEventMinLevelsCompleted = 0;
				The.Config.MarbleEventStage1Reward = null;
				The.Config.MarbleEventStage2Reward = null;
				The.Config.MarbleEventStage3Reward = null;
				The.Config.MarbleEventThresholds = null;
				The.Config.MarbleEventUnlockRange = default(UnlockRange);
				The.Config.SnowflakeReplacementUnlockRange = default(UnlockRange);
				The.Config.PinkFlowerReplacementUnlockRange = default(UnlockRange);
				The.Config.SandCastleMarbleReplacementUnlockRange = default(UnlockRange);
				The.Config.RUEPersonalGoalEnabled = 0;
				The.Config.RUEPersonalGoalMinLevelsCompleted = 0;
				The.Config.RUEPersonalGoalStage1Reward = null;
				The.Config.RUEPersonalGoalStage2Reward = null;
				The.Config.RUEPersonalGoalStage3Reward = null;
				The.Config.RUEPersonalGoalThresholds = null;
				The.Config.RUEPersonalGoalNeccessaryAbsence = 0;
				The.Progress.RUEPersonalGoalUnlockRange = default(UnlockRange);
				cheatConfig = true;
			});
			section.Item("Complete active event", delegate
			{
				if (The.Progress.MarbleEventProgress != null)
				{
					// MaxValue in both counters makes every threshold reached and seen, and
					// nulling the rewards means nothing is granted.
					The.Progress.MarbleEventProgress.Collected = int.MaxValue;
					The.Progress.MarbleEventProgress.LastSeenCollected = int.MaxValue;
					for (int i = 0; i < The.Progress.MarbleEventProgress.Rewards.Count; i++)
					{
						The.Progress.MarbleEventProgress.Rewards[i] = null;
					}
				}
			});
			section.Item("Activate WinterEvent", delegate
			{
				CommonActivationActions();
				// Progress is cleared first, so the next Init creates new progress from the test
				// config.
				config = WinterEventTestConfig.Instance;
			});
			section.Item("Activate SpringEvent", delegate
			{
				CommonActivationActions();
				config = SpringEventTestConfig.Instance;
			});
			section.Item("Activate SummerEvent", delegate
			{
				CommonActivationActions();
				config = SummerEventTestConfig.Instance;
			});
			section.Item("Activate RUEPersonalGoal", delegate
			{
				CommonActivationActions();
				config = RUEPersonalGoalTestConfig.Instance;
			});
			section.Item("Activate FTUEPersonalGoal", delegate
			{
				CommonActivationActions();
				config = FTUEPersonalGoalTestConfig.Instance;
			});
			section.Item("Enable RUE with absence", delegate
			{
				The.Config.RUEPersonalGoalEnabled = 1;
				// Sets the last-seen time one second past the required absence and freezes it, so
				// the next selection picks the RUE config.
				SavedLastTimeSeen = TimeServer.GetTime().Subtract(TimeSpan.FromSeconds(The.Config.RUEPersonalGoalNeccessaryAbsence + 1));
				LastTimeSeenChangingPrevented = true;
				config = DefaultConfig.Instance;
				cheatConfig = true;
			});
			section.Item("Enable RUE in SummerEvent skin with absence", delegate
			{
				The.Config.RUEPersonalGoalEnabled = 1;
				The.Config.RUEPersonalGoalEventName = "RUESummerEvent";
				SavedLastTimeSeen = TimeServer.GetTime().Subtract(TimeSpan.FromSeconds(The.Config.RUEPersonalGoalNeccessaryAbsence + 1));
				LastTimeSeenChangingPrevented = true;
				config = DefaultConfig.Instance;
				cheatConfig = true;
			});
			section.Item("End RUE in 5 seconds and activate SummerEvent at the first half of its time", delegate
			{
				// Makes the running progress end 5 seconds from now.
				The.Progress.MarbleEventProgress.UnlockRange.End = TimeServer.GetTime() + TimeSpan.FromSeconds(5.0);
				The.Config.MarbleEventEnabled = 1;
				config = SummerEventTestConfig.Instance;
				The.Config.MarbleEventUnlockRange = new UnlockRange
				{
					Begin = TimeServer.GetTime(),
					End = TimeServer.GetTime() + TimeSpan.FromDays(1.0)
				};
				cheatConfig = true;
			});
			section.Item("End RUE in 5 seconds and activate SummerEvent at the second half of its time", delegate
			{
				The.Progress.MarbleEventProgress.UnlockRange.End = TimeServer.GetTime() + TimeSpan.FromSeconds(5.0);
				The.Config.MarbleEventEnabled = 1;
				config = SummerEventTestConfig.Instance;
				// This range began 3 days ago.
				The.Config.MarbleEventUnlockRange = new UnlockRange
				{
					Begin = TimeServer.GetTime() - TimeSpan.FromDays(3.0),
					End = TimeServer.GetTime() + TimeSpan.FromDays(1.0)
				};
				cheatConfig = true;
			});
			section.Item("Activate PacmanPersonalGoal", delegate
			{
				CommonActivationActions();
				// Choosing 3 or 4 here gives the Pacman event that many stages.
				The.Config.PacmanPersonalGoalStageCount = 3;
				config = PacmanPersonalGoalTestConfig.Instance;
			});
			section.Item("Activate PacmanPersonalGoal 4 Tier", delegate
			{
				CommonActivationActions();
				The.Config.PacmanPersonalGoalStageCount = 4;
				config = PacmanPersonalGoalTestConfig.Instance;
			});
			section.Item("Activate FallEvent", delegate
			{
				CommonActivationActions();
				config = new CustomEventTestConfig("FallEvent");
			});
			section.Item("Activate custom event", delegate
			{
				TextInputDialog textInputDialog = new TextInputDialog("event name", null);
				textInputDialog.Closed += delegate(string name)
				{
					CommonActivationActions();
					config = new CustomEventTestConfig(name);
				};
				// cheatConfig is set when the item is clicked, before the name is entered.
				cheatConfig = true;
			});
			section.Item((The.Config.RUEPersonalGoalBlocksEvents ? "Disable" : "Enable") + " RUE events blocking", delegate
			{
				The.Config.RUEPersonalGoalBlocksEvents = !The.Config.RUEPersonalGoalBlocksEvents;
			});
			section.Item("Show reward dialog", delegate
			{
				new MarbleEventRewardDialog(this, UniversalRewardDialog.GenerateRandomCheatRewards(), 0);
			});
		}

		/// <summary>
		/// Turns the marble event on, discards progress and keeps Init from selecting another
		/// config.
		/// </summary>
		private void CommonActivationActions()
		{
			The.Config.MarbleEventEnabled = 1;
			The.Progress.MarbleEventProgress = null;
			cheatConfig = true;
		}

		protected override void FillDebugOverlay(Action<string> writeLine)
		{
			MarbleEventProgress marbleEventProgress = The.Progress.MarbleEventProgress;
			writeLine($"IsActiveInGameProgress :{IsActiveInGameProgress(marbleEventProgress)}");
			writeLine($"IsAvailableInConfig: {IsAvailableInConfig(The.Progress)}");
			if (marbleEventProgress != null)
			{
				writeLine($"UnlockRange: {marbleEventProgress.UnlockRange}");
				writeLine("EventName: " + marbleEventProgress.EventName);
				writeLine($"Collected: {marbleEventProgress.Collected}");
				writeLine($"LastSeenCollected: {marbleEventProgress.LastSeenCollected}");
				writeLine($"PendingRewards: {marbleEventProgress.Rewards?.Count((RewardList r) => r != null && r.Value?.Any() == true)}");
				writeLine($"Cheat config: {cheatConfig}");
				writeLine($"IsRUEConfig: {config is RUEPersonalGoalConfig}");
			}
		}

		public static DateTime SavedLastTimeSeen
		{
			get
			{
				return savedLastTimeSeen;
			}
			set
			{
				if (!LastTimeSeenChangingPrevented)
				{
					savedLastTimeSeen = value;
				}
			}
		}

		public void ResetCheatConfigFlag()
		{
			cheatConfig = false;
		}

		private static IMarbleEventConfig GetRelevantConfigInstance()
		{
			// FTUE takes priority when enabled and either the player has reached exactly the
			// activation level without seeing it, or FTUE progress is still running without its
			// end message shown.
			if (The.Config.FTUEPersonalGoalEnabled > 0 && ((The.Progress.TotalLevelsCompletedInFlow == The.Config.FTUEPersonalGoalActivationLevel && !The.Progress.FTUEPersonalGoalSeen) || (The.Progress.MarbleEventProgress != null && The.Progress.MarbleEventProgress.EventName == "FTUEPersonalGoal" && !The.Progress.MarbleEventProgress.EndMessageShown && The.Progress.MarbleEventProgress.UnlockRange.IsEffectiveInclusive(TimeServer.GetTime()))))
			{
				if (!The.Progress.FTUEPersonalGoalSeen)
				{
					// The FTUE window opens only the first time; after FTUEPersonalGoalSeen is
					// set, the stored range is kept.
					The.Progress.FTUEPersonalGoalUnlockRange = new UnlockRange
					{
						Begin = TimeServer.GetTime(),
						End = TimeServer.GetTime() + TimeSpan.FromSeconds(The.Config.FTUEPersonalGoalDuration)
					};
				}
				return new FTUEPersonalGoalConfig();
			}
			// Reads the last-seen time from progress only when unset, so a value frozen by cheats
			// survives.
			if (SavedLastTimeSeen == DateTime.MinValue)
			{
				SavedLastTimeSeen = The.Progress.LastTimeSeen;
			}
			// A simulated absence flag is consumed and saved here.
			if (DebugData.TryGetInstance(out var instance) && instance.AbsenceSimulated)
			{
				instance.AbsenceSimulated = false;
				instance.Save();
			}
			// A last-seen time before this cutoff, such as an unset value, skips the RUE check and
			// yields the default config.
			if (SavedLastTimeSeen < new DateTime(2000, 1, 1))
			{
				return new DefaultConfig();
			}
			TimeSpan timeSpan = TimeServer.GetTime().Subtract(SavedLastTimeSeen);
			// RUE is chosen when the absence exceeds RUEPersonalGoalNeccessaryAbsence seconds or
			// RUE-family progress is still running unannounced. For example, with 2 days required,
			// an absence of 3 days qualifies.
			if (The.Config.RUEPersonalGoalEnabled > 0 && (timeSpan > TimeSpan.FromSeconds(The.Config.RUEPersonalGoalNeccessaryAbsence) || (The.Progress.MarbleEventProgress != null && RUEEventNames.Contains(The.Progress.MarbleEventProgress.EventName) && !The.Progress.MarbleEventProgress.EndMessageShown && The.Progress.MarbleEventProgress.UnlockRange.IsEffectiveInclusive(TimeServer.GetTime()))))
			{
				// Unfreezes the last-seen time once RUE is chosen.
				LastTimeSeenChangingPrevented = false;
				RUEPersonalGoalConfig result = new RUEPersonalGoalConfig();
				// A new window is created only when the stored one is not in effect, so a running
				// RUE keeps its range.
				if (!The.Progress.RUEPersonalGoalUnlockRange.IsEffectiveInclusive(TimeServer.GetTime()))
				{
					The.Progress.RUEPersonalGoalUnlockRange = new UnlockRange
					{
						Begin = TimeServer.GetTime(),
						End = TimeServer.GetTime() + TimeSpan.FromSeconds(The.Config.RUEPersonalGoalDuration)
					};
				}
				return result;
			}
			return new DefaultConfig();
		}

		private static int GetMarbleNumber(string eventName)
		{
			return MarbleEventStaticConfig.GetConfig(eventName)?.MarbleNumber ?? 0;
		}

		private static int GetStageCount(MarbleEventProgress progress)
		{
			return progress.StageCount;
		}

		/// <summary>
		/// Used before progress exists; every name except the Pacman goal gets 3 stages.
		/// </summary>
		private static int GetStageCount(string eventName)
		{
			if (!(eventName == "PacmanPersonalGoal"))
			{
				return 3;
			}
			return The.Config.PacmanPersonalGoalStageCount;
		}

		private string GetMarbleSpritePath(string eventName)
		{
			return MarbleEventStaticConfig.GetConfig(eventName)?.MarbleTexturePath;
		}

		private string GetEventCompletedMessage(string eventName)
		{
			return MarbleEventStaticConfig.GetConfig(eventName)?.EventCompletedMessage;
		}

		private string GetEventEndedMessage(string eventName)
		{
			return MarbleEventStaticConfig.GetConfig(eventName)?.EventEndedMessage;
		}

		public string GetExitConfirmationText(string eventName)
		{
			return MarbleEventStaticConfig.GetConfig(eventName)?.ExitConfirmationMessage;
		}

		/// <summary>
		/// These static config lookups return false when no static config can be loaded.
		/// </summary>
		public bool IsConstantProgressSpeedEnabled(string eventName)
		{
			MarbleEventStaticConfig config = MarbleEventStaticConfig.GetConfig(eventName);
			if (config != null)
			{
				return config.ConstantProgressFillSpeedEnabled;
			}
			return false;
		}

		public bool ShouldStopMusic(string eventName)
		{
			MarbleEventStaticConfig config = MarbleEventStaticConfig.GetConfig(eventName);
			if (config != null)
			{
				return config.StopMusic;
			}
			return false;
		}

		private static bool ShouldUseRandomFillupSound(string eventName)
		{
			MarbleEventStaticConfig config = MarbleEventStaticConfig.GetConfig(eventName);
			if (config != null)
			{
				return config.RandomFillupSound;
			}
			return false;
		}

		private CityExtensions.FacebookShareAsset GetFacebookShareAsset(string eventName)
		{
			eventName = GetBaseEventName(eventName);
			string message = null;
			string icon = null;
			string shareText = null;
			string title = null;
			// With no static config, all share fields stay null.
			MarbleEventStaticConfig config = MarbleEventStaticConfig.GetConfig(eventName);
			if (config != null)
			{
				message = config.FacebookShare.Message.Localize();
				shareText = config.FacebookShare.Text;
				icon = config.FacebookShare.Icon;
				title = config.FacebookShare.Title;
			}
			return new CityExtensions.FacebookShareAsset(message, icon, shareText, title);
		}

		public override bool IsActive()
		{
			return IsActiveInGameProgress(The.Progress.MarbleEventProgress);
		}

		public override UnlockRange UnlockRange => config.UnlockRange;

		/// <summary>
		/// Disabled when the config says so or another event has blocked this one.
		/// </summary>
		public override bool IsEnabled()
		{
			return config.Enabled && !IsBlocked();
		}

		/// <summary>
		/// Uses the full event name, unlike the asset paths built from the base name.
		/// </summary>
		protected override string GetEventPath()
		{
			return "MarbleEvents/" + GetBaseEventNameUncut();
		}

		/// <summary>
		/// Stashes only once, so repeated calls cannot overwrite the real config with a
		/// DisabledConfig; UndoDisabling restores it.
		/// </summary>
		protected override void Disable()
		{
			if (stashedConfig == null)
			{
				stashedConfig = config;
				config = new DisabledConfig();
			}
		}

		protected override void UndoDisabling()
		{
			if (stashedConfig != null)
			{
				config = stashedConfig;
				stashedConfig = null;
			}
		}

		/// <summary>
		/// Active means enabled, progress present, the current time inside the range inclusively,
		/// and assets available both now and at Init.
		/// </summary>
		public bool IsActiveInGameProgress(MarbleEventProgress progress)
		{
			if (!IsEnabled() || progress == null)
			{
				return false;
			}
			DateTime time = TimeServer.GetTime();
			return progress.UnlockRange.IsEffectiveInclusive(time) && IsAssetsAvailable(progress) && progress.AssetsAvailableOnInit;
		}

		public bool ShouldAnimateMarbleOnMatch(ItemKind marbleKind)
		{
			MarbleEventProgress progress = The.Progress.MarbleEventProgress;
			// The item kind is the marble number plus 3; for example, marble 2 matches ItemKind
			// value 5.
			return IsActiveInGameProgress(progress) && !IsCompleted(progress) && progress.Marble + 3 == (int)marbleKind;
		}

		public ItemKind? GetAnimatableMarbleOnMatch()
		{
			MarbleEventProgress progress = The.Progress.MarbleEventProgress;
			if (!IsActiveInGameProgress(progress) || IsCompleted(progress))
			{
				return null;
			}
			return (ItemKind)(progress.Marble + 3);
		}

		public override bool IsAssetsAvailable()
		{
			return IsAssetsAvailable(The.Progress.MarbleEventProgress);
		}

		private bool IsAssetsAvailable(MarbleEventProgress progress)
		{
			string baseEventName = GetBaseEventName(progress);
			// Bundle state is checked on every call, before the cached result.
			if (!DLCBundles.MarbleEvents.Installed || !DLCBundles.MarbleEvents.Attached)
			{
				return false;
			}
			if (isAssetsAvailable.HasValue)
			{
				return isAssetsAvailable.Value;
			}
			string path = "Shell/Events/MarbleEvents/" + baseEventName + "/EventDialog.tan";
			string path2 = "Shell/Events/MarbleEvents/" + baseEventName + "/EventBadge.tan";
			string path3 = "Shell/Events/MarbleEvents/" + baseEventName + "/PromoDialog.tan";
			string path4 = "Shell/Events/MarbleEvents/" + baseEventName + "/MarbleEvent.config";
			isAssetsAvailable = AssetBundle.Current.FileExists(path) && AssetBundle.Current.FileExists(path2) && AssetBundle.Current.FileExists(path3) && AssetBundle.Current.FileExists(path4);
			// Four-stage events also need the tier-4 dialog layout.
			if (GetStageCount(progress) == 4)
			{
				string path5 = "Shell/Events/MarbleEvents/" + baseEventName + "/EventDialog_tier4.tan";
				isAssetsAvailable = isAssetsAvailable.Value && AssetBundle.Current.FileExists(path5);
			}
			if (!isAssetsAvailable.Value)
			{
				Logger.Write("[MarbleEvent] Unable to find assets for " + progress.EventName + " marble event");
			}
			return isAssetsAvailable.Value;
		}

		public bool ShouldShowMarblesOnMap()
		{
			MarbleEventProgress progress = The.Progress.MarbleEventProgress;
			return IsActiveInGameProgress(progress) && !IsCompleted(progress);
		}

		public bool ShouldShowGoalOnGameScreen(LevelInfo info)
		{
			ItemKind item;
			// The level must also contain the target marble item.
			return IsActiveInGameProgress(The.Progress.MarbleEventProgress) && !IsCompleted(The.Progress.MarbleEventProgress) && TryGetTargetItem(out item) && info.ContainsMarble(item);
		}

		public override TimeSpan GetTimeLeft()
		{
			if (The.Progress.MarbleEventProgress == null)
			{
				return TimeSpan.Zero;
			}
			return The.Progress.MarbleEventProgress.UnlockRange.End - TimeServer.GetTime();
		}

		/// <summary>
		/// Negative once the range has ended.
		/// </summary>
		private TimeSpan GetTimeLeft(MarbleEventProgress progress)
		{
			return progress.UnlockRange.End - TimeServer.GetTime();
		}

		public void TrySetCollected(ItemKind type)
		{
			MarbleEventProgress marbleEventProgress = The.Progress.MarbleEventProgress;
			// Inverse of the marble-to-item mapping; item value 5 counts for marble 2.
			if (marbleEventProgress != null && marbleEventProgress.Marble == (int)type - 3)
			{
				CurrentCollectedMarbles++;
			}
		}

		public void OnLevelCompleted(Match.ScreensAndDialogs.Map.Rewards rewards)
		{
			// The per-level counter is reset whether or not the marbles are credited.
			CurrentCollectedMarbles = 0;
			if (IsActiveInGameProgress(The.Progress.MarbleEventProgress) && !IsCompleted())
			{
				The.Progress.MarbleEventProgress.Collected += rewards.MarbleEventMarblesCount;
				The.Progress.MarbleEventProgress.LevelsPlayed++;
			}
			else
			{
				// Zeroing the count keeps ShouldShowIcon from offering a claim badge.
				rewards.MarbleEventMarblesCount = 0;
			}
		}

		/// <summary>
		/// Needs the event enabled and allowed to start, a name, the time in range, enough levels,
		/// and at least stage-count thresholds. For example, 3 thresholds with a Pacman count of 4
		/// fail, and null thresholds give null, which compares as false.
		/// </summary>
		private bool IsAvailableInConfig(GameProgress progress)
		{
			if (!IsEnabled() || !config.CanStart)
			{
				return false;
			}
			DateTime time = TimeServer.GetTime();
			if (!config.EventName.IsNullOrWhiteSpace() && config.UnlockRange.IsEffectiveInclusive(time) && progress.TotalLevelsCompletedInFlow >= config.MinLevelsCompleted)
			{
				int? num = config.Thresholds?.Length;
				int stageCount = GetStageCount(config.EventName);
				return num >= stageCount;
			}
			return false;
		}

		public override bool IsCompleted()
		{
			return IsCompleted(The.Progress.MarbleEventProgress);
		}

		public bool IsCompleted(MarbleEventProgress progress)
		{
			if (IsActiveInGameProgress(progress))
			{
				// Completion uses the seen count, not the collected count; with thresholds [100,
				// 500, 1000] it needs LastSeenCollected of at least 1000. Inactive progress is
				// never completed.
				return progress.LastSeenCollected >= progress.Thresholds[GetStageCount(progress) - 1];
			}
			return false;
		}

		public override bool NeedToShowExitConfirmation(City city, int level = -1, int subLevel = -1, int tier = -1, bool turnMade = true)
		{
			MarbleEventProgress progress = The.Progress.MarbleEventProgress;
			// Confirmation is needed only when marbles were collected in this level and the event
			// is unfinished.
			if (IsActiveInGameProgress(progress) && CurrentCollectedMarbles > 0)
			{
				return !IsCompleted(progress);
			}
			return false;
		}

		public override string DataTrackingName => "marble_event";

		public override bool ShouldBeInEventStats()
		{
			MarbleEventProgress progress = The.Progress.MarbleEventProgress;
			if (progress == null)
			{
				return false;
			}
			return progress.UnlockRange.IsEffective(TimeServer.GetTime());
		}

		/// <summary>
		/// Expects saved progress to exist. Up to four thresholds map to goal fields, and any
		/// further one raises a QA alert.
		/// </summary>
		public override void PopulateEventData(Match.Analytics.StatisticsSchema.Data.EventData.Event data)
		{
			Match.Analytics.StatisticsSchema.Data.EventData.Event.Marble_event marble_event = new Match.Analytics.StatisticsSchema.Data.EventData.Event.Marble_event();
			DateTime time = TimeServer.GetTime();
			MarbleEventProgress marbleEventProgress = The.Progress.MarbleEventProgress;
			marble_event.name = marbleEventProgress.EventName;
			marble_event.start = marbleEventProgress.UnlockRange.Begin.ToString("yyyy-MM-dd");
			marble_event.end = marbleEventProgress.UnlockRange.End.ToString("yyyy-MM-dd");
			marble_event.amount_cur = marbleEventProgress.Collected;
			marble_event.secondspassed = (float)(time - marbleEventProgress.UnlockRange.Begin).TotalSeconds;
			marble_event.secondsleft = (float)(marbleEventProgress.UnlockRange.End - time).TotalSeconds;
			marble_event.levelsplayed = marbleEventProgress.LevelsPlayed;
			for (int goalIndex = 0; goalIndex < marbleEventProgress.Thresholds.Length; goalIndex++)
			{
				switch (goalIndex)
				{
				case 0:
					marble_event.goal_1 = marbleEventProgress.Thresholds[goalIndex];
					break;
				case 1:
					marble_event.goal_2 = marbleEventProgress.Thresholds[goalIndex];
					break;
				case 2:
					marble_event.goal_3 = marbleEventProgress.Thresholds[goalIndex];
					break;
				case 3:
					marble_event.goal_4 = marbleEventProgress.Thresholds[goalIndex];
					break;
				default:
					Toolbox.QAAlert(new Match.Analytics.SchemaFieldException($"Unknown marble event goal type {goalIndex}"));
					break;
				}
			}
			data.marble_event = marble_event;
		}

		/// <summary>
		/// Checks only stages reached by Collected. With 600 collected and thresholds [100, 500,
		/// 1000], GetStage is 2, so reward lists 0 and 1 are checked.
		/// </summary>
		private bool HasPendingRewards(MarbleEventProgress progress)
		{
			for (int i = 1; i <= Mathf.Clamp(GetStage(progress), 0, GetStageCount(progress)); i++)
			{
				if (progress.Rewards?[i - 1] != null && progress.Rewards[i - 1].Value != null && progress.Rewards[i - 1].Value.Any())
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Index of the first threshold above Collected; with [100, 500, 1000], 600 gives 2, and
		/// 1000 or more gives the stage count.
		/// </summary>
		public int GetStage(MarbleEventProgress progress)
		{
			for (int i = 0; i < GetStageCount(progress); i++)
			{
				if (progress.Thresholds[i] > progress.Collected)
				{
					return i;
				}
			}
			return GetStageCount(progress);
		}

		/// <summary>
		/// Same rule applied to LastSeenCollected.
		/// </summary>
		private int GetLastSeenStage(MarbleEventProgress progress)
		{
			for (int i = 0; i < GetStageCount(progress); i++)
			{
				if (progress.Thresholds[i] > progress.LastSeenCollected)
				{
					return i;
				}
			}
			return GetStageCount(progress);
		}

		public IEnumerator<object> ShowTutorialTask(Badge badge, IMapInternals map, City city)
		{
			if (badge.Root != null)
			{
				TutorialInfo info = new TutorialInfo
				{
					Text = "[18709]You collected first marbles. Click on badge to see your progress.",
					Accent = TutorialAccent.Badge,
					CalcTargetPoints = () => new Vector2[1] { badge.Root["StickerGreenGroup"].CalcCenterInSpaceOf(The.World) },
					SamAnimation = SamAnimation.Wrap,
					CloseMode = TutorialCloseMode.TapAnywhere,
					UpdateHighlightEveryFrame = true,
					ReleaseCallback = delegate
					{
						ShowDialog(map);
					}
				};
				// The tutorial is marked shown before it appears, so it is offered only once.
				TutorialTypeExtensions.SetAsShown(TutorialType.MarbleEventFirstCollected);
				TutorialScene tutorial = new TutorialScene(info, Layer.DialogTutorial, city, null, null);
				// Hiding the badge closes the tutorial, and closing it through its release
				// callback opens the event dialog.
				badge.OnHide += delegate
				{
					tutorial?.Close();
				};
				tutorial.ReloadFrame();
				while (!tutorial.Closed)
				{
					yield return null;
				}
			}
		}

		public bool ShouldShowTutorial()
		{
			MarbleEventProgress marbleEventProgress = The.Progress.MarbleEventProgress;
			// Offered only for the first collection, after marbles are collected but before any
			// were seen.
			return !TutorialTypeExtensions.IsShown(TutorialType.MarbleEventFirstCollected) && IsAvailableInConfig(The.Progress) && IsActiveInGameProgress(marbleEventProgress) && marbleEventProgress.LastSeenCollected == 0 && marbleEventProgress.Collected > 0;
		}

		public override IEnumerator<object> Init()
		{
			GameProgress progress = The.Progress;
			// A cheat-selected config survives Init until ResetCheatConfigFlag is called.
			if (!cheatConfig)
			{
				config = GetRelevantConfigInstance();
			}
			if (!config.Enabled)
			{
				if (progress.MarbleEventProgress != null)
				{
					// A disabled config makes the saved progress inactive through
					// AssetsAvailableOnInit.
					progress.MarbleEventProgress.AssetsAvailableOnInit = false;
				}
			}
			else
			{
				if (!config.CanStart)
				{
					// Progress is left untouched, and the saved last-seen time is reset for the
					// next selection.
					SavedLastTimeSeen = DateTime.MinValue;
					CheckAssetsAvailabilityOnInit(progress);
					yield break;
				}
				MarbleEventProgress marbleEventProgress = progress.MarbleEventProgress;
				// Under the FTUE config, progress from another event is treated as absent in the
				// decisions below.
				if (marbleEventProgress != null && config.EventName == "FTUEPersonalGoal" && marbleEventProgress.EventName != config.EventName)
				{
					marbleEventProgress = null;
				}
				if (marbleEventProgress != null)
				{
					// Expired progress is kept while rewards are pending or while its end message
					// is still unshown and it ended during this session. Otherwise it is dropped
					// so a new event can start.
					if (GetTimeLeft(marbleEventProgress).TotalSeconds <= 0.0)
					{
						if (HasPendingRewards(marbleEventProgress))
						{
							CheckAssetsAvailabilityOnInit(progress);
							yield break;
						}
						if (!marbleEventProgress.EndMessageShown && marbleEventProgress.UnlockRange.End >= TimeServer.GetSessionStartTime())
						{
							CheckAssetsAvailabilityOnInit(progress);
							yield break;
						}
						marbleEventProgress = null;
					}
					else if (marbleEventProgress.EventName == config.EventName)
					{
						// An RUE-family event with a different start time is a new cycle, so the
						// old progress is dropped.
						if (RUEEventNames.Contains(config.EventName) && config.UnlockRange.Begin != marbleEventProgress.UnlockRange.Begin && !cheatConfig)
						{
							marbleEventProgress = null;
						}
						else
						{
							// A changed Pacman stage count leaves the progress as it is.
							if (config.EventName == "PacmanPersonalGoal" && The.Config.PacmanPersonalGoalStageCount != marbleEventProgress.StageCount)
							{
								CheckAssetsAvailabilityOnInit(progress);
								yield break;
							}
							// Refreshes range, marble and thresholds from the current config.
							marbleEventProgress.UnlockRange = config.UnlockRange;
							marbleEventProgress.Marble = config.Marble;
							// Adds one slot, so progress saved with 3 reward lists gets a fourth.
							if (marbleEventProgress.Rewards.Count < 4)
							{
								marbleEventProgress.Rewards.Add(null);
							}
							// Stages whose rewards are null or already granted get an empty list,
							// and the rest are regenerated from current config, so rewards still
							// pending are rolled again.
							IEnumerable<List<ChestBonus>> rewards = from c in new List<ChestBonusConfig>[4]
							{
								(marbleEventProgress.Rewards[0] == null || !marbleEventProgress.Rewards[0].Value.Any()) ? new List<ChestBonusConfig>() : config.Stage1Reward,
								(marbleEventProgress.Rewards[1] == null || !marbleEventProgress.Rewards[1].Value.Any()) ? new List<ChestBonusConfig>() : config.Stage2Reward,
								(marbleEventProgress.Rewards[2] == null || !marbleEventProgress.Rewards[2].Value.Any()) ? new List<ChestBonusConfig>() : config.Stage3Reward,
								(marbleEventProgress.Rewards[3] == null || !marbleEventProgress.Rewards[3].Value.Any()) ? new List<ChestBonusConfig>() : config.Stage4Reward
							}
							select (c != null) ? c.GenerateBonuses() : null;
							marbleEventProgress.Rewards = RewardList.Create(rewards);
							marbleEventProgress.Thresholds = config.Thresholds;
						}
					}
					else
					{
						// Unfinished RUE-family progress, or pending rewards under an RUE config,
						// keeps the old progress in place.
						if (RUEEventNames.Contains(marbleEventProgress.EventName) && !marbleEventProgress.EndMessageShown)
						{
							SavedLastTimeSeen = DateTime.MinValue;
							CheckAssetsAvailabilityOnInit(progress);
							yield break;
						}
						if (config is RUEPersonalGoalConfig && HasPendingRewards(marbleEventProgress))
						{
							SavedLastTimeSeen = DateTime.MinValue;
							CheckAssetsAvailabilityOnInit(progress);
							yield break;
						}
						marbleEventProgress = null;
					}
				}
				if (marbleEventProgress == null && IsAvailableInConfig(progress))
				{
					// Starting FTUE marks it as seen, so the selection above no longer opens a new
					// window for it.
					if (config.EventName == "FTUEPersonalGoal")
					{
						The.Progress.FTUEPersonalGoalSeen = true;
					}
					IEnumerable<List<ChestBonus>> rewards = from c in new List<ChestBonusConfig>[4] { config.Stage1Reward, config.Stage2Reward, config.Stage3Reward, config.Stage4Reward }
						select (c != null) ? c.GenerateBonuses() : null;
					// The Pacman goal takes its stage count from config; every other event gets 3.
					int stageCount = ((config.EventName == "PacmanPersonalGoal") ? The.Config.PacmanPersonalGoalStageCount : 3);
					marbleEventProgress = new MarbleEventProgress
					{
						EventName = config.EventName,
						UnlockRange = config.UnlockRange,
						Rewards = RewardList.Create(rewards),
						Marble = config.Marble,
						Thresholds = config.Thresholds,
						PopupProgress = new PopupProgress(),
						StageCount = stageCount
					};
					progress.MarbleEventProgress = marbleEventProgress;
					// The levels cache is invalidated after new progress is stored.
					LevelsGroup.InvalidateCache();
					City currentCity = progress.GetCurrentCity();
					DataTracking.FireEvent("meta", "marble_event", "", "start", 0, new DataTracking.StandardStats(), new DataTracking.LocationStats(currentCity), new DataTracking.UserStats(), new DataTracking.BalanceStats(currentCity), new DataTracking.FlagStats(), new DataTracking.ABTestStats(), new DataTracking.EventStats());
				}
				CheckAssetsAvailabilityOnInit(progress);
				// Unset again so the next selection reads a fresh last-seen time.
				SavedLastTimeSeen = DateTime.MinValue;
			}
		}

		private void CheckAssetsAvailabilityOnInit(GameProgress progress)
		{
			if (progress != null)
			{
				MarbleEventProgress marbleEventProgress = progress.MarbleEventProgress;
				if (marbleEventProgress != null)
				{
					marbleEventProgress.AssetsAvailableOnInit = IsAssetsAvailable(marbleEventProgress);
				}
			}
		}

		/// <summary>
		/// Skin replacements are checked by marble number first, then the static config texture,
		/// then the default sprite Marble{n+10}, for example Marble12 for marble 2.
		/// </summary>
		public ISprite GetMarbleSprite()
		{
			MarbleEventProgress marbleEventProgress = The.Progress.MarbleEventProgress;
			if (marbleEventProgress != null)
			{
				if (Toolbox.IsSkinEnabled(Skins.Halloween) && marbleEventProgress.Marble == 1)
				{
					return new SerializableSprite("Shell/Board/Items/Pumpkin11");
				}
				if (Toolbox.SnowflakeReplacementEnabled() && marbleEventProgress.Marble == 7)
				{
					return new SerializableSprite("Shell/Board/Items/Snowflake17");
				}
				if (Toolbox.PinkFlowerReplacementEnabled() && marbleEventProgress.Marble == 5)
				{
					return new SerializableSprite("Shell/Board/Items/Flower15");
				}
				if (Toolbox.SandCastleMarbleReplacementEnabled() && marbleEventProgress.Marble == 4)
				{
					return new SerializableSprite("Shell/Board/Items/Sun11");
				}
				string marbleSpritePath = GetMarbleSpritePath(marbleEventProgress.EventName);
				if (marbleSpritePath != null)
				{
					return new SerializableSprite(marbleSpritePath);
				}
			}
			return new SerializableSprite($"Shell/Board/Items/Marble{marbleEventProgress.Marble + 10}");
		}

		public string GetEventName()
		{
			return GetBaseEventName(The.Progress.MarbleEventProgress);
		}

		public string GetBaseEventNameUncut()
		{
			return The.Progress.MarbleEventProgress.EventName;
		}

		private string GetBaseEventName()
		{
			if (config == null)
			{
				return null;
			}
			return GetBaseEventName(config.EventName);
		}

		private static string GetBaseEventName(MarbleEventProgress progress)
		{
			if (progress == null)
			{
				return null;
			}
			return GetBaseEventName(progress.EventName);
		}

		/// <summary>
		/// Removes "RUE" from RUE-family names other than the two personal goals; "RUEWinterEvent"
		/// becomes "WinterEvent", and names outside the list are returned unchanged.
		/// </summary>
		private static string GetBaseEventName(string eventName)
		{
			if (eventName == "RUEPersonalGoal" || eventName == "FTUEPersonalGoal" || !RUEEventNames.Contains(eventName))
			{
				return eventName;
			}
			return eventName.Replace("RUE", "");
		}

		/// <summary>
		/// Blocks only while the setting is on and an RUE-family event is active and unfinished.
		/// </summary>
		public bool IsBlockingEvents()
		{
			if (The.Config.RUEPersonalGoalBlocksEvents && IsActiveInGameProgress(The.Progress.MarbleEventProgress) && !IsCompleted(The.Progress.MarbleEventProgress))
			{
				return RUEEventNames.Contains(config.EventName);
			}
			return false;
		}

		public IEnumerator<object> ShowBadgeTutorialTask(IMapInternals map, Badge badge, City city)
		{
			if (badge.Root != null)
			{
				TutorialInfo info = new TutorialInfo
				{
					Text = "[20777] FTUEPG EVENT TUTORIAL PLACEHOLDER",
					CalcTargetPoint = () => badge.Root["BtnEvent"].CalcPositionInSpaceOf(The.World),
					SamAnimation = SamAnimation.Wrap,
					Accent = TutorialAccent.Badge,
					UpdateHighlightEveryFrame = true,
					CloseMode = TutorialCloseMode.ManualBlocking,
					AccentAreaHitCallback = delegate(TutorialScene scene)
					{
						scene.Close();
						ShowDialog(map);
					}
				};
				TutorialScene tutorial = new TutorialScene(info, Layer.DialogTutorial, city, null, null);
				tutorial.ReloadFrame();
				while (!tutorial.Closed)
				{
					yield return null;
				}
			}
		}

		public static bool IsAvailableOnCityMap(City city)
		{
			// Available only in flow or event cities that are not streak or weekend-getaway
			// cities.
			if (city.IsInFlowOrEvent())
			{
				return !city.IsStreakEventCity() && !city.IsWeekendGetawayCity();
			}
			return false;
		}

		public Widget GetClaimRewardsIcon(Match.ScreensAndDialogs.Map.Rewards rewards)
		{
			Widget widget = Node.Load<Widget>("Shell/Events/MarbleEvents/ClaimRewardsBadge");
			// The badge's counter text is localised with the level's marble count.
			widget["LikeCounter"].Text = widget["LikeCounter"].Text.Localize(rewards.MarbleEventMarblesCount);
			widget["Marble"].Sprite = GetMarbleSprite();
			widget.RunAnimation("Def");
			return widget;
		}

		public bool ShouldShowIcon(Match.ScreensAndDialogs.Map.Rewards rewards, City city)
		{
			if (rewards.MarbleEventMarblesCount > 0)
			{
				return ShouldShowMarblesOnMap();
			}
			return false;
		}

		public GameScreenIcon GetGameScreenEventIcon()
		{
			return new MarbleEventGameScreenIcon(this);
		}

		public bool TryGetTargetItem(out ItemKind item)
		{
			if (The.Progress.MarbleEventProgress != null)
			{
				// Uses the same marble-plus-3 item mapping as the gameplay hooks.
				item = (ItemKind)(The.Progress.MarbleEventProgress.Marble + 3);
				return true;
			}
			item = ItemKind.None;
			return false;
		}

		public bool ShouldReplaceItems(LevelInfo info, int levelTier)
		{
			if (IsActive() && !IsCompleted())
			{
				// Secondary levels never get replacements.
				return !info.isSecondary;
			}
			return false;
		}

		public bool ShouldReplaceItemsSprite(LevelInfo info, int levelTier)
		{
			if (ShouldReplaceItems(info, levelTier))
			{
				return MarbleEventStaticConfig.GetConfig(The.Progress.MarbleEventProgress.EventName)?.MarbleTexturePath != null;
			}
			return false;
		}

		public ISprite GetItemSpriteReplacement()
		{
			return new SerializableSprite(GetMarbleSpritePath(The.Progress.MarbleEventProgress.EventName));
		}

		public void BlockEvents()
		{
			// Under FTUE, BuildingRush is left out, so it is neither blocked nor unblocked here.
			IEnumerable<Event> source = The.EventManager.Events.Where((Event @event) => @event != this);
			if (GetEventName() == "FTUEPersonalGoal")
			{
				source = source.Where((Event @event) => !(@event is BuildingRush));
			}
			if (IsBlockingEvents())
			{
				// All other events are blocked or unblocked according to IsBlockingEvents.
				source.BlockEvents(this);
			}
			else
			{
				source.UnblockEvents(this);
			}
		}

		private Dialog ShowDialog(IMapInternals map, Action onClose = null)
		{
			MarbleEventProgress marbleEventProgress = The.Progress.MarbleEventProgress;
			if (IsActiveInGameProgress(marbleEventProgress))
			{
				// Returns null without showing anything when the event is not active.
				return new MarbleEventDialog(marbleEventProgress, map, this, onClose);
			}
			return null;
		}

		public Dialog ShowEventCompletedDialog(MarbleEventProgress progress, bool share = true)
		{
			// The ending analytics fire even when no message follows.
			FireEndingEvent(progress);
			// For an event that ended before this session started, the message is only marked as
			// shown.
			if (progress.UnlockRange.End <= TimeServer.GetSessionStartTime())
			{
				progress.EndMessageShown = true;
				return null;
			}
			bool hasFacebookId = The.SocialManager.GetFacebookId() != null;
			progress.EndMessageShown = true;
			The.ApplicationData.Save();
			if (hasFacebookId && share)
			{
				CityExtensions.FacebookShareAsset facebookShareAsset = GetFacebookShareAsset(progress.EventName);
				return new MapHelperMessage(facebookShareAsset.Text, facebookShareAsset.Message, facebookShareAsset.Icon, facebookShareAsset.Title, null, SamSkin.Event1, SamAnimation.Event1Share, LoginPlacement.MarbleEventEnded, "marble_event");
			}
			return new MapHelperMessage(IsCompleted(progress) ? GetEventCompletedMessage(progress.EventName).Localize() : GetEventEndedMessage(progress.EventName).Localize());
		}

		private void FireEndingEvent(MarbleEventProgress progress)
		{
			City currentCity = The.Progress.GetCurrentCity();
			// Reports "completed" when GetStage reaches at least one less than the stage count;
			// with 3 stages, a stage of 2 counts as completed.
			DataTracking.FireEvent("meta", "marble_event", (GetStage(progress) < GetStageCount(progress) - 1) ? "failed" : "completed", "end", 0, new DataTracking.StandardStats(), new DataTracking.LocationStats(currentCity), new DataTracking.UserStats(), new DataTracking.BalanceStats(currentCity), new DataTracking.FlagStats(), new DataTracking.ABTestStats(), new DataTracking.EventStats());
		}

		public bool ShouldShowDialog(MarbleEventProgress progress)
		{
			if (config.Enabled && progress != null && !IsCompleted(progress) && IsActiveInGameProgress(progress))
			{
				return HasPendingRewards(progress);
			}
			return false;
		}

		public IEnumerator<object> ShowDialogTask(MarbleEventProgress progress, bool onlyIfPendingRewards, IMapInternals map, TaskResult<bool> taskResult, Action onDialogOpened = null, Action onDialogClosed = null)
		{
			// Pending rewards open the event dialog directly. Otherwise, unless only pending
			// rewards are wanted or the reminder is hidden, the promo appears, and an accepted
			// promo on a map that can show dialogs opens the event dialog afterwards.
			bool shouldOpenEventDialog = false;
			bool value = HasPendingRewards(progress);
			if (value)
			{
				onDialogOpened.SafeInvoke();
			}
			Dialog dialog = (value ? new MarbleEventDialog(progress, map, this, onDialogClosed) : (onlyIfPendingRewards ? null : (progress.UnlockRange.IsEffective(progress.PopupProgress.OmissionDate) ? null : new MarbleEventPromoDialog(progress, delegate(bool accepted, bool remainder)
			{
				if (remainder)
				{
					progress.PopupProgress.OmissionDate = TimeServer.GetTime();
				}
				if (accepted && map != null && map.CanShowDialogs)
				{
					shouldOpenEventDialog = true;
				}
			}))));
			if (dialog != null)
			{
				if (taskResult != null)
				{
					// Set to true only when the first dialog is shown.
					taskResult.Value = true;
				}
				yield return dialog.WaitForDisappear();
			}
			if (shouldOpenEventDialog)
			{
				onDialogOpened.SafeInvoke();
				dialog = new MarbleEventDialog(progress, map, this, onDialogClosed);
				yield return dialog.WaitForDisappear();
			}
		}

		static MarbleEvent()
		{
			// The RUE family includes the FTUE name, so both count as RUE-family events in the
			// checks above.
			RUEEventNames = new string[6] { "RUEPersonalGoal", "FTUEPersonalGoal", "RUEWinterEvent", "RUESpringEvent", "RUESummerEvent", "RUEFallEvent" };
			savedLastTimeSeen = DateTime.MinValue;
		}
	}
}
