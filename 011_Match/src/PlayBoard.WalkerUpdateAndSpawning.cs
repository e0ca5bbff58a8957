/*
 * Runs the per-frame update of walkers moving along paths: it counts down each walker's move
 * fraction, tries new steps when steps are owed, plays the blocked or charge animations, collects
 * arrived walkers and then removes at most one finished path per call. Around that, it answers
 * board-state questions other code polls, such as whether input must stay locked and whether the
 * field is still settling. It also decides when cornerstones, blocker bombs, trash, extra-move
 * bombs and event items spawn, using counters and Toolbox.LogicRng rolls. StabilizeSpawns
 * pre-rolls those spawns into queues, advancing the same spawn counters.
 */
#region
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Lime;
using Yuzu;
using Match.BoardItems;
using Match.BuildYourIsland;
using Match.DecorativeEvents;
using Match.DecorativeEventsLite;
using Widget = Lime.Widget;
using System.IO.IsolatedStorage;
using System.Text.RegularExpressions;
#endregion


namespace Match
{
    public partial class PlayBoard : Board
    {
        /// <summary>
        /// Each tag object below is a distinct instance, so it can be told apart from any other tag
        /// by reference alone.
        /// </summary>
        readonly object kiteGeneratorLaunchingTag = new object();

        readonly RenderChain kiteGeneratorProjectilesRenderChain = new RenderChain();

        public readonly object BakingMoldRemovalTaskTag = new object();

        // 0 (Normal), 1 - Wind Mill, 4 - Cornerstone, 7 - Beetle
        readonly List<int> carpetSpreadersCrushableObstacles = new List<int>
        {
            0 /*Normal*/, 1 /*WindMill*/, 4 /*Cornerstone*/, 7 /*Beetle*/, -1 /*RandomBarrier*/, -2 /*RandomStatic*/
        };

        /// <summary>
        /// The list keeps a fixed order, from time bombs down to random marbles with bonuses. The
        /// property has no setter, but the list itself can still be changed in place by callers.
        /// </summary>
        public List<TargetFinder.TargetPriorities> EarthquakePriorities { get; } = new List<TargetFinder.TargetPriorities>
        {
            TargetFinder.TargetPriorities.TimeBombs,
            TargetFinder.TargetPriorities.Keys,
            TargetFinder.TargetPriorities.BlockedKiteGenerators,
            TargetFinder.TargetPriorities.Goals,
            TargetFinder.TargetPriorities.KiteGenerators,
            TargetFinder.TargetPriorities.Blockers,
            TargetFinder.TargetPriorities.ColorBlockerMarbles,
            TargetFinder.TargetPriorities.RandomMarbles,
            TargetFinder.TargetPriorities.RandomMarblesWithBonuses
        };

        protected bool conveyorsMoved = true;
        /// <summary>
        /// Conveyor state: a moved flag that starts true, an idle-animation timer, a task tag and a
        /// cache of highlight widgets keyed by string.
        /// </summary>
        float conveyorIdleAnimationTimer = 6f;
        readonly object ConveyorMovementTaskTag = new object();

        Dictionary<string, Widget> conveyorHighlightsCache = new Dictionary<string, Widget>();

        /// <summary>
        /// Starts at -1, which no list index can equal.
        /// </summary>
        int lastWaterSoundIndex = -1;

        /// <summary>
        /// Falling tuning values: start speed 8, acceleration 5 and a cap of 12, plus the durations
        /// of the die and line-break effects.
        /// </summary>
        float ItemFallSpeed = 8f;
        float ItemFallAcceleration = 5f;
        float ItemFallMaxSpeed = 12f;
        float DieTime = 0.2f;
        float TurnLimitDieTime = 0.6f;
        float LineBreakSpeed = 0.08f;

        /// <summary>
        /// A separate System.Random instance, distinct from Toolbox.LogicRng, so rolls made from it
        /// do not advance that shared generator.
        /// </summary>
        public System.Random TrashingRng = BoardRandomProvider.New("PlayboardTrashingRng", null, "TrashingRng", 40);

        /// <summary>
        /// Read by IsItemKindAllowed and TryGetRandomBlockerBombItemKind. SetAllowedItems replaces
        /// the whole list.
        /// </summary>
        public List<ItemKind> AllowedItems = new List<ItemKind>();

        public int ScoreMultiplier = 1;
        /// <summary>
        /// Moves walkers in two phases. First it loops over every walker and advances movement,
        /// step attempts, arrival, flipping and charge effects. Then it removes the collected
        /// walkers and retires one empty path. Removal is deferred until after the loops because
        /// changing path.Walkers or Paths inside their own foreach would break the enumeration.
        /// </summary>
        private void UpdateWalkers(float delta)
        {
            // Created only when the first walker is ready to be collected, so frames with no
            // arrivals allocate nothing.
            List<Walker> walkersToCollect = null;

            foreach (var path in Paths)
            {
                foreach (var w in path.Walkers)
                {
                    // Holds the overshoot past zero, a value of zero or less. It is added back
                    // after a successful TryMoveWalker, so the new step starts already advanced by
                    // the time lost at the end of the old one.
                    var walkerMovingDelta = 0.0f;
                    var notifyWalkerIsMoving = false;
                    var walkerArriving = false;
                    if (w.IsMoving)
                    {
                        // Управление скоростью движения слона (перемещения мяча), считаю временем проигрывания его анимации "Moving".
                        var tt = 3.5f;
                        // На первой половине плиты скорость замедляется. Разгоняться все равно долго.
                        if (w.MoveFrac > 0.7f)
                        {
                            // MoveFrac counts down from the start of a tile toward 0, so values
                            // above 0.7 mean the walker has just set off. subSectionValue is the
                            // blend weight that moves the speed between 3.5 and 1.0.
                            var subSectionValue = (w.MoveFrac - 0.7f) / ItemWalkerSwapTime;
                            tt = subSectionValue.Lerp(tt, 1.0f);
                        }
                        // Будем помедленнее, если приближаемся к завершению движения по текущей плите
                        else if (w.MoveFrac < 0.2)
                        {
                            // For example, MoveFrac 0.1 gives a blend weight of 0.5 between 0.7
                            // and the current speed.
                            var subSectionValue = w.MoveFrac / 0.2f;
                            tt = subSectionValue.Lerp(0.7f, tt);
                        }
                        // The speed factor tt scales frame time. A walker at speed 3.5 spends
                        // about 1/3.5 of a second crossing the middle of a tile.
                        w.MoveFrac -= delta * tt;
                        // Example: MoveFrac 0.02 with a step of 0.05 leaves -0.03. That value is
                        // stored as the overshoot, and the fraction is clamped to 0.
                        if (w.MoveFrac <= 0.0f)
                        {
                            walkerMovingDelta = w.MoveFrac;
                            w.MoveFrac = 0.0f;
                            walkerArriving = true;
                        }
                        notifyWalkerIsMoving = true;
                    }

                    var walkerCell = GetCell(w.GetCell(0));
                    // A walker only tries to step when it owes steps or has been granted a free
                    // step.
                    if (w.PendingSteps > 0 || w.HaveFreeStep)
                    {
                        if (!w.HasArrived && !w.IsMoving)
                        {
                            // In frame-skip mode the walker does not wait for a hit or blocked
                            // animation to finish, because those animations are not being played.
                            if (Testing.Bot.FrameSkipMode || !w.InHitOrBlockedAnimation())
                            {
                                // A cell that a kite generator is targeting holds the walker in
                                // place until that is resolved.
                                if (!walkerCell.IsTargetedByKiteGenerator)
                                {
                                    var res = TryMoveWalker(w);
                                    // A Pending result changes no counters, so the same attempt is
                                    // made again on a later frame.
                                    if (res != WalkerMoveAttemptResult.Pending)
                                    {
                                        var wasPendingStep = false;

                                        // Any Success or Fail result uses up the free step and at
                                        // most one pending step.
                                        w.HaveFreeStep = false;
                                        if (w.PendingSteps > 0)
                                        {
                                            w.PendingSteps--;
                                            wasPendingStep = true;
                                        }

                                        if (res == WalkerMoveAttemptResult.Success)
                                        {
                                            notifyWalkerIsMoving = true;
                                            walkerArriving = false;
                                            w.MoveFrac += walkerMovingDelta;

                                            if (!Testing.Bot.Running)
                                            {
                                                w.Graphic.SwitchAnimation("Moving");
                                            }
                                        }
                                        else if (res == WalkerMoveAttemptResult.Fail)
                                        {
                                            // The blocked animation and cell break only happen
                                            // when a paid step failed. A failed free step just
                                            // marks the walker as arriving, so it settles back to
                                            // idle.
                                            if (wasPendingStep == true)
                                            {
                                                // The facing direction runs from the walker's
                                                // current cell (index 0) to its next cell (index 1).
                                                var direction = (w.GetCell(1) - w.GetCell(0)).ToDirection();
                                                var animationName = "CantMove";
                                                // Up and down always have their own animations. Left
                                                // and right variants are used only for half walkers;
                                                // everything else uses the generic CantMove.
                                                if (direction == Direction.Up)
                                                {
                                                    animationName = "CantMoveUp";
                                                }
                                                else if (direction == Direction.Down)
                                                {
                                                    animationName = "CantMoveDown";
                                                }
                                                else if (w.IsHalf)
                                                {
                                                    if (direction == Direction.Right)
                                                    {
                                                        animationName = "CantMoveRight";
                                                    }
                                                    else if (direction == Direction.Left)
                                                    {
                                                        animationName = "CantMoveLeft";
                                                    }
                                                }

                                                if (!Testing.Bot.FrameSkipMode)
                                                {
                                                    w.Graphic.RunAnimation(animationName);
                                                }

                                                BreakCellInFrontOfWalker(w, BreakType.Walker);

                                                // When the last owed step was spent on a failed
                                                // move, the walker gets a free retry if the next
                                                // cell is now clear (0) or only a cocoon.
                                                if (w.PendingSteps == 0)
                                                {
                                                    var nextCell = w.GetCell(1);
                                                    var block = GetCell(nextCell).blocked;
                                                    if (block == 0 || block == (int)SpecialFlags.Cocoon)
                                                    {
                                                        w.HaveFreeStep = true;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                walkerArriving = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The graphic follows the logical position only while moving or just starting.
                    // Frame-skip mode skips all graphic work.
                    if (notifyWalkerIsMoving && !Testing.Bot.FrameSkipMode)
                    {
                        UpdateWalkerGraphicPosition(w);
                    }

                    if (!Testing.Bot.FrameSkipMode && walkerArriving && w.InAnimation("Moving"))
                    {
                        w.Graphic.Tasks.Add(w.Graphic.BlendToAnimationTask(w.Graphic.DefaultAnimation, "Idle", 0.1));
                        // HasMoves is called only after the final step of a walker that is not
                        // collected, and only once the field, its animations and all conveyor
                        // belts are settled.
                        if (!w.HasArrived && !w.HaveFreeStep &&
                            w.PendingSteps <= 0 && IsFieldStatic() && IsFieldStatic2() && ConveyorBelts.Count <= 0)
                        {
                            HasMoves();
                        }
                    }

                    // A negative X scale marks a mirrored graphic. The scale is flipped only when
                    // its sign disagrees with IsFlipped.
                    var wasFlipped = w.IsFlipped;
                    if (!Testing.Bot.FrameSkipMode && wasFlipped != w.Graphic.Scale.X < 0f)
                    {
                        w.Graphic.Scale *= new Vector2(-1f, 1f);
                    }

                    if (!w.IsMoving && w.HasArrived)
                    {
                        var waitForComplete = false;
                        // Two half walkers on one path are paired. An arrived half waits while its
                        // partner has arrived but is still moving, so both are collected together.
                        if (w.IsHalf && path.Walkers.Count == 2)
                        {
                            var another = path.Walkers[0] == w ? path.Walkers[1] : path.Walkers[0];
                            waitForComplete = another.HasArrived && another.IsMoving;
                        }

                        if (!waitForComplete)
                        {
                            if (walkersToCollect == null)
                            {
                                walkersToCollect = new List<Walker>();
                            }
                            walkersToCollect.Add(w);
                        }
                    }

                    // A small state machine for the charge effect, advanced only when its previous
                    // animation has finished. From idle or cancel it starts stage 1 if any step is
                    // owed. Stage 1 goes to stage 1-to-2 with more than one step owed, or cancels
                    // with none. With exactly one owed step it stays as it is.
                    if (w.ChargeGfx != null && !w.ChargeGfx.DefaultAnimation.IsRunning)
                    {
                        if (w.ChargeGfxCurrentAnimation == null || w.ChargeGfxCurrentAnimation == "Def" ||
                            w.ChargeGfxCurrentAnimation == "Cancel_1" || w.ChargeGfxCurrentAnimation == "Cancel_2")
                        {
                            if (w.PendingSteps > 0) w.ChargeGfxRunAnimation("Charge_Stage_1");
                            // This is the last block of the loop body, so continue only skips the
                            // stage checks below.
                            continue;
                        }

                        if (w.ChargeGfxCurrentAnimation == "Charge_Stage_1")
                        {
                            if (w.PendingSteps > 1)
                                w.ChargeGfxRunAnimation("Charge_Stage_1To2");
                            else if (w.PendingSteps < 1)
                                w.ChargeGfxRunAnimation("Cancel_1");
                        }
                        else if (w.ChargeGfxCurrentAnimation == "Charge_Stage_1To2")
                        {
                            if (w.PendingSteps < 1)
                                w.ChargeGfxRunAnimation("Cancel_2");
                        }
                    }
                }
            }

            if (walkersToCollect != null)
            {
                foreach (var w in walkersToCollect)
                {
                    if (!Testing.Bot.Running)
                    {
                        WalkerCollected.SafeInvoke(w);
                    }
                    var cell = GetCell(w.GetCell(0));
                    // A cocoon under a collected walker is cleared, so the cell is no longer
                    // blocked by it.
                    if (cell.blocked == (int)SpecialFlags.Cocoon)
                    {
                        cell.blocked = 0;
                    }
                    w.Parent.Walkers.Remove(w);
                    AddScore(w.GetCell(0), The.Config.RemoveWalkerScore, 0, ItemKind.None, CellScoreType.Cell);
                }
                // One collect sound plays per batch, however many walkers were collected this
                // frame.
                The.SoundManager.PlaySound("ChibiCollect", "ChibiCollect", 0, 200);
            }

            // переходим на следующий путь, если this уже пройден...
            foreach (var path in Paths)
            {
                // Only the first empty path is removed per call, because Paths is changed inside
                // its own foreach. Any other empty path is handled on a later frame.
                if (path.Walkers.Count == 0)
                {
                    var pt = Toolbox.Last(path.Cells); // точка где сейчас находится слоник
                    // The count still includes this path. A result below 2 means no other path
                    // ends in the same cell, so the target graphic can be taken away.
                    if (NumPathTargetsInCell(pt) < 2)
                    {
                        var pathTexture = GetPathRenderOptions(path).TexturePath;
                        var targetNode = BoardAnimsFrame.FindNode("PathTargetRemove").Clone<Widget>();
                        walkersContainer.AddNode(targetNode);
                        targetNode["Target"].Sprite = new SerializableSprite(pathTexture);
                        targetNode.Position = CellCenter(pt);
                        targetNode.Scale = CellSize / targetNode.Size;
                        targetNode.RunAnimation("Start");
                        // The clone unlinks itself when its animation stops, so nothing else has
                        // to clean it up.
                        targetNode.AnimationStopped += targetNode.Unlink;

                        // The cell is kept from falling until the animation reaches its Stop
                        // marker, so items do not drop into the cell while the target is still
                        // shown there.
                        var delay = (float)targetNode.DefaultAnimation.Markers["Stop"].Time;
                        var cell = GetCell(pt);
                        cell.LockFromFalling(delay);
                    }
                    Paths.Remove(path);
                    break;
                }
            }
        }

        /// <summary>
        /// Counts every path whose last cell is pos, including paths that have no walkers left.
        /// </summary>
        private int NumPathTargetsInCell(IntVector2 pos)
        {
            return Paths.Sum(p => Toolbox.Last(p.Cells) == pos ? 1 : 0);
        }
        /// <summary>
        /// A base graphic with its own Idle animation is used as it is. Otherwise it is wrapped in
        /// a shared template whose Container is emptied and given the graphic; ids starting with
        /// "Half" get the heart template.
        /// </summary>
        protected override Widget CreateWalkerGfx(string id)
        {
            var res = base.CreateWalkerGfx(id);
            if (!res.TryRunAnimation("Idle"))
            {
                var isHaldWalker = id.StartsWith("Half");
                var w = BoardAnimsFrame[isHaldWalker ? "CommonHeartAni" : "CommonWalkerAni"].Clone<Widget>();
                w.Id = id;
                var a = w["Container"];
                a.Nodes.Clear();
                a.AddNode(res);
                res.CenterOnParent();
                w.RunAnimation("Idle");
                return w;
            }

            return res;
        }
        public int Score { get; set; }
        /// <summary>
        /// Only increases add to TotalSpawnedTicketManiaItems. For example, going 3 to 5 adds 2, 5
        /// to 0 adds nothing, and 0 to 2 adds 2 more, so the total only grows.
        /// </summary>
        public int SpawnedTicketManiaItems
        {
            get => spawnedTicketManiaItems;
            set
            {
                if (value > spawnedTicketManiaItems)
                {
                    TotalSpawnedTicketManiaItems += value - spawnedTicketManiaItems;
                }

                spawnedTicketManiaItems = value;
            }
        }
        public bool AtLeastOneTurnMade { get; private set; }
        public bool IsSqueezed { get; private set; }

        /// <summary>
        /// Selections start as InvalidCell, and several counters and timers start at negative
        /// values until they are set.
        /// </summary>
        private TaskList tasks = new TaskList();
        private RenderChain renderChain = new RenderChain();
        private float fallSpeed = 8f;
        private IntVector2 selectedCell = InvalidCell;
        public int comboCounter = -2;
        private int tipCheckCounter = -1;
        private float matchTipTimer = -1f;
        private float waveTimer = -1f;
        private IntVector2 windSelectedCell = InvalidCell;
        private IntVector2 stripesSelectedCell = InvalidCell;

        public Action<int, Vector2> OnTournamentPopup { get; set; }
        public Action<int, Vector2> OnTeamTournamentPopup { get; set; }

        public bool IsNotInitialDropItemsHappend { get; private set; }
        public bool IsHaveMatchesAfterFilling { get; private set; }
        public bool IsFirstTurnEnded { get; private set; }

        public event Action<IntVector2> OnWindPowerUpFirstCellSelected;
        public event Action OnWindPowerUpFirstCellDeselected;

        float bonusPitch = 1f;

        public Dictionary<ItemKind, int> ItemsOfKindDestoryed = new Dictionary<ItemKind, int>();
        public bool ShouldDrawScores = true;

        public bool ShowBombSpawnTips = true;
        public bool ShowLightningSpawnTips = true;

        /// <summary>
        /// A linear Contains over AllowedItems, so duplicate entries make no difference.
        /// </summary>
        public bool IsItemKindAllowed(ItemKind kind)
        {
            return AllowedItems.Contains(kind);
        }

        public bool IsItemKindAllowed(char ch)
        {
            return IsItemKindAllowed(LevelInfo.CharToItem(ch));
        }

        /// <summary>
        /// Clear empties the old list instance first, so any code still holding that list sees it
        /// empty. Then a new list is built from the characters; duplicates are kept, and a null
        /// string makes the LINQ Select throw.
        /// </summary>
        public void SetAllowedItems(string itemChars)
        {
            AllowedItems.Clear();
            AllowedItems = itemChars.Select(LevelInfo.CharToItem).ToList();
        }

        /// <summary>
        /// The finders and baking-mold templates are only created for playable boards. Both finders
        /// work against this board, and targetFinder draws from Toolbox.LogicRng.
        /// </summary>
        public PlayBoard(int version, bool playableBoard = true, Frame preloadedBoard = null) : base(version, playableBoard, preloadedBoard)
        {
            MatchedMarbles = new int[11];
            tornados = new List<Tornado>();
            cellScores = new List<CellScore>();
            foundMoves = new List<FoundMove>();
            projectiles = new List<BoardProjectile>();
            breakAnims = new List<Widget>();
            blockerBombs = new List<Item>();
            kiteBonuses = new List<KiteWithBonus>();

            if (playableBoard)
            {
                InitializeBakingMoldAnimTemplates();
                targetFinder = new TargetFinder(this, Toolbox.LogicRng);
                kiteGeneratorTargetFinder = new KiteGeneratorTargetFinder(this);
            }
        }

        /// <summary>
        /// Returns true while anything is still resolving: pending tasks, projectiles carrying
        /// keys, walkers with steps, met generator goals, dying match-arounds, uncounted wrapped
        /// candies, launching kites or moving tornados. Because &amp;&amp; binds tighter than ||,
        /// the three generator conditions form a single term.
        /// </summary>
        public bool LockControl()
        {
            if (
                shouldWaitPowerUp ||
                idleSteps != 0 ||
                Locked ||
                LockedByLastTurn ||
                tasks.HasTasks() ||
                baffleWallsBoard.AreBreakListsEmpty() == false ||
                ShowingInitialization ||
                projectiles.Any(c => c is KeyProjectile) ||
                Paths.Any(p => p.Walkers.Any(w => w.PendingSteps != 0 || w.HasArrived || w.HaveFreeStep)) ||
                GeneratorGoal > 0 && generatorCells.Any() &&
                HittedGenerators >= GeneratorGoal ||
                DyingMatchArounds > 0 ||
                CollectedWrappedCandies != (InitialWrappedCandiesCount - NumWrappedCandies(false)) ||
                KiteGenerators.Any(k => k.IsLaunching)
                )
            {
                return true;
            }

            foreach (var tornado in tornados)
            {
                if (tornado.moving)
                {
                    return true;
                }
            }

            // Also locks while an uncollected hidden object has every cell uncovered: no armour,
            // lock or baking mold, and any match-around at its last level.
            foreach (var ho in HiddenObjects.Where((ho) => ho.Collected == false))
            {
                bool areAllCellsNotLocked = ho
                    .Cells()
                    .Select(v => Cells[v.X, v.Y])
                    .All(c => c.armour == 0 && !c.BlockedByLock && !c.IsBakingMold && (!c.IsMatchAround || c.MatchAroundItem.Level == c.MatchAroundItem.NumLevels));

                if (areAllCellsNotLocked)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the inverse of hdl's local-to-world transform to take the mouse into board space.
        /// Floor, not truncation, maps slightly negative positions to -1: x = -10 with cell width
        /// 80 gives floor(-0.125) = -1. The result is written into the mouseCell field.
        /// </summary>
        public IntVector2 GetMouseCell()
        {
            var tr = hdl.LocalToWorldTransform;
            tr = tr.CalcInversed();
            var pos = tr.TransformVector(Input.MousePosition);
            mouseCell.X = (int)Math.Floor(pos.X / CellSize.X);
            mouseCell.Y = (int)Math.Floor(pos.Y / CellSize.Y);
            return mouseCell;
        }

        /// <summary>
        /// Same mapping as GetMouseCell, but for any world position, and it returns a new value
        /// without touching mouseCell.
        /// </summary>
        public IntVector2 GetCellPosition(Vector2 position)
        {
            var tr = hdl.LocalToWorldTransform;
            tr = tr.CalcInversed();
            var pos = tr.TransformVector(position);
            return new IntVector2
            {
                X = (int)Math.Floor(pos.X / CellSize.X),
                Y = (int)Math.Floor(pos.Y / CellSize.Y)
            };
        }

        /// <summary>
        /// Picks one allowed kind whose numeric value is above 2. If the list is null or no kind
        /// qualifies, it returns false, and kind is left as Marble1.
        /// </summary>
        private bool TryGetRandomBlockerBombItemKind(out ItemKind kind)
        {
            kind = ItemKind.Marble1;
            if (AllowedItems != null)
            {
                var validKinds = AllowedItems.Where(ik => (int)ik > 2).ToList();
                if (validKinds.Count > 0)
                {
                    kind = validKinds[Mathf.RandomInt(Toolbox.LogicRng, 0, validKinds.Count - 1)];
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns false outright when the event is off, inactive or complete, or in other excluded
        /// board modes. Otherwise the chance is based on items spawned on this board plus collected
        /// items, with the collected count divided back down while a multiplier is active: 30
        /// collected under a multiplier of 3 counts as 10.
        /// </summary>
        bool ShouldSpawnDecorativeItem()
        {
            if (DecorativeEventDisabled
                || The.EventManager.DecorativeEvent.IsActiveAndNotCompleted() == false
                || SoIndex != -1
                || TierReplay || decorativeItemTemplate == null)
                return false;

            var collectedItems = The.EventManager.DecorativeEvent.CurrentCollectedItems;
            var time = TimeServer.GetTime();
            if (The.EventManager.DecorativeEvent.IsMultiplierActive(time))
                collectedItems /= The.EventManager.DecorativeEvent.MultiplierValue;
            var chance = DecorativeEvent.GetDecorativeItemsSpawnChancePercent(SpawnedDecorativeItems + collectedItems);
            // The roll is a uniform float from 0 to ItemRotationSpringAcceleration, and it
            // succeeds when it does not exceed the chance.
            return Mathf.RandomFloat(Toolbox.LogicRng, 0f, ItemRotationSpringAcceleration) <= chance;
        }

        /// <summary>
        /// Same flow as ShouldSpawnDecorativeItem, but gated on the lite event's CanSpawnBoardItems
        /// and using its own spawn counter.
        /// </summary>
        bool ShouldSpawnDecorativeLiteItem()
        {
            var liteEvent = The.EventManager.DecorativeEventLite;

            if (DecorativeEventLiteDisabled
                || liteEvent.CanSpawnBoardItems() == false
                || SoIndex != -1
                || TierReplay || decorativeLiteItemTemplate == null)
                return false;

            var collectedItems = liteEvent.CurrentCollectedItems;
            var time = TimeServer.GetTime();
            if (liteEvent.IsMultiplierActive(time))
                collectedItems /= liteEvent.MultiplierValue;
            var chance = DecorativeEventLite.GetDecorativeItemsSpawnChancePercent(SpawnedDecorativeLiteItems + collectedItems);
            return Mathf.RandomFloat(Toolbox.LogicRng, 0f, ItemRotationSpringAcceleration) <= chance;
        }

        /// <summary>
        /// Unlike the decorative checks, it has no multiplier step. The chance comes from the
        /// running total of spawned items and ticketManiaPenalty.
        /// </summary>
        bool ShouldSpawnTicketManiaItem()
        {
            var ticketMania = The.EventManager.TicketMania;

            if (ticketMania.CanSpawnBoardItems() == false
                || SoIndex != -1
                || TierReplay || ticketManiaItemTemplate == null)
                return false;

            var chance = ticketMania.GetBoardItemsSpawnChancePercent(TotalSpawnedTicketManiaItems, ticketManiaPenalty);
            return Mathf.RandomFloat(Toolbox.LogicRng, 0f, ItemRotationSpringAcceleration) <= chance;
        }

        /// <summary>
        /// The three CanSpawn checks share the same base rules: a plain marble that is not
        /// ice-covered, chained, locked, a backpack, a gift, an ice bomb, keyed or turn-limited.
        /// Each also rejects marbles carrying either of the other two event items, so these checks
        /// never add a second kind of event item to one marble.
        /// </summary>
        bool CanSpawnDecorativeItem(Cell cell)
        {
            bool containsStarItem = false;
            var item = cell.Item;
            return item != null
                   && item.IsMarble
                   && !item.timeBonus
                   && cell.IsIce == false
                   && cell.BlockedByChain == false
                   && cell.BlockedByLock == false
                   && cell.blocked != (int)SpecialFlags.Backpack
                   && cell.blocked != (int)SpecialFlags.Gift
                   && item.iceBomb == false
                   && item.hasKey == false
                   && item.turnLimit == 0
                   && item.HasDecorativeLiteItem == false
                   && item.HasTicketManiaItem == false
                   && containsStarItem == false;
        }

        bool CanSpawnDecorativeLiteItem(Cell cell)
        {
            var item = cell.Item;
            return item != null
                   && item.IsMarble
                   && !item.timeBonus
                   && cell.IsIce == false
                   && cell.BlockedByChain == false
                   && cell.BlockedByLock == false
                   && cell.blocked != (int)SpecialFlags.Backpack
                   && cell.blocked != (int)SpecialFlags.Gift
                   && item.iceBomb == false
                   && item.hasKey == false
                   && item.turnLimit == 0
                   && item.HasDecorativeItem == false
                   && item.HasTicketManiaItem == false;
        }

        bool CanSpawnTicketManiaItem(Cell cell)
        {
            var item = cell.Item;
            return item != null
                   && item.IsMarble
                   && !item.timeBonus
                   && cell.IsIce == false
                   && cell.BlockedByChain == false
                   && cell.BlockedByLock == false
                   && cell.blocked != (int)SpecialFlags.Backpack
                   && cell.blocked != (int)SpecialFlags.Gift
                   && item.iceBomb == false
                   && item.hasKey == false
                   && item.turnLimit == 0
                   && item.HasDecorativeItem == false
                   && item.HasDecorativeLiteItem == false;
        }

        /// <summary>
        /// Checks are made in a fixed order (cornerstone, blocker bomb, trash, extra-moves bomb),
        /// and the first that fires returns. Counters further down the list are then not advanced
        /// on that call. A fresh Item is made each call and returned only when something spawns.
        /// </summary>
        public bool TryGenerateRandomNonMarbleItem(bool allowCornerStone, out Item result)
        {
            result = null;
            var workItem = new Item();

            if (SpawnMoreStones > 0)
            {
                // The counter advances even when cornerstones are not allowed here. Once it has
                // reached the interval, the next call that allows one spawns it straight away.
                stoneSpawnCounter += 1;

                if (stoneSpawnCounter >= StoneSpawnInterval && allowCornerStone == true)
                {
                    stoneSpawnCounter = 0;
                    SpawnMoreStones -= 1;

                    result = workItem;
                    result.kind = ItemKind.Cornerstone;

                    // The visual timer starts between -2.0 and -0.5.
                    workItem.cornerstoneVisualTimer = Mathf.RandomFloat(0.5f, 2.0f) * -1.0f;

                    return true;
                }
            }

            if (SpawnMoreBlockerBomb > 0)
            {
                blockerBombSpawnCounter++;
                // If no blocker-bomb kind qualifies, the counter keeps growing past the interval,
                // and the spawn is retried on each later call.
                if (blockerBombSpawnCounter >= BlockerBombSpawnInterval &&
                    TryGetRandomBlockerBombItemKind(out var kind))
                {
                    blockerBombSpawnCounter = 0;
                    SpawnMoreBlockerBomb--;

                    result = workItem;
                    result.kind = ItemKind.BlockerBomb;
                    result.blockerBombBasisItemKind = kind;

                    return true;
                }
            }

            // Counts down from TrashPeriod. The first call with the counter at 0 only reloads it,
            // so with TrashPeriod 4 the first trash comes on the fifth call and then every fourth.
            // A TrashPeriod of 0 or less never spawns trash.
            if (trashSpawnCounter > 0)
            {
                trashSpawnCounter--;
                if (trashSpawnCounter == 0)
                {
                    trashSpawnCounter = TrashPeriod;

                    result = workItem;
                    result.kind = ItemKind.Trash1;

                    return true;
                }
            }
            else
            {
                trashSpawnCounter = TrashPeriod;
            }

            if (SpawnMoreExtraMovesBombs > 0)
            {
                extraMovesBombSpawnCounter++;
                if (extraMovesBombSpawnCounter >= ExtraMovesBombSpawnInterval)
                {
                    extraMovesBombSpawnCounter = 0;
                    SpawnMoreExtraMovesBombs--;

                    result = workItem;
                    result.kind = ItemKind.ExtraMovesBomb;

                    return true;
                }
            }

            return false;
        }

        // поле "статично", т.е. нет допдвижений
        public bool IsFieldStatic()
        {
            // Returns false on the first cell that is still changing: a lock opening, an item out
            // of its Normal state, a pending match-around break, or a launching kite generator.
            // This check relies on a kite-generator cell always holding an item.
            for (var i = 0; i < width; i++)
            {
                for (var j = 0; j < height; j++)
                {
                    var cell = cells[i, j];
                    if (cell != null)
                    {
                        if (cell.LockOpeningTimer > 0.0f ||
                            cell.Item != null && cell.state != ItemState.Normal)
                        {
                            return false;
                        }

                        if (cell.IsMatchAround)
                        {
                            if (cell.MatchAroundRequestForBreakHorz ||
                                cell.MatchAroundRequestForBreakVert)
                            {
                                return false;
                            }
                        }

                        if (cell.IsKiteGenerator && cell.Item.KiteGenerator.IsLaunching)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Only free steps count here. Pending steps are not checked.
        /// </summary>
        private bool IsWalkersStatic()
        {
            foreach (var path in Paths)
            {
                foreach (var w in path.Walkers)
                {
                    if (w.HaveFreeStep)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        // поле "статично", т.е. нет допдвижений и анимаций
        public bool IsFieldStatic2()
        {
            // A stricter test than IsFieldStatic. It also waits for block spawns, baffle-wall
            // breaks, free walker steps, blocker-bomb progress catching up with collected items,
            // auto-destroy timers and per-cell fall, break and lock timers.
            if (blockSpawnTimer > 0.0f ||
                baffleWallsBoard.AreBreakListsEmpty() == false ||
                IsWalkersStatic() == false)
            {
                return false;
            }

            for (var i = 0; i < width; i++)
            {
                for (var j = 0; j < height; j++)
                {
                    if (cells[i, j] != null)
                    {
                        if (cells[i, j].Item != null &&
                            (cells[i, j].Item.blockerBombCollectedItems != cells[i, j].Item.blockerBombProgress ||
                             cells[i, j].state != ItemState.Normal ||
                             cells[i, j].Item.autoDestroyTimer > 0.0f))
                        {
                            return false;
                        }

                        if (cells[i, j].lockedFromFallingTimer > 0 ||
                            cells[i, j].autoBreakTimer > 0 ||
                            cells[i, j].LockOpeningTimer > 0)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        public void ReplaceMatchedItemsOnNextArea()
        {
            ReplaceMatchedItems(true);
        }

        /// <summary>
        /// Rerolls marbles in matched areas until a whole pass changes nothing, because a reroll
        /// can create new matches. It stops after 20 passes even if matches remain. Predefined
        /// items are never changed, so a match made only of them ends the loop.
        /// </summary>
        private void ReplaceMatchedItems(bool onNextLongboardAreas = false)
        {
            var attemptsLeft = 20;
            var changedSomething = true;
            while (changedSomething && attemptsLeft > 0)
            {
                changedSomething = false;
                FindMatches((lt, rb) =>
                {
                    for (var i = lt.X; i <= rb.X; i++)
                    {
                        for (var j = lt.Y; j <= rb.Y; j++)
                        {
                            var cell = cells[i, j];
                            if (cell.Item == null || cell.Item.predefined)
                            {
                                continue;
                            }

                            // Only cells whose longboard-lock flag equals the argument are
                            // rerolled. Cells in the other set are left as they are.
                            if (cell.isLockedByLongboard == onNextLongboardAreas)
                            {
                                cell.Item.kind = RandomMarbleKind(ItemKind.None, cell.SpawnWeights ?? CustomSpawnWeights);
                                changedSomething = true;
                            }
                        }
                    }
                }, onNextLongboardAreas);
                attemptsLeft--;
            }
        }

        /// <summary>
        /// Throws unless the cell holds a Random item or a blocker bomb with a Random basis. It
        /// rerolls until none of the four orthogonal neighbours has the same kind, which is
        /// stricter than avoiding a three-in-a-row.
        /// </summary>
        private ItemKind CreateItemKindFromRandom(Cell cell, int cellX, int cellY)
        {
            var isRandomBlockerBomb = cell?.Item != null
                                      && cell.Item.kind == ItemKind.BlockerBomb
                                      && cell.Item.blockerBombBasisItemKind == ItemKind.Random;
            if (cell == null || cell.Item == null || !(cell.Item.kind == ItemKind.Random || isRandomBlockerBomb))
            {
                throw new ArgumentException("The cell must contain random item or color bomb with a random item");
            }

            var attempts = 0;
            var hasHorizontalMatch = true;
            var hasVerticalMatch = true;
            var kind = ItemKind.None;

            // The local function reads the variable kind, so each check tests the roll just made.
            bool HasSameKindAt(int x, int y) =>
                IsValidCell(x, y) && cells[x, y].Item != null && cells[x, y].Item.kind == kind;

            do
            {
                attempts++;
                kind = RandomMarbleKind(ItemKind.None, cell.SpawnWeights ?? CustomSpawnWeights);
                // Blocker bombs skip kinds of value 2 or below. The continue goes to the while
                // test, where the match flags from the earlier roll (initially true) are still
                // set, so the loop rolls again.
                if (cell.Item.kind == ItemKind.BlockerBomb && (int)kind <= 2)
                {
                    continue;
                }

                hasHorizontalMatch = HasSameKindAt(cellX - 1, cellY) | HasSameKindAt(cellX + 1, cellY);
                hasVerticalMatch = HasSameKindAt(cellX, cellY - 1) | HasSameKindAt(cellX, cellY + 1);

                // After 1000 attempts it gives up and returns the last roll, even if that roll
                // matches a neighbour.
                if (attempts > 1000)
                {
                    Logger.Write("[PlayBoard]: Cannot create random marble without a match");
                    return kind;
                }
            } while (hasHorizontalMatch || hasVerticalMatch);

            return kind;
        }

        /// <summary>
        /// Pre-rolls 1024 spawns for each spawn point. Special items go into one shared queue,
        /// tagged with a running index over all spawns (the second spawn's rolls are numbered from
        /// 1024). Marbles go into that spawn's own list. These rolls advance the counters used by
        /// TryGenerateRandomNonMarbleItem.
        /// </summary>
        public void StabilizeSpawns()
        {
            stabilizeSpawns = true;
            spawnsQueue = new Dictionary<IntVector2, List<Item>>();
            specialsSpawnsQueue = new Queue<(ulong, Item)>();

            ulong spawnIndex = 0;
            foreach (var spawn in spawns)
            {
                spawnsQueue[spawn] = new List<Item>();
                var random = cells[spawn.X, spawn.Y].SpawnWeights ?? CustomSpawnWeights;

                for (var i = 0; i < 1024; i++)
                {
                    var allowCornerStone = allowStonesSpawnEverywhere || GetCell(spawn).cornerstoneSpawner;

                    if (TryGenerateRandomNonMarbleItem(allowCornerStone, out var item))
                    {
                        specialsSpawnsQueue.Enqueue((spawnIndex, item));
                    }
                    else
                    {
                        spawnsQueue[spawn].Add(new Item { kind = RandomMarbleKind(ItemKind.None, random) });
                    }

                    spawnIndex++;
                }
            }
        }

        public event Action AfterBlockerBombBlast;

        private bool IsInPowerUpMode(PowerUpType powerUp)
        {
            return PowerUpMode.HasValue && PowerUpMode.Value == powerUp;
        }

        /// <summary>
        /// The recorder is told on every call, before the state changes. The return value says
        /// whether this power-up is now active; calling it while a different power-up is active
        /// replaces that one.
        /// </summary>
        public bool TogglePowerUpMode(PowerUpType powerUp)
        {
            TogglePowerUpModeForRecorder?.Invoke(powerUp);

            if (IsInPowerUpMode(powerUp))
            {
                PowerUpMode = null;
                return false;
            }

            PowerUpMode = powerUp;
            return true;
        }

        /// <summary>
        /// Acts, and notifies the recorder, only when this power-up is the active one.
        /// </summary>
        public void DisablePowerUpMode(PowerUpType powerUp)
        {
            if (IsInPowerUpMode(powerUp))
            {
                TogglePowerUpModeForRecorder?.Invoke(powerUp);
                PowerUpMode = null;
            }
        }

        /// <summary>
        /// A lazy iterator over foundMoves. Changing that list while enumerating makes the List
        /// enumerator throw.
        /// </summary>
        IEnumerable<FoundMove> MovesByPriority(int priority)
        {
            foreach (var fm in foundMoves)
            {
                if (fm.priority == priority) yield return fm;
            }
        }

        /// <summary>
        /// Created with the parameterless System.Random constructor, so it is not tied to
        /// Toolbox.LogicRng's sequence.
        /// </summary>
        System.Random generatorRandom = new System.Random();

        int generatorIdleTurns = 2;

        List<Widget> gravityFXWidgetsCache = new List<Widget>();

        /// <summary>
        /// A set, so adding the same widget twice keeps a single entry.
        /// </summary>
        public HashSet<Widget> HitedGeneratorCameraPhotos = new HashSet<Widget>();
    }
}
