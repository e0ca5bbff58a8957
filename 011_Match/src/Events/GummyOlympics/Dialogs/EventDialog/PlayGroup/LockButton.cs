/*
 * Wraps the ButtonLock child widget as a lockable element. Lock and Unlock toggle Enabled,
 * IsLocked reads it back, and each click enqueues the shared LockButtonClicked instance.
 */
using Match.BuildYourIsland;
using Match.Events.GummyOlympics.Dialogs.Common;
using Lime;

namespace Match.Events.GummyOlympics.Dialogs.EventDialog.PlayGroup
{
	public class LockButton : ILockableUIElement
	{
		public Widget Root { get; }
		
		public bool IsLocked { get => !Root.Enabled; }
		
		public LockButton(Widget root, EventQueue queue, string competitionName)
		{
			Root = root["ButtonLock"];
			Root.Clicked += () => 
				queue.Enqueue(BasicEventInstanced<LockButtonClicked>.Instance);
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
}
