/*
 * Runs a time-limited tournament as a saved state machine in The.Progress.TournamentProgress.
 * MainTournamentTask waits for social initialisation, picks the config and creates progress, then
 * starts three map coroutines. UpdateModelTask moves the state forward from Initial through active
 * play, grace period, final scoring, leaderboard, reward and end, then back to Initial.
 * UpdateViewTask mirrors each state change on the badge widget. Score fetches go through
 * TournamentApi, and their results are merged and saved on the main thread. SubmitScoreIncrement
 * (registration) and OnTournamentDialogClose (leaderboard close) also change the state, and the
 * static Config and startTaskTime are shared by every method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Common;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.Map;
using Match.ScreensAndDialogs.MapHelper;
using Match.RewardDialogs;
using Match.Saves;
using Match.Tournament.Api;

namespace Match.Tournament
{
	public static class Tournament
	{
		/// <summary>
		/// Read only by IsNeedToShowExitConfirmation, where a value above zero together with an
		/// active tournament asks for exit confirmation.
		/// </summary>
		public static int CurrentGameScreenScore { get; set; }
		/// <summary>
		/// Set once MainTournamentTask has finished waiting for social initialisation;
		/// CanShowDialogs measures its 200 ms delay from this moment.
		/// </summary>
		private static DateTime startTaskTime;

		/// <summary>
		/// False before InitProgress has created progress, and false in every state other than the
		/// two active ones.
		/// </summary>
		public static bool ShouldTakeScoresIntoAccount
		{
			get
			{
				var p = The.Progress.TournamentProgress;
				return p != null && (p.State == State.ActiveAndRegistered || p.State == State.ActiveNotRegistered);
			}
		}

		public static bool ShouldDisplayEndLevelScore { get { return ShouldTakeScoresIntoAccount; } }

		/// <summary>
		/// Picks Config from the application data's CurrentConfig; a value outside the four cases
		/// leaves Config as it was. Progress that already exists is left alone, so the saved league
		/// carries over between tournaments, and only a new GameProgress starts at
		/// Config.StartingLeague.
		/// </summary>
		public static void InitProgress(GameProgress progress)
		{
			switch (The.ApplicationData.Tournament.CurrentConfig)
			{
				case ECurrentConfig.DefaultConfig:
					Config = DefaultConfig.Instance;
					break;
				case ECurrentConfig.ConfigA:
					Config = TestConfigA.Instance;
					break;

				case ECurrentConfig.ConfigB:
					Config = TestConfigB.Instance;
					break;

				case ECurrentConfig.ConfigC:
					Config = TestConfigC.Instance;
					break;

			}
			if(progress.TournamentProgress == null)
			{
				//this is a fresh GameProgress!
				progress.TournamentProgress = new TournamentProgress() { LocalPlayer = new LocalPlayer() { League = Config.StartingLeague } };
			}
		}

		/// <summary>
		/// Starts as DefaultConfig and is replaced by InitProgress; most methods here read it.
		/// </summary>
		public static IConfig Config = DefaultConfig.Instance;

		/// <summary>
		/// Until startTaskTime is set it holds the default DateTime, so the result is large and
		/// positive. It turns negative if the server time moves backwards.
		/// </summary>
		private static TimeSpan GetTimeSinceTaskStarted()
		{
			return TimeServer.GetTime() - startTaskTime;
		}

		/// <summary>
		/// A negative elapsed time also passes the check, so a clock that moves backwards cannot
		/// hold dialogs back forever.
		/// </summary>
		private static bool CanShowDialogs(IMapInternalsForTournament mapInternals)
		{
			return mapInternals.CanShowDialogs && (GetTimeSinceTaskStarted() > TimeSpan.FromMilliseconds(200) || GetTimeSinceTaskStarted() < TimeSpan.Zero);
		}

		/// <summary>
		/// InitProgress has to run before the three tasks are added, because they call
		/// GetTournamentProgress, which throws while progress is null.
		/// </summary>
		public static IEnumerator<object> MainTournamentTask(IMapInternalsForTournament mapInternals)
		{
			if (Config.KillSwitch != EKillSwitch.Off)
			{
				yield break;
			}

			while (!The.SocialManager.IsRaveInitialized())
			{
				yield return null;
			}
			InitProgress(The.Progress);

			startTaskTime = TimeServer.GetTime();

			mapInternals.AddTask(UpdateViewTask(mapInternals));
			mapInternals.AddTask(UpdateModelTask(mapInternals));
			mapInternals.AddTask(AutoShowFinalLeaderboardTask(mapInternals));
		}

		/// <summary>
		/// Checked only once, at start: a saved FinalLeaderboardPending state (for example, after a
		/// restart before the leaderboard was closed) reopens the final leaderboard dialog with the
		/// same arguments the badge click uses.
		/// </summary>
		private static IEnumerator<object> AutoShowFinalLeaderboardTask(IMapInternalsForTournament mapInternals)
		{
			if((GetTournamentProgress()).State == State.FinalLeaderboardPending)
			{
				while(!CanShowDialogs(mapInternals))
				{
					yield return null;
				}
				mapInternals.OnDialogShown(new TournamentDialog(mapInternals, -1, -1, null, null));
			}
		}

		private static IEnumerator<object> UpdateViewTask(IMapInternalsForTournament mapInternals)
		{
			// The states in which the badge is shown; Initial, EndPending, Completed and Invalid
			// hide it.
			Func<State, bool> visible = s => s == State.ActiveAndRegistered || s == State.ActiveNotRegistered || s == State.FinalLeaderboardPending || s == State.GracePeriod || s == State.RewardPending || s == State.UserScorePending;
			var badgeWidget = mapInternals.TournamentBadge;
			var tp = GetTournamentProgress();
			// Starting from Invalid makes the first pass always run the switch. Invalid is not in
			// the visible set, so a visible starting state shows the badge.
			var previousState = State.Invalid;
			var stickerGroup = badgeWidget["StickerGroup"];
			var timerText = badgeWidget["Timer"];
			var rankText = badgeWidget["PlayerPosition"];
			_ = badgeWidget["EventLabels"];
			badgeWidget.Visible = false;
			badgeWidget.Clicked = delegate
			{
				mapInternals.AddTask(BadgeWidgetClickTask(mapInternals));
			};

			// Runs on every widget update in every state; once the soft end has passed, the timer
			// text becomes an empty string.
			badgeWidget.Updated += delegate
			{
				timerText.Text = GetTimeLeftToSoftEndText();
				rankText.Text = The.Progress.TournamentProgress.LocalPlayer.LocalRank.ToString();
			};

			while (true)
			{
				tp = GetTournamentProgress();
				var currentState = tp.State;
				// The state is polled every frame, but animations run only when it changes.
				if (currentState == previousState)
				{
					yield return null;
					continue;
				}

				switch (currentState)
				{
					case State.ActiveNotRegistered:
						// On the first pass the sticker-less default pose is set without playing
						// the Show animation; a later change into this state plays Show.
						if (previousState == State.Invalid)
						{
							badgeWidget.RunAnimation("DefNoSticker");
						}
						else
						{
							badgeWidget.RunAnimation("Show");
						}
						break;
					case State.ActiveAndRegistered:
						badgeWidget.RunAnimation("Def");
						break;
					case State.GracePeriod:
						badgeWidget.RunAnimation("LoadingShow");
						break;
					case State.FinalLeaderboardPending:
						badgeWidget.RunAnimation("LoadingHide");
						// Uses the LocalRank stored by the last score fetch, not a fresh
						// GetPlayerRank.
						if (IsEligibleForReward(tp.LocalPlayer.LocalRank))
						{
							stickerGroup.RunAnimation("Prize");
						}
						else
						{
							stickerGroup.RunAnimation("NoPrize");
						}
						break;
					case State.Initial:
					case State.UserScorePending:
					case State.RewardPending:
					case State.EndPending:
					case State.Completed:
					case State.Invalid:
						break;
					default:
						throw new ArgumentOutOfRangeException();

				}
				// The promo coroutine is yielded from this loop rather than added as a separate
				// task, so state polling pauses while it runs.
				if (visible(currentState) && !visible(previousState))
				{
					badgeWidget.Visible = true;
					yield return ShowPromoTask(mapInternals);
				}
				else if (!visible(currentState) && visible(previousState))
				{
					// The widget is yielded after Hide starts, and it is made invisible only when
					// the loop resumes.
					badgeWidget.RunAnimation("Hide");
					yield return badgeWidget;
					badgeWidget.Visible = false;
				}
				previousState = currentState;
				yield return null;
			}
		}

		/// <summary>
		/// Returns without showing anything if the player chose to hide the reminder, if the promo
		/// was already seen on the city map, if the soft end has passed or if the map disallows
		/// promos. Otherwise it waits until dialogs are allowed and then holds until the dialog
		/// callback sets done.
		/// </summary>
		private static IEnumerator<object> ShowPromoTask(IMapInternalsForTournament mapInternals)
		{
			if (The.Progress.TournamentProgress.TournamentData.DontShowPromo)
			{
				yield break;
			}

			bool isOnCityMap = mapInternals is Map;
			if (isOnCityMap && The.Progress.TournamentProgress.TournamentData.SeenPromoOnCityMap)
			{
				yield break;
			}

			if (GetTimeLeftToSoftEnd().TotalSeconds <= 0 || !mapInternals.CanShowPromo)
			{
				yield break;
			}


			while(!CanShowDialogs(mapInternals))
			{
				yield return null;
			}
			bool done = false;
			mapInternals.OnDialogShown(new PromoTournament((bool accepted, bool hideReminder) =>
			{
				done = true;
				// SeenPromoOnCityMap is set whenever the dialog answers, whichever map it was
				// shown on.
				The.Progress.TournamentProgress.TournamentData.SeenPromoOnCityMap = true;
				if (hideReminder)
				{
					The.Progress.TournamentProgress.TournamentData.DontShowPromo = true;
				}
				if (accepted)
				{
					mapInternals.OnPromoOkButtonPressed();
				}
			}, isOnCityMap));
			while (!done)
			{
				yield return null;
			}
			
		}

		/// <summary>
		/// Waits for dialog permission, then picks a dialog by state. Without network, the
		/// no-internet dialog is shown whatever the state.
		/// </summary>
		private static IEnumerator<object> BadgeWidgetClickTask(IMapInternalsForTournament mapInternals)
		{
			while (!CanShowDialogs(mapInternals))
			{
				yield return null;
			}
			Dialog dialog = null;
			if (Toolbox.IsNetworkAvailable())
			{
				var tp = GetTournamentProgress();
				switch (tp.State)
				{
					case State.Initial:
					case State.RewardPending:
					case State.EndPending:
					case State.Completed:
					case State.Invalid:
						break;
					case State.ActiveNotRegistered:
						// Same callback as in ShowPromoTask but with no completion flag; the
						// city-map argument is always true here.
						dialog = new PromoTournament((accepted, hideReminder) =>
						{
							tp.TournamentData.SeenPromoOnCityMap = true;
							if (hideReminder)
							{
								tp.TournamentData.DontShowPromo = true;
							}
							if (accepted)
							{
								mapInternals.OnPromoOkButtonPressed();
							}
						}, true);
						break;
					case State.ActiveAndRegistered:
						// The dialog reads the flag through failedToUpdateScoresFunc, so it sees a
						// failure reported after it has opened.
						bool failedToUpdateScores = false;
						Func<bool> failedToUpdateScoresFunc = () => failedToUpdateScores;
						var time = TimeServer.GetTime();
						// Refreshes only when enough time has passed since the last fetch.
						// Example: interval 30 s, last fetch 40 s ago gives 30 − 40 = −10 ≤ 0, so
						// it refreshes; last fetch 10 s ago gives 20 > 0, so the cached scores are
						// shown.
						if((TimeSpan.FromSeconds(Config.ScoresRefreshBeforeShowLeaderboardMinInterval) - (time - tp.TournamentData.LastUpdateTime)).TotalSeconds <= 0)
						{
							TaskResult<Func<bool>> isDoneLoadingFuncTaskResult = new TaskResult<Func<bool>>();
							mapInternals.AddTask(UpdateActiveTournamentTask(() => failedToUpdateScores = true, isDoneLoadingFuncTaskResult));
							// UpdateActiveTournamentTask sets Value in its first step. This wait
							// only makes sure the dialog receives a loading predicate; the dialog
							// opens while the fetch may still be running.
							while (isDoneLoadingFuncTaskResult.Value == null)
							{
								yield return null;
							}
							dialog = new TournamentDialog(mapInternals, -1, -1, isDoneLoadingFuncTaskResult.Value, failedToUpdateScoresFunc);
						}
						else
						{
							dialog = new TournamentDialog(mapInternals, -1, -1, null, failedToUpdateScoresFunc);
						}
						break;
					case State.GracePeriod:
					case State.UserScorePending:
						dialog = new AlertDialog("[16712]Calculating scores", false);
						break;
					case State.FinalLeaderboardPending:
						dialog = new TournamentDialog(mapInternals, -1, -1, null, null);
						break;
					default:
						throw new ArgumentOutOfRangeException();

				}
			}
			else
			{
				dialog = new NoInternetConnectionDialog(false, Layer.Alert);
			}
			mapInternals.OnDialogShown(dialog);
		}

		/// <summary>
		/// Handles at most one state step per frame and loops for the life of the map task.
		/// </summary>
		private static IEnumerator<object> UpdateModelTask(IMapInternalsForTournament mapInternals)
		{
			while (true)
			{
				var tp = GetTournamentProgress();
				switch (tp.State)
				{
					case State.Initial:
						if (IsAvailable())
						{
							// The unlock range is copied into saved data so that, once the state
							// leaves Initial, GetTournamentEndTime uses this tournament's range. A
							// zero LastUpdateTime makes the first score refresh due right away.
							The.Progress.TournamentProgress.TournamentData = new TournamentData()
							{
								LastUpdateTime = new DateTime(0),
								ActivationTime = TimeServer.GetTime(),
								CompletionTime = new DateTime(0),
								UnlockRange = Config.UnlockRange,
								LastTimeUpdatedFakePlayers = TimeServer.GetTime(),
								Players = new List<Player>()
							};

							// Score and ranks are reset, but League is kept from the previous
							// tournament.
							LocalPlayer player = tp.LocalPlayer;
							player.Score = 0;
							player.Rank = -1;
							player.LocalRank = 0;
							Logger.Info("gummy tournament activated");
							tp.State = State.ActiveNotRegistered;
							The.ApplicationData.Save();
						}
						break;
					case State.ActiveNotRegistered:
						// A player who never registered skips the grace period and final scoring
						// and goes straight to EndPending.
						if (GetTimeLeftToSoftEnd() < TimeSpan.Zero)
						{
							tp.State = State.EndPending;
							The.ApplicationData.Save();
						}
						break;
					case State.ActiveAndRegistered:
						if (GetTimeLeftToSoftEnd() < TimeSpan.Zero)
						{
							tp.State = State.GracePeriod;
							Console.WriteLine("Tournament Grace Period Started");
							The.ApplicationData.Save();
							break;
						}
						// Repeats the fetch every ScoresRefreshMinInterval seconds, measured from
						// LastUpdateTime.
						var time = TimeServer.GetTime();
						var timeRemaining = (TimeSpan.FromSeconds((Config.ScoresRefreshMinInterval)) - (time - tp.TournamentData.LastUpdateTime));
						if (timeRemaining.TotalSeconds <= 0)
						{
							mapInternals.AddTask(UpdateActiveTournamentTask(() => { }));
						}
						break;
					case State.GracePeriod:
						// The grace period lasts from the soft end to the hard end, which is
						// GracePeriodLength seconds.
						if (GetTimeLeft() < TimeSpan.Zero)
						{
							tp.State = State.UserScorePending;
						}
						break;
					case State.UserScorePending:
						{
							bool failedToUpdateScores = false;
							// The final fetch runs inline. If it fails within 30 days of the end,
							// the task yields 5f and the unchanged state retries on a later pass.
							// After 30 days, the result is taken from local data even when the
							// fetch fails.
							yield return UpdateActiveTournamentTask(() => failedToUpdateScores = true);
							if (TimeServer.GetTime() - GetTournamentEndTime() < TimeSpan.FromDays(30) && failedToUpdateScores)
							{
								yield return 5f;
							}
							else
							{
								// The league changes only here, before the FinalLeaderboardPending
								// state is saved.
								var oldLeague = tp.LocalPlayer.League;
								UpdateLeague();
								var newLeague = tp.LocalPlayer.League;
								tp.State = State.FinalLeaderboardPending;
								The.ApplicationData.Save();
								if (newLeague != oldLeague)
								{
									// A lower League number is the higher tier, since UpdateLeague
									// decrements it on promotion. The event always reports the
									// smaller of the two numbers.
									var league = newLeague < oldLeague ? newLeague : oldLeague;
									var eventType = newLeague < oldLeague ? "promotion" : "demotion";
									DataTracking.FireEvent("meta", "tournament", league.ToString(), eventType, 0, new DataTracking.StatGroup[]
									{
										new DataTracking.StandardStats(),
										new DataTracking.UserStats(),
										new DataTracking.BalanceStats(null),
										new DataTracking.FlagStats(),
										new DataTracking.ABTestStats(),
										new DataTracking.EventStats(true)
									});
								}
								DataTracking.FireEvent("meta", "tournament", Config.Name, "end", 0, new DataTracking.StatGroup[]
								{
									new DataTracking.StandardStats(),
									new DataTracking.UserStats(),
									new DataTracking.BalanceStats(null),
									new DataTracking.FlagStats(),
									new DataTracking.ABTestStats(),
									new DataTracking.EventStats(true)
								});
							}
							break;
						}
					case State.RewardPending:
						{
							// Box size follows the stored LocalRank, while the contents come from
							// a fresh GetPlayerRank; both use the same dense ranking.
							var reward = GetRewardForRank(GetPlayerRank(The.Progress.TournamentProgress)).Select(i => i.TryGenerateBonus()).ToList();
							while(!CanShowDialogs(mapInternals))
							{
								yield return null;
							}
							RewardDialog.BoxType boxType;
							switch (The.Progress.TournamentProgress.LocalPlayer.LocalRank)
							{
								case 1:
									boxType = RewardDialog.BoxType.Super;
									break;
								case 2:
									boxType = RewardDialog.BoxType.Large;
									break;
								case 3:
									boxType = RewardDialog.BoxType.Medium;
									break;
								default:
									boxType = RewardDialog.BoxType.Small;
									break;
							}
							mapInternals.OnDialogShown(new RandomReward(reward, boxType, null, () => mapInternals.RefreshMoneyAndResources()));
							// The state moves to EndPending as soon as the reward dialog is handed
							// over, not when it closes; EndPending then waits for dialog
							// permission again.
							tp.State = State.EndPending;
							The.ApplicationData.Save();
							DataTracking.FireEventCollectChestBonus(reward, "tournament");
							break;
						}
					case State.EndPending:
						{
							while (!CanShowDialogs(mapInternals))
							{
								yield return null;
							}
							// After the farewell message the state becomes Completed, and the next
							// pass resets it to Initial, so a new tournament can activate when
							// IsAvailable allows.
							mapInternals.OnDialogShown(new MapHelperMessage("[16713]The tournament is over! See you in the next one!", Sam.Animation.IdleSmiling, true, false));
							tp.State = State.Completed;
							The.ApplicationData.Save();
							break;
						}

					case State.Completed:
						tp.State = State.Initial;
						break;
					case State.FinalLeaderboardPending:
						break;
					default:
						throw new InvalidOperationException();
				}
				yield return null;
			}
		}

		/// <summary>
		/// Runs only when there are at least as many distinct ranks as promotion and demotion slots
		/// together. Example: promotion 3, demotion 2, rankCount 10: ranks 1–3 move up one league,
		/// ranks 9–10 move down one, and the result is clamped between the two league bounds, in
		/// either order.
		/// </summary>
		private static void UpdateLeague()
		{
			var tp = GetTournamentProgress();
			var oldRank = GetPlayerRank(tp);
			var rankCount = GetRankCount();
			if (rankCount >= Config.LeaguePromotionRankCount + Config.LeagueDemotionRankCount)
			{
				if (oldRank <= Config.LeaguePromotionRankCount)
				{
					tp.LocalPlayer.League--;
				}
				if (oldRank > rankCount - Config.LeagueDemotionRankCount)
				{
					tp.LocalPlayer.League++;
				}
				tp.LocalPlayer.League = Mathf.Clamp(tp.LocalPlayer.League, Math.Min(Config.HighestLeague, Config.LowestLeague), Math.Max(Config.HighestLeague, Config.LowestLeague));
			}
		}

		/// <summary>
		/// The done predicate is published before any work starts, and finally sets done even if
		/// the fetch throws or the enumerator is disposed.
		/// </summary>
		private static IEnumerator<object> UpdateActiveTournamentTask(Action onFail, TaskResult<Func<bool>> isDoneLoadingFuncTaskResult = null)
		{
			bool done = false;
			try
			{
				if (isDoneLoadingFuncTaskResult != null)
				{
					isDoneLoadingFuncTaskResult.Value = () => done;
				}
				var tp = GetTournamentProgress();
				Logger.Info("Updating Tournament Scores");
				tp.TournamentData.LastUpdateTime = TimeServer.GetTime();
				// The count includes the local player, so fewer than LocalLeaderboardSize means
				// the table still has free places.
				if (EnumerateAllPlayers(tp).Count() < Config.LocalLeaderboardSize)
				{
					yield return FillAndUpdateScoresTask(tp, onFail);
				}
				else
				{
					yield return UpdateScoresTask(tp, onFail);
				}
			}
			finally
			{
				done = true;
			}
		}

		/// <summary>
		/// The callback moves work to the main thread. It first updates known players from the
		/// server list, then picks new random opponents to fill the table.
		/// </summary>
		private static IEnumerator<object> FillAndUpdateScoresTask(TournamentProgress tournamentProgress, Action onFail)
		{
			yield return TournamentApi.GetAllTournamentScoresAsync(tournamentProgress, Config, (progress, serverPlayers) =>
			{
				Application.InvokeOnMainThread(() =>
				{
					var localPlayers = progress.TournamentData.Players; //the players we currently have in memory
					var mergedPlayers = new List<Player>();

					//merging local players with server players
					foreach (var serverPlayer in serverPlayers)
					{
						MergePlayer(progress, serverPlayer);
					}

					var lp = progress.LocalPlayer;

					// Candidates are other players in the same environment (any environment when
					// the local one is 'Q'), not already stored. Cheaters are offered only to a
					// local player who is a cheater.
					var opponents = serverPlayers.Where(p =>
							p.Id != lp.Id &&
								(lp.Environment == 'Q' || lp.Environment == p.Environment) &&
								(lp.IsCheater || !p.IsCheater) &&
								localPlayers.Find(i => i.Id == p.Id) == null).ToList();
					// The bound stays fixed during the loop because the stored list grows only at
					// the AddRange below. Example: size 10 with 4 stored adds up to 5 opponents,
					// making 9 plus the local player.
					for (var m = 0; m < Config.LocalLeaderboardSize - 1 - localPlayers.Count(); m++)
					{
						if (!opponents.Any())
						{
							break;
						}
						var opp = opponents.Random();
						opponents.Remove(opp);
						mergedPlayers.Add(opp);
					}

					progress.TournamentData.Players.AddRange(mergedPlayers);
					// Set only once, to the bottom place: the stored player count plus the local
					// player.
					if (progress.TournamentData.LastSeenRank == 0)
					{
						progress.TournamentData.LastSeenRank = progress.TournamentData.Players.Count + 1;
					}
					progress.LocalPlayer.LocalRank = GetPlayerRank(progress);
					The.ApplicationData.Save();
				});
			}, onFail);
		}

		/// <summary>
		/// Asks only for players already known, either the local player or non-fake ones; fake
		/// players' scores are not fetched.
		/// </summary>
		private static IEnumerator<object> UpdateScoresTask(TournamentProgress tournamentProgress, Action onFail)
		{
			yield return TournamentApi.GetFilteredScoresAsync(tournamentProgress, Config,
				EnumerateAllPlayers(tournamentProgress).Where(i => i is LocalPlayer || (i is Player && !(i as Player).IsFake)).Select(i => i.Id), (progress, newPlayers) =>
			{
				Application.InvokeOnMainThread(() =>
				{
					foreach (var serverPlayer in newPlayers)
					{
						MergePlayer(progress, serverPlayer);
					}

					progress.LocalPlayer.LocalRank = GetPlayerRank(progress);
					The.ApplicationData.Save();
				});
			}, onFail);
		}

		/// <summary>
		/// Server entries whose id is neither the local player nor a stored player are ignored.
		/// </summary>
		private static void MergePlayer(TournamentProgress progress, Player newPlayer)
		{
			var lp = progress.LocalPlayer;
			IPlayer player = null;
			if (newPlayer.Id == lp.Id)
			{
				player = lp;
			}
			else
			{
				player = progress.TournamentData.Players.Find(i => i.Id == newPlayer.Id);
			}
			if (player != null)
			{
				player.AssignServerPlayer(newPlayer);
			}
		}



		/// <summary>
		/// Before activation the config's range applies; after it, the range saved at activation
		/// applies.
		/// </summary>
		private static DateTime GetTournamentEndTime()
		{
			if (The.Progress.TournamentProgress == null || The.Progress.TournamentProgress.State == State.Initial)
			{
				return Config.UnlockRange.End;
			}
			return The.Progress.TournamentProgress.TournamentData.UnlockRange.End;
		}

		/// <summary>
		/// Throws outside the Initial state. The window closes GracePeriodLength seconds before the
		/// range end, so no tournament starts when there is no playing time left. It also requires
		/// at least MinLevelsCompleted completed levels.
		/// </summary>
		public static bool IsAvailable()
		{
			var tp = GetTournamentProgress();
			if (tp == null || tp.State != State.Initial)
			{
				throw new InvalidOperationException();
			}
			if (Config.KillSwitch != EKillSwitch.Off)
			{
				return false;
			}
			var now = TimeServer.GetTime();

			var range = new UnlockRange()
			{
				Begin = Config.UnlockRange.Begin,
				End = Config.UnlockRange.End - TimeSpan.FromSeconds(Config.GracePeriodLength),
			};

			if (!range.IsEffectiveInclusive(now))
			{
				return false;
			}
			return (The.Progress.CalcTotalLevelsCompletedInFlow()) < Config.MinLevelsCompleted ? false : true;
		}

		/// <summary>
		/// The soft end is the hard end minus GracePeriodLength; scores are submitted only before
		/// it.
		/// </summary>
		public static TimeSpan GetTimeLeftToSoftEnd()
		{
			return GetTournamentEndTime() - TimeServer.GetTime() - TimeSpan.FromSeconds(Config.GracePeriodLength);

		}

		public static TimeSpan GetTimeLeft()
		{
			return GetTournamentEndTime() - TimeServer.GetTime();
		}

		public static string GetTimeLeftToSoftEndText()
		{
			return GetNiceFormattedTime((long)GetTimeLeftToSoftEnd().TotalSeconds);
		}

		public static string GetTimeLeftText()
		{
			return GetNiceFormattedTime((long)GetTimeLeft().TotalSeconds);
		}

		/// <summary>
		/// Negative times become an empty string. The last argument to Toolbox.GetFormattedTime
		/// switches at the one-minute mark.
		/// </summary>
		private static string GetNiceFormattedTime(long seconds)
		{
			if (seconds < 0)
			{
				return "";
			}
			if (seconds >= 60)
			{
				return Toolbox.GetFormattedTime(seconds, true, false);
			}
			return Toolbox.GetFormattedTime(seconds, true, true);
		}

		/// <summary>
		/// Lazy: stored players come first and the local player last, and the list is read when
		/// enumeration happens.
		/// </summary>
		public static IEnumerable<IPlayer> EnumerateAllPlayers(TournamentProgress progress)
		{
			foreach (var player in progress.TournamentData.Players)
			{
				yield return player;
			}
			yield return progress.LocalPlayer;
		}

		public static bool IsNeedToShowExitConfirmation()
		{
			return CurrentGameScreenScore > 0 &&
				The.Progress.TournamentProgress != null &&
				(The.Progress.TournamentProgress.State == State.ActiveNotRegistered ||
				The.Progress.TournamentProgress.State == State.ActiveAndRegistered);
		}

		/// <summary>
		/// Ranks 1–3 always qualify, plus ConsolationPrizeRankCount ranks after them. Example:
		/// count 7 makes ranks up to 10 eligible.
		/// </summary>
		public static bool IsEligibleForReward(int rank)
		{
			return rank <= 3 || (rank - 3) <= Config.ConsolationPrizeRankCount;
		}

		/// <summary>
		/// Dense ranking: players are sorted by descending score, and the rank grows only between
		/// different scores, so 500, 500, 300 give ranks 1, 1, 2. Sort order among equal scores
		/// does not matter, because a tie group shares one rank.
		/// </summary>
		public static int GetPlayerRank(TournamentProgress progress)
		{
			//assumes this results in just local player if the tournament is still about to start
			var allPlayers = EnumerateAllPlayers(progress).ToList();
			allPlayers.Sort((a, b) => b.Score.CompareTo(a.Score));
			int rank = 1;
			for (int i = 0; i < allPlayers.Count; i++)
			{
				var player = allPlayers[i];
				if (player is LocalPlayer)
				{
					return rank;
				}
				if (i < allPlayers.Count - 1 && player.Score != allPlayers[i + 1].Score) //equal scores share a rank
				{
					rank++;
				}
			}
			throw new InvalidOperationException();
		}

		//Last rank in current tournament
		public static int GetRankCount()
		{
			//assumes this results in just local player if the tournament is still about to start
			var allPlayers = EnumerateAllPlayers(The.Progress.TournamentProgress).ToList();
			allPlayers.Sort((a, b) => b.Score.CompareTo(a.Score));
			int rank = 1;
			for (int i = 0; i < allPlayers.Count; i++)
			{
				var player = allPlayers[i];
				if (i < allPlayers.Count - 1 && player.Score != allPlayers[i + 1].Score) //equal scores share a rank
				{
					rank++;
				}
			}
			return rank;
		}

		/// <summary>
		/// Ranks outside 1–3 that are not eligible get an empty list.
		/// </summary>
		public static List<ChestBonusConfig> GetRewardForRank(int rank)
		{
			List<ChestBonusConfig> list = new List<ChestBonusConfig>();
			switch (rank)
			{
				case 1:
					list = Config.FirstPlaceReward;
					break;
				case 2:
					list = Config.SecondPlaceReward;
					break;
				case 3:
					list = Config.ThirdPlaceReward;
					break;
				default:
					if (Tournament.IsEligibleForReward(rank))
					{
						list = Config.ConsolationReward;
					}
					break;
			}
			return list;
		}

		/// <summary>
		/// A zero increment does nothing, and states other than the two active ones ignore the
		/// call. The sent value is lp.Score plus the increment; lp.Score itself is not changed
		/// here.
		/// </summary>
		public static void SubmitScoreIncrement(long scoreIncrement)
		{
			if (scoreIncrement == 0)
			{
				return;
			}
			var tp = GetTournamentProgress();
			var lp = tp.LocalPlayer;
			switch (tp.State)
			{
				case State.ActiveNotRegistered:
					// After the soft end an unregistered player is no longer registered.
					if (GetTimeLeftToSoftEnd() <= TimeSpan.Zero)
						break;
					// The registration enumerator is run to completion on the calling thread by
					// the empty MoveNext loop. The score is submitted in the success callback,
					// after the state has become ActiveAndRegistered.
					IEnumerator<object> registerInTournament = TournamentApi.RegisterInTournament(tp, Config,
						(progress, tableName) =>
							{
								Application.InvokeOnMainThread(() =>
								{
									progress.TournamentData.TableName = tableName;
									progress.State = State.ActiveAndRegistered;
									The.ApplicationData.Save();
									TournamentApi.SubmitScoreAsync(tp, Config, lp, lp.Score + scoreIncrement);
								});
							},
							() => { });

					while (registerInTournament.MoveNext())
					{
					}
					break;
				case State.ActiveAndRegistered:
					TournamentApi.SubmitScoreAsync(tp, Config, lp, lp.Score + scoreIncrement);
					break;
			}

		}

		/// <summary>
		/// Throws until InitProgress has created progress.
		/// </summary>
		private static TournamentProgress GetTournamentProgress()
		{
			var tp = The.Progress.TournamentProgress;
			if (tp == null)
			{
				throw new InvalidOperationException("The.Progress.TournamentProgress shouldnt be null at that point.");
			}
			return tp;
		}

		private static void ThrowInvalidState(State state, string action)
		{
			throw new InvalidOperationException(string.Format("Tournament performed an action: '{0}' in invalid state '{1}'", action, state));
		}

		/// <summary>
		/// At the final leaderboard, an ineligible player goes to EndPending. An eligible player
		/// has the reward applied at once and moves to RewardPending, where UpdateModelTask shows
		/// the reward dialog. Closing during the grace period queues the calculating alert, and any
		/// state other than the three handled ones throws.
		/// </summary>
		public static void OnTournamentDialogClose(IMapInternalsForTournament mapInternals)
		{
			var tp = GetTournamentProgress();
			switch (tp.State)
			{
				case State.FinalLeaderboardPending:
					if (!IsEligibleForReward(tp.LocalPlayer.LocalRank))
					{
						tp.State = State.EndPending;
					}
					else
					{
						List<ChestBonus> reward = GetRewardForRank(GetPlayerRank(The.Progress.TournamentProgress))
							.Select(i => i.TryGenerateBonus()).ToList();
						Toolbox.Apply(reward);
						tp.State = State.RewardPending;
					}
					The.ApplicationData.Save();
					break;
				case State.GracePeriod:
					mapInternals.AddTask(ShowDialogTask(mapInternals, () => new AlertDialog("[16712]Calculating scores", false)));
					break;
				case State.ActiveAndRegistered:
					break;
				default:
					ThrowInvalidState(tp.State, "Closing Tournament Dialog");
					break;
			}
		}

		/// <summary>
		/// The dialog is built by the factory only after permission is granted, not when the task
		/// is queued.
		/// </summary>
		private static IEnumerator<object> ShowDialogTask(IMapInternalsForTournament mapInternals, Func<Dialog> dialogFunc)
		{
			while (!CanShowDialogs(mapInternals))
			{
				yield return null;
			}
			mapInternals.OnDialogShown(dialogFunc());
		}
	}

}
