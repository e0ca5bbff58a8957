/*
 * Tracks the player's share in a shared goal whose total is kept on a server. Won levels add
 * points locally, later commits send them to the server, and the server total decides which of
 * four reward stages have been reached. Init first aligns the saved CommunityGoalProgress with the
 * active config. Then, if the goal is active, it commits uncommitted points and fetches the total,
 * in that order. A fetch moves rewards for newly crossed stages into PendingRewards, and the
 * dialogs animate the bar from the last seen total, apply those rewards, clear their slots and
 * save application data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Lime;

namespace Match.CommunityGoal
{
	public static class CommunityGoal
	{
		/// <summary>
		/// Settings for one goal: four stage reward lists, one per quarter of the target, and
		/// UpdateInterval, the minimum number of seconds between server fetches.
		/// </summary>
		private interface ICommunityGoalConfig
		{
			bool Enabled { get; }
			string GoalName { get; }
			int Goal { get; }
			UnlockRange UnlockRange { get; }
			int MinLevelsCompleted { get; }
			List<ChestBonusConfig> Stage1Reward { get; }
			List<ChestBonusConfig> Stage2Reward { get; }
			List<ChestBonusConfig> Stage3Reward { get; }
			List<ChestBonusConfig> Stage4Reward { get; }

			int UpdateInterval { get; }
		}

		/// <summary>
		/// Reads each setting from The.Config on every access, so a config change shows on the next
		/// read; any nonzero flag counts as enabled.
		/// </summary>
		private class DefaultConfig : ICommunityGoalConfig
		{
			public static readonly DefaultConfig Instance = new DefaultConfig();

			public bool Enabled { get { return The.Config.CommunityGoalEnabled != 0; } }
			public string GoalName { get { return The.Config.CommunityGoalName; } }
			public int Goal { get { return The.Config.CommunityGoalTarget; } }
			public UnlockRange UnlockRange { get { return The.Config.CommunityGoalUnlockRange; } }
			public int MinLevelsCompleted { get { return The.Config.CommunityGoalMinLevelsCompleted; } }
			public List<ChestBonusConfig> Stage1Reward { get { return The.Config.CommunityGoalStage1Reward; } }
			public List<ChestBonusConfig> Stage2Reward { get { return The.Config.CommunityGoalStage2Reward; } }
			public List<ChestBonusConfig> Stage3Reward { get { return The.Config.CommunityGoalStage3Reward; } }
			public List<ChestBonusConfig> Stage4Reward { get { return The.Config.CommunityGoalStage4Reward; } }

			public int UpdateInterval { get { return The.Config.CommunityGoalUpdateProgressInterval; } }
		}

		/// <summary>
		/// Fixed test goal: its target is the server total at first successful fetch plus 10000 (a
		/// server total of 2500 gives 12500), and its window spans one day either side of creation
		/// time.
		/// </summary>
		private class TestConfig : ICommunityGoalConfig
		{
			public static readonly TestConfig Instance = new TestConfig();

			/// <summary>
			/// Stays 0 until a fetch succeeds, so Goal returns 0 until then.
			/// </summary>
			private int initializedGoal = 0;
			/// <summary>
			/// Set while a fetch is running and kept after success; cleared only on failure so the
			/// next Goal read starts another fetch.
			/// </summary>
			private bool initializing = false;

			/// <summary>
			/// Both the check-and-set and the continuation's write run under a lock on the
			/// instance, so at most one fetch is started and its result is written once.
			/// </summary>
			private void InitializeGoal()
			{
				lock (this)
				{
					if (initializing)
					{
						return;
					}
					initializing = true;

					CommunityGoalApi.GetCommunityGoalProgress(GoalName).ContinueWith(t =>
					{
						lock (this)
						{
							if (t.Status == TaskStatus.RanToCompletion && t.Result.Exception == null && t.Result.Status == GameHttpClient.Status.Success)
							{
								initializedGoal = t.Result.Value + 10000;
							}
							else
							{
								initializing = false;
							}
						}
					});
				}
			}

			/// <summary>
			/// Field initializers run before the constructor body, so this time is fixed before the
			/// first fetch starts and the window never moves afterwards.
			/// </summary>
			private DateTime initializedTime = TimeServer.GetTime();

			public TestConfig()
			{
				InitializeGoal();
			}

			public bool Enabled { get { return true; } }
			public string GoalName { get { return "SGF_Test"; } }

			public int Goal
			{
				get
				{
					InitializeGoal();
					return initializedGoal;
				}
			}

			/// <summary>
			/// A new range object is built on each read, but always from the same creation time.
			/// </summary>
			public UnlockRange UnlockRange
			{
				get
				{
					return new UnlockRange
					{
						Begin = initializedTime.AddDays(-1),
						End = initializedTime.AddDays(1)
					};
				}
			}

			public int MinLevelsCompleted { get { return 0; } }

			/// <summary>
			/// Stage n rewards exactly n shovels, since minimum and maximum are equal in each of
			/// the four lists.
			/// </summary>
			public List<ChestBonusConfig> Stage1Reward
			{
				get
				{
					return new List<ChestBonusConfig>
					{
						new ChestBonusConfig
						{
							MaxAmount = 1,
							MinAmount = 1,
							Type = ChestBonusType.Shovel
						}
					};
				}
			}

			public List<ChestBonusConfig> Stage2Reward
			{
				get
				{
					return new List<ChestBonusConfig>
					{
						new ChestBonusConfig
						{
							MaxAmount = 2,
							MinAmount = 2,
							Type = ChestBonusType.Shovel
						}
					};
				}
			}

			public List<ChestBonusConfig> Stage3Reward
			{
				get
				{
					return new List<ChestBonusConfig>
					{
						new ChestBonusConfig
						{
							MaxAmount = 3,
							MinAmount = 3,
							Type = ChestBonusType.Shovel
						}
					};
				}
			}

			public List<ChestBonusConfig> Stage4Reward
			{
				get
				{
					return new List<ChestBonusConfig>
					{
						new ChestBonusConfig
						{
							MaxAmount = 4,
							MinAmount = 4,
							Type = ChestBonusType.Shovel
						}
					};
				}
			}

			public int UpdateInterval { get { return 300; } }
		}

		public static class Assets
		{
			public static string FlyItem { get { return "Shell/Ui/CommunityGoal/FlyItem"; } }
		}

		/// <summary>
		/// Source of every goal setting read in this class.
		/// </summary>
		private static ICommunityGoalConfig config = DefaultConfig.Instance;

		/// <summary>
		/// Coroutine that ends at once when disabled. InitProgress runs first so the checks below
		/// see progress that matches the config; commit runs before fetch so the fetched total can
		/// include the points just sent.
		/// </summary>
		public static IEnumerator<object> Init()
		{
			var progress = The.Progress;
			if (!config.Enabled)
				yield break;

			InitProgress(progress);

			if (IsActiveInGameProgress(progress.CommunityGoalProgress))
			{
				yield return CommitContribution(progress.CommunityGoalProgress);
				yield return FetchTotalContribution(progress.CommunityGoalProgress);
			}
		}

		/// <summary>
		/// Looks only at the time window, inclusive at both ends; unlike IsActiveInGameProgress,
		/// uncommitted points or unclaimed rewards do not make this true.
		/// </summary>
		public static bool LevelWinWillRewardWithContributionPoints(CommunityGoalProgress progress)
		{
			if (!config.Enabled || progress == null)
			{
				return false;
			}

			var time = TimeServer.GetTime();
			return progress.UnlockRange.IsEffectiveInclusive(time);
		}

		/// <summary>
		/// Points are only added to the local counter here; CommitContribution sends them later. A
		/// disabled config or null progress drops them.
		/// </summary>
		public static void ContributeByLevelCompletion(CommunityGoalProgress progress, int contributionPoints)
		{
			if (!config.Enabled || progress == null)
			{
				return;
			}

			progress.NotYetCommitedContribution += contributionPoints;
		}

		public static bool IsSamSkinAvailable()
		{
			return IsActiveInGameProgress(The.Progress.CommunityGoalProgress);
		}

		public static bool ShouldShowCommunityGoalAtClaimRewardDialog()
		{
			return IsActiveInGameProgress(The.Progress.CommunityGoalProgress) && !IsCompleted();
		}

		/// <summary>
		/// Stage 4 means the total has reached or passed the target.
		/// </summary>
		public static bool IsCompleted()
		{
			var progress = The.Progress.CommunityGoalProgress;
			return IsActiveInGameProgress(The.Progress.CommunityGoalProgress) && GetStage(progress) == 4;
		}

		public static bool IsNeedToShowExitConfirmation()
		{
			return IsActiveInGameProgress(The.Progress.CommunityGoalProgress) && !IsCompleted();
		}

		/// <summary>
		/// Handles three cases. A progress with the config's goal name gets its target, window and
		/// reward lists refreshed, with counters and pending rewards kept. A progress for another
		/// goal is kept while it has points or rewards to settle, and otherwise dropped. With none
		/// left, a new one is created if IsAvailableInConfig allows.
		/// </summary>
		static void InitProgress(GameProgress progress)
		{
			if (!config.Enabled)
			{
				return;
			}

			var communityGoalProgress = progress.CommunityGoalProgress;
			if (communityGoalProgress != null)
			{
				if (communityGoalProgress.GoalName == config.GoalName)
				{
					communityGoalProgress.Goal = config.Goal;
					communityGoalProgress.UnlockRange = config.UnlockRange;
					// Reward lists are regenerated from the config on every call through
					// TryGenerateBonus.
					communityGoalProgress.Rewards = RewardList.Create(
						new List<ChestBonusConfig>[]{
							config.Stage1Reward,
							config.Stage2Reward,
							config.Stage3Reward,
							config.Stage4Reward }
						.Select(c => c.Select(b => b.TryGenerateBonus(false)).ToList()));
					return;
				}
				// A progress left over from another goal is kept only while it still has rewards
				// to hand out or uncommitted points. Otherwise it is dropped and may be
				// replaced by the current goal below.
				if (communityGoalProgress.NotYetCommitedContribution == 0 && !HasPendingRewards(communityGoalProgress))
				{
					communityGoalProgress = null;
				}
			}

			if (communityGoalProgress == null && IsAvailableInConfig(progress))
			{
				var rewards = RewardList.Create(new List<ChestBonusConfig>[]
					{
						config.Stage1Reward,
						config.Stage2Reward,
						config.Stage3Reward,
						config.Stage4Reward
					}.Select(c => c.Select(b => b.TryGenerateBonus(false)).ToList()));

				// PendingRewards gets four null slots, one per stage reward. StageContributions
				// gets five entries, indexed by stage 0 to 4, because GetStage returns 4 once the
				// target is reached.
				communityGoalProgress = new CommunityGoalProgress
				{
					GoalName = config.GoalName,
					Goal = config.Goal,
					UnlockRange = config.UnlockRange,
					PendingRewards = RewardList.Create(
						new List<List<ChestBonus>> { null, null, null, null }),
					TotalContribution = 0,
					NotYetCommitedContribution = 0,
					ProcessingContribution = 0,
					StageContributions = new List<int> { 0, 0, 0, 0, 0 },
					Rewards = rewards,
				};
				// Stored on GameProgress, so it is saved with the rest of the player's progress.
				progress.CommunityGoalProgress = communityGoalProgress;
			}
		}

		/// <summary>
		/// A null list, null slots and empty lists all count as no reward.
		/// </summary>
		static bool HasPendingRewards(CommunityGoalProgress progress)
		{
			return progress.PendingRewards != null && progress
				.PendingRewards
				.Any(r => r != null && r.Value?.Any() == true);
		}

		/// <summary>
		/// Negative once the window has ended.
		/// </summary>
		static TimeSpan GetTimeLeft(CommunityGoalProgress progress)
		{
			return progress.UnlockRange.End - TimeServer.GetTime();
		}

		/// <summary>
		/// Stage index 0 to 3 selects the Stage1 to Stage4 reward list.
		/// </summary>
		static RewardList GetRewardForStage(CommunityGoalProgress progress, int stage)
		{
			return progress.Rewards[stage];
		}

		/// <summary>
		/// Capped at 1 so overshooting reads as complete: 300 of 1000 gives 0.3, and 1200 of 1000
		/// gives 1.
		/// </summary>
		static float GetCompleteness(int totalProgress, int goal)
		{
			return Mathf.Min((float)totalProgress / goal, 1f);
		}

		/// <summary>
		/// Truncates, so 0.999 gives 99 and 100 appears only once the target is reached.
		/// </summary>
		static int GetPercentage(int totalProgress, int goal)
		{
			return (int)(GetCompleteness(totalProgress, goal) * 100f);
		}

		static int GetPercentage(CommunityGoalProgress progress)
		{
			return GetPercentage(progress.TotalContribution, progress.Goal);
		}

		static int GetStage(int totalProgress, int goal)
		{
			return GetStage(GetCompleteness(totalProgress, goal));
		}

		static int GetStage(CommunityGoalProgress progress)
		{
			return GetStage(progress.TotalContribution, progress.Goal);
		}

		/// <summary>
		/// Boundaries belong to the higher stage: 0.25 gives 1, 0.74 gives 2, and 1.0 gives 4.
		/// </summary>
		static int GetStage(float completeness)
		{
			if (completeness < 0.25)
			{
				return 0;
			}

			if (completeness < 0.5)
			{
				return 1;
			}

			if (completeness < 0.75)
			{
				return 2;
			}

			if (completeness < 1)
			{
				return 3;
			}

			return 4;
		}

		/// <summary>
		/// Needs the config enabled, a progress and the skins bundle installed. Uncommitted points
		/// or unclaimed rewards keep the goal active after its window has ended, so they can still
		/// be settled.
		/// </summary>
		static bool IsActiveInGameProgress(CommunityGoalProgress progress)
		{
			if (!config.Enabled || progress == null || !DLCBundles.Skins.Installed)
			{
				return false;
			}

			if (progress.NotYetCommitedContribution != 0 || HasPendingRewards(progress))
			{
				return true;
			}

			var time = TimeServer.GetTime();
			return progress.UnlockRange.IsEffectiveInclusive(time);
		}


		/// <summary>
		/// A new goal needs a non-blank name, an open window and at least MinLevelsCompleted
		/// completed levels.
		/// </summary>
		static bool IsAvailableInConfig(GameProgress progress)
		{
			if (!config.Enabled)
			{
				return false;
			}

			var time = TimeServer.GetTime();
			return !config.GoalName.IsNullOrWhiteSpace()
				&& config.UnlockRange.IsEffectiveInclusive(time)
				&& progress.CalcTotalLevelsCompletedInFlow() >= config.MinLevelsCompleted;
		}


		static IEnumerator<object> CommitContribution()
		{
			yield return CommitContribution(The.Progress.CommunityGoalProgress);
		}

		/// <summary>
		/// Sends only points not already in flight. With 30 uncommitted and 10 being sent by an
		/// earlier run, this sends 20 and raises ProcessingContribution to 30. It makes up to 10
		/// attempts, yielding 10 between them; if all fail, the points stay uncommitted for a later
		/// run.
		/// </summary>
		static IEnumerator<object> CommitContribution(CommunityGoalProgress progress)
		{
			if (!config.Enabled)
			{
				Logger.Write($"[CommunityGoal.CommitContribution] aborted due to not enabled in config");
				yield break;
			}

			int contribution = progress.NotYetCommitedContribution - progress.ProcessingContribution;
			if (contribution == 0)
			{
				Logger.Write($"[CommunityGoal.CommitContribution] trying to contribute zero");
				yield break;
			}

			progress.ProcessingContribution += contribution;
			try
			{
				for (int attempt = 0; attempt < 10; attempt++)
				{
					var task = CommunityGoalApi.CommitContribution(progress.GoalName, contribution);
					yield return task.YieldUntilIsCompleted();
					if (task.IsCanceled)
					{
						Logger.Error("[CommunityGoal.CommitContribution]: task isCanceled - THIS SHOULD NEVER BE CALLED");
						if (Toolbox.CheatsEnabled())
							new AlertDialog("commit contribution task canceled, THIS SHOULD NEVER BE SHOWN! call programmer!");
					}
					else if (task.IsFaulted)
					{
						Logger.Error("[CommunityGoal.CommitContribution]: task IsFaulted - THIS SHOULD NEVER BE CALLED");
						if (Toolbox.CheatsEnabled())
							new AlertDialog("commit contribution task failed, THIS SHOULD NEVER BE SHOWN! call programmer!");
					}
					else
					{
						var result = task.Result;
						if (result.Status == GameHttpClient.Status.Success)
						{
							progress.NotYetCommitedContribution -= contribution;

							// Credits the points to the stage of the last fetched total, not a
							// fresh one.
							var currentStage = GetStage(progress.TotalContribution, progress.Goal);

							progress.StageContributions[currentStage] += contribution;

							// Saved right after the counters change, so a restart does not send
							// the same points again.
							The.ApplicationData.Save();

							Logger.Write("[CommunityGoal.CommitContribution]: success");
							break;
						}
						Logger.Write($"[CommunityGoal.CommitContribution]: failed {result.Status} {result.Exception}");
					}

					yield return 10;
				}
			}
			finally
			{
				// Runs on success, failure or disposal of the coroutine, so the in-flight amount
				// never stays reserved.
				progress.ProcessingContribution -= contribution;
			}
		}

		static IEnumerator<object> FetchTotalContribution()
		{
			yield return FetchTotalContribution(The.Progress.CommunityGoalProgress);
		}

		/// <summary>
		/// Positive while still inside the interval: with a 300-second interval and 120 seconds
		/// since the last update, this gives 180.
		/// </summary>
		static double GetSecondsLeftToNextUpdate(CommunityGoalProgress progress)
		{
			var currentTime = TimeServer.GetTime();

			return (TimeSpan.FromSeconds(config.UpdateInterval) - (currentTime - progress.LastUpdateTime)).TotalSeconds;
		}

		/// <summary>
		/// Skips the request while inside the update interval. On success it replaces the total
		/// and, for each stage crossed, copies that stage's rewards into PendingRewards.
		/// LastUpdateTime is set only on success, so a failed fetch is retried on the next call.
		/// </summary>
		static IEnumerator<object> FetchTotalContribution(CommunityGoalProgress progress)
		{
			if (!config.Enabled)
			{
				Logger.Write($"[CommunityGoal.FetchTotalContribution] aborted due to not enabled in config");
				yield break;
			}

			var secondsLeft = GetSecondsLeftToNextUpdate(progress);
			if (secondsLeft > 0)
			{
				// don't update too often
				yield break;
			}

			var task = CommunityGoalApi.GetCommunityGoalProgress(progress.GoalName);
			yield return task.YieldUntilIsCompleted();
			if (task.IsCanceled)
			{
				Logger.Error("[CommunityGoal.FetchTotalProgress]: task isCanceled - THIS SHOULD NEVER BE CALLED");
				if (Toolbox.CheatsEnabled())
					new AlertDialog("FetchTotalProgress task canceled, THIS SHOULD NEVER BE SHOWN! call programmer!");
			}
			else if (task.IsFaulted)
			{
				Logger.Error("[CommunityGoal.FetchTotalProgress]: task IsFaulted - THIS SHOULD NEVER BE CALLED");
				if (Toolbox.CheatsEnabled())
					new AlertDialog("FetchTotalProgress task failed, THIS SHOULD NEVER BE SHOWN! call programmer!");
			}
			else
			{
				var result = task.Result;
				if (result.Status == GameHttpClient.Status.Success)
				{
					var oldProgress = progress.TotalContribution;
					progress.TotalContribution = result.Value;

					var oldStage = GetStage(oldProgress, progress.Goal);
					var newStage = GetStage(progress.TotalContribution, progress.Goal);
					if (oldStage != newStage)
					{
						Logger.Write($"[CommunityGoal]: Stage changed from {oldStage} to {newStage}");

						// Rewards are granted only if this player has credited points to some
						// stage.
						var totalProgress = GetFirstTimeContributionStage(progress);
						// do not grant rewards for old stages
						if (totalProgress >= 0)
						{
							// With a target of 1000 and the total moving from 200 to 600, stages
							// go from 0 to 2 and slots 0 and 1 are filled. If the total fell, the
							// loop does not run.
							for (int stage = oldStage; stage < newStage; stage++)
							{
								var reward = GetRewardForStage(progress, stage);
								progress.PendingRewards[stage] = reward;
							}
						}
					}

					progress.LastUpdateTime = TimeServer.GetTime();

					The.ApplicationData.Save();

					Logger.Write("[CommunityGoal.FetchTotalProgress]: success");
				}
				else
				{
					Logger.Write($"[CommunityGoal.FetchTotalProgress]: failed {result.Status} {result.Exception}");
				}
			}
		}

		/// <summary>
		/// Index of the first stage with nonzero points, or -1 when none has points or the list is
		/// null.
		/// </summary>
		static int GetFirstTimeContributionStage(CommunityGoalProgress progress)
		{
			return progress.StageContributions?.FindIndex(c => c != 0) ?? -1;
		}

		/// <summary>
		/// Every entry except the enable toggle does nothing without a progress. The toggle's label
		/// is fixed when the menu is built.
		/// </summary>
		public static RainbowDash.Section AddCheatSection(RainbowDash.Menu menu)
		{
			var section = menu.Section("CommunityGoal");
			section.Item("Commit contribution", () =>
			{
				if (The.Progress.CommunityGoalProgress == null)
					return;
				The.World.Tasks.Add(CommitContribution());
			});
			section.Item("Fetch progress", () =>
			{
				if (The.Progress.CommunityGoalProgress == null)
					return;
				The.World.Tasks.Add(FetchTotalContribution());
			});
			section.Item("Add local contribution", () =>
			{
				if (The.Progress.CommunityGoalProgress == null)
					return;
				var input = new TextInputDialog("Contributon", new Regex(@"\d+"));
				input.Closed += contribution =>
				{
					// The dialog's input is limited by the digit pattern and parsed with
					// int.Parse.
					The.Progress.CommunityGoalProgress.NotYetCommitedContribution += int.Parse(contribution);
				};
			});
			section.Item("Add remote contribution", () =>
			{
				if (The.Progress.CommunityGoalProgress == null)
					return;
				var input = new TextInputDialog("Contributon", new Regex(@"\d+"));
				input.Closed += async contribution =>
				{
					// Sends straight to the server under the config's goal name, leaving local
					// counters untouched.
					await CommunityGoalApi.CommitContribution(config.GoalName, int.Parse(contribution));
				};
			});
			section.Item("Show dialog", () =>
			{
				if (The.Progress.CommunityGoalProgress == null)
					return;
				ShowDialog();
			});
			section.Item("Reset seen contribution", () =>
			{
				if (The.Progress.CommunityGoalProgress == null)
					return;
				The.Progress.CommunityGoalProgress.LastSeenTotalContribution = 0;
			});
			// Makes every stage reward pending again and resets the seen total, so the dialog
			// replays the bar from zero.
			section.Item("Enable(show again) rewards", () =>
			{
				var progress = The.Progress.CommunityGoalProgress;
				if (progress == null)
					return;

				progress.LastSeenTotalContribution = 0;
				for (int i = 0; i < progress.PendingRewards.Count; i++)
				{
					progress.PendingRewards[i] = progress.Rewards[i];
				}
			});
			var enabled = The.Config.CommunityGoalEnabled != 0;
			section.Item($"{(enabled ? "Disable" : "Enable")} Community Goal",
				() => The.Config.CommunityGoalEnabled = The.Config.CommunityGoalEnabled != 0 ? 0 : 1);
			return section;
		}

		/// <summary>
		/// Writes one status line per value; the per-goal values are written only when a progress
		/// exists.
		/// </summary>
		public static void WriteDebugOverlay(Action<string> writeLine)
		{
			var progress = The.Progress.CommunityGoalProgress;
			writeLine($"IsActiveInGameProgress :{IsActiveInGameProgress(progress)}");
			writeLine($"IsAvailableInConfig: {IsAvailableInConfig(The.Progress)}");
			if (progress != null)
			{
				writeLine($"UnlockRange: {progress.UnlockRange}");
				writeLine($"GoalName: {progress.GoalName}");
				writeLine($"Goal {progress.Goal}");
				writeLine($"TotalContribution {progress.TotalContribution}");
				writeLine($"PlayerContribution: {progress.PlayerContribution}");
				writeLine($"StageContributions: {string.Join(",", progress.StageContributions)}");
				writeLine($"NotYetCommitedContribution: {progress.NotYetCommitedContribution}");
				writeLine($"ProcessingContribution: {progress.ProcessingContribution}");
				writeLine($"PendingRewards: {progress.PendingRewards?.Count(r => r?.Value?.Any() == true)}");
				writeLine($"LastUpdate: {progress.LastUpdateTime}");
				writeLine($"TimeToNextUpate: {Toolbox.GetFormattedTime(TimeSpan.FromSeconds(GetSecondsLeftToNextUpdate(progress)))}");
			}
		}

		static Dialog ShowDialog()
		{
			return new CommunityGoalDialog(The.Progress.CommunityGoalProgress);
		}

		/// <summary>
		/// The badge is visible while the goal is active; Shown makes ShouldShow and ShouldHide
		/// fire once per change. Update refreshes the countdown and percentage every frame.
		/// </summary>
		public class Badge : Match.Badge
		{
			private Widget timerText;
			private Widget progressText;

			public Badge()
			{
				Root = Node.CreateFromAssetBundle<Widget>("Shell/UiScenes/CommunityGoalBadge");
				Root.MinMaxSize = Root.Size;
				InitOnce = false;
				Root.Visible = false;
				timerText = Root["Timer"];
				progressText = Root["Progress"];

				onClick = () =>
				{
					ShowDialog();
				};
				Root["BtnEvent"].Clicked = onClick;
			}

			public override bool ShouldHide()
			{
				if (!config.Enabled)
				{
					return true;
				}
				return !IsActiveInGameProgress(The.Progress.CommunityGoalProgress) && Shown;
			}

			public override bool ShouldShow()
			{
				if (!config.Enabled)
				{
					return false;
				}
				return IsActiveInGameProgress(The.Progress.CommunityGoalProgress) && !Shown;
			}

			public override void Update(float delta)
			{
				var timeLeft = GetTimeLeft(The.Progress.CommunityGoalProgress);
				timerText.Text = Toolbox.GetFormattedTime(timeLeft);
				progressText.Text = $"{GetPercentage(The.Progress.CommunityGoalProgress)}%";
			}
		}

		/// <summary>
		/// Animates the bar from the last seen total to the current total and pays out pending
		/// rewards as stages are crossed.
		/// </summary>
		private class CommunityGoalDialog : Dialog
		{
			readonly Widget timerText;
			readonly CommunityGoalProgress progress;

			public CommunityGoalDialog(CommunityGoalProgress progress) : base("Shell/CommunityGoalDialog", "Show", Layer.Dialog, true, City.Sydney)
			{
				this.progress = progress;
				timerText = Root["TimeLeftToGet"];
				Root["BtnCancel"].Clicked += Exit;
				Root["BtnOk"].Clicked += Exit;
				Root["LinkButton"].Clicked += OpenLink;

				Toolbox.ApplyCommunityGoalDecoration(Root);

				MatchUnderlineWithText(Root["LinkText"] as SimpleText, Root["UnderLine"]);

				InitProgressBar();
				Root.Updating += Update;
			}

			private void OpenLink()
			{
				var url = "http://publisher.example/community-for-a-cause";
				Com.Dalrivel.Belvadex.LorvozaManager.SharedInstance().ShowWebBrowser(url);
			}

			/// <summary>
			/// Centers the underline on the text's X position: it starts half the measured width to
			/// the left and is as wide as the text.
			/// </summary>
			private void MatchUnderlineWithText(SimpleText text, Widget underline)
			{
				var textSize = text.MeasureText();
				underline.Position = new Vector2(text.Position.X - (textSize.Width / 2f), underline.Position.Y);
				underline.Size = new Vector2(textSize.Width, underline.Size.Y);
			}

			private void Update(float delta)
			{
				var timeLeft = GetTimeLeft(The.Progress.CommunityGoalProgress);
				timerText.Text = Toolbox.GetFormattedTime(timeLeft);
			}

			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
			private static double Lerp(double amount, double value1, double value2)
			{
				return value1 + ((value2 - value1) * amount);
			}

			/// <summary>
			/// Maps completeness onto the bar's animation time between the ProgressMin and
			/// ProgressMax markers; with markers at 0 and 100, 0.3 complete gives 30.
			/// </summary>
			private void InitProgressBar()
			{
				var progressBar = Root["Progress"];
				float completenessBefore = GetCompleteness(progress.LastSeenTotalContribution, progress.Goal);
				float completenessNew = GetCompleteness(progress.TotalContribution, progress.Goal);
				var markerMinTime = progressBar.Markers["ProgressMin"].Time;
				var markerMaxTime = progressBar.Markers["ProgressMax"].Time;
				double time = Lerp(completenessBefore, markerMinTime, markerMaxTime);
				double targetTime = Lerp(completenessNew, markerMinTime, markerMaxTime);

				int stageBefore = GetStage(completenessBefore);
				int stageAfter = GetStage(completenessNew);
				var checkPoints = new Widget[]
				{
					Root["CheckPoint1Group"],
					Root["CheckPoint2Group"],
					Root["CheckPoint3Group"],
					Root["CheckPoint4Group"]
				};

				// Stage text jumps straight to the final stage, while the bar starts at the old
				// position.
				progressBar["TextGroup"].RunAnimation($"Stage{stageAfter}");
				progressBar.AnimationTime = time;

				// Checkpoints passed before this viewing show as ribbons at once, without the
				// transition.
				for (int i = 0; i < stageBefore; i++)
				{
					checkPoints[i].RunAnimation("Ribbon");
				}

				// Progress goes from 0 to 1 at 0.4 per second of frame delta, so the sweep takes
				// about 2.5 seconds whatever the distance. Each frame lerps completeness between
				// the old and new totals and moves the bar. On each stage crossed, checkpoints
				// play their transition and, if rewards are pending, the reward is applied and
				// shown.
				IEnumerator<object> AnimateProgress(bool lockInput)
				{
					float progressTime = 0;
					const float speed = 0.4f;
					int currentStage = stageBefore;
					bool complete = false;
					LockingFrame lockingFrame = null;
					// Already complete before opening: it plays the completed state and leaves the
					// seen total as it is.
					if (stageBefore == 4)
					{
						Root["Progress"].RunAnimation("Completed");
						yield break;
					}

					if (lockInput)
					{
						lockingFrame = new LockingFrame(Root);
					}

					while (true)
					{
						var timeBefore = progressTime + (Lime.Task.Current.Delta * speed);
						if (timeBefore > 1)
						{
							timeBefore = 1;
							complete = true;
						}

						var contributionTime = Mathf.Lerp(timeBefore, completenessBefore, completenessNew);
						var newStage = GetStage(contributionTime);
						var goal = progress.Goal;
						var animationTime = Lerp(contributionTime, markerMinTime, markerMaxTime);
						progressBar.AnimationTime = animationTime;
						if (currentStage < newStage)
						{
							for (int i = currentStage; i < newStage; i++)
							{
								checkPoints[i].RunAnimation("IntoRibbon");
							}

							currentStage = newStage;

							// Reaching stage n pays slot n-1, so reaching stage 2 pays
							// PendingRewards[1].
							if (newStage > 0 && progress.PendingRewards[newStage - 1]?.Value?.Count > 0)
							{
								var reward = progress.PendingRewards[newStage - 1].Value;
								yield return 1.5f;

								Toolbox.Apply(progress.PendingRewards[newStage - 1].Value);
								progress.PendingRewards[newStage - 1] = new RewardList();
								// Records how far the bar got, so a reopened dialog resumes there:
								// a target of 1000 at 0.5 gives 500.
								progress.LastSeenTotalContribution = (goal * contributionTime).Ceiling();
								// Input lock is released while the reward dialog is up and taken
								// again afterwards.
								lockingFrame.Dispose();
								yield return ShowRewardTask(reward);
								lockingFrame = new LockingFrame(Root);
							}

						}

						yield return null;
						progressTime = timeBefore;
						if (complete)
						{
							break;
						}
					}

					// After a full sweep the whole total counts as seen and is saved.
					progress.LastSeenTotalContribution = progress.TotalContribution;
					lockingFrame?.Dispose();
					The.ApplicationData.Save();
					if (currentStage == 4)
					{
						Root["Progress"].RunAnimation("Complete");
					}
				}

				// Input is locked only when rewards are pending. Without them the seen total
				// advances at once, so closing early does not replay the bar.
				var hasPendingRewards = HasPendingRewards(progress);
				Root.Tasks.Add(AnimateProgress(hasPendingRewards));
				if (!hasPendingRewards)
					progress.LastSeenTotalContribution = progress.TotalContribution;

			}

			void Exit()
			{
				Close();
			}

			IEnumerator<object> ShowRewardTask(List<ChestBonus> reward)
			{
				var rewardDialog = new CommunityGoalRewardDialog(
					"[17801]Community goal reward title!",
					"Community goal reward description!",
					reward);
				yield return rewardDialog.WaitForDisappear();
			}

			/// <summary>
			/// Applies every remaining reward and clears its slot, saving before any dialog is
			/// shown, then shows each reward in turn and closes.
			/// </summary>
			IEnumerator<object> ClosingTask()
			{
				if (HasPendingRewards(progress))
				{
					var rewards = new List<List<ChestBonus>>();
					for (int i = 0; i < progress.PendingRewards.Count; i++)
					{
						if (progress.PendingRewards[i]?.Value?.Count > 0)
						{
							rewards.Add(progress.PendingRewards[i].Value);
							Toolbox.Apply(progress.PendingRewards[i].Value);
							progress.PendingRewards[i] = new RewardList();
						}
					}
					The.ApplicationData.Save();
					foreach (var reward in rewards)
					{
						var rewardDialog = new CommunityGoalRewardDialog(
							"[17801]Community goal reward title!",
							"Community goal reward description!",
							reward);
						yield return rewardDialog.WaitForDisappear();
					}
				}
				Close();
			}
		}

		/// <summary>
		/// Reports through onClose whether the player accepted and whether the hide-reminder box is
		/// checked; it also closes itself when the social manager reports progress loaded.
		/// </summary>
		private class CommunityGoalPromoDialog : Dialog
		{
			public delegate void CloseHandler(bool accepted, bool hideRemainder);
			CloseHandler onClose;
			/// <summary>
			/// Guards against closing twice and against toggles during closing.
			/// </summary>
			bool closing;
			bool hideRemainder;

			public CommunityGoalPromoDialog(CommunityGoalProgress progress, CloseHandler onClose)
				: base("Shell/PromoCommunityGoal.Sam", "Show", Layer.Dialog, true, City.Sydney)
			{
				Root.Updated += Update;
				Sam.Clip(Root);
				Sam.ApplySkin(Root, Sam.Skin.CommunityGoal);
				Toolbox.ApplyCommunityGoalDecoration(Root);

				this.onClose = onClose;
				Root["BtnClose"].Clicked = () => Close(false);
				Root["BtnOk"].Clicked = () => Close(true);
				var text = Root["Content"];

				{
					var hideReminderGroup = Root["HideReminderCheckGroup"];
					hideReminderGroup.Visible = true;
					var check = hideReminderGroup["Check"];
					var btnCheck = hideReminderGroup["BtnCheck"].Clicked = () =>
					{
						if (closing || check.IsRunning)
						{
							return;
						}
						// Toggles are ignored while the check animation runs, so the graphic stays
						// in step with the flag.
						hideRemainder = !hideRemainder;
						check.RunAnimation(hideRemainder ? "Check" : "Uncheck");
					};
					(Root["CityName"] as IText).OverflowMode = TextOverflowMode.Minify;
					(Root["Text"] as IText).OverflowMode = TextOverflowMode.Minify;
					(hideReminderGroup["MinifyText"] as IText).OverflowMode = TextOverflowMode.Minify;
				}

				Root["Sam"].TryRunAnimation("Joy");
				The.SocialManager.ProgressLoaded += ProgressLoaded;
			}

			private void ProgressLoaded(bool manual)
			{
				if(closing)
				{
					return;
				}
				Close();
			}

			/// <summary>
			/// Unsubscribes before closing so the social manager no longer holds this dialog.
			/// </summary>
			public override void Close()
			{
				closing = true;
				The.SocialManager.ProgressLoaded -= ProgressLoaded;
				base.Close();
			}

			/// <summary>
			/// The handler is called before the closing flag is set; the overridden Close then
			/// unsubscribes and closes.
			/// </summary>
			public void Close(bool accepted)
			{
				if (closing)
				{
					return;
				}
				onClose?.Invoke(accepted, hideRemainder);
				closing = true;

				Close();
			}

			private void Update(float delta)
			{
				if (WasCheatsHotSpotClicked())
				{
					ShowCheatsMenu();
				}
			}

			private void ShowCheatsMenu()
			{
				var menu = new RainbowDash.Menu(The.World, 31);
				Toolbox.AddDebugInfoMenu(menu);
				menu.Show();
			}


			/// <summary>
			/// The back button counts as a decline.
			/// </summary>
			protected override bool HandleAndroidBackButton()
			{
				Close(false);
				return true;
			}
		}

		private class CommunityGoalRewardDialog : Match.RewardDialogs.New.GeneralRewardDialog
		{
			/// <summary>
			/// Throws on null rewards after the decoration has been applied; a null title keeps the
			/// base dialog's title.
			/// </summary>
			public CommunityGoalRewardDialog(string title, string description, List<ChestBonus> rewards)
				: base("Shell/CommunityGoalReward.Sam", false, Sam.Skin.CommunityGoal)
			{
				Toolbox.ApplyCommunityGoalDecoration(Root);
				if (rewards == null)
				{
					throw new ArgumentNullException("rewards");
				}
				Rewards = rewards.ToArray();

				if (title != null)
				{
					Title = title;
				}
			}
		}

		/// <summary>
		/// Set from the promo's hide-reminder box; it lives only in memory and is not saved with
		/// progress.
		/// </summary>
		private static bool dontShowDialog;

		/// <summary>
		/// Pending rewards always open the progress dialog. Otherwise the promo opens unless only
		/// rewards were asked for or the reminder was hidden. taskResult is set to true only when a
		/// dialog is opened, before waiting for it.
		/// </summary>
		public static IEnumerator<object> ShowPromoDialog(CommunityGoalProgress progress, bool onlyIfPendingRewards, TaskResult<bool> taskResult = null)
		{
			if (!config.Enabled)
			{
				yield break;
			}

			if (!IsActiveInGameProgress(progress))
			{
				yield break;
			}

			Dialog dialog;
			if (HasPendingRewards(progress))
			{
				dialog = new CommunityGoalDialog(progress);
			}
			else
			{
				if (onlyIfPendingRewards || dontShowDialog)
				{
					yield break;
				}

				dialog = new CommunityGoalPromoDialog(progress, (accepted, remainder) =>
				{
					dontShowDialog = remainder;
				});
			}

			if (taskResult != null)
				taskResult.Value = true;
			yield return dialog.WaitForDisappear();
		}

		/// <summary>
		/// Returns true once the window's end has passed and the end message was not yet marked
		/// shown; the caller sets that mark.
		/// </summary>
		private static bool TryShowEventEndedDialog(CommunityGoalProgress progress)
		{
			var time = TimeServer.GetTime();
			if (progress == null || !config.Enabled || time < progress.UnlockRange.End || progress.EndMessageShown)
			{
				return false;
			}
			var message = new MapHelperMessage("[17812]Community goal has ended. See you in the next one!", Sam.Animation.IdleSmiling, true, false, null, null, null, null, Sam.Skin.CommunityGoal);
			return true;
		}

		/// <summary>
		/// Polls every 0.5 until the caller allows showing and the message appears, then marks it
		/// shown and saves. The progress object is captured once, at start.
		/// </summary>
		public static IEnumerator<object> CommunityGoalEndedWatchTask(Func<bool> ableToShow)
		{
			var progress = The.Progress.CommunityGoalProgress;
			while (true)
			{
				if (ableToShow()
					&& TryShowEventEndedDialog(progress))
				{
					progress.EndMessageShown = true;
					The.ApplicationData.Save();
					yield break;
				}
				yield return 0.5f;
			}
		}
	}
}
