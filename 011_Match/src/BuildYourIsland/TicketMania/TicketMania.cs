/*
 * Runs a time-limited event inside the island event. It decides when the event starts: from the
 * scheduled window in Config, from a fixed-length run when no schedule fits, or from a purchased
 * golden offer. It also counts the tickets collected and works out how many board items to spawn
 * and with what chance. All persistent state lives in a Progress object kept on the parent's
 * progress. Init waits for the parent's model storage before the first TickEvent, and
 * UpdateDeactivationStatusTask polls for the end of a run. During a level, OnItemCollected counts
 * items and OnLevelCompleted credits them, while GetSpawnPenalty feeds GetInitialItemsSpawnCount
 * and GetBoardItemsSpawnChancePercent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Lime;
using Match;
using Match.ScreensAndDialogs.GameScreen;
using Match.ScreensAndDialogs.Map;
using static Match.Source.Game.CompoundEvent;
using Match.Tutorial;
using Newtonsoft.Json;
using RainbowDash;
using TravelMatch.Types.Sam;
using StatisticsEvent = Match.Analytics.StatisticsSchema.Data.EventData.Event;

namespace Match.BuildYourIsland.TicketMania
{
    /// <summary>
    /// Child of the compound island event. Every persistent value goes through Progress, which
    /// reads and writes the parent's progress, so assigning Progress here replaces it there too.
    /// </summary>
    public class TicketMania : CompoundChildEvent, IClaimRewardsEvent
    {
        /// <summary>
        /// Threshold is the lowest TotalCollectedTickets at which the group applies. Chances holds
        /// five spawn percentages, picked by how many items have already spawned on the level.
        /// </summary>
        public struct SpawnGroup
        {
            public int Threshold;
            public float[] Chances;
        }

        /// <summary>
        /// Interpolation endpoint used for high ticket totals and full penalty;
        /// MaxBoardItemsCountToSpawn is the endpoint for low totals.
        /// </summary>
        public static readonly IntRange MinBoardItemsCountToSpawn = new IntRange(1, 3);
        public static readonly IntRange MaxBoardItemsCountToSpawn = new IntRange(1, 8);
        public bool NeedFlyToCurrentCity;
        /// <summary>
        /// When set, overrides GetProgressPenalty with a fraction from 0 to 1. It is static, so
        /// every instance shares it, and nothing here clears it once the cheat sets it.
        /// </summary>
        public static float? CheatProgressPenalty;

        /// <summary>
        /// Ordered by descending Threshold because GetSpawnGroup takes the first group whose
        /// threshold is at or below the total. For example, 2500 tickets skips 3211 and 2959 and
        /// selects the 2490 group. The final 0 threshold catches every non-negative total; a
        /// negative total matches no group, and First then throws.
        /// </summary>
        public static readonly SpawnGroup[] SpawnGroups = new SpawnGroup[]
        {
            new SpawnGroup()
            {
                Threshold = 3211,
                Chances = new[] { 4f, 3f, 2f, 1f, 0.1f }
            },
            new SpawnGroup()
            {
                Threshold = 2959,
                Chances = new[] { 6f, 3f, 2f, 1f, 0.1f }
            },
            new SpawnGroup()
            {
                Threshold = 2490,
                Chances = new[] { 7f, 5f, 5f, 4f, 0.1f }
            },
            new SpawnGroup()
            {
                Threshold = 1605,
                Chances = new[] { 10f, 8f, 6f, 5f, 0.1f }
            },
            new SpawnGroup()
            {
                Threshold = 0,
                Chances = new[] { 15f, 10f, 8f, 5f, 0.1f }
            },
        };

        public BuildYourIsland IslandEvent { get; }
        public Config Config { get; }

        /// <summary>
        /// The getter reads through to the parent on each access. The private setter swaps the
        /// whole object, which resets the ticket totals, levels played and all flags at once.
        /// </summary>
        public Progress Progress
        {
            get => IslandEvent.Progress.TicketManiaProgress;
            private set => IslandEvent.Progress.TicketManiaProgress = value;
        }

        /// <summary>
        /// This is the window of the run actually in progress. Config.UnlockRange is only the
        /// schedule that may start or extend such a run.
        /// </summary>
        public override UnlockRange UnlockRange => Progress.UnlockRange;

        public bool IsHardCodedVersionActive() => IsActive() && Progress.IsHardCoded;
        public override string DataTrackingName => "ticket_mania";
        protected override string InternalPath => "TicketMania";
        public bool IsGoldenOfferIntroPending { get; set; }
        public bool IsGoldenOfferRefused { get; set; }
        /// <summary>
        /// Held only in memory. It is reset on level completion and on activation, and stands in
        /// for the board count when Config.IncludeSpawnedItemsToPenalty is off.
        /// </summary>
        public int CollectedItemsOnLevel { get; private set; }

        public TicketMania(BuildYourIsland islandEvent)
            : base(islandEvent)
        {
            IslandEvent = islandEvent;
            Config = new Config();
        }

        /// <summary>
        /// True when the stored popup omission date lies inside the current run window.
        /// </summary>
        public bool IsPopupOmitted() => UnlockRange.IsEffective(Progress.PopupProgress.OmissionDate);
        public bool CanSpawnBoardItems() => IsActive();
        public SpawnGroup GetSpawnGroup() => SpawnGroups.First(t => t.Threshold <= Progress.TotalCollectedTickets);

        /// <summary>
        /// The older path ignores penalty and uses the spawn group for the current ticket total.
        /// Items already spawned select the column: 0–25 gives index 0, 26–38 gives 1, 39–50 gives
        /// 2, 51–61 gives 3, and anything above gives 4. For example, 2500 tickets and 40 spawned
        /// items give the 2490 group's Chances[2], which is 5.
        /// </summary>
        public float GetBoardItemsSpawnChancePercent(int totalSpawnedItems, float penalty)
        {
            if (Config.NewDynamicChancesEnabled)
                return GetBoardItemsSpawnNewDynamicChancePercent(totalSpawnedItems, penalty);
            var spawnGroup = GetSpawnGroup();
            switch (totalSpawnedItems)
            {
                case <= 25:
                    return spawnGroup.Chances[0];
                case <= 38:
                    return spawnGroup.Chances[1];
                case <= 50:
                    return spawnGroup.Chances[2];
                case <= 61:
                    return spawnGroup.Chances[3];
                default:
                    return spawnGroup.Chances[4];
            }
        }

        /// <summary>
        /// Tickets count toward the economy and the event total only while the event is active. The
        /// per-level count is cleared in every case, so the next level starts from zero.
        /// </summary>
        public void OnLevelCompleted(int collected)
        {
            if (IsActive())
            {
                IslandEvent.EconomyManager.IncreaseTickets(collected);
                Progress.TotalCollectedTickets += collected;
                Progress.LevelsPlayed++;
            }

            CollectedItemsOnLevel = 0;
        }

        public void OnItemCollected()
        {
            CollectedItemsOnLevel++;
        }

        /// <summary>
        /// Works in two interpolation stages, with the fraction passed as Mathf.Lerp's first
        /// argument. Progress between EventRanges[0].RightBound and EventRanges[1].LeftBound moves
        /// the range from Max toward Min, and penalty then moves it further toward Min. For
        /// example, with bounds 1000 and 3000 and 2000 tickets, the fraction is 0.5 and the right
        /// bound is (int)5.5 = 5. A penalty of 0.5 then gives (int)4.0 = 4, while the left bound
        /// stays 1.
        /// </summary>
        public IntRange GetInitialItemsSpawnRange(float penalty)
        {
            var minIndicator = Config.EventRanges[0];
            var maxIndicator = Config.EventRanges[1];

            IntRange lerpedMinMax;
            // Below the first indicator the full maximum range applies, and past the second
            // indicator the minimum range applies, so the fraction computed below stays between 0
            // and 1.
            if (Progress.TotalCollectedTickets < minIndicator.RightBound)
                lerpedMinMax = MaxBoardItemsCountToSpawn;
            else if (Progress.TotalCollectedTickets > maxIndicator.LeftBound)
                lerpedMinMax = MinBoardItemsCountToSpawn;
            else
            {
                var lerp = (float)(Progress.TotalCollectedTickets - minIndicator.RightBound) / (maxIndicator.LeftBound - minIndicator.RightBound);
                lerpedMinMax = new IntRange
                (
                    leftBound: (int)Mathf.Lerp(lerp, MaxBoardItemsCountToSpawn.LeftBound, MinBoardItemsCountToSpawn.LeftBound),
                    rightBound: (int)Mathf.Lerp(lerp, MaxBoardItemsCountToSpawn.RightBound, MinBoardItemsCountToSpawn.RightBound)
                );
            }

            // The int casts truncate, so fractional results round down toward zero.
            return new IntRange
            (
                leftBound: (int)Mathf.Lerp(penalty, lerpedMinMax.LeftBound, MinBoardItemsCountToSpawn.LeftBound),
                rightBound: (int)Mathf.Lerp(penalty, lerpedMinMax.RightBound, MinBoardItemsCountToSpawn.RightBound)
            );
        }

        /// <summary>
        /// Draws a random count between the bounds of the penalised range.
        /// </summary>
        public int GetInitialItemsSpawnCount(float penalty)
        {
            var range = GetInitialItemsSpawnRange(penalty);
            return Mathf.RandomInt(range.LeftBound, range.RightBound);
        }

        /// <summary>
        /// Used when Config.NewDynamicChancesEnabled is on. The board count picks a level range,
        /// and its index selects matching entries in UpperChances and LowerChances, so those lists
        /// must line up with LevelRanges. For example, with upper 10, lower 2 and a fraction of
        /// 0.25, the chance is 8; a penalty of 0.5 then pulls it to 5.
        /// </summary>
        public float GetBoardItemsSpawnNewDynamicChancePercent(int totalSpawnedItems, float penalty)
        {
            var board = 0;
            if (Config.IncludeSpawnedItemsToPenalty)
                board = totalSpawnedItems;
            else
                board = CollectedItemsOnLevel;

            // GetActualRange falls back to the last range, so the IndexOf result is a valid index
            // whenever LevelRanges is non-empty.
            var range = GetActualRange(Config.LevelRanges, board);
            var rangeNumber = Config.LevelRanges.IndexOf(range);
            var chance = Mathf.Lerp(GetSpawnChanceLerp(board), Config.UpperChances[rangeNumber], Config.LowerChances[rangeNumber]);
            return Mathf.Lerp(penalty, chance, Config.LowerChances[rangeNumber]);
        }

        /// <summary>
        /// Returns the first range in list order that contains count, or the last range when none
        /// does.
        /// </summary>
        IntRange GetActualRange(List<IntRange> list, int count)
        {
            foreach (var value in list)
            {
                if (value.InRange(count))
                    return value;
            }

            return Toolbox.Last(list);
        }

        /// <summary>
        /// Measures how far tickets plus board items have progressed between the two event ranges.
        /// It returns 0 inside the first range and 1 inside the second. For example, 1500 tickets
        /// plus 500 board items, with bounds 1000 and 3000, gives 0.5.
        /// </summary>
        float GetSpawnChanceLerp(int boardItems)
        {
            var minIndicator = Config.EventRanges[0];
            var maxIndicator = Config.EventRanges[1];
            var value = Progress.TotalCollectedTickets + boardItems;
            if (minIndicator.InRange(value))
                return 0;
            if (maxIndicator.InRange(value))
                return 1;
            return (float)(value - minIndicator.RightBound) / (maxIndicator.LeftBound - minIndicator.RightBound);
        }

        /// <summary>
        /// Takes the stronger of the two penalties. When the penalty is disabled, the result is 0,
        /// which leaves all spawn ranges and chances unpenalised.
        /// </summary>
        public float GetSpawnPenalty()
        {
            if (!Config.PenaltyEnabled)
                return 0f;

            return NumericExtensions.Max(GetProgressPenalty(), GetBalancePenalty());
        }

        /// <summary>
        /// Measures building progress in the areas available now, by build cost, for spots and for
        /// non-premium upgrades separately. The result starts at the combined ratio and is pushed
        /// toward whichever part is further ahead, in proportion to how unequal the parts are. For
        /// example, with equal cost totals, spots fully built and upgrades half built: the average
        /// is 0.75, the spread is 0.25, the factor is 1 − 0.5/1 = 0.5, and the result is 0.875.
        /// </summary>
        public float GetProgressPenalty()
        {
            if (CheatProgressPenalty != null)
                return CheatProgressPenalty.Value;

            if (!IslandEvent.TryGetModel(out EconomyManager.MapModel map))
                return 0f;

            // The time is read once so that the four sums filter the same set of areas, even
            // though the deferred query reruns for each Sum.
            var now = TimeServer.GetTime();
            var availableAreasModels = map.Areas.Where(a => a.IsAvailiableAtTime(now));
            var builtPlaceableObjectSum = (float)availableAreasModels
                .SelectMany(a => a.Spots.Where(s => s.IsBuilt).Select(s => s.BuildCost)).Sum();
            var placableObjectSum = (float)availableAreasModels
                .SelectMany(a => a.Spots.Select(s => s.BuildCost)).Sum();
            var builtUpgradeables =
                (float)availableAreasModels.SelectMany(a =>
                        a.Upgrades.Where(u => !u.IsPremium && u.IsBuilt).Select(s => s.BuildCost))
                    .Sum();
            var upgradeables = (float)availableAreasModels.SelectMany(
                a => a.Upgrades.Where(u => !u.IsPremium).Select(s => s.BuildCost)
            ).Sum();

            var average = (builtPlaceableObjectSum + builtUpgradeables) / (placableObjectSum + upgradeables);
            var part1 = builtPlaceableObjectSum / placableObjectSum;
            var part2 = builtUpgradeables / upgradeables;
            // When both parts are equal the factor is 0 and the plain average is returned. The
            // 0.000001 floor keeps the divisor above zero when both parts are 0.
            return average + (Mathf.Max(part1 - average, part2 - average) *
                              (1f - Mathf.Min(
                                  part1,
                                  part2
                              ) / Math.Max(Math.Max(part1, part2), 0.000001f)));
        }

        /// <summary>
        /// Maps the ticket balance linearly onto the configured range and clamps the result. For
        /// example, with range 100–600, a balance of 350 gives 0.5, 50 gives 0 and 900 gives 1.
        /// </summary>
        public float GetBalancePenalty()
        {
            float min = Config.BalancePenaltyRange.LeftBound;
            float max = Config.BalancePenaltyRange.RightBound;
            return Mathf.Clamp((
                IslandEvent.EconomyManager.Tickets - min
            ) / (max - min), 0f, 1f);
        }

        /// <summary>
        /// The placeholder is emptied before the badge is added, so repeated calls on the same
        /// dialog show a single badge.
        /// </summary>
        public void SetupClaimRewardsBadge(int count, RewardDialogs.ClaimRewards dialog)
        {
            var amount = count;

            var placeholderWidget = dialog.Root["TicketManiaPlaceholder"];
            placeholderWidget.Visible = true;

            var icon = Node.Load<Widget>(GetFolderPath() + "/ClaimRewardsBadge");
            placeholderWidget.Nodes.Clear();
            placeholderWidget.AddNode(icon);

            var text = new ScoreUpdater(icon["LikeCounter/LikeCounter"], 0);
            text.Set(amount, true);
            icon.RunAnimation("Def");
        }

        public ISprite GetMarbleIconSprite() => new SerializableSprite(GetFolderPath() + "/MarbleIcon");
        public string GetBoardItemPath() => $"{GetFolderPath()}/BoardItem";

        /// <summary>
        /// The first tick runs only after the parent's model storage has finished building.
        /// </summary>
        public override IEnumerator<object> Init()
        {
            yield return IslandEvent.ModelStorage.WaitBuildingTask();
            TickEvent();
        }

        /// <summary>
        /// Resumes once per yield until the run is no longer active or the event becomes disabled.
        /// An expired window triggers Deactivate, which clears IsActive, so the loop exits on its
        /// next pass.
        /// </summary>
        public IEnumerator<object> UpdateDeactivationStatusTask()
        {
            while (true)
            {
                if (!Progress.IsActive)
                    yield break;

                if (Progress.IsActive && !IsEnabled())
                {
                    Deactivate();
                    yield break;
                }

                if (Progress.IsActive)
                {
                    if (!UnlockRange.IsEffective(TimeServer.GetTime()))
                        Deactivate();
                }

                yield return null;
            }
        }

        /// <summary>
        /// The order of checks matters. Disabling ends the run first, an expired run is closed
        /// before the start checks, and Deactivate clearing IsActive lets a new run start within
        /// the same tick.
        /// </summary>
        public void TickEvent()
        {
            if (Progress.IsActive && !IsEnabled())
            {
                Deactivate();
                return;
            }

            if (!IsEnabled())
                return;

            var now = TimeServer.GetTime();

            // Latches the launch bypass while the event is announced as coming soon, so a later
            // change in the ticket balance can't block the start. PostActivate clears the latch.
            if (!IsActiveByProgress() && IsComingSoon())
            {
                if (!Progress.BypassLaunchRestriction)
                    Progress.BypassLaunchRestriction = true;
            }

            if (Progress.IsActive)
            {
                if (!UnlockRange.IsEffective(now))
                    Deactivate();
            }

            // While a run is going, an effective scheduled window can only lengthen it;
            // ActivateForRange ignores schedules that end earlier.
            if (IsActiveByProgress())
            {
                if (Config.UnlockRange != null)
                {
                    if (Config.UnlockRange.Value.IsEffective(now))
                        ActivateForRange(Config.UnlockRange.Value);
                }
            }

            // A new run needs the parent island event to be active by progress.
            if (!IsActiveByProgress() && CheckHardLaunchRestriction())
            {
                if (Progress.BypassLaunchRestriction || CheckLaunchRestriction())
                {
                    // Deactivate sets IsHardCodedCompleted, so after any run ends the fixed-length
                    // run is not offered again until Activate(true) clears the flag.
                    if (!Progress.IsHardCodedCompleted)
                    {
                        // A fixed-length run starts when there is no schedule, when the schedule
                        // has ended, or when it begins later than now plus
                        // HardCodedOffsetFromScheduled. For example, with a 2-day offset, a
                        // schedule 5 days away allows it, but one 1 day away does not.
                        if (Config.UnlockRange == null ||
                            (now > Config.UnlockRange.Value.End || now + Config.HardCodedOffsetFromScheduled <
                                Config.UnlockRange.Value.Begin))
                        {
                            Activate(true);
                            return;
                        }
                    }

                    if (Config.UnlockRange != null)
                    {
                        // The grace period that follows a fixed-length run holds back a scheduled
                        // start until it has passed.
                        if (Config.UnlockRange.Value.IsEffective(now) &&
                            !Progress.HardCodedGracePeriod.IsEffective(now))
                        {
                            Activate(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Blocks players flagged by IsEoCPlayer. When a tickets limit is configured, it also
        /// requires the balance to be below that limit.
        /// </summary>
        private bool CheckLaunchRestriction()
        {
            return !IslandEvent.IsEoCPlayer() && (!(Config.ActivationTicketsLimit is { } ticketsLimit) ||
                   IslandEvent.EconomyManager.Tickets < ticketsLimit);
        }

        private bool CheckHardLaunchRestriction() => IslandEvent.IsActiveByProgress();

        /// <summary>
        /// During a run, the end is moved later by duration and the begin is kept. Otherwise a
        /// fresh Progress starts at the current time, so totals and flags from the earlier run are
        /// dropped.
        /// </summary>
        public void ActivateForDuration(TimeSpan duration)
        {
            if (IsActiveByProgress())
            {
                Progress.UnlockRange = new UnlockRange
                {
                    Begin = Progress.UnlockRange.Begin,
                    End = Progress.UnlockRange.End + duration
                };
            }
            else
            {
                Progress = new Progress();
                var time = TimeServer.GetTime();
                Progress.UnlockRange = new UnlockRange
                {
                    Begin = time,
                    End = time + duration
                };
                PostActivate();
            }
        }

        /// <summary>
        /// During a run, a schedule that ends later replaces the end with the schedule's end plus
        /// the time still remaining. For example, a run ending in 2 days and a schedule ending in 5
        /// days give an end 7 days from now.
        /// </summary>
        private void ActivateForRange(UnlockRange unlockRange)
        {
            if (IsActiveByProgress())
            {
                if (unlockRange.End > Progress.UnlockRange.End)
                {
                    var overridedDuration = Progress.UnlockRange.End - TimeServer.GetTime();

                    Progress.UnlockRange = new UnlockRange
                    {
                        Begin = Progress.UnlockRange.Begin,
                        End = unlockRange.End + overridedDuration
                    };
                }
            }
            else
            {
                Progress = new Progress
                {
                    UnlockRange = unlockRange
                };
                PostActivate();
            }
        }

        /// <summary>
        /// The flags are set after activation because activating may replace Progress, which would
        /// discard flags set beforehand.
        /// </summary>
        private void Activate(bool hardCoded)
        {
            if (hardCoded)
            {
                ActivateForDuration(Config.HardCodedDuration);
                Progress.IsHardCoded = true;
                Progress.IsHardCodedCompleted = false;
            }
            else
            {
                ActivateForRange(Config.UnlockRange.Value);
                Progress.IsHardCoded = false;
            }
        }

        /// <summary>
        /// Starts a run from a clean state: it clears the pending messages and the launch bypass,
        /// zeroes the per-level count, and fires the tracking "start" event.
        /// </summary>
        private void PostActivate()
        {
            Progress.IsActive = true;
            Progress.BypassLaunchRestriction = false;
            Progress.GoldenOfferPromoPending = false;
            Progress.EndingMessagePending = false;
            CollectedItemsOnLevel = 0;

            DataTracking.FireEvent(
                "meta",
                DataTrackingName,
                "",
                "start",
                0,
                new DataTracking.StatGroup[]
                {
                    new DataTracking.StandardStats(),
                    new DataTracking.LocationStats(),
                    new DataTracking.UserStats(),
                    new DataTracking.BalanceStats(),
                    new DataTracking.FlagStats(),
                    new DataTracking.ABTestStats(),
                    new DataTracking.EventStats(new Event[]
                    {
                        this
                    })
                }
            );
        }


        /// <summary>
        /// A grace window is opened only after a fixed-length run. Every ending marks the
        /// fixed-length run as completed and queues the golden offer promo and the ending message.
        /// It also fires the tracking "end" event.
        /// </summary>
        private void Deactivate()
        {
            Progress.IsActive = false;

            if (Progress.IsHardCoded)
            {
                var now = TimeServer.GetTime();
                Progress.HardCodedGracePeriod = new UnlockRange
                {
                    Begin = now,
                    End = now + Config.HardCodedGracePeriodDuration
                };
            }

            Progress.IsHardCodedCompleted = true;
            Progress.IsHardCoded = false;
            Progress.GoldenOfferPromoPending = true;
            Progress.EndingMessagePending = true;

            DataTracking.FireEvent(
                "meta",
                DataTrackingName,
                "",
                "end",
                0,
                new DataTracking.StatGroup[]
                {
                    new DataTracking.StandardStats(),
                    new DataTracking.LocationStats(),
                    new DataTracking.UserStats(),
                    new DataTracking.BalanceStats(),
                    new DataTracking.FlagStats(),
                    new DataTracking.ABTestStats(),
                    new DataTracking.EventStats(new Event[]
                    {
                        this
                    })
                }
            );
        }

        public bool ShouldShowEndingMessage() => IsEnabled() && !IsActive() && Progress.EndingMessagePending;

        /// <summary>
        /// In tutorial mode, success is reported without charging anything or calling
        /// GoldenOfferPurchased. On the IAP path, the purchase task sets the result and
        /// GoldenOfferPurchased is not called here. On the pearl path, the price is deducted and
        /// the run is activated here.
        /// </summary>
        public IEnumerator<object> TryPurchaseGoldenOfferTask(City? city, TaskResult<bool> result,
            bool isTutorial = false)
        {
            if (isTutorial)
            {
                result.Value = true;
                yield break;
            }

            // Starts from false, so every early exit, such as a short pearl balance, reports
            // failure.
            result.Value = default(bool);
            if (Config.GoldenOfferPurchaseType == GoldenOfferPurchaseType.IAP)
            {
                yield return Purchases.MakePurchaseTask(Purchases.TicketManiaGoldenOfferId, city, result);
                yield break;
            }

            if (IslandEvent.EconomyManager.Pearls < Config.GoldenOfferPrice)
                yield break;
            IslandEvent.EconomyManager.DecreasePearls(Config.GoldenOfferPrice);
            GoldenOfferPurchased();
            result.Value = true;
        }

        /// <summary>
        /// Extends the current run or starts a new one, and queues the offer intro.
        /// </summary>
        public void GoldenOfferPurchased(bool isTutorial = false)
        {
            IsGoldenOfferRefused = false;
            IsGoldenOfferIntroPending = true;
            ActivateForDuration(isTutorial ? Config.TutorialGoldenOfferDuration : Config.GoldenOfferDuration);
        }

        /// <summary>
        /// The offer appears only while this event is not running and the parent island event is
        /// running.
        /// </summary>
        public bool IsGoldenOfferActive() =>
            IsEnabled() &&
            Config.GoldenOfferEnabled &&
            IsAssetsAvailable() &&
            !IsActiveByProgress() &&
            IslandEvent.IsActiveByProgress();

        public bool ShouldShowGoldenOfferPromo() => IsGoldenOfferActive() && Progress.GoldenOfferPromoPending;
        public void GoldenOfferPromoShown() => Progress.GoldenOfferPromoPending = false;

        /// <summary>
        /// False when the event is disabled, already running, or its schedule has ended. Otherwise
        /// it applies the same launch checks TickEvent uses to start a run.
        /// </summary>
        public bool IsComingSoon(DateTime? now = null)
        {
            if (!IsEnabled() || IsActive()) return false;
            if (Config.UnlockRange.HasValue
                && !(Config.UnlockRange.Value.End > (now ?? TimeServer.GetTime())))
                return false;
            return CheckHardLaunchRestriction() && (Progress.BypassLaunchRestriction || CheckLaunchRestriction());
        }

        public override bool IsEnabled() => IslandEvent.IsEnabled() && Config.Enabled;

        /// <summary>
        /// IsActiveByProgress checks only state and time; IsActive also requires the event assets
        /// to be available.
        /// </summary>
        public override bool IsActive() => IsActiveByProgress() && IsAssetsAvailable();

        public bool IsActiveByProgress()
        {
            return IslandEvent.IsActiveByProgress() && IsEnabled() && Progress.IsActive &&
                   UnlockRange.IsEffective(TimeServer.GetTime());
        }

        public override bool IsCompleted() => false;

        /// <summary>
        /// Asks for confirmation only when items were collected on this level, since they are
        /// credited only in OnLevelCompleted.
        /// </summary>
        public override bool NeedToShowExitConfirmation(City city, int level = -1, int subLevel = -1, int tier = -1,
            bool turnMade = true)
        {
            return CollectedItemsOnLevel != 0;
        }

        public override bool ShouldBeInEventStats()
        {
            return IsActive();
        }

        /// <summary>
        /// Start and end are reported at day precision. The seconds fields are measured from the
        /// current server time.
        /// </summary>
        public override void PopulateEventData(StatisticsEvent data)
        {
            var eventData = new StatisticsEvent.Ticket_mania();
            var now = TimeServer.GetTime();
            eventData.start = Progress.UnlockRange.Begin.ToString("yyyy-MM-dd");
            eventData.end = Progress.UnlockRange.End.ToString("yyyy-MM-dd");
            eventData.amount_collected = Progress.TotalCollectedTickets;
            eventData.secondspassed = (float)(now - Progress.UnlockRange.Begin).TotalSeconds;
            eventData.secondsleft = (float)(Progress.UnlockRange.End - now).TotalSeconds;
            eventData.levels_played = Progress.LevelsPlayed;

            data.ticket_mania = eventData;
        }

        protected override void Disable()
        {
        }

        protected override void UndoDisabling()
        {
        }

        /// <summary>
        /// Returns zero once the window has ended, so the result is never negative.
        /// </summary>
        public override TimeSpan GetTimeLeft()
        {
            return UnlockRange.End <= TimeServer.GetTime() ? default : UnlockRange.End - TimeServer.GetTime();
        }

        protected override void FillDebugOverlay(Action<string> writeLine)
        {
            var penalty = GetSpawnPenalty();
            var spawnCountRange = GetInitialItemsSpawnRange(penalty);

            writeLine($"Progress.IsActive: {Progress.IsActive}");
            writeLine($"Progress.UnlockRange: {Progress.UnlockRange}");

            writeLine($"Config.UnlockRange: {Config.UnlockRange}");
            writeLine($"Progress.IsHardCoded: {Progress.IsHardCoded}");
            writeLine($"Progress.IsHardCodedCompleted: {Progress.IsHardCodedCompleted}");
            writeLine($"Progress.HardCodedGracePeriod: {Progress.HardCodedGracePeriod}");
            writeLine($"Progress.TotalCollectedTickets: {Progress.TotalCollectedTickets}");
            writeLine($"Initial spawn count [{spawnCountRange.LeftBound}]-[{spawnCountRange.RightBound}]");
            writeLine($"Progress penalty {GetProgressPenalty()}");
            writeLine($"Balance penalty {GetBalancePenalty()}");

            // The board count is chosen the same way as in
            // GetBoardItemsSpawnNewDynamicChancePercent, so the overlay shows the same fraction
            // the spawn chance uses.
            if (Dialog.Top is GameScreen gameScreen)
            {
                var board = 0;
                if (Config.IncludeSpawnedItemsToPenalty)
                    board = gameScreen.Board.TotalSpawnedTicketManiaItems;
                else
                    board = CollectedItemsOnLevel;

                writeLine($"Collected items penalty: {GetSpawnChanceLerp(board)}");
                writeLine($"Collected on level: {CollectedItemsOnLevel}");
                writeLine($"Currently at board: {gameScreen.Board.SpawnedTicketManiaItems}");
                writeLine($"Total spawned items: {gameScreen.Board.TotalSpawnedTicketManiaItems}");
                writeLine(
                    $"Spawn Chances: {GetBoardItemsSpawnChancePercent(gameScreen.Board.TotalSpawnedTicketManiaItems, penalty)}"
                );
            }
        }

        public override void AddCheats(Section menu)
        {
            var section = menu.SubSection("TicketMania");
            section.CheckBox(Config.Enabled ? "Disable" : "Enable", () => Config.Enabled, () =>
            {
                Config.Enabled = !Config.Enabled;
            });
            section.CheckBox(
                Config.GoldenOfferEnabled ? "GoldenOffer Disable" : "GoldenOffer Enable", () => Config.GoldenOfferEnabled,
                () => Config.GoldenOfferEnabled = !Config.GoldenOfferEnabled
            );
            // Ends any current run first, so ActivateForDuration starts a fresh 3-day run instead
            // of extending the old one.
            section.Item("Activate", () =>
            {
                if (Progress.IsActive) Deactivate();

                Config.Enabled = true;
                ActivateForDuration(TimeSpan.FromDays(3));
            }, () => !IsActive());
            section.Item("Add 1 day active", () => { ActivateForDuration(TimeSpan.FromDays(1)); });
            section.Item("Reset tutorials", () =>
            {
                foreach (var tutor in GetTutorialTypes())
                    tutor.Reset(null, true);
            });
            section.Item("Reset progress", () => Progress = new Progress());
            // Adds to both the event total and the economy balance; negative input lowers both.
            section.Item("Add total collected items", () =>
            {
                var tb = new TextInputDialog("Count", new Regex(@"-?\d+"));
                tb.Closed += strValue =>
                {
                    if (int.TryParse(strValue, out var value))
                    {
                        Progress.TotalCollectedTickets += value;
                        IslandEvent.EconomyManager.IncreaseTickets(value);
                    }
                };
            });

            // The input is a percentage, clamped to 0–100 and stored as a fraction.
            section.Item("Override progress penalty", () =>
            {
                var tb = new TextInputDialog($"Current penalty {GetProgressPenalty() * 100}%", new Regex(@"-?\d+"));
                tb.Closed += strValue =>
                {
                    if (int.TryParse(strValue, out var value))
                    {
                        CheatProgressPenalty = NumericExtensions.Clamp(value, 0, 100) / 100f;
                    }
                };
            });

            if (Dialog.Top is GameScreen)
            {
                section.Item("Add level collected items", () =>
                {
                    var tb = new TextInputDialog("Count", new Regex(@"-?\d+"));
                    tb.Closed += strValue =>
                    {
                        if (int.TryParse(strValue, out var value))
                        {
                            CollectedItemsOnLevel += value;
                        }
                    };
                });
            }

            // Each entry sets the ticket total to that group's threshold, so GetSpawnGroup selects
            // exactly that group.
            var spawnGroupsSection = section.SubSection("SpawnGroups");
            foreach (var spawnGroup in SpawnGroups)
            {
                spawnGroupsSection.Item($"{spawnGroup.Threshold}",
                    () => Progress.TotalCollectedTickets = spawnGroup.Threshold);
            }

            var tutorialsSection = section.SubSection("Tutorials");
            foreach (var tutor in GetTutorialTypes())
            {
                tutorialsSection.Item(tutor.ToString(),
                    () => tutor.Reset(null, false),
                    () => tutor.IsShown()
                );
            }
        }

        /// <summary>
        /// The pending flag is cleared before anything else, so the message is considered only
        /// once. The message is skipped when the run ended before the current session started.
        /// </summary>
        public IEnumerator<object> ShowEventEndingMessage()
        {
            Progress.EndingMessagePending = false;
            if (Progress.UnlockRange.End <= TimeServer.GetSessionStartTime())
                yield break;

            yield return new MapHelperMessage(
                "[30318]The Gold Fever is over! See you in the next one!",
                samSkin: SamSkin.Party,
                samAnimation: SamAnimation.Hi
            ).WaitForDisappear();
        }

        /// <summary>
        /// Builds the same badge as SetupClaimRewardsBadge but returns it to the caller, showing
        /// the reward's item count.
        /// </summary>
        public Widget GetClaimRewardsIcon(Rewards rewards)
        {
            var amount = rewards.TicketManiaItemsCount;

            var icon = Node.Load<Widget>(GetFolderPath() + "/ClaimRewardsBadge");
            var text = new ScoreUpdater(icon["LikeCounter/LikeCounter"], 0);
            text.Set(amount, true);
            icon.RunAnimation("Def");

            return icon;
        }

        public bool ShouldShowIcon(Rewards rewards, City city) =>
            rewards.TicketManiaItemsCount > 0 && CanSpawnBoardItems();

        public GameScreenIcon GetGameScreenEventIcon() => new GameScreenIcon(this);

        /// <summary>
        /// Selects the tutorial enum values whose names begin with the event's prefix.
        /// </summary>
        public static IEnumerable<TutorialType> GetTutorialTypes() =>
            Enum.GetValues(typeof(TutorialType)).Cast<TutorialType>()
                .Where(v => v.ToString().StartsWith("TicketMania"));

        /// <summary>
        /// Prefers the current city while it is unfinished. Otherwise it walks the available cities
        /// in reverse flow order and returns the first one that is unlocked and has incomplete
        /// levels, falling back to the current city.
        /// </summary>
        public City GetCityToFocusAfterPromo()
        {
            var currentCity = The.Progress.GetCurrentCity();
            if (!currentCity.IsCompleted())
                return currentCity;

            foreach (var city in Toolbox.EnumerateAvailableCitiesInFlow().Reverse())
            {
                if (city.IsUnlockedInProgress(The.Progress) && !city.GetCompletionStatus().CompleteAllLevels.IsCompleted)
                    return city;
            }

            return currentCity;
        }

        public override Badge GetBadge(IMapInternals map)
            => map.GetBadge<MapBadge>();
    }
}
