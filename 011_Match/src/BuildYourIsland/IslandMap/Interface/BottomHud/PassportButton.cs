/*
 * Wraps a widget as a lockable passport button. Clicks on its passport component are turned into a
 * PassportClicked event on the shared event queue. Locking and unlocking only toggle the root
 * widget's Enabled flag, and IsLocked reads that same flag, so the two cannot disagree.
 */
using Lime;
using Match.Components;
using Match.Events.GummyOlympics.Dialogs.Common;

namespace Match.BuildYourIsland.IslandMap.Interface.BottomHud;

public class PassportButton : ILockableUIElement
{
    public PassportBehaviourComponent PassportComponent { get; }
    public Widget Root { get; }

    public bool IsLocked => !Root.Enabled;
    
    public PassportButton(Widget root, EventQueue queue)
    {
        Root = root;
        PassportComponent = root.Components.GetOrAdd<PassportBehaviourComponent>();
        PassportComponent.Clicked += () => { queue.Enqueue(BasicEventInstanced<PassportClicked>.Instance); };
        
        // The icon and reward count are refreshed once here, as soon as the component is attached.
        PassportComponent.RefreshPassportIcon();
        PassportComponent.RefreshRewardsCount();
    }

    public void Lock()
    {
        Root.Enabled = false;
    }

    public void Unlock()
    {
        Root.Enabled = true;
    }
}
