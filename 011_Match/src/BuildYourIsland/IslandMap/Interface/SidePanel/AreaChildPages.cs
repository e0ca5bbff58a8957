/*
 * Builds and refreshes an area's two side-panel pages: a spot list and an upgrade list, each held
 * in a vertical SlotScrollView. The constructor resolves every slot template, list frame,
 * animation and button by id under Root, so the layout must contain all of those ids. Rebuild
 * reads PageSwitchAni.State and runs only that page's rebuild. Each rebuild clears its view,
 * creates the slots inside asset thread-pool work, adds them to the view once that work has
 * finished, and scrolls to the top. Buttons and slots never act directly; they push event objects
 * into the shared EventQueue for some other consumer. RefreshUpgradesButton sets the upgrades
 * button's enabled state and unseen-activity badge from the current page, tutorial progress and
 * area access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland.Animations;
using Match.Tutorial;

namespace Match.BuildYourIsland.IslandMap.Interface.SidePanel
{
    public class AreaChildPages : IDisposable
    {
        /// <summary>
        /// The spot view holds spot slots plus at most one separator; the upgrade view holds
        /// monument, effect and upgrade slots together with their separators and the monument
        /// summary.
        /// </summary>
        public readonly SlotScrollView<BasicSlot> SpotScrollView;
        public readonly SlotScrollView<BasicSlot> UpgradeScrollView;
        
        public readonly Button UpgradesButton;

        /// <summary>
        /// Templates are looked up once and cloned for each new slot, so the template widgets
        /// themselves never enter a list.
        /// </summary>
        readonly Widget spotSlotTemplate;
        readonly Widget upgradeSlotTemplate;
        readonly Widget premiumUpgradeSlotTemplate;
        readonly Widget monumentSlotTemplate;
        readonly Widget effectSlotTemplate;
        readonly Widget spotSeparatorSlotTemplate;
        readonly Widget upgradeSeparatorSlotTemplate;
        readonly Widget premiumUpgradeSeparatorSlotTemplate;
        readonly Widget effectSeparatorSlotTemplate;
        readonly Widget monumentSeparatorSlotTemplate;
        readonly Widget monumentSummarySlotTemplate;

        /// <summary>
        /// This is the only output of this class: every click handler enqueues an event here
        /// instead of changing state.
        /// </summary>
        readonly EventQueue eventQueue;

        public Widget Root { get; private set; }
        public Area Area { get; }
        
        /// <summary>
        /// These are the states of PageSwitchAni; Rebuild and RefreshUpgradesButton branch on the
        /// current one.
        /// </summary>
        public enum Page
        {
            Spots,
            Upgrades
        }

        public TransitionStateAnimation<Page> PageSwitchAni { get; }
        public EnableDisable UpgradesButtonStateAni { get; }
        public IndicationCount UpgradesIndicationAni { get; }
        
        /// <summary>
        /// These filter by runtime type, so separators and the summary slot are left out; each
        /// enumeration re-reads the view's current slots.
        /// </summary>
        public IEnumerable<SpotSlot> SpotSlots => SpotScrollView.Slots.OfType<SpotSlot>();
        public IEnumerable<MonumentSlot> MonumentSlots => UpgradeScrollView.Slots.OfType<MonumentSlot>();
        public IEnumerable<BasicUpgradeSlot> UpgradeSlots => UpgradeScrollView.Slots.OfType<BasicUpgradeSlot>();
        public IEnumerable<EffectSlot> EffectSlots => UpgradeScrollView.Slots.OfType<EffectSlot>();
        
        public AreaChildPages(Area area, Widget root, EventQueue queue)
        {
            Area = area;
            Root = root;
            eventQueue = queue;

            spotSlotTemplate = Root["SpotSlotTemplate"];
            upgradeSlotTemplate = Root["UpgradeSlotTemplate"];
            premiumUpgradeSlotTemplate = Root["PremiumUpgradeSlotTemplate"];
            monumentSlotTemplate = Root["MonumentSlotTemplate"];
            effectSlotTemplate = Root["EffectSlotTemplate"];
            spotSeparatorSlotTemplate = Root["SpotSeparatorSlotTemplate"];
            upgradeSeparatorSlotTemplate = Root["UpgradeSeparatorSlotTemplate"];
            premiumUpgradeSeparatorSlotTemplate = Root["PremiumUpgradeSeparatorSlotTemplate"];
            effectSeparatorSlotTemplate = Root["EffectSeparatorSlotTemplate"];
            monumentSeparatorSlotTemplate = Root["MonumentSeparatorSlotTemplate"];
            monumentSummarySlotTemplate = Root["MonumentSummarySlotTemplate"];
            
            // The casts throw if the named widgets are not Frames.
            SpotScrollView = new SlotScrollView<BasicSlot>((Frame)Root["SpotList"], ScrollDirection.Vertical) { ExclusiveDrag = true };
            UpgradeScrollView = new SlotScrollView<BasicSlot>((Frame)Root["UpgradeList"], ScrollDirection.Vertical) { ExclusiveDrag = true };
            
            PageSwitchAni = new TransitionStateAnimation<Page>(Root.Animations.Find("Pages"));

            UpgradesButton = (Button)Root["UpgradesButton"];
            UpgradesButtonStateAni = new EnableDisable(UpgradesButton.Animations.Find("State"));
            UpgradesIndicationAni = new IndicationCount(UpgradesButton);
            
            // Both buttons enqueue a shared instance per event type instead of allocating a new
            // event on each click.
            Root["UpgradesButton"].Clicked += ()=> eventQueue.Enqueue(BasicEventInstanced<UpgradesClicked>.Instance);
            Root["BuildingsButton"].Clicked += ()=> eventQueue.Enqueue(BasicEventInstanced<BuildingsClicked>.Instance);
        }
        
        public void Dispose()
        {
            // Root is nulled below, so the null-conditional skips unlinking if Dispose runs again.
            Root?.UnlinkAndDispose();
            SpotScrollView.Dispose();
            UpgradeScrollView.Dispose();
            Root = null;
        }
        
        public void RefreshUpgradesButton()
        {
            // While the upgrades page is open, the button is always enabled and its badge hidden,
            // whatever access or tutorial state says.
            if (PageSwitchAni.State == Page.Upgrades)
            {
                UpgradesButtonStateAni.Enable(true);
                UpgradesIndicationAni.Disable(true);
                return;
            }
            
            // This is true only when the monument-upgrades tutorial has not been shown, at least
            // one monument is purchased and some statue is available; it then disables the button
            // even if the section is accessible.
            bool shouldStatueDisable = !TutorialType.BuildYourIslandMonumentUpgradesTab.IsShown() 
                                       && Area.Monuments.Any(m => m.Model.IsPurchased)
                                       && Area.MapDialog.AvailiableStatues.Any();
            
            // The badge shows the unseen-activity count only when the upgrade section is
            // accessible; otherwise it is hidden.
            if (Area.CanAccessUpgradeSection())
            {
                UpgradesIndicationAni.AdjustForCount(Area.MapDialog.EconomyManager.GetUpgradesUnseenActivityCount(Area.Model));
            }
            else
            {
                UpgradesIndicationAni.Disable(true);
            }
            
            // For example, an accessible section with the tutorial already shown gives an enabled
            // button; the same section with the tutorial pending, a purchased monument and an
            // available statue gives a disabled one.
            if (Area.CanAccessUpgradeSection() && !shouldStatueDisable)
            {
                UpgradesButtonStateAni.Enable(true);
            }
            else
            {
                UpgradesButtonStateAni.Disable(true);
            }
        }

        /// <summary>
        /// The chosen list's enumerator is yielded, so the caller's task runner steps through it as
        /// a nested task.
        /// </summary>
        public IEnumerator<object> Rebuild()
        {
            switch (PageSwitchAni.State)
            {
                case Page.Spots:
                    yield return RebuildSpotList();
                    break;
                case Page.Upgrades:
                    yield return RebuildUpgradeList();
                    break;
            }
        }

        /// <summary>
        /// This empties both views whatever page is shown.
        /// </summary>
        public void Clear()
        {
            SpotScrollView.Clear();
            UpgradeScrollView.Clear();
        }
        
        public IEnumerator<object> RebuildSpotList()
        {
            Logger.Info("Rebuilding spot list");
            
            SpotScrollView.Clear();

            // The worker fills this list; it is read only after the wait below has returned.
            var slots = new List<BasicSlot>();
            yield return AssetLoader.ThreadPool.EnqueueAssetsSafeWorkAndWait(() =>
            {
                // Candidates are unlocked spots that are unbuilt or reskinable. Unbuilt spots come
                // first (false sorts before true). Ties go to more unseen available skins, then
                // more unseen purchasable premium skins, then the earlier build time (built spots)
                // or unlock time (unbuilt spots). For example, two unbuilt spots with 2 and 0
                // unseen skins come out in that order.
                foreach (var spot in Area.Spots.Where(s => s.IsUnlocked && (!s.IsBuilt || s.Model.IsReskinable))
                    .OrderBy(s => s.IsBuilt)
                    .ThenByDescending(s => s.AvailiableSkins.Count(a => !a.WasSeen))
                    .ThenByDescending(s => s.AllSkins.Count(a => !a.Model.WasNewSeen && a.Model.IsPremiumPackPurchasable))
                    .ThenBy(s => s.IsBuilt ? (s.Model.BuildTime - DateTime.MinValue).TotalSeconds : (s.Model.UnlockTime - DateTime.MinValue).TotalSeconds))
                {
                    var slot = new SpotSlot(spotSlotTemplate.Clone<Widget>(), spot);
                    // The slot is declared inside the loop body, so each closure captures its own
                    // slot.
                    slot.Clicked = () => eventQueue.Enqueue(new SpotClicked { Value = slot } );
                    slot.FocusClicked = () => eventQueue.Enqueue(new SpotFocusClicked { Value = slot } );
                    slots.Add(slot);
                }

                // Add separator slot between built and not built items
                var spotSlots = slots.OfType<SpotSlot>();
                // A separator is needed only when the list mixes built and unbuilt spots.
                if (spotSlots.Any(s => s.Spot.IsBuilt))
                {
                    if (spotSlots.Any(s => s.Spot.IsUnlocked && !s.Spot.IsBuilt))
                    {
                        // Built spots sort after unbuilt ones, so the first built slot marks the
                        // boundary: 3 unbuilt and 2 built spots give index 3, and the separator
                        // lands between the groups.
                        int index = slots.ToArray().IndexOf(spotSlots.First(s => s.Spot.IsBuilt));
                        var separatorSlot = new SeparatorSlot(spotSeparatorSlotTemplate.Clone<Widget>());
                        slots.Insert(index, separatorSlot);
                    }
                }
            });

            // Slots join the view only after the background work completes, on the side that
            // resumed from the wait.
            foreach (var slot in slots)
            {
                SpotScrollView.Add(slot);
            }
            
            // Any scroll momentum is dropped and the list returns to its top, so the new contents
            // start at the first slot.
            SpotScrollView.StopScrolling();
            SpotScrollView.ScrollTo(0);
        }

        public IEnumerator<object> RebuildUpgradeList()
        {
            Logger.Info("Rebuilding upgrade list");
            
            UpgradeScrollView.Clear();

            var slots = new List<BasicSlot>();
            // Effects are materialised once, so the slot builder, the loaders and the placeholder
            // lookup below all share the same instances.
            var effects = Area.Effects.Where(e => e.Model.IsBuilt || Area.MapDialog.EconomyManager.CanPurchaseEffect(e.Model)).ToArray();
            var loaders = effects.Select(e => (e, e.GetSidePanelLoader())).ToArray();
            
            // Slot construction and the loading of every effect's side-panel asset run in
            // parallel, and this waits for both to finish.
            yield return TaskExtensions.RunParallel(
                AssetLoader.ThreadPool.EnqueueAssetsSafeWorkAndWait(()=>
                {
                    // Section order is fixed: monuments, then effects, then premium upgrades, then
                    // regular upgrades, each section headed by its own separator. The monument
                    // section needs both unlocked statues and at least one monument in the area.
                    if (Area.MapDialog.UnlockedStatues.Any() && Area.Monuments.Any())
                    {
                        slots.Add(new SeparatorSlot(monumentSeparatorSlotTemplate.Clone<Widget>()));
                        
                        var summarySlot = new MonumentSummarySlot(monumentSummarySlotTemplate.Clone<Widget>(), Area.MapDialog);
                        summarySlot.Clicked = () => eventQueue.Enqueue(BasicEventInstanced<MonumentSummaryClicked>.Instance);
                        slots.Add(summarySlot);
                        foreach (var m in Area.Monuments.OrderBy(m => m.UniqueId))
                        {
                            var slot = new MonumentSlot(monumentSlotTemplate.Clone<Widget>(), m);
                            slot.Clicked = () => eventQueue.Enqueue(new MonumentClicked { Value = slot });
                            slot.FocusClicked = () => eventQueue.Enqueue(new MonumentFocusClicked { Value = slot, });
                            slots.Add(slot);
                        }
                    }
                    
                    if (effects.Any())
                    {
                        slots.Add(new SeparatorSlot(effectSeparatorSlotTemplate.Clone<Widget>()));
                        foreach (var e in effects)
                        {
                            var slot = new EffectSlot(effectSlotTemplate.Clone<Widget>(), e);
                            slot.Clicked = () => eventQueue.Enqueue(new EffectClicked { Value = slot });
                            slot.FocusClicked = () => eventQueue.Enqueue(new EffectFocusClicked { Value = slot, });
                            slot.ToggleClicked = () => eventQueue.Enqueue(new EffectToggleClicked { Value = slot });
                            slots.Add(slot);
                        }
                    }

                    // Kept upgrades are either built or purchasable, ordered unbuilt first, then
                    // by ascending build cost. The query is lazy, so each filter and loop below
                    // re-evaluates it.
                    var upgrades = Area.Upgrades.Where(u => u.Model.IsBuilt || Area.MapDialog.EconomyManager.CanPurchaseUpgrade(u.Model))
                        .OrderBy(u => u.Model.IsBuilt).ThenBy(u => u.Model.BuildCost);

                    // premium upgrades
                    var premiumUpgrades = upgrades.Where(u => u.Model.IsPremium);
                    
                    if (premiumUpgrades.Any())
                    {
                        slots.Add(new SeparatorSlot(premiumUpgradeSeparatorSlotTemplate.Clone<Widget>()));

                        foreach (var u in premiumUpgrades)
                        {
                            var slot = new PremiumUpgradeSlot(premiumUpgradeSlotTemplate.Clone<Widget>(), u);
                            slot.Clicked = () => eventQueue.Enqueue(new UpgradeClicked() { Value = slot });
                            slot.FocusClicked = () => eventQueue.Enqueue(new UpgradeFocusClicked() { Value = slot });
                            slot.ToggleClicked = () => eventQueue.Enqueue(new UpgradeToggleClicked() { Value = slot });
                            slots.Add(slot);
                        }
                    }
                    
                    // regular upgrades
                    var regularUpgrades = upgrades.Where(u => !u.Model.IsPremium);
                    
                    if (regularUpgrades.Any())
                    {
                        slots.Add(new SeparatorSlot(upgradeSeparatorSlotTemplate.Clone<Widget>()));
                        
                        foreach (var u in regularUpgrades)
                        {
                            var slot = new UpgradeSlot(upgradeSlotTemplate.Clone<Widget>(), u);
                            slot.Clicked = () => eventQueue.Enqueue(new UpgradeClicked() { Value = slot });
                            slot.FocusClicked = () => eventQueue.Enqueue(new UpgradeFocusClicked() { Value = slot });
                            slots.Add(slot);
                        }
                    }
                }),
                
                TaskExtensions.RunParallel(loaders.Select(l => l.Item2.LoadAsyncTask()))
                );

            
            // Each effect slot was made from an entry of the effects array, so a loader matched by
            // reference always exists. Its asset is disposed right after it seeds the placeholder.
            foreach (var slot in slots.OfType<EffectSlot>())
            {
                var loader = loaders.First(l => ReferenceEquals(l.e, slot.Effect));
                slot.SetupPlaceholder(loader.Item2.Asset);
                loader.Item2.Asset.Dispose();
            }
            
            // Adding happens only after the placeholders are set up.
            foreach (var slot in slots)
            {
                UpgradeScrollView.Add(slot);
            }
            
            UpgradeScrollView.StopScrolling();
            UpgradeScrollView.ScrollTo(0);
        }
    }
}
