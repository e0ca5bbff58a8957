/*
 * One tab of the avatar picker for a single element type. Clicking its button enqueues
 * BookmarkClicked with that type, and its CounterShowHide animation shows or hides the tab's
 * counter.
 */
using Lime;
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;
using Match.Components;

namespace Match.Avatars.SelectAvatarDialog
{
    public class Bookmark : InterfaceElement
    {
        public readonly ShowHide NotificationShowHide;

        public Bookmark(AvatarElementType type, Widget root, EventQueue eventQueue) : base(root, eventQueue)
        {
            NotificationShowHide = new ShowHide(root.Animations.Find("CounterShowHide"));

            root["BtnBookmark"].Clicked += () =>
            {
                eventQueue.Enqueue(new Events.BookmarkClicked {Value = type});
            };
        }

        public void SetEnabled(bool enabled)
        {
            root.Enabled = enabled;
        }
    }
}
