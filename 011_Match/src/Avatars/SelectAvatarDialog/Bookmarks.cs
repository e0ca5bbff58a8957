/*
 * Manages the three element-type tabs, mapping Portrait, Frame and Background to the widgets
 * Bookmark01 to Bookmark03. A tab shows its counter while its type has unseen unlocked elements.
 * Selecting a tab disables it and enables the others, and the library can record that the selected
 * type was seen.
 */
using System.Collections.Generic;
using System.Linq;
using Match.BuildYourIsland;
using Match.Components;

namespace Match.Avatars.SelectAvatarDialog
{
    public class Bookmarks : InterfaceElement
    {
        /// <summary>
        /// Set by Select and read by MarkCurrentAsSeen.
        /// </summary>
        public AvatarElementType SelectedType;

        private readonly Dictionary<AvatarElementType, Bookmark> bookmarks;
        private readonly AvatarLibrary library;
        
        public Bookmarks(AvatarLibrary library, Lime.Widget root, EventQueue eventQueue) : base(root, eventQueue)
        {
            this.library = library;
            
            bookmarks = new Dictionary<AvatarElementType, Bookmark>
            {
                {AvatarElementType.Portrait, new Bookmark(AvatarElementType.Portrait, root["Bookmark01"], eventQueue)},
                {AvatarElementType.Frame, new Bookmark(AvatarElementType.Frame, root["Bookmark02"], eventQueue)},
                {AvatarElementType.Background, new Bookmark(AvatarElementType.Background, root["Bookmark03"], eventQueue)}
            };

            // Counters start in the right state without animating.
            foreach (var (type, _) in bookmarks)
            {
                RefreshNewIndication(type, instant: true);
            }
        }

        public void RefreshNewIndication(AvatarElementType type, bool instant)
        {
            // Checks every available model of the type against the live progress. The counter
            // shows if at least one model is unlocked and unseen.
            if (library.EnumerateAllAvailableElementsModelOfType(type).Any(e => e.IsUnlocked(The.Progress) && !e.IsSeen))
            {
                bookmarks[type].NotificationShowHide.Show(instant);
            }
            else
            {
                bookmarks[type].NotificationShowHide.Hide(instant);
            }
        }

        /// <summary>
        /// The selected tab's counter is hidden even if unseen elements remain, and only that tab
        /// is disabled.
        /// </summary>
        public void Select(AvatarElementType type)
        {
            bookmarks[type].NotificationShowHide.Hide();
            
            foreach (var (bookmarkType, bookmark) in bookmarks)
            {
                bookmark.SetEnabled(bookmarkType != type);
            }

            SelectedType = type;
        }

        public void MarkCurrentAsSeen()
        {
            if (!library.IsAvatarElementTypeSeen(SelectedType))
            {
                library.MarkAvatarElementTypeSeen(SelectedType);
            }
        }
    }
}
