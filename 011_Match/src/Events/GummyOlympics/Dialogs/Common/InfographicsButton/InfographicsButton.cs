/*
 * Finds the child widget named ButtonInfo and makes each click enqueue the shared
 * InfographicsButtonClicked instance. Locking toggles its Enabled flag. The show/hide animation
 * runs on the passed container and starts hidden.
 */
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;
using Lime;

namespace Match.Events.GummyOlympics.Dialogs.Common.InfographicsButton
{
	public class InfographicsButtonClicked : BasicEventInstanced<InfographicsButtonClicked> { }

	public class InfographicsButton : ILockableUIElement
	{
		public Widget Root { get; }
		public ShowHide ShowHideAni { get; }
		public bool IsLocked => !Root.Enabled;

		public InfographicsButton(Widget root, EventQueue eventQueue)
		{
			Root = root["ButtonInfo"];
			Root.Clicked += () => eventQueue.Enqueue(InfographicsButtonClicked.Instance);
			ShowHideAni = new ShowHide(root);
			// The hide is applied at once, so the button is invisible until ShowHideAni shows it.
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
}
