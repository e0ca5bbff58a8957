// Stand-in for the engine's widgets (namespace Lime): positions, sizes, colours and transforms with real math; text,
// particles and sound keep their values and draw or play nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lime
{
	public partial class Widget : Node
	{
		Vector2 size;

		// A child anchored to both sides of its parent grows and shrinks with it.
		public Vector2 Size
		{
			get => size;
			set {
				var change = value - size;
				size = value;
				foreach (var child in Nodes.OfType<Widget>()) {
					child.Size += new Vector2((child.Anchors & Anchors.LeftRight) == Anchors.LeftRight ? change.X : 0,
						(child.Anchors & Anchors.TopBottom) == Anchors.TopBottom ? change.Y : 0);
				}
			}
		}
		public float Width { get => Size.X; set => Size = new Vector2(value, Size.Y); }
		public float Height { get => Size.Y; set => Size = new Vector2(Size.X, value); }
		Vector2 position;
		// A made widget's place is a guess (it fills its parent) until the game sets its position.
		internal bool PlaceGuessed;
		public Vector2 Position { get => position; set { position = value; PlaceGuessed = false; } }
		public Vector2 Scale { get; set; } = Vector2.One;
		public Vector2 Pivot { get; set; }
		// Degrees, clockwise on screen (Y down).
		public float Rotation { get; set; }
		public Anchors Anchors { get; set; }
		public bool Visible { get; set; } = true;
		// Nothing renders here, so it is never raised.
		public event Action Rendered;
		public Color4 Color { get; set; } = Color4.White;
		public Blending Blending { get; set; }
		public ShaderId Shader { get; set; }

		public Action Clicked;

		public Widget ParentWidget => Parent as Widget;
		public bool GloballyVisible => Visible && (ParentWidget == null || ParentWidget.GloballyVisible);
		public Color4 GlobalColor => ParentWidget == null ? Color : Color * ParentWidget.GlobalColor;
		public Blending GlobalBlending =>
			Blending == Blending.Inherited && ParentWidget != null ? ParentWidget.GlobalBlending : Blending;

		// A path of Ids is looked up one Id after another.
		public Widget this[string id] => id.Contains('/') ? this[id.Substring(0, id.LastIndexOf('/'))][id.Substring(id.LastIndexOf('/') + 1)] : Find<Widget>(id);
		public Widget this[string format, params object[] args] => this[string.Format(format, args)];

		/// <summary>
		/// Local to parent: the pivot point (Pivot * Size) lands on Position, after scaling and rotating about it.
		/// </summary>
		public Matrix32 CalcLocalToParentTransform()
		{
			var r = Rotation * Math.PI / 180;
			float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
			float ux = c * Scale.X, uy = s * Scale.X, vx = -s * Scale.Y, vy = c * Scale.Y;
			var o = Pivot * Size;
			return new Matrix32(ux, uy, vx, vy, Position.X - o.X * ux - o.Y * vx, Position.Y - o.X * uy - o.Y * vy);
		}

		public Matrix32 LocalToWorldTransform =>
			ParentWidget == null ? CalcLocalToParentTransform() : CalcLocalToParentTransform() * ParentWidget.LocalToWorldTransform;

		public Vector2 Center => Size / 2 * CalcLocalToParentTransform();
		public Vector2 GlobalCenter => Size / 2 * LocalToWorldTransform;

		public Vector2 CalcPositionInSpaceOf(Widget container) =>
			Pivot * Size * LocalToWorldTransform * container.LocalToWorldTransform.CalcInversed();

		// Nothing is clipped: there is no renderer.
		public bool ClipRegionTest(Rectangle clipRegion) => true;

		public bool BoundingRectHitTest(Vector2 point)
		{
			var p = point * LocalToWorldTransform.CalcInversed();
			return p.X >= 0 && p.Y >= 0 && p.X < Size.X && p.Y < Size.Y;
		}

		public virtual bool IsNotDecorated() => true;

		public override Node Clone()
		{
			var clone = (Widget)base.Clone();
			clone.Clicked = null;
			return clone;
		}
	}

	[Flags]
	public enum Anchors
	{
		None = 0,
		Left = 1,
		Right = 2,
		Top = 4,
		Bottom = 8,
		CenterH = 16,
		CenterV = 32,
		Center = CenterH | CenterV,
		LeftRight = Left | Right,
		TopBottom = Top | Bottom,
		LeftRightTopBottom = LeftRight | TopBottom,
		Stretch = LeftRightTopBottom
	}

	public class Frame : Widget
	{
		public Frame() { }
		// The scene's file isn't here: a frame holding what Node.Load makes for the scene.
		public Frame(string path) => Load(path, this);
		public ClipMethod ClipChildren { get; set; }
		public RenderTarget RenderTarget { get; set; }
		public Widget ClipByWidget { get; set; }
		// Set by hand instead of from the size: culling and hit tests read none here.
		public Rectangle BoundingRect { get; set; }
	}

	public class Button : Widget
	{
		// A button shows its text on its "TextPresenter" node.
		public override string Text { get => this["TextPresenter"].Text; set => this["TextPresenter"].Text = value; }
		// Whether a drag that starts on the button still clicks it; no drag is told from a tap here.
		public bool Draggable { get; set; }
	}

	// A widget made for a lookup of what a scene would hold: a frame that takes a text too, as a caller may cast it to one.
	class MadeFrame : Frame, IText
	{
		public event TextProcessorDelegate TextProcessor;
		public void Invalidate() { }
		public Rectangle MeasureText() => new Rectangle();
	}

	public enum ImageCombinerOperation
	{
		Multiply,
		Exclude
	}

	public class ImageCombiner : Node
	{
		public bool Enabled { get; set; } = true;
		public Blending Blending { get; set; }
		public ShaderId Shader { get; set; }
		public ImageCombinerOperation Operation { get; set; }
		public IMaterial CustomMaterial { get; set; }
	}

	public partial class WidgetContext
	{
		public static WidgetContext Current { get; } = new WidgetContext();

		public Widget Root { get; set; } = new Widget();
		// Nothing tracks the mouse here.
		public Node NodeUnderMouse { get; set; }
		public GestureManager GestureManager { get; } = new GestureManager();
	}

	public class GestureManager { }

	// Nothing is measured or arranged here.
	public abstract class Layout
	{
		public virtual void OnSizeChanged(Widget widget, Vector2 sizeDelta) { }
		public virtual void MeasureSizeConstraints() { }
		public virtual void ArrangeChildren() { }
	}

	public interface ILayout
	{
		void InvalidateConstraintsAndArrangement();
		void MeasureSizeConstraints();
		void ArrangeChildren();
	}

	public enum HAlignment
	{
		Left,
		Center,
		Right
	}

	public enum VAlignment
	{
		Top,
		Center,
		Bottom
	}

	public delegate void TextProcessorDelegate(ref string text, Widget widget);

	public enum TextOverflowMode
	{
		Default,
		Overflow,
		Ignore,
		Ellipsis,
		Wrap,
		WrapEllipsis,
		Minify,
		MinifyAndCut,
		Minimize,
		ShrinkToFit,
		Squeeze
	}

	public partial interface IText
	{
		string Text { get; set; }
		TextOverflowMode OverflowMode { get; set; }
		event TextProcessorDelegate TextProcessor;
		void Invalidate();
		Rectangle MeasureText();
	}

	// Fonts are blank placeholders: text takes no room and there is no layout to invalidate.
	public class SimpleText : Widget, IText
	{
		public static event TextProcessorDelegate GlobalTextProcessor;
		public float FontHeight { get; set; }
		public HAlignment HAlignment { get; set; }
		public VAlignment VAlignment { get; set; }
		public bool WordSplitAllowed { get; set; }
		public CaretPosition Caret { get; } = new CaretPosition();

		public event TextProcessorDelegate TextProcessor;
		public Func<string, string> LocalizationHandler { get; set; }
		public SerializableFont Font { get; set; }
		public float Spacing { get; set; }
		public Color4 TextColor { get; set; } = Color4.White;
		public int GradientMapIndex { get; set; }
		public float LetterSpacing { get; set; }

		public void Invalidate() { }

		public Rectangle MeasureText() => new Rectangle();

		// A text starts empty, as the engine's does.
		public SimpleText() { Text = ""; }
	}

	// Here a simple text that its styles would lay out, so that a text made for a lookup fits a cast to either.
	public class RichText : SimpleText
	{
		public static new event TextProcessorDelegate GlobalTextProcessor;
	}

	public partial class CaretPosition : ICaretPosition
	{
		public bool IsVisible { get; set; }
	}

	public class TextStyle : Node
	{
		public float Size { get; set; }
		public SerializableFont Font { get; set; }
		public float SpaceAfter { get; set; }
		public Color4 TextColor { get; set; } = Color4.White;
		public int GradientMapIndex { get; set; }
		public float LetterSpacing { get; set; }
	}

	// Stands for a blank font.
	public class SerializableFont
	{
		public IFontCharSource CharSource => FontPool.Instance[null].CharSource;

		public Vector2 MeasureTextLine(string text, float fontHeight, float letterSpacing = 0) => FontPool.Instance[null].MeasureTextLine(text, fontHeight);
	}

	public class ColorGradient { }

	public class SignedDistanceFieldComponent : NodeComponent
	{
		public Color4 BaseColor { get; set; }
		public float Dilate { get; set; }
		public ColorGradient Gradient { get; set; }
		public float Thickness { get; set; }
		public float Softness { get; set; }
		public float GradientAngle { get; set; }
		public bool GradientEnabled { get; set; }
		public Color4 OutlineColor { get; set; }
		public List<OverlayParams> Overlays { get; } = new List<OverlayParams>();
		public List<ShadowParams> Shadows { get; } = new List<ShadowParams>();
		public List<ShadowParams> InnerShadows { get; } = new List<ShadowParams>();

		public class OverlayParams { }

		public class ShadowParams { }
	}

	public class Spline : Widget
	{
		public bool Closed { get; set; }

		// Straight segments through the points (their positions are fractions of the size); the tangents bend nothing.
		public IEnumerable<Vector2> CalcPoints(float step)
		{
			var points = Nodes.OfType<SplinePoint>().Select(p => p.Position * Size).ToList();
			if (Closed && points.Count > 0) {
				points.Add(points[0]);
			}
			return points;
		}

		public float CalcLengthRough()
		{
			var points = CalcPoints(0).ToList();
			return points.Zip(points.Skip(1), (p, q) => (q - p).Length).Sum();
		}

		// The point at a distance along the segments; past the end, the last point.
		public Vector2 CalcPoint(float distance)
		{
			var points = CalcPoints(0).ToList();
			for (int i = 1; i < points.Count; i++) {
				var segment = points[i] - points[i - 1];
				if (distance <= segment.Length) {
					return points[i - 1] + segment * (segment.Length > 0 ? distance / segment.Length : 0);
				}
				distance -= segment.Length;
			}
			return points.Count > 0 ? points[points.Count - 1] : Vector2.Zero;
		}
	}

	// Carries a widget along the spline it names; nothing moves here.
	public class SplineGear : Node
	{
		public NodeReference<Spline> SplineRef { get; set; } = new NodeReference<Spline>(null);
	}

	public class SplinePoint : Node
	{
		public Vector2 Position { get; set; }
		public float TangentAngle { get; set; }
		public float TangentWeight { get; set; }
	}

	public enum EmissionType
	{
		None,
		Inner,
		Center
	}

	// No particles are simulated.
	public class ParticleEmitter : Widget
	{
		public static bool GloballyEnabled { get; set; } = true;
		public float Number { get; set; }
		public EmissionType EmissionType { get; set; }

		public void ClearParticles() { }

		public bool UseCustomSeed { get; set; }
		public int Seed { get; set; }

		public void ResetRandom() { }

		public void DeleteAllParticles() { }
	}

	// Nothing plays.
	public class Audio : Node
	{
		public float Volume { get; set; }
		public float AuxiliaryVolume { get; set; }
		public float FadeTime { get; set; }
		public bool Looping { get; set; }
		public AudioChannelGroup Group { get; set; }
		public SerializableSample Sample { get; set; }

		public void Play() { }
		public void Stop(float fadeTime = 0) { }
		public bool IsPlaying() => false;
	}
}
