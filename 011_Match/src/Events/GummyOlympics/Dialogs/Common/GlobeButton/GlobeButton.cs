/*
 * Finds the child widget named ButtonGlobe and makes each click enqueue the shared
 * GlobeButtonClicked instance. Lock and Unlock toggle that widget's Enabled flag, and IsLocked
 * reports whether it is disabled.
 */
using Match.BuildYourIsland;
using Lime;

namespace Match.Events.GummyOlympics.Dialogs.Common.GlobeButton
{	
	public class GlobeButtonClicked : BasicEventInstanced<GlobeButtonClicked> { }

	public class GlobeButton : ILockableUIElement
	{
		public bool IsLocked => !root.Enabled;

		private readonly Widget root;

		public GlobeButton(Widget root, Match.BuildYourIsland.EventQueue eventQueue)
		{
			this.root = root["ButtonGlobe"];
			this.root.Clicked += () => eventQueue.Enqueue(GlobeButtonClicked.Instance);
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
