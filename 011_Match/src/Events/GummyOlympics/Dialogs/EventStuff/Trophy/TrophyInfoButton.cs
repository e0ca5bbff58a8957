/*
 * A lockable trophy button that enqueues a TrophyInfoButtonClicked event with its competition on
 * click. Locking disables the root.
 */
using Lime;

namespace Match.Events.GummyOlympics.Dialogs.EventStuff.Trophy;

using BuildYourIsland;
using Common;

public class TrophyInfoButton : ILockableUIElement
{
    private readonly Widget root;
    
    public bool IsLocked => !root.Enabled;
    
    public TrophyInfoButton(Widget root, EventQueue eventQueue, string competition)
    {
        this.root = root;
        // Here the click handler sits on the root itself, not on a child button.
        root.Clicked += () => eventQueue.Enqueue(new TrophyInfoButtonClicked(competition));
    }
    
    public void Lock()
    {
        root.Enabled = false;
    }

    public void Unlock()
    {
        root.Enabled = true;
    }
}
