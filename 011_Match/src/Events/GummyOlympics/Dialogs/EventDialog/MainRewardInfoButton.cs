/*
 * Makes the main reward info region a lockable button that posts a shared click event to the
 * queue. Locking disables the widget.
 */
using Lime;
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;
using Match.Events.GummyOlympics.Dialogs.Common;

namespace Match.Events.GummyOlympics.Dialogs.EventDialog
{
	public class MainRewardInfoButtonClicked : BasicEventInstanced<MainRewardInfoButtonClicked>
	{
	}
	
	public class MainRewardInfoButton : ILockableUIElement
	{
		private readonly Lime.Widget root;

		public bool IsLocked => !root.Enabled;

		public MainRewardInfoButton(Lime.Widget root, EventQueue queue)
		{
			this.root = root;
			// Each click enqueues the same shared instance, not a new event object.
			this.root.Clicked += () =>
			{
				queue.Enqueue(MainRewardInfoButtonClicked.Instance);
			};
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
}
