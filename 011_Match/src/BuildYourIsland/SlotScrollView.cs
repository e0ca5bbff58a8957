/*
 * Wraps a Lime ScrollView and keeps a list of slots whose roots are the content's child widgets.
 * Add, Insert, Erase and Sort keep both in step. Scroll helpers project sizes and positions onto
 * the scroll axis to work out target positions and visibility. RemoveSlotTask and InsertSlotTask
 * animate a slot shrinking or growing along the axis: they detach the linear layout through a
 * shared counter and savedLayout, move neighbours and Content by hand each frame, and restore the
 * layout when the last overlapping task ends. ScrollLock counts nested locks so that scrolling is
 * disabled while any lock is open.
 */
using System.Collections.Generic;
using System;
using Lime;
using System.Linq;
using Match.BuildYourIsland.Animations;

namespace Match.BuildYourIsland
{
	/// <summary>
	/// Add and Insert keep the slot list and Content's child nodes at the same indices, provided
	/// Content holds only slot roots.
	/// </summary>
	public class SlotScrollView<T> : IDisposable, ISlotScrollView where T : IScrollViewSlot
	{
		public IReadOnlyList<T> Slots { get; private set; }

		public Widget Content => scrollView.Content;
		public Frame Frame => scrollView.Frame;
		public float ProjectToScrollAxis(Vector2 v) => scrollView.ProjectToScrollAxis(v);
		protected ScrollView scrollView { get; private set; }

		/// <summary>
		/// Backing list, exposed read-only through Slots.
		/// </summary>
		private List<T> slots;
		/// <summary>
		/// Number of ScrollLock instances not yet disposed; scrolling is enabled again only when it
		/// drops back to 0.
		/// </summary>
		private int scrollLockCount;

		public bool ExclusiveDrag
		{
			get => scrollView.ExclusiveDrag;
			set => scrollView.ExclusiveDrag = value;
		}

		public float BounceZoneThickness
		{
			get => scrollView.BounceZoneThickness;
			set => scrollView.BounceZoneThickness = value;
		}

		public bool CenterWhenContentFits
		{
			get => scrollView.CenterWhenContentFits;
			set => scrollView.CenterWhenContentFits = value;
		}

		public float ScrollPosition => scrollView.ScrollPosition;
		public float MinScrollPosition => scrollView.MinScrollPosition;
		/// <summary>
		/// Content overflow past the frame along the axis, floored at 0 and offset by the minimum.
		/// For example, content 1000 with frame 400 and minimum 0 gives 600, while content 300
		/// gives 0.
		/// </summary>
		public float MaxScrollPosition => Mathf.Max(0f, scrollView.ProjectToScrollAxis(Content.Size - scrollView.Frame.Size)) + MinScrollPosition;
		public float ScrollRange => MaxScrollPosition - MinScrollPosition;

		public float ScrollFraction
		{
			// With nothing to scroll this reports the middle, 0.5. Otherwise it is position
			// divided by range, so position 150 with range 600 gives 0.25. The setter scrolls
			// instantly to fraction times range.
			get => ScrollRange == 0 ? 0.5f : ScrollPosition / ScrollRange;
			set => ScrollTo(value * ScrollRange, true);
		}
		public bool ContentFits => IsContentFits;
		/// <summary>
		/// Compares against Content.Size, whereas IsContentActuallyFits uses the bounding box of
		/// the child widgets; the two can differ while a slot task moves widgets by hand.
		/// </summary>
		public bool IsContentFits => scrollView.ProjectToScrollAxis(scrollView.Frame.Size - scrollView.Content.Size) >= 0;
		public bool IsContentActuallyFits => scrollView.ProjectToScrollAxis(scrollView.Frame.Size - CalcActualContentSize()) >= 0;

		/// <summary>
		/// Number of RemoveSlotTask runs in progress. Each run subtracts it from the node count so
		/// that slots still shrinking do not count as neighbours needing spacing.
		/// </summary>
		private int removingTasksCount = 0;
		/// <summary>
		/// Number of running insert or remove tasks. The layout is detached while this is above 0.
		/// </summary>
		private int slotMovingTasksCount = 0;
		/// <summary>
		/// Content's linear layout, held aside while slot tasks run and null otherwise.
		/// </summary>
		private LinearLayout savedLayout = null;

		/// <summary>
		/// Unit vector along the scroll axis, used to mask sizes, spacings and scales to that axis.
		/// </summary>
		public Vector2 ScrollDirectionVector => scrollView.ScrollDirection == ScrollDirection.Vertical ? Vector2.Down : Vector2.Right;

		public ScrollDirection ScrollDirection
		{
			get => scrollView.ScrollDirection;
			set
			{
				if (scrollView.ScrollDirection != value)
				{
					scrollView.ScrollDirection = value;
					// While a slot task has detached the layout, the new direction goes to the
					// saved layout so that it survives restoration. Otherwise Content.Layout must
					// be a LinearLayout for the cast.
					if (savedLayout != null)
					{
						savedLayout.Direction = ScrollDirectionToLayoutDirection(value);
					}
					else
					{
						((LinearLayout)scrollView.Content.Layout).Direction = ScrollDirectionToLayoutDirection(value);
					}
				}
			}
		}

		/// <summary>
		/// Creates the ScrollView on the frame, gives its content a LinearLayout along the scroll
		/// direction, and makes sure the frame has the render chain component.
		/// </summary>
		public SlotScrollView(Frame frame, ScrollDirection scrollDirection, ScrollView.ScrollViewContentWidget overridenContent = null)
		{
			scrollView = new ScrollView(frame, scrollDirection, false, overridenContent);
			scrollView.Content.Layout = new LinearLayout(ScrollDirectionToLayoutDirection(scrollDirection));
			slots = new List<T>();
			Slots = slots;

			frame.Components.GetOrAdd<LayerSupportedRenderChainBuilderComponent>();
		}

		/// <summary>Slots in a scroll view built by the caller, who also sets its content's layout.</summary>
		public SlotScrollView(ScrollView scrollView)
		{
			this.scrollView = scrollView;
			slots = new List<T>();
			Slots = slots;
			scrollView.Frame.Components.GetOrAdd<LayerSupportedRenderChainBuilderComponent>();
		}

		/// <summary>
		/// Both has no single layout direction, so it throws; Horizontal falls through to default.
		/// </summary>
		private static LayoutDirection ScrollDirectionToLayoutDirection(ScrollDirection scrollDirection)
		{
			switch (scrollDirection)
			{
				case ScrollDirection.Both:
					throw new NotSupportedException();
				case ScrollDirection.Vertical:
					return LayoutDirection.Vertical;
				default:
					return LayoutDirection.Horizontal;
			}
		}

		// do not use in heavy loops
		public void CopyAnimatorsToContent(Widget template)
		{
			// Clones every template animator onto Content. Then, for each animation id involved,
			// it walks up from Content to the nearest widget owning that animation and applies its
			// animators, so the clones take effect at once.
			foreach (var animator in template.Animators)
			{
				Content.Animators.Add(Cloner.Clone(animator));
			}
			foreach (var id in Content.Animators.Select(a => a.AnimationId).Distinct())
			{
				for (var parent = Content; parent != null; parent = parent.ParentWidget)
				{
					if (parent.Animations.TryFind(id, out var a))
					{
						a.ApplyAnimators(false);
						break;
					}
				}
			}
		}

		public int IndexOf(T slot) => slots.IndexOf(slot);
		public int FindIndex(Predicate<T> predicate) => slots.FindIndex(predicate);
		public int LastIndexOf(T slot) => slots.LastIndexOf(slot);
		public int FindLastIndex(Predicate<T> predicate) => slots.FindLastIndex(predicate);

		/// <summary>
		/// Duplicates are rejected by the list's Contains check. The root is appended as the last
		/// content node.
		/// </summary>
		public void Add(T slot)
		{
			if (slots.Contains(slot))
			{
				throw new InvalidOperationException("Can't add the same slot twise");
			}

			slots.Add(slot);
			scrollView.Content.AddNode(slot.Root);
		}

		/// <summary>
		/// Inserts at the same index in both the slot list and Content.Nodes.
		/// </summary>
		public void Insert(int index, T slot)
		{
			if (slots.Contains(slot))
			{
				throw new InvalidOperationException("Can't add the same slot twise");
			}

			slots.Insert(index, slot);
			scrollView.Content.Nodes.Insert(index, slot.Root);
		}

		// Please use only with layouts!
		public void Sort(Comparison<T> comparasion)
		{
			slots.Sort(comparasion);
			// Each comparison looks up the owning slot of both nodes by a linear search. Every
			// content node must belong to a slot, or First throws.
			scrollView.Content.Nodes.Sort((lhs, rhs) => comparasion(slots.First(s => s.Root == lhs), slots.First(s => s.Root == rhs)));
		}

		/// <summary>
		/// Disposes each slot and empties the list. It does not unlink roots itself.
		/// </summary>
		public void Clear()
		{
			foreach (var item in slots)
			{
				item.Dispose();
			}
			slots.Clear();
		}

		/// <summary>
		/// Unlinks the root without disposing the slot.
		/// </summary>
		public void Erase(T slot)
		{
			slots.Remove(slot);
			slot.Root.Unlink();
		}

		public float PositionToView(float pos, float paddingBefore = 0f, float paddingAfter = 0f)
		{
			return scrollView.PositionToView(pos, paddingBefore, paddingAfter);
		}

		/// <summary>
		/// Brings specified slot into view as fully as possible.
		/// <br/>Return scroll position to do it.
		/// </summary>
		/// <param name="slot">Slot to bring into view.</param>
		public float PositionToViewFully(T slot) => scrollView.PositionToViewFully(slot.Root);

		/// <summary>
		/// Brings specified slot into view as fully as possible.
		/// <br/>Return scroll position to do it.
		/// </summary>
		/// <param name="slot">Slot to bring into view.</param>
		public float PositionToViewFully(T slot, float paddingBefore = 0f, float paddingAfter = 0f) => PositionToViewFully(slot.Root, paddingBefore, paddingAfter);

		/// <summary>
		/// If the widget's start minus paddingBefore lies before the current position, it returns
		/// that start. Otherwise it moves forward just enough for the end plus paddingAfter to
		/// reach the frame's end, but never past the start. For example, with position 100, frame
		/// 400, widget at 600 with size 50 and no padding: 600+50-400=250, which clamps within
		/// [100,600] to 250.
		/// </summary>
		public float PositionToViewFully(Widget rect, float paddingBefore, float paddingAfter)
		{
			var distance = scrollView.ProjectToScrollAxis(rect.CalcPositionInSpaceOf(Content)) - paddingBefore;
			if (distance < ScrollPosition)
			{
				return distance;
			}

			return Mathf.Clamp(distance + scrollView.ProjectToScrollAxis(rect.Size) + paddingBefore + paddingAfter - scrollView.ProjectToScrollAxis(scrollView.Frame.Size), ScrollPosition, distance);
		}

		/// <summary>
		/// Brings specified position as close to view center as possible.
		/// <br/>Return scroll position to do it.
		/// </summary>
		/// <param name="pos">Position in content coordinates.</param>
		public float PositionToViewInCenter(T slot) =>
			PositionToViewInCenter(scrollView.ProjectToScrollAxis(slot.Root.CalcPositionInSpaceOf(Content) + slot.Root.Size / 2));

		/// <summary>
		/// Asks the ScrollView for a position with half the frame size as padding on both sides of
		/// pos.
		/// </summary>
		public float PositionToViewInCenter(float pos)
		{
			var halfSize = scrollView.ProjectToScrollAxis(scrollView.Frame.Size) / 2;
			return scrollView.PositionToView(pos, halfSize, halfSize);
		}

		/// <summary>
		/// Scroll to the item.
		/// </summary>
		/// <param name="slot">Slot that should be fully visible after scrolling.</param>
		/// <param name="instant">Should be scrolling immediate, not gradual.</param>
		public WaitPredicate ScrollTo(T slot, bool instant = false)
		{
			// Uses the one-argument overload, which defers to the ScrollView's own
			// PositionToViewFully rather than the padded version here.
			return ScrollTo(PositionToViewFully(slot), instant);
		}

		/// <summary>
		/// Scroll to the content position.
		/// </summary>
		/// <param name="position">Content position to be scrolled to (clamped by <see cref="MinScrollPosition"/> and <see cref="MaxScrollPosition"/>).</param>
		/// <param name="instant">Should be scrolling immediate, not gradual.</param>
		public WaitPredicate ScrollTo(float position, bool instant = false)
		{
			// The clamped value only decides the early return; ScrollToInternal receives the
			// unclamped position. Instant requests always go through, even when already at the
			// target.
			var clampedPosition = position.Clamp(scrollView.MinScrollPosition, scrollView.MaxScrollPosition);
			if (scrollView.ScrollPosition == clampedPosition && !instant)
			{
				return TaskExtensions.CompletedPredicate;
			}
			ScrollToInternal(position, instant);
			if (!instant)
			{
				return Task.WaitWhile(() => IsScrolling());
			}
			else
			{
				return TaskExtensions.CompletedPredicate;
			}
		}

		/// <summary>
		/// Stops any current motion before starting the new scroll; subclasses may override this to
		/// change how scrolling starts.
		/// </summary>
		protected virtual void ScrollToInternal(float position, bool instant)
		{
			StopScrolling();
			scrollView.ScrollTo(position, instant);
		}

		public void StopScrolling() => scrollView.StopScrolling();
		public bool IsScrolling() => scrollView.IsScrolling();
		public bool IsDragging() => scrollView.IsDragging;
		public bool IsSlotOnScreen(T item) => scrollView.IsItemOnscreen(item.Root);

		/// <summary>A widget inside a slot (or anywhere in the content) that overlaps the view.</summary>
		public bool IsWidgetOnScreen(Widget widget)
		{
			// Tests overlap along the axis between the widget span and the visible span
			// [ScrollPosition, ScrollPosition + frame]. Spans that only touch at an edge do not
			// count as on screen.
			var start = scrollView.ProjectToScrollAxis(widget.CalcPositionInSpaceOf(Content));
			return start + scrollView.ProjectToScrollAxis(widget.Size) > ScrollPosition && start < ScrollPosition + scrollView.ProjectToScrollAxis(Frame.Size);
		}

		/// <summary>Speed and time limit of a gradual scroll to an item (the engine here scrolls at once).</summary>
		public float ScrollToItemVelocity { get; set; }
		public float MaxScrollToItemTime { get; set; }
		public bool IsSlotFullyOnScreen(T item) => scrollView.IsItemFullyOnscreen(item.Root);

		/// <summary>
		/// Disposes the slots, then the content. After this scrollView is null, so members that
		/// read it will throw.
		/// </summary>
		public void Dispose()
		{
			Clear();
			scrollView?.Content?.UnlinkAndDispose();
			scrollView = null;
		}

		/// <summary>
		/// A duration of zero or less erases the slot at once. Otherwise the slot's scale along the
		/// axis goes from 1 to 0 over the duration. Each frame the lost size is absorbed in order:
		/// first with Content left in place while forward scroll room remains, then by shifting
		/// Content by the full amount while backward room remains, and any remainder by shifting it
		/// half.
		/// </summary>
		public IEnumerator<object> RemoveSlotTask(T slot, float duration = 0.35f)
		{
			if (duration <= 0)
			{
				Erase(slot);
				yield break;
			}

			BeginSlotMovementOperation();
			// Incremented before counting, so that this slot and other slots being removed are not
			// treated as remaining neighbours.
			removingTasksCount++;
			try
			{
				// nodes is a lazy query that rereads Content.Nodes on each use and reads
				// savedLayout, which BeginSlotMovementOperation set.
				Func<Widget, bool> isNotRemovedNode = i => (!savedLayout.IgnoreHidden || i.Visible) && !i.LayoutConstraints.Ignore;
				var nodes = Content.Nodes.OfType<Widget>().Where(isNotRemovedNode);
				// For example, three laid-out widgets with one removal gives 2, so spacing is
				// removed too; a lone widget gives 0, so only its size is removed.
				var hasMainSpacings = nodes.Count() - removingTasksCount != 0;

				using (var enumerator = Task.SinMotion(duration, 0, 1).GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						// Other axes stay at scale 1. deltaScale is positive while shrinking:
						// going from t 0.3 to 0.5 on a vertical view with size 100 and spacing 10
						// gives a scale change of 0.2 and a deltaSize of 22.
						var originalScale = Vector2.One - ScrollDirectionVector * enumerator.Current;
						var deltaScale = slot.Root.Scale - originalScale;
						slot.Root.Scale = originalScale;

						var deltaSize = scrollView.ProjectToScrollAxis((slot.Root.Size + (hasMainSpacings ? new Vector2(savedLayout.Spacing, savedLayout.Spacing) : Vector2.Zero)) * deltaScale);
						if (ScrollRange != 0)
						{
							var maxScrollDelta = MaxScrollPosition - ScrollPosition;
							if (maxScrollDelta > 0)
							{
								// Continuing the example, if forward room is 10 then 10 is
								// absorbed here and 12 is left. A backward room of 30 then absorbs
								// those 12, leaving 0 for the half split.
								var adjustScroll = Mathf.Min(deltaSize, Mathf.Abs(maxScrollDelta));
								deltaSize -= adjustScroll;
								ResizeItemsAround(adjustScroll, 0);
							}
							var minScrollDelta = ScrollPosition - MinScrollPosition;
							if (minScrollDelta > 0)
							{
								var adjustScroll = Mathf.Min(deltaSize, Mathf.Abs(minScrollDelta));
								deltaSize -= adjustScroll;
								ResizeItemsAround(adjustScroll, 1);
							}
						}
						ResizeItemsAround(deltaSize, 0.5f);

						// Cancels motion and reissues the current position instantly, now that the
						// content has moved.
						scrollView.StopScrolling();
						scrollView.ScrollTo(scrollView.ScrollPosition, true);
						yield return null;
					}
				}

				// Pulls every laid-out node after the slot back by the delta, moves the slot
				// itself back too, shrinks Content by the delta and shifts it by the given
				// fraction of the delta.
				void ResizeItemsAround(float deltaSize, float adjustContentPos)
				{
					if (deltaSize == 0)
					{
						return;
					}
					var directedSize = deltaSize * ScrollDirectionVector;
					bool IsAfterDeletingItem(Widget n) => Content.Nodes.IndexOf(n) > Content.Nodes.IndexOf(slot.Root);
					foreach (var n in nodes.Where(IsAfterDeletingItem))
					{
						n.Position -= directedSize;
					}
					slot.Root.Position -= directedSize;
					Content.SilentSize -= directedSize;
					Content.Position += directedSize * adjustContentPos;
				}
			}
			finally
			{
				// Runs on completion or when the enumerator is disposed early, so the slot is
				// always erased and the counters are restored.
				Erase(slot);

				// to avoid inconsistency in case of overlapping tasks
				removingTasksCount--;
				EndSlotMovementOperation();
			}
		}

		/// <summary>
		/// Inserts first, so the instant path is a plain insert. Otherwise the slot starts
		/// collapsed after its predecessor and its scale along the axis grows from 0 to 1, with the
		/// same absorb order as removal.
		/// </summary>
		public IEnumerator<object> InsertSlotTask(int index, T slot, float duration = 0.35f)
		{
			Insert(index, slot);
			if (duration <= 0)
			{
				yield break;
			}

			BeginSlotMovementOperation();
			try
			{
				Func<Widget, bool> isNotRemovedNode = i => (!savedLayout.IgnoreHidden || i.Visible) && !i.LayoutConstraints.Ignore;
				var nodes = Content.Nodes.OfType<Widget>().Where(isNotRemovedNode);
				var hasMainSpacings = nodes.Count() - removingTasksCount != 0;
				var padding = ScrollDirectionVector * new Vector2(Content.Padding.Left, Content.Padding.Top);
				var spacings = new Vector2(savedLayout.Spacing, savedLayout.Spacing);
				// Index 0 places the slot at the content padding along the axis. Otherwise the
				// value added to the slot's current position is the predecessor's position plus
				// its scaled size and spacing along the axis.
				if (index == 0)
				{
					slot.Root.Position = padding;
				}
				else
				{
					var prevSlotWidget = (Widget)Content.Nodes[index - 1];
					slot.Root.Position += prevSlotWidget.Position + (prevSlotWidget.Size + spacings) * prevSlotWidget.Scale * ScrollDirectionVector;
				}

				slot.Root.Scale = Vector2.One - ScrollDirectionVector;

				bool IsAfterInsertedItem(Widget n) => Content.Nodes.IndexOf(n) > Content.Nodes.IndexOf(slot.Root);
				using (var enumerator = Task.SinMotion(duration, 1, 0).GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						var currentScale = enumerator.Current;

						var originalScale = Vector2.One - ScrollDirectionVector * currentScale;
						// While the slot grows, deltaScale and so deltaSize are negative, which
						// pushes later nodes forward and enlarges Content. Since Min keeps the
						// negative value, a deltaSize of -22 with forward room 50 is absorbed
						// entirely by the first branch.
						var deltaScale = slot.Root.Scale - originalScale;
						slot.Root.Scale = originalScale;

						var deltaSize = scrollView.ProjectToScrollAxis(
							(slot.Root.Size + (hasMainSpacings ? spacings : Vector2.Zero)) * deltaScale);
						if (ScrollRange != 0)
						{
							var maxScrollDelta = MaxScrollPosition - ScrollPosition;
							if (maxScrollDelta > 0)
							{
								var adjustScroll = Mathf.Min(deltaSize, Mathf.Abs(maxScrollDelta));
								deltaSize -= adjustScroll;
								ResizeItemsAround(adjustScroll, 0);
							}
							var minScrollDelta = ScrollPosition - MinScrollPosition;
							if (minScrollDelta > 0)
							{
								var adjustScroll = Mathf.Min(deltaSize, Mathf.Abs(minScrollDelta));
								deltaSize -= adjustScroll;
								ResizeItemsAround(adjustScroll, 1);
							}
						}
						ResizeItemsAround(deltaSize, 0.5f);

						scrollView.StopScrolling();
						scrollView.ScrollTo(scrollView.ScrollPosition, true);
						yield return null;
					}
				}

				// Unlike in removal, the inserted slot itself is not moved; only the nodes after
				// it and Content are moved.
				void ResizeItemsAround(float deltaSize, float adjustContentPos)
				{
					if (deltaSize == 0)
					{
						return;
					}
					var directedSize = deltaSize * ScrollDirectionVector;
					foreach (var n in nodes.Where(IsAfterInsertedItem))
					{
						n.Position -= directedSize;
					}

					Content.SilentSize -= directedSize;
					Content.Position += directedSize * adjustContentPos; 
				}
			}
			finally
			{
				// to avoid inconsistency in case of overlapping tasks
				EndSlotMovementOperation();
			}
		}

		/// <summary>
		/// The first concurrent task detaches the LinearLayout so that positions set by hand are
		/// not rearranged, and later tasks only count. The cast requires a LinearLayout.
		/// </summary>
		private void BeginSlotMovementOperation()
		{
			if (slotMovingTasksCount == 0)
			{
				savedLayout = (LinearLayout)Content.Layout;
				Content.Layout = null;
			}

			slotMovingTasksCount++;
		}

		/// <summary>
		/// Must pair with the Begin call. The last task to finish reattaches the layout and forces
		/// an immediate arrange when a layout manager exists.
		/// </summary>
		private void EndSlotMovementOperation()
		{
			slotMovingTasksCount--;
			if (slotMovingTasksCount == 0)
			{
				Content.Layout = savedLayout;
				savedLayout = null;
				Content.LayoutManager?.AddToArrangeQueue(Content.Layout);
				Content.LayoutManager?.Layout();
			}
		}

		/// <summary>
		/// Bounding box of the child widgets' positions and unscaled sizes, or zero when there are
		/// none. For example, 100x50 widgets at (0,0) and (0,60) give 100x110.
		/// </summary>
		public Vector2 CalcActualContentSize()
		{
			var widgets = Content.Nodes.OfType<Widget>();
			if (!widgets.Any())
			{
				return Vector2.Zero;
			}

			var rect = new Rectangle(widgets.First().Position, widgets.First().Position + widgets.First().Size);
			foreach (var item in widgets)
			{
				rect = rect.IncludingPoint(item.Position).IncludingPoint(item.Position + item.Size);
			}

			return rect.Size;
		}

		/// <summary>
		/// Dispose each returned lock exactly once to release it.
		/// </summary>
		public ScrollLock LockScrolling()
		{
			return new ScrollLock(this);
		}

		/// <summary>
		/// Locks can nest: the first one sets CanScroll to false and the last Dispose sets it back
		/// to true.
		/// </summary>
		public struct ScrollLock : IDisposable
		{
			SlotScrollView<T> view;

			public ScrollLock(SlotScrollView<T> scrollView)
			{
				view = scrollView;
				if (view.scrollLockCount == 0)
				{
					view.scrollView.CanScroll = false;
				}
				view.scrollLockCount += 1;
			}

			public void Dispose()
			{
				// Disposing when no lock is open throws instead of letting the count go negative.
				if (view.scrollLockCount <= 0)
				{
					throw new InvalidOperationException($"Scroll was locked less times than locked {view.scrollLockCount}");
				}
				view.scrollLockCount -= 1;
				if (view.scrollLockCount == 0)
				{
					view.scrollView.CanScroll = true;
				}
				view = null;
			}
		}
	}
}
