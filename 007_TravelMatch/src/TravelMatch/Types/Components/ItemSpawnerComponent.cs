/*
 * Spawns many copies of its owner widget at staggered times, each playing one named animation, and
 * pools finished copies for reuse. A Play or Stop trigger key on Action, or a direct Spawn call,
 * starts the work. Spawn draws one delay per item from DelayGenerator and runs a tagged coroutine
 * on the owner that clones or reuses a widget whenever a delay has passed. Each copy is randomized
 * by its IItemRandomizerComponent descendants, inserted into the owner's parent, and counted in a
 * SpawnContext that callers can wait on. When the coroutine finishes, it disposes every copy it
 * cloned.
 */
using System;
using System.Collections.Generic;
using Lime;
using Yuzu;

namespace TravelMatch.Types.Components
{
    [TangerineMenuPath("Randomizer/Spawner")]
    [TangerineRegisterComponent]
    [AllowedComponentOwnerTypes(typeof(Widget))]
    public class ItemSpawnerComponent : NodeBehavior
    {
        [YuzuMember]
        public string AnimationId { get; set; }

        [YuzuMember]
        public IDelayGenerator DelayGenerator { get; set; } = new NormalDistributionGenerator();

        [YuzuMember]
        public string MarkerId { get; set; }

        [YuzuMember]
        public int ItemsCount { get; set; } = 50;

        [YuzuMember]
        public bool InsertAfterOriginalWidget { get; set; }

        public event Action ItemAnimationCompleted;

        [TriggerAttribute]
        [TangerineKeyframeColor(17)]
        public SpawnerActions Action { get; set; }
        /// <summary>
        /// Set on clones so that trigger keys copied into them are ignored and a clone never starts
        /// spawning of its own.
        /// </summary>
        private bool isSpawnedClone;
        public enum SpawnerActions
        {
            Play,
            Stop
        }

        /// <summary>
        /// Progress shared between the spawn coroutine and its callers. Every wait returns as soon
        /// as Ended is set.
        /// </summary>
        public class SpawnContext
        {
            public int AnimationsCompleted;
            public int ItemsSpawned;
            public int RequiredCount;
            public Dictionary<string, int> TriggersReached;
            public bool Ended;
            public ItemSpawnerComponent Owner;
            
            public WaitPredicate WaitSpawnCompleted()
            {
                return Task.WaitWhile(()=> !Ended && ItemsSpawned < RequiredCount);
            }
            
            public WaitPredicate WaitAnimationCompleted()
            {
                return Task.WaitWhile(()=> !Ended && AnimationsCompleted < RequiredCount);
            }
            
            public WaitPredicate WaitFirstItemSpawned()
            {
                return Task.WaitWhile(()=> !Ended && ItemsSpawned == 0);
            }
            
            public WaitPredicate WaitFirstItemAnimationCompleted()
            {
                return Task.WaitWhile(()=> !Ended && AnimationsCompleted == 0);
            }

            /// <summary>
            /// Setting ItemsSpawned to RequiredCount ends the spawn loop at its next check. Setting
            /// Ended releases all waits and stops finished items from going back into the pool.
            /// </summary>
            public void Interrupt()
            {
                Ended = true;
                ItemsSpawned = RequiredCount;
            }
        }
        
        public override void OnTrigger(string property, object value, double animationTimeCorrection = 0)
        {
            if (isSpawnedClone)
            {
                return;
            }

            base.OnTrigger(property, value, animationTimeCorrection);
            // Matches the animated property path of Action, built from the type's full name and
            // assembly name. Triggers are ignored while the owner has the Tangerine Hidden flag.
            // Any value other than Play stops spawning.
            if (property == $"[{typeof(ItemSpawnerComponent).FullName}, {typeof(ItemSpawnerComponent).Assembly.GetName().Name}].{nameof(Action)}" &&
                !Owner.GetTangerineFlag(TangerineFlags.Hidden))
            {
                if ((SpawnerActions)value == SpawnerActions.Play)
                {
                    Spawn(ItemsCount);
                }
                else
                {
                    StopSpawn();
                }
            }
        }

        /// <summary>
        /// Runs every randomizer found on the widget's descendants, so reused pooled items get new
        /// values as well as fresh clones.
        /// </summary>
        private static void Randomize(Widget widget)
        {
            foreach (var descendant in widget.Descendants)
            {
                foreach (var randomizer in descendant.Components.GetAll<IItemRandomizerComponent>())
                {
                    randomizer.Randomize();
                }
            }
        }
        private object spawnTaskTag = new object();

        public void StopSpawn()
        {
            if (Owner.Tasks.AnyTagged(spawnTaskTag))
            {
                Owner.Tasks.StopByTag(spawnTaskTag);
            }
        }
        
        public SpawnContext Spawn(int count, params string[] markerTriggers)
        {
            // Each call first stops any earlier spawn, so at most one tagged spawn coroutine runs
            // per component at a time.
            StopSpawn();
            var delays = new List<float>(count);
            for (var i = 0; i < count; i++)
            {
                delays.Add(DelayGenerator.GenerateDelay(i, count));
            }

            // Captured once. When InsertAfterOriginalWidget is set, every item is inserted at the
            // index the owner holds now.
            var index = Owner.Parent.Nodes.IndexOf(Owner);
            // Sorted largest first so the next due delay always sits at the end and can be
            // consumed from the back. For example, 0.2, 0.0, 0.1 becomes 0.2, 0.1, 0.0.
            delays.Sort((a, b) => b.CompareTo(a));
            var currentSpawnStatus = new SpawnContext()
            {
                AnimationsCompleted = 0,
                RequiredCount = count,
                ItemsSpawned = 0,
                TriggersReached = new Dictionary<string, int>(),
                Owner = this,
            };
            // Advance(0) runs the coroutine's first step immediately.
            Owner.Tasks.Add(Spawn(), spawnTaskTag).Advance(0);
            return currentSpawnStatus;

            IEnumerator<object> Spawn()
            {
                var timePassed = 0f;
                var currentItems = new List<Widget>();
                try
                {
                    var pool = new Queue<Widget>();
                    while (currentSpawnStatus.ItemsSpawned < currentSpawnStatus.RequiredCount)
                    {
                        var hasSpawns = false;
                        var i = delays.Count - 1;
                        // Spawns every item whose delay is strictly below the elapsed time, so
                        // even a zero delay waits for the first non-zero time step.
                        for (; i >= 0 && delays[i] < timePassed; i--)
                        {
                            var delay = delays[i];
                            var spawnDelta = timePassed - delay;
                            Widget item;
                            if (pool.Count > 0)
                            {
                                item = pool.Dequeue();
                            }
                            else
                            {
                                item = (Widget)Owner.Clone();
                                item.Components.Get<ItemSpawnerComponent>().isSpawnedClone = true;
                                currentItems.Add(item);
                            }
                            
                            ItemSpawnerComponent.Randomize(item);
                            var animation = item.Animations.Find(AnimationId);
                            System.Action removeMarkerActions = null;
                            System.Action onComplete = null;
                            // Runs once per item run: it unsubscribes itself and its marker
                            // handlers, then counts the completion. It returns the item to the
                            // pool on the next update unless the spawn has ended.
                            onComplete = () =>
                            {
                                animation.Stopped -= onComplete;
                                removeMarkerActions?.Invoke();
                                Application.InvokeOnNextUpdate(() =>
                                {
                                    if (!currentSpawnStatus.Ended)
                                    {
                                        pool.Enqueue(item);
                                        item.Unlink();
                                    }
                                });
                                currentSpawnStatus.AnimationsCompleted++;
                                ItemAnimationCompleted?.Invoke();
                            };
                            foreach (var trigger in markerTriggers)
                            {
                                // Creating the entry first lets the handler increment it. The
                                // entry is set back to 0 on every spawn.
                                currentSpawnStatus.TriggersReached[trigger] = 0;
                                // A handler is added to the marker on every spawn and removed
                                // again when the animation stops.
                                System.Action onMarker = () =>
                                {
                                    currentSpawnStatus.TriggersReached[trigger]++;
                                };
                                animation.Markers[trigger].CustomAction += onMarker;
                                removeMarkerActions += () => animation.Markers[trigger].CustomAction -= onMarker;
                            }
                            animation.Run(MarkerId);
                            animation.Stopped += onComplete;
                            if (InsertAfterOriginalWidget)
                            {
                                // Inserting at the captured index puts the item where the owner
                                // stood, which moves the owner one step later in the node list.
                                Owner.Parent.Nodes.Insert(index, item);
                            }
                            else
                            {
                                item.AddToNode(Owner.Parent);
                            }
                            // Advances the item by how late it is. With delay 0.10 and 0.116
                            // elapsed, the item starts 0.016 into its animation.
                            item.Update(spawnDelta);
                            currentSpawnStatus.ItemsSpawned++;
                            hasSpawns = true;
                        }

                        // All delays were consumed, so ItemsSpawned now equals RequiredCount and
                        // the while condition ends the loop.
                        if (i < 0)
                        {
                            continue;
                        }

                        if (hasSpawns)
                        {
                            // The entries after index i were spawned in this pass and are passed
                            // for removal, leaving only the pending delays.
                            Toolbox.RemoveTail(delays, i + 1);
                        }

                        var nextSpawnIn = delays[i];
                        // The predicate receives the time waited so far. Waiting stops once the
                        // elapsed time passes the next delay, which then satisfies the strict test
                        // in the for loop.
                        var waitPredicate = Task.WaitWhile((t) => timePassed + t <= nextSpawnIn);
                        yield return waitPredicate;
                        timePassed += waitPredicate.TotalTime;
                    }
                    // After spawning, the coroutine stays alive until every item's animation has
                    // completed or the context is ended.
                    yield return Task.WaitWhile(() => !currentSpawnStatus.Ended && currentSpawnStatus.AnimationsCompleted < currentSpawnStatus.RequiredCount);
                }
                finally
                {
                    // Marking the context ended also keeps late completion handlers from putting
                    // disposed items back into the pool.
                    currentSpawnStatus.Ended = true;
                    foreach (var item in currentItems)
                    {
                        item.UnlinkAndDispose();
                    }
                }
            }
        }
    }
}
