/*
 * Base for the picker's UI parts, holding their root widget and the shared event queue that their
 * clicks are posted to.
 */
using Lime;
using Match.BuildYourIsland;

namespace Match.Avatars.SelectAvatarDialog
{
    public abstract class InterfaceElement
    {
        protected readonly EventQueue eventQueue;
        protected readonly Lime.Widget root;

        protected InterfaceElement(Lime.Widget root, EventQueue eventQueue)
        {
            this.root = root;
            this.eventQueue = eventQueue;
        }
    }
}
