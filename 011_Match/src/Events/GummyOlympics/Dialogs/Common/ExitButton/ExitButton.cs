/*
 * Finds the child widget named ButtonExit and makes each click enqueue the shared
 * ExitButtonClicked instance. Locking toggles that widget's Enabled flag, so IsLocked is true
 * exactly while the button is disabled.
 */
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;
using Lime;

namespace Match.Events.GummyOlympics.Dialogs.Common.ExitButton
{
	public class ExitButtonClicked : BasicEventInstanced<ExitButtonClicked> { }

	public class ExitButton : ILockableUIElement
	{
		public ShowHide ShowHideAni { get; }
		public bool IsLocked => !root.Enabled;

		private readonly Widget root;

		public ExitButton(Widget root, EventQueue eventQueue)
		{
			this.root = root["ButtonExit"];
			this.root.Clicked += () => eventQueue.Enqueue(ExitButtonClicked.Instance);
			// The show/hide animation is built on the passed container, not on the ButtonExit
			// child.
			ShowHideAni = new ShowHide(root);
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
