// Stand-in for the engine's layouts, gestures, scroll views and images (namespace Lime): values and child lists are kept;
// a scroll view moves its content along its axis; nothing is measured or drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lime
{
	public struct Thickness
	{
		public float Left;
		public float Right;
		public float Top;
		public float Bottom;

		public Thickness(float left, float right, float top, float bottom)
		{
			Left = left;
			Right = right;
			Top = top;
			Bottom = bottom;
		}

		public Thickness(float overall) : this(overall, overall, overall, overall) { }

		public static readonly Thickness Zero = new Thickness();
	}

	public partial class LayoutConstraints
	{
		public Vector2 MinSize { get; set; }
		public Vector2 MaxSize { get; set; } = Vector2.PositiveInfinity;
		public bool Ignore { get; set; }
	}

	// Arranges nothing: widgets keep the positions and sizes set on them.
	public class BasicLayout : NodeComponent, ILayout
	{
		public void InvalidateConstraintsAndArrangement() { }
		public void MeasureSizeConstraints() { }
		public void ArrangeChildren() { }
	}

	public class FlowLayout : BasicLayout { }

	// Each frame its widget's children fill RowCount rows of ColumnCount equal cells over the widget, row by row.
	public class TableLayout : BasicLayout
	{
		public int ColumnCount { get; set; }
		public int RowCount { get; set; }

		internal override void Tick(float delta)
		{
			if (RowCount <= 0 || ColumnCount <= 0) {
				return;
			}
			var widget = (Widget)Owner;
			var cell = widget.Size / new Vector2(ColumnCount, RowCount);
			var children = widget.Nodes.OfType<Widget>().ToList();
			for (var i = 0; i < children.Count; i++) {
				children[i].Position = new Vector2(i % ColumnCount, i / ColumnCount) * cell;
				children[i].Size = cell;
			}
		}
	}

	public class VBoxLayout : LinearLayout
	{
		public VBoxLayout() : base(LayoutDirection.TopToBottom) { }
	}

	public class TiledImage : Image { }

	public class NineGrid : Image { }

	public class DistortionMesh : Widget { }

	// Nothing plays.
	public class Movie : Image
	{
		public string Path { get; set; }

		public void Play() { }
	}

	public interface IMaterialComponentOwner
	{
		ISprite Sprite { get; set; }
	}

	// Durations only: nothing is blended.
	public class AnimationBlender : NodeComponent
	{
		public double Duration { get; set; }
	}

	public class CaretParams
	{
		public float BlinkInterval { get; set; }
		public VerticalLineCaret CaretPresenter { get; set; }
	}

	public class CaretDisplay
	{
		public CaretDisplay(Widget widget, ICaretPosition position, CaretParams caretParams) { }
	}

	public partial interface ICaretPosition
	{
		bool IsVisible { get; set; }
	}

	public class VerticalLineCaret
	{
		public Color4 Color { get; set; }
		public float Thickness { get; set; }
	}

	public enum WindowState
	{
		Normal,
		Minimized,
		Maximized,
		Fullscreen
	}

	public enum LayoutDirection
	{
		LeftToRight,
		TopToBottom,
		Horizontal = LeftToRight,
		Vertical = TopToBottom
	}

	public class LinearLayout : BasicLayout
	{
		public LinearLayout(LayoutDirection direction = LayoutDirection.LeftToRight)
		{
			Direction = direction;
		}

		public LayoutDirection Direction { get; set; }
		public float Spacing { get; set; }
		public bool IgnoreHidden { get; set; } = true;
	}

	public class LayoutManager
	{
		public static readonly LayoutManager Instance = new LayoutManager();

		// No layout pass here.
		public void Layout() { }
		public void AddToArrangeQueue(ILayout layout) { }
	}

	// The older per-widget layout base: a cell layout puts each child at its cell and gives it the cell's size; nothing
	// is measured.
	public abstract class CommonLayout
	{
		public List<Rectangle> DebugRectangles { get; set; }
		public bool ArrangementValid { get; protected set; }
		public bool ConstraintsValid { get; protected set; }

		public void InvalidateConstraintsAndArrangement() => ArrangementValid = ConstraintsValid = false;
		public void InvalidateArrangement(Widget widget) => ArrangementValid = false;
		public void MeasureSizeConstraints() { }
		public void ArrangeChildren() { }
		public abstract void ArrangeChildren(Widget widget);
		public abstract void MeasureSizeConstraints(Widget widget);

		protected List<Widget> GetChildren(Widget widget) => widget.Nodes.OfType<Widget>().Where(w => w.Visible).ToList();

		public static void LayoutWidgetWithinCell(Widget widget, Vector2 position, Vector2 size, List<Rectangle> debugRectangles = null)
		{
			widget.Position = position;
			widget.Size = size;
		}
	}

	public enum DragDirection
	{
		Any,
		Horizontal,
		Vertical
	}

	public abstract class Gesture
	{
		public Node Owner { get; internal set; }

		public event Action Recognized;
		public event Action Canceled;
	}

	public class GestureList : List<Gesture>
	{
		readonly Node owner;

		internal GestureList(Node owner)
		{
			this.owner = owner;
		}

		public new void Add(Gesture gesture)
		{
			gesture.Owner = owner;
			base.Add(gesture);
		}
	}

	/// <summary>
	/// Nothing recognizes gestures here: a drag never begins.
	/// </summary>
	public class DragGesture : Gesture
	{
		public DragGesture(int buttonIndex = 0, DragDirection direction = DragDirection.Any, bool exclusive = false,
			float dragThreshold = 5, DampingMotionStrategy motionStrategy = null)
		{
			ButtonIndex = buttonIndex;
			Direction = direction;
		}

		public int ButtonIndex { get; }
		public DragDirection Direction { get; }
		public Vector2 MousePressPosition { get; private set; }
		public Vector2 MousePosition => Application.Input.MousePosition;
		public Vector2 TotalDragDistance => MousePosition - MousePressPosition;

		public event Action Ended;

		public bool WasBegan() => false;
		public bool WasRecognized() => false;
		public bool WasEnded() => false;

		public class DampingMotionStrategy
		{
			public DampingMotionStrategy(float damping, float maxSpeed) { }
			public DampingMotionStrategy(float damping, float damping2, float maxSpeed) { }
		}
	}

	public enum ScrollDirection
	{
		Horizontal,
		Vertical,
		Both
	}

	/// <summary>
	/// The content is a widget in the frame; ScrollPosition moves it back along the scroll axis.
	/// </summary>
	public partial class ScrollView
	{
		public ScrollView(Frame frame, ScrollDirection scrollDirection = ScrollDirection.Vertical, bool processChildrenFirst = false,
			Widget content = null)
		{
			Frame = frame;
			ScrollDirection = scrollDirection;
			Content = content ?? new ScrollViewContentWidget { Id = "Content" };
			if (Content.Parent == null) {
				Frame.AddNode(Content);
			}
		}

		public Frame Frame { get; }
		public Widget Content { get; }
		public ScrollDirection ScrollDirection { get; set; }
		public float BounceZoneThickness { get; set; }
		public bool CanScroll { get; set; } = true;
		public bool ScrollWhenContentFits { get; set; } = true;
		public bool CenterWhenContentFits { get; set; }
		public bool ExclusiveDrag { get; set; }
		// Nothing drags or scrolls by itself here.
		public bool IsDragging => false;
		public bool IsScrolling() => false;
		public float MinScrollPosition => 0;
		public float MaxScrollPosition => Math.Max(0, ProjectToScrollAxis(Content.Size - Frame.Size));

		public float ScrollPosition
		{
			get => -ProjectToScrollAxis(Content.Position);
			set => SetScrollPosition(value);
		}

		protected virtual void SetScrollPosition(float position) =>
			Content.Position = ScrollDirection == ScrollDirection.Horizontal ? new Vector2(-position, Content.Y) : new Vector2(Content.X, -position);

		public float ProjectToScrollAxis(Vector2 v) => ScrollDirection == ScrollDirection.Horizontal ? v.X : v.Y;

		float Start(Widget item) => ProjectToScrollAxis(item.Position);
		float Length(Widget item) => ProjectToScrollAxis(item.Size);
		float View => ProjectToScrollAxis(Frame.Size);

		public bool IsItemOnscreen(Widget item) => Start(item) + Length(item) > ScrollPosition && Start(item) < ScrollPosition + View;
		public bool IsItemFullyOnscreen(Widget item) => Start(item) >= ScrollPosition && Start(item) + Length(item) <= ScrollPosition + View;

		// The nearest scroll position that shows the span, with the paddings around it.
		public float PositionToView(float position, float paddingBefore = 0, float paddingAfter = 0, float length = 0) =>
			Mathf.Clamp(ScrollPosition, position + length + paddingAfter - View, position - paddingBefore);

		public float PositionToViewFully(Widget item) => PositionToView(Start(item), 0, 0, Length(item));

		// At once: nothing is animated.
		public IEnumerator<object> ScrollTo(float position, bool instantly = false)
		{
			ScrollPosition = position;
			yield break;
		}

		public void StopScrolling() { }

		public partial class ScrollViewContentWidget : Frame { }
	}

	// No slider is driven.
	public class ScrollViewWithSlider : ScrollView
	{
		public ScrollViewWithSlider(Frame frame, Widget slider, ScrollDirection scrollDirection = ScrollDirection.Vertical,
			bool processChildrenFirst = false) : base(frame, scrollDirection, processChildrenFirst) { }
	}

	public partial class ListView : ScrollView
	{
		// No mouse wheel here.
		public ListView(Widget frame, ScrollDirection scrollDirection = ScrollDirection.Vertical, bool processChildrenFirst = false,
			bool enableWheelScroll = true, bool isClippingNeeded = true) : base((Frame)frame, scrollDirection, processChildrenFirst) { }

		// The frame must be a Frame; no slider is driven.
		public ListView(Widget frame, Widget slider, ScrollDirection scrollDirection = ScrollDirection.Vertical, bool processChildrenFirst = false)
			: base((Frame)frame, scrollDirection, processChildrenFirst) { }

		public int Count => Content.Nodes.Count;
		public float Spacing { get; set; }
		public float ScrollToItemVelocity { get; set; }
		public bool ScrollBySlider { get; set; }
		public bool ManualItemsPositioning { get; set; }

		public IEnumerator<Node> GetEnumerator() => Content.Nodes.GetEnumerator();
		public void RemoveAll(Predicate<Widget> match) => Content.Nodes.OfType<Widget>().Where(w => match(w)).ToList().ForEach(w => w.Unlink());
		// No layout pass here.
		public void Refresh() { }
		public void ForceShowSlider() { }

		public void Add(Node item) => Content.AddNode(item);
		public void Insert(int index, Node item) => Content.Nodes.Insert(index, item);
		public void Remove(Node item) => item.Unlink();
		public void Clear() => Content.Nodes.Clear();
		public int IndexOf(Node item) => Content.Nodes.IndexOf(item);

		// At once: the item's start on the scroll axis.
		public void ScrollToItem(Widget item, bool instantly = false) => ScrollPosition = ProjectToScrollAxis(item.Position);
	}

	public class Image : Widget
	{
		public Vector2 UV0 { get; set; }
		public Vector2 UV1 { get; set; } = Vector2.One;
		public IMaterial Material { get; set; }

		public Image() { }

		public Image(ITexture texture)
		{
			Texture = texture;
			Size = (Vector2)texture.ImageSize;
		}

		public Image(string texturePath) : this(new SerializableTexture(texturePath)) { }

		public Image(ISprite sprite)
		{
			Sprite = sprite;
			Size = sprite.Size;
		}
	}

	// A drag that starts over the slider sets its value from the mouse's place along it; the release ends the drag.
	public class Slider : Widget
	{
		bool dragging;

		public event Action DragEnded;

		public override void Update(float delta)
		{
			dragging |= Input.WasMousePressed() && IsMouseOver();
			if (dragging) {
				Value = Mathf.Clamp(RangeMin + LocalMousePosition().X / Width * (RangeMax - RangeMin), RangeMin, RangeMax);
				if (!Input.IsMousePressed()) {
					dragging = false;
					DragEnded?.Invoke();
				}
			}
			base.Update(delta);
		}

		public float Value { get; set; }
		public float RangeMin { get; set; }
		public float RangeMax { get; set; } = 100;
	}

	// A web view over its parent: no page is loaded or shown.
	public class WebBrowser : Widget
	{
		public WebBrowser(Widget parent)
		{
			parent.AddNode(this);
		}

		public Uri Url { get; set; }
	}

	// A text editor over a text widget: no keyboard here, so its text changes only when code sets it.
	public class Editor
	{
		public Editor(Widget container, EditorParams editorParams, Widget focusableWidget, Widget clipWidget)
		{
			DisplayWidget = container;
			Text = (IText)container;
			FocusableWidget = focusableWidget;
			focusableWidget.Components.Add(editorParams);
		}

		public Widget DisplayWidget { get; }
		public IText Text { get; }
		public Widget FocusableWidget { get; }
		public ICaretPosition CaretPos { get; } = new CaretPosition();
	}

	public partial class EditorParams : NodeComponent
	{
		public int MaxLength { get; set; }
		public int MaxLines { get; set; }
		public Predicate<string> AcceptText { get; set; }
	}
}
