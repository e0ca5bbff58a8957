// Stand-in for the engine's rendering (namespace Lime): presenters, render chains, render objects, materials and
// shaders exist as types only. There is no renderer: every draw call draws nothing.
using System;
using System.Collections.Generic;

namespace Lime
{
	public interface IPresenter
	{
		RenderObject GetRenderObject(Node node);
		bool PartialHitTest(Node node, ref HitTestArgs args);
	}

	public interface IRenderChainBuilder
	{
		void AddToRenderChain(RenderChain chain);
	}

	public struct HitTestArgs
	{
		public Vector2 Point;
		public Node Node;

		public HitTestArgs(Vector2 point)
		{
			Point = point;
			Node = null;
		}

		/// <summary>
		/// The ray is dropped here and Point is set to zero, so a 3D hit test sees nothing of it;
		/// the engine keeps the ray on the arguments for such tests.
		/// </summary>
		public HitTestArgs(Ray ray) : this(Vector2.Zero) { }
	}

	/// <summary>
	/// A presenter that renders through Render, which the renderer here never calls.
	/// </summary>
	public abstract class CustomPresenter : IPresenter
	{
		public virtual void Render(Node node) { }

		public virtual RenderObject GetRenderObject(Node node) => null;

		public virtual bool PartialHitTest(Node node, ref HitTestArgs args) => false;
	}

	// Draws nothing here.
	public class WidgetBoundsPresenter : CustomPresenter
	{
		public WidgetBoundsPresenter(Color4 color, float thickness = 1, float inflate = 0)
		{
			Color = color;
			Thickness = thickness;
		}

		public Color4 Color { get; set; }
		public float Thickness { get; set; }
	}

	// Nothing is drawn.
	public class DeferredRendererWrapper : RendererWrapper
	{
		public void ExecuteCommands(RendererWrapper renderer) { }
	}

	public abstract class CustomPresenter<T> : CustomPresenter where T : Node
	{
		public override void Render(Node node)
		{
			if (node is T t) {
				InternalRender(t);
			}
		}

		protected virtual void InternalRender(T node) { }
	}

	public class DefaultPresenter : IPresenter
	{
		public static readonly DefaultPresenter Instance = new DefaultPresenter();

		public RenderObject GetRenderObject(Node node) => node.GetRenderObject();

		public bool PartialHitTest(Node node, ref HitTestArgs args) => node.AsWidget?.BoundingRectHitTest(args.Point) == true;
	}

	public class CompoundPresenter : List<IPresenter>
	{
		public void Push(IPresenter presenter) => Insert(0, presenter);
	}

	public abstract partial class RenderObject
	{
		public abstract void Render();

		protected virtual void OnRelease() { }
	}

	public abstract partial class WidgetRenderObject : RenderObject
	{
		public void CaptureRenderState(Widget widget) { }

		protected void PrepareRenderState() { }
	}

	public static class RenderObjectPool<T> where T : RenderObject, new()
	{
		/// <summary>
		/// Each call makes a new object and none is ever taken back, unlike a pool, which hands out
		/// released objects again.
		/// </summary>
		public static T Acquire() => new T();
	}

	public class RenderObjectList : List<RenderObject>
	{
		public void Render()
		{
			foreach (var ro in this) {
				ro.Render();
			}
		}
	}

	/// <summary>
	/// The presenters of a frame, by layer.
	/// </summary>
	public class RenderChain
	{
		public Rectangle ClipRegion;
		public int CurrentLayer;
		public readonly List<Item>[] Layers = new List<Item>[100];

		public struct Item
		{
			public Node Node;
			public IPresenter Presenter;
		}

		// A node without a presenter draws nothing.
		public void Add(Node node, IPresenter presenter)
		{
			if (presenter != null) {
				(Layers[CurrentLayer] ??= new List<Item>()).Add(new Item { Node = node, Presenter = presenter });
			}
		}

		public void Clear() => Array.Clear(Layers);
		// Nothing is drawn: the chain is only cleared.
		public void RenderAndClear() => Clear();

		// From the top layer down, the first presenter that takes the hit.
		public bool HitTest(ref HitTestArgs args)
		{
			for (var i = Layers.Length - 1; i >= 0; i--) {
				if (Layers[i] == null) {
					continue;
				}
				foreach (var item in Layers[i]) {
					if (item.Presenter.PartialHitTest(item.Node, ref args)) {
						return true;
					}
				}
			}
			return false;
		}
	}

	[Flags]
	public enum RenderState
	{
		None = 0,
		Blending = 1,
		Shader = 2,
		Transform1 = 4,
		Transform2 = 8,
		ScissorState = 16,
		StencilState = 32,
		Viewport = 64,
		World = 128,
		View = 256,
		Projection = 512,
		DepthState = 1024,
		Model = 2048,
		Scissor = ScissorState,
		ScissorTest = ScissorState,
		Blend = Blending
	}

	public enum ShaderId
	{
		Default,
		Diffuse,
		Silhouette,
		Silhuette = Silhouette
	}

	public enum Blending
	{
		Inherited,
		Alpha,
		Add,
		Opaque,
		Translucent
	}

	public struct BlendState { }

	public static partial class BlendingExtensions
	{
		/// <summary>
		/// The blending is ignored and every mode gives the same default state, where the engine's
		/// blend state depends on the mode asked for.
		/// </summary>
		public static BlendState GetBlendState(this Blending blending) => new BlendState();
	}

	public struct Vertex
	{
		public Vector2 Pos;
		public Color4 Color;
		public Vector2 UV1;
		public Vector2 UV2;
	}

	public interface IImageCombinerArg
	{
		bool GloballyVisible { get; }
		Vector2 Size { get; }
		Matrix32 UVTransform { get; }
		Color4 Color { get; }
		ITexture GetTexture();
		void SkipRender();
		Matrix32 CalcLocalToParentTransform();
	}

	public interface IMaterial { }

	public class WidgetMaterial : IMaterial
	{
		public static WidgetMaterial GetInstance(Blending blending) => new WidgetMaterial();
	}

	public class ShaderParamKey<T> { }

	public class ShaderParams
	{
		/// <summary>
		/// Each call makes a fresh key and drops the name, and Set ignores the value, so no
		/// parameter ever reaches a shader here; the engine stores the value for later draws.
		/// </summary>
		public ShaderParamKey<T> GetParamKey<T>(string name) => new ShaderParamKey<T>();

		public void Set<T>(ShaderParamKey<T> key, T value) { }
	}

	public abstract class Shader
	{
		/// <summary>
		/// The source is ignored and nothing is compiled here, where the engine compiles it into a
		/// shader on the graphics device.
		/// </summary>
		protected Shader(string source) { }
	}

	public class VertexShader : Shader
	{
		public VertexShader(string source) : base(source) { }
	}

	public class FragmentShader : Shader
	{
		public FragmentShader(string source) : base(source) { }
	}

	public partial class ShaderProgram
	{
		public ShaderProgram(IEnumerable<Shader> shaders, IEnumerable<AttribLocation> attribLocations, IEnumerable<Sampler> samplers) { }

		public class AttribLocation { }

		public class Sampler { }
	}

	public static class ShaderPrograms
	{
		public static class Attributes
		{
			public static IEnumerable<ShaderProgram.AttribLocation> GetLocations() => new ShaderProgram.AttribLocation[0];
		}

		public static IEnumerable<ShaderProgram.Sampler> GetSamplers() => new ShaderProgram.Sampler[0];
	}

	public struct GLInfo
	{
		public int MajorVersion;
		public int MinorVersion;
		public bool ESProfile;
	}

	public static class PlatformRenderer
	{
		// No GL here.
		public static bool TryGetGLInfo(ref GLInfo info) => false;

		public static void SetBlendState(BlendState state) { }
		public static void SetShaderProgram(ShaderProgram program) { }
		public static void SetShaderParams(ShaderParams[] shaderParams) { }
	}

	public static class Renderer
	{
		public static StencilState StencilState { get; set; }
		public static ColorWriteMask ColorWriteEnabled { get; set; } = ColorWriteMask.All;
		public static Viewport Viewport { get; set; }
		public static Matrix44 Projection { get; set; } = Matrix44.Identity;
		// Nothing is drawn: no draw calls; the render cycle counts the frames rendered (the window's Rendering raised).
		public static int DrawCalls => 0;
		public static long RenderCycle { get; internal set; }

		public static Matrix44 FixupWVP(Matrix44 projection) => projection;
		public static void Clear(ClearOptions options) { }
		public static void SetOrthogonalProjection(float left, float top, float right, float bottom) { }
		public static void SetScissorState(ScissorState state, bool intersectWithCurrent = false) { }
		public static void DrawSprite(ITexture texture, Color4 color, Vector2 position, Vector2 size, Vector2 uv0, Vector2 uv1) { }
		public static Matrix32 Transform1 { get; set; } = Matrix32.Identity;
		public static Matrix32 Transform2 { get; set; } = Matrix32.Identity;
		public static Blending Blending { get; set; }
		public static ShaderId Shader { get; set; }
		public static readonly ShaderParams GlobalShaderParams = new ShaderParams();

		public static void PushState(RenderState state) { }
		public static void PopState() { }
		public static void DrawRect(float x0, float y0, float x1, float y1, Color4 color) { }
		public static void DrawRect(Vector2 a, Vector2 b, Color4 color) { }
		public static void DrawRectOutline(Vector2 a, Vector2 b, Color4 color, float thickness = 1) { }
		public static void DrawLine(Vector2 a, Vector2 b, Color4 color, float thickness = 1) { }
		public static void DrawRound(Vector2 center, float radius, int segments, Color4 color) { }
		public static void DrawCircle(Vector2 center, float radius, int segments, Color4 color) { }
		public static void DrawTriangleFan(ITexture texture1, ITexture texture2, Vertex[] vertices, int count) { }
		public static void DrawTriangleFan(ITexture texture1, ITexture texture2, IMaterial material, Vertex[] vertices, int count) { }
		public static void BeginFrame() { }
		public static void EndFrame() { }
		public static void ClearRenderTarget(float r, float g, float b, float a) { }
	}

	// The engine's recorder of the frames drawn: nothing is drawn here, so it holds no frame.
	public class FrameRecorder
	{
		public void Rewind(int frame) { }

		// The next frame's time in milliseconds; -1 past the last.
		public long ReadPresentationTime() => -1;

		public void PlayFrame() { }

		public WindowRect OverrideDefaultViewport { get; set; }
		public int FramesWritten => 0;
	}

	public partial class Widget
	{
		// A snapshot of the widget: an image of that size on a blank render texture, as nothing is drawn.
		public Image GetSnapshot(int width, int height) =>
			new Image(new RenderTexture(width, height)) { Size = new Vector2(width, height) };
	}
}
