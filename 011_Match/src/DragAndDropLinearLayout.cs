/*
 * Holds widgets in a LinearLayout inside Frame and lets the user reorder them by press-and-hold
 * dragging. A chain of tasks on Frame drives this: DragDetectionRoutine polls for a press on a
 * child, WaitUntilDragging times the hold, OnDraggingBegan lifts the widget into Frame's parent,
 * DragAndDrop moves it with the pointer, and OnDragComplete reinserts it at the index
 * GetInsertIndex finds. Each routine ends by starting the next, so at most one of them runs at a
 * time, and oldIndex carries the start position to DraggingCompleted.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match
{
	public class DragAndDropLinearLayout : IEnumerable<Widget>
	{
		private LinearLayout linearLayout;

		private const int InvalidIndex = -1;

		private int oldIndex;
		public bool IsDraggable { get; set; }
		public float DragAndDropDelay { get; set; }

		public event System.Action<int> DraggingStarted;
		public event System.Action<int, int> DraggingCompleted;

		public Widget Frame { get; set; }

		public Widget this[int index]
		{
			get
			{
				return Frame.Nodes[index].AsWidget;
			}
		}

		public DragAndDropLinearLayout(LayoutDirection layoutDirection = LayoutDirection.TopToBottom)
		{
			IsDraggable = true;
			Frame = new Widget();
			Frame.Size = Vector2.Zero;
			linearLayout = new LinearLayout(layoutDirection);
			Frame.Layout = linearLayout;
			Frame.Tasks.Add(DragDetectionRoutine());
			oldIndex = InvalidIndex;
		}

		public void Add(Widget widget)
		{
			// Equal minimum and maximum sizes pin the widget to its current size inside the
			// layout.
			var constraints = new LayoutConstraints()
			{
				MinSize = widget.Size,
				MaxSize = widget.Size
			};

			widget.Components.Add(constraints);
			// A node has one parent, so the widget is detached from any previous one before
			// joining Frame.
			widget.Unlink();
			Frame.AddNode(widget);
		}

		public void Remove(Widget widget)
		{
			if (Frame.Nodes.Contains(widget))
			{
				Frame.Nodes.Remove(widget);
			}
		}

		private IEnumerator<object> DragDetectionRoutine()
		{
			var layoutInput = Frame.Input;

			while (true)
			{
				if (IsDraggable && Frame.Nodes.Any())
				{
					if (layoutInput.WasMousePressed())
					{
						Widget targetWidget = null;

						foreach (Node node in Frame.Nodes)
						{
							var w = node as Widget;
							if (w != null)
							{
								// The hit test runs in world space, and the first child in node
								// order whose box holds the pointer wins.
								if (w.CalcAABBInSpaceOf((Widget)The.World).Contains(layoutInput.MousePosition))
								{
									targetWidget = w;
									break;
								}
							}
						}

						if (targetWidget != null)
						{
							Frame.Tasks.Add(WaitUntilDragging(targetWidget));
							// This loop ends here; WaitUntilDragging starts it again if the press
							// is released before the delay.
							yield break;
						}
					}
				}
				yield return null;
			}
		}

		private IEnumerator<object> WaitUntilDragging(Widget widget)
		{
			var layoutInput = Frame.Input;
			float pressingDuration = 0f;

			while (IsDraggable && layoutInput.IsMousePressed())
			{
				// Frame time is summed while the press is held; with DragAndDropDelay 0.5 and 0.2
				// s frames the sums are 0.2, 0.4, 0.6, so dragging starts on the third frame.
				pressingDuration += Task.Current.Delta;

				if (pressingDuration > DragAndDropDelay)
				{
					OnDraggingBegan(widget);

					yield break;
				}

				yield return null;
			}

			Frame.Tasks.Add(DragDetectionRoutine());
		}

		private void OnDraggingBegan(Widget widget)
		{
			oldIndex = Frame.Nodes.IndexOf(widget);

			// In Frame's parent the widget is outside the layout, so the other children close the
			// gap and the widget can move freely.
			widget.Unlink();
			widget.PushToNode(Frame.Parent);
			Frame.Tasks.Add(DragAndDrop(widget));

			DraggingStarted?.Invoke(oldIndex);
		}

		private IEnumerator<object> DragAndDrop(Widget widget)
		{
			var layoutInput = Frame.Input;
			var mousePreviousPosition = layoutInput.MousePosition;

			while (layoutInput.IsMousePressed())
			{
				// Moving by the pointer delta since the previous frame keeps the original grab
				// offset.
				widget.Position += layoutInput.MousePosition - mousePreviousPosition;
				mousePreviousPosition = layoutInput.MousePosition;

				yield return null;
			}

			OnDragComplete(widget);
		}

		private void OnDragComplete(Widget widget)
		{
			// The dragged widget is not in Frame.Nodes at this point, so the index counts only the
			// remaining children.
			var insertIndex = GetInsertIndex(The.World.Input.MousePosition);

			if (insertIndex != InvalidIndex)
			{
				widget.Unlink();
				Frame.Nodes.Insert(insertIndex, widget);
				Frame.Tasks.Add(DragDetectionRoutine());
			}

			DraggingCompleted?.Invoke(oldIndex, Frame.Nodes.IndexOf(widget));
		}

		/// <summary>
		/// Projects the world-space point onto the layout axis (Y for TopToBottom, X otherwise) and
		/// returns the index of the first visible widget child whose span holds it; hidden widgets
		/// still advance the index, non-widget nodes do not. With spans 0–100 and 100–200, a
		/// position of 150 gives 1. With no match, points before the frame start give 0, points
		/// past the frame end minus the last child's extent give Nodes.Count, and others give
		/// InvalidIndex.
		/// </summary>
		private int GetInsertIndex(Vector2 absolutePosition)
		{
			int index = 0;
			bool isVertical = linearLayout.Direction == LayoutDirection.TopToBottom;

			var widgetFrameAABB = Frame.CalcAABBInSpaceOf((Widget)The.World);
			float layoutBorderBegin = isVertical ? widgetFrameAABB.Top : widgetFrameAABB.Left;
			float layoutBorderEnd;

			if (Frame.Nodes.Any())
			{
				layoutBorderEnd = isVertical ? widgetFrameAABB.Bottom - Frame.Nodes.Last().AsWidget.Height : widgetFrameAABB.Right - Frame.Nodes.Last().AsWidget.Width;
			}
			else
			{
				layoutBorderEnd = layoutBorderBegin;
			}

			var currentLayoutPosition = isVertical ? absolutePosition.Y : absolutePosition.X;

			foreach (Node node in Frame.Nodes)
			{
				var widgetNode = node as Widget;

				if (widgetNode != null)
				{
					var widgetAABB = widgetNode.CalcAABBInSpaceOf((Widget)The.World);
					float widgetBegin = isVertical ? widgetAABB.Top : widgetAABB.Left;
					float widgetEnd = isVertical ? widgetAABB.Bottom : widgetAABB.Right;

					if (widgetNode.Visible)
					{
						if (widgetBegin <= currentLayoutPosition && widgetEnd >= currentLayoutPosition)
						{
							return index;
						}
					}

					index++;
				}
			}

			if (currentLayoutPosition < layoutBorderBegin)
			{
				return 0;
			}

			if (currentLayoutPosition > layoutBorderEnd)
			{
				return Frame.Nodes.Count;
			}

			return InvalidIndex;
		}

		public IEnumerator<Widget> GetEnumerator()
		{
			foreach (Node node in Frame.Nodes)
			{
				yield return node.AsWidget;
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
