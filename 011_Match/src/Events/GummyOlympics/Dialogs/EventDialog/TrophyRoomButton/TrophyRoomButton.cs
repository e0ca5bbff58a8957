/*
 * Wraps the trophy room button. A click enqueues the shared TrophyRoomButtonClicked instance, and
 * locking toggles the widget's Enabled flag, which IsLocked reads back.
 */
using Lime;
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;
using Match.Events.GummyOlympics.Dialogs.Common;

namespace Match.Events.GummyOlympics.Dialogs.EventDialog.TrophyRoomButton;

public class TrophyRoomButton : ILockableUIElement
{
    /// <summary>
    /// An instance of ShowHide for the control.
    /// </summary>
    public ShowHide ShowHideAni { get; }

    public Widget Root { get; }

    public bool IsLocked => !Root.Enabled;
    
    public TrophyRoomButton(Widget root, EventQueue eventQueue)
    {
        Root = root["ButtonTrophyRoom"];
        Root.Clicked += delegate
        {
            eventQueue.Enqueue(TrophyRoomButtonClicked.Instance);
        };
        // The ShowHide animation is built on the parent widget rather than the button, and it
        // starts hidden.
        ShowHideAni = new ShowHide(root);
        ShowHideAni.Hide(true);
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
