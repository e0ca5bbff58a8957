/*
 * Builds the in-memory model of one island map area from its scene widget and keeps its displayed
 * lock state in step with the economy model. The constructor scans the area root's child nodes for
 * component markers and turns them into spots, monuments, upgrades and effects, sorted in the
 * order the model lists them. InitializeTask then initializes those children in that order,
 * derives the state from the model, plays or snaps the lock animation, and links the area to its
 * predecessor. UnlockAnimation drives the foreground and background widgets with the same markers
 * so they stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using TravelMatch.Types.Components;
using TravelMatch;

namespace Match.BuildYourIsland.IslandMap
{
    public class UnlockAnimation
    {
        /// <summary>
        /// Null until Locked or Unlock is first called, so reading IsUnlocked before then throws.
        /// The three-valued flag lets the first call always play its animation, while repeat calls
        /// with the same value do nothing.
        /// </summary>
        private bool? isUnlocked;

        public bool IsUnlocked => isUnlocked.Value;
        private Widget root;
        private Widget bgRoot;

        public UnlockAnimation(Widget root, Widget bgRoot)
        {
            this.root = root;
            this.bgRoot = bgRoot;
        }

        public void Locked()
        {
            if (isUnlocked != false)
            {
                isUnlocked = false;
                this.root.RunAnimation("Locked", "UnlockAni");
                this.bgRoot.RunAnimation("Locked", "UnlockAni");
            }
        }

        public WaitPredicate Unlock(bool instant = false)
        {
            if (isUnlocked != true)
            {
                isUnlocked = true;
                // Both widgets run the same marker. With instant set, they jump to the final
                // "Unlocked" marker instead of playing "Unlock". The returned predicate completes
                // only when both animations have finished.
                return TaskExtensions.WaitAll(
                    Task.WaitForAnimation(this.root.RunAnimation(instant ? "Unlocked" : "Unlock", "UnlockAni")),
                    Task.WaitForAnimation(this.bgRoot.RunAnimation(instant ? "Unlocked" : "Unlock", "UnlockAni"))
                );
            }
            // Already unlocked, so nothing plays and the caller gets a predicate that is already
            // complete.
            return TaskExtensions.CompletedPredicate;
        }
    }

    public class Area : IArea, IEquitableById, ICameraZoomable
    {
        public enum AreaState
        {
            Locked,
            Unlocked,
            SpotsBuilt,
            Completed,
        }

        public int SidePanelOpenCounter;

        private AreaComponent areaComponent;

        public BasicIslandMapDialog MapDialog { get; private set; }

        public BuildYourIsland Event => MapDialog.Event;

        /// <summary>
        /// Looked up by Id on every access rather than cached, so it always reflects the dialog's
        /// current model entry for this area.
        /// </summary>
        public EconomyManager.AreaModel Model => MapDialog.Model.Areas[Id];

        public Area PreviousArea { get; private set; }

        public Area NextArea { get; private set; }

        public AreaState State { get; private set; }

        public UnlockAnimation UnlockAni { get; }

        public bool IsFinished => State == AreaState.SpotsBuilt || IsCompleted;

        public bool IsCompleted => State == AreaState.Completed;

        /// <summary>
        /// True for every state except Locked.
        /// </summary>
        public bool IsUnlocked => State == AreaState.Unlocked || IsFinished || IsCompleted;

        public string Name => areaComponent.Name;

        public string Id => areaComponent.AreaId;

        public string UniqueId => Id;

        public IdHashSet<Spot> Spots { get; private set; }

        public IdHashSet<Upgrade> Upgrades { get; private set; }

        public IdHashSet<Monument> Monuments { get; private set; }

        public IdHashSet<Effect> Effects { get; private set; }

        public Widget Root { get; private set; }
        public Widget BackgroundRoot { get; private set; }

        public Area(Widget root, Widget bgRoot, BasicIslandMapDialog  map)
        {
            Root = root;
            BackgroundRoot = bgRoot;
            MapDialog = map;
            areaComponent = root.Components.Get<AreaComponent>();

            // A spot is a node carrying a SpotComponent. Its parts are the other widget children
            // whose SpotPartComponent SpotId equals that spot's SpotId. Children without a
            // SpotPartComponent yield null from the lookup and do not match a spot with a non-null
            // id.
            Spots = new IdHashSet<Spot>(root.Nodes
                .Where(n => n.Components.Contains<TravelMatch.Types.Components.SpotComponent>())
                .Select(n => new Spot(
                    n.AsWidget,
                    root.Nodes.OfType<Widget>().Where(
                        no =>
                            no != n && no.Components.Get<SpotPartComponent>()?.SpotId
                                ==
                            n.Components.Get<TravelMatch.Types.Components.SpotComponent>().SpotId),
                    this))
                .OrderBy(s => Model.Spots.IndexOf(s.Model))
            );

            Monuments = new IdHashSet<Monument>(
                root.Nodes.Where(n => n.Components.Contains<MonumentComponent>())
                .Select(n => new Monument(n.AsWidget, this))
                .OrderBy(m => Model.Monuments.IndexOf(m.Model))
            );

            // Unlike spots, one upgrade can span several nodes. Nodes are grouped by UpgradeId, so
            // three nodes tagged "A" and one tagged "B" produce two upgrades.
            Upgrades = new IdHashSet<Upgrade>(root.Nodes
                .Where(n => n.Components.Contains<UpgradePartComponent>())
                .GroupBy(n => n.Components.Get<UpgradePartComponent>().UpgradeId)
                .Select(g => new Upgrade(g.Select(n => n.AsWidget), g.Key, this))
                .OrderBy(u => Model.Upgrades.IndexOf(u.Model))
            );

            Effects = new IdHashSet<Effect>(
                root.Nodes.Where(n => n.Components.Contains<EffectComponent>())
                .Select(n => new Effect(n.AsWidget, this))
                .OrderBy(m => Model.Effects.IndexOf(m.Model))
            );

            this.UnlockAni = new UnlockAnimation(Root, BackgroundRoot);
        }

        /// <summary>
        /// Yields each child's initialization task in a fixed order: spots, monuments, upgrades,
        /// then effects. State is synced only after all of them have been yielded.
        /// </summary>
        internal IEnumerator<object> InitializeTask()
        {
            foreach (var spot in Spots)
                yield return spot.InitializeTask();

            foreach (var mon in Monuments)
                yield return mon.InitializeTask();

            foreach (var ups in Upgrades)
                yield return ups.InitializeTask();

            foreach (var eff in Effects)
                yield return eff.InitializeTask();
            
            SynchronizeState();
			if (State == AreaState.Locked) {
				this.UnlockAni.Locked();
			} else {
				// Already-open areas jump straight to the final unlocked frame. The returned
				// predicate is ignored because nothing needs to wait on it.
				this.UnlockAni.Unlock(instant : true);
			}
            if (Model.PreviousArea != null)
            {
                // Needs the predecessor to already be registered in MapDialog.Areas. An area's
                // NextArea is set only when its successor initializes.
                this.PreviousArea = this.MapDialog.Areas[Model.PreviousArea.Id];
                this.PreviousArea.NextArea = this;
            }
        }

        public override string ToString()
        {
            return "Area : " + UniqueId;
        }

        public string GetAssetsDirectory()
        {
            return Event.GetAreaDirectory(Id);
        }

        public Lime.ISprite GetIcon()
        {
            return new SerializableSprite(GetAssetsDirectory() + "/Icon");
        }

        /// <summary>
        /// Checks run in priority order. A locked model overrides every other flag, and completion
        /// is tested before finished, so a model that is both completed and finished maps to
        /// Completed. Returns the state it assigns.
        /// </summary>
        public AreaState SynchronizeState()
        {
            if (!Model.IsUnlocked)
                return State = AreaState.Locked;

            if (Model.IsCompleted)
                return State = AreaState.Completed;

            if (Model.IsFinished)
                return State = AreaState.SpotsBuilt;

            return State = AreaState.Unlocked;
        }

        // will return true if area is finished, have built monuments or if you can buy at least one upgrade
        public bool CanAccessUpgradeSection()
        {
            // The checks short-circuit, so the per-upgrade and per-effect purchase checks run only
            // when the cheaper conditions fail. One upgrade or effect that is built or purchasable
            // is enough.
            return
                IsFinished
                ||
                MapDialog.UnlockedStatues.Any()
                ||
                Upgrades.Any(u => u.Model.IsBuilt || MapDialog.EconomyManager.CanPurchaseUpgrade(u.Model, false))
                ||
                Effects.Any(e => e.Model.IsBuilt || MapDialog.EconomyManager.CanPurchaseEffect(e.Model, false));
        }
    }
}
