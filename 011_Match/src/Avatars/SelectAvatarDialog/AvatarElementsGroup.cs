/*
 * Owns the element grid of the avatar picker and tracks which element is selected. It picks one of
 * two content implementations, a fixed FTUE layout or a scrolling grid. Filling, lookup and
 * scrolling are forwarded to that content, and scroll requests on FTUE content complete at once.
 * The selection is a single stored reference, so Deselect undoes the last Select.
 */
using System;
using System.Linq;
using Lime;
using Match.BuildYourIsland;

namespace Match.Avatars.SelectAvatarDialog
{
    public class AvatarElementsGroup : InterfaceElement, IDisposable
    {
        private AvatarElement selectedAvatar;
        /// <summary>
        /// Set to null by Dispose.
        /// </summary>
        private IAvatarElementsGroupContent content;
        private AvatarLibrary library;
        /// <summary>
        /// The type last passed to FillContentWithElementsOfType.
        /// </summary>
        public AvatarElementType AvatarElementType;

        /// <summary>
        /// Null when the content holds no elements.
        /// </summary>
        public AvatarElement FirstAvatarElement => content.Avatars.FirstOrDefault();

        public AvatarElementsGroup(bool isFTUE, Widget root, AvatarLibrary library, 
            EventQueue eventQueue, AvatarElementType type, bool isPortrait) : base(root, eventQueue)
        {
            this.library = library;
            AvatarElementType = type;
            content = isFTUE ? 
                new FTUEAvatarElementsGroupContent(library, root["FTUEAvatarElementsGroup"], eventQueue) :
                new CommonAvatarElementsGroupContent(library, root["AvatarElementsGroup"], eventQueue);

            FillContentWithElementsOfType(type, isPortrait);
        }

        /// <summary>
        /// Does not deselect the previous element; it only replaces the stored reference.
        /// </summary>
        public void Select(AvatarElement avatarElement, bool instant = false)
        {
            avatarElement.Select(instant);
            selectedAvatar = avatarElement;
        }

        /// <summary>
        /// TryToScrollTo scrolls only when the element is not fully visible, while ScrollTo always
        /// scrolls. Both return a predicate that waits until scrolling ends.
        /// </summary>
        public WaitPredicate TryToScrollTo(AvatarElement element, bool instant = false)
        {
            if (content is CommonAvatarElementsGroupContent commonContent)
            {
                return commonContent.TryToScrollTo(element, instant);
            }
            
            return TaskExtensions.CompletedPredicate;
        }

        public WaitPredicate ScrollTo(AvatarElement element, bool instant = false)
        {
            if (content is CommonAvatarElementsGroupContent commonContent)
            {
                return commonContent.ScrollTo(element, instant);
            }
            
            return TaskExtensions.CompletedPredicate;
        }

        public void FillContentWithElementsOfType(AvatarElementType type, bool isPortrait)
        {
            AvatarElementType = type;
            content.FillContentWithElementsOfType(type, isPortrait);
        }

        /// <summary>
        /// Unknown ids are ignored.
        /// </summary>
        public void Select(string id, bool instant = false)
        {
            var avatarElement = Find(id);
            if (avatarElement != null)
            {
                Select(avatarElement, instant);
            }
        }

        public AvatarElement Find(string id)
        {
            return content.Avatars.FirstOrDefault(a => a.Model.Id == id);
        }

        /// <summary>
        /// Matches by model data equality, not by reference, so an element from elsewhere can be
        /// mapped to its counterpart in this grid. A null other is compared against null.
        /// </summary>
        public AvatarElement Find(AvatarElement other)
        {
            return content.Avatars.FirstOrDefault(a => a.Model.Data.Equals(other?.Model.Data));
        }

        /// <summary>
        /// With force set, every element is marked seen. Otherwise only elements whose model has
        /// MarkAsSeenOnClose are marked.
        /// </summary>
        public void MarkElementsAsSeen(bool force)
        {
            foreach (var item in content.Avatars)
            {
                if (!force && !item.Model.MarkAsSeenOnClose)
                {
                    continue;
                }
                item.MarkAsSeen();
            }
        }

        public void Deselect()
        {
            selectedAvatar?.Deselect();
            selectedAvatar = null;
        }

        /// <summary>
        /// A second call does nothing more, since content is already null.
        /// </summary>
        public void Dispose()
        {
            content?.Dispose();
            content = null;
        }
    }
}
