/*
 * Wraps the tap-to-skip overlay. It puts the root on layer 24, starts it hidden, and turns a click
 * on "TapToSkipBtn" into a TapToSkipClicked event on the queue.
 */
using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.BuildYourIsland.IslandMap.Interface
{
	public class TapToSkip : ITapToSkipElement
	{
		public Widget Root { get; }
		public Button SkipButton => (Button)Root["TapToSkipBtn"];
		public ShowHide TapToSkipShowHideAni { get; }
		public EventQueue EventQueue { get; }

		public TapToSkip(Widget root, EventQueue eventQueue)
		{
			Root = root;
			Root.Layer = 24;
			EventQueue = eventQueue;
			TapToSkipShowHideAni = new ShowHide(Root);
			SkipButton.Clicked += () => { EventQueue.Enqueue(TapToSkipClicked.Instance); };
			TapToSkipShowHideAni.Hide(true);
		}
	}
}
