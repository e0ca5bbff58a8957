/*
 * Wraps the PlayGroupButton child widget as a lockable element whose clicks enqueue a
 * PlayGroupButtonClicked carrying the competition given at construction. Lock and Unlock toggle
 * the widget's Enabled flag, and IsLocked reads it.
 */
using Lime;
using Match.BuildYourIsland;
using Match.Events.GummyOlympics.Dialogs.Common;

namespace Match.Events.GummyOlympics.Dialogs.EventDialog.PlayGroup
{
	/// <summary>
	/// A new instance is queued on each click; Competition tells handlers which group's button was
	/// pressed.
	/// </summary>
	public class PlayGroupButtonClicked : BasicEvent
	{
		public string Competition { get; }
		
		public PlayGroupButtonClicked(string competition)
		{
			Competition = competition;
		}
	}
	
	public class PlayGroupButton : ILockableUIElement
	{
		private readonly Widget root;

		public bool IsLocked => !root.Enabled;
		
		public PlayGroupButton(Widget root, EventQueue eventQueue, string competition)
		{
			this.root = root["PlayGroupButton"];
			this.root.Clicked += () => 
				eventQueue.Enqueue(new PlayGroupButtonClicked(competition));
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
