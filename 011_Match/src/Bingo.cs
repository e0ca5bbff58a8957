using Match.AnimationAcceleration;
using Match.Components;
using Match.RewardDialogs.New;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.GameScreen;
using Match.ScreensAndDialogs.Map;
using static Match.ScreensAndDialogs.Map.ReefCityMap;
using Match.ScreensAndDialogs.StartLevelDialog;
using Match.ReskinnableCity;
using Match.Source.Utility;
using Match.Tutorial;
using ProtoBuf;
using RainbowDash;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TravelMatch.Types;
using TravelMatch.Types.Components;
using TravelMatch.Types.Sam;
using Yuzu;
using Lime;
using static Match.ScreensAndDialogs.GameScreen.GameScreenPayload;
using System.Collections;
using Match.Advertisement;
using static Match.Analytics.StatisticsSchema.Data.EventData;
using static Match.Analytics.StatisticsSchema.Data.EventData.Event;

namespace Match
{
	public class Bingo : Event, IClaimRewardsEvent, IStartLevelEvent
	{
		#region Const
		private const int boardSize = 5;
		private const int minBallNumber = 1;
		private const int maxBallNumber = 75;
		#endregion

		public int CurrentBingoBallsReward;
		public bool EnableBingoBallsForAllRewardsCheat;
		public readonly BingoGift Gift;
		public bool ProcessLastBalls;
		protected BingoBackgroundIndex backgroundIndex;
		protected int cardsCompleted;
		public System.Action BingoDialogOpened;
		protected IBingoConfig config;

		public virtual BingoProgress Progress
		{
			get => The.Progress.BingoProgress;
			protected set => The.Progress.BingoProgress = value;
		}

		public Bingo()
		{
			config = new DefaultBingoConfig();
			Gift = new BingoGift(this);
		}

		public override UnlockRange UnlockRange => config.UnlockRange;

		public override string DataTrackingName => "bingo";

		public override bool IsAssetsAvailable()
		{
			return DLCBundles.Bingo.Installed && DLCBundles.Bingo.IsAttached();
		}

		public override bool IsEnabled()
		{
			return config.Enabled && !IsBlocked();
		}

		public override TimeSpan GetTimeLeft()
		{
			return config.UnlockRange.End - TimeServer.GetTime();
		}

		protected override string GetEventPath()
		{
			return "Bingo";
		}

		public override bool IsPlayerHasSeenEvent()
		{
			return Progress.BadgeProgress.Shown;
		}

		protected override void Disable()
		{
		}

		protected override void UndoDisabling()
		{
		}

		public int GiftBallsRewardAmount => config.GiftBallsRewardAmount;

		public event System.Action AnyLineCompleted;
		public event System.Action TimeLeft;

		public virtual bool IsPreActive()
		{
			return IsEnabled() && The.Progress.HasCompletedEnoughLevelsInFlow(config.MinLevelsCompleted) && IsAvailableInProgress(Progress) && !IsCompleted();
		}

		public override bool IsActive()
		{
			return IsPreActive();
		}

		public static bool IsBoardCompleted()
		{
			var progress = The.EventManager.ActualBingo.Progress;
			var balls = progress.PendingBalls.Concat(progress.BallsCollected).ToList();
			return progress.BingoBoard.IsCompleted(balls);
		}

		public override bool IsCompleted()
		{
			return Progress.CurrentRound > config.Rounds && Progress.BingoBoard.RewardReceived;
		}

		private bool IsAvailableInProgress(BingoProgress progress)
		{
			return progress.UnlockRange.IsEffective(TimeServer.GetTime());
		}

		public static void DisableForTesting()
		{
			The.EventManager.ActualBingo.config = DefaultBingoConfig.Instance;
			The.Config.BingoEnabled = false;
		}

		public override IEnumerator<object> Init()
		{
			var progress = Progress;
			if (!IsEnabled())
			{
				yield break;
			}
			if (NeedRestartBingo(progress))
			{
				RestartBingo(progress);
				yield break;
			}
			backgroundIndex = new BingoBackgroundIndex(progress.BackgroundIndex, progress.BackgroundIndex, config.BackgroundsCount);
			if (ShouldGenerateNewBoards(progress))
			{
				StartNewRound(progress);
			}
			if (IsPreActive())
			{
				var generatedRewards = GenerateRewards();
				progress.AllRewards = progress.AllRewards.Take(progress.LastRewardIndex).Concat(generatedRewards.Skip(progress.LastRewardIndex)).ToList();
				Progress.UnlockRange = config.UnlockRange;
				The.ApplicationData.Save();
				cardsCompleted = progress.CurrentRound - 1;
			}
		}

		public void RestartBingo(BingoProgress progress)
		{
			backgroundIndex = new BingoBackgroundIndex(0, progress.BackgroundIndex, config.BackgroundsCount);
			progress = GenerateNewBingoProgress();
			Progress = progress;
			ResetTutorialOnResetBingoProgress();
			The.ApplicationData.Save();
		}

		private BingoProgress GenerateNewBingoProgress()
		{
			return new BingoProgress
			{
				LastRewardIndex = 0,
				AllRewards = GenerateRewards(),
				CityDifficulty = The.Config.GetCityDifficulty(The.Progress.GetCurrentCity()),
				BackgroundIndex = backgroundIndex.Random(),
				UnlockRange = config.UnlockRange,
				BingoBoard = { Board = BingoBoard.GenerateBoard() },
				PopupProgress = new PopupProgress()
			};
		}

		public IEnumerator<object> UpdateTask()
		{
			while (true)
			{
				if (GetTimeLeft().TotalSeconds <= 0)
				{
					TimeLeft.SafeInvoke();
					yield break;
				}
				yield return null;
			}
		}

		private void IncrementCardsCompletedCount()
		{
			cardsCompleted++;
		}

		private bool NeedRestartBingo(BingoProgress progress)
		{
			if (IsEnabled() && config.UnlockRange.IsEffectiveInclusive(TimeServer.GetTime()) && The.Progress.TotalLevelsCompletedInFlow >= config.MinLevelsCompleted)
			{
				if (IsAvailableInProgress(progress))
				{
					return progress?.BingoBoard?.Board == null;
				}
				return true;
			}
			return false;
		}

		private void FireEvent(string @event, string ballSource, int amount)
		{
			FireEvent("meta", DataTrackingName, @event, ballSource, amount);
		}

		private void FireEvent(string category, string type, string @event, string ballSource, int amount)
		{
			var city = The.Progress.GetCurrentCity();
			DataTracking.FireEvent(category, type, ballSource, @event, amount, new DataTracking.StatGroup[]
			{
				new DataTracking.StandardStats(),
				new DataTracking.LocationStats(city),
				new DataTracking.UserStats(),
				new DataTracking.BalanceStats(city),
				new DataTracking.FlagStats(),
				new DataTracking.ABTestStats(),
				new DataTracking.EventStats()
			});
		}

		private void FireEndEvent()
		{
			var city = The.Progress.GetCurrentCity();
			DataTracking.FireEvent("meta", DataTrackingName, "", "end", 0, new DataTracking.StatGroup[]
			{
				new DataTracking.StandardStats(),
				new DataTracking.LocationStats(city),
				new DataTracking.UserStats(),
				new DataTracking.BalanceStats(city),
				new DataTracking.FlagStats(),
				new DataTracking.ABTestStats(),
				new DataTracking.EventStats(this)
			});
		}

		public override bool NeedToShowExitConfirmation(City city, int level = -1, int subLevel = -1, int tier = -1, bool turnMade = true)
		{
			var identity = new ExtendedLevelIdentity
			{
				LevelIdentity = new LevelIdentity(city, level, subLevel),
				ReefBranch = Gift.CurrentReefBranch,
				Tier = tier,
				ReskinnableCityId = ReskinnableCityConfig.GetReskinnableCityId(city)
			};
			return IsActive() && Gift.NeedToShowExitConfirmation(identity);
		}

		public override bool ShouldBeInEventStats()
		{
			return IsEnabled() && Progress != null && !Progress.EndMessageShown && Progress.UnlockRange.IsEffective(TimeServer.GetTime());
		}

		public override void PopulateEventData(Match.Analytics.StatisticsSchema.Data.EventData.Event data)
		{
			PopulateEventData(data, Progress);
		}

		protected void PopulateEventData(Match.Analytics.StatisticsSchema.Data.EventData.Event data, BingoProgress progress)
		{
			var start = progress.UnlockRange.Begin.ToString("yyyy-MM-dd");
			var bingoData = new Match.Analytics.StatisticsSchema.Data.EventData.Event.Bingo();
			bingoData.name = "bingo_" + start;
			bingoData.start = start;
			bingoData.end = progress.UnlockRange.End.ToString("yyyy-MM-dd");
			bingoData.current_card = progress.CurrentRound;
			bingoData.cards_completed = cardsCompleted;
			bingoData.collected_balls = progress.BallsCollected.Count;
			var winCollectedBalls = progress.BallsCollected.Count(b => progress.BingoBoard.Board.Contains(b));
			bingoData.win_collected_balls = winCollectedBalls;
			if (progress.PendingBalls.Count > 0)
			{
				bingoData.pending_balls = progress.PendingBalls.Count;
				bingoData.win_pending_balls = progress.PendingBalls.Count(b => progress.BingoBoard.Board.Contains(b));
			}
			data.bingo = bingoData;
		}

		public void OnLevelCompleted(int collected, int tier, bool lifeTaken)
		{
			Gift.OnLevelComplete(collected, tier, lifeTaken);
		}

		public static Dialog ShowEventCompletedDialog(BingoProgress progress, bool share = true)
		{
			if (progress.UnlockRange.End <= TimeServer.GetSessionStartTime())
			{
				progress.EndMessageShown = true;
				The.ApplicationData.Save();
				return null;
			}
			progress.EndMessageShown = true;
			The.ApplicationData.Save();
			return new MapHelperMessage(
				The.EventManager.ActualBingo.IsCompleted()
					? "[25686] You've completed all Bingo Rounds! Thank you for playing!"
					: "[25687] The Gummy Bingo event is over! Thanks for playing!",
				null, null, null, null, SamSkin.Default, SamAnimation.Happy, SocialManager.LoginPlacement.Unknown, "");
		}

		public virtual void StartNewRound(BingoProgress progress)
		{
			progress.BallsCollected.Clear();
			progress.UnlockRange = UnlockRange;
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

		public static void ResetTutorials()
		{
			TutorialType.BingoIntroduction.Reset();
			TutorialType.BingoMainTutorial.Reset();
			TutorialType.BingoMainTutorialFirstTime.Reset();
			TutorialType.BingoGift.Reset();
			TutorialType.BingoLoseBall.Reset();
		}

		protected void ResetTutorialOnResetBingoProgress()
		{
			TutorialType.BingoIntroduction.Reset();
			TutorialType.BingoMainTutorial.Reset();
			TutorialType.BingoLoseBall.Reset();
		}

		private void IncreaseRewardIndex(BingoProgress progress)
		{
			var rewardsCount = config.Rewards.Count;
			if (progress.LastRewardIndex == rewardsCount)
			{
				if (Toolbox.QAEnvironment())
				{
					new AlertDialog($"Invalid config, rounds count must be equal to rewards count. Rounds: {config.Rounds}, rewards: {rewardsCount}", Layer.Alert);
					return;
				}
			}
			else
			{
				progress.LastRewardIndex++;
			}
		}

		protected List<RewardList> GenerateRewards()
		{
			RewardList GenerateRewardList(int index)
			{
				return RewardList.Create(ChestBonusExtensions.GenerateBonuses(config.Rewards[index], false, false));
			}

			var rounds = config.Rounds;
			var result = new List<RewardList>();
			for (var i = 0; i < rounds; i++)
			{
				if (config.Rewards.Count > i)
				{
					result.Add(GenerateRewardList(i));
				}
				else
				{
					result.Add(GenerateRewardList(config.Rewards.Count - 1));
				}
			}
			return result;
		}

		public bool ShouldGenerateNewBoards(BingoProgress progress)
		{
			return progress.CurrentRound <= config.Rounds && progress.BingoBoard.RewardReceived;
		}

		public void GenerateBingoBalls(int count, string ballSource = "", int winingBallsCount = 0, int losingBallsCount = 0, bool isIntro = false, bool shouldTriggerWinFlowEvent = true)
		{
			if (!IsActive() && !isIntro)
			{
				return;
			}
			var dispenser = new BingoBallsDispenser(config.WinBallsCountInRowThreshold, config.LoseBallsCountInRowThreshold, minBallNumber, maxBallNumber, Progress);
			for (var i = 0; i < count; i++)
			{
				if (dispenser.IsEmpty)
				{
					break;
				}
				int ball;
				if (winingBallsCount > 0)
				{
					winingBallsCount--;
					ball = dispenser.NextWinBall();
				}
				else if (losingBallsCount > 0)
				{
					losingBallsCount--;
					ball = dispenser.NextLoseBall();
				}
				else
				{
					ball = dispenser.Next();
				}
				Progress.PendingBalls.Add(ball);
			}
			The.ApplicationData.Save();
			FireEvent("collect", isIntro ? "enter_reward" : ballSource, count);
			if (IsBoardCompleted() && shouldTriggerWinFlowEvent)
			{
				AnyLineCompleted.SafeInvoke();
			}
		}

		private List<int> ProcessPendingBalls(BingoProgress progress)
		{
			var pendingBalls = progress.PendingBalls;
			progress.BallsCollected.AddRange(progress.PendingBalls);
			progress.PendingBalls = new List<int>();
			The.ApplicationData.Save();
			return pendingBalls;
		}

		public BingoDialog ShowDialog(City? city = null)
		{
			return new BingoDialog(Progress, this, city);
		}

		public ChestBonus GetCityCompletionBingoBallsReward()
		{
			return new ChestBonus { Type = ChestBonusType.BingoBall, Amount = config.CityCompletionBallsAmount };
		}

		public ChestBonus GetDailyRewardBingoBallsReward()
		{
			return new ChestBonus { Type = ChestBonusType.BingoBall, Amount = config.DailyRewardBallsAmount };
		}

		public static bool IsAvailableOnCityMap(City? city)
		{
			return !city.HasValue || !city.Value.IsStreakEventCity() && !city.Value.IsWeekendGetawayCity();
		}

		public IEnumerator<object> ShowIntroductionTutorialTask(BingoBadge bingoBadge, City? city)
		{
			if (bingoBadge.Root != null)
			{
				Dialog bingoDialog = null;
				var closeMode = TutorialType.BingoMainTutorialFirstTime.IsShown() ? TutorialCloseMode.TapAnywhere : TutorialCloseMode.ManualBlocking;
				var info = new TutorialInfo
				{
					Text = "[23422]Here comes the Bingo! Take part in the game and win rewards! Tap to learn more.",
					Accent = TutorialAccent.Badge,
					CalcTargetPoints = () => new Vector2[]
					{
						bingoBadge.Root["BtnEvent"].CalcCenterInSpaceOf(The.World)
					},
					SamAnimation = SamAnimation.WelcomeBack,
					CloseMode = closeMode,
					UpdateHighlightEveryFrame = true,
					AccentAreaHitCallback = scene =>
					{
						scene.Close(false);
						bingoDialog = ShowDialog(city);
					}
				};
				var tutorial = new TutorialScene(info, Layer.DialogTutorial, city, null, null);
				tutorial.ReloadFrame();
				while (!tutorial.Closed)
				{
					yield return null;
				}
				TutorialType.BingoIntroduction.SetAsShown();
				if (bingoDialog != null)
				{
					yield return bingoDialog.WaitTillClosed();
				}
			}
		}

		public IEnumerator<object> ShowLoseBingoBallTutorial(Widget widget, City? city, Layer layer = Layer.DialogTutorial)
		{
			var tutorial = new TutorialScene(new TutorialInfo
			{
				Text = "[25668] If you quit, you'll lose a chance to get Bingo balls from the current level!",
				Accent = TutorialAccent.Circle,
				CalcTargetPoint = () => widget.CalcCenterInSpaceOf(The.World),
				CalcCircleAccentRadius = () =>
				{
					var aabb = widget.CalcAABBInSpaceOf(The.World);
					return Mathf.Sqrt(aabb.Width * aabb.Width + aabb.Height * aabb.Height) / 2.5f;
				},
				SamAnimation = SamAnimation.WelcomeBack,
				CloseMode = TutorialCloseMode.TapAnywhere,
				UpdateHighlightEveryFrame = true
			}, layer, city, null, null);
			tutorial.ReloadFrame();
			yield return tutorial.Dialog.WaitTillClosed();
		}

		public TutorialInfo GetBingoBallGiftTutorialInfo(Widget target)
		{
			return new TutorialInfo
			{
				Text = "[23424]Check it out! There's a Bingo ball available on this level, but you have to win on this attempt to claim it",
				Highlight = TutorialHighlight.None,
				CalcTargetPoint = () => target.CalcPositionInSpaceOf(The.World),
				Accent = TutorialAccent.Circle,
				CloseMode = TutorialCloseMode.TapAnywhere,
				CalcCircleAccentRadius = () =>
				{
					var aabb = target.CalcAABBInSpaceOf(The.World);
					return Mathf.Sqrt(aabb.Width * aabb.Width + aabb.Height * aabb.Height) / 1.5f;
				}
			};
		}

		private bool IsNumberOnBingoBoard(int number, BingoProgress progress)
		{
			return progress.BingoBoard.IsNumberOnBoard(number);
		}

		public virtual GameScreenIcon GetGameScreenEventIcon(System.Action onClick)
		{
			return new BingoGameScreenIcon(this, onClick);
		}

		public Widget GetClaimRewardsIcon(Rewards rewards)
		{
			var icon = Node.Load<Widget>("Shell/Events/Bingo/ClaimRewardsBadge");
			icon.RunAnimation("Def");
			icon.Find<SimpleText>("Counter/Counter").Text = rewards.BingoBalls.ToString().Localize();
			icon["CounterGroup"].RunAnimation(rewards.BingoBalls > 1 ? "Show" : "Hidden");
			return icon;
		}

		public bool ShouldShowIcon(Rewards rewards, City city)
		{
			return rewards.BingoBalls > 0 && IsAssetsAvailable() && IsActive();
		}

		public Widget GetStartLevelInfoIcon(StartLevelDialogData data)
		{
			var iconWidget = Node.Load<Widget>("Shell/Events/Bingo/StartLevelBadge");
			var goalsGroup = iconWidget["GoalsGroup"];
			goalsGroup.HitTestTarget = true;
			var levelIdentity = new LevelIdentity(data.City, data.LevelIndex, data.SubLevelIndex);
			var highlightedPrelevels = Progress.BingoGiftHighlightedPrelevels;
			var reefBranch = Gift.CurrentReefBranch;
			highlightedPrelevels.Add(levelIdentity.ToExtendedLevelIdentity(reefBranch, data.NormalLevelTier));
			The.ApplicationData.Save();
			var counter = iconWidget.Find<SimpleText>("Counter/Counter");
			var ballsAmount = GiftBallsRewardAmount;
			counter.Text = ballsAmount.ToString().Localize();
			iconWidget["CounterGroup"].RunAnimation(ballsAmount > 1 ? "Show" : "Hidden");

			void OnTimeLeft()
			{
				iconWidget.Visible = false;
			}

			void OnDialogClosed()
			{
				TimeLeft -= OnTimeLeft;
				data.Dialog.Closed -= OnDialogClosed;
			}

			goalsGroup.Clicked = () => data.Root.Tasks.Add(ShowStartLevelTutorial(iconWidget, data));
			TimeLeft += OnTimeLeft;
			data.Dialog.Closed += OnDialogClosed;
			return iconWidget;
		}

		public bool IsActiveOnStartLevelDialog(StartLevelDialogData data)
		{
			return IsActive() && IsAssetsAvailable() && !data.So && data.NormalLevelTier != 3 && Gift.ShouldContainBingoBallsOnLevel(data.City, data.LevelIndex, data.SubLevelIndex, data.NormalLevelTier);
		}

		public IEnumerator<object> ShowStartLevelTutorial(Widget target, StartLevelDialogData data)
		{
			if (data.NormalLevelTier >= 3)
			{
				yield break;
			}
			var info = GetBingoBallGiftTutorialInfo(target);
			var tutorial = data.Dialog.ShowTutorialScene(info, data.City, null, null);

			void CloseTutorial()
			{
				tutorial.Close(true);
				data.Dialog.Hidden -= CloseTutorial;
				TimeLeft -= CloseTutorial;
			}

			data.Dialog.Hidden += CloseTutorial;
			TimeLeft += CloseTutorial;
			while (!tutorial.Closed)
			{
				yield return null;
			}
		}

		protected bool IsCheatsEnabled()
		{
			return !(Dialog.Top is BingoDialog);
		}

		public override void AddCheatSection(RainbowDash.Menu menu)
		{
			var section = menu.Section("Bingo");
			section.Item("Activate Bingo(Test Config)", () =>
			{
				Progress = new BingoProgress();
				ResetTutorialOnResetBingoProgress();
				config = new TestBingoConfig();
				The.Config.BingoEnabled = true;
				GlobalCheats.TryReopenDialog();
			}, IsCheatsEnabled);
			FillCheatSection(section);
		}

		protected void FillCheatSection(RainbowDash.Section section)
		{
			section.CheckBox("Enable Bingo", () => The.Config.BingoEnabled, () =>
			{
				The.Config.BingoEnabled = !The.Config.BingoEnabled;
			});
			section.Item("Add N balls", () =>
			{
				var dialog = new TextInputDialog("Balls count", new Regex("^[1-9]\\d*$"), "Only positive numbers are viable");
				dialog.Closed += amount =>
				{
					GenerateBingoBalls(int.Parse(amount));
				};
			}, IsCheatsEnabled);
			section.Item("Add ball with number", () =>
			{
				var dialog = new TextInputDialog("Ball number", new Regex("^[1-9]\\d*$"), "Only positive numbers are viable");
				dialog.Closed += amount =>
				{
					var number = int.Parse(amount);
					if (!Progress.BallsCollected.Contains(number) && !Progress.PendingBalls.Contains(number))
					{
						Progress.PendingBalls.Add(number);
					}
				};
			}, () => Progress != null && IsCheatsEnabled());
			section.Item("Add win balls", () =>
			{
				var dialog = new TextInputDialog("Balls count", new Regex("^[1-9]\\d*$"), "Only positive numbers are viable");
				dialog.Closed += amount =>
				{
					GenerateBingoBalls(int.Parse(amount), "", int.Parse(amount), 0);
				};
			}, () => Progress != null && IsCheatsEnabled());
			section.Item("Add lose balls", () =>
			{
				var dialog = new TextInputDialog("Balls count", new Regex("^[1-9]\\d*$"), "Only positive numbers are viable");
				dialog.Closed += amount =>
				{
					GenerateBingoBalls(int.Parse(amount), "", 0, int.Parse(amount));
				};
			}, () => Progress != null && IsCheatsEnabled());
			section.Item("Set bingo round number", () =>
			{
				var dialog = new TextInputDialog("Progress", new Regex("\\d+"), "");
				dialog.Closed += amount =>
				{
					Progress.LastRewardIndex = int.Parse(amount) - 1;
					The.ApplicationData.Save();
				};
			}, () => Progress != null && IsCheatsEnabled());
			section.Item("Reset bingo balls dispenser", () =>
			{
				Progress.WinBallsCountInRow = 0;
				Progress.LoseBallsCountInRow = 0;
				The.ApplicationData.Save();
			}, () => Progress != null && IsCheatsEnabled());
			section.Item("Remove collected balls", () =>
			{
				Progress.BallsCollected.Clear();
				Progress.PendingBalls.Clear();
			}, () => Progress != null && IsCheatsEnabled());
			section.Item("Remove balls in queue", () =>
			{
				Progress.LastSeenBallsInQueue.Clear();
			}, () => Progress != null && IsCheatsEnabled());
			section.Item("Reset progress and tutorials", () =>
			{
				ResetBingoProgressCheat();
			}, IsCheatsEnabled);
			section.Item("Reset tutorials", () =>
			{
				ResetTutorials();
			}, IsCheatsEnabled);
			section.CheckBox("Toggle bingo balls for all rewards", () => EnableBingoBallsForAllRewardsCheat, () =>
			{
				EnableBingoBallsForAllRewardsCheat = !EnableBingoBallsForAllRewardsCheat;
			});
			section.Item("Let next bingo ball will be the last", () =>
			{
				var board = Progress.BingoBoard;
				foreach (var number in Enumerable.Range(1, maxBallNumber).Where(n => !board.IsNumberOnBoard(n)))
				{
					Progress.PendingBalls.Add(number);
				}
				Progress.BallsCollected.Clear();
				for (var i = 0; i < 20; i++)
				{
					if ((i + 1) % 5 != 0 && board.Board[i] > 0)
					{
						Progress.PendingBalls.Add(board.Board[i]);
					}
				}
			}, () => Progress != null && IsCheatsEnabled());
			if (Dialog.Top is Match.ScreensAndDialogs.Map.Map map)
			{
				section.Item("Reset bingo gifts on current city", () =>
				{
					Gift.RemoveLevelsFromCity(map.City);
				});
			}
		}

		protected virtual void ResetBingoProgressCheat()
		{
			Progress = new BingoProgress();
			ResetTutorials();
		}

		protected override void FillDebugOverlay(Action<string> writeLine)
		{
			writeLine($"Enabled : {config.Enabled}");
			writeLine($"Current round : {Progress.LastRewardIndex}");
			writeLine($"Max rounds : {config.Rounds}");
			writeLine($"Rewards : {config.Rewards.Count}");
			if (Progress.PendingBalls.Count > 0)
			{
				writeLine("Pending Balls : " + string.Join(",", Progress.PendingBalls));
			}
		}

		public class BingoGameScreenIcon : GameScreenEventIcon<Bingo>
		{
			public BingoGameScreenIcon(Bingo @event, Action onClick) : base(@event, onClick)
			{
			}

			protected override void InitializeInternal(GameScreenPayload levelPayload, Widget root)
			{
				root.RunAnimation("Shown");
				root["Goals"].RunAnimation("Bingo");
				root["LikeCounter"].Text = @event.GiftBallsRewardAmount.ToString();
				Update(0);
			}

			public override bool ShouldBeShown(GameScreenPayload levelPayload)
			{
				return levelPayload.SoIndex == -1 && @event.Gift.ShouldContainBingoBallsOnLevel(levelPayload.LevelIdentity, levelPayload.Tier);
			}

			public override void Update(int count)
			{
			}
		}

		public class BingoBackgroundIndex
		{
			readonly Random random;
			readonly int maxCount;
			int index;
			readonly int lastBackground;

			public BingoBackgroundIndex(int index, int lastBackground, int maxCount)
			{
				this.lastBackground = lastBackground;
				this.index = index;
				this.maxCount = maxCount;
				random = new Random();
			}

			public int Random()
			{
				int val = 0;

				do
				{
					val = random.Next(1, maxCount);
				}
				while (lastBackground == val);

				index = val;

				return index;
			}

			public int Next()
			{
				if (index + 1 < maxCount)
					index++;
				else
					index = 1;
				return index;
			}
		}

		private class BingoBallTracker
		{
			struct Ball
			{
				public readonly int Number;
				public readonly bool IsWinningBall;
				public bool IsAd;

				public Ball(int number, bool winningBall)
				{
					Number = number;
					IsWinningBall = winningBall;
					IsAd = false;
				}

				public static Ball AdBall => new Ball(-1, false) { IsAd = true };
			}
			#region Const

			private const int maxVisibleBalls = 6;

			private const float minBallsAnimationSpeed = 1.3f;
			private const float maxBallsAnimationSpeed = 5f;
			private const int ballsCountForMaxSpeed = 15;
			private const float ballsAppearDelay = 0.2f;
			private const float ballsAfterDaubDelay = 0f;

			#endregion
			enum BallStatus
			{
				Hidden,
				RevealedWin,
				RevealedLose,
				Ad
			}

			private readonly Widget root;
			private readonly BingoProgress progress;
			private List<int> lastSeenBallsInQueue;
			private readonly List<Ball> currentBalls = new List<Ball>();
			private readonly Bingo bingo;
			private readonly AnimationAccelerator animationAccelerator;
			private readonly BingoCard bingoBoard;
			private readonly Widget ballsGroup;
			private readonly Widget newBall;
			private readonly Widget hidingBall;
			private readonly Widget firstBall;
			private int ballsInQueue;

			public System.Action AdvertisementShownCallback;
			public bool IsBingoAdBallPresented { get; private set; }

			public BingoBallTracker(Bingo @event, Widget root, AnimationAccelerator animationAccelerator, BingoCard bingoBoard)
			{
				this.root = root;
				this.animationAccelerator = animationAccelerator;
				this.bingoBoard = bingoBoard;
				bingo = @event;
				progress = @event.Progress;
				ballsGroup = root["Balls"];
				newBall = ballsGroup["Ball6"];
				hidingBall = ballsGroup["Ball0"];
				firstBall = ballsGroup["Ball1"];
			}

			public void SetupCollectedBallsInQueue(List<int> pendingBalls)
			{
				lastSeenBallsInQueue = progress.LastSeenBallsInQueue.ToList();
				var shownBalls = NumbersToBalls(lastSeenBallsInQueue);
				UpdateBallsInQueue(pendingBalls);
				if (pendingBalls.Count == 0 && progress.HasBingoBallWithAd)
				{
					IsBingoAdBallPresented = true;
					if (shownBalls.Count == maxVisibleBalls)
						shownBalls.RemoveAt(0);
					shownBalls.Add(Ball.AdBall);
				}
				for (var i = 0; i < shownBalls.Count; i++)
				{
					SetupShownBall(i, shownBalls[i]);
				}

				currentBalls.Clear();
				foreach (var number in lastSeenBallsInQueue)
				{
					currentBalls.Add(new Ball(number, bingo.IsNumberOnBingoBoard(number, progress)));
				}

				ballsInQueue = lastSeenBallsInQueue.Count;
			}

			private void SetupShownBall(int index, Ball ball)
			{
				var ballWidget = ballsGroup[$"Ball{index + 1}"];
				SetupBallWidget(ballWidget, ball.Number, ball.IsWinningBall ? BallStatus.RevealedWin : BallStatus.RevealedLose, ball.IsAd);
				animationAccelerator.RunAnimation(ballWidget, "Shown");
			}

			private List<Ball> NumbersToBalls(List<int> balls)
			{
				return balls.Select(n => new Ball(n, progress.BingoBoard.IsNumberOnBoard(n))).ToList();
			}

			public void UpdateBallsInQueue(List<int> pendingBalls)
			{
				var previewBalls = progress.LastSeenBallsInQueue.Concat(pendingBalls).ToList();
				progress.LastSeenBallsInQueue = previewBalls.Skip(Math.Max(previewBalls.Count - maxVisibleBalls, 0)).ToList();
				The.ApplicationData.Save();
			}

			private float GetAnimationSpeedForBalls(int ballsCount, int maxBallsCount)
			{
				var maxSpeed = Mathf.Lerp((float)Math.Min((float)maxBallsCount / ballsCountForMaxSpeed, 1f), minBallsAnimationSpeed, maxBallsAnimationSpeed);
				return Mathf.Lerp((float)(maxBallsCount - ballsCount) / maxBallsCount, minBallsAnimationSpeed, maxSpeed);
			}

			private IEnumerator<object> ShowBall(int index, Ball ball)
			{
				var ballWidget = ballsGroup[$"Ball{index}"];
				SetupBallWidget(ballWidget, ball.Number, BallStatus.RevealedLose, ball.IsAd);
				yield return animationAccelerator.RunAnimation(ballWidget, "Show");
				if (ball.IsWinningBall)
				{
					ballWidget["Ball"].RunAnimation("ActiveReveal");
					ballWidget["Shading"].RunAnimation("ActiveReveal");
				}
				yield return animationAccelerator.Delay(ballsAppearDelay);
			}

		private IEnumerator<object> ShowBallsTask(List<Ball> pendingBalls)
		{
			var pendingBallsCount = pendingBalls.Count;
			if (pendingBallsCount == 0)
			{
				yield break;
			}

			The.SoundManager.PlayMusic("Bingo/MusicForBallsMovingLoopBingo", true, 1f, 0.5f);

			yield return root["Balls"].RunAnimation("HighlightShow", "CounterAni");

			var rollingBallsCount = pendingBallsCount;
			foreach (var ball in pendingBalls)
			{
				var animationSpeed = GetAnimationSpeedForBalls(rollingBallsCount, pendingBallsCount);
				yield return RollBall(ball, animationSpeed);
				rollingBallsCount--;
				yield return bingoBoard.DaubNumber(ball.Number);
				yield return animationAccelerator.Delay(ballsAfterDaubDelay);
			}

			yield return root["Balls"].RunAnimation("HighlightHide", "CounterAni");
		}

		private IEnumerator<object> RollBall(Ball ball, float animationSpeed)
			{
				if (ballsInQueue < maxVisibleBalls)
				{
					ballsInQueue++;
					yield return ShowBall(ballsInQueue, ball);
				}
				else
				{
					yield return SetupAndHide(hidingBall, currentBalls[0], firstBall);

					for (var i = 1; i < maxVisibleBalls; i++)
					{
						ShiftBalls(ballsGroup[$"Ball{i}"], currentBalls[i], animationSpeed);
					}

					yield return SetupAndShowNewBall(newBall, firstBall, ball, animationSpeed);

					currentBalls.RemoveAt(0);

					yield return firstBall;
					yield return newBall;
					yield return hidingBall.WaitUntilMarker("Hidden");
					if (ball.IsWinningBall)
					{
						yield return WaitForWinReveal(newBall);
					}
				}
				currentBalls.Add(ball);
			}

			public IEnumerator<object> ShowBallsTask(List<int> pendingBalls)
			{
				var pendingBallsToSpawn = pendingBalls.Select(n => new Ball(n, bingo.IsNumberOnBingoBoard(n, progress))).ToList();
				yield return ShowBallsTask(pendingBallsToSpawn);
			}

			private object WaitForWinReveal(Widget newBall)
			{
				var arrivalAnimation = animationAccelerator.RunAnimation(newBall["Ball"], "FastReveal");
				animationAccelerator.RunAnimation(newBall["Shading"], "FastReveal");
				return arrivalAnimation.WaitUntilMarker("FastRevealed");
			}

			private IEnumerator<object> SetupAndShowNewBall(Widget newBall, Widget firstBall, Ball ball, float animationSpeed)
			{
				newBall.Visible = false;
				yield return firstBall.WaitUntilMarker("Switch");
				newBall.Visible = true;
				SetupBallWidget(newBall, ball.Number, BallStatus.RevealedLose, ball.IsAd);
				newBall.AnimationSpeed = animationSpeed;
				newBall["Ball"].RunAnimation("InactiveRevealed");
				newBall["Shading"].RunAnimation("InactiveRevealed");
				animationAccelerator.RunAnimation(newBall, "MoveNew");
			}

			private void ShiftBalls(Widget ballWidget, Ball ball, float animationSpeed)
			{
				ballWidget["Ball"].RunAnimation("InactiveRevealed");
				ballWidget["Shading"].RunAnimation("InactiveRevealed");
				ballWidget.AnimationSpeed = animationSpeed;
				var status = ball.IsWinningBall ? BallStatus.RevealedWin : BallStatus.RevealedLose;
				SetupBallWidget(ballWidget, ball.Number, status, ball.IsAd);
				animationAccelerator.RunAnimation(ballWidget, "MoveFromPrevious");
			}

			private IEnumerator<object> SetupAndHide(Widget hidingBall, Ball ball, Widget firstBall)
			{
				var status = ball.IsWinningBall ? BallStatus.RevealedWin : BallStatus.RevealedLose;
				SetupBallWidget(hidingBall, ball.Number, status, ball.IsAd);
				SetupBallWidget(firstBall, ball.Number, BallStatus.RevealedLose, ball.IsAd);
				hidingBall.RunAnimation("Shown");
				yield return hidingBall.WaitUntilMarker("Shown");
				firstBall.Visible = false;
				animationAccelerator.RunAnimation(hidingBall, "Hide");
				yield return hidingBall.WaitUntilMarker("HideSwitch");
				firstBall.Visible = true;
			}

			private void SetupBallWidget(Widget widget, int number, BallStatus status, bool isAd)
			{
				if (isAd)
				{
					widget.RunAnimation("On", "AdMon");
					widget.ApplyAnimationImmediately(recursive: true);
					var adButton = widget["AdBtn"] as Button;
					var originLayer = adButton.Layer;
					adButton.Layer = 24;
					adButton.Clicked = () =>
					{
						AdvertisementShownCallback();
						adButton.Layer = originLayer;
					};
					The.AdvertisementManager.FireAdvertismentProposedDataTrackingEvent(AdvertisementLocation.Bingo);
				}
				else
				{
					widget.RunAnimation("Off", "AdMon");
					widget.ApplyAnimationImmediately(recursive: true);
					widget["Text"].Text = number.ToString();
					var colorAndLetterIndex = (number / ballsCountForMaxSpeed) + ((number % ballsCountForMaxSpeed) != 0 ? 1 : 0);
					animationAccelerator.RunAnimation(widget["ColorGroup"], colorAndLetterIndex.ToString());
					animationAccelerator.RunAnimation(widget["LetterGroup"], colorAndLetterIndex.ToString());
					var ballBackground = widget["Ball"];
					switch (status)
					{
						case BallStatus.RevealedWin:
							animationAccelerator.RunAnimation(ballBackground, "Active", "Active/Inactive");
							ballBackground.ApplyAnimationImmediately(recursive: true);
							break;
						case BallStatus.RevealedLose:
							animationAccelerator.RunAnimation(ballBackground, "Inactive", "Active/Inactive");
							ballBackground.ApplyAnimationImmediately(recursive: true);
							break;
					}
				}
			}

			public void ResetTracker()
			{
				ballsInQueue = 0;
				currentBalls.Clear();
				lastSeenBallsInQueue.Clear();
				for (int i = 0; i <= maxVisibleBalls; i++)
				{
					root[$"Ball{i}"].RunAnimation("Def");
				}
			}

			public IEnumerator<object> ShowAdBall()
			{
				IsBingoAdBallPresented = false;
				yield return 0.5f;
				yield return RollBall(Ball.AdBall, minBallsAnimationSpeed);
			}

			public void RemoveLastBall()
			{
				var ball = currentBalls.Last();
				var index = currentBalls.IndexOf(ball) + 1;
				var ballNode = ballsGroup[$"Ball{index}"];
				ballNode.RunAnimation("Hidden");
				ballNode.ApplyAnimationImmediately(recursive: true);
				ballsInQueue--;
				currentBalls.Remove(ball);
			}

			public void AfterAdShown()
			{
				if(currentBalls.Count > 0)
				{
					RemoveLastBall();
				}
				IsBingoAdBallPresented = false;
			}
		}

		private class BingoCard
		{
			private readonly Widget root;
			private readonly Widget boardWidget;
			private readonly BingoProgress progress;
			private readonly AnimationAccelerator stampAccelerator;

			public BingoCard(Bingo @event, Widget root, AnimationAccelerator commonAccelerator)
			{
				this.root = root;
				stampAccelerator = new AnimationAccelerator(3f);
				commonAccelerator.AccelerationEnabled += () => stampAccelerator.Accelerate();
				commonAccelerator.AccelerationDisabled += () => stampAccelerator.Decelerate();
				progress = @event.Progress;
				boardWidget = root["BingoBoard1"];
			}

			public void Setup()
			{
				var bingoBoard = progress.BingoBoard;
				var collectedBalls = progress.BallsCollected;
				for (var x = 0; x < 5; x++)
				{
					for (var y = 0; y < 5; y++)
					{
						var boardPart = bingoBoard.GetNumberAtPosition(x, y);
						var bingoBall = boardWidget[$"{x}{y}"];
						bingoBall["Back"].RunAnimation($"{x + 1}");
						bingoBall["Text"].Text = bingoBall["SpotText"].Text = boardPart.ToString();
						if (boardPart == -1)
						{
							bingoBall.RunAnimation("CenterEnd");
						}
						else
						{
							if (collectedBalls.Contains(boardPart))
							{
								bingoBall.RunAnimation("Completed");
							}
							else
							{
								bingoBall.RunAnimation("Def");
							}
						}
					}
				}
				root["BingoBoards"].RunAnimation("1");
			}

			public IEnumerator<object> DaubNumber(int number)
			{
				if (progress.BingoBoard.TryGetNumberPosition(number, out var position))
				{
					var widget = root["BingoBoard1"][$"{position.X}{position.Y}"];
					var stashedLayer = widget["FXs"].Layer;
					widget["FXs"].Layer = 24;
					yield return stampAccelerator.Delay(0.5f);
					yield return stampAccelerator.RunAnimation(widget, "Complete");
					widget["FXs"].Layer = stashedLayer;
				}
			}
		}

		private class BingoDialogIntroductionTutorialFlow
		{
			private readonly Widget root;
			private readonly Widget infoButton;
			private readonly Widget bingoBoard;
			private readonly Widget bingoNewRound;
			private readonly Widget bingoBoardsGroup;
			private readonly Widget rightPanel;
			private readonly Widget ballsTracker;
			private readonly Widget chest;
			private readonly Frame tutorialScene;
			private readonly BingoUI ui;
			public BingoDialogIntroductionTutorialFlow(BingoUI ui, Widget root)
			{
				this.root = root;
				this.ui = ui;
				infoButton = root["IcoInfoGroup"];
				bingoBoard = root["BingoBoard1"];
				bingoNewRound = Node.Load<Widget>("Shell/Events/Bingo/BingoNewRound");
				bingoNewRound["Title"].Text = "[25690] First Round!".Localize();
				bingoBoardsGroup = root["BingoBoardsGroup"];
				rightPanel = root["RightPanel"];
				ballsTracker = root["Balls"];
				chest = root["Reward"];
				tutorialScene = Node.Load<Frame>("Shell/Events/Bingo/BingoTutorial.Auto.Small");
			}

			public IEnumerator<object> Show()
			{
				ui.DisableInput();
				ui.HideUIImmediately();
				yield return ui.ShowBingoAnnouncementTask(bingoNewRound);
				yield return rightPanel.RunAnimation("Show");
				var rewardFlown = new ChestFlyAnimation(chest, "StartNewRound", root["TargetForFlyingChestOnRoundStart"], root["TargetForFlyingChestOnRoundEnd"]);
				yield return rewardFlown.Run();
				bingoBoardsGroup.RunAnimation("Show");
				ballsTracker.RunAnimation("Show");
				yield return bingoBoardsGroup;
				ui.ShowTopPanel();
				yield return 1.0f;
				yield return ShowWelcomeTutorial();
				ui.DisableInfoButton();
				yield return ShowBingoDiagram();
				yield return ShowGiftDiagram();
			}

			private IEnumerator<object> ShowBingoDiagram()
			{
				var bingoDiagram = new BingoDiagram(The.EventManager.ActualBingo, false);
				yield return bingoDiagram.WaitForDisappear();
			}

			private IEnumerator<object> RunFirstTimeHighlightAnimation()
			{
				yield return bingoBoard.RunAnimation("FirstTime");
				yield return root["RightPanel"].RunAnimation("FirstTime");
			}

			private IEnumerator<object> ShowWelcomeTutorial()
			{
				TutorialInfo info = new TutorialInfo
				{
					PositionMode = PositionMode.AutomaticPreferHorizontal,
					ForcePlacement = TutorialPlacement.Auto,
					Accent = TutorialAccent.Circle,
					Text = "[25691]Welcome to Gummy Bingo! Tap the <i/> button to learn how to play!",
					CalcTargetPoints = delegate
					{
						return new Vector2[]
						{
							infoButton.CalcCenterInSpaceOf(The.World)
						};
					},
					SamAnimation = SamAnimation.WelcomeBack,
					CloseMode = TutorialCloseMode.ManualBlocking,
					UpdateHighlightEveryFrame = true,
					DimMode = TutorialBackgroundDim.Dark,
					CalcCircleAccentRadius = delegate
					{
						return infoButton.CalcAABBInSpaceOf(The.World).Width - 50f;
					},
					AccentAreaHitCallback = delegate (TutorialScene scene)
					{
						infoButton
							.RunAnimation("Press")
							.Stopped += delegate
							{
								infoButton.RunAnimation("Release").Stopped += delegate
								{
									ui.DisableInfoButton();
									scene.Close();
								};
							};
					}
				};
				var tutorial = new TutorialScene(info, Layer.DialogTutorial, null, SamSkin.Reef, this.tutorialScene);
				tutorial.ReloadFrame();
				tutorial.Dialog.Root["CloseButton"].Clicked += delegate
				{
					info.AccentAreaHitCallback(tutorial);
				};
				ui.EnableInput();
				ui.DisableCloseButton();
				ui.EnableInfoButton();
				yield return tutorial.Dialog.WaitForDisappear();
				yield return infoButton;
			}

			private IEnumerator<object> ShowGiftDiagram()
			{
				var diagram = new GiftDialog(The.Progress.GetCurrentCity(), "BingoBall", "[23430] Here some Bingo Balls to get started!", 2, null, SamSkin.Reef);
				diagram.Root["BallGroup"].RunAnimation("Letter", "State");
				yield return diagram.WaitForDisappear();
			}
		}

		private class BingoDialogWinningFlow
		{
			private readonly List<List<IntVector2>> completedLines;
			private readonly Widget root;
			private readonly Widget boardWidget;
			private readonly Widget bingoComplete;
			private readonly BingoUI ui;

			public BingoDialogWinningFlow(Widget root, List<List<IntVector2>> completedLines, BingoUI ui)
			{
				this.root = root;
				this.completedLines = completedLines;
				this.ui = ui;
				boardWidget = root["BingoBoard1"];
				bingoComplete = Node.Load<Widget>("Shell/Events/Bingo/BingoComplete");
			}

			public IEnumerator<object> Show()
			{
				var delayModificator = 1.0f;
				yield return 1f;
				yield return root["Balls"].RunAnimation("Hide");
				yield return boardWidget.RunAnimation("HighlightShow", "Highlight");
				foreach (var line in completedLines)
				{
					foreach (var win in line)
					{
						yield return PlayWinAnimationOnBingoBoardElement(win, delayModificator);
					}
					delayModificator += 0.2f;
					yield return 0.2f;
				}
				yield return 1.5f;
				The.SoundManager.StopMusic();
				yield return boardWidget.RunAnimation("HighlightHide", "Highlight");
				The.SoundManager.PlaySound("Bingo/VoiceoverAndFinalJingle1");
				yield return ui.ShowBingoAnnouncementTask(bingoComplete);
				yield return PlayBoardWinAnimation();
			}

			private bool IsWidgetInWonState(Widget w) => w.DefaultAnimation.Frame == w.DefaultAnimation.Markers["Won"].Frame ||
				w.DefaultAnimation.Frame == w.DefaultAnimation.Markers["Won2"].Frame ||
				w.DefaultAnimation.Frame == w.DefaultAnimation.Markers["WonCenter"].Frame;

			string GetWinAnimation(IntVector2 position, Widget widget)
			{
				string winAnimation = "Win";
				if (position.X == 2 && position.Y == 2)
				{
					winAnimation += "Center";
				}

				if (IsWidgetInWonState(widget))
				{
					winAnimation += "2";
				}
				return winAnimation;
			}

			private IEnumerator<object> PlayWinAnimationOnBingoBoardElement(IntVector2 position, float delayModificator)
			{
				var widget = boardWidget[$"{position.X}{position.Y}"];
				var boardElementWinAnimationName = GetWinAnimation(position, widget);
				widget.RunAnimation(boardElementWinAnimationName);
				yield return 0.1f;
			}

			private IEnumerator<object> PlayBoardWinAnimation()
			{
				boardWidget.RunAnimation("Win");
				root["SalutesGroup"].RunAnimation("Finish");
				yield return boardWidget;
			}
		}

		private class RefreshBingoFlow
		{
			private readonly Widget root;
			private readonly Widget bingoBoardsGroup;
			private readonly Widget background;
			private readonly Widget bingoNewRound;
			private readonly BingoProgress progress;
			private readonly ChestFlyAnimation chestFlyAnimation;
			private readonly BingoUI ui;
			private readonly Bingo bingo;

			public event System.Action BackgroundChanged;
			public event System.Action BackgroundChange;

			string[] titles = new[]{
				"[25692] First Round!",
				"[25693] Second Round!",
				"[25694] Third Round!",
				"[25695] Fourth Round!",
				"[25696] Fifth Round!",
				"[25697] Sixth Round!",
				"[25698] Seventh Round!",
				"[25699] Next Round!"
			};

			public RefreshBingoFlow(Bingo @event, Widget root, BingoUI ui)
			{
				this.root = root;
				this.ui = ui;
				bingo = @event;
				progress = @event.Progress;
				var roundIndex = Math.Min(progress.CurrentRound, titles.Length) - 1;

				bingoNewRound = Node.Load<Widget>("Shell/Events/Bingo/BingoNewRound");
				bingoNewRound["Title"].Text = progress.CurrentRound < bingo.config.Rounds ? titles[roundIndex].Localize() : "[25700] Last Round!".Localize();
				(bingoNewRound["Title"] as IText).OverflowMode = TextOverflowMode.Minify;
				bingoBoardsGroup = root["BingoBoardsGroup"];
				background = root["BG"];
				chestFlyAnimation = new ChestFlyAnimation(root["RewardTop/Reward"], "StartNewRound", root["TargetForFlyingChestOnRoundStart"], root["TargetForFlyingChestOnRoundEnd"]);
			}

			public IEnumerator<object> Show()
			{
				var bgChangingTask = new Task(ChangeBackground());

				void OnChangeBackground()
				{
					root.Tasks.Add(bgChangingTask);
					bingoNewRound.DefaultAnimation.Markers["ChangeBG"].CustomAction -= OnChangeBackground;
				}

				bingoNewRound.DefaultAnimation.Markers["ChangeBG"].CustomAction += OnChangeBackground;

				yield return ResetBoard();
				yield return ui.ShowBingoAnnouncementTask(bingoNewRound);

				yield return Task.WaitWhile(() => !bgChangingTask.Completed);
				yield return ShowUI();
				ui.EnableInput();
				ui.StartIdleAnimations();
				ui.EnableTrackerMessageButton();
			}

			private IEnumerator<object> ResetBoard()
			{
				yield return 0.3f;
				foreach (var node in root["BingoBoards"].Nodes)
				{
					node.RunAnimation("Def");
				}
			}

			private void StartBackgroundChanging()
			{
				background.RunAnimation("Start");
				var backgroundChangeAnimation = background.DefaultAnimation.Markers["ChangeHere"];
				backgroundChangeAnimation.CustomAction += delegate
				{
					ui.SetupBG(progress.BackgroundIndex);
				};
				BackgroundChange?.SafeInvoke();
			}

			private IEnumerator<object> ChangeBackground()
			{
				StartBackgroundChanging();
				yield return background;
				yield return 1.0f;
				BackgroundChanged?.SafeInvoke();
			}

			private IEnumerator<object> ShowUI()
			{
				yield return root["RightPanel"].RunAnimation("Show");
				yield return 0.5f;
				yield return chestFlyAnimation.Run();
				yield return 0.5f;
				bingoBoardsGroup.RunAnimation("Show");
				root["Balls"].RunAnimation("Show");
				yield return bingoBoardsGroup;
				ui.ShowTopPanel();
			}
		}

		private class RightPanelBingoFlow
		{
			private readonly Widget root;
			private readonly List<int> pendingBalls;
			private readonly Bingo bingo;
			private readonly BingoProgress progress;

			public RightPanelBingoFlow(Bingo @event, Widget root, List<int> pendingBalls)
			{
				this.root = root;
				this.pendingBalls = pendingBalls;
				bingo = @event;
				progress = @event.Progress;
			}

			public IEnumerator<object> Show()
			{
				if (pendingBalls.Count > 0)
				{
					yield return root["RightPanel"].RunAnimation("HighlightShow");
					var vectorWaves = GenerateWaves(pendingBalls.Count);
					var nextPendingBalls = VectorWavesToInt(vectorWaves);
					yield return HighlightRightPanelSpots(nextPendingBalls);
					yield return root["RightPanel"].RunAnimation("HighlightHide");
				}
			}

			private IEnumerator<object> HighlightRightPanelSpots(List<List<int>> waves)
			{
				var spots = root["Spots"];
				var maxHighlightDuration = 1f;
				var minHighlightDuration = 3f;
				var maxBallsCount = maxBallNumber;
				var relevantWaves = waves.Where(w => w.Any(n => pendingBalls.Contains(n))).ToList();
				var pendingBallsCount = pendingBalls.Count;
				var highlightDuration = Mathf.Lerp((float) pendingBallsCount / maxBallsCount, maxHighlightDuration, minHighlightDuration);
				var delayPerNumber = highlightDuration / pendingBallsCount;
				foreach (var wave in relevantWaves)
				{
					foreach (var elementInWave in wave)
					{
						if (pendingBalls.Contains(elementInWave))
						{
							var spot = spots[$"Spot{elementInWave:00}"];
							var wonHighlight = bingo.IsNumberOnBingoBoard(elementInWave, progress);
							spot.RunAnimation(wonHighlight ? "Highlight" : "InactiveHighlight");
							yield return delayPerNumber;
						}
					}
				}
			}

			private List<List<IntVector2>> GenerateWaves(int ballsCount)
			{
				var rightPanelWavesCount = 20 - 5;
				var waves = new List<List<IntVector2>>(ballsCount);
				var wave = new List<IntVector2> { new IntVector2(0, 0) };
				waves.Add(wave);
				for (int i = 1; i < rightPanelWavesCount + 4; i++)
				{
					var previousWave = Toolbox.Last(waves).ToList();
					if (i >= rightPanelWavesCount)
					{
						previousWave.RemoveAt(0);
					}
					else if (previousWave.Count < 5)
					{
						previousWave.Add(new IntVector2());
					}
					var firstVector = previousWave[0];
					firstVector.Y++;
					previousWave[0] = firstVector;
					for (int j = 1; j < previousWave.Count; j++)
					{
						var previousVector = previousWave[j - 1];
						previousVector.X++;
						previousVector.Y--;
						previousWave[j] = previousVector;
					}
					waves.Add(previousWave);
				}
				return waves;
			}

			private List<List<int>> VectorWavesToInt(List<List<IntVector2>> vectorWaves)
			{
				var rightPanelWaveWidth = 20 - 5;
				var waves = new List<List<int>>();
				foreach (var wave in vectorWaves)
				{
					var translatedWave = new List<int>();
					foreach (var vector in wave)
					{
						var number = vector.X * rightPanelWaveWidth + vector.Y + 1;
						translatedWave.Add(number);
					}

					waves.Add(translatedWave);
				}

				return waves;
			}
		}

		private class BingoRightPanel
		{
			private readonly BingoProgress progress;
			private readonly Bingo bingo;
			private readonly Widget root;
			private readonly BingoUI ui;

			public BingoRightPanel(Bingo @event, Widget root, BingoUI ui)
			{
				this.ui = ui;
				this.root = root;
				bingo = @event;
				progress = @event.Progress;
			}

			public void Setup()
			{
				var spots = root["Spots"];
				for (var i = 0; i < maxBallNumber; i++)
				{
					var spot = spots[$"Spot{i + 1:00}"];
					spot["NumberText"].Text = (i + 1).ToString();
					var number = i + 1;
					if (progress.BallsCollected.Contains(number))
					{
						var wonHighlight = bingo.IsNumberOnBingoBoard(number, progress);
						spot.RunAnimation(wonHighlight ? "Highlighted" : "InactiveHighlighted");
					}
					else
					{
						spot.RunAnimation("Def");
					}
					SetColorNumberForSpot(spot, number);
				}
			}

			public IEnumerator<object> PlayFlow(List<int> pendingBalls)
			{
				var flow = new RightPanelBingoFlow(bingo, root, pendingBalls);
				yield return flow.Show();
			}

			public void Reset()
			{
				var spots = root["Spots"];
				for (var i = 0; i < maxBallNumber; i++)
				{
					var spot = spots[$"Spot{i + 1:00}"];
					var number = i + 1;
					if (spot.CurrentAnimation != "Def")
					{
						spot.RunAnimation("Hide");
						spot.RunAnimation("Def", "NumberColor");
						SetColorNumberForSpot(spot, number);
					}
				}
			}

			int GetColumnNumber(int number) => number / 15 + ((number % 15 > 0) ? 1 : 0);

			void SetColorNumberForSpot(Widget spot, int number, bool immediate = true)
			{
				var ballColumnNumber = GetColumnNumber(number);
				spot.RunAnimation(immediate ? $"{ballColumnNumber}" : $"to{ballColumnNumber}", "NumberColor");
			}
		}

		public class BingoGift
		{
			public ReefBranch CurrentReefBranch;
			private readonly Bingo bingo;
			ExtendedLevelIdentity levelIdentity;

			public BingoGift(Bingo bingo)
			{
				this.bingo = bingo;
			}

			public int BallsRewardAmount => bingo.config.GiftBallsRewardAmount;

			public void OnLevelComplete(int collected, int tier, bool lifeTaken)
			{
				bingo.CurrentBingoBallsReward = 0;
				if (bingo.IsActive() && tier <= 2 && TutorialType.BingoIntroduction.IsShown() && lifeTaken)
				{
					if (collected > 0)
					{
						bingo.GenerateBingoBalls(collected, "level");
					}

					The.ApplicationData.Save();
				}
			}

			public bool ShouldContainBingoBallsOnLevel(City city, int index, int subIndex, int tier)
			{
				var levelIdentity = new LevelIdentity(city, index, subIndex);
				return ShouldContainBingoBallsOnLevel(levelIdentity, tier);
			}

			public bool ShouldContainBingoBallsOnLevel(LevelIdentity level, int tier)
			{
				if (!bingo.IsActive() || !bingo.IsAssetsAvailable() || !CanBePlacedOnCity(level.City))
				{
					return false;
				}
				int levelTier = tier;
				if (level.City == City.EoCTournament)
				{
					levelTier = -1;
				}
				else if (tier == -1)
				{
					levelTier = 0;
				}
				if (levelTier >= 3)
				{
					return false;
				}
				if (level.City == City.Gummyville && levelTier == 0 && level.City.Data(The.Progress).IsLevelCompleted(level.Index))
				{
					return false;
				}
				var extendedLevelIdentity = level.ToExtendedLevelIdentity(CurrentReefBranch, levelTier);
				return !bingo.Progress.CompletedRewardLevels.Contains(extendedLevelIdentity);
			}

			public static bool CanBePlacedOnCity(City city)
			{
				var currentCity = The.Progress.GetCurrentCity();
				var validBingoGiftCities = city.IsValidEventCityForBingoGift();
				bool cityNotCompleted = false;
				if (city == City.EoCTournament)
				{
					cityNotCompleted = true;
				}
				else if (city.IsStreakEventCity() || city == City.GummyOlympics)
				{
					cityNotCompleted = !CityTools.IsCompleted(city);
				}
				else
				{
					cityNotCompleted = !CityTools.GetCompletionStatus(city).CompleteAllLevels.IsCompleted;
				}
				var thisCityCompleted = CityTools.IsCompleted(currentCity);
				return city == currentCity && !thisCityCompleted || validBingoGiftCities && cityNotCompleted;
			}

			public bool NeedToShowExitConfirmation(ExtendedLevelIdentity identity)
			{
				return Equals(levelIdentity, identity);
			}

			public void InitializeWithLevel(ExtendedLevelIdentity identity)
			{
				levelIdentity = identity;
			}

			void RemoveLevelsFromHashSet(HashSet<ExtendedLevelIdentity> levels, Predicate<ExtendedLevelIdentity> condition)
			{
				var levelsToRemove = new List<ExtendedLevelIdentity>();
				foreach (var level in levels)
				{
					if (condition?.Invoke(level) == true)
					{
						levelsToRemove.Add(level);
					}
				}
				foreach (var lvl in levelsToRemove)
				{
					levels.Remove(lvl);
				}
			}

			public void RemoveLevelsFromCity(City city)
			{
				RemoveLevelsFromHashSet(bingo.Progress.CompletedRewardLevels, other => city == other.LevelIdentity.City && ReskinnableCityConfig.GetReskinnableCityId(city) == other.ReskinnableCityId);
				RemoveLevelsFromHashSet(bingo.Progress.BingoGiftHighlightedPrelevels, other => city == other.LevelIdentity.City && ReskinnableCityConfig.GetReskinnableCityId(city) == other.ReskinnableCityId);
				The.ApplicationData.Save();
			}
		}

		public class BingoPopup : EventPopup<Bingo>
		{
			private readonly Widget mapRoot;
			private readonly Action eventDialogClosed;
			private readonly bool isBoardCompleted;

			public BingoPopup(Widget mapRoot, Bingo bingo, Action eventDialogClosed) : base(bingo)
			{
				this.mapRoot = mapRoot;
				this.eventDialogClosed = eventDialogClosed;
				isBoardCompleted = IsBoardCompleted();
			}

			public override PopupProgress GetPopupProgress()
			{
				return @event.Progress?.PopupProgress;
			}

			public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
			{
				if (!@event.IsEnabled())
					return false;

				if (@event.Progress == null || @event.IsCompleted() || !@event.IsPreActive() || isBoardCompleted)
					return false;

				var popupProgress = GetPopupProgress();
				if (@event.Progress.UnlockRange.IsEffective(popupProgress.OmissionDate))
					return false;

				if (!CheckGuardians(promoConfigEnabled, now, ignoreGuardians))
					return false;

				return true;
			}

			public override IEnumerator<object> ShowTask()
			{
				var shouldOpenEventDialog = false;
				var isPromoAcceptedByUser = false;
				if (@event.IsAssetsAvailable())
				{
					var promoDialog = new BingoPromoDialog((accepted, remainder) =>
					{
						if (remainder)
						{
							var popupProgress = GetPopupProgress();
							popupProgress.OmissionDate = TimeServer.GetTime();
						}
						isPromoAcceptedByUser = accepted;
						if (accepted && mapRoot != null && mapRoot.Parent != null)
						{
							shouldOpenEventDialog = true;
						}
					});

					yield return promoDialog.WaitForDisappear();
				}

				if (isPromoAcceptedByUser && shouldOpenEventDialog && @event.IsAssetsAvailable())
				{
					var eventDialog = @event.ShowDialog();
					if (eventDialogClosed != null)
					{
						eventDialog.Closed += () => eventDialogClosed();
					}
					yield return eventDialog.WaitForDisappear();
				}
			}
		}

		public class BingoPromoDialog : Dialog
		{
			public delegate void CloseHandler(bool accepted, bool hideRemainder);

			private bool closing;
			private CloseHandler onClose;
			private bool hideRemainder;

			public BingoPromoDialog(CloseHandler onClose) : base("Shell/Events/Bingo/PromoEventCity.Sam", "Show")
			{
				this.onClose = onClose;

				Root["BtnClose"].Clicked = () => Close(false);
				Root["BtnOk"].Clicked = OnOkButtonClicked;

				var hideRemainderCheckboxGroup = Root["HideReminderCheckGroup"];
				hideRemainderCheckboxGroup.Visible = true;
				var check = hideRemainderCheckboxGroup["Check"];
				hideRemainderCheckboxGroup["BtnCheck"].Clicked = () =>
				{
					if (closing || check.DefaultAnimation.IsRunning)
						return;

					hideRemainder = !hideRemainder;
					check.RunAnimation(hideRemainder ? "Check" : "Uncheck");
				};

				if (Root.TryFind<Button>("BtnClose", out Button closeButton))
				{
					closeButton.Visible = TutorialType.BingoMainTutorialFirstTime.IsShown() || TutorialType.BingoIntroduction.IsShown();
				}
			}

			void OnOkButtonClicked()
			{
				Close(true);
			}

			public override void Close()
			{
				var okButton = Root["BtnOk"];
				okButton.Clicked -= OnOkButtonClicked;
				closing = true;
				base.Close();
			}

			public void Close(bool accepted)
			{
				if (closing)
					return;

				onClose?.Invoke(accepted, hideRemainder);

				TutorialType.BingoIntroduction.SetAsShown();
				closing = true;
				Close();
			}

			protected override bool HandleAndroidBackButton()
			{
				if (TutorialType.BingoIntroduction.IsShown())
				{
					Close(false);
				}

				return true;
			}
		}

		private class BingoRewardAnimationFlow
		{
			private readonly Widget root;
			private readonly Widget bingoDialogReward;
			private readonly Widget chest;
			private readonly List<ChestBonus> rewards;
			private readonly BingoUI ui;
			private readonly Bingo bingo;
			private readonly BingoProgress progress;
			private readonly ChestFlyAnimation chestFlyAnimation;
			private BingoRewardDialog rewardDialog;
			private int stashedRewardsLayer;
			private int stashedChestLayer;

			public event Action Claimed;
			public event Action Hidden;

			public BingoRewardAnimationFlow(Widget root, List<ChestBonus> rewards, Bingo bingo, BingoUI ui)
			{
				this.bingo = bingo;
				this.root = root;
				this.rewards = rewards;
				this.ui = ui;
				progress = bingo.Progress;
				bingoDialogReward = root["RewardTop/Reward"];
				chestFlyAnimation = new ChestFlyAnimation(bingoDialogReward, "FlyToCenter", null, root["TargetForFlyingChestOnRoundEnd"]);
				chest = bingoDialogReward["ChestGroup"];
			}

			public IEnumerator<object> Show(string mainCityTheme)
			{
				stashedChestLayer = chest.Layer;
				chest.Layer = 24;
				yield return 0.5f;
				yield return chest.RunAnimation("Show");
				yield return 0.5f;
				yield return chestFlyAnimation.Run();
				rewardDialog = new BingoRewardDialog(rewards, progress.CurrentRound > bingo.config.Rounds);
				yield return rewardDialog.WaitTillLoaded();
				HideUI();
				root["Image"].Layer = 23;
				root.Layer = 22;
				ui.UpdateRoundNumber(progress.CurrentRound, bingo.config.Rounds);

				stashedRewardsLayer = rewardDialog.Root["Rewards"].Layer;
				rewardDialog.Root["Rewards"].Layer = chest.Layer + 1;

				rewardDialog.ReplaceWithCustomChest(chest);

				bingoDialogReward.RunAnimation("JumpLoop");
				rewardDialog.Claimed += OnClaimed;
				rewardDialog.Hidden += OnHidden;
				yield return rewardDialog.Root;
				ui.EnableInput();
				The.SoundManager.PlayMusic(mainCityTheme, true, 1f, 0.5f);
				ui.HideTopPanel();
				yield return root["BingoBoardsGroup"].RunAnimation("Hide");
				yield return rewardDialog.WaitForDisappear();
			}

			private void HideUI()
			{
				root["Balls"].RunAnimation("Hidden");
				root["RightPanel"].RunAnimation("Hidden");
			}

			private void OnClaimed()
			{
				Claimed?.SafeInvoke();
				rewardDialog.Root["Rewards"].Layer = stashedRewardsLayer;
				chest.Layer = stashedChestLayer;
				rewardDialog.Claimed -= OnClaimed;
			}

			private void OnHidden()
			{
				Hidden?.SafeInvoke();
				rewardDialog.Hidden -= OnHidden;
			}
		}

		public class BingoRewardInfo : AsyncDialog
		{
			private ListView listView;
			private readonly Bingo bingo;
			private readonly List<RewardList> rewards = new List<RewardList>();

			public BingoRewardInfo(Bingo @event, List<RewardList> rewards) : base("Shell/Events/Bingo/RewardInfoBingo")
			{
				bingo = @event;
				foreach (var reward in rewards)
				{
					this.rewards.Add(new RewardList() { Value = reward.Value.ReplaceBonusesThatShouldNotBeShown() });
				}
				Loaded += OnLoaded;
			}

			protected override IEnumerator<object> InitializeTask()
			{
				var frame = Root["Rewards"] as Frame;
				frame.ClipByWidget = Root["RewardsBounds"];
				listView = new ListView(frame, Root["SliderGroup"].AsWidget)
				{
					Spacing = 15f,
					ScrollWhenContentFits = true,
					ScrollBySlider = true
				};
				if (bingo.config.Rounds > 3)
				{
					Root["SliderGroup"].Visible = true;
					Root["SliderGroup"].RunAnimation("Shown");
				}
				else
				{
					listView.CanScroll = false;
					Root["SliderGroup"].RunAnimation("Hidden");
				}

				var template = Root["RewardTemplate"];
				template.Unlink();
				var closeButton = Root["BtnCancel"];
				closeButton.Clicked += Close;
				yield return Fill(rewards, template);
			}

			private void OnLoaded()
			{
				Root.Layer = 24;
			}

			private IEnumerator<object> Fill(List<RewardList> rewards, Widget template)
			{
				var spacing = new Widget { Size = new Vector2(20, 0) };
				listView.Add(spacing);
				for (int i = 0; i < bingo.config.Rounds; i++)
				{
					var model = template.Clone<Widget>();
					listView.Add(model);
					var info = new BingoRoundRewardInfo(rewards[i], model, i);
					yield return info.SetupRewards();
					if (bingo.Progress.CurrentRound > i + 1)
					{
						info.MarkAsCompleted();
					}
					else if (bingo.Progress.CurrentRound == i + 1)
					{
						info.MarkChestAsCurrent();
					}
					else
					{
						info.MarkChestAsNotCompleted();
					}
				}
			}

			public override void Close()
			{
				base.Close();
				var closeButton = Root["BtnCancel"];
				closeButton.Clicked -= Close;
			}

			protected override bool HandleAndroidBackButton()
			{
				Close();
				return base.HandleAndroidBackButton();
			}
		}

		private class BingoRoundRewardInfo
		{
			private readonly Widget root;
			private readonly List<BasicRewardDialog.ChestBonusItem> rewards;

			public event Action<BasicRewardDialog.ChestBonusItem> RewardClicked;

			public BingoRoundRewardInfo(RewardList rewards, Widget root, int index)
			{
				this.root = root;
				this.rewards = rewards.Value.Select(r => new BasicRewardDialog.ChestBonusItem(r)).ToList();
				root["Title"].Text = "[25702] Round {0}".Localize(index + 1);
				var chestLevel = index + 2;
				chestLevel = chestLevel > 4 ? 4 : chestLevel;
				root["Chest"].RunAnimation($"0{chestLevel}", "ChestRarity");
			}

			public IEnumerator<object> SetupRewards()
			{
				var chestRewardTypeIndex = rewards.FindIndex(c => c.Reward.Type == ChestBonusType.Coins);
				var layout = chestRewardTypeIndex > 0 ? RewardLayout.LayoutWithCoins : RewardLayout.DefaultLayout;
				root.RunAnimation($"Get{rewards.Count}").Advance(0f);

				for (var i = 0; i < rewards.Count; i++)
				{
					var item = rewards[i];
					var slot = layout.Layout.Find(s => s.Is(item.Reward.Type));
					if (slot == null)
					{
						throw new InvalidOperationException("Invalid reward layout");
					}

					yield return SetupReward(item, slot.Index);
					slot.IsUsed = true;
				}
			}

		private IEnumerator<object> SetupReward(BasicRewardDialog.ChestBonusItem item, int index)
		{
			var rewardBtn = root[$"Reward0{index + 1}/FrameGroup"];
			rewardBtn.Enabled = false;
			var rewardPlaceholder = rewardBtn["Frame"];
			yield return item.Loader.LoadAsyncTask();
			item.Setup(rewardPlaceholder);
			rewardBtn.Clicked += () => RewardClicked?.Invoke(item);
		}

			public void MarkAsCompleted()
			{
				var animation = root.RunAnimation("Inactive", "Status");
				animation.Advance(0f);
			}

			public void MarkChestAsCurrent()
			{
				var animation = root.RunAnimation("Current", "Status");
			}

			public void MarkChestAsNotCompleted()
			{
				var animation = root.RunAnimation("Active", "Status");
			}
		}

		private class RewardLayout
		{
			public readonly List<RewardLayoutSlot> Layout = new List<RewardLayoutSlot>();

			public static RewardLayout LayoutWithCoins
			{
				get
				{
					var result = new RewardLayout();
					result.Layout.Add(RewardLayoutSlot.CreateSlot(ChestBonusType.Coins, 0));
					for (int i = 1; i < 7; i++)
					{
						result.Layout.Add(RewardLayoutSlot.CreateAny(i));
					}
					return result;
				}
			}

			public static RewardLayout DefaultLayout
			{
				get
				{
					var result = new RewardLayout();
					for (int i = 0; i < 7; i++)
					{
						result.Layout.Add(RewardLayoutSlot.CreateAny(i));
					}
					return result;
				}
			}

			public class RewardLayoutSlot
			{
				public int Index;
				public bool IsAny;
				public ChestBonusType Type;
				public bool IsUsed;

				private RewardLayoutSlot(bool isAny, ChestBonusType type)
				{
					IsAny = isAny;
					Type = type;
				}

				private RewardLayoutSlot()
				{
				}

				public bool Is(ChestBonusType type)
				{
					return (type == Type || IsAny) && !IsUsed;
				}

				public static RewardLayoutSlot CreateAny(int index)
				{
					return new RewardLayoutSlot { IsAny = true, Index = index };
				}

				public static RewardLayoutSlot CreateSlot(ChestBonusType type, int index)
				{
					return new RewardLayoutSlot { Type = type, Index = index };
				}
			}
		}

		public class BingoUI : IDisposable
		{
			const string timerTextTemplate = "[25703] Bingo ends in {0}";

			public bool IsCloseEnable => btnCancel.Enabled;
			private readonly Widget root;
			private readonly Widget btnCancelHighlight;
			private readonly Widget btnCancel;
			private readonly Widget timerText;
			private readonly Button trackerMessageButton;
			private readonly Widget trackerMessageTextWidget;
			private Widget rewardChest;
			object chestIdleAnimationTag = new object();
			private LockingFrame lockingFrame;
			private Task highlightTask;
			private bool isInputOnBallsEnrollmentDisabled;
			private readonly BingoProgress progress;
			private readonly Bingo bingo;
			private bool isTrackerMessageShown = false;
			private readonly string trackerMessageTextTemplate;

			public event Action CloseButtonClicked;
			public event Action InfoButtonClicked;
			public event Action RewardButtonClicked;


			public BingoUI(Bingo @event, Widget root)
			{
				bingo = @event;
				progress = @event.Progress;
				this.root = root;
				btnCancelHighlight = root["BtnCancelHighlight"];
				timerText = root["TimeLeftToGet"];
				trackerMessageButton = root["TrackerBtn"] as Button;
				trackerMessageTextWidget = root["TrackerMessage/Message/RichText1"];
				btnCancel = root["BtnCancel/BtnCancel"];
				trackerMessageTextTemplate = trackerMessageTextWidget.Text;
			}

			public void Setup(Bingo bingo, BingoProgress progress)
			{
				if (bingo.GetTimeLeft().TotalSeconds <= 0)
				{
					root["TimeLeftToGetGroup"].RunAnimation("Hidden").Advance(0f);
				}

				SetupBG(progress.BackgroundIndex);
				
				root["Balls"].RunAnimation("Shown");
				UpdateChestRarity(progress);
			}

		public void UpdateChestRarity(BingoProgress progress)
		{
			var stateName = (progress.CurrentRound + 1).ToString("00");
			root["Chest"].RunAnimation(stateName, "ChestRarity");
			rewardChest = root.TryFind<Widget>($"Chest_{stateName}");
		}

			private void ToggleTopPanel(bool visible)
			{
				var rootState = visible ? "Show" : "Hide";

				root["CityNameGroup"].RunAnimation(rootState);
				root["IcoInfo"].RunAnimation(rootState);
				root["BtnCancel"].RunAnimation(rootState);
				root["Timer"].RunAnimation(rootState);
			}

			public void ShowTopPanel()
			{
				ToggleTopPanel(true);
			}

			public void HideTopPanel()
			{
				ToggleTopPanel(false);
			}

			public void DisableChestAndDiagramInput()
			{
				isInputOnBallsEnrollmentDisabled = true;
			}

			public void DisableTrackerMessageButton()
			{
				trackerMessageButton.Enabled = false;
			}

			public void EnableTrackerMessageButton()
			{
				trackerMessageButton.Enabled = true;
			}
			public void EnableChestAndDiagramInput()
			{
				isInputOnBallsEnrollmentDisabled = false;
			}

			public void HideUIImmediately()
			{
				root["CityNameGroup"].RunAnimation("Hidden");
				root["IcoInfo"].RunAnimation("Hidden");
				root["BtnCancel"].RunAnimation("Hidden");
				root["Timer"].RunAnimation("Hidden");
				root["BingoBoardsGroup"].RunAnimation("Hidden");
				root["Balls"].RunAnimation("Hidden");
				root["RightPanel"].RunAnimation("Hidden");
				root["Reward"].RunAnimation("Hidden");
			}

			public void SetupControls()
			{
				btnCancel.Clicked += CloseButtonClicked;
				root["IcoInfoGroup"].Clicked += InfoButtonClicked;
				root["RewardButton"].Clicked += RewardButtonClicked;
				trackerMessageButton.Clicked += ShowTrackerMessage;
			}

			IEnumerator<object> HandleCloseTrackerMessage()
			{
				while (isTrackerMessageShown)
				{
					if (The.Window.Input.IsMousePressed() && !trackerMessageButton.IsMouseOverThisOrDescendant())
					{
						HideTrackerMessage();
					}
					yield return null;
				}
			}

			void ShowTrackerMessage()
			{
				if (!isTrackerMessageShown)
				{
					trackerMessageTextWidget.Text = string.Format(trackerMessageTextTemplate.Localize(), progress.BallsCollected.Count);
					root.Tasks.Add(HandleCloseTrackerMessage());
					root["WinGroup"].RunAnimation("Show", "TrackerMessage");
					isTrackerMessageShown = true;
				}
				else
				{
					HideTrackerMessage();
				}
			}

			void HideTrackerMessage()
			{
				if (isTrackerMessageShown)
				{
					root["WinGroup"].RunAnimation("Hide", "TrackerMessage");
					isTrackerMessageShown = false;
				}
			}

			public void DisableInput()
			{
				lockingFrame = new LockingFrame(root, nameof(DisableInput));
				DisableInfoButton();
				DisableCloseButton();
			}

			public void EnableInput()
			{
				if (lockingFrame != null)
				{
					lockingFrame.Dispose();
					EnableInfoButton();
					EnableCloseButton();
				}
			}

			public void UpdateRoundNumber(int currentRound, int maxRounds)
			{
				root["Title"].Text = "[25704] Round {0} of {1}".Localize(currentRound, maxRounds);
			}

			public void StartIdleAnimations()
			{
				highlightTask = new Task(HighlightCancelButton());
				root["Reward"].RunAnimation("Normal");
				root["GridGroup"].RunAnimation("Idle");
				root.Tasks.Add(highlightTask);
				if (!root.Tasks.AnyTagged(chestIdleAnimationTag))
				{
					root.Tasks.Add(ChestIdleAnimationTask(), chestIdleAnimationTag);
				}
			}

			public void StopIdleAnimations()
			{
				root.Tasks.Remove(highlightTask);
				btnCancelHighlight.RunAnimation("Def");
				root["Reward"].RunAnimation("Still");
				root["GridGroup"].RunAnimation("Def");
				root.Tasks.StopByTag(chestIdleAnimationTag);
			}

			IEnumerator<object> HighlightCancelButton()
			{
				while (true)
				{
					yield return 5.0f;
					btnCancelHighlight.RunAnimation("Highlight");
				}
			}

		IEnumerator<object> ChestIdleAnimationTask()
		{
			if (rewardChest == null)
				yield break;

			while (true)
			{
				yield return rewardChest?.DefaultAnimation;
				rewardChest?.RunAnimation("Loop");
			}
		}

			public IEnumerator<object> ShowBingoDiagram()
			{
				if (!isInputOnBallsEnrollmentDisabled)
				{
					StopIdleAnimations();
					var bingoDiagram = new BingoDiagram(bingo, false);
					yield return bingoDiagram.WaitForDisappear();
					StartIdleAnimations();
				}
			}

			public void ShowRewards()
			{
				if (!isInputOnBallsEnrollmentDisabled)
				{
					root.Tasks.Add(OpenRewardInfo(bingo.Progress));
				}
			}

			IEnumerator<object> OpenRewardInfo(BingoProgress progress)
			{
				StopIdleAnimations();
				var dialog = new BingoRewardInfo(bingo, progress.AllRewards);
				dialog.StartLoading();
				yield return dialog.WaitTillLoaded();
				yield return dialog.WaitForDisappear();
				StartIdleAnimations();
			}

		public IEnumerator<object> ShowBingoAnnouncementTask(Widget widget)
		{
			root.Nodes.Insert(0, widget);
			widget.Position = root.Size / 2;
			widget.RunAnimation("Start");
			yield return widget;
			widget.Unlink();
		}

			public void SetupBG(int backgroundIndex)
			{
				(root["BG_Image"] as Image).Sprite = new SerializableSprite($"Shell/Events/Bingo/Assets/Background/BG_{backgroundIndex}");
			}

			public void UpdateTimer(TimeSpan time)
			{
				if (bingo.GetTimeLeft().TotalSeconds >= 0)
				{
					timerText.Text = string.Format(timerTextTemplate.Localize(), Toolbox.GetFormattedTime(time));
				}
				else
				{
					timerText.Text = string.Format(timerTextTemplate.Localize(), Toolbox.GetFormattedTime(TimeSpan.Zero));
				}
			}

			public void Dispose()
			{
				btnCancel.Clicked -= CloseButtonClicked;
				root["IcoInfoGroup"].Clicked -= InfoButtonClicked;
				root["RewardButton"].Clicked -= RewardButtonClicked;
				trackerMessageButton.Clicked -= ShowTrackerMessage;
			}

			private void ToggleCloseButtonTask(bool enabled)
			{
				btnCancel.Enabled = enabled;
			}

			private void ToggleInfoButtonTask(bool enabled)
			{
				root["IcoInfoGroup"].Enabled = enabled;
			}

			public void DisableInfoButton()
			{
				ToggleInfoButtonTask(false);
			}

			public void DisableCloseButton()
			{
				ToggleCloseButtonTask(false);
			}

			public void EnableInfoButton()
			{
				ToggleInfoButtonTask(true);
			}

			public void EnableCloseButton()
			{
				ToggleCloseButtonTask(true);
			}
		}

		public class BingoBadge : EventBadge<Bingo>, IDisposable
		{
			private readonly Bingo bingo;
			private readonly IMapInternals mapInternals;
			protected override BadgeProgress BadgeProgress => bingo.Progress?.BadgeProgress;
			public bool CanBeHidden { get; set; } = true;
			public bool CanBeShown { get; set; } = true;
			private bool lockBingoDialogOpen;
			private readonly City city;
			bool isLoadingAnimationShown;
			private Widget timerText;
			private BingoProgress progress;
			private bool counterShown;
			private Widget counter;
			private Widget content;

		public BingoBadge(Bingo bingo, IMapInternals mapInternals, City city, LevelTrackerPayload payload = null) : base(bingo)
		{
			this.city = city;
			this.bingo = bingo;
			this.mapInternals = mapInternals;
			bingo.AnyLineCompleted += OnBingoComplete;
			bingo.BingoDialogOpened += OnBingoDialogOpened;

			if (IsBoardCompleted())
			{
				lockBingoDialogOpen = true;
			}

			if (BadgeProgress == null || !BadgeProgress.Shown)
			{
				if (mapInternals is GlobalMap globalMap)
				{
					CanBeShown = !globalMap.ShouldGoToSydney();
				}
				else if (!@event.IsPreActive())
				{
					CanBeShown = false;
				}
				else if (@event.IsAssetsAvailable())
				{
					CanBeShown = TutorialType.BingoIntroduction.IsShown();
				}
				else
				{
					CanBeShown = payload == null;
				}
			}
		}

			void OnBingoComplete()
			{
				lockBingoDialogOpen = true;
			}

			void OnBingoDialogOpened()
			{
				lockBingoDialogOpen = false;
			}

			protected override void InitInternal()
			{
				progress = bingo.Progress;
				Root?.Unlink();
				Root = Node.Load<Widget>("Shell/Events/Bingo/Badge");
				Root.MinMaxSize = Root.Size;
				Root.Visible = false;
				timerText = Root["Timer"];
				counter = Root["CounterGroup"];
				Root["EventLabels"].RunAnimation("Shown");
				content = Root["BallsAnimations"];
				content.Scale = Vector2.Zero;
				Root.Size = new Vector2(Root.Size.X, 0);
				Root.Tasks.Add(SizeUpdateTask).Advance(0);
			}

			protected override void OnClick()
			{
				if (!@event.IsAssetsAvailable())
				{
					if (Toolbox.IsNetworkAvailable())
					{
						var info = new TutorialInfo
						{
							Text = "[26883]Downloading new content. Please wait a while.",
							Accent = TutorialAccent.None,
							SamAnimation = SamAnimation.WelcomeBack,
							CloseMode = TutorialCloseMode.TapAnywhere,
						};
						(mapInternals as Dialog).ShowTutorialScene(info);
					}
					else
					{
						new NoInternetConnectionDialog();
					}
					return;
				}
				if (ShouldShowDialog())
				{
					bingo.ShowDialog(city);
				}
				else if (!lockBingoDialogOpen)
				{
					var bingoDiagram = new BingoDiagram(bingo, true);
				}
			}

			private bool ShouldShowDialog()
			{
				return !lockBingoDialogOpen && (BingoGift.CanBePlacedOnCity(city) || !mapInternals.IsCityMap);
			}

			public override bool ShouldHide()
			{
				return Shown && !@event.IsPreActive() && CanBeHidden;
			}

			public override bool ShouldShow()
			{
				return !Shown && CanBeShown && @event.IsPreActive();
			}

			public override void Show()
			{
				if (BadgeProgress == null || !BadgeProgress.Shown)
				{
					showAni = "ShowFirstTime";
				}
				base.Show();
			}

			public override void Update(float delta)
			{
				if (bingo.GetTimeLeft().TotalSeconds >= 0)
				{
					timerText.Text = Toolbox.GetFormattedTime(@event.GetTimeLeft());
				}
				else
				{
					timerText.Text = Toolbox.GetFormattedTime(TimeSpan.Zero);
				}
				var displayedBalls = progress.LastSeenPendingBalls;
				if (TutorialType.BingoMainTutorialFirstTime.IsShown() && !TutorialType.BingoMainTutorial.IsShown())
				{
					displayedBalls += 2;
				}
				if (counterShown && displayedBalls == 0)
				{
					counter.Parent.RunAnimation("Hide");
					counterShown = false;
				}
				else if (!counterShown && displayedBalls > 0)
				{
					counter.Parent.RunAnimation("Show");
					counterShown = true;
				}

				if (!isLoadingAnimationShown && !@event.IsAssetsAvailable())
				{
					Root.RunAnimation("Show", "Downloading");
					isLoadingAnimationShown = true;
				}
				else if (isLoadingAnimationShown && @event.IsAssetsAvailable())
				{
					Root.RunAnimation("Hide", "Downloading");
					isLoadingAnimationShown = false;
				}

				if (displayedBalls > 0)
				{
					counter["Counter"].Text = displayedBalls.ToString();
				}
			}

			public void Dispose()
			{
				bingo.AnyLineCompleted -= OnBingoComplete;
				bingo.BingoDialogOpened -= OnBingoDialogOpened;
			}

			public override TimeSpan GetTimeLeft()
			{
				return @event.GetTimeLeft();
			}

			public override bool Equals(object obj)
			{
				return obj is BingoBadge badge
						? base.Equals(badge) && @event.config == badge.@event.config
						: false;
			}

			IEnumerator<object> SizeUpdateTask()
			{
				var delta = content.Size.Y * content.Scale.Y - Root.Size.Y;
				while (true)
				{
					var newSize = content.Size.Y * content.Scale.X - delta;
					Root.MinMaxSize = Root.Size = new Vector2(Root.Size.X, newSize);
					yield return null;
				}
			}
		}

		public class OpenBingoEventDialogOnWinEvent<TMap> : MapFlowEvent<TMap>, IDisposable where TMap : IMapInternals
		{
			readonly Match.ScreensAndDialogs.Map.Map map;
			readonly Bingo bingo;
			bool shouldShow;
			bool isLastKbBuilding;
			public override bool ShowOnce => false;

			public OpenBingoEventDialogOnWinEvent()
			{
				bingo = The.EventManager.ActualBingo;

				bingo.AnyLineCompleted += OnAnyLineCompleted;
				if (IsBoardCompleted())
				{
					shouldShow = true;
				}
			}

			public OpenBingoEventDialogOnWinEvent(Match.ScreensAndDialogs.Map.Map map) : this()
			{
				this.map = map;

				map.KbBuilt += OnKbBuilt;
			}

			private void OnKbBuilt(int buildingId, int maxKbs)
			{
				isLastKbBuilding = buildingId == maxKbs - 1;
			}

			private void OnAnyLineCompleted()
			{
				shouldShow = true;
			}

			public override IEnumerator<object> PlayEventTask(TMap map)
			{
				bingo.ProcessLastBalls = false;
				var bingoDialog = bingo.ShowDialog(map?.City);
				if (bingo.IsCompleted())
				{
					yield return bingoDialog.WaitForClaimReward();
				}

				if (map is ReefCityMap || map is Match.Events.GummyOlympics.Dialogs.EventDialog.GummyOlympicsDialog)
				{
					yield return bingoDialog.WaitTillClosed();
				}
				else
				{
					yield return bingoDialog.WaitForDisappear();
				}

				shouldShow = false;
				isLastKbBuilding = false;
			}

			public override bool ShouldShow(TMap map)
			{
				var res = bingo.IsAssetsAvailable() && (bingo.IsPreActive() || bingo.ProcessLastBalls) && shouldShow && !isLastKbBuilding;
				return res;
			}

			public void Dispose()
			{
				shouldShow = false;
				bingo.AnyLineCompleted -= OnAnyLineCompleted;
				if (map != null)
				{
					map.KbBuilt -= OnKbBuilt;
				}
			}
		}

		public class BingoBadgeBallsCounterEvent<TMap> : MapFlowEvent<TMap>, IDisposable where TMap : IMapInternals
		{
			private readonly Bingo bingo;
			private readonly Widget root;
			private Widget ballsAnimations;
			private ItemSpawnerComponent itemSpawner;
			private ItemSpawnerComponent.SpawnContext itemSpawnContext;
			private LockingFrame lockingFrame;
			private bool canIncreaseLastSeenPendingBalls = true;
			private bool isBingoDialogOpened;
			BingoBadge badge;

			public override bool ShowOnce => false;

			public BingoBadgeBallsCounterEvent(Bingo bingo, Widget root, TMap map)
			{
				this.root = root;
				this.bingo = bingo;
				bingo.BingoDialogOpened += OnBingoDialogOpened;
				bingo.TimeLeft += OnBingoTimeLeft;
				badge = map.BadgeManager.Badges.OfType<BingoBadge>().FirstOrDefault(b => b.@event == bingo);
			}

			private void OnBingoTimeLeft()
			{
				lockingFrame?.Dispose();
			}

			private void OnBingoDialogOpened()
			{
				itemSpawnContext?.Interrupt();
				ballsAnimations?.RunAnimation("Def");
				bingo.Progress.LastSeenPendingBalls = 0;
				lockingFrame?.Dispose();
				canIncreaseLastSeenPendingBalls = false;
				isBingoDialogOpened = true;
			}

			public override IEnumerator<object> PlayEventTask(TMap map)
			{
				if (isBingoDialogOpened)
				{
					isBingoDialogOpened = false;
					yield break;
				}
				canIncreaseLastSeenPendingBalls = true;
				if (IsBoardCompleted())
				{
					lockingFrame = new LockingFrame(The.World, nameof(PlayEventTask));
					bingo.ProcessLastBalls = true;
				}
				badge.CanBeHidden = false;
				root["BadgeMaskUp"].Enabled = false;
				Initialize(badge);
				ballsAnimations.Visible = true;
				var bingoBadge = badge.Root;

				if (bingoBadge == null)
				{
					yield break;
				}
				map.BadgeManager.ScrollTo(badge, false);

				var newBalls = bingo.Progress.PendingBalls.Count - bingo.Progress.LastSeenPendingBalls;
				if (newBalls > 0)
				{
					yield return BallsCounterAnimation(newBalls);
				}
				badge.CanBeHidden = true;
				The.ApplicationData.Save();
			}

			void Initialize(BingoBadge bingoBadge)
			{
				ballsAnimations = bingoBadge.Root["BallsAnimations"];
				var ballSpawner = bingoBadge.Root["ResourceFrame"];
				itemSpawner = ballSpawner.Components.Get<ItemSpawnerComponent>();
			}

			private const int MinValueForShortAnimation = 5;

			private IEnumerator<object> BallsCounterAnimation(int newBalls)
			{
				if (newBalls <= MinValueForShortAnimation)
				{
					yield return BallsShortAnimation(newBalls);
				}
				else
				{
					yield return BallsLongAnimation(newBalls);
				}
			}

			private IEnumerator<object> BallsShortAnimation(int newBalls)
			{
				InitCounterActions(newBalls);
				var animationIndex = Math.Min(newBalls, MinValueForShortAnimation).ToString("00");
				yield return ballsAnimations.RunAnimation(animationIndex);
			}

			private IEnumerator<object> BallsLongAnimation(int newBalls)
			{
				itemSpawner.InsertAfterOriginalWidget = true;
				yield return ballsAnimations.RunAnimation("BallShow");
				itemSpawner.ItemAnimationCompleted += OnBallAnimationFinished;
				itemSpawnContext = itemSpawner.Spawn(newBalls - 1);
				yield return itemSpawnContext.WaitSpawnCompleted();
				yield return 0.4f;
				yield return ballsAnimations.RunAnimation("BallHide");
				yield return itemSpawnContext.WaitAnimationCompleted();
				IncreaseLastSeenPendingBalls(1);
				itemSpawner.ItemAnimationCompleted -= OnBallAnimationFinished;
				yield return ballsAnimations.RunAnimation("Def");
			}

			private void IncreaseLastSeenPendingBalls(int value)
			{
				if (canIncreaseLastSeenPendingBalls)
				{
					bingo.Progress.LastSeenPendingBalls += value;
				}
			}

			private void InitCounterActions(int newBallsCount)
			{
				var animationStopLimit = Math.Min(newBallsCount, 5);
				for (int i = 1; i <= animationStopLimit; i++)
				{
					for (int j = 1; j <= i; j++)
					{
						int _i = i;
						int _j = j;
						ballsAnimations.DefaultAnimation.Markers[$"Hit0{i}-{j}"].CustomAction = () =>
						{
							if(_i == 5 && _j == 5)
							{
								IncreaseLastSeenPendingBalls(newBallsCount);
							}
							else
							{
								IncreaseLastSeenPendingBalls(1);
								newBallsCount--;
							}
						};
					}
				}
			}

			private void OnBallAnimationFinished()
			{
				ballsAnimations.RunAnimation("Hit", "BadgeHit");
				IncreaseLastSeenPendingBalls(1);
			}

			public override bool ShouldShow(TMap map)
			{
				return bingo.Progress != null && bingo.IsActive() && bingo.IsAssetsAvailable()
					&& badge.Shown && bingo.Progress.LastSeenPendingBalls < bingo.Progress.PendingBalls.Count
					&& map.HasBadgeManager;
			}

			public void Dispose()
			{
				bingo.BingoDialogOpened -= OnBingoDialogOpened;
				bingo.TimeLeft -= OnBingoTimeLeft;
				lockingFrame?.Dispose();
			}
		}

		public class DelayBeforeBingoDialogOpenOnEventCities<TMap> : MapFlowEvent<TMap> where TMap : IMapInternals
		{
			public override bool ShouldShow(TMap mapInternals)
			{
				var mapCity = mapInternals.City;
				if (mapCity != null && IsBoardCompleted())
				{
					return mapInternals.City.Value.IsEventCity() || mapInternals.City.Value.IsMutableCity()
						|| mapInternals.City.Value.IsReskinnableCity() || mapInternals.City.Value == City.GummyOlympics;
				}
				return false;
			}

			public override IEnumerator<object> PlayEventTask(TMap mapInternals)
			{
				yield return 1f;
			}
		}

		public class BingoBadgeBallsCounterEventFromLevel<TMap> : BingoBadgeBallsCounterEvent<TMap> where TMap : IMapInternals
		{
			public BingoBadgeBallsCounterEventFromLevel(Bingo bingo, Widget root, TMap map) : base(bingo, root, map)
			{

			}

			public override IEnumerator<object> PlayEventTask(TMap map)
			{
				if (map is PuzzleEventCity || map is MutableCity)
				{
					yield return 1f;
				}

				yield return base.PlayEventTask(map);
			}
		}

		public class BingoEventEnded<TMap> : MapFlowEvent<TMap> where TMap : IMapInternals
		{
			public override bool ShowOnce => false;
			private EventEndedPopup popup;
			public BingoEventEnded()
			{
				popup = new EventEndedPopup(The.EventManager.ActualBingo);
			}

			public override IEnumerator<object> PlayEventTask(TMap map)
			{
				yield return Task.WaitWhile(() => !(Dialog.Top is TMap)); // Waiting while any Dialog with TOP layer is closed before showing PopUp 
				yield return popup.ShowTask();
			}

			public override bool ShouldShow(TMap map)
			{
				return popup.ShouldShow(false, TimeServer.GetTime(), true);
			}
		}

		public class BingoShowDiagramOnCompleteLastCity : MapFlowEvent<GlobalMap>, IDisposable
		{
			readonly Bingo bingo;
			readonly GlobalMap map;
			bool transitionFromCompletedCity = false;

			public BingoShowDiagramOnCompleteLastCity(GlobalMap map)
			{
				this.map = map;
				bingo = The.EventManager.ActualBingo;
				map.TransitionFinished += OnTransitionFromCompletedCity;
			}

			void OnTransitionFromCompletedCity()
			{
				transitionFromCompletedCity = true;
			}

			public override bool ShouldShow(GlobalMap map)
			{
				return bingo.IsActive() && bingo.IsAssetsAvailable() && transitionFromCompletedCity && BingoDiagram.IsEoCActive();
			}

			public override IEnumerator<object> PlayEventTask(GlobalMap map)
			{
				var bingoDiagram = new BingoDiagram(bingo, true);
				yield break;
			}

			public void Dispose()
			{
				map.TransitionFinished -= OnTransitionFromCompletedCity;
			}
		}

		public class BingoDialog : Dialog
		{
			private readonly BingoUI ui;
			private readonly BingoProgress progress;
			private readonly Bingo bingo;
			private readonly AnimationAccelerator animationAccelerator;
			private List<List<IntVector2>> completedLines;
			private object openDiagramTag = new object();
			private List<ChestBonus> rewards;
			private readonly BingoBallTracker ballsTracker;
			private readonly BingoRightPanel bingoRightPanel;
			private readonly BingoCard bingoBoard;
			private bool needShowRefreshAnimationFlow = false;
			private List<int> pendingBalls;
			private bool claimRewardDialogClosed;
			private bool isInIntroFlow = false;
			private bool isBingoCompleted = false;
			private string music;
			private bool isAnimationAccelerationHandlingPaused;
			private City? city;

			public BingoDialog(BingoProgress progress, Bingo bingo, City? city) : base("Shell/Events/Bingo/BingoDialog")
			{
				this.progress = progress;
				this.bingo = bingo;
				this.city = city;
				ui = new BingoUI(bingo, Root);
				animationAccelerator = new AnimationAccelerator(10f);
				bingoRightPanel = new BingoRightPanel(bingo, Root, ui);
				bingoBoard = new BingoCard(bingo, Root, animationAccelerator);

				ui.Setup(bingo, progress);
				ui.UpdateRoundNumber(progress.CurrentRound, bingo.config.Rounds);
				bingoBoard.Setup();
				bingoRightPanel.Setup();

				ballsTracker = new BingoBallTracker(bingo, Root, animationAccelerator, bingoBoard);

				StartFlow(false);

				Root.Updating += Update;
				music = The.SoundManager.Music;
				SetupControls();
				AudioSystem.PauseGroup(AudioChannelGroup.Effects);
			}

			protected override void AfterShow()
			{
				base.AfterShow();
				bingo.BingoDialogOpened?.SafeInvoke();
			}

			void StartFlow(bool isFlowTriggeredByAdvertisement)
			{
				pendingBalls = bingo.ProcessPendingBalls(progress);
				if (!isFlowTriggeredByAdvertisement && pendingBalls.Count > 0)
				{
					progress.HasBingoBallWithAd = The.AdvertisementManager.IsAdvertisementReady(AdvertisementLocation.Bingo);
				}
				animationAccelerator.Decelerate();
				ballsTracker.SetupCollectedBallsInQueue(pendingBalls);
				ballsTracker.AdvertisementShownCallback = ShowAdvertisement;
				progress.LastSeenPendingBalls = 0;
				if (progress.BingoBoard.IsCompleted(progress.BallsCollected, out completedLines))
				{
					bingo.IncrementCardsCompletedCount();
					ui.DisableInput();
					progress.Rewards = progress.Rewards.ReplaceBonusesThatShouldNotBeShown();
					rewards = progress.Rewards;
					Toolbox.Apply(rewards, null);
					bingo.IncreaseRewardIndex(progress);
					DataTracking.FireEventCollectChestBonus(rewards, startMethod: "bingo_complete");
					progress.BingoBoard.RewardReceived = true;
					needShowRefreshAnimationFlow = bingo.ShouldGenerateNewBoards(progress);
					isBingoCompleted = true;
				}
				AddDialogFlowTasks();

				The.ApplicationData.Save();
			}

			void AddDialogFlowTasks()
			{
				Root.Tasks.Add(DialogFlow());
			}

			IEnumerator<object> DialogFlow()
			{
				yield return IntroductionTask();
				yield return PlayBingoBallsTrackerFlow();
				yield return ShowRightPanelFlow();
				yield return TryShowBingoAdvertisement();
				if (!isBingoCompleted)
				{
					EnableUI();
				}
				yield return ShowWinningBoardsTask();
				yield return RunRewardAnimation();
				yield return RefreshBingoTask();
				yield return OnFlowEnding();


				if (needShowRefreshAnimationFlow && progress.HasBingoBallWithAd)
				{
				yield return TryShowBingoAdvertisement();
				}

				needShowRefreshAnimationFlow = false;
			}
	
		private IEnumerator<object> OnFlowEnding()
		{
			if(bingo.GetTimeLeft().TotalSeconds <= 0)
			{
				Root["TimeLeftToGetGroup"].RunAnimation("Flash");
			}
			ui.EnableChestAndDiagramInput();
			ui.EnableCloseButton();
			yield return null;
		}

			IEnumerator<object> ShowLastWordsTutorial()
			{
				var info = new TutorialInfo
				{
					Text = "[25689]Now you know everything about Gummy Bingo! Go play levels with Bingo balls and don't lose to collect it!",
					SamAnimation = SamAnimation.WelcomeBack
				};
				var tutorial = new TutorialScene(info, Layer.DialogTutorial, null, SamSkin.Reef);
				tutorial.ReloadFrame();
				yield return tutorial.Dialog.WaitForDisappear();
			}

			IEnumerator<object> IntroductionTask()
			{
				ui.StopIdleAnimations();
				ui.DisableTrackerMessageButton();
				if (!TutorialType.BingoMainTutorial.IsShown())
				{
					var isFirstTimeShow = !TutorialType.BingoMainTutorialFirstTime.IsShown();
					TutorialType.BingoIntroduction.SetAsShown();
					TutorialType.BingoMainTutorial.SetAsShown();
					TutorialType.BingoMainTutorialFirstTime.SetAsShown();
					bingo.FireEvent("start", "", 0);
					bingo.GenerateBingoBalls(bingo.config.InitialBallsAmount, "", 1, 1, isFirstTimeShow, true);
					var pendingBallsRandomInIntroduction = bingo.ProcessPendingBalls(progress);
					ballsTracker.UpdateBallsInQueue(pendingBallsRandomInIntroduction);
					pendingBalls = pendingBalls ?? new List<int>();
					pendingBalls = pendingBalls.Concat(pendingBallsRandomInIntroduction).ToList();
					if (isFirstTimeShow)
					{
						isInIntroFlow = true;
						ui.DisableInfoButton();
						ui.DisableCloseButton();
						yield return new BingoDialogIntroductionTutorialFlow(ui, Root).Show();
					}
				else
				{
					Root.Tasks.Add(HandleAccelerationEnable());
				}
			}
			else
			{
				Root.Tasks.Add(HandleAccelerationEnable());
			}
			ui.DisableChestAndDiagramInput();
		}

			void SetupControls()
			{
				ui.CloseButtonClicked += Close;
				ui.InfoButtonClicked += ShowDiagram;
				ui.RewardButtonClicked += ui.ShowRewards;
				ui.SetupControls();
			}

			void ShowDiagram()
			{
				if (!Root.Tasks.AnyTagged(openDiagramTag))
				{
					Root.Tasks.Add(ui.ShowBingoDiagram(), openDiagramTag);
				}
			}

			private IEnumerator<object> HandleAccelerationEnable()
			{
				yield return Task.WaitWhile(() => !IsShown);
				while (true)
				{
					if(!isAnimationAccelerationHandlingPaused)
					{
						var nodeUnderMouse = WidgetContext.Current.NodeUnderMouse;
						if (Dialog.Input.WasMousePressed())
						{
							if (!(nodeUnderMouse is Button button && button.Enabled))
							{
								animationAccelerator.Accelerate();
							}
						}
					}
					yield return null;
				}
			}

			void Update(float delta)
			{
				ui.UpdateTimer(bingo.GetTimeLeft());
			}

			IEnumerator<object> PlayBingoBallsTrackerFlow()
			{
				if (!isBingoCompleted)
				{
					ui.DisableInfoButton();
				}
				yield return ballsTracker.ShowBallsTask(pendingBalls);
			}

			private IEnumerator<object> ShowRightPanelFlow()
			{
				yield return bingoRightPanel.PlayFlow(pendingBalls);
				if (isInIntroFlow)
				{
					Root.Tasks.Add(HandleAccelerationEnable());
					ui.EnableInput();
					yield return ShowLastWordsTutorial();
				}
			}

			void EnableUI()
			{
				ui.EnableInfoButton();
				ui.StartIdleAnimations();
				ui.EnableTrackerMessageButton();
			}

		private IEnumerator<object> TryShowBingoAdvertisement()
		{
			if (!isBingoCompleted)
			{
				if (progress.HasBingoBallWithAd)
				{
					if (!ballsTracker.IsBingoAdBallPresented)
					{
						if (The.AdvertisementManager.IsAdvertisementReady(AdvertisementLocation.Bingo))
						{
							isAnimationAccelerationHandlingPaused = true;
							animationAccelerator.Decelerate();
							yield return ballsTracker.ShowAdBall();
							isAnimationAccelerationHandlingPaused = false;
						}
					}
				}
			}
		}

		IEnumerator<object> ShowAdvertisementTask()
			{
				var taskResult = new TaskResult<AdvertisementPendingResult>();
				yield return The.AdvertisementManager.ShowAdvertisementTask(taskResult, AdvertisementLocation.Bingo, false, new DataTracking.LocationStats(city: city));
				if (taskResult.Value.Rewarded)
				{
					DataTracking.FireEvent("app", "ads", "rewarded_video_bingo", "watch", 1, new DataTracking.StatGroup[]
					{
						new DataTracking.StandardStats(),
						new DataTracking.UserStats(),
						new DataTracking.FlagStats(),
						new DataTracking.ABTestStats(),
						new DataTracking.EventStats()
					});
					bingo.GenerateBingoBalls(The.Config.RewardedVideoBingoBallsCount, "ads", winingBallsCount: 0, losingBallsCount: 0, isIntro: false, shouldTriggerWinFlowEvent: false);
					ballsTracker.AfterAdShown();
					progress.HasBingoBallWithAd = The.AdvertisementManager.IsAdvertisementReady(AdvertisementLocation.Bingo);
					StartFlow(true);
				}
			}

			void ShowAdvertisement()
			{
				Root.Tasks.Add(ShowAdvertisementTask);
			}

			IEnumerator<object> ShowWinningBoardsTask()
			{
				if (completedLines != null && completedLines.Count > 0)
				{
					var flow = new BingoDialogWinningFlow(Root, completedLines, ui);
					yield return flow.Show();
				}
			}

		IEnumerator<object> RunRewardAnimation()
		{
			if (completedLines == null || completedLines.Count == 0)
			{
				yield break;
			}
			var bingoRewardAnimationFlow = new BingoRewardAnimationFlow(Root, rewards, bingo, ui);
			bingoRewardAnimationFlow.Claimed += OnClaimed;
			bingoRewardAnimationFlow.Hidden += OnRewardDialogHidden;

			void OnClaimed()
			{
				if (needShowRefreshAnimationFlow)
				{
					ui.UpdateChestRarity(progress);
				}
				else
				{
					The.World.Tasks.Add(CloseFlow());
				}
				ui.DisableCloseButton();
				bingoRewardAnimationFlow.Claimed -= OnClaimed;
			}
			void OnRewardDialogHidden()
			{
				if (needShowRefreshAnimationFlow)
				{
					claimRewardDialogClosed = true;
				}
				bingoRewardAnimationFlow.Hidden -= OnRewardDialogHidden;
			}
			yield return bingoRewardAnimationFlow.Show(music);
		}

		IEnumerator<object> CloseFlow()
		{
			var crossfade = new BingoCrossfade();
			yield return Task.WaitWhile(() => !crossfade.IsShown);
			Close();
			yield return WaitTillClosed();
			crossfade.Close();
			yield return crossfade.WaitForDisappear();
			claimRewardDialogClosed = true;
		}

		public IEnumerator<object> WaitForClaimReward()
		{
			yield return Task.WaitWhile(() => !claimRewardDialogClosed);
		}

		IEnumerator<object> RefreshBingoTask()
		{
			isBingoCompleted = false;
			if (bingo.IsCompleted() || !needShowRefreshAnimationFlow)
			{
				Root["RightPanel/GridGroup"].AnimationSpeed = 1;
				yield break;
			}
			var refreshBingoFlow = new RefreshBingoFlow(bingo, Root, ui);
			refreshBingoFlow.BackgroundChanged += OnBackgroundChanged;
			refreshBingoFlow.BackgroundChange += OnBackgroundChange;

			void OnBackgroundChanged()
			{
				ballsTracker.ResetTracker();
				bingoBoard.Setup();
				bingoRightPanel.Reset();

				refreshBingoFlow.BackgroundChanged -= OnBackgroundChanged;
			}
			void OnBackgroundChange()
			{
				if (bingo.ShouldGenerateNewBoards(progress))
				{
					bingo.StartNewRound(progress);
					ui.UpdateRoundNumber(progress.CurrentRound, bingo.config.Rounds);
				}

				refreshBingoFlow.BackgroundChange -= OnBackgroundChange;
			}

		yield return refreshBingoFlow.Show();
		animationAccelerator.Decelerate();
		}

		public override void Close()
		{
				if (!music.IsNullOrWhiteSpace())
				{
					The.SoundManager.PlayMusic(music, true, 1, 0.5f);
				}
				AudioSystem.ResumeGroup(AudioChannelGroup.Effects);
				ui.DisableInput();
				ui.CloseButtonClicked -= Close;
				ui.InfoButtonClicked -= ShowDiagram;
				ui.RewardButtonClicked -= ui.ShowRewards;
				ui.Dispose();
				Root.Updating -= Update;
				base.Close();
			}

			protected override bool HandleAndroidBackButton()
			{
				if (ui.IsCloseEnable)
				{
					Close();
				}
				return base.HandleAndroidBackButton();
			}
		}

		public class BingoDiagram : Dialog
		{
			private Button buttonLeftGroup;
			private Button buttonRightGroup;
			private Widget diagramGroup;
			private bool buttonLeftVisible;
			private bool buttonRightVisible;
			private readonly ListView view;
			private int currentSlideIndex;
			private readonly float[] slidePositions;
			private bool scrollingRight;
			private bool scrollingLeft;
			private bool disableGestures;
			private bool isEoC = false;
			Bingo bingo;
			DragGesture dragGesture;

			public BingoDiagram(Bingo @event, bool isOnMap) : base("Shell/Events/Bingo/Diagram")
			{
				bingo = @event;
				isEoC = IsEoCActive();
				view = new ListView(Root["DiagramInfo"] as Frame, null, ScrollDirection.Horizontal, false) { ScrollWhenContentFits = false, CanScroll = false, ScrollToItemVelocity = 700, ScrollBySlider = false };
				diagramGroup = Root["DiagramInfoGroup"];
				diagramGroup.Unlink();
				view.Add(diagramGroup);
				slidePositions = new float[3];
				for (int i = 0; i < 3; ++i)
				{
					slidePositions[i] = i * view.Frame.Size.X;
				}
				Root["Dot1"].RunAnimation("Show");
				Root["BtnOk"].Clicked = Close;
				Setup(isOnMap);
				Root.Tasks.Add(GestureHandler());
				Root.Updated += Update;
				SetupControls();
				dragGesture = new DragGesture(0, DragDirection.Horizontal, false, 5);
				Root.Gestures.Add(dragGesture);
				Root.HitTestTarget = true;
			}

			public static bool IsEoCActive()
			{
				var tournament = The.EventManager.EoCTournament;
				var tournamentProgress = tournament.GetTournamentProgress();
				if (tournamentProgress == null || tournament.Config.KillSwitch != 0)
				{
					return false;
				}
				var currentState = tournamentProgress.State;
				return currentState == Tournament.State.ActiveAndRegistered || currentState == Tournament.State.ActiveNotRegistered;
			}

			private void Setup(bool isOnMap)
			{
				if (!isOnMap && !isEoC)
				{
					Root.RunAnimation("Def", "State");
					diagramGroup.RunAnimation("Def");
				}
				else if (!isOnMap && isEoC)
				{
					Root.RunAnimation("EoC", "State");
					diagramGroup.RunAnimation("EoC");
				}
				else if (isOnMap && !isEoC)
				{
					Root.RunAnimation("OldCity", "State");
					diagramGroup.RunAnimation("OldCity");
				}
				else if (isOnMap && isEoC)
				{
					Root.RunAnimation("EoCMap", "State");
					diagramGroup.RunAnimation("EoCMap");
				}
				if (isOnMap)
				{
					Root["TitleAni"].RunAnimation("PageOldCity");
					bingo.TimeLeft += Close;
				}
				if (isEoC)
				{
					Root["DiagramText3"].Text = "[25688] The Elite Cup".Localize();
				}
				else
				{
					Root["DiagramText3"].Text = The.Progress.GetCurrentCity().GetLocalizationName();
				}
				disableGestures = isOnMap;
			}

			private void SetupControls()
			{
				buttonLeftGroup = Root["ArrowUp"] as Button;
				buttonLeftGroup.HitTestTarget = true;
				buttonLeftGroup.Clicked = TryGoToPrevious;
				buttonRightGroup = Root["ArrowDown"] as Button;
				buttonRightGroup.HitTestTarget = true;
				buttonRightGroup.Clicked = TryGoToNext;
			}

			IEnumerator<object> GestureHandler()
			{
				if (disableGestures)
					yield break;

				var dragThreshold = 50f;
				while (true)
				{
					if (dragGesture.WasEnded())
					{
						if (dragGesture.TotalDragDistance.X < -dragThreshold)
						{
							TryGoToNext();
						}
						else if (dragGesture.TotalDragDistance.X > dragThreshold)
						{
							TryGoToPrevious();
						}
					}
					yield return null;
				}
			}

			void Update(float delta)
			{
				if (!buttonLeftGroup.DefaultAnimation.IsRunning)
				{
					var scrollAtMin = view.ScrollPosition <= view.MinScrollPosition + 5;
					if (scrollAtMin && buttonLeftVisible)
					{
						buttonLeftVisible = false;
						buttonLeftGroup.RunAnimation("Hide");
						buttonLeftGroup.Enabled = false;
					}
					else if (!scrollAtMin && !buttonLeftVisible)
					{
						buttonLeftVisible = true;
						buttonLeftGroup.Enabled = true;
						buttonLeftGroup.RunAnimation("Show");
					}
				}

				if (!buttonRightGroup.DefaultAnimation.IsRunning)
				{
					var scrollAtMax = view.ScrollPosition >= view.MaxScrollPosition - 5;
					if (scrollAtMax && buttonRightVisible)
					{
						buttonRightGroup.Enabled = false;
						buttonRightVisible = false;
						buttonRightGroup.RunAnimation("Hide");
					}
					else if (!scrollAtMax && !buttonRightVisible)
					{
						buttonRightGroup.Enabled = true;
						buttonRightVisible = true;
						buttonRightGroup.RunAnimation("Show");
					}
				}

				var isScrolling = view.IsScrolling();
				view.Frame.HitTestTarget = !isScrolling;
				buttonLeftGroup.Enabled = !isScrolling && buttonLeftVisible;
				buttonRightGroup.Enabled = !isScrolling && buttonRightVisible;
			}

			void TryGoToNext()
			{
				SlideTo(Math.Min(currentSlideIndex + 1, 2));
			}

			void TryGoToPrevious()
			{
				SlideTo(Math.Max(currentSlideIndex - 1, 0));
			}

			void SlideTo(int newIndex)
			{
				if (newIndex > currentSlideIndex && scrollingRight && view.IsScrolling())
					return;
				if (newIndex < currentSlideIndex && scrollingLeft && view.IsScrolling())
					return;

				var prevSlideIndex = currentSlideIndex;
				currentSlideIndex = newIndex;
				if (currentSlideIndex != prevSlideIndex)
				{
					var index = newIndex;
					Root["Title"].RunAnimation("ChangeTitle");
					Root["Title"].DefaultAnimation.Markers["ChangeHere"].CustomAction = () =>
					{
						Root["TitleAni"].RunAnimation($"Page{index + 1}");
					};
					scrollingRight = currentSlideIndex > prevSlideIndex;
					scrollingLeft = prevSlideIndex > currentSlideIndex;
					view.ScrollTo(slidePositions[currentSlideIndex]);
					Root[$"Dot{prevSlideIndex + 1}"].RunAnimation("Hide");
					Root[$"Dot{currentSlideIndex + 1}"].RunAnimation("Show");
				}
			}

			public override void Close()
			{
				base.Close();
				bingo.TimeLeft -= Close;
			}

			protected override bool HandleAndroidBackButton()
			{
				Close();
				return base.HandleAndroidBackButton();
			}
		}

		protected interface IBingoConfig
		{
			bool Enabled { get; }
			int InitialBallsAmount => 2;
			int MinLevelsCompleted { get; }
			List<List<ChestBonusConfig>> Rewards { get; }
			int CityCompletionBallsAmount { get; }
			UnlockRange UnlockRange { get; }
			int DailyRewardBallsAmount { get; }
			int GiftBallsRewardAmount { get; }
			int LoseBallsCountInRowThreshold { get; }
			int WinBallsCountInRowThreshold { get; }
			int Rounds { get; }
			int BackgroundsCount { get; }
		}

		protected class DefaultBingoConfig : IBingoConfig
		{
			public static IBingoConfig Instance = new DefaultBingoConfig();

			public virtual bool Enabled => The.Config.BingoEnabled;

			public virtual List<List<ChestBonusConfig>> Rewards => The.Config.BingoReward;

			public virtual int CityCompletionBallsAmount => The.Config.BingoBallsForCityCompletionAmount;

			public virtual int MinLevelsCompleted => The.Config.BingoMinLevelsCompleted;

			public virtual UnlockRange UnlockRange => The.Config.BingoUnlockRange;

			public virtual int DailyRewardBallsAmount => The.Config.BingoBallsForDailyReward;

			public virtual int GiftBallsRewardAmount => The.Config.BingoGiftBallsRewardAmount;

			public virtual int LoseBallsCountInRowThreshold => The.Config.BingoLoseBallsCountInRowThreshold;

			public virtual int WinBallsCountInRowThreshold => The.Config.BingoWinBallsCountInRowThreshold;

			public virtual int Rounds => The.Config.BingoRounds;

			public virtual int BackgroundsCount => The.Config.BingoBackgroundsCount;
		}

		private class TestBingoConfig : DefaultBingoConfig
		{
			public TestBingoConfig()
			{
				var now = TimeServer.GetTime();
				UnlockRange = new UnlockRange { Begin = now, End = now + TimeSpan.FromDays(7) };

				Rewards = new List<List<ChestBonusConfig>>
				{
					new List<ChestBonusConfig> { new ChestBonusConfig { Type = ChestBonusType.Energy, MinAmount = 3, MaxAmount = 3 } },
					new List<ChestBonusConfig> { new ChestBonusConfig { Type = ChestBonusType.Energy, MinAmount = 3, MaxAmount = 3 }, new ChestBonusConfig { Type = ChestBonusType.Lightning, MinAmount = 1, MaxAmount = 1 } },
					new List<ChestBonusConfig> { new ChestBonusConfig { Type = ChestBonusType.Energy, MinAmount = 3, MaxAmount = 3 }, new ChestBonusConfig { Type = ChestBonusType.Lightning, MinAmount = 1, MaxAmount = 1 }, new ChestBonusConfig { Type = ChestBonusType.Stripes, MinAmount = 2, MaxAmount = 2 } },
					new List<ChestBonusConfig> { new ChestBonusConfig { Type = ChestBonusType.Energy, MinAmount = 3, MaxAmount = 3 }, new ChestBonusConfig { Type = ChestBonusType.Lightning, MinAmount = 1, MaxAmount = 1 }, new ChestBonusConfig { Type = ChestBonusType.Stripes, MinAmount = 2, MaxAmount = 2 }, new ChestBonusConfig { Type = ChestBonusType.Shovel, MinAmount = 2, MaxAmount = 2 } },
					new List<ChestBonusConfig> { new ChestBonusConfig { Type = ChestBonusType.Energy, MinAmount = 3, MaxAmount = 3 }, new ChestBonusConfig { Type = ChestBonusType.Lightning, MinAmount = 1, MaxAmount = 1 }, new ChestBonusConfig { Type = ChestBonusType.Stripes, MinAmount = 2, MaxAmount = 2 }, new ChestBonusConfig { Type = ChestBonusType.Shovel, MinAmount = 2, MaxAmount = 2 }, new ChestBonusConfig { Type = ChestBonusType.Coins, MinAmount = 100, MaxAmount = 100 } },
					new List<ChestBonusConfig> { new ChestBonusConfig { Type = ChestBonusType.Energy, MinAmount = 3, MaxAmount = 3 }, new ChestBonusConfig { Type = ChestBonusType.Lightning, MinAmount = 1, MaxAmount = 1 }, new ChestBonusConfig { Type = ChestBonusType.Stripes, MinAmount = 2, MaxAmount = 2 }, new ChestBonusConfig { Type = ChestBonusType.Shovel, MinAmount = 2, MaxAmount = 2 }, new ChestBonusConfig { Type = ChestBonusType.Coins, MinAmount = 100, MaxAmount = 100 }, new ChestBonusConfig { Type = ChestBonusType.Shuffle, MinAmount = 3, MaxAmount = 3 } },
					new List<ChestBonusConfig> { new ChestBonusConfig { Type = ChestBonusType.Energy, MinAmount = 3, MaxAmount = 3 }, new ChestBonusConfig { Type = ChestBonusType.Lightning, MinAmount = 1, MaxAmount = 1 }, new ChestBonusConfig { Type = ChestBonusType.Stripes, MinAmount = 2, MaxAmount = 2 }, new ChestBonusConfig { Type = ChestBonusType.Shovel, MinAmount = 2, MaxAmount = 2 }, new ChestBonusConfig { Type = ChestBonusType.Coins, MinAmount = 100, MaxAmount = 100 }, new ChestBonusConfig { Type = ChestBonusType.Shuffle, MinAmount = 3, MaxAmount = 3 }, new ChestBonusConfig { Type = ChestBonusType.InfiniteLives, MinAmount = 60, MaxAmount = 60 } },
				};
			}

			public override bool Enabled => The.Config.BingoEnabled;

			public override UnlockRange UnlockRange { get; }

			public override int MinLevelsCompleted => 21;

			public override List<List<ChestBonusConfig>> Rewards { get; }

			public override int Rounds => 3;

			public override int GiftBallsRewardAmount => 2;

			public override int CityCompletionBallsAmount => 0;

			public override int DailyRewardBallsAmount => 0;
		}

		internal class EventEndedPopup : Match.EventEndedPopup<Bingo>
		{
			public EventEndedPopup(Bingo @event) : base(@event)
			{
				CheckOnce = false;
			}

			public override PopupProgress GetPopupProgress()
			{
				return null;
			}

			protected override bool ShouldShowInternal(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
			{
				if (@event.Progress != null && !@event.Progress.EndMessageShown)
				{
					return (!@event.IsAvailableInProgress(@event.Progress) || @event.IsCompleted()) && @event.IsAssetsAvailable();
				}
				return false;
			}

			public override IEnumerator<object> ShowTask()
			{
				@event.FireEndEvent();
				var dialog = ShowEventCompletedDialog(@event.Progress);
				if (dialog == null)
					yield break;

				yield return dialog.WaitForDisappear();
			}
		}

		[ProtoContract]
		public class BingoProgress : ICloneable
		{
			[YuzuMember]
			[ProtoMember(1)]
			public UnlockRange UnlockRange;
			[YuzuMember]
			[ProtoMember(2)]
			public BingoBoard BingoBoard = new BingoBoard();
			[YuzuMember]
			[ProtoMember(3)]
			public List<int> PendingBalls = new List<int>();
			[YuzuMember]
			[ProtoMember(4)]
			public List<int> BallsCollected = new List<int>();
			[YuzuMember]
			[ProtoMember(5)]
			public List<RewardList> AllRewards;
			[YuzuMember]
			[ProtoMember(6)]
			public int LastRewardIndex;
			[YuzuMember]
			[ProtoMember(7)]
			public int BackgroundIndex;
			[YuzuMember]
			[ProtoMember(8)]
			public int LastSeenPendingBalls;
			[YuzuMember]
			[ProtoMember(9)]
			public List<int> LastSeenBallsInQueue = new List<int>();
			[YuzuMember]
			[ProtoMember(10)]
			public bool EndMessageShown;
			[YuzuMember]
			[ProtoMember(11)]
			public PopupProgress PopupProgress = new PopupProgress();
			[YuzuMember]
			[ProtoMember(12)]
			public HashSet<ExtendedLevelIdentity> CompletedRewardLevels = new HashSet<ExtendedLevelIdentity>();
			[YuzuMember]
			[ProtoMember(13)]
			public CityDifficulty CityDifficulty;
			[YuzuMember]
			[ProtoMember(14)]
			public bool FirstBallCollected;
			[YuzuMember]
			[ProtoMember(15)]
			public int WinBallsCountInRow;
			[YuzuMember]
			[ProtoMember(16)]
			public int LoseBallsCountInRow;
			[YuzuMember]
			[ProtoMember(17)]
			public HashSet<ExtendedLevelIdentity> BingoGiftHighlightedPrelevels = new HashSet<ExtendedLevelIdentity>();
			[YuzuMember]
			[ProtoMember(18)]
			public BadgeProgress BadgeProgress = new BadgeProgress();
			[YuzuMember]
			[ProtoMember(19)]
			public bool HasBingoBallWithAd;

			public List<ChestBonus> Rewards { get => AllRewards[LastRewardIndex].Value; set => AllRewards[LastRewardIndex].Value = value; }

			public int CurrentRound => LastRewardIndex + 1;

			[System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
			public BingoProgress DeepClone()
			{
				var @copy = (BingoProgress)MemberwiseClone();
				@copy.BingoBoard = BingoBoard?.DeepClone();
				if (PendingBalls != null)
				{
					@copy.PendingBalls = new List<int>(PendingBalls.Count);
					foreach (var i in PendingBalls)
					{
						@copy.PendingBalls.Add(i);
					}
				}
				if (BallsCollected != null)
				{
					@copy.BallsCollected = new List<int>(BallsCollected.Count);
					foreach (var i in BallsCollected)
					{
						@copy.BallsCollected.Add(i);
					}
				}
				if (AllRewards != null)
				{
					@copy.AllRewards = new List<RewardList>(AllRewards.Count);
					foreach (var i in AllRewards)
					{
						@copy.AllRewards.Add(i?.DeepClone());
					}
				}
				if (LastSeenBallsInQueue != null)
				{
					@copy.LastSeenBallsInQueue = new List<int>(LastSeenBallsInQueue.Count);
					foreach (var i in LastSeenBallsInQueue)
					{
						@copy.LastSeenBallsInQueue.Add(i);
					}
				}
				@copy.PopupProgress = PopupProgress?.DeepClone();
				if (CompletedRewardLevels != null)
				{
					@copy.CompletedRewardLevels = new HashSet<ExtendedLevelIdentity>(CompletedRewardLevels.Count);
					foreach (var i in CompletedRewardLevels)
					{
						@copy.CompletedRewardLevels.Add(i?.DeepClone());
					}
				}
				if (BingoGiftHighlightedPrelevels != null)
				{
					@copy.BingoGiftHighlightedPrelevels = new HashSet<ExtendedLevelIdentity>(BingoGiftHighlightedPrelevels.Count);
					foreach (var i in BingoGiftHighlightedPrelevels)
					{
						@copy.BingoGiftHighlightedPrelevels.Add(i?.DeepClone());
					}
				}
				@copy.BadgeProgress = BadgeProgress?.DeepClone();
				return @copy;
			}

			[System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
			object ICloneable.Clone()
			{
				return DeepClone();
			}
		}

		[ProtoContract]
		public class BingoBoard : ICloneable
		{
			[YuzuMember]
			[ProtoMember(1)]
			public int[] Board;
			[YuzuMember]
			[ProtoMember(2)]
			public bool RewardReceived;

			public static int[] GenerateBoard()
			{
				var result = new int[25];
				var num = minBallNumber;
				var maxBallsCountInRow = maxBallNumber / boardSize;
				for (var x = 0; x < boardSize; x++)
				{
					var unique = new List<int>();
					var y = 0;
					do
					{
						var randomNumber = Mathf.RandomInt(maxBallsCountInRow) + num;
						if (unique.Contains(randomNumber))
							continue;

						unique.Add(randomNumber);
						result[GetBoardIndex(x, y)] = randomNumber;
						y++;
					} while (y < boardSize);
					num += maxBallsCountInRow;
				}

				result[GetBoardIndex(boardSize / 2, boardSize / 2)] = -1;

				return result;
			}

			private bool IsBoardPositionCompleted(int x, int y, List<int> collectedBalls)
			{
				return collectedBalls.Contains(Board[GetBoardIndex(x, y)]) || Board[GetBoardIndex(x, y)] == -1;
			}

			private static int GetBoardIndex(int x, int y)
			{
				return boardSize * x + y;
			}

			public int GetNumberAtPosition(int x, int y)
			{
				return Board[GetBoardIndex(x, y)];
			}

			private bool IsVerticalLineCompleted(int x, List<int> collectedBalls, out List<IntVector2> completedLine)
			{
				completedLine = new List<IntVector2>();
				for (var y = 0; y < 5; y++)
				{
					completedLine.Add(new IntVector2(x, y));
					if (!IsBoardPositionCompleted(x, y, collectedBalls))
					{
						completedLine = null;
						return false;
					}
				}

				return true;
			}

			private bool IsHorizontalLineCompleted(int y, List<int> collectedBalls, out List<IntVector2> completedLine)
			{
				completedLine = new List<IntVector2>();
				for (var x = 0; x < 5; x++)
				{
					completedLine.Add(new IntVector2(x, y));
					if (!IsBoardPositionCompleted(x, y, collectedBalls))
					{
						completedLine = null;
						return false;
					}
				}

				return true;
			}

			private bool IsLeftToRightDiagonalLineCompleted(List<int> collectedBalls, out List<IntVector2> completedLine)
			{
				completedLine = new List<IntVector2>();
				for (var x = 0; x < 5; x++)
				{
					completedLine.Add(new IntVector2(x, x));

					if (!IsBoardPositionCompleted(x, x, collectedBalls))
					{
						completedLine = null;
						return false;
					}
				}

				return true;
			}

			private bool IsRightToLeftDiagonalLineCompleted(List<int> collectedBalls, out List<IntVector2> completedLine)
			{
				completedLine = new List<IntVector2>();
				for (var a = 0; a < 5; a++)
				{
					completedLine.Add(new IntVector2(5 - a - 1, a));
					if (!IsBoardPositionCompleted(5 - a - 1, a, collectedBalls))
					{
						completedLine = null;
						return false;
					}
				}

				return true;
			}

			public bool IsCompleted(List<int> collectedBalls, out List<List<IntVector2>> completedLines)
			{
				completedLines = new List<List<IntVector2>>();

				if (Board == null)
				{
					return false;
				}

				var isCompleted = false;

				List<IntVector2> diagonalBottomLine, diagonalUpperLine;
				for (var x = 0; x < 5; x++)
				{
					if (IsVerticalLineCompleted(x, collectedBalls, out List<IntVector2> verticalFreePlace))
					{
						completedLines.Add(verticalFreePlace);
						isCompleted = true;
					}
				}
				for (var y = 0; y < 5; y++)
				{
					if (IsHorizontalLineCompleted(y, collectedBalls, out List<IntVector2> horizontalFreePlace))
					{
						completedLines.Add(horizontalFreePlace);
						isCompleted = true;
					}
				}
				if (IsLeftToRightDiagonalLineCompleted(collectedBalls, out diagonalBottomLine))
				{
					completedLines.Add(diagonalBottomLine);
					isCompleted = true;
				}
				if (IsRightToLeftDiagonalLineCompleted(collectedBalls, out diagonalUpperLine))
				{
					completedLines.Add(diagonalUpperLine);
					isCompleted = true;
				}

				return isCompleted;
			}

			public bool IsCompleted(List<int> collectedBalls)
			{
				List<IntVector2> freePlaceToBingo = null;

				if (Board == null)
				{
					return false;
				}

				for (var x = 0; x < 5; x++)
				{
					if (IsVerticalLineCompleted(x, collectedBalls, out freePlaceToBingo)
						|| IsHorizontalLineCompleted(x, collectedBalls, out freePlaceToBingo))
					{
						return true;
					}
				}

				return IsLeftToRightDiagonalLineCompleted(collectedBalls, out freePlaceToBingo)
					|| IsRightToLeftDiagonalLineCompleted(collectedBalls, out freePlaceToBingo);
			}

			public bool IsNumberOnBoard(int number)
			{
				for (var x = 0; x < 5; x++)
				{
					for (var y = 0; y < 5; y++)
					{
						if (Board[GetBoardIndex(x, y)] == number)
						{
							return true;
						}
					}
				}

				return false;
			}

			public bool TryGetNumberPosition(int number, out IntVector2 position)
			{
				for (var x = 0; x < 5; x++)
				{
					for (var y = 0; y < 5; y++)
					{
						if (Board[GetBoardIndex(x, y)] == number)
						{
							position = new IntVector2(x, y);
							return true;
						}
					}
				}

				position = new IntVector2(-1, -1);
				return false;
			}

			[System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
			public BingoBoard DeepClone()
			{
				var @copy = (BingoBoard)MemberwiseClone();
				if (Board != null)
				{
					@copy.Board = new int[Board.Length];
					Board.CopyTo(@copy.Board, 0);
				}
				return @copy;
			}

			[System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
			object ICloneable.Clone()
			{
				return DeepClone();
			}
		}
	}
}
