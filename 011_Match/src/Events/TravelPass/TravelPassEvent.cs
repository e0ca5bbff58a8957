/*
 * Runs a timed pass: won levels on eligible tiers add pass points, points are spent in order to
 * complete stages, and each completed stage unlocks a free and a premium reward branch to claim.
 * All state lives in the global progress object behind Progress and is saved through
 * SaveOnNextFrame after claims, stage completions and purchases. TickEvent activates a pass when
 * the config window is live and unlock conditions hold, and once the saved window lapses it spends
 * the remaining points and flags the ending. Deactivate gathers unclaimed rewards into one
 * combined list and starts a fresh progress; Purchased upgrades the pass and grants stage 0's
 * premium branch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Match.Avatars;
using Match.GameConfig;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.StartLevelDialog;
using Match.Tournament;
using Match.Tutorial;
using RainbowDash;
using Yuzu.Json;
using static Match.Analytics.StatisticsSchema.Data.EventData;
using Match.Analytics;
using Match.ScreensAndDialogs.Map;
using Lime;

namespace Match.Events.TravelPass
{
	public class TravelPassEvent
		:	Event, IClaimRewardsEvent, IStartLevelEvent
	{
		/// <summary>
		/// Toggled from the cheat menu; when set, the Set stage cheat also claims the branches of
		/// the stages it passes.
		/// </summary>
		private bool cheatClaimWhenSetStage;

		/// <summary>
		/// A branch is claimable only once, only on a premium pass if it is premium, and only after
		/// its stage is behind the saved stage index.
		/// </summary>
		public bool CanClaimBranch(BranchEntry branch)
		{
			if (branch.IsClaimed)
			{
				return false;
			}

			if (branch.IsPremium && !IsPremium())
			{
				return false;
			}

			var stage = GetStage(branch.StageIndex);
			if (!stage.IsCompleted())
			{
				return false;
			}

			return true;
		}

		public void ClaimBranch(BranchEntry branch)
		{
			if (!TryClaimBranch(branch))
				throw new TravelPassModelException($"Can't claim '{(branch.IsPremium ? "premium" : "free")}' branch at '{branch.StageIndex}' stage");
		}

		/// <summary>
		/// The claim flag is set before rewards are applied, so a second call for the same branch
		/// returns false.
		/// </summary>
		public bool TryClaimBranch(BranchEntry branch)
		{
			if (!CanClaimBranch(branch))
			{
				return false;
			}

			branch.progress.IsClaimed = true;
			var rewards = branch.Rewards.AsEnumerable();
			// Extra-lives rewards on stage 0's premium branch get their amount set to the
			// remaining seconds reported by the event manager's travel pass, e.g. two hours left
			// gives 7200, written into the branch's own reward objects, and are then left out of
			// what is applied and tracked here.
			if(branch.IsPremium && branch.StageIndex == 0)
			{
				foreach (var r in branch.Rewards.Where(item => item.IsExtraLives))
				{
					r.Amount = (int)The.EventManager.TravelPass.GetTimeLeft().TotalSeconds;
				}
				rewards = rewards.Where(reward => !reward.IsExtraLives);
			}
			Toolbox.Apply(rewards, null);
			DataTracking.FireEventCollectChestBonus(
				rewards,
				branch.IsPremium
				? $"tp_premium_branch_{branch.StageIndex}"
					: $"tp_free_branch_{branch.StageIndex}");
				
			The.ApplicationData.SaveOnNextFrame();
			return true;
		}

		public IEnumerable<Stage> GetStages()
		{
			// Lazy: each enumeration builds fresh Stage views, one per saved stage progress, in
			// index order.
			return Enumerable.Range(0, Progress.StageProgresses.Count).Select(GetStage);
		}

		/// <summary>
		/// Valid indexes run from 0 to the stage count minus one; anything else throws.
		/// </summary>
		public Stage GetStage(int stageIndex)
		{
			if (stageIndex >= Progress.StageProgresses.Count)
				throw new TravelPassModelException($"Can't get stage with index '{stageIndex}' bigger than total stages '{Progress.StageProgresses.Count}'");
			if (stageIndex < 0)
				throw new TravelPassModelException($"Can't get stage with negative index '{stageIndex}'");

			return new Stage(stageIndex, this);
		}

		/// <summary>
		/// The saved index reaches the stage count once every stage is completed, and the last
		/// stage is returned then, reporting itself completed; with 10 stages and index 10 this
		/// returns stage 9. With no stages at all it asks for index -1 and throws.
		/// </summary>
		public Stage GetCurrentStage()
		{
			if(Progress.StageIndex == Progress.StageProgresses.Count)
				return GetStage(Progress.StageIndex - 1);
			
			return GetStage(Progress.StageIndex);
		}

		/// <summary>
		/// Returns the stage after the given index, or false with a default stage when the given
		/// index is the last or beyond.
		/// </summary>
		public bool TryGetNexStage(int stageIndex, out Stage stage)
		{
			if (stageIndex + 1 >= Progress.StageProgresses.Count)
			{
				stage = default;
				return false;
			}
			stage = new Stage(stageIndex + 1, this);
			return true;
		}

		/// <summary>
		/// Needs enough points for this stage's threshold and a stage not yet completed; it does
		/// not check that the stage is the current one.
		/// </summary>
		public bool CanCompleteStage(Stage stage)
		{
			if (stage.IsCompleted())
			{
				return false;
			}

			if (stage.Threshold > Progress.PassPoints)
			{
				return false;
			}

			return true;
		}

		public void CompleteStage(Stage stage)
		{
			if (!TryCompleteStage(stage))
				throw new TravelPassModelException($"Can't complete stage {stage.Index}");
		}

		public bool TryCompleteStage(Stage stage)
		{
			if (!CanCompleteStage(stage))
			{
				return false;
			}
			// Spending goes through the PassPoints setter, which never raises
			// EventCompletedPending on a decrease. Completing always advances the saved index by
			// one, whichever stage was passed.
			PassPoints -= stage.Threshold;
			Progress.StageIndex++;
			The.ApplicationData.SaveOnNextFrame();
			return true;
		}

		/// <summary>
		/// Callers loop on this: each success spends one threshold, and the loop ends when points
		/// fall short or, after the last stage, when GetCurrentStage returns an already completed
		/// stage.
		/// </summary>
		public bool TryCompleteCurrentStage()
		{
			return TryCompleteStage(GetCurrentStage());
		}

		public Config Config => The.Config.TravelPassConfig;

		public override UnlockRange UnlockRange => Progress.UnlockRange;

		public override string DataTrackingName { get; } = "travel_pass";

		/// <summary>
		/// Counts points won on levels, except in the two cities skipped in OnLevelCompleted.
		/// </summary>
		public int SubstractedItemsFromBadge { get; set; } = 0;

		public bool IsPurchasingFromEoLScreen { get; set; }
		
		/// <summary>
		/// Raised by the PassPoints setter; nothing in this class clears it.
		/// </summary>
		public bool EventCompletedPending {get; set;}

		public bool ShouldShowLivesAttractionAnimation { get; set; }

		/// <summary>
		/// The setter swaps the whole global progress object, as Deactivate and the reset cheat do.
		/// </summary>
		public Progress Progress
		{
			get => The.Progress.TravelPassProgress;
			private set => The.Progress.TravelPassProgress = value;
		}

		public int PassPoints
		{
			get => Progress.PassPoints;
			// EventCompletedPending is raised only when points go up and that rise turns
			// IsCompleted from false to true; e.g. if the remaining stages need 5 points in all,
			// rising from 4 to 5 raises it, while any decrease leaves it alone.
			set
			{
				bool prevEventCompleted = IsCompleted();
				int prevVale = Progress.PassPoints;
				Progress.PassPoints = value;
				if(prevVale < Progress.PassPoints && prevEventCompleted == false && IsCompleted() && !EventCompletedPending)
				{
					EventCompletedPending = true;
				}
			}
		}

		public bool IsPremium() => Progress.PassLevel != PassLevel.Free;

		public override TimeSpan GetTimeLeft()
		{
			var left = UnlockRange.End - TimeServer.GetTime();
			// Clamped so an expired range reports zero instead of a negative span.
			return left > TimeSpan.Zero ? left : TimeSpan.Zero;
		}

		public override IEnumerator<object> Init()
		{
			if (!IsEnabled())
			{
				yield break;
			}

			// Only a pass already activated from the same non-empty config id is resynced;
			// otherwise the saved progress is left for TickEvent.
			if (Config.UniqueId == Progress.UniqueId && Config.UniqueId != string.Empty && Progress.IsActivated)
			{
				SyncConfig();
			}

			TickEvent();
		}

		/// <summary>
		/// The unlock range is always copied. On a newer config version, elite rewards are
		/// regenerated and stages rebuilt from config, carrying claim flags across by index over
		/// the shorter list, e.g. 12 old and 10 new stages carry the first 10; the saved stage
		/// index and points are kept.
		/// </summary>
		private void SyncConfig()
		{
			Progress.UnlockRange = Config.UnlockRange;
			if (Progress.Version < The.Config.Version)
			{
				Progress.ElitePassRewards = Config.ElitePassRewards.GenerateBonuses();
				Progress.Version = The.Config.Version;

				var oldStageProgresses = Progress.StageProgresses;
				Progress.StageProgresses = Config.StageConfigs.Select(c => new StageProgress(c)).ToList();

				for(int i = 0; (i < Progress.StageProgresses.Count) && (i < oldStageProgresses.Count); i++)
				{
					var newStage = Progress.StageProgresses[i];
					var oldStage = oldStageProgresses[i];
					newStage.FreeBranch.IsClaimed = oldStage.FreeBranch.IsClaimed;
					newStage.PremiumBranch.IsClaimed = oldStage.PremiumBranch.IsClaimed;
				}
			}
		}

		/// <summary>
		/// Expiry is handled before activation: a pass whose saved range has lapsed spends its
		/// points on stages once, guarded by EndingPending. Activation then needs a live config
		/// window, at least one stage config and CanActivate.
		/// </summary>
		public void TickEvent()
		{
			if (!IsEnabled())
			{
				return;
			}

			var priorTime = TimeServer.GetTime();
			if (Progress.IsActivated && !Progress.UnlockRange.IsEffective(priorTime) && !Progress.EndingPending)
			{
				while (TryCompleteCurrentStage()) { };
				Progress.EndingPending = true;
				The.ApplicationData.SaveOnNextFrame();
			}

			if (!Config.UnlockRange.IsEffective(priorTime))
			{
				return;
			}

			if (Config.StageConfigs.Count == 0)
			{
				return;
			}

			if (CanActivate())
			{
				Activate();
			}
		}
		
		/// <summary>
		/// Requires BuildYourIsland active, level LevelsCompletedToUnlock - 1 completed in Sydney
		/// (a setting of 20 checks level 19), and a pass not already activated.
		/// </summary>
		private bool CanActivate() => The.EventManager.BuildYourIsland.IsActiveByProgress()
		                              && The.Progress.GetCityData(City.Sydney).IsLevelCompleted(Config.LevelsCompletedToUnlock - 1)
		                              && !Progress.IsActivated;
		
		public bool NeedDownloadBundleAtIntro() => IsActiveByProgress() && IsPremium();

		public bool ShouldIncreaseLives()=>IsActive() && IsPremium() && Config.ExtraLives > 0;

		/// <summary>
		/// Elite rewards are generated once and stored in progress. With withPremium a new list
		/// puts stage 0's premium rewards first; without it the stored list itself is returned.
		/// </summary>
		public List<ChestBonus> GetElitePassRewards(bool withPremium)
		{
			if(Progress.ElitePassRewards == null)
			{
				Progress.ElitePassRewards = Config.ElitePassRewards.GenerateBonuses();
			}
			if(withPremium)
			{
				return GetStage(0).PremiumBranch.Rewards.Concat(Progress.ElitePassRewards).ToList();
			}
			else
			{
				return Progress.ElitePassRewards;
			}
		}
		
		/// <summary>
		/// Stage progress is rebuilt from config, while the stage index, points and pass level stay
		/// as the current Progress holds them.
		/// </summary>
		private void Activate()
		{
			Progress.IsActivated = true;
			Progress.UniqueId = Config.UniqueId;
			Progress.UnlockRange = Config.UnlockRange;
			Progress.StageProgresses = Config.StageConfigs.Select(c => new StageProgress(c)).ToList();
			Progress.Version = The.Config.Version;
			
			ShouldShowLivesAttractionAnimation = false;

			DataTracking.FireEvent(
				"meta",
				"travel_pass",
				"", "start", 0,
				new DataTracking.StatGroup[]
				{
					new DataTracking.StandardStats(),
					new DataTracking.LocationStats(),
					new DataTracking.UserStats(),
					new DataTracking.BalanceStats(),
					new DataTracking.FlagStats(),
					new DataTracking.ABTestStats(),
					new DataTracking.EventStats(this),
				});
		}

		/// <summary>
		/// Spends remaining points on stages first, then gathers unclaimed rewards of completed
		/// stages from last to first, premium ones only for a paid pass. Stage 0's premium branch
		/// drops avatar elements and extra lives here.
		/// </summary>
		public void Deactivate()
		{
			while (TryCompleteCurrentStage()) ;
			var commonClaimables = new List<ChestBonus>();
			foreach (var s in GetStages().Where(s => s.IsCompleted()).Reverse())
			{
				if (Progress.PassLevel != PassLevel.Free)
				{
					if (!s.PremiumBranch.IsClaimed)
					{
						IEnumerable<ChestBonus> rewards = s.PremiumBranch.Rewards;
						if (s.Index == 0)
						{
							rewards = rewards.Where(b => !b.IsAvatarElement && !b.IsExtraLives);
						}
						commonClaimables.AddRange(rewards);
					}
				}
				if (!s.FreeBranch.IsClaimed)
				{
					commonClaimables.AddRange(s.FreeBranch.Rewards);
				}
			}
			// Fired before Progress is replaced so the event stats still describe the finished
			// pass.
			DataTracking.FireEvent(
				"meta",
				"travel_pass",
				"", "end", 0,
				new DataTracking.StatGroup[]
				{
					new DataTracking.StandardStats(),
					new DataTracking.LocationStats(),
					new DataTracking.UserStats(),
					new DataTracking.BalanceStats(),
					new DataTracking.FlagStats(),
					new DataTracking.ABTestStats(),
					new DataTracking.EventStats(this),
				});
			Progress = new Progress();
			Progress.CompletedRewardsToClaim = CombineRewards(commonClaimables);
		}

		/// <summary>
		/// Groups by type in order of first appearance. For summed types, amounts 100, 50 and 25
		/// become one reward of 175; for spot skins, two exact skins and three others become the
		/// two exact ones plus one reward of amount 3.
		/// </summary>
		public static List<ChestBonus> CombineRewards(IEnumerable<ChestBonus> rewards)
		{
			var results = new List<ChestBonus>();
			// Group rewards by type
			foreach (var rewardsOfOneType in rewards.GroupBy(r => r.Type))
			{
				// Different types require different handling
				switch (rewardsOfOneType.Key)
				{
					// Combine equivalent rewards into big stack
					case ChestBonusType.BuildYourIslandSpotSkin:
						var nonExactCount = 0;
						foreach (var r in rewardsOfOneType)
						{
							if (r.IsExactBuildYourIslandSkin())
								results.Add(r);
							else
								nonExactCount++;
						}
						if (nonExactCount > 0)
							results.Add(new(rewardsOfOneType.Key, nonExactCount));
						break;
					// Leaving certain types as is (for visual identification of bonus types)
					case ChestBonusType.BuildYourIslandMonumentStatueSkin:
					case ChestBonusType.BuildYourIslandUpgrade:
					case ChestBonusType.BuildYourIslandEffect:
					case ChestBonusType.AvatarElement:
						results.AddRange(rewardsOfOneType);
						break;
					default:
						// For the rest just add them up
						results.Add(new(rewardsOfOneType.Key, rewardsOfOneType.Sum(r => r.Amount)));
						break;
				}
			}
			return results;
		}

		/// <summary>
		/// Only stage 0's premium rewards are checked, and only while the pass is active by
		/// progress and premium.
		/// </summary>
		public bool IsAvatarElementAvailable(AvatarElementData data)
		{
			if (!IsActiveByProgress())
				return false;
			if (IsPremium())
				return GetStage(0).PremiumBranch.Rewards.ContainsAvatar(data);
			return false;
		}
		
		public bool IsActiveByProgress()
		{
			if (!IsEnabled())
			{
				return false;
			}

			if (!Progress.IsActivated)
			{
				return false;
			}

			return UnlockRange.IsEffective(TimeServer.GetTime());
		}

		public override bool IsActive()
		{
			return IsActiveByProgress() && IsAssetsAvailable();
		}

		public override bool IsAssetsAvailable()
		{
			return DLCBundles.TravelPass.IsAttached();
		}

		/// <summary>
		/// Simulates spending the current points over the remaining thresholds without changing
		/// progress. With thresholds 10 and then 15 on the last stage, 30 points leave 20 then 5,
		/// reaching the last stage, so true; 20 points leave 10, short of 15, so false.
		/// </summary>
		public override bool IsCompleted()
		{
			if (!IsActiveByProgress())
			{
				return false;
			}

			var stage = GetCurrentStage();
			
			if(stage.IsCompleted())
				return true;

			int passPoints = PassPoints;

			while (passPoints >= stage.Threshold)
			{
				passPoints = passPoints - stage.Threshold;
				if (stage.IsLast())
					return true;
				stage = GetStage(stage.Index + 1);
			}

			return false;
		}

		public override bool IsEnabled()
		{
			return Config.Enabled;
		}

		/// <summary>
		/// Only the tier and city matter here; the level numbers are ignored.
		/// </summary>
		public override bool NeedToShowExitConfirmation(City city, int level = -1, int subLevel = -1, int tier = -1, bool turnMade = true)
		{
			return turnMade && IsAvailableOnLevel(tier, city);
		}

		public override void PopulateEventData(Analytics.StatisticsSchema.Data.EventData.Event data)
		{
			var tpData = data.travel_pass = new Analytics.StatisticsSchema.Data.EventData.Event.Travel_pass();
			var stage = GetCurrentStage();
			// A completed current stage, which happens only after the last one, is reported as one
			// past its index.
			tpData.travel_pass_step = stage.IsCompleted() ? stage.Index + 1 : stage.Index;
			tpData.pass_points = PassPoints;
			tpData.pass_id = Progress.UniqueId;
			tpData.start_time = Config.UnlockRange.Begin.ToString("yyyy-MM-dd");
			tpData.end_time = Config.UnlockRange.End.ToString("yyyy-MM-dd");
		}

		public override bool ShouldBeInEventStats()
		{
			return IsActiveByProgress();
		}

		protected override void Disable()
		{ }

		protected override void FillDebugOverlay(Action<string> writeLine)
		{
			writeLine($"IsEnabled: {IsEnabled()}");
			writeLine($"IsActive: {IsActive()}");
			writeLine($"Time left: {GetTimeLeft()}");
		}

		protected override string GetEventPath()
		{
			return "TravelPass";
		}

		protected override void UndoDisabling()
		{ }

		/// <summary>
		/// Already premium passes are rejected with a recorded exception and false. Otherwise the
		/// level is set, and extra lives are added when configured, before stage 0 is forced
		/// complete.
		/// </summary>
		public bool Purchased(PassLevel level)
		{
			if (IsPremium())
			{
#pragma warning disable CS0618 // Type or member is obsolete
				Crashlytics.RecordException(new TravelPassModelException("Travel pass purchased in already premium state"));
#pragma warning restore CS0618 // Type or member is obsolete
				return false;
			}

			Progress.PassLevel = level;
			if (Config.ExtraLives > 0)
			{
				ShouldShowLivesAttractionAnimation = true;
				The.Progress.AddLives(Config.ExtraLives);
			}

			// Buying the pass forces stage 0 complete even without points; its threshold is
			// deducted, which can push PassPoints negative.
			var firstStage = GetStage(0);
			if (!firstStage.IsCompleted())
			{
				PassPoints -= firstStage.Threshold;
				Progress.StageIndex++;
			}
			// Once the ending is pending, stage 0's premium branch and the elite rewards are not
			// granted here; Deactivate later collects that branch minus avatar elements and extra
			// lives.
			if (Progress.EndingPending == false)
			{
				// ClaimBranch throws if the branch cannot be claimed, e.g. when it was claimed
				// before.
				ClaimBranch(firstStage.PremiumBranch);
				if(level == PassLevel.Elite)
				{
					var elitePassRewards = GetElitePassRewards(withPremium: false);
					Toolbox.Apply(elitePassRewards, null);
					DataTracking.FireEventCollectChestBonus(elitePassRewards, "tp_elite_rewards");
				}
			}

			if (IsPurchasingFromEoLScreen)
			{
				var eolReward = Config.EndOfMovesReward.TryGenerateBonus();
				eolReward.Apply(The.Progress);
				DataTracking.FireEventCollectChestBonus(eolReward, "tp_eol_reward");
			}

			The.ApplicationData.SaveOnNextFrame();
			return true;
		}

		public bool IsAvailableOnLevel(int normalLevelTier, City city)
		{
			// Points are offered only on tiers below 3, outside streak event cities, and while the
			// pass is active and not yet completed.
			return IsActive() &&  !IsCompleted() && normalLevelTier < 3 && !city.IsStreakEventCity();
		}

		/// <summary>
		/// A win always gives exactly one point, overwriting the count in rewards; adding it
		/// through PassPoints may raise EventCompletedPending. Wins in the EoCTournament and
		/// GummyOlympics cities are not added to the badge counter.
		/// </summary>
		public void OnLevelCompleted(Rewards rewards, bool won, int normalLevelTier, City city)
		{
			if (won && IsAvailableOnLevel(normalLevelTier, city))
			{
				rewards.TravelPassItemsCount = 1;
				PassPoints += rewards.TravelPassItemsCount;
				switch (city)
				{
					case City.EoCTournament:
					case City.GummyOlympics:
						break; 
					default:
						SubstractedItemsFromBadge += rewards.TravelPassItemsCount;
						break;
				}
			}
		}

		public ISprite GetPassPointIconSprite()
		{
			return new SerializableSprite(GetFolderPath() + "/PassPoint");
		}

		public Widget GetClaimRewardsIcon(Rewards rewards)
		{
			var icon = Node.Load<Widget>(GetFolderPath() + "/ClaimRewardsBadge");
			icon.RunAnimation("Def");
			return icon;
		}

		public bool ShouldShowIcon(Rewards rewards, City city)
		{
			return rewards.TravelPassItemsCount > 0;
		}

		public Widget GetStartLevelInfoIcon(StartLevelDialogData data)
		{
			return Node.Load<Widget>(GetFolderPath() + "/StartLevelBadge");
		}

		public bool IsActiveOnStartLevelDialog(StartLevelDialogData data)
		{
			return IsAvailableOnLevel(data.NormalLevelTier, data.City);
		}

		public GameScreenIcon GetGameScreenEventIcon()
		{
			return new GameScreenIcon(this);
		}

		public override void AddCheatSection(Menu menu)
		{
			AddCheats(menu.Section("TravelPass"));
		}

		/// <summary>
		/// The badge reset is chained onto the caller's callback, so every cheat that invokes it
		/// also resets the badge.
		/// </summary>
		public void AddCheats(Section section, Action callback = null)
		{
			callback += () =>
				{
					Badge.CheatTryResetBadge();
				};

			section
				.CheckBox("Enabled", () => IsEnabled(), () =>
					{
						Config.Enabled = !Config.Enabled;
					});
			section
				.Item("Activate", () =>
					{
						// Loads the cheat config synchronously, enables it with a one-day window
						// from now, then reruns Init followed by the callback.
						using var stream = AssetBundle.Current.OpenFile("Testing/CheatConfigs/TravelPassConfig.txt", FileMode.Open);
						var config = stream.ReadLinesAsync().Result;
						ConfigLoader.LoadLines(The.Config, [("TravelPass", config)], string.Empty, The.Progress);
						Config.Enabled = true;
						Config.UnlockRange = new UnlockRange
						{
							Begin = TimeServer.GetTime(),
							End = TimeServer.GetTime() + TimeSpan.FromDays(1),
						};
						InitAndCallback();
					}, () => AssetBundle.Current.FileExists("Testing/CheatConfigs/TravelPassConfig.txt"));

			section.Item("Reset progress", () =>
				{
					Progress = new Progress();
					InitAndCallback();
				});
			section.Item("Reset tutorials", () =>
				{
					foreach (var v in Toolbox.GetEnumValues<TutorialType>().Where(v => v.ToString().StartsWith("TravelPass")))
						v.Reset();
					callback?.Invoke();
				});

			section.Item("Add points", () =>
				{
					// Clamped at zero once the current threshold is already met.
					int remain = Math.Max(GetCurrentStage().Threshold - PassPoints, 0);
					new TextInputDialog($"Add points (remain for stage complete: {remain})").Closed += (text) =>
					{
						if (int.TryParse(text, out int result))
						{
							PassPoints += result;
							callback?.Invoke();
						}
					};
				});

			section.Item("Activate premium",
				() =>
					{
						Purchased(PassLevel.Premium);
						callback?.Invoke();
					},
				() => !IsPremium());

			section.Item("Set stage",
				() =>
					{
						new TextInputDialog("Set stage").Closed += (text) =>
						{
							if (int.TryParse(text, out int stageIndex) && stageIndex >= 0)
							{
								// Clamping to the stage count allows the all-completed state.
								// Points are reset through the setter, which raises no pending
								// flag on a decrease.
								stageIndex = Math.Min(stageIndex, Progress.StageProgresses.Count);
								Progress.StageIndex = stageIndex;
								PassPoints = 0;
								Progress.LastVisiblePoints = 0;
								if (cheatClaimWhenSetStage)
								{
									// When the new index is below the stage count, Take also
									// includes the new current stage, whose branches stay
									// unclaimed because it is not completed.
									foreach (var s in GetStages().Take(stageIndex + 1))
									{
										TryClaimBranch(s.FreeBranch);
										if (IsPremium())
											TryClaimBranch(s.PremiumBranch);
									}
								}
								callback?.Invoke();
							}
						};
					});

			section.CheckBox("Set stage autoclaim",
				() => cheatClaimWhenSetStage,
				() => cheatClaimWhenSetStage = !cheatClaimWhenSetStage);

			section.Item("Show CollectYourRewardsDialog", () =>
			{
				new CollectYourRewardsDialog(this, GetCurrentStage(), null);
			});
			section.Item("Show UnclaimedRewardsDialog", () =>
			{
				// Mirrors Deactivate's collection, but without dropping anything from stage 0's
				// premium branch.
				var rewards = GetStages().Where(s => s.IsCompleted()).Reverse().SelectMany(s =>
				{
					IEnumerable<ChestBonus> c = Enumerable.Empty<ChestBonus>();
					if (!s.PremiumBranch.IsClaimed && IsPremium())
						c = c.Concat(s.PremiumBranch.Rewards);
					if (!s.FreeBranch.IsClaimed)
						c = c.Concat(s.FreeBranch.Rewards);
					return c;
				});
				new UnclaimedRewardsDialog(this, CombineRewards(rewards));
			});

			section.Item("Show ClaimSafeDialog", () =>
			{
				var prev = Dialog.Top as IMapInternals;
				prev?.HideUI();
				var d = new ClaimSafeDialog(this, 500);
				d.Closed += () => prev?.ShowUI();
			});
			section.Item("Show LastChanceDialog", () =>
			{
				new LastChanceDialog(this, null);
			});

			void InitAndCallback()
			{
				// Init runs as a world task, and the callback only after it finishes.
				The.World.Tasks.Add(Init().ContinueWith(callback));
			}
		}
	}
}
