/*
 * Wraps a vertical ListView so its items can be reordered by press-and-hold dragging. A detection
 * coroutine on the list widget waits for a press held longer than DragAndDropDelay, picks the slot
 * under the pointer and starts a drag coroutine on root. That coroutine lifts the widget out of
 * the list into root, moves it with the pointer, scrolls the list near its edges and on release
 * tries to reinsert it where GetInsertIndex points. The slots list mirrors the list view's order,
 * so items must go through Add and Remove. DraggingBegan and DraggingComplete report the old and
 * new indices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match
{
	internal class DragAndDropListView : IEnumerable<Widget>
	{
		private ListView listView;
		private Widget ownerWidget;
		private Frame itemsFrame;
		private Widget root;
		private List<Slot> slots;

		/// <summary>
		/// Index the dragged slot had before it was lifted, reported as the old index when the drag
		/// completes.
		/// </summary>
		private int oldIndex;

		private const int InvalidIndex = -1;

		/// <summary>
		/// Multiplier on the frame delta for edge scrolling; the step also grows with how far the
		/// dragged widget overhangs the border.
		/// </summary>
		private const float DraggedScrollSpeedFactor = 7f;

		public event Action<Slot, int> DraggingBegan;
		public event Action<Slot, int, int> DraggingComplete;

		/// <summary>
		/// Hold time, in the same units as Task.Current.Delta. With the default of 0 a drag can
		/// begin on the very frame the press is detected, as long as that frame's delta is
		/// positive.
		/// </summary>
		public float DragAndDropDelay { get; set; }

		public Widget Frame => root;
		public Widget this[int index] => listView[index];

		public DragAndDropListView(Widget listWidget)
		{
			ownerWidget = listWidget;
			// The list widget is detached from any parent and becomes the list view's frame inside
			// a new root of the same size, exposed through Frame.
			if (listWidget.Parent != null) listWidget.Unlink();
			root = new Widget { Size = listWidget.Size };
			itemsFrame = new Frame();
			listView = new ListView(listWidget as Frame, ScrollDirection.Vertical);
			root.AddNode(listView.Frame);
			slots = new List<Slot>();
			listWidget.Tasks.Add(DragDetectionRoutine());
		}

		public void Add(Widget widget)
		{
			var slot = new Slot(widget);
			listView.Add(widget);
			slots.Add(slot);
		}

		/// <summary>
		/// Lookup is by reference; if the widget is absent, Find returns null and
		/// slots.Remove(null) leaves slots unchanged.
		/// </summary>
		public void Remove(Widget widget)
		{
			Slot slot = slots.Find(s => s.Widget == widget);
			listView.Remove(widget);
			slots.Remove(slot);
		}

		/// <summary>
		/// Loops until a drag is picked, then ends with yield break; OnDragComplete starts a new
		/// copy after a successful drop, so detection is paused for the whole drag.
		/// </summary>
		private IEnumerator<object> DragDetectionRoutine()
		{
			while (true)
			{
				WidgetInput input = listView.Frame.Input;
				bool shouldStartDragDetectionRoutine = slots.Any() && input.WasMousePressed();
				if (shouldStartDragDetectionRoutine)
				{
					var delay = 0f;

					// Counting stops once the list itself starts scrolling, so a press that turns
					// into a scroll never becomes a drag.
					while (!listView.IsDragging && input.IsMousePressed())
					{
						delay += Task.Current.Delta;
						// After the delay, every frame the press is still held checks the slots
						// for one whose world rectangle contains the pointer; a press on empty
						// space keeps waiting until release.
						if (delay > DragAndDropDelay)
						{
							// select dragging slot
							foreach (var s in slots)
							{
								if (s.AbsoluteRect.Contains(input.MousePosition))
								{
									OnDraggingBegan(s);
									yield break;
								}
							}
						}

						yield return null;
					}
				}
				yield return null;
			}
		}

		private void OnDraggingBegan(Slot slot)
		{
			// oldIndex is taken while the slot is still in slots, before DragAndDrop removes it;
			// scrolling is turned off so the pointer moves the widget instead of the list.
			oldIndex = slots.IndexOf(slot);
			DraggingBegan?.Invoke(slot, slots.IndexOf(slot));
			listView.CanScroll = false;
			root.Tasks.Add(DragAndDrop(slot));
		}

		private void OnDragging(Slot slot)
		{
			ScrollListViewByDrag(slot.Widget);
		}

		private void OnDragComplete(Slot slot)
		{
			// Uses the world input's pointer, since the dragged widget now lives in root and its
			// slot is no longer in slots.
			int insertIndex = GetInsertIndex(The.World.Input.MousePosition);
			if (insertIndex != InvalidIndex)
			{
				// On a valid index the slot and widget return to both collections at the same
				// position, keeping them aligned; with an invalid index the new index reported
				// below is -1.
				slots.Insert(insertIndex, slot);
				slot.Widget.Unlink();
				listView.Insert(insertIndex, slot.Widget);
				ownerWidget.Tasks.Add(DragDetectionRoutine());
			}
			DraggingComplete?.Invoke(slot, oldIndex, slots.IndexOf(slot));
			listView.CanScroll = true;
		}

		/// <summary>
		/// Returns the index of the first visible slot whose vertical span contains the Y.
		/// Otherwise it returns 0 above the first slot's top, Count below the last slot's top, and
		/// -1 elsewhere. E.g. with slots spanning 0..90 and 100..190: Y=150 gives 1, Y=95 gives -1,
		/// Y=-10 gives 0 and Y=300 gives 2.
		/// </summary>
		private int GetInsertIndex(Vector2 absolutePosition)
		{
			if (slots.Count == 0)
			{
				return 0;
			}

			var index = 0;
			var firstSlotTop = slots.First().AbsoluteRect.Top;
			var lastSlotTop = slots.Last().AbsoluteRect.Top;

			foreach (var slot in slots)
			{
				if (slot.IsVisible && slot.AbsoluteRect.Top <= absolutePosition.Y && slot.AbsoluteRect.Bottom >= absolutePosition.Y)
				{
					return index;
				}
				index++;
			}

			if (absolutePosition.Y < firstSlotTop)
			{
				return 0;
			}
			if (absolutePosition.Y > lastSlotTop)
			{
				return slots.Count;
			}
			return InvalidIndex;
		}

		private IEnumerator<object> DragAndDrop(Slot slot)
		{
			WidgetInput input = root.Input;
			// The slot stays out of slots and its widget lives in root for the whole drag, so
			// GetInsertIndex weighs only the remaining slots.
			slots.Remove(slot);
			var slotWidget = slot.Widget;
			slotWidget.Unlink();
			slotWidget.PushToNode(root);

			var mousePreviousPosition = input.MousePosition;
			while (input.IsMousePressed())
			{
				// Moves by the pointer's per-frame delta, keeping the original grab offset.
				slotWidget.Position += input.MousePosition - mousePreviousPosition;
				mousePreviousPosition = input.MousePosition;
				OnDragging(slot);
				yield return null;
			}
			OnDragComplete(slot);
		}

		#region Dragging

		/// <summary>
		/// The scroll step is proportional to the overhang: e.g. a delta of 0.016 with the widget
		/// 50 units above the top border gives 0.016 * 7 * -50 = -5.6 per frame. A step starts only
		/// while the position is inside its min..max range.
		/// </summary>
		private void ScrollListViewByDrag(Widget draggingWidget)
		{
			var borders = ownerWidget.CalcAABBInSpaceOf(The.World);
			var draggingProjection = draggingWidget.CalcAABBInSpaceOf(The.World);

			var scrollDelta = Task.Current.Delta * DraggedScrollSpeedFactor;

			if (draggingProjection.Top < borders.Top)
			{
				if (listView.ScrollPosition > listView.MinScrollPosition)
					listView.ScrollPosition += scrollDelta * (draggingProjection.Top - borders.Top);
			}
			else if (draggingProjection.Bottom > borders.Bottom)
			{
				if (listView.ScrollPosition < listView.MaxScrollPosition)
					listView.ScrollPosition += scrollDelta * (draggingProjection.Bottom - borders.Bottom);
			}
		}

		#endregion

		#region IEnumerable implementation

		public IEnumerator<Widget> GetEnumerator()
		{
			return listView.Cast<Widget>().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion

		/// <summary>
		/// Wraps one item widget; its position, size, rectangle and visibility are read live from
		/// the widget on every access.
		/// </summary>
		public class Slot
		{
			private Widget widget;
			public Widget Widget => widget;

			public Slot(Widget widget)
			{
				this.widget = widget;
			}

			public Vector2 Position
			{
				get { return widget.Position; }
				set { widget.Position = value; }
			}

			public Vector2 Size
			{
				get { return widget.Size; }
				set { widget.Size = value; }
			}

			public Rectangle AbsoluteRect => widget.CalcAABBInSpaceOf(The.World);

			public bool IsVisible
			{
				get { return widget.Visible; }
				set { widget.Visible = value; }
			}

			public bool IsUnderMouse => IsVisible && widget.IsMouseOverThisOrDescendant();
		}
	}
}
