/*
 * Runs a time-limited shared goal: level wins add points locally, coroutines commit those points
 * to a server and later fetch the community total, and that total is split into four stages whose
 * rewards become pending once crossed. All state lives in the saved CommunityGoalProgress reached
 * through The.Progress, which the badge, popup, dialogs and cheat menu share. Init has to run
 * first so that InitProgress can create or refresh that object from config before commit and fetch
 * use it. The main dialog animates a bar from the last seen total to the current one, grants
 * pending rewards as stages are passed, clears them and saves.
 */
namespace Match
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using System.Threading.Tasks;
	using CyvaRio;
	using Lime;
	using RainbowDash;
	using Match.RewardDialogs.New;
	using TravelMatch.Types.Sam;

	public static class CommunityGoal
	{
		/// <summary>
		/// Every public check reads Enabled from this object first, so the config it points at
		/// decides whether any part of the feature runs.
		/// </summary>
		private static ICommunityGoalConfig config = DefaultConfig.Instance;

		public class Badge : Match.Badge
		{
			private Widget timerText;
			private Widget progressText;

			public Badge()
			{
				InitOnce = false;
			}

			/// <summary>
			/// Loads the badge scene hidden, keeps its loaded size as both minimum and maximum, and
			/// wires the event button to open the main dialog.
			/// </summary>
			protected override void InitInternal()
			{
				Root = Node.Load<Widget>("Shell/UiScenes/CommunityGoalBadge", null, false);
				Root.MinMaxSize = Root.Size;
				Root.Visible = false;
				timerText = Root["Timer"];
				progressText = Root["Progress"];
				onClick = () =>
				{
					ShowDialog();
				};
				Root["BtnEvent"].Clicked = onClick;
			}

			/// <summary>
			/// Exact negation of ShouldShow, so the badge is hidden whenever it would not be shown.
			/// </summary>
			public override bool ShouldHide()
			{
				return !config.Enabled || !IsActiveInGameProgress(The.Progress.CommunityGoalProgress);
			}

			public override bool ShouldShow()
			{
				if (!config.Enabled)
				{
					return false;
				}
				return IsActiveInGameProgress(The.Progress.CommunityGoalProgress);
			}

			/// <summary>
			/// Refreshes every frame. The percentage is truncated, not rounded: a total of 7499
			/// against a goal of 10000 gives 0.7499 * 100 and shows 74%.
			/// </summary>
			public override void Update(float delta)
			{
				var timeLeft = GetTimeLeft();
				timerText.Text = Toolbox.GetFormattedTime(timeLeft, true, false, false);
				progressText.Text = $"{GetPercentage(The.Progress.CommunityGoalProgress)}%";
			}

			public override TimeSpan GetTimeLeft()
			{
				return CommunityGoal.GetTimeLeft(The.Progress.CommunityGoalProgress);
			}
		}

		/// <summary>
		/// Coroutine. InitProgress runs before the active check because it may create the progress
		/// object that the check reads. The commit is awaited before the fetch, so any pending
		/// points are sent before the total is requested, and the fetch itself may return at once
		/// if the update interval has not passed.
		/// </summary>
		public static IEnumerator<object> Init()
		{
			GameProgress progress = The.Progress;
			if (!config.Enabled)
			{
				yield break;
			}
			InitProgress(progress);
			if (IsActiveInGameProgress(progress.CommunityGoalProgress))
			{
				yield return CommitContribution(progress.CommunityGoalProgress);
				yield return FetchTotalContribution(progress.CommunityGoalProgress);
			}
		}

		/// <summary>
		/// Stricter than IsActiveInGameProgress: wins earn points only while the server time is
		/// inside the unlock range, even if the goal is still active because of uncommitted points
		/// or pending rewards.
		/// </summary>
		public static bool LevelWinWillRewardWithContributionPoints(CommunityGoalProgress progress)
		{
			if (!config.Enabled || progress == null)
			{
				return false;
			}
			var serverTime = TimeServer.GetTime(false);
			return progress.UnlockRange.IsEffectiveInclusive(serverTime);
		}

		/// <summary>
		/// Only raises the local counter; nothing reaches the server until CommitContribution sends
		/// it.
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
		/// Stage 4 is reached only when completeness is clamped to 1, that is when the total is at
		/// least the goal.
		/// </summary>
		public static bool IsCompleted()
		{
			CommunityGoalProgress progress = The.Progress.CommunityGoalProgress;
			return IsActiveInGameProgress(The.Progress.CommunityGoalProgress) && GetStage(progress) == 4;
		}

		public static bool IsNeedToShowExitConfirmation()
		{
			return IsActiveInGameProgress(The.Progress.CommunityGoalProgress) && !IsCompleted();
		}

		/// <summary>
		/// When the saved goal name matches config, goal, range and reward lists are refreshed from
		/// config. When the name differs, the old progress is dropped only if it holds no
		/// uncommitted points and no pending rewards; otherwise it stays, so the player can finish
		/// the old goal before a new one is created.
		/// </summary>
		private static void InitProgress(GameProgress progress)
		{
			if (!config.Enabled)
			{
				return;
			}
			CommunityGoalProgress goalProgress = progress.CommunityGoalProgress;
			if (goalProgress != null)
			{
				if (goalProgress.GoalName == config.GoalName)
				{
					goalProgress.Goal = config.Goal;
					goalProgress.UnlockRange = config.UnlockRange;
					goalProgress.Rewards = RewardList.Create((from c in new List<ChestBonusConfig>[]
					{
						config.Stage1Reward,
						config.Stage2Reward,
						config.Stage3Reward,
						config.Stage4Reward
					} select ChestBonusExtensions.GenerateBonuses(c, false, true)).ToList());
				}
				else
				if (goalProgress.NotYetCommitedContribution == 0 && !HasPendingRewards(goalProgress))
				{
					// Clears only the local variable. The stored progress is replaced at the
					// assignment below, and only when the new goal is available; otherwise the old
					// object stays in The.Progress.
					goalProgress = null;
				}
			}
			if (goalProgress == null && IsAvailableInConfig(progress))
			{
				List<RewardList> Rewards = RewardList.Create((from c in new List<ChestBonusConfig>[]
				{
					config.Stage1Reward,
					config.Stage2Reward,
					config.Stage3Reward,
					config.Stage4Reward
				} select ChestBonusExtensions.GenerateBonuses(c, false, true)).ToList());
				// Fresh progress starts with four empty pending slots, one per reward stage, and
				// five stage contribution counters, because GetStage returns 0 to 4.
				goalProgress = new CommunityGoalProgress
				{
					GoalName = config.GoalName,
					Goal = config.Goal,
					UnlockRange = config.UnlockRange,
					PendingRewards = RewardList.Create(new List<List<ChestBonus>>
					{
						null,
						null,
						null,
						null
					}),
					TotalContribution = 0,
					NotYetCommitedContribution = 0,
					ProcessingContribution = 0,
					StageContributions = new List<int> { 0, 0, 0, 0, 0 },
					Rewards = Rewards,
				};
				progress.CommunityGoalProgress = goalProgress;
			}
		}

		/// <summary>
		/// Null slots and empty reward lists count as nothing pending; one stage with at least one
		/// bonus is enough to return true.
		/// </summary>
		private static bool HasPendingRewards(CommunityGoalProgress progress)
		{
			return progress.PendingRewards != null && progress.PendingRewards.Any(r => r?.Value?.Any() == true);
		}

		/// <summary>
		/// Turns negative once the server time passes the range end.
		/// </summary>
		private static TimeSpan GetTimeLeft(CommunityGoalProgress progress)
		{
			if (progress == null)
			{
				return TimeSpan.Zero;
			}
			DateTime serverTime = TimeServer.GetTime(false);
			return progress.UnlockRange.End - serverTime;
		}

		private static RewardList GetRewardForStage(CommunityGoalProgress progress, int stage)
		{
			return progress.Rewards[stage];
		}

		/// <summary>
		/// Clamped to 1, so totals above the goal still count as complete. Example: 2500 of 10000
		/// gives 0.25.
		/// </summary>
		private static float GetCompleteness(int totalProgress, int goal)
		{
			return Mathf.Min((float)totalProgress / (float)goal, 1f);
		}

		private static int GetPercentage(int totalProgress, int goal)
		{
			return (int)(GetCompleteness(totalProgress, goal) * 100f);
		}

		private static int GetPercentage(CommunityGoalProgress progress)
		{
			return GetPercentage(progress.TotalContribution, progress.Goal);
		}

		private static int GetStage(int totalProgress, int goal)
		{
			return GetStage(GetCompleteness(totalProgress, goal));
		}

		private static int GetStage(CommunityGoalProgress progress)
		{
			return GetStage(progress.TotalContribution, progress.Goal);
		}

		/// <summary>
		/// Lower bounds are inclusive: 0.25 is stage 1, 0.6 is stage 2, 0.99 is stage 3, and only 1
		/// gives stage 4.
		/// </summary>
		private static int GetStage(float completeness)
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
			if (completeness < 1f)
			{
				return 3;
			}
			return 4;
		}

		/// <summary>
		/// Also requires the skins bundle to be installed and attached. After the unlock range ends
		/// the goal stays active while points are uncommitted or rewards are pending, so those can
		/// still be sent or claimed.
		/// </summary>
		public static bool IsActiveInGameProgress(CommunityGoalProgress progress)
		{
			if (!config.Enabled || progress == null || !DLCBundles.Skins.Installed || !DLCBundles.Skins.Attached)
			{
				return false;
			}
			if (progress.NotYetCommitedContribution != 0 || HasPendingRewards(progress))
			{
				return true;
			}
			DateTime serverTime = TimeServer.GetTime(false);
			return progress.UnlockRange.IsEffectiveInclusive(serverTime);
		}

		/// <summary>
		/// A new goal needs a non-blank name, a current server time inside the unlock range and
		/// enough completed levels.
		/// </summary>
		public static bool IsAvailableInConfig(GameProgress progress)
		{
			if (!config.Enabled)
			{
				return false;
			}
			DateTime serverTime = TimeServer.GetTime(false);
			return !config.GoalName.IsNullOrWhiteSpace() &&
				config.UnlockRange.IsEffectiveInclusive(serverTime) &&
				progress.TotalLevelsCompletedInFlow >= config.MinLevelsCompleted;
		}

		/// <summary>
		/// Parameterless form used by the cheat menu; it reads the current progress when it runs.
		/// </summary>
		private static IEnumerator<object> CommitContribution()
		{
			yield return CommitContribution(The.Progress.CommunityGoalProgress);
		}

		/// <summary>
		/// Sends only the points no other commit is already sending. Example:
		/// NotYetCommitedContribution 30 with 10 in flight sends 20 and raises
		/// ProcessingContribution to 30.
		/// </summary>
		private static IEnumerator<object> CommitContribution(CommunityGoalProgress progress)
		{
			if (!config.Enabled)
			{
				Logger.Write("[CommunityGoal.CommitContribution] aborted due to not enabled in config");
				yield break;
			}
			var contribution = progress.NotYetCommitedContribution - progress.ProcessingContribution;
			if (contribution == 0)
			{
				Logger.Write("[CommunityGoal.CommitContribution] trying to contribute zero");
				yield break;
			}			
			// Reserves the points before the first network await, so a second commit started
			// meanwhile sees a difference of zero and returns.
			progress.ProcessingContribution += contribution;
			try
			{
				// Up to 10 attempts. Cancelled, faulted and non-Ok results all fall through to the
				// pause and retry; only success breaks out.
				for (int attempt = 0; attempt < 10; attempt++)
				{
					Task<GameHttpClient.TaskResult<string>> task = CommunityGoalApi.CommitContribution(progress.GoalName, contribution);
					yield return Toolbox.YieldUntilIsCompleted(task);
					if (task.IsCanceled)
					{
						Logger.Error("[CommunityGoal.CommitContribution]: task isCanceled - THIS SHOULD NEVER BE CALLED");
						if (Toolbox.CheatsEnabled())
						{
							new AlertDialog("commit contribution task canceled, THIS SHOULD NEVER BE SHOWN! call programmer!", Layer.Alert);
						}
					}
					else
					if (task.IsFaulted)
					{
						Logger.Error("[CommunityGoal.CommitContribution]: task IsFaulted - THIS SHOULD NEVER BE CALLED");
						if (Toolbox.CheatsEnabled())
						{
							new AlertDialog("commit contribution task failed, THIS SHOULD NEVER BE SHOWN! call programmer!", Layer.Alert);
						}
					}
					else
					if (task.Result.Status == GameHttpClient.StatusCode.Ok)
					{
						// The points are credited to the stage that the last fetched total is in,
						// which later makes GetFirstTimeContributionStage non-negative. Stage 4
						// fits because the list has five slots.
						progress.NotYetCommitedContribution -= contribution;
						var stage = GetStage(progress.TotalContribution, progress.Goal);
						progress.StageContributions[stage] += contribution;
						The.ApplicationData.Save();
						Logger.Write("[CommunityGoal.CommitContribution]: success");
						// Leaves the loop before the pause, so a success does not wait.
						break;
					}
					else
					{
						Logger.Write($"[CommunityGoal.CommitContribution]: failed {task.Result.Status} {task.Result.Exception}");
					}
					yield return 10;
				}
			}
			finally
			{
				// Releases the reservation after success, after all attempts fail, or if the
				// coroutine is disposed early. After success the points have already left the
				// uncommitted counter; after failure they are available to the next commit.
				progress.ProcessingContribution -= contribution;
			}
		}

		/// <summary>
		/// Parameterless form used by the cheat menu; it reads the current progress when it runs.
		/// </summary>
		private static IEnumerator<object> FetchTotalContribution()
		{
			yield return FetchTotalContribution(The.Progress.CommunityGoalProgress);
		}

		/// <summary>
		/// Interval minus time since the last successful fetch. Example: interval 300 and 120
		/// seconds elapsed gives 180; zero or negative means a fetch is due.
		/// </summary>
		public static double GetSecondsLeftToNextUpdate(CommunityGoalProgress progress)
		{
			DateTime serverTime = TimeServer.GetTime(false);
			return (TimeSpan.FromSeconds(config.UpdateInterval) - (serverTime - progress.LastUpdateTime)).TotalSeconds;
		}

		private static IEnumerator<object> FetchTotalContribution(CommunityGoalProgress progress)
		{
			if (!config.Enabled)
			{
				Logger.Write("[CommunityGoal.FetchTotalContribution] aborted due to not enabled in config");
				yield break;
			}
			// A fetch is skipped while the interval has not passed since the last successful one.
			double delay = GetSecondsLeftToNextUpdate(progress);
			if (0 < delay)
			{
				yield break;
			}
			Task<GameHttpClient.TaskResult<int>> task = CommunityGoalApi.GetCommunityGoalProgress(progress.GoalName);
			yield return Toolbox.YieldUntilIsCompleted(task);
			if (task.IsCanceled)
			{
				Logger.Error("[CommunityGoal.FetchTotalProgress]: task isCanceled - THIS SHOULD NEVER BE CALLED");
				if (Toolbox.CheatsEnabled())
				{
					new AlertDialog("FetchTotalProgress task canceled, THIS SHOULD NEVER BE SHOWN! call programmer!", Layer.Alert);
				}
			}
			else
			if (task.IsFaulted)
			{
				Logger.Error("[CommunityGoal.FetchTotalProgress]: task IsFaulted - THIS SHOULD NEVER BE CALLED");
				if (Toolbox.CheatsEnabled())
				{
					new AlertDialog("FetchTotalProgress task failed, THIS SHOULD NEVER BE SHOWN! call programmer!", Layer.Alert);
				}
			}
			else
			if (task.Result.Status == GameHttpClient.StatusCode.Ok)
			{
				// Rewards are queued only when the stage rises and the player has committed points
				// in some stage. Each crossed stage gets its reward: going from stage 0 to 2 fills
				// slots 0 and 1. A falling stage queues nothing.
				var prevTotalContribution = progress.TotalContribution;
				progress.TotalContribution = task.Result.Value;
				var prevStage = GetStage(prevTotalContribution, progress.Goal);
				var newStage = GetStage(progress.TotalContribution, progress.Goal);
				if (prevStage != newStage)
				{
					Logger.Write($"[CommunityGoal]: Stage changed from {prevStage} to {newStage}");
					if (GetFirstTimeContributionStage(progress) >= 0)
					{
						for (var stage = prevStage; stage < newStage; stage++)
						{
							var reward = GetRewardForStage(progress, stage);
							progress.PendingRewards[stage] = reward;
						}
					}
				}
				// Set only on success, so after a failure the next Init fetches again without
				// waiting for the interval.
				progress.LastUpdateTime = TimeServer.GetTime(false);
				The.ApplicationData.Save();
				Logger.Write("[CommunityGoal.FetchTotalProgress]: success");
			}
			else
			{
				Logger.Write($"[CommunityGoal.FetchTotalProgress]: failed {task.Result.Status} {task.Result.Exception}");
			}
		}

		/// <summary>
		/// Index of the first stage with a nonzero contribution, or -1 when none has one or the
		/// list is null.
		/// </summary>
		private static int GetFirstTimeContributionStage(CommunityGoalProgress progress)
		{
			return progress.StageContributions?.FindIndex(c => c != 0) ?? -1;
		}

		/// <summary>
		/// Debug menu. Every item except the enable toggle does nothing while there is no progress
		/// object.
		/// </summary>
		public static RainbowDash.Section AddCheatSection(RainbowDash.Menu menu)
		{
			var section = menu.Section("CommunityGoal");
			section.Item("Commit contribution", () =>
			{
				if (The.Progress.CommunityGoalProgress == null)
				{
					return;
				}
				The.World.Tasks.Add(CommitContribution(), null);
			});
			section.Item("Fetch progress", () =>
			{
				if (The.Progress.CommunityGoalProgress == null)
				{
					return;
				}
				The.World.Tasks.Add(FetchTotalContribution(), null);
			});
			section.Item("Add local contribution", () =>
			{
				if (The.Progress.CommunityGoalProgress == null)
				{
					return;
				}
				var dialog = new TextInputDialog("Contributon", new System.Text.RegularExpressions.Regex(@"\d+"), "");
				dialog.Closed += (string contribution) =>
				{
					// Adds the typed number to the local uncommitted counter; it is sent only by a
					// later commit.
					The.Progress.CommunityGoalProgress.NotYetCommitedContribution += int.Parse(contribution);
				};
			});
			section.Item("Add remote contribution", () =>
			{
				if (The.Progress.CommunityGoalProgress == null)
				{
					return;
				}
				var dialog = new TextInputDialog("Contributon", new System.Text.RegularExpressions.Regex(@"\d+"), "");
				dialog.Closed += async (string contribution) =>
				{
					// Sends straight to the server under the configured goal name and leaves all
					// local counters unchanged.
					await CommunityGoalApi.CommitContribution(config.GoalName, int.Parse(contribution));
				};
			});
			section.Item("Show dialog", () =>
			{
				if (The.Progress.CommunityGoalProgress == null)
				{
					return;
				}
				ShowDialog();
			});
			section.Item("Reset seen contribution", () =>
			{
				if (The.Progress.CommunityGoalProgress == null)
				{
					return;
				}
				The.Progress.CommunityGoalProgress.LastSeenTotalContribution = 0;
			});
			// Re-queues every stage reward and resets the seen total, so the next dialog replays
			// the bar from zero and grants all rewards again.
			section.Item("Enable(show again) rewards", () =>
			{
				var progress = The.Progress.CommunityGoalProgress;
				if (progress == null)
				{
					return;
				}
				progress.LastSeenTotalContribution = 0;
				for (var stage = 0; stage < progress.PendingRewards.Count; stage++)
				{
					progress.PendingRewards[stage] = progress.Rewards[stage];
				}
			});
			// The label is fixed when the menu is built and does not follow later toggles.
			var isEnabled = The.Config.CommunityGoalEnabled != 0;
			section.Item((isEnabled ? "Disable" : "Enable") + " Community Goal", () =>
			{
				The.Config.CommunityGoalEnabled = The.Config.CommunityGoalEnabled == 0 ? 1 : 0;
			});
			return section;
		}

		private static Dialog ShowDialog()
		{
			return new CommunityGoalDialog(The.Progress.CommunityGoalProgress);
		}

		/// <summary>
		/// Pending rewards always open the main dialog. Otherwise the promo opens only when
		/// onlyIfPendingRewards is false and the player has not ticked the hide box. taskResult is
		/// set to true only when a dialog is shown.
		/// </summary>
		public static IEnumerator<object> ShowPromoDialog(CommunityGoalProgress progress, bool onlyIfPendingRewards, Lime.TaskResult<bool> taskResult)
		{
			if (!config.Enabled || !IsActiveInGameProgress(progress))
			{
				yield break;
			}
			Dialog dialog;
			if (HasPendingRewards(progress))
			{
				dialog = new CommunityGoalDialog(progress);
			}
			else
			if (!onlyIfPendingRewards && !dontShowDialog)
			{
				dialog = new CommunityGoalPromoDialog(progress, (bool accepted, bool remainder) =>
				{
					// Kept in a static field rather than in saved progress, so the choice lasts
					// for the process lifetime only.
					dontShowDialog = remainder;
				});
			}
			else
			{
				dialog = null;
			}
			if (dialog != null)
			{
				if (taskResult != null)
				{
					taskResult.Value = true;
				}
				yield return dialog.WaitForDisappear();
			}
		}

		/// <summary>
		/// Polls every 0.5 until the caller allows showing and the end message is shown. The
		/// progress object is captured once at start, and EndMessageShown is saved so the message
		/// appears once.
		/// </summary>
		public static IEnumerator<object> CommunityGoalEndedWatchTask(Func<bool> ableToShow)
		{
			var progress = The.Progress.CommunityGoalProgress;
			while (true)
			{
				if (ableToShow() && TryShowEventEndedDialog(progress))
				{
					progress.EndMessageShown = true;
					The.ApplicationData.Save();
					yield break;
				}
				yield return 0.5f;
			}
		}

		/// <summary>
		/// Shows nothing before the range end, when disabled, or when already shown.
		/// </summary>
		private static bool TryShowEventEndedDialog(CommunityGoalProgress progress)
		{
			DateTime serverTime = TimeServer.GetTime(false);
			if (progress == null || !config.Enabled || serverTime < progress.UnlockRange.End || progress.EndMessageShown)
			{
				return false;
			}
			new MapHelperMessage("[17812]Community goal has ended. See you in the next one!", null, null, null, null,
				SamSkin.CommunityGoal, SamAnimation.Joy, SocialManager.LoginPlacement.Unknown, "");
			return true;
		}

		private static bool dontShowDialog;

		/// <summary>
		/// Popup entry that uses the same dialog choice as ShowPromoDialog.
		/// </summary>
		public class CommunityGoalPopup : Popup
		{
			public override PopupProgress GetPopupProgress()
			{
				return The.Progress.CommunityGoalProgress?.PopupProgress;
			}

			/// <summary>
			/// Pending rewards skip both the hide flag and the guardian checks; only the promo path
			/// is subject to them.
			/// </summary>
			public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
			{
				if (!config.Enabled)
				{
					return false;
				}
				var progress = The.Progress.CommunityGoalProgress;
				if (!IsActiveInGameProgress(progress))
				{
					return false;
				}
				if (!HasPendingRewards(progress))
				{
					if (dontShowDialog)
					{
						return false;
					}
					if (!CheckGuardians(promoConfigEnabled, now, ignoreGuardians))
					{
						return false;
					}
				}
				return true;
			}

			public override IEnumerator<object> ShowTask()
			{
				var progress = The.Progress.CommunityGoalProgress;
				Dialog dialog;
				if (HasPendingRewards(progress))
				{
					dialog = new CommunityGoalDialog(progress);
				}
				else
				{
					dialog = new CommunityGoalPromoDialog(progress, (bool accepted, bool remainder) =>
					{
						dontShowDialog = remainder;
					});
				}
				yield return dialog.WaitForDisappear();
			}
		}

		private class CommunityGoalDialog : Dialog
		{
			private readonly CommunityGoalProgress progress;
			private readonly Widget timerText;

			/// <summary>
			/// Both buttons close through ClosingTask, so any pending rewards are granted before
			/// the dialog goes away.
			/// </summary>
			public CommunityGoalDialog(CommunityGoalProgress progress)
				: base("Shell/CommunityGoalDialog", "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None)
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
				bfgManager.ShowWebBrowser("http://community.example/community-for-a-cause");
			}

			/// <summary>
			/// Treats the text position as its horizontal center: the left edge is X minus half the
			/// measured width, and the width matches the text.
			/// </summary>
			private void MatchUnderlineWithText(SimpleText text, Widget underline)
			{
				var size = text.MeasureText();
				underline.Position = new Vector2(text.Position.X - size.Width / 2f, underline.Position.Y);
				underline.Size = new Vector2(size.Width, underline.Size.Y);
			}

			private void Update(float delta)
			{
				var timeLeft = GetTimeLeft(The.Progress.CommunityGoalProgress);
				timerText.Text = Toolbox.GetFormattedTime(timeLeft, true, false, false);
			}

			/// <summary>
			/// Amount 0 gives value1 and 1 gives value2; for example 0.5 between 10 and 20 gives
			/// 15.
			/// </summary>
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			private static double Lerp(double amount, double value1, double value2)
			{
				return value1 + (value2 - value1) * amount;
			}

			/// <summary>
			/// Bar fill is driven by animation time: completeness maps linearly between the
			/// ProgressMin and ProgressMax marker times. Example: markers at 0 and 2 with
			/// completeness 0.3 start the bar at 0.6.
			/// </summary>
			private void InitProgressBar()
			{
				var progressBar = Root["Progress"];
				var completenessBefore = GetCompleteness(progress.LastSeenTotalContribution, progress.Goal);
				var completenessNew = GetCompleteness(progress.TotalContribution, progress.Goal);
				double markerMinTime = progressBar.DefaultAnimation.Markers["ProgressMin"].Time;
				double markerMaxTime = progressBar.DefaultAnimation.Markers["ProgressMax"].Time;
				double startTime = Lerp(completenessBefore, markerMinTime, markerMaxTime);
				var stageBefore = GetStage(completenessBefore);
				var stageNew = GetStage(completenessNew);
				var checkPoints = new[]
				{
					Root["CheckPoint1Group"],
					Root["CheckPoint2Group"],
					Root["CheckPoint3Group"],
					Root["CheckPoint4Group"]
				};
				progressBar["TextGroup"].RunAnimation($"Stage{stageNew}");
				progressBar.DefaultAnimation.Time = startTime;
				// Stages already seen get their ribbon at once; only stages crossed during the
				// animation play IntoRibbon.
				for (var stage = 0; stage < stageBefore; stage++)
				{
					checkPoints[stage].RunAnimation("Ribbon");
				}
				bool hasPendingRewards = HasPendingRewards(progress);
				Root.Tasks.Add(ProgressTask(hasPendingRewards), null);
				// Without pending rewards the seen total moves to the current total at once. With
				// rewards, ProgressTask advances it as each reward is granted.
				if (!hasPendingRewards)
				{
					progress.LastSeenTotalContribution = progress.TotalContribution;
				}

				// t goes from 0 to 1 at 0.4 per unit of task delta, so the fill lasts about 2.5
				// units, and input stays locked while rewards are pending.
				IEnumerator<object> ProgressTask(bool lockInput)
				{
					var t = 0f;
					var speed = 0.4f;
					var currentStage = stageBefore;
					var finished = false;
					LockingFrame lockingFrame = null;
					if (stageBefore == 4)
					{
						progressBar.RunAnimation("Completed");
						yield break;
					}
					if (lockInput)
					{
						lockingFrame = new LockingFrame(Root);
					}
					while (!finished)
					{
						t += Lime.Task.Current.Delta * speed;
						if (t > 1)
						{
							t = 1;
							finished = true;
						}
						// Interpolates between the seen and current completeness by t, then maps
						// the result to animation time.
						float completeness = Mathf.Lerp(t, completenessBefore, completenessNew);
						var stage = GetStage(completeness);
						var time = Lerp(completeness, markerMinTime, markerMaxTime);
						var goal = progress.Goal;
						progressBar.DefaultAnimation.Time = time;
						// When a stage boundary is crossed, the reward of the stage just finished
						// is paused for 1.5, applied, cleared, and the seen total is set to that
						// point rounded up, so a reopened dialog resumes there. Input is unlocked
						// while the reward dialog shows, then locked again.
						if (currentStage < stage)
						{
							for (var stageAnmation = currentStage; stageAnmation < stage; stageAnmation++)
							{
								checkPoints[stageAnmation].RunAnimation("IntoRibbon");
							}
							currentStage = stage;
							if (stage > 0 && progress.PendingRewards[stage - 1]?.Value?.Count > 0)
							{
								var reward = progress.PendingRewards[stage - 1].Value;
								yield return 1.5f;
								Toolbox.Apply(progress.PendingRewards[stage - 1].Value, null);
								progress.PendingRewards[stage - 1] = new RewardList();
								progress.LastSeenTotalContribution = (goal * completeness).Ceiling();
								lockingFrame.Dispose();
								yield return ShowRewardTask(reward);
								lockingFrame = new LockingFrame(Root);
							}
						}
						yield return null;
					}
					// Runs after the fill ends; the saved seen total now equals the fetched total.
					progress.LastSeenTotalContribution = progress.TotalContribution;
					lockingFrame?.Dispose();
					The.ApplicationData.Save();
					if (currentStage == 4)
					{
						progressBar.RunAnimation("Complete");
					}
				}
			}

			private void Exit()
			{
				Root.Tasks.Add(ClosingTask);
			}

			private IEnumerator<object> ShowRewardTask(List<ChestBonus> reward)
			{
				var rewardDialog = new CommunityGoalRewardDialog("[17801]Community goal reward title!", "Community goal reward description!", reward);
				yield return rewardDialog.WaitForDisappear();
			}

			/// <summary>
			/// Grants rewards the animation has not reached yet, for example when the player closes
			/// early. All are applied and cleared, progress is saved once, and then the reward
			/// dialogs are shown one after another before closing.
			/// </summary>
			private IEnumerator<object> ClosingTask()
			{
				if (HasPendingRewards(progress))
				{
					var rewards = new List<List<ChestBonus>>();
					for (var stage = 0; stage < progress.PendingRewards.Count; stage++)
					{
						if (progress.PendingRewards[stage]?.Value?.Count > 0)
						{
							var reward = progress.PendingRewards[stage].Value;
							rewards.Add(reward);
							Toolbox.Apply(reward, null);
							progress.PendingRewards[stage] = new RewardList();
						}
					}
					The.ApplicationData.Save();
					foreach (var reward in rewards)
					{
						var rewardDialog = new CommunityGoalRewardDialog("[17801]Community goal reward title!", "Community goal reward description!", reward);
						yield return rewardDialog.WaitForDisappear();
					}
				}
				Close();
			}
		}

		private class CommunityGoalRewardDialog : GeneralRewardDialog
		{
			/// <summary>
			/// A null reward list throws; a null title keeps the default title from the scene.
			/// </summary>
			public CommunityGoalRewardDialog(string title, string description, List<ChestBonus> rewards)
				: base("Shell/CommunityGoalReward.Sam", false, null, null, null, null)
			{
				Toolbox.ApplyCommunityGoalDecoration(Root);
				if (rewards == null)
				{
					throw new ArgumentNullException(nameof(rewards));
				}
				Rewards = rewards.ToArray();
				if (title != null)
				{
					Title = title;
				}
			}
		}

		private class CommunityGoalPromoDialog : Dialog
		{
			private CloseHandler onClose;

			public delegate void CloseHandler(bool accepted, bool hideRemainder);

			/// <summary>
			/// Set by every close path, so the close callback and the unsubscribe run once.
			/// </summary>
			private bool closing;
			private bool hideRemainder;

			public CommunityGoalPromoDialog(CommunityGoalProgress progress, CloseHandler onClose)
				: base("Shell/PromoCommunityGoal.Sam", "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None)
			{
				Toolbox.ApplyCommunityGoalDecoration(Root);
				this.onClose = onClose;
				Root["BtnClose"].Clicked = () =>
				{
					Close(false);
				};
				Root["BtnOk"].Clicked = () =>
				{
					Close(true);
				};
				var content = Root["Content"];
				var hideReminderCheckGroup = Root["HideReminderCheckGroup"];
				hideReminderCheckGroup.Visible = true;
				var check = hideReminderCheckGroup["Check"];
				// Clicks are ignored while closing or while the check animation is still running,
				// so the flag and the checkbox image stay in step.
				hideReminderCheckGroup["BtnCheck"].Clicked = () =>
				{
					if (closing || check.DefaultAnimation.IsRunning)
					{
						return;
					}
					hideRemainder = !hideRemainder;
					check.RunAnimation(hideRemainder ? "Check" : "Uncheck");
				};
				((IText)Root["CityName"]).OverflowMode = TextOverflowMode.Minify;
				((IText)Root["Text"]).OverflowMode = TextOverflowMode.Minify;
				((IText)hideReminderCheckGroup["MinifyText"]).OverflowMode = TextOverflowMode.Minify;
				Root["Sam"].TryRunAnimation("Joy");
				// A progress load closes the dialog without calling onClose, so the hide flag is
				// left unchanged.
				The.SocialManager.ProgressLoaded += ProgressLoaded;
			}

			private void ProgressLoaded(bool manual)
			{
				if (closing)
				{
					return;
				}
				Close();
			}

			/// <summary>
			/// Unsubscribes before the base close, so a later progress load cannot close the dialog
			/// again.
			/// </summary>
			public override void Close()
			{
				closing = true;
				The.SocialManager.ProgressLoaded -= ProgressLoaded;
				base.Close();
			}

			/// <summary>
			/// Reports the choice and the hide flag once, then closes.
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


			/// <summary>
			/// The back button counts as declining.
			/// </summary>
			protected override bool HandleAndroidBackButton()
			{
				Close(false);
				return true;
			}
		}

		/// <summary>
		/// Each property reads The.Config on every access, so changes such as the cheat toggle
		/// apply immediately.
		/// </summary>
		private class DefaultConfig : ICommunityGoalConfig
		{
			public static readonly DefaultConfig Instance = new DefaultConfig();

			public bool Enabled => The.Config.CommunityGoalEnabled != 0;
			public string GoalName => The.Config.CommunityGoalName;
			public int Goal => The.Config.CommunityGoalTarget;
			public UnlockRange UnlockRange => The.Config.CommunityGoalUnlockRange;
			public int MinLevelsCompleted => The.Config.CommunityGoalMinLevelsCompleted;
			public List<ChestBonusConfig> Stage1Reward => The.Config.CommunityGoalStage1Reward;
			public List<ChestBonusConfig> Stage2Reward => The.Config.CommunityGoalStage2Reward;
			public List<ChestBonusConfig> Stage3Reward => The.Config.CommunityGoalStage3Reward;
			public List<ChestBonusConfig> Stage4Reward => The.Config.CommunityGoalStage4Reward;
			public int UpdateInterval => The.Config.CommunityGoalUpdateProgressInterval;
		}

		/// <summary>
		/// The goal is the server total plus 10000, fetched asynchronously; until the request
		/// succeeds, Goal returns 0.
		/// </summary>
		private class TestConfig : ICommunityGoalConfig
		{
			public static readonly TestConfig Instance = new TestConfig();

			int initializedGoal;
			bool initializing;

			void InitializeGoal()
			{
				// The lock guards the initializing flag. A failed request clears it so the next
				// Goal read retries; a success leaves it set, so no further requests are made.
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
							if (t.Status == TaskStatus.RanToCompletion && t.Result.Exception == null && t.Result.Status == GameHttpClient.StatusCode.Ok)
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
			/// The field initializer runs before the constructor body, so the one-day range on each
			/// side is fixed at instance creation.
			/// </summary>
			DateTime initializedTime = TimeServer.GetTime(false);

			public TestConfig()
			{
				InitializeGoal();
			}

			public bool Enabled => true;
			public string GoalName => "SGF_Test";
			public int Goal 
			{ 
				get 
				{
					InitializeGoal();
					return initializedGoal;
				}
			}
			public UnlockRange UnlockRange => new UnlockRange
			{
				Begin = initializedTime.AddDays(-1),
				End = initializedTime.AddDays(1)
			};
			public int MinLevelsCompleted => 0;
			/// <summary>
			/// Every read builds new lists, each with a fixed amount of shovels for its stage.
			/// </summary>
			public List<ChestBonusConfig> Stage1Reward => new List<ChestBonusConfig>
			{
				new ChestBonusConfig
				{
					MaxAmount = 1,
					MinAmount = 1,
					Type = ChestBonusType.Shovel
				}
			};
			public List<ChestBonusConfig> Stage2Reward => new List<ChestBonusConfig>
			{
				new ChestBonusConfig
				{
					MaxAmount = 2,
					MinAmount = 2,
					Type = ChestBonusType.Shovel
				}
			};
			public List<ChestBonusConfig> Stage3Reward => new List<ChestBonusConfig>
			{
				new ChestBonusConfig
				{
					MaxAmount = 3,
					MinAmount = 3,
					Type = ChestBonusType.Shovel
				}
			};
			public List<ChestBonusConfig> Stage4Reward => new List<ChestBonusConfig>
			{
				new ChestBonusConfig
				{
					MaxAmount = 4,
					MinAmount = 4,
					Type = ChestBonusType.Shovel
				}
			};
			public int UpdateInterval => 300;
		}

		public static class Assets
		{
			public static string FlyItem
			{
				get
				{
					return "Shell/Ui/CommunityGoal/FlyItem";
				}
			}
		}

		/// <summary>
		/// The configuration contract read by the goal logic; DefaultConfig and TestConfig
		/// implement it.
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
	}
}
