/*
 * Runs one kite generator on the board. A state machine counts Hit commands, and the third one
 * enters Launch, whose entry action sets one charge and raises IsLaunching. The board then runs
 * Launch: it damages the open orthogonal neighbours, fires one projectile at a target cell,
 * re-locks every animation state and fires Close to return to Ready. Alongside this, a task
 * attached to Widget plays each state's animation in order, and each one waits until a transition
 * callback clears its StateLocked flag. When the bot is running, the visual steps are skipped and
 * cells are destroyed at once.
 */
using System.Collections.Generic;
using Lime;
using Match.BoardLogger;
using Match.StateMachine;
using Match.Testing;

namespace Match;

public partial class PlayBoard
{
    /// <summary>
    /// Drives one pinwheel blocker. Three Hits go Ready → Steady → PreLaunch → Launch. Close
    /// returns it to Ready. While it is launching, further hits are ignored.
    /// </summary>
    public class KiteGeneratorController
    {
        public enum KiteGeneratorCommands
        {
            Hit,
            Close,
        }

        public enum KiteGeneratorState
        {
            Ready,
            Steady,
            PreLaunch,
            Launch,
        }

        public Item Item;
        public Widget Widget;
        public Widget PeenWheelWidget;
        public Widget LongPetardVisualTemplate, ShortPetardVisualTemplate;
        
        /// <summary>
        /// Set to 1 on entry into Launch and set back to 0 after Launch finishes. LaunchTask uses
        /// it as the number of projectiles to fire.
        /// </summary>
        public int ChargesCount { get; private set; }
        /// <summary>
        /// Raised on entry into Launch and cleared during LaunchTask's cleanup. ApplyHit drops
        /// every hit while it is set.
        /// </summary>
        public bool IsLaunching { get; private set; }
        /// <summary>
        /// Filled only by InitializeAnimationsQueue. The transition callbacks index it by state, so
        /// a Hit that arrives before that call throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<KiteGeneratorState, KiteGeneratorAnimationState> animations = new ();
        private readonly StateMachine<KiteGeneratorState, KiteGeneratorCommands> stateMachine;
        /// <summary>
        /// Both the queue task and the cleanup loops walk the states in this cached sequence.
        /// </summary>
        private readonly IEnumerable<KiteGeneratorState> cachedStates;

        public KiteGeneratorState State => stateMachine.State;
        
        public KiteGeneratorController(KiteGeneratorState initialState = KiteGeneratorState.Ready)
        {
            StateMachineBuilder<KiteGeneratorState, KiteGeneratorCommands> builder = new();
            // Each Hit moves one step forward. PreLaunch to Launch has no transition action,
            // because Launch's entry action, AccumulateLaunch, unlocks that animation instead. The
            // only command configured on Launch is Close.
            builder.Configure(KiteGeneratorState.Ready)
                .ConfigureTransition(KiteGeneratorCommands.Hit, KiteGeneratorState.Steady, () => OnSteady());
            builder.Configure(KiteGeneratorState.Steady)
                .ConfigureTransition(KiteGeneratorCommands.Hit, KiteGeneratorState.PreLaunch, () => OnPreLaunch());
            builder.Configure(KiteGeneratorState.PreLaunch)
                .ConfigureTransition(KiteGeneratorCommands.Hit, KiteGeneratorState.Launch);
            builder.Configure(KiteGeneratorState.Launch)
                .ConfigureTransition(KiteGeneratorCommands.Close, KiteGeneratorState.Ready, () => OnReady())
                .OnEntry(AccumulateLaunch);
            stateMachine = builder.Build(initialState);
            cachedStates = Toolbox.GetEnumValues<KiteGeneratorState>();
        }
        
        /// <summary>
        /// Each callback only clears the lock on its target state's animation.
        /// UpdateAnimationsQueueTask does the actual playing.
        /// </summary>
        void OnReady() => animations[KiteGeneratorState.Ready].StateLocked = false;

        void OnSteady() => animations[KiteGeneratorState.Steady].StateLocked = false;

        void OnPreLaunch() => animations[KiteGeneratorState.PreLaunch].StateLocked = false;

        void AccumulateLaunch()
        {
            animations[KiteGeneratorState.Launch].StateLocked = false;
            // The count is assigned rather than incremented, so one launch fires one projectile
            // however many hits arrived.
            ChargesCount = 1;
            IsLaunching = true;
        }

        /// <summary>
        /// Plays the queued state animations in enum order. Each one waits until its state is
        /// unlocked. Skipped entries are consumed once and then played on later passes. With the
        /// bot running, the task only yields each frame. Ready is re-locked after every pass.
        /// </summary>
        IEnumerator<object> UpdateAnimationsQueueTask()
        {
            // The loop never ends, so it runs for as long as Widget runs its tasks.
            while (true)
            {
                if (!Bot.Running)
                {
                    foreach (var state in cachedStates)
                    {
                        if (!animations[state].SkipOnInitialize)
                        {
                            // The whole queue waits on this state's lock. Later states stay behind
                            // it even if they are already unlocked, which keeps the charge-up
                            // animations in order.
                            yield return Task.WaitWhile(() => animations[state].StateLocked);
                            yield return animations[state].Play();
                        }
                        else
                        {
                            // A skipped state is consumed here without being played. Its lock is
                            // left as it is, so the next pass plays it once it is unlocked.
                            animations[state].SkipOnInitialize = false;
                        }
                    }
                }
                else
                {
                    yield return null;
                }
                // Re-locking Ready means its animation plays again only after LaunchTask unlocks
                // it. For example, a generator restored in Steady skips Ready and Steady once and
                // waits on PreLaunch for the next Hit. After the launch cleanup, it plays Ready on
                // the following pass.
                animations[KiteGeneratorState.Ready].StateLocked = true;
            }
        }

        /// <summary>
        /// Splash damage comes first. Targets are flagged only after that, and the charge is reset
        /// once the projectiles are done.
        /// </summary>
        public IEnumerator<object> Launch(KiteGeneratorDamageZone damageZone, PlayBoard board)
        {
            yield return SplashDamageTask(board, damageZone.SplashZone);
            foreach (var target in damageZone.TargetCells)
            {
                // The flag stays set until LaunchTask's cleanup clears it for the same list of
                // cells.
                target.IsTargetedByKiteGenerator = true;
            }
            // ChargesCount is read here, before the reset below. Close has already fired by the
            // time this task returns.
            yield return LaunchTask(damageZone.TargetCells, board, ChargesCount);
            ChargesCount = 0;
        }

        /// <summary>
        /// Collects the four orthogonal neighbours of dst. It excludes cells off the board, cells
        /// behind an unbreakable wall, and cells locked by a longboard or a lock. The rotation
        /// values orient the damage effect.
        /// </summary>
        public List<SplashDamagedCellInfo> GetKiteGeneratorDamageZone(Board board, IntVector2 dst)
        {
            List<SplashDamagedCellInfo> zone = new List<SplashDamagedCellInfo>();
            // The wall check looks from dst toward the candidate cell. For dst (3,5), the left
            // neighbour (2,5) is tested with direction (-1,0) and rotation 90. A generator on the
            // board edge gets fewer than four entries.
            void TryAdd(int x, int y, float rotation)
            {
                var cell = board.GetCellSafe(x, y);
                if (
                    cell != null && 
                    !board.IsWallOnDirection(dst.X, dst.Y, new IntVector2(x, y) - dst, WallDetectionMode.OnlyUnbreakable) && 
                    !cell.isLockedByLongboard && !cell.BlockedByLock)
                {
                    zone.Add(new SplashDamagedCellInfo(){ Cell = cell, Rotation = rotation});
                }
            }

            TryAdd(dst.X - 1, dst.Y, 90);
            TryAdd(dst.X + 1, dst.Y, -90);
            TryAdd(dst.X, dst.Y - 1, 180);
            TryAdd(dst.X, dst.Y + 1, 0);
            return zone;
        }

        /// <summary>
        /// Used on the bot path. It destroys the cell just as DamageZoneDrain does, but without the
        /// effect or the 0.3 second wait.
        /// </summary>
        void DestroyCellByKiteGeneratorImmediate(PlayBoard board, Cell cell)
        {
            board.DestroyCell(cell.Position.X, cell.Position.Y, BreakType.KiteGenerator);
            cell.LockFromFalling(0.5f);
        }

        private IEnumerator<object> SplashDamageTask(PlayBoard board, List<SplashDamagedCellInfo> damageZone)
        {
            // Plays the damage effect at the cell centre and waits 0.3 seconds before destroying
            // the cell. The falling lock keeps items from dropping into the cell for 0.5.
            IEnumerator<object> DamageZoneDrain(Cell cell, float rotation)
            {
                IntVector2 pos = cell.Position;
                board.PlayKiteGeneratorDamageEffect(board.CellCenter(pos.X, pos.Y), rotation, "Start");
                yield return 0.3f;
                board.DestroyCell(cell.Position.X, cell.Position.Y, BreakType.KiteGenerator);
                cell.LockFromFalling(0.5f);
            }
            
            IEnumerator<object> DamageNearBlockedTargets()
            {
                void TryDamage(IntVector2 target)
                {
                    var targetCell = board.GetCellSafe(target);
                    if (targetCell != null && targetCell.Item != null && !targetCell.isLockedByLongboard)
                    {
                        // The force points from the target item toward the generator item. A
                        // generator at (100,100) and a target at (140,60) give (-40,40).
                        targetCell.Item.shakeEffectForce = Item.position - targetCell.Item.position;
                        targetCell.Item.shakeEffectTimer = DefaultDieTime;
                    }
                }

                // The diagonal and two-step neighbours only shake after the die delay. They take
                // no damage.
                yield return DefaultDieTime;
                // Offsets are taken from the generator's cell at the moment the delay ends.
                // Off-board cells, empty cells and longboard-locked cells are passed over.
                TryDamage(Item.cell.Position + new IntVector2(1, 1));
                TryDamage(Item.cell.Position + new IntVector2(1, -1));
                TryDamage(Item.cell.Position + new IntVector2(-1, 1));
                TryDamage(Item.cell.Position + new IntVector2(-1, -1));
                TryDamage(Item.cell.Position + new IntVector2(2, 0));
                TryDamage(Item.cell.Position + new IntVector2(-2, 0));
                TryDamage(Item.cell.Position + new IntVector2(0, 2));
                TryDamage(Item.cell.Position + new IntVector2(0, -2));
            }

            // The visual steps are skipped while the bot runs.
            if (!Bot.Running)
            {
                yield return Widget;
            }

            if (!Bot.Running)
            {
                // Copies the pinwheel's rotation, measured relative to the generator widget, onto
                // the flying kite so that the launch effect starts at the same angle.
                var angle = Widget["Pinwheel_RedGroup"].CalculateRotationUpToWidget(Widget);
                PeenWheelWidget["KiteFly"].Rotation = angle;
                PeenWheelWidget.Position = Widget.Position;
                PeenWheelWidget.RunAnimation("Start");
                Widget.RunAnimation("Launch");
            }
            
            // Passed by ref to every BreakWallOnDirection call, so the count builds up across the
            // whole damage zone.
            var eatCount = 0;
            // The shake task runs on Widget in parallel and is not awaited.
            Widget.Tasks.Add(DamageNearBlockedTargets());
            foreach (var cellAndRotation in damageZone)
            {
                var targetCell = cellAndRotation.Cell;
                var targetRotation = cellAndRotation.Rotation;
                // A neighbour is damaged only when the wall check toward it passes.
                if (board.BreakWallOnDirection(Item.cell.Position.X, Item.cell.Position.Y, (targetCell.Position - Item.cell.Position), ref eatCount))
                {
                    if (!Bot.Running)
                    {
                        // Drains are added to Widget's tasks and are not awaited. SplashDamageTask
                        // therefore returns before the 0.3 second destruction, and LaunchTask
                        // starts waiting for the pinwheel meanwhile.
                        Widget.Tasks.Add(DamageZoneDrain(targetCell, targetRotation));
                    }
                    else
                    {
                        DestroyCellByKiteGeneratorImmediate(board, targetCell);
                    }
                }
            }
        }

        private IEnumerator<object> LaunchTask(List<Cell> targetCells, PlayBoard board, int launches)
        {
            if (!Bot.Running)
            {
                // Waits for the pinwheel launch animation to reach its "Ended" marker before any
                // projectile appears.
                yield return TaskExtensions.WaitUntilMarker(PeenWheelWidget, "Ended");
            }
            
            // Fires only when there are at least as many targets as launches. Otherwise nothing is
            // fired, but the cleanup below still runs.
            for (var i = 0; i < launches && targetCells.Count >= launches; i++)
            {
                // Stays null on the bot path, where no projectile is created.
                KiteProjectile prj = null;
                if (Bot.Running)
                {
                    DestroyCellByKiteGeneratorImmediate(board, targetCells[i]);
                }
                else
                {                    
                    var targetDest = targetCells[i].Position;
                    var kiteSourcePosition = board.CellCenter(Item.cell.Position);
                    Widget prjWidget = null;
                    // With CellSize.X at 80, any target farther than 240 units from the
                    // generator's centre gets the long visual.
                    var delta = board.CellCenter(targetDest) - kiteSourcePosition;
                    // Targets more than three cell widths away use the long projectile visual.
                    if (delta.Length > CellSize.X * 3)
                    {
                        prjWidget = LongPetardVisualTemplate.Clone<Widget>();
                    }
                    else
                    {
                        prjWidget = ShortPetardVisualTemplate.Clone<Widget>();
                    }

                    var properties = new KiteProjecileProperties
                    {
                        KiteWidget = prjWidget,
                        KiteFX = "GeneratedPetardHitFX",
                        ShouldColorized = false
                    };
                    // The target cell's carpet flag goes along with the projectile to the board
                    // call.
                    prj = board.DestroyCellWithKiteGenerator(
                        kiteSourcePosition, targetDest, properties, targetCells[i].HasCarpet);

                    yield return TaskExtensions.WaitUntilMarker(prj.Widget, "AfterBorn");
                    var angle = PeenWheelWidget["Pinwheel_RedGroup"].CalculateRotationUpToWidget(PeenWheelWidget);
                    var prjAngle = prj.Widget.Rotation;
                    // Subtracting the projectile's own rotation makes the kite match the pinwheel
                    // on screen. A pinwheel at 30 degrees and a projectile at 10 degrees give
                    // KiteFly 20.
                    prj.Widget["KiteFly"].Rotation = angle - prjAngle;

                    var prjResultAngle = prj.Widget["Pin"].CalculateRotationUpToWidget(The.World);
                    // Pin's rotation is set to the negative of its computed rotation relative to
                    // the world.
                    prj.Widget["Pin"].Rotation = -prjResultAngle;

                    yield return PeenWheelWidget.RunAnimation("Def");
                    // Projectiles fire one at a time. Each waits for the previous one to die.
                    yield return Task.WaitWhile(() => !prj.IsDead());
                }
            }

            if (!Bot.Running)
            {
                Widget.RunAnimation("Resume");
            }
            // Launching is cleared before Close fires, so ApplyHit passes hits to the state
            // machine again from this point on.
            IsLaunching = false;
            
            // All states are re-locked, then Ready is unlocked before Close fires, so the queue
            // can play the Ready animation.
            foreach (var state in cachedStates)
            {
                animations[state].StateLocked = true;
                // Clearing the skip flags stops restored skip-once marks from suppressing plays on
                // later passes.
                animations[state].SkipOnInitialize = false;
            }
            foreach (var cell in targetCells)
            {
                // Every flagged cell is cleared, including targets beyond the launch count that
                // were flagged but not hit.
                cell.IsTargetedByKiteGenerator = false;
            }
            animations[KiteGeneratorState.Ready].StateLocked = false;
            stateMachine.Fire(KiteGeneratorCommands.Close);
        }

        /// <summary>
        /// Starts the animation that matches the current state. Launch has no case, so a generator
        /// in Launch gets no animation call here.
        /// </summary>
        public void SyncFinalAnimationStateWithKiteGeneratorState()
        {
            switch (stateMachine.State)
            {
                case KiteGeneratorState.Ready:
                    Widget.RunAnimation("Ready");
                    break;
                case KiteGeneratorState.Steady:
                    Widget.RunAnimation("Steady");
                    break;
                case KiteGeneratorState.PreLaunch:
                    Widget.RunAnimation("Pre-Launch").Advance(0);
                    break;
            }
        }

        /// <summary>
        /// Must run after Widget is set and before hits arrive. Every state up to and including the
        /// saved one is marked skip-once and unlocked, so a restored generator doesn't replay the
        /// charge-ups it already went through.
        /// </summary>
        public void InitializeAnimationsQueue()
        {
            var savedState = stateMachine.State;
            var foundCurrentState = false;
            foreach (var state in cachedStates)
            {
                // Each state's animation is named after the hit that enters it: the first Hit
                // gives Steady and plays "Hit1".
                var markerId = state switch
                {
                    KiteGeneratorState.Ready => "Ready",
                    KiteGeneratorState.Steady => "Hit1",
                    KiteGeneratorState.PreLaunch => "Hit2",
                    KiteGeneratorState.Launch => "Hit3",
                    _ => null,
                };
                animations[state] = new KiteGeneratorAnimationState(markerId, Widget);
                // Example: with a saved PreLaunch, Ready, Steady and PreLaunch are unlocked and
                // marked to skip once, while Launch stays locked until the next Hit.
                if (!foundCurrentState)
                {
                    animations[state].SkipOnInitialize = true;
                    animations[state].StateLocked = false;
                    if (state == savedState)
                    {
                        foundCurrentState = true;
                    }
                }
            }
            // The queue task belongs to Widget's task list, so it advances when Widget is updated.
            Widget.Tasks.Add(UpdateAnimationsQueueTask());
        }

        public void ApplyHit()
        {
            if (!IsLaunching)
            {
                stateMachine.Fire(KiteGeneratorCommands.Hit);
            }
        }

        /// <summary>
        /// Animation gate for one state. It starts locked, holds an optional skip-once mark, and
        /// plays the animation named by its marker id on Widget.
        /// </summary>
        class KiteGeneratorAnimationState
        {
            public bool StateLocked = true;
            public bool SkipOnInitialize;
            private readonly string markerId;
            private readonly Widget widget;

            public KiteGeneratorAnimationState(string markerId, Widget widget)
            {
                this.markerId = markerId;
                this.widget = widget;
            }

            public Animation Play()
            {
                // Playing clears the skip mark, so a later pass does not skip this state.
                SkipOnInitialize = false;
                return widget.RunAnimation(markerId);
            }
        }
        public void Update(float delta)
        {
            // The widget follows the item's position plus the conveyor offset. Its scale
            // multiplies the swap scale, the conveyor modifier and the item's zoom factor.
            Widget.Position = Item.position + Item.cell.ConveyorOffset;
            // The pinwheel spins only while the cell is still a generator and is not locked.
            Widget.Scale = CalculateSwappingCellScale(Item.cell) * Item.cell.ConveyorScaleModifier * Item.zoomInFactor;
            // Checks that the cell's blocker is still the kite generator and that no lock is on
            // it.
            if (Item.cell.blocked == (int)BlockerType.KiteGenerator && 
                !Item.cell.BlockedByLock)
            {
                Widget["Pinwheel"].AnimationSpeed = 1;
            }
            else
            {
                Widget["Pinwheel"].AnimationSpeed = 0;
            }

            // Both widgets are advanced here with the same delta. A null PeenWheelWidget is passed
            // over.
            Widget?.Update(delta);
            PeenWheelWidget?.Update(delta);
        }
        /// <summary>
        /// One damage-zone entry: the cell and the angle at which to play its damage effect.
        /// </summary>
        public struct SplashDamagedCellInfo
        {
            public Cell Cell;
            public float Rotation;
        }
    }
}
