/*
 * Defines the event raised by a competition's reward-info button, plus a lockable wrapper that
 * enqueues it. Locking disables the whole root widget, and IsLocked reads that same flag.
 */
using Lime;

namespace Match.Events.GummyOlympics.Dialogs.EventStuff.Trophy;

using BuildYourIsland;
using Common;

public class CompetitionRewardInfoButtonClicked : BasicEvent
{
    public string Competition { get; }
    public CompetitionRewardInfoButtonClicked(string competition)
    {
        Competition = competition;
    }
}

public class CompetitionRewardInfoButton : ILockableUIElement
{
    private readonly Widget root;
    
    public bool IsLocked => !root.Enabled;
    
    public CompetitionRewardInfoButton(Widget root, EventQueue eventQueue, string competition)
    {
        this.root = root;
        var infoButton = root["RewardInfoButton"];
        // The click only enqueues an event carrying the competition name. The queue's consumer
        // does the handling.
        infoButton.Clicked += () => eventQueue.Enqueue(new CompetitionRewardInfoButtonClicked(competition));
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
