/*
 * Runs the first-time-user bingo event, which lives inside the FTUE journey event and stores its
 * state in The.Progress.FTUEJourneyEventProgress.BingoProgress. Init starts a fresh bingo only
 * when the player has completed exactly the configured number of levels. Otherwise it resumes
 * saved progress: it rebuilds the board if needed and refreshes the rewards not yet handed out.
 * The event window opens when the bingo starts and lasts Duration seconds; config is replaced by a
 * fixed test config through the cheat menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using static Match.Analytics.StatisticsSchema.Data.EventData;
using Match.Events.FTUEJourneyEvent;
using Match.Source.Utility;

namespace Match
{
	public sealed class FTUEBingo : Bingo, IFTUEEvent
	{
		/// <summary>
		/// The UnlockRange here has no bounds, so the real window only exists in the saved
		/// Progress.UnlockRange, which StartFTUEBingo builds.
		/// </summary>
		private class FTUEBingoConfig : DefaultBingoConfig
		{
			public override bool Enabled => The.Config.FTUEBingoEnabled;
			public override List<List<ChestBonusConfig>> Rewards => The.Config.FTUEBingoReward;
			public override int MinLevelsCompleted => The.Config.FTUEBingoActivationLevel;

			public override UnlockRange UnlockRange =>
				new UnlockRange { Begin = DateTime.MinValue, End = DateTime.MaxValue };

			public override int GiftBallsRewardAmount => The.Config.FTUEBingoGiftBallsRewardAmount;
			public override int Rounds => The.Config.FTUEBingoRounds;
			/// <summary>
			/// Duration is a new virtual member rather than an override, so StartFTUEBingo casts
			/// config to FTUEBingoConfig to read it; the test config derives from this class, so
			/// the cast holds for both.
			/// </summary>
			public virtual int Duration => The.Config.FTUEBingoDuration;
		}

		/// <summary>
		/// Fixed values for cheat testing; Duration and UnlockRange are inherited from the live
		/// config. The three reward lists match Rounds = 3.
		/// </summary>
		private class TestFTUEBingoConfig : FTUEBingoConfig
		{
			public TestFTUEBingoConfig()
			{
				Rewards = new List<List<ChestBonusConfig>>
				{
					new List<ChestBonusConfig>
					{
						new ChestBonusConfig
						{
							// Equal MinAmount and MaxAmount make each reward amount fixed.
							Type = ChestBonusType.InfiniteLives, MinAmount = 1800, MaxAmount = 1800
						}
					},
					new List<ChestBonusConfig>
					{
						new ChestBonusConfig
						{
							Type = ChestBonusType.Energy, MinAmount = 2, MaxAmount = 2
						},
						new ChestBonusConfig
						{
							Type = ChestBonusType.Shovel, MinAmount = 1, MaxAmount = 1
						}
					},
					new List<ChestBonusConfig>
					{
						new ChestBonusConfig
						{
							Type = ChestBonusType.Earthquake, MinAmount = 1, MaxAmount = 1
						},
						new ChestBonusConfig
						{
							Type = ChestBonusType.Lightning, MinAmount = 1, MaxAmount = 1
						},
						new ChestBonusConfig
						{
							Type = ChestBonusType.Shuffle, MinAmount = 1, MaxAmount = 1
						}
					}
				};
			}

			public override bool Enabled => true;

			public override int MinLevelsCompleted => 22;

			public override List<List<ChestBonusConfig>> Rewards { get; }

			public override int Rounds => 3;

			public override int GiftBallsRewardAmount => 2;
			public override int CityCompletionBallsAmount => 0;
			public override int DailyRewardBallsAmount => 0;
		}

		public override void AddCheatSection(RainbowDash.Menu menu)
		{
			RainbowDash.Section section = menu.Section("FTUE Bingo");
			// Clears progress before swapping in the test config, so activation can run again, but
			// only when TotalLevelsCompletedInFlow is exactly 22.
			section.Item("Activate FTUE Bingo(Test Config)",
				() =>
				{
					ResetBingoProgressCheat();
					config = new TestFTUEBingoConfig();
					GlobalCheats.TryReopenDialog();
				}, IsCheatsEnabled);
			FillCheatSection(section);
		}

		protected override void ResetBingoProgressCheat()
		{
			Progress = null;
			ResetTutorials();
		}

		protected override void FillDebugOverlay(Action<string> writeLine)
		{
			writeLine($"Enabled : {config.Enabled}");
			writeLine($"Max rounds : {config.Rounds}");
			writeLine($"Rewards : {config.Rewards.Count}");
			if (Progress != null)
			{
				writeLine($"Current round : {Progress.LastRewardIndex}");
				if (Progress.PendingBalls.Count > 0)
				{
					writeLine("Pending Balls : " + string.Join(",", Progress.PendingBalls));
				}
			}
			else if (!CheckActivationConditions(out string reason))
			{
				writeLine($"FTUE Bingo event cannot be activated because:\n {reason}");
			}
		}

		public override BingoProgress Progress
		{
			get => The.Progress.FTUEJourneyEventProgress?.BingoProgress;
			// The getter tolerates missing journey progress; the setter needs
			// FTUEJourneyEventProgress to exist.
			protected set => The.Progress.FTUEJourneyEventProgress.BingoProgress = value;
		}

		public FTUEBingo()
		{
			config = new FTUEBingoConfig();
		}

		public override bool IsEnabled()
		{
			// Needs at least MinLevelsCompleted levels, while activation needs exactly that many.
			return
			    config.Enabled &&
			    !IsBlocked() &&
			    !(The.Progress.TotalLevelsCompletedInFlow < config.MinLevelsCompleted);
		}

		public override TimeSpan GetTimeLeft()
		{
			// Before the start, config.UnlockRange.End is DateTime.MaxValue, so time left is huge.
			// For a start at 10:00 with Duration 3600, at 10:45 the result is 15 minutes.
			return (Progress != null ? Progress.UnlockRange.End : config.UnlockRange.End) - TimeServer.GetTime();
		}

		public override bool IsPreActive()
		{
			return IsEnabled() && !IsEnded();
		}

		public override bool IsActive()
		{
			// Progress is read only after base.IsActive() returns true.
			return base.IsActive() && Progress.UnlockRange.IsEffective(TimeServer.GetTime());
		}

		public override bool IsCompleted()
		{
			return Progress != null && base.IsCompleted();
		}

		public override IEnumerator<object> Init()
		{
			if (!config.Enabled)
			{
				yield break;
			}
			if (CheckActivationConditions(out _))
			{
				StartFTUEBingo();
				yield break;
			}
			if (Progress == null || IsCompleted())
			{
				yield break;
			}

			// Restores the saved background index before any new round advances it.
			backgroundIndex = new BingoBackgroundIndex(Progress.BackgroundIndex, Progress.BackgroundIndex, config.BackgroundsCount);

			if (ShouldGenerateNewBoards(Progress))
			{
				StartNewRound(Progress);
			}

			if (IsPreActive())
			{
				var newRewards = GenerateRewards();
				// Keeps the first LastRewardIndex entries and fills the rest from a fresh list.
				// With LastRewardIndex 1 and three rewards, the result is old[0], new[1], new[2].
				Progress.AllRewards = Progress
					.AllRewards
					.Take(Progress.LastRewardIndex)
					.Concat(newRewards.Skip(Progress.LastRewardIndex))
					.ToList();
				The.ApplicationData.Save();
				cardsCompleted = Progress.CurrentRound - 1;
			}
		}

		public void StartFTUEBingo()
		{
			backgroundIndex = new BingoBackgroundIndex(0, 0, config.BackgroundsCount);

			var begin = TimeServer.GetTime();
			var range = new UnlockRange
			{
				Begin = begin,
				End = begin.AddSeconds(((FTUEBingoConfig)config).Duration)
			};
			// The nested BingoBoard initializer sets Board on the BingoBoard that BingoProgress
			// already holds; it does not create a new one.
			var progress = new BingoProgress
			{
				LastRewardIndex = 0,
				AllRewards = GenerateRewards(),
				CityDifficulty = The.Config.GetCityDifficulty(The.Progress.GetCurrentCity()),
				BackgroundIndex = backgroundIndex.Random(),
				UnlockRange = range,
				BingoBoard = { Board = BingoBoard.GenerateBoard() },
				PopupProgress = new PopupProgress()
			};
			Progress = progress;
			ResetTutorials();
			The.ApplicationData.Save();
		}

		/// <summary>
		/// Resets only per-round state; LastRewardIndex, AllRewards and UnlockRange carry over, and
		/// the result is saved at once.
		/// </summary>
		public override void StartNewRound(BingoProgress progress)
		{
			progress.BallsCollected.Clear();
			progress.BingoBoard.RewardReceived = false;
			progress.BingoBoard.Board = BingoBoard.GenerateBoard();
			progress.BackgroundIndex = backgroundIndex.Next();
			progress.LastSeenBallsInQueue.Clear();
			progress.PendingBalls.Clear();
			progress.EndMessageShown = false;
			progress.LoseBallsCountInRow = progress.WinBallsCountInRow = 0;
			progress.CityDifficulty = The.Config.GetCityDifficulty(The.Progress.GetCurrentCity());
			The.ApplicationData.Save();
		}

		private bool CheckActivationConditions(out string failReason)
		{
			// Checks run in order, and the first failure sets the reason. The level count must be
			// equal: with a minimum of 22, players at 21 or 23 fail.
			if (!The.EventManager.FTUEJourneyEvent.IsActive())
			{
				failReason = "FTUE Journey Event is not active";
				return false;
			}
			if (!config.Enabled)
			{
				failReason = "FTUE Bingo Event disabled in config";
				return false;
			}
			if (Progress != null)
			{
				failReason = "FTUE Bingo Event has active or complited progress";
				return false;
			}
			if (The.Progress.TotalLevelsCompletedInFlow != config.MinLevelsCompleted)
			{
				failReason = $"For event activation, last level player must have completed should be {config.MinLevelsCompleted}";
				return false;
			}
			if (config.Rewards == null || config.Rewards.Count == 0)
			{
				failReason = "Config field FTUEBingoReward is empty";
				return false;
			}
			failReason = null;
			return true;
		}

		public bool IsFutureActivationPossible()
		{
			// Stays true while no progress exists and the player has not passed
			// MinLevelsCompleted.
			return config.Enabled && Progress == null && !(The.Progress.TotalLevelsCompletedInFlow > config.MinLevelsCompleted);
		}

		public bool IsEnded()
		{
			// No progress, or completed progress, counts as ended; otherwise the event ends once
			// time left reaches zero.
			if (Progress != null && !IsCompleted())
			{
				return GetTimeLeft().TotalSeconds <= 0;
			}
			return true;
		}

		public override void PopulateEventData(Analytics.StatisticsSchema.Data.EventData.Event data)
		{
			PopulateEventData(data, Progress);
			// Requires Progress; the name suffix is the start date of the window.
			var postfix = Progress.UnlockRange.Begin.ToString("yyyy-MM-dd");
			data.bingo.name = "ftue_bingo_" + postfix;
		}
	}
}
