using Lime;

namespace Match.BuildYourIsland
{
	public class ActionSlotScrollView<T> : SlotScrollView<T> where T : IScrollViewSlot
	{
		public ActionSlotScrollView(Frame frame, ScrollDirection scrollDirection) : base(frame, scrollDirection)
		{
		}

		/// <summary>
		/// Start Action (when scroll start)
		/// </summary>
		public System.Action ScrollStarted;
		/// <summary>
		/// Finish Action (when scroll finish)
		/// </summary>
		public System.Action ScrollFinished;

		/// <summary>
		/// Only animated scrolls report their start and end. Instant jumps raise neither event.
		/// </summary>
		protected override void ScrollToInternal(float position, bool instant)
		{
			base.ScrollToInternal(position, instant);
			if (!instant)
			{
				ScrollStarted?.Invoke();
				// ScrollFinished fires once IsScrolling returns false. Overlapping scrolls each
				// add a watcher, so it can fire more than once.
				scrollView.Frame.Tasks.Add(Task.Repeat(IsScrolling).ContinueWith(() => ScrollFinished?.Invoke()));
			}
		}
	}
}
