using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using static Match.Analytics.StatisticsSchema.Data.EventData;
using Match.RewardDialogs.New.RewardObjects;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.GameScreen;
using Match.ScreensAndDialogs.Map;
using Match.Social;
using Match.SocialManager;
using Match.Tutorial;
using Newtonsoft.Json;
using RainbowDash;
using TravelMatch.Types;
using StatisticsEvent = Match.Analytics.StatisticsSchema.Data.EventData.Event;
#if RAINBOWDASH
using System.Text.RegularExpressions;
#endif

namespace Match.Events
{
	public class CascadeEvent : Event, IClaimRewardsEvent, ILevelAllowedItemsRangeOverrider
	{
		public ICascadeEventConfig Config { get; protected set; }

		public void FillCheatSection(Section section)
		{
			section.Item("Reset progress", () => Progress = null, supportedPlatforms: Platform.All);

			var progressionSection = section.SubSection("Stages");
			if (Config.Thresholds.Length == Config.Rewards.Count)
			{
				for (var i = 0; i < Config.Thresholds.Length; ++i)
				{
					var stage = i + 1;
					progressionSection.Item($"{stage} ({string.Join(", ", Config.Rewards[i].Value)})", () =>
					{
						Progress.Score = Config.Thresholds.Take(stage - 1).Sum();
					}, supportedPlatforms: Platform.All);
				}
			}

			var scoring = section.SubSection("Scores");
			scoring.Item("Add scores on next win", () =>
			{
#if RAINBOWDASH
				var textInputMenu = new TextInputDialog(
					"Input amount of scores to add", new Regex("-?\\d+"), "Positive or negative integers");
				textInputMenu.Closed += OnTextInputMenuClosed;

				void OnTextInputMenuClosed(string number)
				{
					cascadeEventCheatPendingScores = int.Parse(number);
				}
#endif
			}, supportedPlatforms: Platform.All);
			scoring.Item("Add collected scores", () =>
			{
#if RAINBOWDASH
				var textInputMenu = new TextInputDialog(
					"Input amount of scores to add", new Regex("-?\\d+"), "Positive or negative integers");
				textInputMenu.Closed += OnTextInputMenuClosed;

				void OnTextInputMenuClosed(string number)
				{
					Progress.Score += int.Parse(number);
				}
#endif
			}, supportedPlatforms: Platform.All);

			var animation = section.SubSection("Animate score collection");
			animation.Item("Add scores and play reward animation", () =>
			{
#if RAINBOWDASH
				var textInputMenu = new TextInputDialog(
					"Input amount of scores to add", new Regex("-?\\d+"), "Positive or negative integers");
				textInputMenu.Closed += OnTextInputMenuClosed;

				void OnTextInputMenuClosed(string number)
				{
					Progress.Score += int.Parse(number);
					CurrentCollectedItems += int.Parse(number);
					RunCascadeFlowEvent();
				}
#endif
			}, () => IsActive(), supportedPlatforms: Platform.All);
			animation.Item("Play reward animation (add 100 scores)", () =>
			{
				Progress.Score += 100;
				CurrentCollectedItems += 100;
				RunCascadeFlowEvent();
			}, () => IsActive(), supportedPlatforms: Platform.All);
			animation.Item("Play reward animation (add 1000 scores)", () =>
			{
				Progress.Score += 1000;
				CurrentCollectedItems += 1000;
				RunCascadeFlowEvent();
			}, () => IsActive(), supportedPlatforms: Platform.All);
			animation.Item("Play reward animation (add 10000 scores)", () =>
			{
				Progress.Score += 10000;
				CurrentCollectedItems += 10000;
				RunCascadeFlowEvent();
			}, () => IsActive(), supportedPlatforms: Platform.All);
			animation.Item("Play reward animation (pass threshold)", () =>
			{
				int scoresDelta = Progress.Thresholds.Take(CalculateProgress(Progress.Score).Stage + 1).Sum() - Progress.Score;
				Progress.Score += scoresDelta;
				CurrentCollectedItems += scoresDelta;
				RunCascadeFlowEvent();
			}, () => IsActive(), supportedPlatforms: Platform.All);
		}

		protected int cascadeEventCheatPendingScores = 0;
		public override void AddCheatSection(Menu menu)
		{
			var cascadeEvent = menu.Section("Cascade Event");

			var configsMenu = cascadeEvent.SubSection("Configs");
			configsMenu.Item("Enable default config", () =>
			{
				Config = new CascadeEventConfig();
			});
			configsMenu.Item("Enable test config", () =>
			{
				Progress = null;
				Config = new CascadeEventTestConfig();
			});
			configsMenu.CheckBox("Enabled", () => Config.Enabled, () => Config.Enabled = !Config.Enabled);

			FillCheatSection(cascadeEvent);
		}

		protected void RunCascadeFlowEvent()
		{
			foreach (var dialog in Dialog.VisibleDialogs)
			{
				if (dialog is ScreensAndDialogs.Map.Map matchScreen)
				{
					matchScreen.RunCascadeFlowEvent();
					return;
				}
				if (dialog is GlobalMap mapScreen)
				{
					mapScreen.RunCascadeFlowEvent();
					return;
				}
			}
		}

		protected override void FillDebugOverlay(Action<string> writeLine)
		{
			writeLine($"Config Unlock Range: {Config.UnlockRange}");
			writeLine($"Config Name: {Config.Name}");
			writeLine($"Config Type: {Config.Type}");
			if (Progress != null)
			{
				writeLine($"Progress Unlock Range: {Progress.UnlockRange}");
				writeLine($"Progress Name: {Progress.Name}");
				writeLine($"Progress Type: {Progress.Type}");
				writeLine($"Progress Score: {Progress.Score}");
				writeLine($"Progress Elapsed Time: {Progress.ElapsedTime}");
			}
			else
			{
				writeLine($"Progress is null!");
			}
		}

		public virtual CascadeEventProgress Progress
		{
			get
			{
				return The.Progress.CascadeEventProgress;
			}
			protected set
			{
				The.Progress.CascadeEventProgress = value;
			}
		}

		public override UnlockRange UnlockRange => Config.UnlockRange;
		public int CurrentCollectedItems = 0;
		public int StageCount => Math.Min(Progress.Thresholds?.Length ?? 0, Progress.Rewards?.Count ?? 0);
		protected ICascadeEventConfig stashedConfig;

		public CascadeEvent()
		{
			Config = new CascadeEventConfig();
		}

		protected override string GetEventPath() => "CascadeEvents/" + Progress.Name;

		public bool ShouldAnimateMarbles(ItemKind type)
		{
			return IsActive() && Progress.Type == CascadeEventType.Marbles && type == Progress.CollectedMarble;
		}
		public event Func<bool> SkipAnimation;
		public ISprite GetItemSprite()
		{
			return new SerializableSprite(new[]
			{
				"Shell/Board/Items/Marble01",
				"Shell/Board/Items/Marble04",
				"Shell/Board/Items/Marble07",
				"Shell/Board/Items/Marble10",
				"Shell/Board/Items/Marble11",
				"Shell/Board/Items/Marble12",
				"Shell/Board/Items/Marble13",
				"Shell/Board/Items/Marble14",
				"Shell/Board/Items/Marble15",
				"Shell/Board/Items/Marble16",
				"Shell/Board/Items/Marble17"
			}[(int)Progress.CollectedMarble]);
		}
		public override string DataTrackingName => "cascade_event";
		public override bool IsCompleted() => Progress != null && Progress.Completed;
		public override TimeSpan GetTimeLeft() => Progress.UnlockRange.End - TimeServer.GetTime();
		public override bool IsEnabled()
		{
			return Config.Enabled
				&& !IsBlocked()
				&& The.Progress.TotalLevelsCompletedInFlow >= Config.MinLevelsCompleted;
		}

		public override bool IsAssetsAvailable() => true;
		public override bool NeedToShowExitConfirmation(City city, int level = -1, int subLevel = -1, int tier = -1, bool turnMade = true)
		{
			return IsActive() && CurrentCollectedItems > 0;
		}

		public virtual void DisableForTesting()
		{
			The.Config.CascadeEventEnabled = false;
			Config = new CascadeEventConfig();
		}

		protected override void Disable()
		{
			if (stashedConfig == null)
			{
				stashedConfig = Config;
				Config = new CascadeEventDisabledConfig();
			}
		}

		protected override void UndoDisabling()
		{
			if (stashedConfig != null)
			{
				Config = stashedConfig;
				stashedConfig = null;
			}
		}

		public override bool IsActive()
		{
			return IsEnabled()
			       && IsAssetsAvailable()
			       && Progress != null
			       && Progress.UnlockRange.IsEffectiveInclusive(TimeServer.GetTime())
			       && Progress.Initialized
			       && Progress.IsValid()
			       && !IsCompleted();
		}

		public override IEnumerator<object> Init()
		{
			if (!Config.Enabled)
				yield break;

			if (Progress != null)
			{
				if (!Progress.IsValid())
				{
					Crashlytics.RecordException(new InvalidCascadeEventProgressException(Progress));
					Progress = null;
				}
				else if (GetTimeLeft().TotalSeconds <= 0)
				{
					if (Progress.EndMessageShown)
						Progress = null;
					else
						yield break;
				}
				else if (!IsCompleted() && CurrentCollectedItems == 0 && CalculateProgress(Progress.Score).Stage >= StageCount)
				{
					if (Progress.IsValid())
						ApplyMissedRewards();
					Progress.Completed = true;
				}
				else if (Progress.Name == Config.Name)
				{
					SyncProgressWithConfig();
					if (Progress.IsValid())
						ApplyMissedRewards();
				}
				else
				{
					Progress = null;
				}
			}
			if (Progress == null && IsAvailableInConfig(The.Progress))
				Progress = CreateProgress();
			if (Progress != null)
				Progress.Initialized = IsEnabled(); //some requirements met only on Init time.
		}

		private bool IsAvailableInConfig(GameProgress progress)
		{
			return Config.Enabled
				&& !Config.Name.IsNullOrWhiteSpace()
				&& Config.UnlockRange.IsEffectiveInclusive(TimeServer.GetTime())
				&& progress.TotalLevelsCompletedInFlow >= Config.MinLevelsCompleted
				&& Config.Thresholds != null
				&& Config.Rewards != null
				&& Config.Thresholds.Length == Config.Rewards.Count;
		}

		public override bool IsPlayerHasSeenEvent()
		{
			return Progress.BadgeProgress.Shown;
		}

		private void SyncProgressWithConfig()
		{
			Progress.UnlockRange = Config.UnlockRange;
			Progress.Thresholds = Config.Thresholds;
			Progress.CollectedMarble = Config.CollectedMarble;
			Progress.Rewards = Config.Rewards;
		}

		private CascadeEventProgress CreateProgress()
		{
			return new CascadeEventProgress
			{
				ElapsedTime = new TimeSpan(0),
				Name = Config.Name,
				Score = 0,
				Type = Config.Type,
				UnlockRange = Config.UnlockRange,
				Thresholds = Config.Thresholds,
				PopupProgress = new PopupProgress(),
				CollectedMarble = Config.CollectedMarble,
				Rewards = Config.Rewards,
			};
		}
		public CascadeEventStageProgress CalculateProgress(int totalScore)
		{
			for (var stage = 0; stage < StageCount; stage++)
			{
				if (totalScore - Progress.Thresholds[stage] < 0)
					return new CascadeEventStageProgress(stage, totalScore);
				                totalScore -= Progress.Thresholds[stage];
			}
			return new CascadeEventStageProgress(StageCount, totalScore);
		}

		public FlyingRewardObject GetRewardObject(int stage, Widget widget)
		{
			var rewards = Toolbox.ReplaceBonusesThatShouldNotBeShown(Progress.Rewards[stage].Value);
			ReduceRewards(rewards);
			if (stage == (StageCount - 1))
			{
				return new CascadeEventFinalFlyingRewardObject(widget, rewards[0]);
			}
			if (rewards.Count > 1)
			{
				return new CascadeEventGiftFlyingRewardObject(widget, rewards);
			}
			return new CascadeEventFlyingRewardObject(widget, rewards[0]);
		}
		public void ApplyRewardsForStage(int stage)
		{
			var rewards = Toolbox.ReplaceBonusesThatShouldNotBeShown(Progress.Rewards[stage].Value);
			ReduceRewards(rewards);
			Toolbox.Apply(rewards);
			Progress.LastClaimedRewardNumber = stage;
			DataTracking.FireEventCollectChestBonus(rewards, "cascade");
			The.ApplicationData.Save();
		}

		protected void ApplyMissedRewards()
		{
			if (CurrentCollectedItems > 0)
			{
				return;
			}

			var progress = CalculateProgress(Progress.Score);
			if (progress.Stage > Progress.LastClaimedRewardNumber + 1)
			{
				for (var stage = Progress.LastClaimedRewardNumber + 1; stage < progress.Stage; stage++)
				{
					ApplyRewardsForStage(stage);
				}
			}
		}

		public void ReduceRewards(List<ChestBonus> rewards)
		{
			if (Config.SydneyResourceCutEnabled && The.Progress.GetCurrentCity() == City.Sydney)
			{
				for (int i = 0; i < rewards.Count; i++)
				{
					var reward = rewards[i];
					if (reward.IsResource)
					{
						rewards[i] = new(reward.Type, reward.Amount / 10);
					}
				}
			}
		}

		public override void PopulateEventData(StatisticsEvent data)
		{
			PopulateEventData(data, Progress);
		}

		protected void PopulateEventData(StatisticsEvent data, CascadeEventProgress progress)
		{
			var cascadeEvent = new StatisticsEvent.Cascade_event();
			var now = TimeServer.GetTime();
			cascadeEvent.name = $"{progress.Name}_{progress.UnlockRange.Begin.ToString("yyyy-MM-dd")}";
			cascadeEvent.start = progress.UnlockRange.Begin.ToString("yyyy-MM-dd");
			cascadeEvent.end = progress.UnlockRange.End.ToString("yyyy-MM-dd");
			cascadeEvent.secondspassed = (float?)(now - progress.UnlockRange.Begin).TotalSeconds;
			cascadeEvent.secondsleft = (float?)(progress.UnlockRange.End - now).TotalSeconds;
			cascadeEvent.type = progress.Type.ToString();
			var cascadeEventCalculateProgress = CalculateProgress(progress.Score);
			cascadeEvent.current_goal_stage = (float?)(cascadeEventCalculateProgress.Stage);
			cascadeEvent.score = (float?)(progress.Score);
			cascadeEvent.current_goal_score = (float?)(progress.Thresholds.Take(cascadeEventCalculateProgress.Stage + 1).Sum());
			cascadeEvent.claimed_rewards = (float?)(progress.LastClaimedRewardNumber + 1);
			cascadeEvent.total_stages = (float?)(progress.Thresholds.Length);
			data.cascade_event = cascadeEvent;
		}

		public override bool ShouldBeInEventStats()
		{
			return Progress is { } progress
				&& progress.IsValid()
				&& !IsCompleted()
				&& progress?.UnlockRange.IsEffective(TimeServer.GetTime()) == true;
		}

		public static bool ShouldSkipBadgeAnimations(City city)
		{
			return city.IsStreakEventCity()
				   || city.IsWeekendGetawayCity()
				   || city == City.GummyOlympics;
		}

		public bool IsThresholdPassed()
		{
			if (Progress == null || !Progress.IsValid())
				return false;
			var previousStage = CalculateProgress(Progress.Score - CurrentCollectedItems).Stage;
			var currentStage = CalculateProgress(Progress.Score).Stage;
			return previousStage != currentStage;
		}

		public bool ShouldShowGoalOnGameScreen(LevelInfo info)
		{
			return IsActive() && TryGetTargetItem(out var item) && info.ContainsMarble(item);
		}

		public void OnLevelStarted()
		{
			CurrentCollectedItems = 0;
		}

		public void OnLevelCompleted(int score)
		{
			if (score > 0 && IsActive())
			{
				Progress.Score += score;
				CurrentCollectedItems = score;
				cascadeEventCheatPendingScores = 0;
			}
			else
			{
				CurrentCollectedItems = 0;
			}
		}

		public int GetCurrentCollectedScore() => cascadeEventCheatPendingScores + CurrentCollectedItems;

		public bool ShouldShowMapTutorial(City city)
			=> IsActive() && !TutorialType.CascadeEventMapTutorial.IsShown() && !ShouldSkipBadgeAnimations(city);

		public void FireEventStartedStats()
		{
			if (IsActive())
			{
				var city = The.Progress.GetCurrentCity();
				DataTracking.FireEvent(
					"meta", 
					DataTrackingName, 
					"",
					"start", 
					0, 
					new DataTracking.StandardStats(), 
					new DataTracking.LocationStats(
						city), 
					new DataTracking.UserStats(), 
					new DataTracking.BalanceStats(
						city), 
					new DataTracking.FlagStats(),
					new DataTracking.ABTestStats(),
					new DataTracking.EventStats(this));
			}
		}

		public IEnumerator<object> ShowMapTutorial(ScreensAndDialogs.Map.Map map, CascadeEventBadge badge, City city)
		{
			FireEventStartedStats();
			var tutorialInfo = new TutorialInfo
			{
				Text = "[26070]The richness is waiting for you! Let's find out how to get it",
				CloseMode = TutorialCloseMode.ManualBlocking,
				ForcePlacement = TutorialPlacement.Bottom,
				Accent = TutorialAccent.Badge,
				Highlight = TutorialHighlight.FingerTap,
				CalcTargetPoints = () =>
				{
					return new[] { badge.Root["BtnEvent"].CalcCenterInSpaceOf(The.World) };
				},
				UpdateHighlightEveryFrame = true,
				AccentAreaHitCallback = scene =>
				{
					new CascadeEventDialog(this);
					scene.Close(false);
				}
			};
			var tutorial = map.ShowTutorialScene(tutorialInfo, city);
			badge.OnHide += () => tutorial?.Close(false);
			TutorialType.CascadeEventMapTutorial.SetAsShown();
			yield return tutorial.Dialog.WaitForDisappear();
		}

		public void ApplyScoresSilently(IMapInternals mapInternals)
		{
			if (IsActive() && !IsThresholdPassed())
			{
				if (mapInternals.IsClosingOrClosed)
				{
					CurrentCollectedItems = 0;
				}
				else if (SkipAnimation != null && !SkipAnimation())
				{
					CurrentCollectedItems = 0;
					var badge = mapInternals.BadgeManager.Badges.OfType<CascadeEventBadge>().FirstOrDefault(b => b.@event == this);
					if (badge != null && badge.Shown)
					{
						badge.ProgressBar.ResetScore();
					}
				}
			}
		}

		public void TrySetCollected(ItemKind type)
		{
			if (Progress != null && Progress.CollectedMarble == type)
				CurrentCollectedItems++;
		}

		public Widget GetClaimRewardsIcon(ScreensAndDialogs.Map.Rewards rewards)
		{
			var icon = Node.Load<Widget>("Shell/Events/CascadeEvents/CascadeEvent/ClaimRewardsBadge");
			icon["LikeCounter"].Text = icon["LikeCounter"].Text.Localize(rewards.CascadeEventScoresCount);
			icon["Marble"].Sprite = GetItemSprite();
			icon.RunAnimation("Def");
			return icon;
		}

		public bool ShouldShowIcon(ScreensAndDialogs.Map.Rewards rewards, City city)
		{
			return rewards.CascadeEventScoresCount > 0 && city != City.EoCTournament && IsActive();
		}
		public GameScreenIcon GetGameScreenEventIcon()
		{
			return new CascadeEventGameScreenIcon(this);
		}
		public class CascadeEventGameScreenIcon : GameScreenEventIcon<CascadeEvent>
		{
			public CascadeEventGameScreenIcon(CascadeEvent @event): base(@event, null)
			{
			}
			protected override void InitializeInternal(GameScreenPayload levelPayload, Widget root)
			{
				root.RunAnimation("Shown");
				root["Marble"].Sprite = @event.GetItemSprite();
				Update(0);
			}

			public override bool ShouldBeShown(GameScreenPayload levelPayload)
			{
				return levelPayload.SoIndex == -1
					&& levelPayload.Tier <= 2 && @event.ShouldShowGoalOnGameScreen(levelPayload.LevelInfo);
			}

			public override void Update(int count)
			{
				Root["LikeCounter"].Text = count.ToString();
			}
		}
		public bool TryGetTargetItem(out ItemKind item)
		{
			if (Progress is { } progress)
			{
				item = progress.CollectedMarble;
				return true;
			}
			item = ItemKind.None;
			return false;
		}

		public bool ShouldReplaceItems(LevelInfo info, int levelTier) =>
			IsActive() && !info.isSecondary && levelTier <= 2;

		public bool ShouldReplaceItemsSprite(LevelInfo info, int levelTier) => false;

		public ISprite GetItemSpriteReplacement() => null;
		
		public class InvalidCascadeEventProgressException : Exception
		{
			public InvalidCascadeEventProgressException(CascadeEventProgress progress) : base(CreateMessage(progress)) { }

			private static string CreateMessage(CascadeEventProgress progress)
			{
				return JsonConvert.SerializeObject(progress);
			}
		}
	}
}
