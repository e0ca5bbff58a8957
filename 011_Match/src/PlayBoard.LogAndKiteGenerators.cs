/*
 * Widens the set of marbles allowed to spawn, runs an optional move logger, merges and shows score
 * popups, and picks and launches kite generator targets. InjectLogger stores the log, records a
 * first snapshot and subscribes TrackMove to OnBeforeSwap so each swap adds a snapshot with the
 * swapped positions. OnClose unsubscribes, records a final snapshot, then saves and disposes the
 * log. DrawScores consumes cellScores, folding wall scores into neighbouring cell entries before
 * spawning widgets, and empties the list on every path. LaunchKiteGeneratorsTask computes damage
 * zones, locks their target cells, then starts each generator's launch 0.2 seconds apart and waits
 * for them all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BoardLogger;
using Match.StateMachine;
using Match.Testing;

namespace Match;

public partial class PlayBoard : Board
{
    /// <summary>
    /// Acts only when the config flag is on and 3 or 4 items are allowed. It walks the fixed marble
    /// order and adds each marble that is neither allowed yet nor in ignoredMarbles (null ignores
    /// nothing), stopping at 5. Example: from 3 allowed items with Marble4 ignored, the next two
    /// absent marbles in the list are added. If too few candidates remain, the count stays below 5.
    /// </summary>
    public void ExpandAllowedItems(IReadOnlyCollection<ItemKind> ignoredMarbles)
    {
        if (The.Config.CanExpandMarbleSpawnAfterWin)
        {
            if (AllowedItems.Count == 3 || AllowedItems.Count == 4)
            {
                var marbles = new[]
                {
                    ItemKind.Marble4,
                    ItemKind.Marble5,
                    ItemKind.Marble6,
                    ItemKind.Marble7,
                    ItemKind.Marble9,
                    ItemKind.Marble11,
                    ItemKind.Marble10,
                    ItemKind.Marble8
                };
                foreach (var marble in marbles)
                {
                    if (!AllowedItems.Contains(marble) && (ignoredMarbles == null ||
                                                           !ignoredMarbles.Contains(marble)))
                    {
                        // stabilizeSpawns is cleared only when at least one marble is actually
                        // added.
                        stabilizeSpawns = false;
                        AllowedItems.Add(marble);
                        if (AllowedItems.Count == 5)
                        {
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clones the BonusSpawn animation widget, attaches it under hdl and centres it on the given
    /// cell.
    /// </summary>
    public Widget SpawnBooster(IntVector2 position, Action<IntVector2> action)
    {
        var booster = BoardAnimsFrame["BonusSpawn"].Clone<Widget>();
        booster.PushToNode(hdl);
        booster.Position = CellCenter(position);
        return booster;
    }

    /// <summary>
    /// Passing null turns logging off: TrackMove and TryAddLogFrame both return early when log is
    /// null.
    /// </summary>
    public void InjectLogger(Log log)
    {
        this.log = log;
        if (log == null)
        {
            return;
        }
        TryAddLogFrame();
        OnBeforeSwap += TrackMove;
    }

    public void OnClose()
    {
        if (this.log == null)
        {
            return;
        }
        OnBeforeSwap -= TrackMove;
        TryAddLogFrame();
        // The field is cleared before Save and Dispose, so later TrackMove or TryAddLogFrame calls
        // treat logging as off.
        var log = this.log;
        this.log = null;
        log.Save();
        log.Dispose();
    }

    /// <summary>
    /// Runs before each swap, so the frame holds the board as it was before the move, with Move set
    /// to the two cell positions.
    /// </summary>
    private void TrackMove(Item lhs, Item rhs)
    {
        if (log == null)
        {
            return;
        }
        var logFrame = TryAddLogFrame();
        if (logFrame != null)
        {
            logFrame.Move = new IntVector2[]{
                lhs.cell.Position,
                rhs.cell.Position
            };
        }
    }

    /// <summary>
    /// Appends a snapshot made of the serialized board and the current longboard area index.
    /// Returns null when no log is attached, so callers must check.
    /// </summary>
    LogFrame TryAddLogFrame()
    {
        if (log == null)
        {
            return null;
        }
        var logFrame = new LogFrame {
            Board = SaveToString(),
            LongBoardIndex = CurrentLongboardAreaIndex,
        };
        log.Frames.Add(logFrame);
        return logFrame;
    }

    private void DrawScores()
    {
        // Walks backwards so that RemoveAt(i) does not shift entries still to be visited. Each
        // entry folds its score into another Cell entry at the same coord. Failing that, a
        // VerticalWall folds into the Cell entry at coord + Right, and a HorizontalWall into the
        // one at coord + Down. Example: a VerticalWall worth 50 at (2,3) and a Cell worth 100 at
        // coord (2,3) + Right become one Cell entry worth 150. Null entries are skipped.
        for (var i = cellScores.Count - 1; i >= 0; i--)
        {
            var score = cellScores[i];
            if (score.type == CellScoreType.Null)
            {
                continue;
            }

            var same = cellScores.FirstOrDefault(cs =>
                !ReferenceEquals(cs, score) && cs.coord == score.coord && cs.type == CellScoreType.Cell);
            same ??= score.type == CellScoreType.VerticalWall
                ? cellScores.FirstOrDefault(cs =>
                    cs.coord == score.coord + IntVector2.Right && cs.type == CellScoreType.Cell)
                : null;
            same ??= score.type == CellScoreType.HorizontalWall
                ? cellScores.FirstOrDefault(cs =>
                    cs.coord == score.coord + IntVector2.Down && cs.type == CellScoreType.Cell)
                : null;
            if (same != null)
            {
                same.score += score.score;
                cellScores.RemoveAt(i);
            }
        }

        // In bot frame-skip mode, or when score drawing is off, the merged scores are dropped
        // without creating widgets.
        if (Bot.FrameSkipMode || !ShouldDrawScores)
        {
            cellScores.Clear();
            return;
        }
        
        foreach (var score in cellScores)
        {
            Widget w;
            // Combo 0 uses the plain template. Otherwise the text shows combo + 1, and the scale
            // grows by 0.05 per level above 1, up to 1.3. Example: combo 3 gives 1.1, and combo 7
            // or higher gives 1.3.
            if (score.combo == 0)
            {
                w = BoardAnimsFrame.FindNode("AddScore").Clone<Widget>();
            }
            else
            {
                w = BoardAnimsFrame.FindNode("AddScoreCombo").Clone<Widget>();
                var comboText = w["ComboText"];
                comboText.Text = ("[31]Combo x{0}").Localize(score.combo + 1);
                var scale = Mathf.Min(1f + (score.combo - 1) * 0.05f, 1.3f);
                w.Scale = new Vector2(scale, scale);
            }

            // ScoreMultiplier is padded to two digits (3 becomes "03") and used as the tag name
            // wrapped around the score.
            var mult = ScoreMultiplier.ToString("D2");
            w["Colorize_ScoreText"].Text = score.score.ToString();
            w["Colorize_ScoreTextGradient"].Text = score.score.ToString();
            w["FrameScoreText"].Text = $"<{mult}>{score.score}</{mult}>";
            Colorize(w, score.color);
            Colorize(w["Colorize_ScoreTextGradient"], score.color, gradientPalette);

            Vector2 position;
            // Without a custom position, wall scores move half a cell along Y (horizontal wall) or
            // X (vertical wall) from the cell centre.
            if (score.customPosition != null)
            {
                position = score.customPosition.Value;
            }
            else
            {
                position = CellCenter(score.coord);

                if (score.type == CellScoreType.HorizontalWall)
                {
                    position.Y += CellSize.Y * 0.5f;
                }
                else if (score.type == CellScoreType.VerticalWall)
                {
                    position.X += CellSize.X * 0.5f;
                }
            }

            w.Position = position;
            anims.FindNode("Scores").AddNode(w);
            if (score.drawAbove)
            {
                w.Layer = 15;
            }

            w.RunAnimation("Start");
        }

        // Cleared after drawing, so each entry is shown once.
        cellScores.Clear();
    }

    /// <summary>
    /// Picks kite generator targets in a fixed priority order. It prefers the board's kite
    /// generator targets that hold something to damage, then tops up from other cells.
    /// </summary>
    public class KiteGeneratorTargetFinder
    {
        private readonly PlayBoard playBoard;
        private readonly List<TargetFinder.TargetPriorities> priorities = new()
        {
            TargetFinder.TargetPriorities.TimeBombs,
            TargetFinder.TargetPriorities.Keys,
            TargetFinder.TargetPriorities.KiteGenerators,
            TargetFinder.TargetPriorities.Goals,
            TargetFinder.TargetPriorities.Blockers,
            TargetFinder.TargetPriorities.ColorBlockerMarbles,
        };

        public KiteGeneratorTargetFinder(PlayBoard board)
        {
            playBoard = board;
        }

        /// <summary>
        /// True only for Normal-state cells that hold something to hit: armour, a chain, a keyed
        /// item, stickers, ice, a turn-limited item, a cement mixer, trash, match-around, a baking
        /// mold, wrapped candy or a generator.
        /// </summary>
        private bool CanCellBeTargeted(Cell cell)
        {
            if (cell.state == CellState.Normal)
            {
                if (cell.armour > 0 || cell.BlockedByChain)
                {
                    return true;
                }

                if (cell.Item?.hasKey == true)
                {
                    return true;
                }

                if (cell.IsRegeneratingSticker)
                {
                    return true;
                }

                if (cell.IsSticker)
                {
                    return true;
                }

                if (cell.IsIce)
                {
                    return true;
                }

                if (cell.Item?.turnLimit > 0)
                {
                    return true;
                }

                if (cell.blocked == (int)BlockerType.CementMixer)
                {
                    return true;
                }

                if (cell.Item?.IsTrash == true)
                {
                    return true;
                }

                if (cell.IsMatchAround)
                {
                    return true;
                }

                if (cell.IsBakingMold)
                {
                    return true;
                }

                if (cell.Item?.kind == ItemKind.WrappedCandy)
                {
                    return true;
                }

                return cell.IsGenerator;
            }

            return false;
        }

        /// <summary>
        /// The first pass is limited to enumerated kite targets that pass CanCellBeTargeted and the
        /// filter. If fewer than requiredCount come back, a second pass without priorities asks for
        /// the shortfall from any filtered cell not yet picked. Example: requiredCount 5 with 3
        /// found asks for 2 more.
        /// </summary>
        public List<Cell> FindTargets(int requiredCount, Predicate<Cell> cellFilter = null)
        {
            var kiteGeneratorTargets = playBoard.EnumerateKiteGeneratorTargets().ToList();
            TargetFinder targetFinder = new(playBoard, Toolbox.LogicRng);
            var targets = targetFinder.GetTargets(
                null,
                requiredCount, false, priorities,
                c => FilterCell(c) && kiteGeneratorTargets.Contains(c) && CanCellBeTargeted(c));
            if (requiredCount > targets.Count)
            {
                var blockerTargets = targetFinder.GetTargets(null, requiredCount - targets.Count, false,
                    c => FilterCell(c) && !targets.Contains(c));
                targets.AddRange(blockerTargets);
            }

            return targets;

            // Applies the caller's filter and always excludes kite generator cells themselves.
            bool FilterCell(Cell cell)
            {
                return (cellFilter == null || cellFilter(cell)) && cell.blocked != (int)BlockerType.KiteGenerator;
            }
        }
    }

    /// <summary>
    /// TargetCells are the cells hit directly. LaunchKiteGeneratorsTask locks them from falling
    /// before the launch.
    /// </summary>
    public class KiteGeneratorDamageZone
    {
        public List<KiteGeneratorController.SplashDamagedCellInfo> SplashZone;
        public List<Cell> TargetCells;
    }

    private struct KiteWithBonus
    {
        public IntVector2 Position;
        public BonusType BonusType;
        public ItemKind Kind;
        public bool HasCarpet;

        public KiteWithBonus(IntVector2 position, BonusType bonusType, ItemKind kind, bool hasCarpet)
        {
            Position = position;
            BonusType = bonusType;
            Kind = kind;
            HasCarpet = hasCarpet;
        }
    }

    /// <summary>
    /// Hit points come from the first matching source: trash level for trash on an unblocked cell,
    /// then wrapped candy health, then armour, then blocker hit points. Example: armour 2 gives
    /// true and armour 1 gives false. A SnitchMarbleSpill blocker always gives true.
    /// </summary>
    internal static bool HasMultipleHitPoints(Cell cell)
    {
        var hitPoints = 0;
        if (cell.Item != null && cell.Item.IsTrash && cell.blocked == 0)
        {
            hitPoints = Item.GetTrashLevel(cell.Item.kind);
        }
        else if (cell.Item?.kind == ItemKind.WrappedCandy)
        {
            hitPoints = cell.Item.WrappedCandy.Health;
        }
        else if (cell.armour > 0)
        {
            hitPoints = cell.armour;
        }
        else
        {
            hitPoints = cell.GetBlockerHitPoints();
        }

        return cell.blocked == (int)BlockerType.SnitchMarbleSpill || hitPoints > 1;
    }

    /// <summary>
    /// KiteGeneratorsLaunched receives the zone count even when it is zero.
    /// </summary>
    private IEnumerator<object> LaunchKiteGeneratorsTask()
    {
        var damageZones = CalculateKiteGeneratorsDamageZones();
        KiteGeneratorsLaunched?.Invoke(damageZones.Count);
        foreach (var (_, damageZone) in damageZones)
        {
            foreach (var cell in damageZone.TargetCells)
            {
                // Set for every zone before the first launch, so targets stay locked while later
                // generators still wait out the stagger.
                cell.lockedFromFallingTimer = 2f;
            }
        }

        var launchTasks = new List<Task>();
        foreach (var (kiteGenerator, damageZone) in damageZones)
        {
            var task = hdl.Tasks.Add(kiteGenerator.Launch(damageZone, this));
            launchTasks.Add(task);
            // Each launch runs on its own in hdl.Tasks. The 0.2 s yield staggers the starts, and
            // WaitAll resumes only after every launch has finished.
            yield return 0.2f;
        }

        yield return TaskExtensions.WaitAll(launchTasks);
    }
}
