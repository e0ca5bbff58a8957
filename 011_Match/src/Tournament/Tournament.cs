/*
 * Runs a timed leaderboard competition as a persistent state machine, with local leagues, rewards
 * and a set of debug cheats. MainTournamentTask waits for the social layer, picks the config and
 * starts UpdateModelTask, which polls every frame and moves TournamentProgress.State forward. The
 * path is Initial, ActiveNotRegistered, ActiveAndRegistered, GracePeriod, UserScorePending,
 * FinalLeaderboardPending, then RewardPending or EndPending, then Completed, and back to Initial.
 * Score increments register the player and sync scores through TournamentApi, whose callbacks are
 * marshalled back to the main thread before they touch the progress. The nested flow events show
 * the intro, leaderboard, reward and end dialogs for whichever state is current.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Match.Analytics;
using Match.RewardDialogs;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.Map;
using Match.Tutorial;
using RainbowDash;
using TravelMatch.Types.Sam;
using static Match.IMapInternals;
using static Match.ScreensAndDialogs.Map.Rewards;
using Lime;
using GameScreen = Match.ScreensAndDialogs.GameScreen;

#nullable enable
namespace Match.Tournament;

/// <summary>
/// Holds no tournament data itself; every method reads and writes the shared TournamentProgress
/// through Progress, persists it with The.ApplicationData.Save() after state changes, and takes its
/// rules from the swappable Config.
/// </summary>
public class Tournament : Event, IClaimRewardsEvent, IStripesHighlightEvent
{
    /// <summary>
    /// Marker value for the grinder sub-league. It sits outside the normal 1..League range, so
    /// CalcNewLeagueAndSubLeague skips clamping it and CalculateSubLeague maps it back to the
    /// current league when the player stops qualifying.
    /// </summary>
    public const int GrinderSubLeague = 101;

    public const string TournamentNotExistsErrorMessage = "Tournament not found";

    /// <summary>
    /// Counts score fetches that failed with a 404 "Tournament not found" response.
    /// UserScorePending stops retrying once it reaches 3, and it is reset on entering a new
    /// tournament and on reaching FinalLeaderboardPending.
    /// </summary>
    public int FailedRequestsCount;

    /// <summary>
    /// Set by Disable and cleared by UndoDisabling; nothing in this class reads it otherwise.
    /// </summary>
    public bool DisabledForcefully;

    /// <summary>
    /// Timestamp taken when MainTournamentTask finishes setup; CanShowDialogs measures its 200 ms
    /// settling delay from here. It stays DateTime.MinValue until then, which makes the elapsed
    /// time huge and does not block dialogs.
    /// </summary>
    protected DateTime startTaskTime;

    virtual public IConfig Config { get; set; } = DefaultConfig.Instance;

    /// <summary>
    /// The three generators are seeded with 0 and are static, so fake cheat players follow the same
    /// name, score and id sequence in every session, continuing across calls.
    /// </summary>
    private static readonly Random raveIdRng = new(0);
    private static readonly Random scoreRng = new(0);
    private static readonly Random nameRng = new(0);

    // Cheats

    public override void AddCheatSection(Menu menu)
    {
        var section = menu.Section("Gummy Tournament");
        // The checkbox flips between On and Off only; writing goes through IConfigPrivate because
        // the public IConfig view is read-only here.
        section.CheckBox("Kill Switch", () => Config.KillSwitch != KillSwitchThresholds.Off, () =>
        {
            var config = (IConfigPrivate)Config;
            config.KillSwitch = config.KillSwitch == KillSwitchThresholds.On ? KillSwitchThresholds.Off : KillSwitchThresholds.On;
        });
        section.Item("Restart", RestartCheat);
        section.Item("Add 100 Scores (local only)", () =>
        {
            // Changes only the local copy; nothing is sent to the server, so the next server merge
            // may overwrite it.
            Progress.LocalPlayer.Score += 100;
        });
        section.Item("Add custom amount of scores (send to server)", () =>
        {
            // The regex accepts only whole numbers starting with 1-9, so int.Parse sees no sign,
            // zero or blanks, though a very long digit string can still exceed int range.
            new TextInputDialog("Input amount of scores to add:", new Regex("^[1-9]\\d*$"), "Only positive numbers are viable").Closed += scores =>
            {
                SubmitScoreIncrement(int.Parse(scores));
            };
        });
        // EndInSecondsCheat moves the server clock so the hard end is the given number of seconds
        // away.
        section.Item("End in 5 seconds", () => EndInSecondsCheat(5));
        section.Item("End in 1m 10s", () => EndInSecondsCheat(70));
        // Adding GracePeriodLength makes the soft end, which is hard end minus grace, land 5
        // seconds away instead of the hard end.
        section.Item("Soft End in 5 seconds", () => EndInSecondsCheat(5 + Config.GracePeriodLength));
        section.Item("Soft End in 1m 10s", () => EndInSecondsCheat(70 + Config.GracePeriodLength));

        var configSubSection = section.SubSection($"Use Config (current: {Config.Name})");

        // Local helper so each config item can refresh the submenu caption after swapping Config.
        void UpdateConfigSection()
        {
            configSubSection.SetText($"Use Config (current: {Config.Name})");
        }

        if (!DefaultConfig.Instance.Name.IsNullOrWhiteSpace())
        {
            // Each config switch restarts first so the old tournament's score and data are cleared
            // while the previous Config is still active, then stores the choice in AppData so
            // InitProgress restores it on the next launch.
            configSubSection.Item(DefaultConfig.Instance.Name, () =>
            {
                RestartCheat();
                Config = DefaultConfig.Instance;
                AppData.CurrentConfig = AB.Tournament.ConfigTypes.Default;
                UpdateConfigSection();
            });
        }
        configSubSection.Item(TestConfigA.Instance.Name, () =>
        {
            RestartCheat();
            Config = TestConfigA.Instance;
            AppData.CurrentConfig = AB.Tournament.ConfigTypes.A;
            UpdateConfigSection();
        });
        configSubSection.Item(TestConfigB.Instance.Name, () =>
        {
            RestartCheat();
            Config = TestConfigB.Instance;
            AppData.CurrentConfig = AB.Tournament.ConfigTypes.B;
            UpdateConfigSection();
        });
        configSubSection.Item(TestConfigC.Instance.Name, () =>
        {
            RestartCheat();
            Config = TestConfigC.Instance;
            AppData.CurrentConfig = AB.Tournament.ConfigTypes.C;
            UpdateConfigSection();
        });

        section.Item("Disable and purge", DisableAndPurgeCheat);

        var nCheats = section.SubSection("Add N Score (send to server)");
        // Each loop iteration captures its own nScore, so every menu item submits its own amount
        // through the normal score path, which also triggers registration or a server submit
        // depending on state.
        var ncheatsScores = new[] { 50, 100, 200, 300, 400, 500, 800, 1000, 2000, 5000, 10000, 20000, 50000, 100000, 1000000 };
        foreach (var nScore in ncheatsScores)
        {
            nCheats.Item(nScore.ToString(), () =>
            {
                SubmitScoreIncrement(nScore);
            });
        }

        section.Item("Set master tier levels completed", () =>
        {
            new TextInputDialog($"Input new master tier levels completed:", new Regex("^[1-9]\\d*$"),
                "Only integer numbers are possible").Closed += balance =>
                {
                    // The new value is clamped to 0..LevelsCompleted so the grind percentage used
                    // by LocalPlayerIsGrinder never exceeds 100%.
                    var b = Mathf.Clamp(int.Parse(balance), 0, Progress.TournamentData!.LevelsCompleted);
                    Progress.TournamentData!.MasterTierLevelsCompleted = b;
                };
        });
        section.Item("Set levels completed", () =>
        {
            new TextInputDialog($"Input new amount of completed levels:", new Regex("^[1-9]\\d*$"),
                "Only positive integer numbers are possible").Closed += levels =>
                {
                    Progress.TournamentData!.LevelsCompleted = int.Parse(levels);
                };
        });

        // Builds a two-level menu of player count by score; the values from both arrays are
        // captured per item by the loops below.
        var nPlayers = new[] { 1, 2, 5, 10, 15, 20, 25, 29 };
        var nPlayersScores = new[] { 0, 50, 100, 200, 500, 700, 800, 1000, 2000, 5000, 10000 };
        var fakePlayersAdd = section.SubSection("Add N fake local players with same score");
        foreach (var n in nPlayers)
        {
            var arrSection = fakePlayersAdd.SubSection(n.ToString());
            foreach (var score in nPlayersScores)
            {
                arrSection.Item(score.ToString(), () =>
                {
                    AddNumberOfFakePlayerWithScore(n, score);
                });
            }
            arrSection.Item("Random(0, 1000)", () =>
            {
                for (int i = 0; i < n; i++)
                {
                    // Random-score players come from CreateFakePlayerCheat with the seeded
                    // generators, so scores fall in 0..999.
                    Progress.TournamentData!.Players.Add(CreateFakePlayerCheat());
                }
            });
        }

        section.Item("Add 29 fake players with 50 score and same names", () =>
        {
            AddNumberOfFakePlayerWithScore(29, score: 50, sameName: true);
        });
        section.Item("Enter name", () =>
        {
            // The pattern is not anchored, so any input containing two short digit groups
            // separated by a space passes.
            new TextInputDialog("Enter new tournament name", new Regex("\\d{1,3} \\d{1,3}"),
                "Tournament name should be something like '10 14'").Closed += name =>
                {
                    Progress.LocalPlayer.Name = name;
                };
            Progress.LocalPlayer.IsNameGenerated = true;
        });
        section.Item("Remove local fake players", () =>
        {
            // Removes only entries whose IsFake flag is set.
            Progress.TournamentData!.Players.RemoveAll(i => i.IsFake);
        });
        var progressSection = section.SubSection("Progress fake players for N minutes");
        var minutesArray = new[] { 15, 30, 60, 90, 120, 180, 360, 720, 1440 };
        foreach (var m in minutesArray)
        {
            progressSection.Item(m.ToString(), () =>
            {
                // Simulates the passage of m minutes in 15-minute rounds; see ProgressFakePlayers.
                ProgressFakePlayers(m);
            });
        }

        section.Item("Submit Zero Score", () =>
        {
            // Sends the negated current score so the local total becomes exactly zero; a score
            // already at zero is ignored by the zero-increment early return.
            SubmitScoreIncrement(-Progress.LocalPlayer.Score);
        });

        section.Item("Clear tournament history", () =>
        {
            if (Progress?.PastTournaments != null)
            {
                // Emptying PastTournaments lets UpdateModelTask start the current tournament again
                // from Initial, because that state skips any tournament whose key is recorded.
                Progress.PastTournaments = new Dictionary<string, PastTournamentProgress>();
                The.ApplicationData.Save();
            }
        });

        section.CheckBox("Use machine name", () => AppData.UseMachineName, () =>
        {
            AppData.UseMachineName = !AppData.UseMachineName;
            // The cached display name is invalidated so the next read picks up the machine-name
            // setting.
            Progress?.LocalPlayer.InvalidateName();
        });

        var goalTypesSection = section.SubSection("Set goal type");
        {
            foreach (var type in Toolbox.GetEnumValues<TournamentGoalType>())
            {
                // Writes the goal type straight into the running tournament data; image paths and
                // game screen animations follow it on their next read.
                goalTypesSection.Item($"Set {type}", () => Progress!.TournamentData!.GoalType = type);
            }

            section.CheckBox("Link RaveID to name", () => AppData.LinkRaveIdToName, () =>
            {
                AppData.LinkRaveIdToName = !AppData.LinkRaveIdToName;
                // Clearing RaveId forces it to be recomputed under the new linking rule.
                Progress!.LocalPlayer.RaveId = null;
            });

            section.Item("Reset tutorial on show table first time", () =>
            {
                TutorialType.TournamentTable.Reset();
            });

            // League and name menus need an existing local player and a started tournament, so
            // they are built only outside Initial.
            if (Progress != null && Progress.State != State.Initial)
            {
                var localPlayer = Progress.LocalPlayer;

                var leagueSection = section.SubSection($"Set League And Restart Tournament (current: {localPlayer.League})");
                // HighestLeague and LowestLeague may be configured in either order, so min and max
                // are taken explicitly.
                var minLeague = Math.Min(Config.HighestLeague, Config.LowestLeague);
                var maxLeague = Math.Max(Config.HighestLeague, Config.LowestLeague);
                
                for (var i = minLeague; i <= maxLeague; i++)
                {
                    // Copy of the loop variable so each menu item captures its own league.
                    var league = i;
                    leagueSection.Item(i.ToString(), () =>
                    {
                        RestartCheat();
                        localPlayer.League = league;
                        // Keeps the sub-league inside 1..League after the league changes; for
                        // example dropping from league 4 sub 4 to league 2 gives sub 2.
                        localPlayer.SubLeague = Math.Clamp(localPlayer.SubLeague, 1, localPlayer.League);
                        leagueSection.SetText($"Set League And Restart Tournament (current: {localPlayer.League})");
                    });
                }
                
                var leagueSubSection = section.SubSection($"Set SubLeague And Restart Tournament (current: {localPlayer.SubLeague})");
                const int minSubLeague = 1;
                // The sub-league menu is built once from the league at menu-build time, so it does
                // not grow or shrink after a league change in the same menu.
                var maxSubLeague = localPlayer.League;
                for (int i = minSubLeague; i <= maxSubLeague; i++)
                {
                    var subLeague = i;
                    leagueSubSection.Item(i.ToString(), () =>
                    {
                        RestartCheat();
                        localPlayer.SubLeague = subLeague;
                        leagueSubSection.SetText($"Set SubLeague And Restart Tournament (current: {localPlayer.SubLeague})");
                    });
                }
                
                // Lets the grinder sub-league be selected directly, outside the 1..League list.
                leagueSubSection.Item(GrinderSubLeague.ToString(), () =>
                {
                    RestartCheat();
                    localPlayer.SubLeague = GrinderSubLeague;
                    leagueSubSection.SetText($"Set SubLeague And Restart Tournament (current: {localPlayer.SubLeague})");
                });

                section.SubSection($"Current Table Used: " + Progress.TournamentData.TableName);

                var nameSection = section.SubSection(
                    "Current User Name: " + localPlayer.LocalizedName + ", RaveId: " + localPlayer.RaveId);
                var machineName = Environment.MachineName;

                nameSection.Item(machineName, () =>
                {
                    RestartCheat();
                    Progress.LocalPlayer.Name = machineName;
                    Progress.LocalPlayer.IsNameGenerated = false;
                    // RaveId is recalculated from the new name so both stay consistent.
                    Progress.LocalPlayer.RaveId = Fixtures.CalcRaveId(machineName);
                });

                // A fixed seed makes the 20 sample names the same each time the menu is built.
                var random = new Random(666);
                for (var i = 0; i < 20; i++)
                {
                    var name = Fixtures.MakeEncodedName(random);
                    // The encoded name is stored, while the menu shows its decoded, localized
                    // form.
                    nameSection.Item(Fixtures.DecodeAndLocalizeName(name), () =>
                    {
                        RestartCheat();
                        Progress.LocalPlayer.Name = name;
                        Progress.LocalPlayer.IsNameGenerated = true;
                        Progress.LocalPlayer.RaveId = Fixtures.CalcRaveId(name);
                    });
                }
            }

            // The table-name override exists only on the legacy API, so the submenu appears only
            // when that implementation is active.
            if (TournamentApi is LegacyTournamentApi)
            {
                var api404Section = section.SubSection("Override table name (404 testing)");
                // The third argument makes "Remove override" available only while an override is
                // set.
                api404Section.Item("Remove override", () => { LegacyTournamentApi.OverridenTableName = string.Empty; }, () => LegacyTournamentApi.OverridenTableName != string.Empty);
                api404Section.Item("Enter custom", () => 
                { 
                    var dialog = new TextInputDialog("Enter custom table name");
                    dialog.Closed += name => 
                    { 
                        LegacyTournamentApi.OverridenTableName = name; 
                    }; 
                });
            }
        }
    }

    /// <summary>
    /// Asks the server to drop the score first and resets local state only in the callback.
    /// Removing the PastTournaments key lets UpdateModelTask start the same tournament again from
    /// Initial.
    /// </summary>
    private void RestartCheat()
    {
        Logger.Info($"[Tournament] Changed tournament state to {State.Initial} and reset score.");
        TournamentApi.RemoveTournamentScoreCheat(Progress!, _ =>
        {
            // Same format as GetTournamentKey(IConfig): config name, underscore, end time.
            var tournamentKey = $"{Config.Name}_{Config.UnlockRange.End}";
            Progress.PastTournaments.Remove(tournamentKey);
            Progress!.State = State.Initial;
            Progress.TournamentData = new TournamentData();
            Progress.BadgeProgress = new BadgeProgress();
            var localPlayer = Progress.LocalPlayer;
            localPlayer.Name = null;
            localPlayer.RaveId = null;
            localPlayer.IsNameGenerated = false;
            localPlayer.Score = 0;
            localPlayer.StripesHighlightWasShown = false;
            // Rank -1 matches the value UpdateModelTask assigns when a fresh tournament begins.
            localPlayer.Rank = -1;
            localPlayer.LocalRank = 0;
            localPlayer.IsFailedToSendScoreLastTime = false;
        });
    }

    private void EndInSecondsCheat(int seconds)
    {
        if (Progress?.TournamentData == null)
        {
            Logger.Info("[Tournament] Has no active Tournament Data.");
            return;
        }

        // The advance is End minus now minus seconds; with End two hours away and seconds = 5 the
        // clock jumps 1h59m55s forward. It uses the running tournament's stored end, not the
        // config's.
        TimeServer.AdvanceTimeCheat(Progress.TournamentData.UnlockRange.End - TimeServer.GetTime() - TimeSpan.FromSeconds(seconds));
    }

    private void DisableAndPurgeCheat()
    {
        RestartCheat();
        // The current config choice is saved before TournamentAppData is replaced and written back
        // afterwards, so purging keeps the selected config.
        var config = AppData.CurrentConfig;
        The.ApplicationData.Tournament = new TournamentAppData();
        AppData.CurrentConfig = config;
    }

    /// <summary>
    /// markAsFake defaults to false, so players made here carry IsFake only when a caller asks for
    /// it.
    /// </summary>
    private Player CreateFakePlayerCheat(bool markAsFake = false)
    {
        return new Player
        {
            Name = Fixtures.MakeEncodedName(nameRng),
            IsNameGenerated = true,
            Score = scoreRng.Next(0, 1000),
            Id = Fixtures.MakeRaveId(raveIdRng) + ":rave",
            IsFake = markAsFake
        };
    }

    /// <summary>
    /// One name is drawn before the loop so that, with sameName set, all created players share it;
    /// otherwise each keeps its own generated name.
    /// </summary>
    private void AddNumberOfFakePlayerWithScore(int count, int score, bool sameName = false)
    {
        var name = Fixtures.MakeEncodedName(Mathf.RandomGenerator);
        for (var i = 0; i < count; i++)
        {
            var player = CreateFakePlayerCheat();
            // The random score from CreateFakePlayerCheat is overwritten with the requested fixed
            // score.
            player.Score = score;
            Progress!.TournamentData!.Players.Add(player);
            if (sameName)
                player.Name = name;
        }
    }

    /// <summary>
    /// Works in whole 15-minute rounds: in each round every player has a 10% chance to earn one
    /// step, and each step later adds Mathf.RandomInt(0, 50) points. Example: 60 minutes gives 4
    /// rounds; 14 minutes gives 0 rounds and no change.
    /// </summary>
    private void ProgressFakePlayers(double minutesPassed)
    {
        // Records the simulated update time before the scores change.
        Progress!.TournamentData!.LastTimeUpdatedFakePlayers = TimeServer.GetTime();
        var count = (int)(minutesPassed / 15);
        // Maps player index to the number of steps earned across all rounds.
        var progress = new Dictionary<int, int> { };

        for (int i = 0; i < count; i++)
            for (int k = 0; k < Progress.TournamentData.Players.Count; k++)
            {
                if (Mathf.RandomFloat() < 0.1f)
                {
                    if (progress.TryGetValue(k, out var value))
                        progress[k] = ++value;
                    else
                        progress.Add(k, 1);
                }
            }

        foreach (var (key, value) in progress)
        {
            // Indexes by position, so the Players list must not be reordered between counting and
            // applying.
            var player = Progress.TournamentData.Players[key];
            for (int i = 0; i < value; i++)
                player.Score += Mathf.RandomInt(0, 50);
        }
    }

    /// <summary>
    /// Tag used to find a running registration task so TryAddRegisterInTournamentTask never queues
    /// a second one.
    /// </summary>
    public virtual string TournamentRegistrationTaskTag => "TournamentRegistrationTaskTag";

    public virtual TournamentProgress? Progress => The.Progress.TournamentProgress;
    public virtual TournamentAppData AppData => The.ApplicationData.Tournament;
    public virtual TournamentApi TournamentApi => BrainCloudTournamentApi.Instance;

    /// <summary>
    /// Score at or above this amount marks the local player as a cheater in UpdatePlayerScore.
    /// </summary>
    public virtual int TournamentUnfairScoreAmount => The.Config.TournamentUnfairScoreAmount;

    protected virtual string DataTrackingEventName => "tournament";

    public override UnlockRange UnlockRange => Config.UnlockRange;

    public override bool IsAssetsAvailable()
    {
        // Assets count as available only when the DLC bundle is both installed and attached.
        return DLCBundles.Tournament.Installed && DLCBundles.Tournament.IsAttached();
    }

    /// <summary>
    /// The kill switch must be Off and the event must not be blocked; time windows and level
    /// requirements are checked separately in IsAvailable.
    /// </summary>
    public override bool IsEnabled() => Config.KillSwitch == KillSwitchThresholds.Off && !IsBlocked();

    public override bool IsActive() => true;

    public override bool IsCompleted() => true;

    protected override string GetEventPath() => "Tournament";

    public override bool IsPlayerHasSeenEvent()
    {
        // Requires Progress to exist; the badge's Shown flag stands for having seen the event.
        return Progress!.BadgeProgress.Shown;
    }

    public override IEnumerator<object> Init()
    {
        // The failure counter starts fresh each time the event is initialised.
        FailedRequestsCount = 0;
        yield break;
    }

    protected override void Disable()
    {
        DisabledForcefully = true;
    }

    protected override void UndoDisabling()
    {
        // Clears the flag set by Disable; it stays false if it was never set.
        if (DisabledForcefully)
            DisabledForcefully = false;
    }

    /// <summary>
    /// Score earned on the current level; OnLevelStarted resets it, and NeedToShowExitConfirmation
    /// reads it to decide whether leaving would lose points.
    /// </summary>
    public virtual int CurrentGameScreenScore { get; set; }

    public virtual bool ShouldTakeScoresIntoAccount
    {
        get
        {
            // Scores count only with the kill switch Off, during one of the two active states, and
            // only while the DLC assets are available.
            if (Config.KillSwitch == KillSwitchThresholds.Off && Progress is { State: State.ActiveAndRegistered or State.ActiveNotRegistered } progress)
            {
                return IsAssetsAvailable();
            }

            return false;
        }
    }

    public virtual bool ShouldDisplayEndLevelScore => ShouldTakeScoresIntoAccount;

    public virtual void InitProgress(GameProgress progress)
    {
        // Maps the persisted config choice to its singleton; any other enum value leaves Config as
        // it was.
        switch (AppData.CurrentConfig)
        {
            case Match.AB.Tournament.ConfigTypes.Default:
                Config = DefaultConfig.Instance;
                break;
            case Match.AB.Tournament.ConfigTypes.A:
                Config = TestConfigA.Instance;
                break;
            case Match.AB.Tournament.ConfigTypes.B:
                Config = TestConfigB.Instance;
                break;
            case Match.AB.Tournament.ConfigTypes.C:
                Config = TestConfigC.Instance;
                break;
        }
        // A progress object is created only when none exists, starting the local player in the
        // config's starting league and sub-league; existing progress keeps its league.
        progress.TournamentProgress ??= new TournamentProgress()
        {
            LocalPlayer = new LocalPlayer
            {
                League = Config.StartingLeague,
                SubLeague = Config.StartingSubLeague
            }
        };
    }

    public virtual void DisableForTesting()
    {
        // Sets the global kill switch and returns to the default config in memory and in app data.
        The.Config.TournamentKillSwitch = KillSwitchThresholds.On;
        Config = DefaultConfig.Instance;
        AppData.CurrentConfig = Match.AB.Tournament.ConfigTypes.Default;
    }

    /// <summary>
    /// Negative when the server time moves behind startTaskTime.
    /// </summary>
    protected virtual TimeSpan GetTimeSinceTaskStarted() => TimeServer.GetTime() - startTaskTime;

    public virtual bool CanShowDialogs(IMapInternals mapInternals)
    {
        if (mapInternals.CanShowDialogs == false)
            return false;
        var timeSinceStart = GetTimeSinceTaskStarted();
        // Dialogs wait at least 200 ms after the task starts; a negative interval also passes so a
        // clock that moved backwards cannot block dialogs indefinitely.
        return timeSinceStart > TimeSpan.FromMilliseconds(200) || timeSinceStart < TimeSpan.Zero;
    }

    // tasks

    public virtual IEnumerator<object> MainTournamentTask(IMapInternals mapInternals)
    {
        // With the kill switch on or the event blocked, the model task is never started and the
        // state stays as persisted.
        if (Config.KillSwitch != KillSwitchThresholds.Off || IsBlocked())
        {
            yield break;
        }

        // Progress setup waits until the social layer reports it is initialised.
        yield return Lime.Task.WaitWhile(() => !The.SocialManager.IsRaveInitialized());

        // Config selection and progress creation must precede the model loop, which reads both
        // every frame.
        InitProgress(The.Progress);
        startTaskTime = TimeServer.GetTime();
        mapInternals.AddTask(UpdateModelTask(mapInternals));
    }

    protected virtual IEnumerator<object> ShowLeaderboardFirstTimeTask(IMapInternals mapInternals)
    {
        // Throws if progress is missing; the state and flag are checked before waiting and again
        // after.
        var tp = GetTournamentProgress();
        if (tp.State == State.ActiveAndRegistered && !tp.TournamentData!.WasLeaderboardShown)
        {
            // Polls every frame until dialogs are allowed and no promo dialog is being suppressed.
            while (!CanShowDialogs(mapInternals) || mapInternals.SuppressPromoDialog)
                yield return null;
            // Rechecked because the state or flag may have changed while waiting.
            if (tp.State == State.ActiveAndRegistered && !tp.TournamentData.WasLeaderboardShown)
            {
                mapInternals.OnDialogShown(new TournamentDialog(tp, mapInternals, uiVersion: GetUiVersion(tp)));
            }
        }
    }

    /// <summary>
    /// The leaderboard dialog waits until closed so the flow event that started it does not finish
    /// early.
    /// </summary>
    protected virtual IEnumerator<object> ShowTournamentDialogTask(IMapInternals mapInternals, Tournament tournament)
    {
        var tournamentDialog = new TournamentDialog(tournament.Progress!, mapInternals, uiVersion: tournament.GetUiVersion(tournament.Progress));
        tournamentDialog.Closed += mapInternals.OnDialogClosed;
        mapInternals.OnDialogShown(tournamentDialog);
        yield return tournamentDialog.WaitTillClosed();
    }

    /// <summary>
    /// Handles a tap on the tournament badge: waits for dialogs to be allowed, then shows a
    /// no-connection alert, a download tutorial or a state-specific tournament dialog.
    /// </summary>
    public virtual IEnumerator<object> BadgeWidgetClickTask(IMapInternals mapInternals)
    {
        while (!CanShowDialogs(mapInternals))
            yield return null;

        Dialog? dialog = null;
        if (!Toolbox.IsNetworkAvailable())
        {
            dialog = new NoInternetConnectionDialog(Layer.Alert);
            dialog.Closed += mapInternals.OnDialogClosed;
        }
        else if (!IsAssetsAvailable())
        {
            // While the DLC is missing, a tutorial scene is shown instead of a dialog and dialog
            // stays null; mapInternals must be a Dialog for the cast to succeed.
            var tut = new TutorialInfo()
            {
                Text = "[26883]Downloading new content. Please wait a while.",
                Accent = TutorialAccent.None,
                SamAnimation = SamAnimation.Dribbling,
                CloseMode = TutorialCloseMode.TapAnywhere,
            };
            (mapInternals as Dialog)!.ShowTutorialScene(tut);
        }
        else
        {
            var progress = GetTournamentProgress();
            switch (progress.State)
            {
                // States without anything to show leave dialog null.
                case State.Initial:
                case State.RewardPending:
                case State.EndPending:
                case State.Completed:
                case State.Invalid:
                    break;
                case State.ActiveNotRegistered:
                {
                    // On the city map the unregistered player sees the diagram; elsewhere the
                    // promo, whose callback records that the promo was seen and forwards
                    // acceptance.
                    if (mapInternals.IsCityMap)
                    {
                        dialog = new TournamentDiagram();
                    }
                    else
                    {
                        dialog = new PromoTournament(progress.TournamentData!.GoalType, (accepted, hideReminder) =>
                        {
                            progress.TournamentData!.SeenPromoOnCityMap = true;
                            if (accepted)
                                mapInternals.OnPromoOkButtonPressed();
                        });
                    }

                    dialog.Closed += mapInternals.OnDialogClosed;
                    break;
                }
                case State.ActiveAndRegistered:
                    // Captured by the closure below and read through failedToUpdateScoresFunc, so
                    // the dialog can see a failure that happens after it opens.
                    var failedToUpdateScores = false;
                    Func<bool> failedToUpdateScoresFunc = () => failedToUpdateScores;
                    var currenTime = TimeServer.GetTime();
                    // Time still to wait before a refresh is due; with a 30 s interval and the
                    // last update 45 s ago this is -15 s, so a refresh starts.
                    var timeBeforeUpdateNeeded = TimeSpan.FromSeconds(Config.ScoresRefreshBeforeShowLeaderboardMinInterval) - (currenTime - progress.TournamentData!.LastUpdateTime);
                    var secondsBeforeUpdateNeeded = timeBeforeUpdateNeeded.TotalSeconds;
                    // Filled with a done-checker by UpdateActiveTournamentTask on its first step.
                    var isDoneLoadingFuncTaskResult = new TaskResult<Func<bool>>();
                    if (secondsBeforeUpdateNeeded <= 0)
                    {
                        // Only 404 responses whose error text is "Tournament not found" increment
                        // FailedRequestsCount; every failure marks the dialog's failure flag.
                        mapInternals.AddTask(UpdateActiveTournamentTask(e =>
                        {
                            failedToUpdateScores = true;
                            if (e is TournamentApiException tae && tae.StatusCode == 404 && tae.ServerResponse?["error"]?.ToString()
                                    == "Tournament not found")
                                FailedRequestsCount++;
                        }, isDoneLoadingFuncTaskResult));
                        // Waits only until the done-checker is published, not for the scores; the
                        // dialog polls it to know when loading ends.
                        while(isDoneLoadingFuncTaskResult.Value == null)
                            yield return null;
                    }

                    // If no refresh was due, the result's Value stays null and the dialog gets no
                    // loading function.
                    dialog = new TournamentDialog(progress, mapInternals, uiVersion: GetUiVersion(progress), isDoneLoadingFunc: isDoneLoadingFuncTaskResult.Value, isFailedToUpdateScoresFunc: failedToUpdateScoresFunc);
                    dialog.Closed += mapInternals.OnDialogClosed;
                    break;
                case State.GracePeriod:
                case State.UserScorePending:
                    // During grace and final score collection the badge shows only a
                    // calculating-scores alert.
                    dialog = new AlertDialog("[16712]Calculating scores", Layer.Alert);
                    dialog.Closed += mapInternals.OnDialogClosed;
                    break;
                case State.FinalLeaderboardPending:
                    dialog = new TournamentDialog(progress, mapInternals, uiVersion: GetUiVersion(progress));
                    dialog.Closed += mapInternals.OnDialogClosed;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        mapInternals.OnDialogShown(dialog);
    }

    /// <summary>
    /// LastUpdateTime starts at MinValue so the first refresh check treats the scores as stale and
    /// fetches at once.
    /// </summary>
    protected virtual TournamentData CreateTournamentData() =>
        new TournamentData
        {
            LastUpdateTime = DateTime.MinValue,
            ActivationTime = TimeServer.GetTime(),
            CompletionTime = DateTime.MinValue,
            UnlockRange = Config.UnlockRange,
            Name = Config.Name,
            LastTimeUpdatedFakePlayers = TimeServer.GetTime(),
            Players = new List<Player>(),
            GoalType = Config.GoalType
        };

    /// <summary>
    /// Endless per-frame loop that advances TournamentProgress.State based on time and server
    /// results; most transitions save application data immediately so they survive a restart.
    /// </summary>
    protected virtual IEnumerator<object> UpdateModelTask(IMapInternals mapInternals)
    {
        while (true)
        {
            var tp = GetTournamentProgress();
            switch (tp.State)
            {
                case State.Initial:
                    // A tournament whose key is already in PastTournaments is never restarted, and
                    // nothing starts until IsAvailable allows it.
                    if (tp.PastTournaments.ContainsKey(GetTournamentKey(Config)) || !IsAvailable())
                    {
                        break;
                    }

                    FailedRequestsCount = 0;
                    // Migration runs before new data is created so any league reset applies to the
                    // tournament about to start.
                    MigrateIfRequired(The.Progress);
                    The.Progress.CommonPopupsProgress.TournamentPopupProgress = new PopupProgress();
                    Progress.BadgeProgress = new BadgeProgress();
                    Progress.TournamentData = CreateTournamentData();
                    var localPlayer = tp.LocalPlayer;
                    localPlayer.Score = 0;
                    localPlayer.StripesHighlightWasShown = false;
                    localPlayer.IsFailedToSendScoreLastTime = false;
                    localPlayer.Rank = -1;
                    localPlayer.LocalRank = 0;

                    Logger.Info($"[Tournament] Changed tournament state to {State.ActiveNotRegistered}");
                    // Registration is not done here; it starts from SubmitScoreIncrement when the
                    // player first scores.
                    tp.State = State.ActiveNotRegistered;
                    The.ApplicationData.Save();
                    break;
                case State.ActiveNotRegistered:
                    // An unregistered player whose soft end passes goes straight to Completed,
                    // skipping grace, scoring and rewards.
                    if (GetTimeLeftToSoftEnd() < TimeSpan.Zero)
                    {
                        Logger.Info($"[Tournament] Changed tournament state to {State.Completed}");
                        tp.State = State.Completed;
                        The.ApplicationData.Save();
                    }

                    break;
                case State.ActiveAndRegistered:
                    if (GetTimeLeftToSoftEnd() < TimeSpan.Zero)
                    {
                        Logger.Info($"[Tournament] Changed tournament state to {State.GracePeriod}");
                        tp.State = State.GracePeriod;
                        The.ApplicationData.Save();
                    }
                    else
                    {
                        var currentTime = TimeServer.GetTime();
                        // Scores refresh at most every ScoresRefreshMinInterval seconds;
                        // UpdateActiveTournamentTask resets LastUpdateTime when it starts, which
                        // stops this from firing on every frame.
                        var timeBeforeUpdateNeeded = TimeSpan.FromSeconds(Config.ScoresRefreshMinInterval) - (currentTime - tp.TournamentData!.LastUpdateTime);
                        var secondsBeforeUpdateNeeded = timeBeforeUpdateNeeded.TotalSeconds;
                        if (secondsBeforeUpdateNeeded <= 0)
                        {
                            mapInternals.AddTask(UpdateActiveTournamentTask(_ => { }));
                        }

                        // A failed score submit is retried at most every 60 seconds, and the
                        // timestamp is stored before sending so the next try waits the full
                        // minute.
                        var timeBeforeSubmitFailedScoreNeeded = TimeSpan.FromSeconds(60) - (currentTime - tp.TournamentData!.LastSubmitFailedScoreTime);
                        var secondsBeforeSubmitFailedScoreNeeded = timeBeforeSubmitFailedScoreNeeded.TotalSeconds;
                        if (secondsBeforeSubmitFailedScoreNeeded <= 0 && tp.LocalPlayer.IsFailedToSendScoreLastTime)
                        {
                            tp.TournamentData.LastSubmitFailedScoreTime = currentTime;
                            TournamentApi.SubmitScoreAsync(tp, Config, tp.LocalPlayer);
                        }
                    }

                    break;
                case State.GracePeriod:
                    // Grace lasts until the hard end, when the final score fetch begins.
                    if (GetTimeLeft() < TimeSpan.Zero)
                    {
                        Logger.Info($"[Tournament] Changed tournament state to {State.UserScorePending}");
                        tp.State = State.UserScorePending;
                    }

                    break;
                case State.UserScorePending:
                    var failedToUpdateScores = false;
                    // Runs the fetch inline, so the loop does not advance until it completes.
                    yield return UpdateActiveTournamentTask(e =>
                    {
                        failedToUpdateScores = true;
                        if (e is TournamentApiException tae && tae.StatusCode == 404 && tae.ServerResponse?["error"]?.ToString() == TournamentNotExistsErrorMessage)
                            FailedRequestsCount++;
                    });
                    // Retries while the last fetch failed, the end was under 30 days ago and fewer
                    // than 3 "not found" errors occurred; otherwise it moves on with whatever
                    // scores it has.
                    if (TimeServer.GetTime() - GetTournamentEndTime() < TimeSpan.FromDays(30) && failedToUpdateScores && FailedRequestsCount < 3)
                    {
                        // Pauses via yield return 5f, then break leaves the switch so the next
                        // pass retries the fetch.
                        yield return 5f;
                        break;
                    }

                    Logger.Info($"[Tournament] Changed tournament state to {State.FinalLeaderboardPending}");
                    tp.State = State.FinalLeaderboardPending;
                    FailedRequestsCount = 0;
                    The.ApplicationData.Save();
                    break;
                case State.Completed:
                    // Completed is not persisted here; the next pass of Initial then checks
                    // availability and the past-tournament key.
                    Logger.Info($"[Tournament] Changed tournament state to {State.Initial}");
                    tp.State = State.Initial;
                    break;
                case State.FinalLeaderboardPending:
                // These states are advanced by dialogs and flow events, not by this loop.
                case State.RewardPending:
                case State.EndPending:
                    break;
                default:
                    throw new InvalidOperationException();
            }

            yield return null;
        }
    }

    /// <summary>
    /// Generates the rank's rewards for display only; the bonuses were already applied in
    /// OnTournamentDialogClose, and this method does not call Apply itself.
    /// </summary>
    public virtual IEnumerator<object> ProcessRewardPendingState(IMapInternals mapInternals, TournamentProgress tp, Action? onAfterShow = null)
    {
        var bonuses = GetRewardForRank(GetPlayerRank(Progress!), Progress!.LocalPlayer.League).GenerateBonuses(false, true).ReplaceBonusesThatShouldNotBeShown();
        // The box size comes from the stored LocalRank, while the bonuses come from a freshly
        // computed rank.
        var box = Progress.LocalPlayer.LocalRank switch
        {
            1 => RewardDialog.BoxType.Super,
            2 => RewardDialog.BoxType.Large,
            3 => RewardDialog.BoxType.Medium,
            _ => RewardDialog.BoxType.Small,
        };
        var dialog = new RandomReward(bonuses, box, null, () => mapInternals.RefreshMoneyAndResources());
        dialog.OnAfterShow += onAfterShow;
        dialog.Closed += mapInternals.OnDialogClosed;
        dialog.StartLoading();
        yield return dialog.WaitTillLoaded();
        mapInternals.OnDialogShown(dialog);
        Logger.Info($"[Tournament] Changed tournament state to {State.EndPending}");
        // The state switches to EndPending as soon as the dialog is shown, so closing the app
        // before the dialog disappears does not repeat the reward.
        tp.State = State.EndPending;
        The.ApplicationData.Save();
        yield return dialog.WaitForDisappear();
    }

    protected virtual IEnumerator<object> ProcessEndPendingState(IMapInternals mapInternals, TournamentProgress tp)
    {
        if (IsPlayerHasSeenEvent())
        {
            // The league-change dialog appears only for UI version 127 or above and only when the
            // config spans more than one league.
            if (GetUiVersion(tp) >= 127 && Config.LowestLeague != Config.HighestLeague)
            {
                var newLeague = CalcNewLeagueAndSubLeague().Item1;
                var tournamentLeaguesDialog = new TournamentLeaguesDialog(tp, newLeague);
                tournamentLeaguesDialog.Closed += mapInternals.OnDialogClosed;
                mapInternals.OnDialogShown(tournamentLeaguesDialog);
                yield return tournamentLeaguesDialog.WaitTillClosed();
            }

            // The localized text gets LocalRank as a parameter when the player placed high enough
            // for a reward.
            var dialog = new MapHelperMessage(IsEligibleForReward(tp.LocalPlayer.LocalRank)
                    ? "[16713]The tournament has ended. See you in the next one!".Localize(tp.LocalPlayer.LocalRank)
                    : "[16713]The tournament is over! See you in the next one!",
                samSkin: SamSkin.QuestionMark);
            dialog.Closed += mapInternals.OnDialogClosed;
            mapInternals.OnDialogShown(dialog);
            yield return dialog.WaitTillClosed();
        }

        Logger.Info($"[Tournament] Changed tournament state to {State.Completed}");
        // The league is recalculated before the state becomes Completed, so the past-tournament
        // record below stores the new league and sub-league.
        UpdateLeague();
        tp.State = State.Completed;
        // Looked up by the tournament data's own name and end time, which matches the key written
        // at registration when the config was unchanged.
        if (tp.PastTournaments.TryGetValue(GetTournamentKey(tp.TournamentData!), out var pastTournamentInfo))
        {
            pastTournamentInfo.Rank = tp.LocalPlayer.Rank;
            pastTournamentInfo.League = tp.LocalPlayer.League;
            pastTournamentInfo.SubLeague = tp.LocalPlayer.SubLeague;
            pastTournamentInfo.Score = tp.LocalPlayer.Score;
        }

        The.ApplicationData.Save();
        if (tp.TournamentData!.Name is { } tournamentName)
            DataTracking.FireEvent("meta", DataTrackingEventName, tournamentName, "end", 0,
                new DataTracking.StandardStats(), new DataTracking.UserStats(), new DataTracking.BalanceStats(null),
                new DataTracking.FlagStats(), new DataTracking.ABTestStats(), new DataTracking.EventStats(new Event[] { this }));
    }

    /// <summary>
    /// A champion is in the top league and ranked within the league-and-sub-league promotion count
    /// plus the league promotion count.
    /// </summary>
    public virtual bool IsChampionRank(int league, int rank)
    {
        var config = Config;
        var maxLeague = Math.Max(config.HighestLeague, config.LowestLeague);
        var championRankCount = config.LeagueAndSubLeaguePromotionRankCount + config.LeaguePromotionRankCount;
        return rank <= championRankCount && league == maxLeague;
    }

    public virtual bool IsMaxLeague(int league)
    {
        var config = Config;
        var maxLeague = Math.Max(config.HighestLeague, config.LowestLeague);
        return league == maxLeague;
    }

    /// <summary>
    /// Advances the post-tournament flow when the leaderboard dialog closes; states without a
    /// transition are ignored and unexpected ones throw.
    /// </summary>
    public virtual void OnTournamentDialogClose(TournamentProgress tournamentProgress, IMapInternals mapInternals, bool showPopupsAfterClose = false)
    {
        var tp = tournamentProgress;
        switch (tp.State)
        {
            case State.FinalLeaderboardPending:
            {
                // Ineligible players skip the reward step and go straight to the end message.
                if (!IsEligibleForReward(tp.LocalPlayer.LocalRank))
                {
                    Logger.Info($"[Tournament] Changed tournament state to {State.EndPending}");
                    tp.State = State.EndPending;
                }
                else
                {
                    var bonuses = GetRewardForRank(GetPlayerRank(tp), tp.LocalPlayer.League).GenerateBonuses(false, true).ReplaceBonusesThatShouldNotBeShown();
                    // Bonuses are applied here, before RewardPending is stored, so the reward
                    // dialog shown later only presents them.
                    bonuses.Apply(null);
                    DataTracking.FireEventCollectChestBonus(bonuses, DataTrackingEventName, null, "", 0, false, 0, 0, this);
                    Logger.Info($"[Tournament] Changed tournament state to {State.RewardPending}");
                    tp.State = State.RewardPending;
                }

                The.ApplicationData.Save();
                break;
            }
            case State.GracePeriod:
                // Closing the dialog during grace queues the calculating-scores alert for when
                // dialogs are allowed.
                mapInternals.AddTask(ShowDialogTask(mapInternals, () => new AlertDialog("[16712]Calculating scores", Layer.Alert)));
                break;
            case State.Initial:
            case State.ActiveNotRegistered:
            case State.ActiveAndRegistered:
                break;
            default:
                ThrowInvalidState(tp.State, "Closing Tournament Dialog");
                break;
        }
    }

    /// <summary>
    /// Works on dense ranks, so lastPlace is the number of distinct scores. Example with champion
    /// 3, promotion 2, demotion 5, lastPlace 30 and SubLeaguePromotionAndDemotionRankCount 3:
    /// places 1-3 go up a league and sub-league, 4-5 up a league only, 26-30 down both, 6-8 up a
    /// sub-league and 23-25 down a sub-league, all clamped afterwards.
    /// </summary>
    public virtual (int NewLeague, int NewSubLeague) CalcNewLeagueAndSubLeague(int rank, int league, int subLeague)
    {
        var place = rank;
        var lastPlace = GetRankCount();

        var championRankCount = Config.LeagueAndSubLeaguePromotionRankCount;
        var promotionRankCount = Config.LeaguePromotionRankCount;
        var demotionRankCount = Config.LeagueAndSubLeagueDemotionRankCount;

        var minLeague = Math.Min(Config.HighestLeague, Config.LowestLeague);
        var maxLeague = Math.Max(Config.HighestLeague, Config.LowestLeague);

        if (place <= championRankCount)
        {
            // The league is raised before CalculateSubLeague so that the grinder check and the
            // reset from the grinder sub-league use the new league.
            league += 1;
            CalculateSubLeague(league, ref subLeague, change: 1);
        }
        else if (place <= championRankCount + promotionRankCount)
        {
            league += 1;
            CalculateSubLeague(league, ref subLeague, change: 0);
        }
        else if (place > lastPlace - demotionRankCount)
        {
            league -= 1;
            CalculateSubLeague(league, ref subLeague, change: -1);
        }
        else
        {
            // Places outside every promotion and demotion band; half of these, at most, can move
            // sub-league in each direction.
            var defaultPlaceCount = lastPlace - (championRankCount + promotionRankCount + demotionRankCount);
            var promotionDemotionSubLeagueRankCount = Math.Min(Config.SubLeaguePromotionAndDemotionRankCount, defaultPlaceCount / 2);

            // Players already in the top league do not gain sub-league from this middle band.
            if (place <= championRankCount + promotionRankCount + promotionDemotionSubLeagueRankCount && league != maxLeague)
            {
                CalculateSubLeague(league, ref subLeague, change: 1);
            }

            if (place > lastPlace - demotionRankCount - promotionDemotionSubLeagueRankCount)
            {
                CalculateSubLeague(league, ref subLeague, change: -1);
            }
        }

        // Results are clamped to the config's league range and to sub-league 1..league, with the
        // grinder sub-league left unclamped; for example league 5 sub 6 becomes sub 5.
        league = Mathf.Clamp(league, minLeague, maxLeague);
        if (subLeague != GrinderSubLeague)
            subLeague = Mathf.Clamp(subLeague, 1, league);
        return (league, subLeague);
    }

    private void CalculateSubLeague(int league, ref int subLeague, int change)
    {
        // A qualifying grinder in a league above 3, with the feature flag on, is placed in the
        // grinder sub-league whatever the change.
        if (LocalPlayerIsGrinder() && The.Config.TournamentSubLeague101 && league > 3)
        {
            subLeague = GrinderSubLeague;
            return;
        }

        // Leaving the grinder sub-league lands on the sub-league equal to the league; otherwise
        // the change is added, with clamping done by the caller.
        subLeague = subLeague == GrinderSubLeague ? league : subLeague + change;
    }

    /// <summary>
    /// Uses the local player's stored league and the rank computed from the current leaderboard.
    /// </summary>
    protected virtual (int NewLeague, int NewSubLeague) CalcNewLeagueAndSubLeague()
    {
        var tp = GetTournamentProgress();
        var league = tp.LocalPlayer.League;
        var subLeague = tp.LocalPlayer.SubLeague;
        var rank = GetPlayerRank(tp);
        return CalcNewLeagueAndSubLeague(rank, league, subLeague);
    }

    protected virtual void UpdateLeague()
    {
        var tp = GetTournamentProgress();
        var player = tp.LocalPlayer;
        var league = player.League;
        var subLeague = player.SubLeague;
        (player.League, player.SubLeague) = CalcNewLeagueAndSubLeague();

        if (tp.TournamentData!.Name is { } tournamentName)
        {
            if (player.League != league)
            {
                // A league change and a sub-league change each fire their own event, carrying the
                // new value.
                var leagueEvent = player.League > league ? "promotion" : "demotion";
                DataTracking.FireEvent("meta", DataTrackingEventName, tournamentName, leagueEvent, player.League,
                    new DataTracking.StandardStats(), new DataTracking.UserStats(), new DataTracking.BalanceStats(null),
                    new DataTracking.FlagStats(), new DataTracking.ABTestStats(), new DataTracking.EventStats(new Event[] { this }));
            }

            if (player.SubLeague != subLeague)
            {
                var subLeagueEvent = player.SubLeague > subLeague ? "promotion_sub" : "demotion_sub";
                DataTracking.FireEvent("meta", DataTrackingEventName, tournamentName, subLeagueEvent, player.SubLeague,
                    new DataTracking.StandardStats(), new DataTracking.UserStats(), new DataTracking.BalanceStats(null),
                    new DataTracking.FlagStats(), new DataTracking.ABTestStats(), new DataTracking.EventStats(new Event[] { this }));
            }
        }
    }

    /// <summary>
    /// Fetches scores and publishes a done-checker; the finally block sets done even when the
    /// coroutine is disposed early, so waiting dialogs stop loading.
    /// </summary>
    public virtual IEnumerator<object> UpdateActiveTournamentTask(Action<Exception> onFail, TaskResult<Func<bool>>? isDoneLoadingFuncTaskResult = null)
    {
        bool done = false;
        try
        {
            if (isDoneLoadingFuncTaskResult != null)
            {
                isDoneLoadingFuncTaskResult.Value = () => done;
            }

            var tournamentProgress = GetTournamentProgress();
            Logger.Info("Updating Tournament Scores");
            // Set before the request so the refresh throttles in UpdateModelTask and
            // BadgeWidgetClickTask count from the start of this attempt, whether it succeeds or
            // fails.
            tournamentProgress.TournamentData!.LastUpdateTime = TimeServer.GetTime();

            // Send request to update players on your leaderboard
            if (Config.AllowLeaderboardOverflow || EnumerateAllPlayers(tournamentProgress).Count() < Config.LocalLeaderboardSize)
            {
                // Fill data request
                yield return FillAndUpdateScoresTask(tournamentProgress, onFail);
            }
            else
            {
                yield return UpdateScoresTask(tournamentProgress, onFail);
            }

            // One extra frame before finally runs and marks loading done.
            yield return null;
        }
        finally
        {
            done = true;
        }
    }

    protected virtual IEnumerator<object> FillAndUpdateScoresTask(TournamentProgress tournamentProgress, Action<Exception> onFail)
    {
        // The result callback can arrive off the main thread, so all progress changes run through
        // InvokeOnMainThread.
        yield return TournamentApi.GetAllTournamentScoresAsync(tournamentProgress, Config, (progress, serverPlayers) =>
        {
            Application.InvokeOnMainThread(() =>
            {
                var playersOnLeaderboard = progress.TournamentData!.Players;
                var playersToAddToLocalLeaderboard = new List<Player>();
                foreach (var serverPlayer in serverPlayers)
                {
                    // Existing entries and the local player are updated first; ids not yet on the
                    // leaderboard are ignored by MergePlayer.
                    MergePlayer(progress, serverPlayer);
                }

                var lp = progress.LocalPlayer;
                // Candidates exclude the local player and known ids, must share the local
                // environment unless it is 'Q', and include cheaters only when the local player is
                // one.
                var newPlayers = serverPlayers.Where(p =>
                        p.Id != lp.Id &&
                        (lp.Environment == 'Q' || lp.Environment == p.Environment) &&
                        (lp.IsCheater || !p.IsCheater) &&
                        !playersOnLeaderboard.Exists(i => i.Id == p.Id))
                    .ToList();

                // Limit leaderboard size
                if (Config.AllowLeaderboardOverflow)
                {
                    playersToAddToLocalLeaderboard.AddRange(newPlayers);
                }
                else
                {
                    // Fills up to LocalLeaderboardSize minus one slot for the local player,
                    // picking at random. With size 30 and 10 opponents already listed, up to 19
                    // are added.
                    for (int i = 0; i < Config.LocalLeaderboardSize - 1 - playersOnLeaderboard.Count; i++)
                    {
                        if (!newPlayers.Any())
                            break;
                        var player = newPlayers.Random();
                        newPlayers.Remove(player);
                        playersToAddToLocalLeaderboard.Add(player);
                    }
                }

                progress.TournamentData.Players.AddRange(playersToAddToLocalLeaderboard);
                // Any entry flagged as a cheater is removed after adding, including existing
                // entries whose merged data carries the flag.
                progress.TournamentData.Players.RemoveAll(p => p.IsCheater);
                // Recomputes the local player's rank against the updated list.
                UpdatePlayerScore(progress);
                The.ApplicationData.Save();
            });
        }, onFail);
        ReplaceDuplicatingNames();
    }

    protected virtual IEnumerator<object> UpdateScoresTask(TournamentProgress tournamentProgress, Action<Exception> onFail)
    {
        // Only the local player and non-fake opponents are requested by id, so fake cheat players
        // keep their local scores.
        yield return TournamentApi.GetFilteredScoresAsync(tournamentProgress, Config,
            EnumerateAllPlayers(tournamentProgress).Where(i => i is LocalPlayer or Player { IsFake: false }).Select(i => i.Id), (progress, newPlayers) =>
            {
                Application.InvokeOnMainThread(() =>
                {
                    foreach (var serverPlayer in newPlayers)
                    {
                        MergePlayer(progress, serverPlayer);
                    }

                    UpdatePlayerScore(progress);
                    The.ApplicationData.Save();
                });
            }, onFail);
        ReplaceDuplicatingNames();
    }

    /// <summary>
    /// Keeps the first word of each generated, localized name unique on the leaderboard; names that
    /// are not generated are skipped and not recorded.
    /// </summary>
    private void ReplaceDuplicatingNames()
    {
        var players = Progress!.TournamentData!.Players;
        var names = new HashSet<string>();
        foreach (var p in players)
        {
            var name = p.Name;
            var lName = Fixtures.DecodeAndLocalizeName(name).Split(' ')[0];
            if (p.IsNameGenerated && !names.Add(lName))
            {
                var tries = 0;
                var oldName = name;
                // Draws new name indices up to 100 times until the first word is unused.
                while (tries < 100 && names.Contains(lName))
                {
                    tries++;
                    (var rnd1, var rnd2) = Fixtures.MakeEncodedNameIndices(Mathf.RandomGenerator);
                    lName = Fixtures.LocalizeGeneratedName(rnd1, rnd2)!.Split(' ')[0];
                }

                // When a free word was found, the player is flagged IsNameOverriden and the word
                // is reserved; after 100 failed draws the entry is left unchanged.
                if (tries != 100)
                {
                    p.Name = oldName;
                    p.IsNameOverriden = true;
                    names.Add(lName);
                }
            }
        }
    }

    protected virtual void MergePlayer(TournamentProgress progress, Player newPlayer)
    {
        LocalPlayer? lp = progress.LocalPlayer;
        IPlayer? player;
        // The local player is matched by id first, then the opponent list; an unknown id leaves
        // player null and the server data is dropped.
        if (newPlayer.Id == lp.Id)
        {
            player = lp;
        }
        else
        {
            player = progress.TournamentData!.Players.Find(i => i.Id == newPlayer.Id);
        }

        player?.AssignServerPlayer(newPlayer);
    }

    // Init

    protected virtual DateTime GetTournamentEndTime()
    {
        // Before a tournament starts the configured end is used; afterwards the end stored at
        // creation is kept, even if Config changes.
        if (Progress == null || Progress.State == State.Initial)
        {
            return Config.UnlockRange.End;
        }

        return Progress.TournamentData!.UnlockRange.End;
    }

    public virtual bool IsAvailable()
    {
        if (!IsEnabled() || Progress is null)
        {
            return false;
        }

        var now = TimeServer.GetTime();
        // The start window ends one grace period early so no new tournament begins during grace.
        // With End 20:00 and grace 3600 seconds, starts are allowed until 19:00 inclusive.
        var unlockRange = new UnlockRange
        {
            Begin = Config.UnlockRange.Begin,
            End = Config.UnlockRange.End - TimeSpan.FromSeconds(Config.GracePeriodLength)
        };
        var isEffective = unlockRange.IsEffectiveInclusive(now);
        // The player must also have completed at least MinLevelsCompleted levels in total.
        var isMinLevelsCompletedReached = The.Progress.TotalLevelsCompletedInFlow >= Config.MinLevelsCompleted;
        return isEffective && isMinLevelsCompletedReached;
    }

    public virtual TimeSpan GetTimeLeftToSoftEnd()
    {
        // Soft end is hard end minus GracePeriodLength seconds; scoring and registration stop
        // there.
        var softEndTime = GetTournamentEndTime() - TimeServer.GetTime() - TimeSpan.FromSeconds(Config.GracePeriodLength);
        return softEndTime;
    }

    public override TimeSpan GetTimeLeft()
    {
        var hardEndTime = GetTournamentEndTime() - TimeServer.GetTime();
        return hardEndTime;
    }

    public virtual string GetTimeLeftToSoftEndText()
    {
        // Whole seconds, truncated toward zero.
        return Toolbox.GetFormattedTime((long)GetTimeLeftToSoftEnd().TotalSeconds);
    }

    public virtual string GetTimeLeftText()
    {
        var seconds = (long)GetTimeLeft().TotalSeconds;
        return GetNiceFormattedTime(seconds);
    }

    protected virtual string GetNiceFormattedTime(long seconds)
    {
        // A passed end time shows as an empty string.
        if (seconds < 0)
            return "";
        if (seconds >= 60) // only minutes or more
            return Toolbox.GetFormattedTime(seconds);
        // Under a minute the formatter is called with both extra flags set.
        return Toolbox.GetFormattedTime(seconds, true, true);
    }

    /// <summary>
    /// Yields every opponent and then the local player last, so the result is never empty;
    /// TournamentData must not be null.
    /// </summary>
    public virtual IEnumerable<IPlayer> EnumerateAllPlayers(TournamentProgress progress)
    {
        foreach (var player in progress.TournamentData!.Players)
            yield return player;

        yield return progress.LocalPlayer;
    }

    public virtual void OnLevelStarted(City city, int normalLevelTier = -1, bool isSOLevel = false)
    {
        CurrentGameScreenScore = 0;

        // For the Level goal each level is worth one point, so the score starts at 1 and exit
        // confirmation applies from the first move.
        if (Progress?.TournamentData?.GoalType == TournamentGoalType.Level)
            CurrentGameScreenScore = 1;
    }

    public override bool NeedToShowExitConfirmation(City city, int level = -1,
        int subLevel = -1, int tier = -1, bool turnMade = true)
    {
        if (Progress == null)
        {
            return false;
        }
        
        // Confirmation is needed only when this level has score to lose, the tournament is in an
        // active state and the assets are present.
        var leaveAllowed = CurrentGameScreenScore > 0 && Progress != null;

        var state = Progress.State;
        var progressValid = state is State.ActiveNotRegistered or State.ActiveAndRegistered;

        return leaveAllowed && progressValid && IsAssetsAvailable();
    }

    public override string DataTrackingName => "tournament";

    public override bool ShouldBeInEventStats()
    {
        // Reported only while the stored tournament's window includes the current time.
        return Progress?.TournamentData?.UnlockRange.IsEffective(TimeServer.GetTime()) is true;
    }

    public override void PopulateEventData(Match.Analytics.StatisticsSchema.Data.EventData.Event data)
    {
        PopulateEventData(data, Progress!);
    }

    protected void PopulateEventData(Match.Analytics.StatisticsSchema.Data.EventData.Event data, TournamentProgress progress)
    {
        var tournament = new Match.Analytics.StatisticsSchema.Data.EventData.Event.Tournament();
        try
        {
            var tp = progress;
            var tournamentData = tp.TournamentData;
            if (tournamentData != null)
            {
                tournament.name = tournamentData.Name;
                tournament.start = tournamentData.UnlockRange.Begin.ToString("yyyy-MM-dd");
                tournament.end = tournamentData.UnlockRange.End.ToString("yyyy-MM-dd");
                var tableName = tournamentData!.TableName;
                // Table names are parsed from the end: with N parts, parts N-6, N-5 and N-4 are
                // league, sub-league and group. For "T_3_2_17_a_b_c", N is 7 and the ids are 3, 2
                // and 17.
                if (!tableName.IsNullOrWhiteSpace() && tableName.Contains('_'))
                {
                    var split = tableName.Split('_');
                    var count = split.Length;
                    tournament.league_id = int.Parse(split[count - 6]);
                    tournament.sub_league_id = int.Parse(split[count - 5]);
                    tournament.group_id = int.Parse(split[count - 4]);
                }

                tournament.group_size = tournamentData.Players.Count;
                tournament.score = tp.LocalPlayer.Score;
                tournament.rank = GetPlayerRank(tp);
            }

            // On a parse failure the catch raises a QA alert and data.tournament is not assigned.
            data.tournament = tournament;
        }
        catch (Exception e)
        {
            Toolbox.QAAlert(e);
        }
    }

    // Helpers
    public virtual bool IsEligibleForReward(int rank, int league = 0)
    {
        // Ranks 1-3 always qualify; beyond that up to ConsolationPrizeRankCount more do. With 7
        // consolation places, ranks 1-10 qualify.
        return rank <= 3 || rank - 3 <= Config.ConsolationPrizeRankCount;
    }

    /// <summary>
    /// Dense ranking that sorts the given list in place, highest score first. Scores 100, 100, 80
    /// give ranks 1, 1, 2. Throws when no entry matches compare.
    /// </summary>
    public int GetRank<T>(List<T> players, Func<T, bool> compare, Func<T, long> getScore)
    {
        players.Sort((a, b) => getScore(b).CompareTo(getScore(a)));
        var rank = 1;

        for (var i = 0; i < players.Count; i++)
        {
            var p = players[i];
            if (compare(p))
                return rank;
            // Rank grows only where the next score differs, so tied players share a rank.
            if (i < players.Count - 1 && getScore(p) != getScore(players[i + 1]))
                rank++;
        }

        throw new InvalidOperationException();
    }

    public virtual int GetPlayerRank(TournamentProgress progress)
    {
        var players = EnumerateAllPlayers(progress).ToList();
        return GetRank(players, p => p is LocalPlayer, player => player.Score);
    }

    /// <summary>
    /// Counts distinct scores, which equals the dense rank of the last player; the local player
    /// guarantees a result of at least 1.
    /// </summary>
    public virtual int GetRankCount()
    {
        var players = EnumerateAllPlayers(Progress!).ToList();

        players.Sort((a, b) => b.Score.CompareTo(a.Score));
        var rank = 1;

        for (var i = 0; i < players.Count; i++)
        {
            var p = players[i];
            if (i < players.Count - 1 && p.Score != players[i + 1].Score)
                rank++;
        }

        return rank;
    }

    protected virtual TournamentRewardConfig GetLeagueRewardConfig(int league)
    {
        // Leagues without their own entry use the default rewards.
        return Config.RewardsPerLeague.TryGetValue(league, out var tournamentRewardConfig)
            ? tournamentRewardConfig
            : Config.DefaultRewards;
    }

    public virtual List<ChestBonusConfig> GetRewardForRank(int rank, int league)
    {
        List<ChestBonusConfig>? reward = null;
        var rewardConfig = GetLeagueRewardConfig(league);
        switch (rank)
        {
            case 1:
                // Each place falls back to the default config's reward when the league config
                // lacks it.
                reward = rewardConfig?.FirstPlaceReward ?? Config?.DefaultRewards?.FirstPlaceReward;
                break;
            case 2:
                reward = rewardConfig?.SecondPlaceReward ?? Config?.DefaultRewards?.SecondPlaceReward;
                break;
            case 3:
                reward = rewardConfig?.ThirdPlaceReward ?? Config?.DefaultRewards?.ThirdPlaceReward;
                break;
            default:
                if (IsEligibleForReward(rank))
                {
                    reward = rewardConfig?.ConsolationReward ?? Config?.DefaultRewards?.ConsolationReward;
                }
                break;
        }

        // Ranks beyond eligibility, or missing config, yield an empty list instead of null.
        return reward ?? [];
    }

    public void UpdateGrindBalance(bool grindLevel)
    {
        // Every tracked level raises LevelsCompleted, and grind levels also raise
        // MasterTierLevelsCompleted; the ratio decides grinder status.
        if (GetTournamentProgress()?.TournamentData is not null)
        {
            if (grindLevel)
                Progress!.TournamentData!.MasterTierLevelsCompleted++;
            Progress!.TournamentData!.LevelsCompleted++;
        }
    }

    public virtual void SubmitScoreIncrement(long scoreIncrement)
    {
        // A zero increment does nothing, which also covers resetting a score that is already zero.
        if (scoreIncrement == 0)
            return;
        var tp = GetTournamentProgress();
        var lp = tp.LocalPlayer;

        switch (tp.State)
        {
            case State.ActiveNotRegistered:
                // Increments after the soft end are dropped for unregistered players.
                if (GetTimeLeftToSoftEnd() <= TimeSpan.Zero)
                    break;
                UpdatePlayerScore(tp, scoreIncrement);
                // The first scored increment starts registration; the local score is kept and
                // submitted once registration succeeds.
                TryAddRegisterInTournamentTask(tp);
                break;
            case State.ActiveAndRegistered:
                // Marshalled to the main thread because callers may be off it; the score is saved
                // before the async submit.
                Application.InvokeOnMainThread(() =>
                {
                    UpdatePlayerScore(tp, scoreIncrement);
                    The.ApplicationData.Save();
                    TournamentApi.SubmitScoreAsync(tp, Config, lp);
                });
                break;
        }
    }

    protected virtual void UpdatePlayerScore(TournamentProgress progress, long scoreIncrement = 0)
    {
        var localPlayer = progress.LocalPlayer;
        localPlayer.Score += scoreIncrement;
        if (localPlayer.Score >= TournamentUnfairScoreAmount)
        {
            // The cheater flag is only ever set here, never cleared.
            localPlayer.IsCheater = true;
        }

        // LocalRank is refreshed on every change, including the zero increment used after server
        // merges.
        localPlayer.LocalRank = GetPlayerRank(progress);
    }

    private void RegisterInTournamentCallback(TournamentProgress progress, RegisterInTournamentResult result)
    {
        Application.InvokeOnMainThread(() => { RegisterInTournament(progress, result); });
    }

    protected virtual void TryAddRegisterInTournamentTask(TournamentProgress tp)
    {
        if (GetTimeLeftToSoftEnd() > TimeSpan.Zero)
        {
            // The tag check keeps repeated increments from queueing a second registration while
            // one is pending.
            if (!The.World.Tasks.AnyTagged(TournamentRegistrationTaskTag))
            {
                var task = TournamentApi.RegisterInTournament(tp, Config, RegisterInTournamentCallback, () => { });
                The.World.Tasks.Add(task, TournamentRegistrationTaskTag);
            }
        }
    }

    protected virtual void RegisterInTournament(TournamentProgress progress,
        RegisterInTournamentResult registartionResult)
    {
        // The registration result may arrive after the soft end, so it is checked again before
        // switching state.
        if (GetTimeLeftToSoftEnd() <= TimeSpan.Zero)
        {
            // Prevent the registration if we cross the registration time limit.
            return;
        }
        
        progress.TournamentData!.TableName = registartionResult.TableName;
        Logger.Info($"[Tournament] Changed tournament state to {State.ActiveAndRegistered}");
        progress.State = State.ActiveAndRegistered;
        // The key is recorded with Add, so it must be absent; the Initial state skips recorded
        // keys, which keeps one registration per tournament.
        progress.PastTournaments.Add(GetTournamentKey(Config),
            new PastTournamentProgress
            {
                TableName = registartionResult.TableName,
                Name = Config.Name,
                UnlockRange = Config.UnlockRange,
                GoalType = Config.GoalType
            });
        The.ApplicationData.Save();
        DataTracking.FireEvent("meta", DataTrackingEventName, progress.TournamentData.Name!, "start", 0,
            new DataTracking.StandardStats(), new DataTracking.UserStats(), new DataTracking.BalanceStats(null),
            new DataTracking.FlagStats(), new DataTracking.ABTestStats(), new DataTracking.EventStats(Array.Empty<Event>()));
        // Sends the score gathered while unregistered.
        TournamentApi.SubmitScoreAsync(progress, Config, progress.LocalPlayer);
    }

    /// <summary>
    /// Both overloads build name_end keys and must stay in the same format so lookups by config and
    /// by tournament data match.
    /// </summary>
    public virtual string GetTournamentKey(IConfig config) => $"{config.Name}_{config.UnlockRange.End}";
    public virtual string GetTournamentKey(TournamentData td) => $"{td.Name}_{td.UnlockRange.End}";

    public virtual TournamentProgress GetTournamentProgress()
    {
        var progress = Progress;
        // Callers in the model and dialog code treat missing progress as a programming error.
        if (progress == null)
            throw new InvalidOperationException("The.Progress.TournamentProgress shouldnt be null at that point.");
        return progress;
    }

    protected virtual void ThrowInvalidState(State state, string action)
    {
        throw new InvalidOperationException($"Tournament performed an action: '{action}' in invalid state '{state}'");
    }

    /// <summary>
    /// Each goal type maps to its icon asset path; an unknown type throws.
    /// </summary>
    public virtual string GetImagePathForGoalType(TournamentGoalType goalType) => goalType switch
    {
        TournamentGoalType.LineBomb => "Shell/Events/Tournament/Assets/Line",
        TournamentGoalType.AreaBomb => "Shell/Events/Tournament/Assets/AreaBomb",
        TournamentGoalType.Lightning => "Shell/Board/Bonuses/Lightning",
        TournamentGoalType.Combination => "Shell/Board/Bonuses/EnergyTokens",
        TournamentGoalType.Level => "Shell/Board/Tournament/Assets/Level",
        _ => throw new Exception($"[Tournament] Unknown TournamentGoalType {goalType}"),
    };

    protected virtual IEnumerator<object> ShowDialogTask(IMapInternals mapInternals, Func<Dialog> dialogFunc)
    {
        // Polls every frame until CanShowDialogs allows it, then builds the dialog lazily.
        while (!CanShowDialogs(mapInternals))
            yield return null;
        mapInternals.OnDialogShown(dialogFunc());
    }

    public virtual int GetUiVersion(TournamentProgress tp)
    {
        // Null progress gives 126, no pending migrations give 127, otherwise one below the lowest
        // pending version; for example pending {127} gives 126.
        var version = (tp is null) ? 126
            : (tp.MigrationVersions.Count == 0) ? 127 : (tp.MigrationVersions.Min() - 1);
        return version;
    }

    /// <summary>
    /// A pending 127 migration resets the player to league 1, sub-league 1; the list is then
    /// cleared, which makes GetUiVersion report 127 afterwards.
    /// </summary>
    protected internal virtual void MigrateIfRequired(GameProgress gameProgress)
    {
        var tournamentProgress = gameProgress.TournamentProgress;
        foreach (var migrationCase in tournamentProgress!.MigrationVersions)
        {
            if (migrationCase == 127)
            {
                tournamentProgress.LocalPlayer.League = 1;
                tournamentProgress.LocalPlayer.SubLeague = 1;
            }
        }

        gameProgress.TournamentProgress.MigrationVersions.Clear();
    }

    protected internal virtual string GetLocalizedLeagueName(int league, string @case = "") =>
        Toolbox.LocalizeEx(@case, GetBaseLeagueName(league));

    /// <summary>
    /// Only leagues 1-5 have names; any other value throws.
    /// </summary>
    protected internal virtual string GetBaseLeagueName(int league)
    {
        var leagueName = league switch
        {
            1 => "[18408] Bronze",
            2 => "[18409] Silver",
            3 => "[18410] Gold",
            4 => "[18411] Platinum",
            5 => "[18412] Diamond",
            _ => throw new InvalidOperationException($"invalid league {league}")
        };
        return leagueName;
    }

    private bool LocalPlayerIsGrinder()
    {
        // No data or no completed levels means not a grinder, which also avoids dividing by zero.
        if (Progress?.TournamentData == null || Progress.TournamentData.LevelsCompleted == 0)
            return false;

        var tournamentData = Progress.TournamentData;
        // Grinder when the master-tier share is at least the configured percentage and enough
        // levels are done. With 40 of 50 levels, 80% passes a 75% threshold if the minimum is 50
        // or fewer.
        return (float)tournamentData.MasterTierLevelsCompleted /
               (float)tournamentData.LevelsCompleted * 100f
               >= The.Config.TournamentSubLeague101Percentage
               && !(Progress.TournamentData.LevelsCompleted < The.Config.TournamentSubLeague101MinLevels);
    }

    protected override void FillDebugOverlay(Action<string> writeLine)
    {
        writeLine("Config: " + Config.Name);
        if (Progress != null)
        {
            var tp = Progress;
            var td = tp.TournamentData;
            if (td != null)
            {
                writeLine("Table: " + tp.TournamentData.TableName);
                writeLine($"Is grinder: {LocalPlayerIsGrinder()}");
                // Same percentage as LocalPlayerIsGrinder, shown as 0 when no levels are
                // completed.
                writeLine($"Grind balance: {(td.LevelsCompleted > 0 ? (float)td.MasterTierLevelsCompleted / (float)td.LevelsCompleted * 100f : 0f)}%");
                writeLine($"Master tier levels completed: {td.MasterTierLevelsCompleted}");
                writeLine($"Levels completed: {td.LevelsCompleted}");
            }

            writeLine("Player: " + tp.LocalPlayer.LocalizedName);
            writeLine($"League: {tp.LocalPlayer.League}");
            writeLine($"Highest league: {Config.HighestLeague}");
            writeLine($"Lowest league: {Config.LowestLeague}");
            writeLine($"Subleague: {tp.LocalPlayer.SubLeague}");
            writeLine($"Score: {tp.LocalPlayer.Score}");
            writeLine($"Failed to send score: {tp.LocalPlayer.IsFailedToSendScoreLastTime}");
            writeLine("RaveID: " + tp.LocalPlayer.RaveId);
            writeLine($"Environment: {tp.LocalPlayer.Environment}");
            writeLine($"Server rank: {tp.LocalPlayer.Rank}");
            writeLine($"Cheater: {tp.LocalPlayer.IsCheater}");
            writeLine("TimeServer: " + TimeServer.GetTime() + " (UTC)\n" + TimeServer.GetStatus());
            if (td != null)
            {
                writeLine($"Last Sync Time: {tp.TournamentData.LastUpdateTime}");
                writeLine($"Goal type: {tp.TournamentData.GoalType}");
            }

            writeLine($"Time to end: {GetTimeLeft()}");
            writeLine($"Time to soft end: {GetTimeLeftToSoftEnd()}");
            writeLine($"KillSwitch: {Config.KillSwitch}");
            writeLine($"State: {tp.State}");
        }
    }

    public virtual Widget GetClaimRewardsIcon(Rewards rewards)
    {
        var badge = Lime.Node.Load<Widget>("Shell/Events/Tournament/ClaimRewardsBadge");
        var loseSpeed = Progress!.TournamentData!.GoalType;
        badge.Visible = true;
        // The animation is named after the goal type, and the score is inserted into the localized
        // counter text.
        badge["LikeCounter"].RunAnimation(loseSpeed.ToString());
        badge["LikeCounter"].Text = badge["LikeCounter"].Text.Localize(rewards.TournamentScore);
        return badge;
    }

    public virtual bool ShouldShowIcon(Rewards rewards, City city)
    {
        // Shown only for a positive score while end-level scores are being displayed.
        return rewards.TournamentScore > 0 && ShouldDisplayEndLevelScore;
    }

    public virtual GameScreen.GameScreenIcon GetGameScreenEventIcon(Action onClick)
    {
        return new TournamentGameScreenIcon(this, onClick);
    }

    public bool ShouldGameScreenBeAbleToHighlightStripes()
    {
        if (IsActive() && Progress != null && Progress.LocalPlayer != null && Progress.TournamentData != null)
        {
            // For LineBomb goals the highlight is allowed while it has not been shown yet, or
            // while the player owns stripes power-ups.
            if ((!Progress.LocalPlayer.StripesHighlightWasShown || PowerUps.GetCount(PowerUpType.Stripes, null) > 0)
                && Progress.TournamentData.GoalType == TournamentGoalType.LineBomb)
            {
                return ShouldTakeScoresIntoAccount;
            }
        }

        return false;
    }

    public void SetGameScreenStripesHighlightShown(bool shown = true)
    {
        // Ignored whenever highlighting is not currently allowed.
        if (ShouldGameScreenBeAbleToHighlightStripes())
            Progress!.LocalPlayer.StripesHighlightWasShown = shown;
    }

    public class TournamentGameScreenIcon : GameScreen.GameScreenEventIcon<Tournament>
    {
        public TournamentGameScreenIcon(Tournament @event, Action onClick) : base(@event, onClick)
        {
        }

        protected override void InitializeInternal(GameScreen.GameScreenPayload levelPayload, Widget root)
        {
            // Plays animations named after the goal type, then shows a zero count.
            root["Goals"].RunAnimation("BloggerTournament");
            root.RunAnimation("Shown");
            var lootSpeedType = @event.Progress!.TournamentData!.GoalType;
            root["BloggerTournament"].RunAnimation(lootSpeedType.ToString());
            Update(0);
        }

        public override void Update(int count)
        {
            Root!["LikeCounter"].Text = count.ToString();
        }

        public override bool ShouldBeShown(GameScreen.GameScreenPayload levelPayload)
        {
            // Shown only while scores count and SoIndex is -1.
            return @event.ShouldTakeScoresIntoAccount && levelPayload.SoIndex == -1;
        }
        
        protected override void ShowSplashAnimation()
        {
            var lootSpeedType = @event.Progress!.TournamentData!.GoalType;
            var splash = Root![lootSpeedType.ToString()];
            // The splash starts only when it is not already playing, so rapid score updates do not
            // restart it.
            if (!splash.DefaultAnimation.IsRunning)
                splash.RunAnimation("Start");
        }
    }

    public abstract class TournamentCityFlowEvent<T> : MapFlowEvent<T> where T : IMapInternals
    {
        protected readonly Tournament tournament;

        public TournamentCityFlowEvent()
        {
            // Captures the event manager's current tournament when the flow event is constructed.
            tournament = The.EventManager.ActualTournament;
        }
    }

    public class ShowTournamentLeaderBoardFirstTime<T> : TournamentCityFlowEvent<T> where T : IMapInternals
    {
        public override IEnumerator<object> PlayEventTask(T map)
        {
            yield return tournament.ShowLeaderboardFirstTimeTask(map);
        }

        public override bool ShouldShow(T map)
        {
            return !TutorialType.TournamentTable.IsShown() 
                   && tournament.Progress!.State == State.ActiveAndRegistered
                   && !tournament.Progress.TournamentData!.WasLeaderboardShown
                   && tournament.IsAssetsAvailable();
        }

        public override bool CanShow(T map)
        {
            var session = tournament.GetTimeSinceTaskStarted();
            // Applies the same 200 ms settling rule as CanShowDialogs, on top of the base checks
            // and promo suppression.
            return base.CanShow(map) && (session > TimeSpan.FromMilliseconds(200) || session < TimeSpan.Zero) && !map.SuppressPromoDialog;
        }
    }
    
    public class ShowFinalTournamentLeaderBoard<T> : TournamentCityFlowEvent<T> where T : IMapInternals
    {
        public override IEnumerator<object> PlayEventTask(T map)
        {
            // Rechecked because the state may have left FinalLeaderboardPending between scheduling
            // and playing.
            if (!ShouldShow(map))
                yield break;
            yield return tournament.ShowTournamentDialogTask(map, tournament);
        }

        public override bool ShouldShow(T map)
        {
            return tournament is not null && tournament.IsAssetsAvailable() && tournament.Progress!.State == State.FinalLeaderboardPending;
        }
    }
    
    public class ShowTournamentRewards<T> : TournamentCityFlowEvent<T> where T : IMapInternals
    {
        /// <summary>
        /// Not one-shot, so reward and end events can fire again in later tournaments.
        /// </summary>
        public override bool ShowOnce => false;

        public override IEnumerator<object> PlayEventTask(T map)
        {
            yield return tournament.ProcessRewardPendingState(map, tournament.Progress!);
        }

        public override bool ShouldShow(T map)
        {
            return tournament is not null && tournament.Progress!.State == State.RewardPending && tournament.IsAssetsAvailable();
        }
    }
    
    public class TournamentEnded<T> : TournamentCityFlowEvent<T> where T : IMapInternals
    {
        public override bool ShowOnce => false;
        public override IEnumerator<object> PlayEventTask(T map)
        {
            yield return tournament.ProcessEndPendingState(map, tournament.Progress!);
        }

        public override bool ShouldShow(T map)
        {
            return tournament is not null && tournament.Progress!.State == State.EndPending && tournament.IsAssetsAvailable();
        }
    }

    public class TournamentIntroTutorialEvent : TournamentCityFlowEvent<Map>
    {
        /// <summary>
        /// Becomes true only after the tutorial runs to completion; an early exit for a missing
        /// badge leaves it repeatable.
        /// </summary>
        private bool showOnce;
        public override bool ShowOnce => showOnce;

        public override IEnumerator<object> PlayEventTask(Map map)
        {
            var badge = map.BadgeManager.Badges.OfType<TournamentBadge>().FirstOrDefault(b => b.@event == tournament);
            if (badge is null)
                yield break;
            // Marked seen before the tutorial so ShouldShow fails on later checks even if the
            // tutorial is interrupted.
            tournament.Progress!.TournamentData!.SeenPromoOnCityMap = true;
            badge.CanBeShown = true;
            // Input is locked while the map crossfades, shows the badge and scrolls to it.
            using (new LockingFrame(map.Root, "PlayEventTask", 135))
            {
                yield return Map.AwaitForCrossfadeClosureTask();
                map.BadgeManager.TryShowBadge(badge, false);
                yield return null;
                yield return badge.Root;
                yield return map.BadgeManager.ScrollToTask(badge);
                map.BadgeManager.LockOnBadge(badge);
            }

            var tt = new TutorialInfo
            {
                Text = "[29052]It's tournament time! Complete levels to score points to get awesome rewards!",
                Accent = TutorialAccent.Badge,
                DimMode = TutorialBackgroundDim.ExtraDark,
                Highlight = TutorialHighlight.FingerTap,
                UpdateHighlightEveryFrame = true,
                CalcTargetPoints = () => new[] { badge.Root["BtnEvent"].CalcPositionInSpaceOf(Match.The.World) },
                CloseMode = TutorialCloseMode.TapAnywhere,
                ForceInputSource = map.Root,
                AccentAreaHitCallback = scene =>
                {
                    var tdiagram = new TournamentDiagram();
                    tdiagram.Closed += ((IMapInternals)map).OnDialogClosed;
                    ((IMapInternals)map).OnDialogShown(tdiagram);
                    scene.Close(false);
                }
            };
            var tutorial = map.ShowTutorialScene(tt);
            // Records the popup time when the tutorial appears.
            The.Progress.CommonPopupsProgress.TournamentPopupProgress.LastTimeShown = TimeServer.GetTime();
            yield return tutorial.Dialog.WaitTillClosed();
            yield return tutorial.WaitForDisappear();
            // Releases the lock on the badge once the tutorial has fully disappeared.
            map.BadgeManager.DisableLockOnBadge();
            showOnce = true;
        }

        public override bool ShouldShow(Map map)
        {
            var badge = map.BadgeManager.Badges.OfType<TournamentBadge>().FirstOrDefault(b => b.@event == tournament);
            if (badge == null)
                return false;
            // Skipped in streak and weekend-getaway cities and once the promo has been seen; only
            // for unregistered players.
            return tournament?.Progress is not null
                   && tournament.IsEnabled()
                   && !map.City.IsStreakEventCity()
                   && !map.City.IsWeekendGetawayCity()
                   && tournament.Progress.State == State.ActiveNotRegistered
                   && !tournament.Progress.TournamentData!.SeenPromoOnCityMap 
                   && tournament.IsAssetsAvailable();
        }

        public override bool CanShow(Map map)
        {
            var badge = map.BadgeManager.Badges.OfType<TournamentBadge>().FirstOrDefault(b => b.@event == tournament);
            // A badge that is hiding blocks the tutorial, as do dialog timing and promo
            // suppression.
            return badge != null && !badge.IsHiding && tournament.CanShowDialogs(map) && !map.SuppressPromoDialog;
        }
    }

    public class TournamentBadgeIntroEvent : TournamentCityFlowEvent<Map>
    {
        private bool showOnce;
        public override bool ShowOnce => showOnce;

        public override IEnumerator<object> PlayEventTask(Map map)
        {
            var badge = map.BadgeManager.Badges.OfType<TournamentBadge>().FirstOrDefault(b => b.@event == tournament);
            if (badge is null)
                yield break;
            badge.CanBeShown = true;
            yield return Map.AwaitForCrossfadeClosureTask();
            // Waits for the badge show to finish before marking the intro as done.
            yield return map.BadgeManager.TryShowBadgeTask(badge, false);
            showOnce = true;
        }

        public override bool ShouldShow(Map map)
        {
            var badge = map.BadgeManager.Badges.OfType<TournamentBadge>().FirstOrDefault(b => b.@event == tournament);
            // Shown only for a badge that is visible in the current state, not hiding and not yet
            // shown.
            return badge != null && tournament.Progress != null && badge.IsVisible(tournament.Progress.State)
                                 && !badge.IsHiding && !badge.Shown;
        }
    }
}
