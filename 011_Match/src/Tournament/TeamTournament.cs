using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Lime;
using Match.Analytics;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.GameScreen;
using Match.ScreensAndDialogs.Map;
using Match.Testing;
using Match.Tutorial;
using RainbowDash;
using Match.Source.Game.TeamTournament;
using StartLevelDialog = Match.ScreensAndDialogs.StartLevelDialog;

namespace Match.Tournament
{
    public class TeamTournament : Tournament, IStartLevelEvent, IClaimRewardsEvent
    {
        public class TeamTournamentEndedEvent<T> : TeamTournamentMapFlowEvent<T> where T : IMapInternals
        {
            public override bool ShowOnce => false;

            public override IEnumerator<object> PlayEventTask(T map)
            {
                yield return tournament.ProcessEndPendingState(map, tournament.Progress);
            }

            public override bool ShouldShow(T map)
            {
                return tournament != null && tournament.IsAssetsAvailable() && tournament.Progress.State ==
                    State.EndPending;
            }
        }

        public abstract class TeamTournamentMapFlowEvent<T> : MapFlowEvent<T> where T : IMapInternals
        {
            protected readonly TeamTournament tournament;

            public TeamTournamentMapFlowEvent()
            {
                tournament = The.EventManager.TeamTournament;
            }
        }

        public class TeamTournamentIntroTutorialEvent<T> : TeamTournamentMapFlowEvent<T>
            where T : ScreensAndDialogs.Map.Map
        {
            public override IEnumerator<object> PlayEventTask(T map)
            {
                Badge badge = map.BadgeManager.GetFirstBadgeOfType<TeamTournamentBadge>();

                if (badge?.Root == null)
                {
                    yield break;
                }

                Lime.Widget badgeWidget = badge.Root;
                TutorialInfo tutorialInfo = new TutorialInfo
                {
                    Text = "[27801]It's tournament time! Complete levels to score points to get awesome rewards!",
                    Accent = TutorialAccent.Badge,
                    DimMode = TutorialBackgroundDim.ExtraDark,
                    Highlight = TutorialHighlight.FingerTap,
                    UpdateHighlightEveryFrame = true,
                    CalcTargetPoints = () => new[] { badgeWidget["BtnEvent"].CalcPositionInSpaceOf(The.World) },
                    CloseMode = TutorialCloseMode.TapAnywhere,
                    ForceInputSource = map.Root,
                    AccentAreaHitCallback = scene =>
                    {
#if TELSALIO_ACCOUNT_SELECTION
                        if (map.ModuleManager.AccountSelectionModule.IsTelsalioProcessing())
                        {
                            return;
                        }
#endif
                        (badge as TournamentBadgeChestWidget)?.OnChestSelect();
                    }
                };

                using (new LockingFrame(map.Root, nameof(PlayEventTask)))
                {
                    yield return map.BadgeManager.ScrollToTask(badge);
                }

                map.BadgeManager.LockOnBadge(badge);
                TutorialScene tutorialScene = map.ShowTutorialScene(tutorialInfo, default, default, null);
                yield return tutorialScene.Dialog.WaitTillClosed();
                tournament.Progress.TournamentData.SeenPromoOnCityMap = true;
                The.Progress.CommonPopupsProgress.TeamTournamentPopupProgress.LastTimeShown = TimeServer.GetTime();
                yield return tutorialScene.WaitForDisappear();
                map.BadgeManager.DisableLockOnBadge();
            }

            public override bool ShouldShow(T map)
            {
                return tournament != null && tournament.IsAvailable() &&
                    !map.City.IsStreakEventCity() &&
                    !map.City.IsWeekendGetawayCity() &&
                    tournament.Progress.State < State.ActiveAndRegistered &&
                    !tournament.Progress.TournamentData.SeenPromoOnCityMap;
            }

            public override bool CanShow(T map)
            {
                return tournament.CanShowDialogs(map) && !map.SuppressPromoDialog;
            }
        }

        public class ShowFinalTeamTournamentLeaderBoardEvent<T> : TeamTournamentMapFlowEvent<T> where T : IMapInternals
        {
            public override IEnumerator<object> PlayEventTask(T map)
            {
                if (!ShouldShow(map))
                {
                    yield break;
                }

                yield return tournament.ShowTournamentDialogTask(map, tournament);
            }

            public override bool ShouldShow(T map)
            {
                return tournament != null && tournament.IsAssetsAvailable() &&
                    tournament.Progress.State == State.FinalLeaderboardPending;
            }
        }

        public class TeamTournamentShowLeaderBoardFirstTimeEvent<T> : TeamTournamentMapFlowEvent<T>
            where T : IMapInternals
        {
            public override IEnumerator<object> PlayEventTask(T map)
            {
                if (!ShouldShow(map))
                {
                    yield break;
                }

                yield return tournament.ShowTournamentDialogTask(map, tournament);
                TutorialType.TeamTournamentTable.SetAsShown();
            }

            public override bool ShouldShow(T map)
            {
                return !TutorialType.TeamTournamentTable.IsShown() && tournament != null && tournament.IsAvailable() &&
                    tournament.Progress.State == State.ActiveAndRegistered &&
                    !tournament.Progress.TournamentData.WasLeaderboardShown;
            }
        }

        public class TeamTournamentShowRewardsEvent<T> : TeamTournamentMapFlowEvent<T> where T : IMapInternals
        {
            public override bool ShowOnce => false;

            public override IEnumerator<object> PlayEventTask(T map)
            {
                if (!ShouldShow(map))
                {
                    yield break;
                }

                yield return tournament.ProcessRewardPendingState(map, tournament.Progress);
            }

            public override bool ShouldShow(T map)
            {
                return tournament != null && tournament.IsAssetsAvailable() &&
                    tournament.Progress.State == State.RewardPending;
            }
        }

        public class GotPersonalRewardWithSmallTeamSize : Exception
        {
        }

        public ITeamTournamentConfig TeamConfig { get; set; } = new TeamTournamentConfig();

        private Dictionary<string, object> debugUserData;
        private DateTime nextUpdateOfDebugUserData;
        public override void AddCheatSection(Menu menu)
        {
            var section = menu.Section("Team Tournament");
            section.CheckBox("Kill Switch", () => Config.KillSwitch != 0, () =>
            {
                var config = (IConfigPrivate)Config;
                config.KillSwitch = config.KillSwitch == 1 ? 0 : 1;
            });
            section.Item("Restart", RestartCheat);
            section.Item("Add 100 Scores (local only)", () => Progress.LocalPlayer.Score += 100);
            section.Item("Add custom amount of scores (send to server)", () =>
            {
                var dialog = new TextInputDialog("Input amount of scores to add:", new Regex("^[1-9]\\d*$"),
                    "Only positive numbers are viable");
                dialog.Closed += scores => SubmitScoreIncrement(int.Parse(scores));
            });
            section.Item("End in 5 seconds", () => EndInSecondsCheat(5));
            section.Item("End in 1m 10s", () => EndInSecondsCheat(70));
            section.Item("Soft End in 5 seconds", () => EndInSecondsCheat(5 + Config.GracePeriodLength));
            section.Item("Soft End in 1m 10s", () => EndInSecondsCheat(70 + Config.GracePeriodLength));
            var сonfigSection = section.SubSection($"Use Config (current: {Config.Name})");
            if (!TeamTournamentConfig.Instance.Name.IsNullOrWhiteSpace())
            {
                сonfigSection.Item(TeamTournamentConfig.Instance.Name, () =>
                {
                    RestartCheat();
                    Config = TeamTournamentConfig.Instance;
                    AppData.CurrentConfig = 0;
                    сonfigSection.SetText($"Use Config (current: {Config.Name})");
                });
            }

            сonfigSection.Item(TeamTournamentCommonTestConfig.Instance.Name, () =>
            {
                RestartCheat();
                TeamTournamentCommonTestConfig.Instance = new TeamTournamentCommonTestConfig();
                Config = TeamTournamentCommonTestConfig.Instance;
                AppData.CurrentConfig = 1;
                сonfigSection.SetText($"Use Config (current: {Config.Name})");
            });

            section.Item("Disable and purge", () =>
            {
                RestartCheat();
                var config = AppData.CurrentConfig;
                The.ApplicationData.Tournament = new TournamentAppData();
                AppData.CurrentConfig = config;
            });

            var fakePlayersSection = section.SubSection("Add N fake local players with same score");
            var allPlayersCount = Config.GoalType == TournamentGoalType.Level ? 50 : 1000;
            int[] nPresetValue = { 1, 2, 5, 10, 15, 20, 25, 29 };
            int[] scorePresetValues = { 0, 50, 100, 200, 500, 700, 800, 1000, 2000, 5000, 10000 };
            foreach (var nClosured in nPresetValue)
            {
                var subSection = fakePlayersSection.SubSection(nClosured.ToString());
                foreach (var scoreClosured in scorePresetValues)
                {
                    subSection.Item(scoreClosured.ToString(), () =>
                    {
                        AddNumberOfFakePlayerCheat(nClosured, scoreClosured);
                    });
                }

                subSection.Item($"Random(1, {allPlayersCount})", () => AddNumberOfFakePlayerCheat(nClosured));
            }

            section.Item($"Add custom amount of fake player with Random(1, {allPlayersCount}) score", () =>
            {
                var dialog = new TextInputDialog("Input amount of fake players:", new Regex("^[1-9]\\d*$"),
                    "Only positive numbers are viable");
                dialog.Closed += amount => AddNumberOfFakePlayerCheat(int.Parse(amount));
            });
            section.Item("Add 29 fake players with 50 score and same names", () => AddNumberOfFakePlayerCheat(29, 50, true));
            section.Item("Enter name", () =>
            {
                var dialog = new TextInputDialog("Enter new TeamTournament name", new Regex(@"\d{1,3} \d{1,3}"),
                    "TeamTournament name should be something like '10 14'");
                dialog.Closed += name =>
                {
                    Progress.LocalPlayer.Name = name;
                    Progress.LocalPlayer.IsNameGenerated = true;
                };
            });

            section.Item("Set master tier levels completed", () =>
            {
                var dialog = new TextInputDialog("Input new master tier levels completed:", new Regex(@"^\d+$"),
                    "Only integer numbers are viable");
                dialog.Closed += balance =>
                    Progress.TournamentData.MasterTierLevelsCompleted =
                    Mathf.Clamp(int.Parse(balance), 0, Progress.TournamentData.LevelsCompleted);
            });

            section.Item("Set levels completed", () =>
            {
                var dialog = new TextInputDialog("Input new amount of completed levels:", new Regex(@"^\d+$"),
                    "Only positive integer numbers are viable");
                dialog.Closed += levels => Progress.TournamentData.LevelsCompleted = int.Parse(levels);
            });

            var fakeProgressSection = section.SubSection("Progress fake players for N minutes");
            int[] minutes = { 15, 30, 60, 90, 120, 180, 360, 720, 1440 };
            foreach (var m in minutes)
            {
                fakeProgressSection.Item(m.ToString(), () => ProgressFakePlayersCheat(m));
            }

            section.Item("Submit Zero Score", () => SubmitScoreIncrement(-Progress.LocalPlayer.Score));
            section.Item("Clear tournament history", () =>
            {
                if (Progress?.PastTournaments != null)
                {
                    Progress.PastTournaments = new Dictionary<string, PastTournamentProgress>();
                    The.ApplicationData.Save();
                }
            });

            section.CheckBox("Use machine name", () => AppData.UseMachineName, () =>
            {
                AppData.UseMachineName = !AppData.UseMachineName;
                Progress?.LocalPlayer.InvalidateName();
            });

            var goalTypeSection = section.SubSection("Set goal type");
            foreach (var type in Toolbox.GetEnumValues<TournamentGoalType>())
            {
                goalTypeSection.Item($"Set {type}", () =>
                {
                    Progress.TournamentData.GoalType = type;
                });
            }

            section.CheckBox("Link RaveID to name", () => AppData.LinkRaveIdToName, () =>
            {
                AppData.LinkRaveIdToName = !AppData.LinkRaveIdToName;
                Progress.LocalPlayer.RaveId = null;
            });

            if (Progress != null && Progress.State != State.Initial)
            {
                string CurrentTableUsed() => "Current Table Used: " + Progress.TournamentData.TableName;

                var localPlayer = Progress.LocalPlayer;
                var leagueSection = section.SubSection($"Set League And Restart Tournament (current: {localPlayer.League})");

                var minLeague = Math.Min(Config.HighestLeague, Config.LowestLeague);
                var maxLeague = Math.Max(Config.HighestLeague, Config.LowestLeague);
                for (var i = minLeague; i <= maxLeague; i++)
                {
                    var iClosured = i;
                    leagueSection.Item(i.ToString(), () =>
                    {
                        RestartCheat();
                        localPlayer.League = iClosured;
                        localPlayer.SubLeague = Mathf.Clamp(localPlayer.SubLeague, 1, localPlayer.League);
                        leagueSection.SetText(
                            $"Set League And Restart Tournament (current: {localPlayer.League})");
                    });
                }

                section.SubSection(CurrentTableUsed());
                var userName = section.SubSection("Current User Name: " + localPlayer.LocalizedName + ", RaveId: " + localPlayer.RaveId);
                var machineName = Environment.MachineName;
                userName.Item(machineName, () =>
                {
                    RestartCheat();
                    Progress.LocalPlayer.Name = machineName;
                    Progress.LocalPlayer.IsNameGenerated = false;
                    Progress.LocalPlayer.RaveId = Fixtures.CalcRaveId(machineName);
                });
                var random = new Random(666);
                for (var i = 0; i < 20; i++)
                {
                    var name = Fixtures.MakeEncodedName(random);
                    userName.Item(Fixtures.DecodeAndLocalizeName(name), () =>
                    {
                        RestartCheat();
                        Progress.LocalPlayer.Name = name;
                        Progress.LocalPlayer.IsNameGenerated = true;
                        Progress.LocalPlayer.RaveId = Fixtures.CalcRaveId(name);
                    });
                }
            }

            var ovverideTableNameSection = section.SubSection("Override table name (404 testing)");

            ovverideTableNameSection.Item("Remove override", () => { LegacyTournamentApi.OverridenTableName = string.Empty; }, () => LegacyTournamentApi.OverridenTableName != string.Empty);

            ovverideTableNameSection.Item("Enter custom", () =>
            {
                var dialog = new TextInputDialog("Enter custom table name");
                dialog.Closed += name => LegacyTournamentApi.OverridenTableName = name;
            });

            section.Item("Fetch debug data now", () =>
            {
                ResetNextUpdateOfDebugUserData();
            });

            section.Item("Reset Level statistics", () => The.Progress.LevelAttemptsStatistics = new LevelAttemptsStatistics());

            section.Item("Change team", () =>
            {
                var dialog = new TextInputDialog($"Enter team id, current: {Progress.LocalPlayer.TeamId}", new Regex(@"^\d+$"), "Only numbers allowed");
                dialog.Closed += teamId =>
                {

                    if (!int.TryParse(teamId, out var id))
                    {
                        Logger.Debug("[Cheat]: Failed to parse Team id");
                        return;
                    }

                    Progress.LocalPlayer.TeamId = id;
                    The.BrainCloud.TeamTournamentApi.ChangeTeamCheat(Progress.TournamentData.TournamentId, id);
                };
            }, () => Progress?.TournamentData?.TournamentId != null);

            section.Item("Change leaderboard index", () =>
            {
                var dialog = new TextInputDialog("Enter leaderboard index", new Regex(@"^\d+$"), "Only numbers allowed");
                dialog.Closed += leaderboardIndex =>
                {
                    if (!int.TryParse(leaderboardIndex, out var index))
                    {
                        Logger.Debug("[Cheat]: Failed to parse leaderboard index");
                        return;
                    }

                    The.BrainCloud.TeamTournamentApi.ChangeLeaderboardIndexCheat(Progress.TournamentData.TournamentId, index);
                };
            }, () => Progress?.TournamentData?.TournamentId != null);

            section.CheckBox(
                "Time cheat test mode",
                () => DebugData.TryGetInstance(out var debugData) && debugData.TeamTournamentTimeCheatTestMode,
                () =>
                {
                    if (DebugData.TryGetInstance(out var debugData))
                    {
                        debugData.TeamTournamentTimeCheatTestMode = !debugData.TeamTournamentTimeCheatTestMode;
                        debugData.Save();
                    }
                });

            section.Item("Reset tutorial", () =>
            {
                Progress.TournamentData.SeenPromoOnCityMap = false;
            }, () => Progress?.TournamentData != null);

            section.Item("Reset tutorial on show table first time", () =>
            {
                TutorialType.TeamTournamentTable.Reset();
            });
        }

        private void RestartCheat()
        {
            Logger.Info($"[TeamTournament] Changed tournament state to {State.Initial}");
            TournamentApi.RemoveTournamentScoreCheat(Progress, _ =>
            {
                var key = $"{Config.Name}_{Config.UnlockRange.End}";
                Progress.PastTournaments.Remove(key);
                Progress.State = State.Initial;
                Progress.TournamentData = new TournamentData();
                var player = Progress.LocalPlayer;
                player.Name = null;
                player.RaveId = null;
                player.IsNameGenerated = false;
                player.Score = 0;
                player.Rank = -1;
                player.LocalRank = 0;
                player.IsFailedToSendScoreLastTime = false;
                player.TeamId = -1;
            });
        }

        private void EndInSecondsCheat(int seconds)
        {
            if (Progress == null || Progress.TournamentData == null)
            {
                return;
            }

            TimeServer.AdvanceTimeCheat(
                Progress.TournamentData.UnlockRange.End - TimeServer.GetTime() - TimeSpan.FromSeconds(seconds));
        }

        private static Random raveIdRng = new(0);
        private static Random scoreRng = new(DateTime.Now.Millisecond);
        private static Random nameRng = new(0);

        private void AddNumberOfFakePlayerCheat(int count, int? score = null, bool sameName = false)
        {
            var teamEnumerator = EnumerateAllPlayers(Progress)
                .ToList()
                .GroupBy(player => player.TeamId)
                .Where(t => t.Count() < TeamConfig.TeamSize)
                .OrderByDescending(t => t.Key == Progress.LocalPlayer.TeamId)
                .GetEnumerator();

            bool needCreateNewTeam = !teamEnumerator.MoveNext();
            int teamId = needCreateNewTeam ? -1 : teamEnumerator.Current.Key;
            string commonName = Fixtures.MakeEncodedName(Mathf.RandomGenerator);

            for (var i = 0; i < count; i++)
            {
                if (needCreateNewTeam)
                {
                    int maxTeamId = EnumerateAllPlayers(Progress).Max(p => p.TeamId);
                    teamId = maxTeamId + 1;
                    needCreateNewTeam = false;
                }

                var allPlayersCount = Config.GoalType == TournamentGoalType.Level ? 50 : 1000;
                var player = new Player
                {
                    Name = Fixtures.MakeEncodedName(nameRng),
                    IsNameGenerated = true,
                    Score = scoreRng.Next(1, allPlayersCount),
                    Id = Fixtures.MakeRaveId(raveIdRng) + ":rave"
                };
                player.Score = score != null ? score.Value : player.Score;
                player.Name = sameName ? commonName : player.Name;
                player.TeamId = teamId;
                Progress.TournamentData.Players.Add(player);
                if (EnumerateAllPlayers(Progress).Where(p => p.TeamId == teamId).Count() >= TeamConfig.TeamSize)
                {
                    if (teamEnumerator.MoveNext())
                    {
                        teamId = teamEnumerator.Current.Key;
                    }
                    else
                    {
                        needCreateNewTeam = true;
                    }
                }
            }
        }

        private void ProgressFakePlayersCheat(double minutesPassed)
        {
            Progress.TournamentData.LastTimeUpdatedFakePlayers = TimeServer.GetTime();
            var intervals = (int)(minutesPassed / 15);
            var updated = new Dictionary<int, int>();

            for (var i = 0; i < intervals; i++)
            {
                for (var j = 0; j < Progress.TournamentData.Players.Count; j++)
                {
                    if (Mathf.RandomFloat() < 0.1f)
                    {
                        if (updated.TryGetValue(j, out var value))
                        {
                            updated[j] = ++value;
                        }
                        else
                        {
                            updated.Add(j, 1);
                        }
                    }
                }
            }

            foreach (var kv in updated)
            {
                var player = Progress.TournamentData.Players[kv.Key];
                for (var i = 0; i < kv.Value; i++)
                {
                    player.Score += Mathf.RandomInt(0, 50);
                }
            }
        }

        public override string TournamentRegistrationTaskTag => "TeamTournamentRegistrationTaskTag";

        protected override string GetEventPath()
        {
            return "TeamTournament";
        }

        public override TournamentProgress Progress => The.Progress.TeamTournamentProgress;

        public override TournamentAppData AppData => The.ApplicationData.TeamTournament;

        public override TournamentApi TournamentApi => TeamTournamentApi.Instance;

        public override int TournamentUnfairScoreAmount => The.Config.TeamTournamentUnfairScoreAmount;

        public override int CurrentGameScreenScore { get; set; }

        public override bool ShouldTakeScoresIntoAccount
        {
            get
            {
                return Config.KillSwitch == 0 && IsAssetsAvailable() && Progress != null &&
                    (Progress.State == State.ActiveAndRegistered ||
                     Progress.State == State.ActiveNotRegistered ||
                     Progress.State == State.GracePeriod);
            }
        }

        public override bool ShouldDisplayEndLevelScore => ShouldTakeScoresIntoAccount;

        public override bool IsAssetsAvailable()
        {
            return DLCBundles.TeamTournament.Installed && DLCBundles.TeamTournament.Attached;
        }

        public override bool IsActive()
        {
            return Progress != null &&
                Progress.State >= State.ActiveNotRegistered &&
                Progress.State <= State.EndPending;
        }

        public override IConfig Config
        {
            get => TeamConfig;
            set => TeamConfig = (ITeamTournamentConfig)value;
        }

        public override void InitProgress(GameProgress progress)
        {
            switch (AppData.CurrentConfig)
            {
                case 0:
                    Config = TeamTournamentConfig.Instance;
                    break;

                case 1:
                    Config = TeamTournamentCommonTestConfig.Instance;
                    break;
            }

            progress.TeamTournamentProgress ??=
                new TournamentProgress { LocalPlayer = new LocalPlayer() };
        }

        public override bool NeedToShowExitConfirmation(City city, int level = -1, int subLevel = -1, int tier = -1, bool turnMade = true)
        {
            return turnMade && IsAvailable() && IsActive() &&
                    CurrentGameScreenScore > 0;
        }

        public override string DataTrackingName => "team_tournament";

        protected override string DataTrackingEventName => "team_tournament";

        public override bool ShouldBeInEventStats()
        {
            return IsAvailable() && IsActive();
        }

        public override void PopulateEventData(Analytics.StatisticsSchema.Data.EventData.Event data)
        {
            var team_tournament = new Analytics.StatisticsSchema.Data.EventData.Event.Team_tournament();
            try
            {
                var tournamentProgress = Progress;
                var tournamentData = tournamentProgress.TournamentData;
                if (tournamentData is not null)
                {
                    team_tournament.tournament_name = tournamentData.Name;
                    if (tournamentData.TableName != null)
                    {
                        team_tournament.table_name = tournamentData.TableName;
                    }

                    team_tournament.registration_start_time = tournamentData.RegistrationRange.Begin.ToString("yyyy-MM-dd");
                    team_tournament.start_time = tournamentData.UnlockRange.Begin.ToString("yyyy-MM-dd");
                    team_tournament.end_time = tournamentData.UnlockRange.End.ToString("yyyy-MM-dd");
                    team_tournament.segment = tournamentProgress.LocalPlayer.League;
                    team_tournament.current_score = tournamentProgress.LocalPlayer.Score;
                    team_tournament.current_team_score = tournamentProgress.LocalPlayer.TeamScore;
                    team_tournament.team_id = tournamentProgress.LocalPlayer.TeamId;
                    team_tournament.team_size = tournamentProgress.LocalPlayer.TeamSize;
                    team_tournament.team_rank = tournamentProgress.LocalPlayer.TeamRank;
                    team_tournament.personal_rank = tournamentProgress.LocalPlayer.LocalRank;
                }

                data.team_tournament = team_tournament;
            }
            catch (Exception exception)
            {
                Toolbox.QAAlert(exception);
            }
        }

        public override IEnumerator<object> BadgeWidgetClickTask(IMapInternals mapInternals)
        {
            if (!IsAssetsAvailable())
            {
                yield break;
            }

            bool failedToUpdateScores = false;
            Func<bool> isDoneLoadingFuncFunc = () => !CanShowDialogs(mapInternals);

            yield return Task.WaitWhile(isDoneLoadingFuncFunc);
            Dialog dialog = null;
            if (Toolbox.IsNetworkAvailable())
            {
                var tournamentProgress = GetTournamentProgress();
                switch (tournamentProgress.State)
                {
                    case State.ActiveNotRegistered:
                        if (mapInternals.IsCityMap)
                        {
                            dialog = new TeamTournamentDiagram();
                            dialog.Closed += mapInternals.OnDialogClosed;
                        }
                        else
                        {
                            dialog = new PromoTeamTournament(tournamentProgress.TournamentData.GoalType, (accepted, hideReminder) =>
                            {
                                tournamentProgress.TournamentData.SeenPromoOnCityMap = true;
                                if (accepted)
                                {
                                    mapInternals.OnPromoOkButtonPressed();
                                }
                            }, true, "Shell/Events/TeamTournament/PromoTeamTournament");
                        }
                        tournamentProgress.TournamentData.SeenPromoOnCityMap = true;
                        break;
                    case State.ActiveAndRegistered:
                        var isDoneLoadingFuncTaskResult = new TaskResult<Func<bool>>();

                        var elapsedSinceLastUpdate = TimeServer.GetTime() - tournamentProgress.TournamentData.LastUpdateTime;
                        var remainingTimeForDataProlongation = TimeSpan.FromSeconds(Config.ScoresRefreshBeforeShowLeaderboardMinInterval) - elapsedSinceLastUpdate;
                        if (remainingTimeForDataProlongation.TotalSeconds <= 0)
                        {
                            mapInternals.AddTask(UpdateActiveTournamentTask(exception =>
                            {
                                failedToUpdateScores = true;
                            }, isDoneLoadingFuncTaskResult));

                            yield return Task.WaitWhile(() => isDoneLoadingFuncTaskResult.Value == null);
                        }

                        dialog = new TeamTournamentDialog(
                            tournamentProgress,
                            mapInternals,
                            isDoneLoadingFuncTaskResult.Value,
                            () => failedToUpdateScores,
                            "Shell/Events/TeamTournament/TeamTournamentDialog"
                        );
                        dialog.OnAfterShow += mapInternals.HideMap;
                        dialog.Closed += mapInternals.ShowHiddenMap;

                        break;
                    case State.GracePeriod:
                    case State.UserScorePending:
                        dialog = new AlertDialog(
                            "[16712]Calculating scores",
                            Layer.Alert);
                        dialog.Closed += mapInternals.OnDialogClosed;
                        break;
                    case State.FinalLeaderboardPending:
                        dialog = new TeamTournamentDialog(
                            tournamentProgress,
                            mapInternals,
                            null,
                            null,
                            "Shell/Events/TeamTournament/TeamTournamentDialog"
                        );
                        dialog.OnAfterShow += mapInternals.HideMap;
                        dialog.Closed += mapInternals.ShowHiddenMap;
                        break;
                    case State.Initial:
                    case State.RewardPending:
                    case State.EndPending:
                    case State.Completed:
                    case State.Invalid:
                        break;

                    default:
                        {
                            throw new ArgumentOutOfRangeException();
                        }
                }
            }
            else
            {
                dialog = new NoInternetConnectionDialog(Layer.Alert, null, true);
                dialog.Closed += mapInternals.OnDialogClosed;
            }
            mapInternals.OnDialogShown(dialog);
        }

        protected override IEnumerator<object> ShowTournamentDialogTask(IMapInternals mapInternals, Tournament tournament)
        {
            var dialog = new TeamTournamentDialog(tournament.Progress, mapInternals, null, null, "Shell/Events/TeamTournament/TeamTournamentDialog");
            dialog.OnAfterShow += mapInternals.HideMap;
            dialog.Closed += mapInternals.ShowHiddenMap;
            mapInternals.OnDialogShown(dialog);
            yield return Task.WaitWhile(() => !dialog.IsShown);
            if (Progress.State == State.FinalLeaderboardPending)
            {
                var badge = mapInternals.BadgeManager?.GetFirstBadgeOfType<TeamTournamentBadge>();
                if (badge != null)
                {
                    mapInternals.BadgeManager.RemoveBadge(badge, true);
                }
            }

            yield return dialog.WaitTillClosed();
        }

        protected internal override void MigrateIfRequired(GameProgress gameProgress)
        {
        }

        protected override void RegisterInTournament(TournamentProgress progress, RegisterInTournamentResult registartionResult)
        {
            if (GetTimeLeftToSoftEnd() < TimeSpan.Zero)
            {
                return;
            }

            var startTime = DebugData.TryGetInstance(out var debugData) && debugData.TeamTournamentTimeCheatTestMode
                ? TimeServer.GetTime()
                : Toolbox.DateTimeFromUnixTimeMilliseconds(registartionResult.StartTime);
            progress.LocalPlayer.TeamId = registartionResult.TeamId;
            progress.TournamentData.UnlockRange = new UnlockRange
            {
                Begin = startTime,
                End = startTime.AddSeconds(TeamConfig.Duration)
            };
            progress.TournamentData.TableName = registartionResult.TableName;
            progress.TournamentData.TournamentId = registartionResult.TournamentId;

            Logger.Info($"[Tournament] Changed tournament state to {State.ActiveAndRegistered}");
            progress.State = State.ActiveAndRegistered;

            progress.PastTournaments.Add(GetTournamentKey(Config), new PastTournamentProgress
            {
                TableName = registartionResult.TournamentId,
                Name = Config.Name,
                UnlockRange = Config.UnlockRange,
                GoalType = Config.GoalType
            });

            The.ApplicationData.Save();
            DataTracking.FireEvent("meta", DataTrackingEventName, string.Empty, "registered", 1, new DataTracking.StatGroup[] { new DataTracking.StandardStats(), new DataTracking.LocationStats(The.Progress.CalculateCurrentCity(null), string.Empty), new DataTracking.UserStats(), new DataTracking.BalanceStats(), new DataTracking.FlagStats(), new DataTracking.ABTestStats(), new DataTracking.EventStats(this) });
            TournamentApi.SubmitScoreAsync(progress, Config, progress.LocalPlayer);
        }

        public override string GetTournamentKey(TournamentData td)
        {
            return $"{td.Name}_{td.RegistrationRange.End}";
        }

        protected override void TryAddRegisterInTournamentTask(TournamentProgress tp)
        {
            tp.LocalPlayer.League = CalculateLeagueForTeamTournament(The.Progress);
            base.TryAddRegisterInTournamentTask(tp);
        }

        public override TimeSpan GetTimeLeftToSoftEnd()
        {
            var tp = GetTournamentProgress();
            switch (tp.State)
            {
                case State.Initial:
                    return Config.UnlockRange.End - TimeServer.GetTime();
                case State.ActiveNotRegistered:
                    return tp.TournamentData.UnlockRange.End - TimeServer.GetTime();
                default:
                    return GetTournamentEndTime() - TimeServer.GetTime() - TimeSpan.FromSeconds(Config.GracePeriodLength);
            }
        }

        protected override IEnumerator<object> UpdateModelTask(IMapInternals mapInternals)
        {
            while (true)
            {
                var tp = GetTournamentProgress();
                switch (tp.State)
                {
                    case State.Initial:
                        if (!tp.PastTournaments.ContainsKey(GetTournamentKey(Config)) && IsAvailable())
                        {
                            FailedRequestsCount = 0;
                            MigrateIfRequired(The.Progress);
                            The.Progress.CommonPopupsProgress.TeamTournamentPopupProgress = new PopupProgress();
                            tp.TournamentData = new TournamentData
                            {
                                LastUpdateTime = new DateTime(),
                                ActivationTime = TimeServer.GetTime(),
                                CompletionTime = new DateTime(),
                                UnlockRange = Config.UnlockRange,
                                Name = Config.Name,
                                LastTimeUpdatedFakePlayers = TimeServer.GetTime(),
                                Players = new List<Player>(),
                                GoalType = Config.GoalType,
                                EoCNotificationShown = false,
                                RegistrationRange = Config.UnlockRange
                            };
                            var player = tp.LocalPlayer;
                            player.Score = 0;
                            player.IsFailedToSendScoreLastTime = false;
                            player.Rank = -1;
                            player.LocalRank = 0;
                            Logger.Info(
                                $"[TeamTournament] Changed team tournament state to {State.ActiveNotRegistered}");
                            tp.State = State.ActiveNotRegistered;
                            DataTracking.FireEvent("meta", DataTrackingEventName, string.Empty, "start", 0, new DataTracking.StatGroup[] { new DataTracking.StandardStats(), new DataTracking.LocationStats(The.Progress.CalculateCurrentCity(null), string.Empty), new DataTracking.UserStats(), new DataTracking.BalanceStats(), new DataTracking.FlagStats(), new DataTracking.ABTestStats(), new DataTracking.EventStats(this) });
                            The.ApplicationData.Save();
                        }

                        break;

                    case State.ActiveNotRegistered:
                        if (GetTimeLeftToSoftEnd() < TimeSpan.Zero)
                        {
                            Logger.Info($"[TeamTournament] Changed team tournament state to {State.Completed}");
                            tp.State = State.Completed;
                            The.ApplicationData.Save();
                            break;
                        }

                        if (Progress.LocalPlayer.Score <= 0)
                        {
                            break;
                        }

                        TryAddRegisterInTournamentTask(tp);
                        break;

                    case State.ActiveAndRegistered:
                        {
                            if (GetTimeLeftToSoftEnd() < TimeSpan.Zero)
                            {
                                Logger.Info($"[TeamTournament] Changed team tournament state to {State.GracePeriod}");
                                tp.State = State.GracePeriod;
                                The.ApplicationData.Save();
                                break;
                            }

                            var currentTime = TimeServer.GetTime();
                            var elapsedSinceLastUpdate = currentTime - tp.TournamentData.LastUpdateTime;
                            var remainingTimeForDataProlongation = TimeSpan.FromSeconds(Config.ScoresRefreshMinInterval) - elapsedSinceLastUpdate;
                            if (remainingTimeForDataProlongation.TotalSeconds <= 0)
                            {
                                mapInternals.AddTask(UpdateActiveTournamentTask(_ => { }));
                            }
                            else if (tp.LocalPlayer.TeamRank == -1)
                            {
                                if (tp.TournamentData?.Players != null)
                                {
                                    UpdatePlayerScore(tp, 0);
                                }
                            }

                            var remainingTimeOfScoreFailed = TimeSpan.FromSeconds(60) - (currentTime - tp.TournamentData.LastSubmitFailedScoreTime);
                            if (remainingTimeOfScoreFailed.TotalSeconds <= 0 && tp.LocalPlayer.IsFailedToSendScoreLastTime)
                            {
                                tp.TournamentData.LastSubmitFailedScoreTime = currentTime;
                                TournamentApi.SubmitScoreAsync(tp, Config, tp.LocalPlayer);
                            }

                            break;
                        }

                    case State.GracePeriod:
                        if (GetTimeLeft() < TimeSpan.Zero)
                        {
                            Logger.Info($"[TeamTournament] Changed team tournament state to {State.UserScorePending}");
                            tp.State = State.UserScorePending;
                        }

                        break;

                    case State.UserScorePending:
                        {
                            var failedToUpdateScores = false;
                            yield return UpdateActiveTournamentTask(exception =>
                            {
                                failedToUpdateScores = true;

                                if (exception is TournamentApiException { StatusCode: 404 } apiException)
                                {
                                    if (apiException.ServerResponse?["error"]?.ToString() == "Tournament not found")
                                    {
                                        FailedRequestsCount++;
                                    }
                                }
                            });

                            if (TimeServer.IsUsingServerTime() &&
                                (!(TimeServer.GetTime() - GetTournamentEndTime() < TimeSpan.FromDays(30) && failedToUpdateScores) ||
                                 FailedRequestsCount >= 3))
                            {
                                FailedRequestsCount = 0;
                                if (GetTimeLeftToSoftEnd() > TimeSpan.Zero)
                                {
                                    Logger.Info(
                                        $"[TeamTournament][Warning] Possible time skip. Changer Team tournament state to {State.ActiveAndRegistered}");
                                    tp.State = State.ActiveAndRegistered;
                                    The.ApplicationData.Save();
                                }
                                else
                                {
                                    Logger.Info($"[TeamTournament] Changed Team tournament state to {State.FinalLeaderboardPending}");
                                    tp.State = State.FinalLeaderboardPending;
                                    The.ApplicationData.Save();
                                }
                            }
                            else
                            {
                                yield return 5f;
                            }

                            break;
                        }

                    case State.FinalLeaderboardPending:
                    case State.RewardPending:
                    case State.EndPending:
                        break;

                    case State.Completed:
                        Logger.Info($"[TeamTournament] Changed Team tournament state to {State.Initial}");
                        tp.State = State.Initial;
                        break;

                    default:
                        throw new InvalidOperationException();
                }

                yield return null;
            }
        }

        public override void OnTournamentDialogClose(TournamentProgress tournamentProgress, IMapInternals mapInternals, bool showPopupsAfterClose = false)
        {
            var progress = tournamentProgress;
            switch (progress.State)
            {
                case State.GracePeriod:
                    mapInternals.AddTask(ShowDialogTask(mapInternals,
                        () => new AlertDialog(
                            "[16712]Calculating scores",
                            Layer.Alert)));
                    break;
                case State.FinalLeaderboardPending:
                    var teamRank = GetTeamRank(tournamentProgress);
                    if (!IsEligibleForReward(progress.LocalPlayer.LocalRank, progress.LocalPlayer.League) 
                    && !IsEligibleForTeamReward(teamRank, progress.LocalPlayer.League))
                    {
                        Logger.Info($"[TeamTournament] Changed tournament state to {State.EndPending}");
                        progress.State = State.EndPending;
                    }
                    else
                    {
                        var teamReward = Toolbox.ReplaceBonusesThatShouldNotBeShown(ChestBonusExtensions
                            .GenerateBonuses(GetTeamRewardForRank(teamRank, progress.LocalPlayer.League), false, true), false);
                        var reward = Toolbox.ReplaceBonusesThatShouldNotBeShown(ChestBonusExtensions
                           .GenerateBonuses(GetRewardForRank(GetPlayerRank(progress), progress.LocalPlayer.League), false, true), false);
                        Toolbox.Apply(teamReward, (GameProgress)null);
                        Toolbox.Apply(reward, (GameProgress)null);
                        var city = The.Progress.CalculateCurrentCity();
                        DataTracking.FireEventCollectChestBonus(teamReward, "team_reward", city, string.Empty, 0, false, 0, teamReward.Sum(r => r.Amount), this);
                        DataTracking.FireEventCollectChestBonus(reward, "personal_reward", city, string.Empty, 0, false, 0, (int)reward.Sum(r => r.Amount), this);
                        if (reward.Sum(r => r.Amount) > 0 && progress.LocalPlayer.TeamSize < TeamConfig.TeamSize / 2)
                        {
                            var lp = progress.LocalPlayer;
                            foreach (var player in progress.TournamentData.Players.Where(p => p.TeamId == lp.TeamId))
                            {
                                Logger.Write(player.ToString());
                            }
                            Logger.Write($"LocalPlayer: {lp.LocalRank}|{lp.TeamRank}|{lp.TeamSize}|{lp.TeamScore}|{lp.Score}|{lp.Rank}|{lp.TeamId}");
                            Crashlytics.RecordException(new GotPersonalRewardWithSmallTeamSize());
                        }
                        Logger.Info($"[TeamTournament] Changed tournament state to {State.RewardPending}");
                        progress.State = State.RewardPending;
                    }
                    The.ApplicationData.Save();
                    break;
                case State.Initial:
                case State.ActiveNotRegistered:
                case State.ActiveAndRegistered:
                    break;

                default:
                    ThrowInvalidState(progress.State, "Closing Tournament Dialog");
                    break;
            }

        }

        public IEnumerator<object> ProcessRewardPendingState(List<ChestBonus> reward, IMapInternals mapInternals, TournamentProgress progress, bool isTeamReward, Action onAfterShow = null)
        {
            if (reward == null || reward.Count == 0)
            {
                yield break;
            }

            var dialog = new TeamTournamentRewardDialog(reward, isTeamReward
                        ? "[27882]Tournament Reward!"
                        : "[27883]Personal Reward!", null, false);
            dialog.OnAfterShow += onAfterShow;

            dialog.RewardClaimed += mapInternals.RefreshMoneyAndResources;
            dialog.Closed += mapInternals.OnDialogClosed;
            dialog.StartLoading();
            yield return dialog.WaitTillLoaded();
            mapInternals.OnDialogShown(dialog);

            Logger.Info($"[TeamTournament] Changed Team tournament state to {State.EndPending}");
            progress.State = State.EndPending;
            The.ApplicationData.Save();

            yield return dialog.WaitForDisappear();
        }

        public override IEnumerator<object> ProcessRewardPendingState(IMapInternals mapInternals, TournamentProgress tp, Action onAfterShow = null)
        {
            var rank = GetPlayerRank(tp);
            var teamrank = GetTeamRank(tp);
            var teamReward = ChestBonusExtensions
                .GenerateBonuses(GetTeamRewardForRank(teamrank, tp.LocalPlayer.League), false, true);
            var reward = ChestBonusExtensions
                .GenerateBonuses(GetRewardForRank(rank, tp.LocalPlayer.League), false, true);

            yield return ProcessRewardPendingState(teamReward, mapInternals, tp, true, onAfterShow);
            yield return ProcessRewardPendingState(reward, mapInternals, tp, false, onAfterShow);
        }

        protected override IEnumerator<object> ProcessEndPendingState(IMapInternals mapInternals, TournamentProgress tp)
        {
            if (IsPlayerHasSeenEvent())
            {
                var messageDialog = new MapHelperMessage(
                    "[27884]The Team Tournament has ended. See you in the next one!");
                messageDialog.Closed += mapInternals.OnDialogClosed;
                mapInternals.OnDialogShown(messageDialog);
                yield return messageDialog.WaitTillClosed();
            }

            Logger.Info($"[TeamTournament] Changed Team tournament state to {State.Completed}");
            tp.State = State.Completed;

            if (tp.PastTournaments.TryGetValue(GetTournamentKey(tp.TournamentData), out var ptp))
            {
                ptp.Rank = (int)tp.LocalPlayer.Rank;
                ptp.League = tp.LocalPlayer.League;
                ptp.SubLeague = tp.LocalPlayer.SubLeague;
                ptp.Score = tp.LocalPlayer.Score;
            }

            The.ApplicationData.Save();
            DataTracking.FireEvent("meta", DataTrackingEventName, string.Empty, "end", 0, new DataTracking.StatGroup[] { new DataTracking.StandardStats(), new DataTracking.LocationStats(The.Progress.CalculateCurrentCity(null), string.Empty), new DataTracking.UserStats(), new DataTracking.BalanceStats(), new DataTracking.FlagStats(), new DataTracking.ABTestStats(), new DataTracking.EventStats(this) });
        }

        public override bool IsAvailable()
        {
            if (Config.KillSwitch != 0 || IsBlocked())
            {
                return false;
            }

            if (!IsAssetsAvailable())
            {
                return false;
            }

            var progress = GetTournamentProgress();
            if (progress is null)
            {
                return false;
            }

            var now = TimeServer.GetTime();
            if (progress.State == State.Initial || progress.State == State.ActiveNotRegistered)
            {
                for (int i = TeamConfig.LowestLeague; i <= TeamConfig.HighestLeague; i++)
                {
                    if (GetLeagueTeamRewardConfig(i).RewardByRank.Count == 0)
                    {
                        Logger.Warn($"There are no rewards for the Team league {i}.");
                        return false;
                    }
                    if (GetLeagueRewardConfig(i).RewardByRank.Count == 0)
                    {
                        Logger.Warn($"There are no rewards for the Player league {i}.");
                        return false;
                    }
                }

                return TeamConfig.UnlockRange.IsEffectiveInclusive(now) &&
                       The.Progress.TotalLevelsCompletedInFlow >= Config.MinLevelsCompleted;
            }

            return GetTimeLeftToSoftEnd() > TimeSpan.Zero;
        }

        public void ResetNextUpdateOfDebugUserData()
        {
            nextUpdateOfDebugUserData = default;
        }

        protected override void FillDebugOverlay(Action<string> writeLine)
        {
            if (Progress != null)
            {
                if (Progress.TournamentData?.TournamentId != null && DateTime.UtcNow > nextUpdateOfDebugUserData)
                {
                    nextUpdateOfDebugUserData = DateTime.UtcNow + TimeSpan.FromMinutes(1);
                    The.BrainCloud.TeamTournamentApi.GetUserDataCheat(Progress.TournamentData.TournamentId,
                        result =>
                        {
                            if (result.Item1.IsSuccess)
                            {
                                nextUpdateOfDebugUserData = DateTime.UtcNow + TimeSpan.FromMinutes(3);
                                debugUserData = result.Item2;
                            }
                            else
                            {
                                debugUserData = null;
                            }
                        });
                }

                var tournamentProgress = Progress;
                var tournamentData = tournamentProgress.TournamentData;
                writeLine($"State: {tournamentProgress.State}");
                writeLine("Config name: " + Config.Name);
                writeLine("Player: " + tournamentProgress.LocalPlayer.LocalizedName);
                if (tournamentData != null)
                {
                    writeLine($"Team: {TeamNames.GetTeamName(tournamentProgress, tournamentProgress.LocalPlayer.TeamId)} {tournamentProgress.LocalPlayer.TeamId}");
                }
                writeLine($"Segment: {tournamentProgress.LocalPlayer.League}");
                writeLine("RaveId: " + tournamentProgress.LocalPlayer.Id);
                writeLine("ProfileId: " + The.BrainCloud.ProfileId);
                writeLine("Tournament Name: " + tournamentData?.Name);
                writeLine("TournamentId: " + tournamentData?.TournamentId);
                var userData = (debugUserData?["data"] as Dictionary<string, object>)?["results"] as Dictionary<string, object>;
                userData = (userData?["items"] as List<object>)?[0] as Dictionary<string, object>;
                var userDataData = userData?["data"] as Dictionary<string, object>;
                writeLine("Leaderboard Name: " + tournamentData?.TableName);
                writeLine($"Leaderboard Index: {userDataData?["leaderboardIndex"]}");
                writeLine($"User Data EntityId: {userData?["entityId"]}");
                writeLine($"Next debug fetch in: {(nextUpdateOfDebugUserData - DateTime.UtcNow).TotalSeconds:0.}s");
                writeLine($"TimeServer: {TimeServer.GetTime()}");
                writeLine($"Registration Range: {Config.UnlockRange}");
                writeLine($"Unlock Range: {tournamentData?.UnlockRange}");
                writeLine($"Time to end: {GetTimeLeft()}");
                writeLine($"Time to soft end: {GetTimeLeftToSoftEnd()}");
                if (tournamentData != null)
                {
                    writeLine($"Rank: {GetTeamRank(tournamentProgress)} | {GetPlayerRank(tournamentProgress)}");
                }
                writeLine($"Score: {tournamentProgress.LocalPlayer.Score}");
                writeLine($"Failed to send score: {tournamentProgress.LocalPlayer.IsFailedToSendScoreLastTime}");
                writeLine($"Last Sync Time: {tournamentData?.LastUpdateTime}");
            }
        }

        public override string GetImagePathForGoalType(TournamentGoalType goalType)
        {
            return goalType switch
            {
                TournamentGoalType.LineBomb => "Shell/Events/TeamTournament/Assets/Line",
                TournamentGoalType.AreaBomb => "Shell/Events/TeamTournament/Assets/AreaBomb",
                TournamentGoalType.Lightning => "Shell/Board/Bonuses/Lightning",
                TournamentGoalType.Combination => "Shell/Board/Bonuses/EnergyTokens",
                TournamentGoalType.Level => "Shell/Events/TeamTournament/Assets/Level",
                _ => throw new Exception($"[Tournament] Unknown TournamentGoalType {goalType}"),
            };
        }

        #region IStartLevelEvent

        public virtual Widget GetStartLevelInfoIcon(StartLevelDialog.StartLevelDialogData data)
        {
            var badge = Node.Load<Widget>("Shell/Events/TeamTournament/StartLevelBadge");
            badge["CounterGroup"].RunAnimation("Hide");
            return badge;
        }

        public bool IsActiveOnStartLevelDialog(StartLevelDialog.StartLevelDialogData data)
        {
            if (IsAvailable() && (Progress.State == State.ActiveAndRegistered || Progress.State == State.ActiveNotRegistered))
            {
                var goal = Config.GoalType == TournamentGoalType.Level;
                if (goal && !data.City.IsStreakEventCity() && !data.So)
                {
                    return data.NormalLevelTier < 3;
                }
            }
            return false;
        }
        #endregion

        #region IClaimRewardsEvent
        public override Widget GetClaimRewardsIcon(ScreensAndDialogs.Map.Rewards rewards)
        {
            var widget = Node.Load<Widget>("Shell/Events/TeamTournament/ClaimRewardsBadge");

            var goalType = GetTournamentProgress().TournamentData.GoalType;
            widget.Visible = true;
            widget["LikeCounter"].RunAnimation(goalType.ToString());
            widget["LikeCounter"].Text = widget["LikeCounter"].Text.Localize(rewards.TeamTournamentScore);

            return widget;
        }

        public override bool ShouldShowIcon(ScreensAndDialogs.Map.Rewards rewards, City city)
        {
            return rewards.TeamTournamentScore > 0 && ShouldDisplayEndLevelScore;
        }
        #endregion

        public override GameScreenIcon GetGameScreenEventIcon(Action onClick)
        {
            return new TeamTournamentGameScreenIcon(this, onClick);
        }

        private int CalculateLeagueForTeamTournament(GameProgress gameProgress)
        {
            var levelsCompleted = gameProgress.LevelAttemptsStatistics.GetLevelsCompletedFor(7);
            var league = 0;
            var bestThreshold = 0;
            foreach (var (leagueIndex, threshold) in TeamConfig.LeagueLevelThresholds)
            {
                if (levelsCompleted >= threshold && bestThreshold <= threshold)
                {
                    bestThreshold = threshold;
                    league = leagueIndex;
                }
            }

            return league;
        }

        public override int GetPlayerRank(TournamentProgress tournamentProgress)
        {
            var teamPlayers = EnumerateAllPlayers(tournamentProgress)
                .Where(p => p.TeamId == tournamentProgress.LocalPlayer.TeamId);
            return GetRank(teamPlayers.ToList(), p => p is LocalPlayer, p => p.Score);
        }

        public int GetTeamRank(TournamentProgress tournamentProgress)
        {
            var teamScores = new Dictionary<int, long>();
            foreach (var player in EnumerateAllPlayers(tournamentProgress))
            {
                if (!teamScores.TryGetValue(player.TeamId, out var teamScore))
                {
                    teamScore = 0;
                }

                teamScores[player.TeamId] = teamScore + player.Score;
            }

            var sortedTeams = teamScores.OrderByDescending(kv => kv.Value).ToList();
            return GetRank(sortedTeams, t => t.Key == tournamentProgress.LocalPlayer.TeamId, t => t.Value);
        }

        private TournamentRewardConfig GetLeagueTeamRewardConfig(int segment)
        {
            if (!TeamConfig.TeamRewardsPerLeague.TryGetValue(segment, out var rewardConfig))
            {
                return TeamConfig.DefaultTeamRewards;
            }

            return rewardConfig;
        }

        public override bool IsEligibleForReward(int rank, int league = 0)
        {
            return GetLeagueRewardConfig(league).RewardByRank.ContainsKey(rank);
        }

        public bool IsEligibleForTeamReward(int teamRank, int league = 0)
        {
            return GetLeagueTeamRewardConfig(league).RewardByRank.ContainsKey(teamRank);
        }

        public List<ChestBonusConfig> GetTeamRewardForRank(int teamRank, int league)
        {
            if (GetLeagueTeamRewardConfig(league).RewardByRank.TryGetValue(teamRank, out var reward))
            {
                return reward;
            }

            return new List<ChestBonusConfig>();
        }

        public override void OnLevelStarted(City city, int normalLevelTier = -1, bool isSOLevel = false)
        {
            CurrentGameScreenScore = 0;
            if (Progress?.TournamentData?.GoalType == TournamentGoalType.Level && !isSOLevel &&
                !city.IsStreakEventCity() && normalLevelTier < 3)
            {
                if (Progress.State == State.ActiveAndRegistered || Progress.State == State.ActiveNotRegistered)
                {
                    CurrentGameScreenScore = 1;
                }
            }
        }

        protected override void UpdatePlayerScore(TournamentProgress progress, long scoreIncrement)
        {
            var player = progress.LocalPlayer;
            var teammates = EnumerateAllPlayers(progress).Where(p => p.TeamId == player.TeamId);
            player.Score += scoreIncrement;
            if (player.Score >= TournamentUnfairScoreAmount)
            {
                player.IsCheater = true;
            }

            player.LocalRank = GetPlayerRank(progress);
            player.TeamRank = GetTeamRank(progress);
            player.TeamSize = teammates.Count();
            player.TeamScore = teammates.Sum(p => p.Score);
            Logger.Write($"Update player score: {player.LocalRank}|{player.TeamRank}|{player.TeamSize}|{player.TeamScore}|{progress.TournamentData.Players.Count}");
        }

        public override List<ChestBonusConfig> GetRewardForRank(int rank, int league)
        {
            if (GetLeagueRewardConfig(league).RewardByRank.TryGetValue(rank, out var reward))
            {
                return reward;
            }

            return new List<ChestBonusConfig>();
        }

        public class TeamTournamentGameScreenIcon : GameScreenEventIcon<TeamTournament>
        {

            public TeamTournamentGameScreenIcon(TeamTournament @event, Action onClick) : base(@event, onClick)
            {
            }

            protected override void InitializeInternal(GameScreenPayload levelPayload, Widget root)
            {
                root["Goals"].RunAnimation(nameof(TeamTournament));

                root.RunAnimation("Shown");
                var goalType = The.Progress.TeamTournamentProgress.TournamentData.GoalType;
                root[nameof(TeamTournament)].RunAnimation(goalType.ToString());
                Update(@event.CurrentGameScreenScore);
            }

            public override void Update(int count)
            {
                Root["LikeCounter"].Text = count.ToString();
            }

            public override bool ShouldBeShown(GameScreenPayload levelPayload)
            {
                var goal = @event.Config.GoalType == TournamentGoalType.Level;
                return @event.ShouldTakeScoresIntoAccount &&
                    !levelPayload.LevelIdentity.City.IsStreakEventCity() &&
                    levelPayload.Tier < 3 &&
                    levelPayload.SoIndex == -1 &&
                    (!goal || @event.CurrentGameScreenScore != 0);
            }

            protected override void ShowSplashAnimation()
            {
                var goalType = @event.Progress.TournamentData.GoalType;
                var widget = Root[goalType.ToString()];
                if (!widget.DefaultAnimation.IsRunning)
                {
                    widget.RunAnimation("Start");
                }
            }
        }
    }
}
