/*
 * Runs the tournament variant that belongs to the first-time-user journey, storing its progress
 * inside the journey's progress record instead of on its own. InitProgress creates that record
 * once, seeded with the config's starting league and sub-league. CreateTournamentData stamps the
 * activation time, and GetTournamentEndTime derives the end from that activation. Availability,
 * reward and analytics overrides read the same shared Progress. The debug menu's helpers also
 * change Progress, its TournamentData and its LocalPlayer in place, so most of them need an active
 * tournament.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Lime;
using Match.Analytics;
using static Match.Analytics.StatisticsSchema.Data.EventData;
using Match.Events;
using RainbowDash;

namespace Match.Tournament
{
	public class FTUETournament : Tournament, Events.FTUEJourneyEvent.IFTUEEvent
	{
		public override IConfig Config { get; set; } = FTUETournamentConfig.Instance;
		/// <summary>
		/// Null whenever the journey progress is missing, so every member below either checks it or
		/// depends on it being set.
		/// </summary>
		public override TournamentProgress Progress => The.Progress.FTUEJourneyEventProgress?.TournamentProgress;
		public override TournamentAppData AppData => The.ApplicationData.FTUETournament;

		public override bool IsActive()
		{
			// Relies on the ordering of the State enum: any state from ActiveNotRegistered through
			// EndPending, inclusive, counts as active.
			return Progress != null
				&& Progress.State >= State.ActiveNotRegistered
				&& Progress.State <= State.EndPending;
		}

		public override bool IsAvailable()
		{
			// Exact equality: with MinLevelsCompleted 5 this is true at 5 completed levels and
			// false at 4 or 6.
			return IsEnabled()
				&& Progress != null
				&& The.Progress.TotalLevelsCompletedInFlow == Config.MinLevelsCompleted;
		}

		public override void InitProgress(GameProgress progress)
		{
			var flow = progress.FTUEJourneyEventProgress;
			// Returns early when the tournament progress already exists, so repeated calls keep
			// the existing league and score.
			if (flow == null || Progress != null) {
				return;
			}
			flow.TournamentProgress = new TournamentProgress {
				LocalPlayer = new LocalPlayer {
					League = Config.StartingLeague,
					SubLeague = Config.StartingSubLeague
				},
			};
		}

		public override void DisableForTesting()
		{
			// Turns the kill switch off and goes back to the singleton config at index 0.
			The.Config.FTUETournamentKillSwitch = (int)FTUETournamentKillSwitch.SwitchedOff;
			Config = FTUETournamentConfig.Instance;
			AppData.CurrentConfig = 0;
		}

		protected override TournamentData CreateTournamentData()
		{
			// One timestamp serves as both the activation time and the fake-player update time.
			// MinValue marks the last update and the completion as not yet happened.
			var currentTime = TimeServer.GetTime();
			return new TournamentData {
				LastUpdateTime = DateTime.MinValue,
				ActivationTime = currentTime,
				CompletionTime = DateTime.MinValue,
				UnlockRange = Config.UnlockRange,
				Name = Config.Name,
				LastTimeUpdatedFakePlayers = currentTime,
				Players = new List<Player>(),
				GoalType = Config.GoalType,
			};
		}

		protected override DateTime GetTournamentEndTime()
		{
			// Before activation, meaning no progress or the Initial state, the end is the unlock
			// range end. After it, the end is the activation time plus Duration seconds:
			// activation at 12:00 with a Duration of 3600 ends at 13:00. Requires Config to be an
			// FTUETournamentConfig.
			if (Progress == null || Progress.State == State.Initial) {
				return Config.UnlockRange.End;
			}
			return Progress.TournamentData.ActivationTime.AddSeconds((Config as FTUETournamentConfig)!.Duration);
		}

		public bool IsFutureActivationPossible()
		{
			// Uses <= rather than the == in IsAvailable, so it stays true while the player is
			// still below the threshold.
			return The.Config.FTUETournamentKillSwitch == (int)FTUETournamentKillSwitch.SwitchedOn
				&& The.Progress.TotalLevelsCompletedInFlow <= Config.MinLevelsCompleted;
		}

		public bool IsEnded()
		{
			// Counts as ended when progress is back in Initial and the past tournaments hold an
			// entry under this config's key.
			return Progress != null && Progress.State == State.Initial && Progress.PastTournaments.ContainsKey(GetTournamentKey(Config));
		}

		public override bool IsEligibleForReward(int rank, int league = 0)
		{
			// Ignores league and uses the default table's size: with 3 rank entries, any rank up
			// to 3 passes.
			return rank <= Config.DefaultRewards.RewardByRank.Count;
		}

		public override List<ChestBonusConfig> GetRewardForRank(int rank, int league)
		{
			// A rank with no entry gives an empty list rather than null.
			return GetLeagueRewardConfig(league).RewardByRank.TryGetValue(rank, out var rewards) ? rewards : new List<ChestBonusConfig>();
		}

		public override void PopulateEventData(Analytics.StatisticsSchema.Data.EventData.Event data)
		{
			// The shared base fill runs first, then the name is replaced with a prefixed one.
			// Needs Progress and its data to be set.
			PopulateEventData(data, Progress);
			data.tournament.name = "ftue_" + Progress.TournamentData.Name;
		}

		public override void AddCheatSection(Menu menu)
		{
			Section section = menu.Section("FTUE Tournament");
			// The checkbox shows any nonzero value as on, and a click toggles the value between 0
			// and 1 through the private config interface.
			section.CheckBox("Kill Switch", () => Config.KillSwitch != 0, () => {
				var config = Config as IConfigPrivate;
				config.KillSwitch = config.KillSwitch == 1 ? 0 : 1;
			});

			section.Item("Restart", RestartCheat);
			section.Item("Add 100 Scores (local only)", () => Progress.LocalPlayer.Score += 100);
			section.Item("Add custom amount of scores (send to server)", () => {
				// The pattern allows only positive integers without a leading zero, so int.Parse
				// receives digits only.
				var dialog = new TextInputDialog("Input amount of scores to add:", new Regex(@"^[1-9]\d*$"), "Only positive numbers are viable");
				dialog.Closed += (scores) => SubmitScoreIncrement(int.Parse(scores));
			});
			section.Item("End in 5 seconds", () => EndInSecondsCheat(5));
			section.Item("End in 1m 10s", () => EndInSecondsCheat(70));
			// Moves time so the unlock end is 5 seconds plus the grace period away.
			section.Item("Soft End in 5 seconds", () => EndInSecondsCheat(5 + Config.GracePeriodLength));
			section.Item("Soft End in 1m 10s", () => EndInSecondsCheat(70 + Config.GracePeriodLength));
			var configSubSection = section.SubSection($"Use Config (current: {Config.Name})");
			if (!FTUETournamentConfig.Instance.Name.IsNullOrWhiteSpace()) {
				configSubSection.Item(FTUETournamentConfig.Instance.Name, () => {
					RestartCheat();
					Config = FTUETournamentConfig.Instance;
					AppData.CurrentConfig = 0;
					configSubSection.SetText($"Use Config (current: {Config.Name})");
				});
			}
			section.Item("Disable and purge", DisableAndPurgeCheat);
			var addScore = section.SubSection("Add N Score (send to server)");
			// Each foreach iteration has its own score variable, so each menu item submits its own
			// amount.
			var scoresToAdd = new int[] { 50, 100, 200, 300, 400, 500, 800, 1000, 2000, 5000, 10000, 20000, 50000, 100000, 1000000 };
			foreach (var score in scoresToAdd) {
				addScore.Item(score.ToString(), () => SubmitScoreIncrement(score));
			}
			section.Item("Set master tier levels completed", () => {
				var dialog = new TextInputDialog("Input new master tier levels completed:", new Regex(@"^[1-9]\d*$"), "Only integer numbers are possible");
				dialog.Closed += (balance) => {
					// Clamped to 0..LevelsCompleted, so master-tier levels never exceed total
					// levels.
					var num = Mathf.Clamp(int.Parse(balance), 0, Progress.TournamentData.LevelsCompleted);
					Progress.TournamentData.MasterTierLevelsCompleted = num;
				};
			});
			section.Item("Set levels completed", () => {
				var dialog = new TextInputDialog("Input new amount of completed levels:", new Regex(@"^[1-9]\d*$"), "Only positive integer numbers are possible");
				dialog.Closed += (levels) => Progress.TournamentData.LevelsCompleted = int.Parse(levels);
			});
			var nList = new int[] { 1, 2, 5, 10, 15, 20, 25, 29 };
			var scoreList = new int[] { 0, 50, 100, 200, 500, 700, 800, 1000, 2000, 5000, 10000 };
			var addFakePlayer = section.SubSection("Add N fake local players with same score");
			foreach (var n in nList) {
				var nSubSection = addFakePlayer.SubSection(n.ToString());
				foreach (var score in scoreList) {
					nSubSection.Item(score.ToString(), () => AddNumberOfFakePlayerWithScore(n, score));
				}
				nSubSection.Item("Random(0, 1000)", () => {
					for (int i = 0; i < n; ++i) {
						Progress.TournamentData.Players.Add(CreateFakePlayerCheat());
					}
				});
			}
			section.Item("Add 29 fake players with 50 score and same names", () => AddNumberOfFakePlayerWithScore(29, 50, sameName: true));
			section.Item("Enter name", () =>
			{
				var dialog = new TextInputDialog("Enter new tournament name", new Regex(@"\d{1,3} \d{1,3}"), "Tournament name should be something like '10 14'");
				dialog.Closed += name => Progress.LocalPlayer.Name = name;
				// Set as soon as the item is chosen, before the dialog returns a name.
				Progress.LocalPlayer.IsNameGenerated = true;
			});
			section.Item("Remove local fake players", () => Progress.TournamentData.Players.RemoveAll(i => i.IsFake));
			var setMinutesPassed = section.SubSection("Progress fake players for N minutes");
			var minutes = new int[] { 15, 30, 60, 90, 120, 180, 360, 720, 1440 };
			foreach (var m in minutes) {
				setMinutesPassed.Item(m.ToString(), () => ProgressFakePlayers(m));
			}
			// Sends the negated current score as the increment: a score of 340 sends -340,
			// bringing the total to zero.
			section.Item("Submit Zero Score", () => SubmitScoreIncrement(-Progress.LocalPlayer.Score));
			section.Item("Clear tournament history", () => {
				if (Progress?.PastTournaments != null) {
					Progress.PastTournaments = new Dictionary<string, PastTournamentProgress>();
					The.ApplicationData.Save();
				}
			});
			section.CheckBox("Use machine name", () => AppData.UseMachineName, () => {
				AppData.UseMachineName = !AppData.UseMachineName;
				Progress?.LocalPlayer.InvalidateName();
			});
			var goalTypeSection = section.SubSection("Set goal type");
			var goalTypes = Toolbox.GetEnumValues<TournamentGoalType>();
			foreach (var type in goalTypes) {
				goalTypeSection.Item($"Set {type}", () => Progress.TournamentData.GoalType = type);
			}
			section.CheckBox("Link RaveID to name", () => AppData.LinkRaveIdToName, () => {
				AppData.LinkRaveIdToName = !AppData.LinkRaveIdToName;
				Progress.LocalPlayer.RaveId = null;
			});
			// The league, sub-league and name controls read LocalPlayer when the menu is built, so
			// they appear only while a tournament is under way.
			if (Progress != null && Progress.State != State.Initial) {
				LocalPlayer localPlayer = Progress.LocalPlayer;

				string LeagueSectionHint()
				{
					return $"Set League And Restart Tournament (current: {localPlayer.League})";
				}

				Section leagueSection = section.SubSection(LeagueSectionHint());
				// Sorted first because HighestLeague may be numerically lower than LowestLeague.
				int minLeague = Math.Min(Config.HighestLeague, Config.LowestLeague);
				int maxLeague = Math.Max(Config.HighestLeague, Config.LowestLeague);
				for (int iLoopVar = minLeague; iLoopVar <= maxLeague; iLoopVar++) {
					// A for-loop variable is shared by all iterations, so each lambda needs its
					// own copy.
					int iClosured = iLoopVar;
					leagueSection.Item($"{iClosured}", () => {
						RestartCheat();
						localPlayer.League = iClosured;
						// Keeps SubLeague within 1..League: sub-league 7 moved to league 4 becomes
						// 4.
						localPlayer.SubLeague = Mathf.Clamp(localPlayer.SubLeague, 1, localPlayer.League);
						leagueSection.SetText(LeagueSectionHint());
					});
				}
				string SubLeagueSectionHint()
				{
					return $"Set SubLeague And Restart Tournament (current: {localPlayer.SubLeague})";
				}

				Section leagueSubSection = section.SubSection(SubLeagueSectionHint());
				const int LunaLeagueNumber = 101;

				// Offers sub-leagues 1 up to the League value read when the menu is built, plus
				// the separate 101 entry below.
				for (int iLoopVar = 1; iLoopVar <= localPlayer.League; iLoopVar++) {
					int iClosured = iLoopVar;
					leagueSubSection.Item($"{iClosured}", () => {
						RestartCheat();
						localPlayer.SubLeague = iClosured;
						leagueSubSection.SetText(SubLeagueSectionHint());
					});
				}
				leagueSubSection.Item($"{LunaLeagueNumber}", () => {
					RestartCheat();
					localPlayer.SubLeague = LunaLeagueNumber;
					leagueSubSection.SetText(SubLeagueSectionHint());
				});
				section.SubSection(CurrentTableUsedHint());

				string CurrentUserNameHint()
				{
					return $"Current User Name: {localPlayer.LocalizedName}, RaveId: {localPlayer.RaveId}";
				}

				Section nameSection = section.SubSection(CurrentUserNameHint());
				var machineName = Environment.MachineName;
				nameSection.Item(machineName, () => {
					RestartCheat();
					Progress.LocalPlayer.Name = machineName;
					Progress.LocalPlayer.IsNameGenerated = false;
					Progress.LocalPlayer.RaveId = Fixtures.CalcRaveId(machineName);
				});
				// The fixed seed gives the same 20 names every time the menu is built.
				var generatorSeed = 666;
				var rng = new Random(generatorSeed);
				for (var i = 0; i < 20; ++i) {
					var name = Fixtures.MakeEncodedName(rng);
					nameSection.Item(Fixtures.DecodeAndLocalizeName(name), () => {
						RestartCheat();
						Progress.LocalPlayer.Name = name;
						Progress.LocalPlayer.IsNameGenerated = true;
						Progress.LocalPlayer.RaveId = Fixtures.CalcRaveId(name);
					});
				}
			}
			// Only offered for the legacy API. An empty string means no override is set, and the
			// third lambda reports whether one is set.
			if (TournamentApi is LegacyTournamentApi) {
				Section overrideTableSection = section.SubSection("Override table name (404 testing)");
				overrideTableSection.Item("Remove override", () => LegacyTournamentApi.OverridenTableName = string.Empty,
					() => LegacyTournamentApi.OverridenTableName != string.Empty);
				overrideTableSection.Item("Enter custom", () => {
					var dialog = new TextInputDialog("Enter custom table name");
					dialog.Closed += (name) => LegacyTournamentApi.OverridenTableName = name;
				});
			}

			// A local function, callable earlier in the method even though it is declared at the
			// end.
			string CurrentTableUsedHint()
			{
				return $"Current Table Used: {Progress.TournamentData.TableName}";
			}
		}

		static void RestartCheat()
		{
			// Static, so it reads the journey progress directly rather than through Progress.
			// Resets the state to Initial, replaces the tournament data, and clears name, id,
			// score and rank fields. League and sub-league are kept, which is why the league
			// cheats set them after calling this.
			TournamentProgress progress = The.Progress.FTUEJourneyEventProgress.TournamentProgress;

			Logger.Info($"[Tournament] Changed tournament state to {State.Initial}");

			progress.State = State.Initial;
			progress.TournamentData = new TournamentData();
			LocalPlayer localPlayer = progress.LocalPlayer;
			localPlayer.Name = null;
			localPlayer.RaveId = null;
			localPlayer.IsNameGenerated = false;
			localPlayer.Score = 0;
			localPlayer.StripesHighlightWasShown = false;
			localPlayer.Rank = -1;
			localPlayer.LocalRank = 0;
			localPlayer.IsFailedToSendScoreLastTime = false;
		}

		void EndInSecondsCheat(int seconds)
		{
			if (Progress?.TournamentData == null) {
				Logger.Info("[Tournament] Has no active Tournament Data.");
				return;
			}
			// Advances by end − now − seconds, so the end lands `seconds` away: an end 10 minutes
			// off with 70 seconds means advancing 8m50s.
			TimeServer.AdvanceTimeCheat(Progress.TournamentData.UnlockRange.End - TimeServer.GetTime() - TimeSpan.FromSeconds(seconds));
		}

		void DisableAndPurgeCheat()
		{
			RestartCheat();
			// CurrentConfig is read before the tournament app data is replaced and written back
			// afterwards.
			var savedConfig = AppData.CurrentConfig;
			The.ApplicationData.Tournament = new TournamentAppData();
			AppData.CurrentConfig = savedConfig;
		}

		/// <summary>
		/// Seeded with 0 and shared across calls, so fake players follow one fixed sequence from
		/// process start.
		/// </summary>
		static readonly Random raveIdRng = new Random(0);
		static readonly Random scoreRng = new Random(0);
		static readonly Random nameRng = new Random(0);

		Player CreateFakePlayerCheat(bool markAsFake = false)
		{
			return new Player {
				Name = Fixtures.MakeEncodedName(nameRng),
				IsNameGenerated = true,
				Score = scoreRng.Next(0, 1000),
				Id = Fixtures.MakeRaveId(raveIdRng) + ":rave",
				IsFake = markAsFake
			};
		}

		void AddNumberOfFakePlayerWithScore(int n, int score, bool sameName = false)
		{
			// One name is drawn up front and applied only when sameName is set.
			var name = Fixtures.MakeEncodedName(Mathf.RandomGenerator);
			for (int i = 0; i < n; ++i) {
				var player = CreateFakePlayerCheat();
				player.Score = score;
				Progress.TournamentData.Players.Add(player);
				if (sameName) {
					player.Name = name;
				}
			}
		}

		void ProgressFakePlayers(double minutesPassed)
		{
			Progress.TournamentData.LastTimeUpdatedFakePlayers = TimeServer.GetTime();
			// One round for each full 15 minutes, truncated: 90 gives 6 rounds and 20 gives 1.
			var count = (int)(minutesPassed / 15);
			var entitiesExecutedTurnInfo = new Dictionary<int, int>();
			for (int i = 0; i < count; ++i) {
				for (var player = 0; player < Progress.TournamentData.Players.Count; player++) {
					// In each round every player has a 10% chance of a win, counted by list index.
					if (Mathf.RandomFloat() < 0.1f) {
						if (entitiesExecutedTurnInfo.TryGetValue(player, out var numOfWinsInOneTournamentForPlayer)) {
							entitiesExecutedTurnInfo[player] = ++numOfWinsInOneTournamentForPlayer;
						} else {
							entitiesExecutedTurnInfo.Add(player, 1);
						}
					}
				}
			}

			// Each counted win adds a random amount from Mathf.RandomInt(0, 50).
			foreach (var pair in entitiesExecutedTurnInfo) {
				var player = Progress.TournamentData.Players[pair.Key];
				for(int i = 0; i < pair.Value; i++) {
					player.Score += Mathf.RandomInt(0, 50);
				}
			}
		}
	}
}
