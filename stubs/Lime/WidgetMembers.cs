// Stand-in for the engine's widget members (namespace Lime): input, hit tests and transforms between spaces with real math;
// layout, focus and art keep their values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lime
{
	public partial class Widget
	{
		WidgetInput input;

		public virtual string Text { get; set; }
		public TextOverflowMode OverflowMode { get; set; }
		public WidgetInput Input => input ??= new WidgetInput(this);
		// Enabled while every bit is set.
		public BitSet32 EnableMask = BitSet32.Full;
		public bool Enabled { get => EnableMask == BitSet32.Full; set => EnableMask = value ? BitSet32.Full : BitSet32.Empty; }
		public bool HitTestTarget { get; set; }
		public HitTestMethod HitTestMethod { get; set; }
		public virtual ISprite Sprite { get; set; }
		public virtual ITexture Texture { get; set; }
		public float X { get => Position.X; set => Position = new Vector2(value, Position.Y); }
		public float Y { get => Position.Y; set => Position = new Vector2(Position.X, value); }
		public float Opacity { get => Color.A / 255f; set => Color = new Color4(Color.R, Color.G, Color.B, (byte)(Mathf.Clamp(value, 0, 1) * 255)); }
		public Vector2 MinSize { get; set; }
		public Vector2 MaxSize { get; set; } = Vector2.PositiveInfinity;
		public Vector2 MinMaxSize { set { MinSize = MaxSize = value; } }
		/// <summary>
		/// Writes Size like any other write, so whatever reacts to a size change still runs; in the
		/// engine this setter changes the size without those notifications.
		/// </summary>
		public Vector2 SilentSize { get => Size; set => Size = value; }
		public float ScaledWidth => Width * Scale.X;
		public float ScaledHeight => Height * Scale.Y;
		public LayoutConstraints LayoutConstraints { get; set; } = new LayoutConstraints();
		public ILayout Layout { get; set; } = new BasicLayout();
		public LayoutManager LayoutManager => LayoutManager.Instance;
		public Thickness Padding { get; set; }
		public GestureList Gestures => gestures ??= new GestureList(this);
		public bool FreezeInvisible { get; set; }
		public ShaderId GlobalShader => Shader;
		public Button AsButton => this as Button;
		public IText AsIText => this as IText;
		public IText AsTextWidget => this as IText;
		public IText AsText() => AsTextWidget;
		// Clicks count while disabled too.
		public bool TriggerOnDisabled { get; set; }
		public static bool EnableViewCulling { get; set; }
		public static Widget Focused { get; set; }

		GestureList gestures;

		public T As<T>() where T : class => this as T;

		public Vector2 GlobalPosition => Pivot * Size * LocalToWorldTransform;
		public double AnimationTime { get => DefaultAnimation.Time; set => DefaultAnimation.Time = value; }
		public Vector2 ContentPosition => new Vector2(Padding.Left, Padding.Top);
		public Vector2 ContentSize => Size - new Vector2(Padding.Left + Padding.Right, Padding.Top + Padding.Bottom);

		public Vector2 CalcPositionInWorldSpace() => GlobalPosition;
		public Vector2 LocalToWorldCoordinates(Vector2 local) => local * LocalToWorldTransform;
		public Vector2 LocalMousePosition() => Input.MousePosition * LocalToWorldTransform.CalcInversed();
		public bool ChildOf(Node node) => DescendantOf(node);
		public Widget FindWidget(string path) => Get<Widget>(path);
		public WaitPredicate WaitUntilMarker(string markerId) => DefaultAnimation.WaitUntilMarker(markerId);

		// The pivot point on the parent's center; without a parent widget it stays where it is.
		public void CenterOnParent()
		{
			if (ParentWidget != null) {
				Position = ParentWidget.Size / 2 - Size * (Vector2.Half - Pivot);
			}
		}

		// Local to the container's space (the world's for null).
		public Matrix32 CalcTransitionToSpaceOf(Widget container) =>
			container == null ? LocalToWorldTransform : LocalToWorldTransform * container.LocalToWorldTransform.CalcInversed();

		public Vector2 CalcCenterInSpaceOf(Widget container) => Size / 2 * CalcTransitionToSpaceOf(container);

		public Transform2 CalcTransformInSpaceOf(Widget container) => CalcTransitionToSpaceOf(container).ToTransform2();

		public Quadrangle CalcHullInSpaceOf(Widget container)
		{
			var m = CalcTransitionToSpaceOf(container);
			return new Quadrangle { V1 = Vector2.Zero * m, V2 = new Vector2(Width, 0) * m, V3 = Size * m, V4 = new Vector2(0, Height) * m };
		}

		// The axis-aligned box of the four transformed corners.
		public Rectangle CalcAABBInSpaceOf(Widget container) => CalcHullInSpaceOf(container).ToAABB();

		public Rectangle CalcGlobalBoundingRect() => CalcHullInSpaceOf(null).ToAABB();

		public Rectangle CalcAABBInWindowSpace() => CalcGlobalBoundingRect();

		/// <summary>
		/// HitTestMethod is not consulted: every test here is by bounding rectangle, where the
		/// engine also tests contents or skips the widget as that property says.
		/// </summary>
		public bool HitTest(Vector2 point) => GloballyVisible && BoundingRectHitTest(point);

		public bool LocalHitTest(Vector2 point) => BoundingRectHitTest(point);

		public bool IsMouseOver() => HitTest(Input.MousePosition);

		public bool IsMouseOverThisOrDescendant() => IsMouseOver() || Descendants.OfType<Widget>().Any(w => w.IsMouseOver());

		// A release of the mouse (or first touch) over the widget this frame.
		public bool WasClicked() => Enabled && Input.WasMouseReleased() && IsMouseOver();

		public void SetFocus() => Focused = this;

		public void RevokeFocus()
		{
			if (Focused == this) {
				Focused = null;
			}
		}

		public bool IsFocused() => Focused == this;

		// The layer set on the widget, or on the nearest parent that sets one.
		public int GetEffectiveLayer() => Layer != 0 || ParentWidget == null ? Layer : ParentWidget.GetEffectiveLayer();
	}

	public struct BitSet32 : IEquatable<BitSet32>
	{
		public uint Value;

		public BitSet32(uint value)
		{
			Value = value;
		}

		public static readonly BitSet32 Empty = new BitSet32(0);
		public static readonly BitSet32 Full = new BitSet32(uint.MaxValue);

		// The bits set.
		public int Count => System.Numerics.BitOperations.PopCount(Value);

		public bool this[int bit]
		{
			get => (Value & (1u << bit)) != 0;
			set => Value = value ? Value | (1u << bit) : Value & ~(1u << bit);
		}

		public static bool operator ==(BitSet32 a, BitSet32 b) => a.Value == b.Value;
		public static bool operator !=(BitSet32 a, BitSet32 b) => a.Value != b.Value;
		public bool Equals(BitSet32 other) => Value == other.Value;
		public override bool Equals(object obj) => obj is BitSet32 b && b.Value == Value;
		public override int GetHashCode() => (int)Value;
	}

	public partial struct Quadrangle
	{
		public Vector2 V1;
		public Vector2 V2;
		public Vector2 V3;
		public Vector2 V4;

		public Rectangle ToAABB() => new Rectangle(V1, V1).IncludingPoint(V2).IncludingPoint(V3).IncludingPoint(V4);
	}

	public enum HitTestMethod
	{
		BoundingRect,
		Contents,
		Skip,
		None,
		Contour,
		Arbitrary
	}

	public enum ClipMethod
	{
		None,
		ScissorTest,
		StencilTest,
		StencilBuffer,
		NoRender,
		ClipAlways,
		ClipAndCull
	}

	public enum RenderTarget
	{
		None,
		A,
		B,
		C,
		D,
		Buffered
	}
}
