/*
 * Controls the island map's side panel. The panel shows a vertical list of area slots and, for the
 * chosen area, a set of child pages with spot and upgrade lists. The constructor builds one slot
 * per map area plus a trailing coming-soon slot and wires every button to enqueue a UI event
 * rather than act directly. It then starts with the areas page shown, the indication disabled and
 * the panel closed, all instantly. Child pages are cloned from a hidden template widget and
 * inserted beside it, and assigning CurrentChildPages disposes the previous set. Lookups of spot,
 * monument, upgrade and effect slots all go through CurrentChildPages, so they need one to be set.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland.Animations;
using Match.BuildYourIsland.IslandMap.Interface.SidePanel;

namespace Match.BuildYourIsland.IslandMap.Interface
{
    public class SidePanelGroup
    {
        public Widget Root { get; }
        private readonly EventQueue eventQueue;

        public ShowHide ShowHideAni { get; }

        public OpenClose OpenCloseAni { get; }
        public IndicationCount IndicationAni { get; }

        public BuildReady BuildReadyAni { get; }
        public AreaSwitch AreaSwitchAni { get; }
        public ChildSwitch ChildSwitchAni { get; }
        public WhatsNewHighlight WhatsNewHighlightAni { get; }

        public readonly SlotScrollView<BasicAreaSlot> AreaScrollView;
        public AreaSwitchButton PreviousAreaButton { get; }
        public AreaSwitchButton NextAreaButton { get; }
        public BackToZoneList BackToZoneListGroup { get; }

        /// <summary>
        /// The Areas page takes precedence. Otherwise the child pages' switch decides, and any
        /// state other than Spots counts as Upgrades. On a non-Areas page this reads
        /// CurrentChildPages, which must not be null.
        /// </summary>
        public SidePanelPage CurrentPage
        {
            get
            {
                if (ChildSwitchAni.CurrentPage == ChildSwitch.Page.Areas)
                {
                    return SidePanelPage.Areas;
                }

                return CurrentChildPages.PageSwitchAni.State == AreaChildPages.Page.Spots
                    ? SidePanelPage.Spots
                    : SidePanelPage.Upgrades;
            }
        }

        /// <summary>
        /// Null while no child pages are set.
        /// </summary>
        public Area CurrentArea => CurrentChildPages?.Area;

        /// <summary>
        /// A hidden placeholder in the widget tree. It is both the source of each child page clone
        /// and the insertion point for it.
        /// </summary>
        private Widget childPagesTemplate;

        private AreaChildPages currentChildPages;

        public AreaChildPages CurrentChildPages
        {
            get => currentChildPages;
            // Assigning the same instance again neither disposes nor reinserts it. Assigning null
            // disposes the current pages and leaves none set.
            set
            {
                if (value != currentChildPages)
                {
                    currentChildPages?.Dispose();
                }

                if (value != null && value != currentChildPages)
                {
                    // Inserting at the template's index puts the new root just before the template
                    // and shifts the template down. For example, with the template at index 3, the
                    // new root takes index 3 and the template moves to 4.
                    childPagesTemplate.ParentWidget.Nodes.Insert(childPagesTemplate.ParentWidget.Nodes.IndexOf(childPagesTemplate), value.Root);
                }

                currentChildPages = value;
            }
        }

        /// <summary>
        /// The coming-soon slot shares this scroll view but is not an AreaSlot, so the type filter
        /// drops it.
        /// </summary>
        public IEnumerable<AreaSlot> AreaSlots => AreaScrollView.Slots.OfType<AreaSlot>();

        // content
        private readonly IText areaTitleText;

        // openpanel button
        public Button OpenPanelButton { get; private set; }

        private readonly IslandMapDialog map;
        
        public SidePanelGroup(Widget panelRoot, EventQueue queue, IslandMapDialog map)
        {
            Root = panelRoot;
            eventQueue = queue;
            this.map = map;

            ShowHideAni = new ShowHide(Root);
            
            OpenCloseAni = new OpenClose(Root, eventQueue);
            ChildSwitchAni = new ChildSwitch(this);
            IndicationAni = new IndicationCount(Root["OpenPanelButton"]);
            
            BuildReadyAni = new BuildReady(this);
            AreaSwitchAni = new AreaSwitch(this);
            WhatsNewHighlightAni = new WhatsNewHighlight(Root["OpenPanelButton"]);
            
            // populate content tree references
            areaTitleText = (IText)Root["AreaTitle"];
            OpenPanelButton = (Button)Root["OpenPanelButton"];
            PreviousAreaButton = new AreaSwitchButton(Root["PreviousAreaGroup"]);
            NextAreaButton = new AreaSwitchButton(Root["NextAreaGroup"]);
            BackToZoneListGroup = new BackToZoneList(Root["BackButtonGroup"], eventQueue);
            
            childPagesTemplate = Root["AreaChildsUI/Content"];
            // Only clones are ever shown. MakeChildPagesFor makes each clone visible again.
            childPagesTemplate.Visible = false;

            var areaSlotTemplate = Root["AreaSlotTemplate"];
            var comingAreaSlotTemplate = Root["ComingSoonAreaSlotTemplate"];

            Root["InnerSidePanelContent"].Components.Add(new LayerSupportedRenderChainBuilderComponent());
            AreaScrollView = new SlotScrollView<BasicAreaSlot>((Frame)Root["AreaList"], ScrollDirection.Vertical)
            {
                ExclusiveDrag = true
            };

            // Slots are added in map order. Each click enqueues AreaClicked carrying that slot,
            // and the lambda captures the loop-local slot, so each handler reports its own.
            foreach (var area in map.Areas)
            {
                var slot = new AreaSlot(areaSlotTemplate.Clone<Widget>(), area);
                slot.Clicked = () => { eventQueue.Enqueue(new AreaClicked { Value = slot }); };
                AreaScrollView.Add(slot);
            }

            // Added after every area slot, so it always ends the list.
            AreaScrollView.Add(new AreaComingSoonSlot(comingAreaSlotTemplate.Clone<Widget>())
                {
                    Clicked = () => { eventQueue.Enqueue(BasicEventInstanced<AreaComingSoonClicked>.Instance); }
                }
            );
            
            var openPanelButton = (Widget)OpenPanelButton;
            openPanelButton.Clicked += () =>
            {
                // One button both opens and closes the panel. The event is chosen at click time
                // from the current OpenClose state.
                var ev = OpenCloseAni.IsOpen ? (BasicEvent)BasicEventInstanced<CloseSidePanelClicked>.Instance : BasicEventInstanced<OpenSidePanelClicked>.Instance;
                eventQueue.Enqueue(ev);
            };

            Root["BackButton"].Clicked += () => { eventQueue.Enqueue(BasicEventInstanced<BackToAreasClicked>.Instance); };
            PreviousAreaButton.Clicked += () => { eventQueue.Enqueue(BasicEventInstanced<PreviousAreaClicked>.Instance); };
            NextAreaButton.Clicked += () => { eventQueue.Enqueue(BasicEventInstanced<NextAreaClicked>.Instance); };
            
            // All three calls pass true for instant, so the initial layout appears without
            // animations.
            ChildSwitchAni.SwitchPageTo(ChildSwitch.Page.Areas, true);
            IndicationAni.Disable(true);
            OpenCloseAni.Close(true);
        }

        public void SynchronizeAreaSlots()
        {
            foreach (var slot in AreaSlots)
            {
                slot.SyncrohizeState();
            }
        }

        public AreaSlot GetSlot(Area area)
        {
            // Returns null when no slot matches the area.
            return AreaSlots.FirstOrDefault(s => s.Area == area);
        }

        public SpotSlot GetSlot(Spot spot)
        {
            // These overloads search the current child pages only, so slots of other areas are
            // never found, and CurrentChildPages must be set.
            return CurrentChildPages.SpotSlots.FirstOrDefault(s => s.Spot == spot);
        }
        
        public MonumentSlot GetSlot(Monument monument)
        {
            return CurrentChildPages.MonumentSlots.FirstOrDefault(m => m.Monument == monument);
        }
        
        public BasicUpgradeSlot GetSlot(Upgrade upgrade)
        {
            return CurrentChildPages.UpgradeSlots.FirstOrDefault(s => s.Upgrade == upgrade);
        }
        
        public EffectSlot GetSlot(Effect effect)
        {
            return CurrentChildPages.EffectSlots.FirstOrDefault(s => s.Effect == effect);
        }
        
        public IEnumerable<BasicSlot> GetSlotsForCurrentPage()
        {
            return GetSlotsForPage(CurrentPage);
        }

        public IEnumerable<BasicSlot> GetSlotsForPage(SidePanelPage page)
        {
            // The Spots and Upgrades arms read from CurrentChildPages. The default arm throws for
            // any other enum value.
            return (page switch
            {
                SidePanelPage.Areas => AreaScrollView.Slots,
                SidePanelPage.Spots => CurrentChildPages.SpotScrollView.Slots,
                SidePanelPage.Upgrades => CurrentChildPages.UpgradeScrollView.Slots,
                _ => throw new System.Exception("This is impossible, it's kind of SUS")
            });
        }

        public void SetupAreaHeader(Area area)
        {
            // The number is the area's 1-based position in the map's list, so the third area is
            // titled "3. " followed by its localized name.
            var index = area.MapDialog.Areas.IndexOf(area) + 1;
            areaTitleText.Text = $"{index}. {Lime.StringExtensions.Localize(area.Name)}";
        }

        public void SetupAreaSwitchButtons(Area area, bool instant = false)
        {
            // The next button shows only when a next area exists and is unlocked. Comparing with
            // true treats a missing next area as false. The previous button shows whenever a
            // previous area exists, whether or not it is unlocked.
            if (area.NextArea?.IsUnlocked == true)
            {
                NextAreaButton.ShowHideAni.Show(instant);
            }
            else
            {
                NextAreaButton.ShowHideAni.Hide(instant);
            }
            
            if (area.PreviousArea != null)
            {
                PreviousAreaButton.ShowHideAni.Show(instant);
            }
            else
            {
                PreviousAreaButton.ShowHideAni.Hide(instant);
            }
        }

        public void SetupBackToZoneIndication(Area area)
        {
            // Sums unseen activity over every other area, excluding the current one. For example,
            // 2 and 3 unseen items in two other areas give 5 on the back button, and a total of 0
            // disables its indicator.
            var unseenCount = area.MapDialog.Areas.Where(a => a != area).Sum(a => a.MapDialog.EconomyManager.GetUnseenActivityCount(a.Model));

            if (unseenCount != 0)
            {
                BackToZoneListGroup.IndicationAni.Enable(unseenCount, true);
            }
            else
            {
                BackToZoneListGroup.IndicationAni.Disable(true);
            }
        }

        public void SelectAreaSlot(Area area)
        {
            // Clearing every selected slot first leaves exactly one selected. The area must have a
            // slot, because GetSlot returns null otherwise.
            foreach (var slot in AreaSlots)
            {
                if (slot.SelectionAni.IsSelected)
                {
                    slot.SelectionAni.Unselect();
                }
            }
            
            GetSlot(area).SelectionAni.Select();
        }
        
        public AreaChildPages MakeChildPagesFor(Area area)
        {
            // The clone inherits the template's hidden state, so it is made visible before the new
            // pages wrap it.
            var content = (Widget)childPagesTemplate.Clone();
            content.Visible = true;
            return new AreaChildPages(area, content, eventQueue);
        }
        
        public void SetupHeaders(Area area)
        {
            SetupAreaHeader(area);
            SetupAreaSwitchButtons(area, false);
            SetupBackToZoneIndication(area);
        }

        /// <summary>
        /// The headers and the upgrades button are refreshed before the first yield, and the
        /// coroutine then waits for the rebuild. It needs current child pages, since CurrentArea
        /// comes from them.
        /// </summary>
        public IEnumerator<object> ResetCurrentChildPage()
        {
            SetupHeaders(CurrentArea);

            CurrentChildPages.RefreshUpgradesButton();
            yield return CurrentChildPages.Rebuild();
        }

        public WaitPredicate RefreshIndication(bool instant = false)
        {
            // The button badge counts unseen activity across the whole map's areas, not just the
            // current one.
            return IndicationAni.AdjustForCount(map.EconomyManager.GetUnseenActivityOnAreasCount(map.Model), instant);
        }
    }
}
