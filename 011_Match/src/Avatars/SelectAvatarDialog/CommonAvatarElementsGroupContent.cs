/*
 * Builds the scrolling grid of avatar elements for one type inside a ListView. The constructor
 * detaches the avatar, empty-cell and row templates from the scene. FillContentWithElementsOfType
 * clones them into rows of four cells in portrait or six in landscape. It adds a padding clone at
 * the top and bottom, and empty cells close the last row. Each real cell becomes an AvatarElement
 * kept in Avatars. The scroll methods find the row holding an element and scroll the ListView to
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland;
using Match.Components;

namespace Match.Avatars.SelectAvatarDialog
{
    public class CommonAvatarElementsGroupContent : IAvatarElementsGroupContent, IDisposable
    {
        private const int maxAvatarsInRowPortrait     = 4;
        private const int maxAvatarsInRowLandscape = 6;
        
        private readonly ListView listView;
        private readonly AvatarLibrary library;
        private readonly EventQueue eventQueue;
        private readonly Widget slider;
        private readonly Frame scrollFrame;
        public List<AvatarElement> Avatars { get; } = new();
        private Widget avatarTemplate;
        private Widget emptyTemplate;
        private Widget rowTemplate;
        private Widget paddingTemplate;
        
        public CommonAvatarElementsGroupContent(AvatarLibrary library, Widget root, 
            EventQueue eventQueue)
        {
            this.eventQueue = eventQueue;
            this.library = library;

            // The unlinked templates serve only as sources for clones. Dispose releases them,
            // since they are no longer in the scene.
            avatarTemplate = root["AvatarTemplate"];
            avatarTemplate.Unlink();

            emptyTemplate = root["EmptyTemplate"];
            emptyTemplate.Unlink();

            rowTemplate = root["RowTemplate"];
            rowTemplate.Unlink();
            
            paddingTemplate = root["PaddingTemplate"];

            root["ScrollContent"].Unlink();

            slider = root["SliderGroup"];
            scrollFrame = root["ScrollFrame"] as Frame;
            var listView = new ListView(scrollFrame, slider);
            listView.BounceZoneThickness = 0;
            this.listView = listView;
        }

        public void FillContentWithElementsOfType(AvatarElementType type, bool isPortrait)
        {
            // Resets the scroll and drops earlier rows and elements, so the grid can be filled
            // again for another type or orientation.
            listView.ScrollTo(0, instantly: true);
            listView.Clear();
            Avatars.Clear();
            var index = 0;
            Widget row = null;
            var maxAvatarsInRow = isPortrait ? maxAvatarsInRowPortrait : maxAvatarsInRowLandscape;
            // This is the width of one cell: the content width minus the slider, split across one
            // row. For a content width of 1000, a slider width of 40 and a portrait layout, it is
            // 960 / 4 = 240.
            var rowWidth = (listView.Content.Size.X - slider.Width) / maxAvatarsInRow;
            listView.Add(paddingTemplate.Clone<Widget>());
            foreach (var model in library.EnumerateSortedModelsOfType(type))
            {
                if (index % maxAvatarsInRow == 0)
                {
                    var rowPrefab = rowTemplate.Clone<Widget>();
                    row = rowPrefab["Row"];
                    // Scales the row so its height equals one cell width: with that 240 and a row
                    // 120 high, the scale is 2. The row width is then set to the content width
                    // divided by the scale, 1000 / 2 = 500, so the scaled row spans the full 1000.
                    var rowScale = rowWidth / row.Size.Y;
                    row.Scale = new Vector2(rowScale, rowScale);
                    row.Size = new Vector2(listView.Content.Size.X * 1 / rowScale, row.Size.Y);
                    listView.Add(rowPrefab);
                    // The prefab takes the scaled row height, 120 * 2 = 240, so the ListView lays
                    // out rows at their visible size.
                    rowPrefab.Size = new Vector2(rowPrefab.Size.X, row.Size.Y * row.Scale.Y);
                    row.Position = Vector2.Zero;
                }

                var widget = avatarTemplate.Clone<Widget>();
                row?.AddNode(widget);
                Avatars.Add(new AvatarElement(library, widget, model, type, eventQueue));
                index++;
            }

            // Fills the last row with empty cells. Ten models in portrait give rows of 4, 4 and 2,
            // then two empty cells. With no models, index stays 0 and nothing is added.
            while (index % maxAvatarsInRow != 0)
            {
                var widget = emptyTemplate.Clone<Widget>();
                row?.AddNode(widget);
                index++;
            }
            listView.Add(paddingTemplate.Clone<Widget>());
            
            // Scrolling and the slider are only enabled when the rows and padding are taller than
            // the frame.
            listView.CanScroll = listView.ContentLength > scrollFrame.Size.Y;
            slider.Visible = listView.CanScroll;
        }

        public WaitPredicate TryToScrollTo(AvatarElement element, bool instant = false)
        {
            // Looks for the row prefab whose Row child contains the element's widget. If the
            // element is not in this grid, the request completes at once.
            var widget = listView.Content
                .Nodes
                .FirstOrDefault(n => n is Widget widget
                                     && widget.TryFind<Widget>("Row", out var row)
                                     && row.Nodes.Contains(element.Root))?.AsWidget;

            if (widget == null)
            {
                return TaskExtensions.CompletedPredicate;
            }

            // Scrolls only when the row is at least partly off screen.
            if (!listView.IsItemFullyOnscreen(widget))
            {
                listView.ScrollToItem(widget, instant);
                return Task.WaitWhile(listView.IsScrolling);
            }
            
            return TaskExtensions.CompletedPredicate;
        }

        public WaitPredicate ScrollTo(AvatarElement element, bool instant = false)
        {
            var widget = listView.Content
                .Nodes
                .FirstOrDefault(n => n is Widget widget
                                     && widget.TryFind<Widget>("Row", out var row)
                                     && row.Nodes.Contains(element.Root))?.AsWidget;

            if (widget == null)
            {
                return TaskExtensions.CompletedPredicate;
            }
            
            listView.ScrollToItem(widget, instant);

            return Task.WaitWhile(listView.IsScrolling);
        }

        /// <summary>
        /// Only the templates are disposed here; the cloned rows stay in the ListView.
        /// </summary>
        public void Dispose()
        {
            avatarTemplate?.Dispose();
            emptyTemplate?.Dispose();
            rowTemplate?.Dispose();
            paddingTemplate?.Dispose();
            
            avatarTemplate = null;
            emptyTemplate = null;
            rowTemplate = null;
            paddingTemplate = null;
        }
    }
}
