// Stand-in for the engine's renderer front (namespace Lime): its states are plain values kept on a stack; every draw
// draws nothing, and callbacks run at once.
using System;
using System.Collections.Generic;

namespace Lime
{
	public enum ColorWriteMask
	{
		None,
		All
	}

	public enum CullMode
	{
		None,
		Front,
		Back
	}

	public enum ClearOptions
	{
		ColorBuffer = 1,
		DepthBuffer = 2,
		StencilBuffer = 4,
		All = 7
	}

	public struct DepthState
	{
		public bool Enable;

		public static readonly DepthState DepthDisabled = new DepthState();
	}

	public enum CompareFunc
	{
		Always,
		Never,
		Less,
		LessEqual,
		Greater,
		GreaterEqual,
		Equal,
		NotEqual
	}

	public enum StencilOp
	{
		Keep,
		Zero,
		Replace,
		Increment,
		Decrement,
		Invert
	}

	public struct StencilState
	{
		public bool Enable;
		public CompareFunc Comparison;
		public StencilOp Pass;
		public int ReferenceValue;

		public static readonly StencilState Default = new StencilState();
	}

	public struct ScissorState
	{
		public WindowRect Bounds;
		public bool Enable;

		public ScissorState(WindowRect bounds)
		{
			Bounds = bounds;
			Enable = true;
		}

		public static readonly ScissorState ScissorDisabled = new ScissorState();
	}

	public struct Viewport
	{
		public WindowRect Bounds;

		public Viewport(WindowRect bounds)
		{
			Bounds = bounds;
		}

		public Viewport(int x, int y, int width, int height) : this(new WindowRect { X = x, Y = y, Width = width, Height = height }) { }
	}

	public partial class RendererWrapper
	{
		readonly Stack<RendererWrapper> states = new Stack<RendererWrapper>();

		public static RendererWrapper Current { get; set; } = new RendererWrapper();

		public Matrix32 Transform1 { get; set; } = Matrix32.Identity;
		public Matrix32 Transform2 { get; set; } = Matrix32.Identity;
		public Blending Blending { get; set; }
		public ShaderId Shader { get; set; }
		public Viewport Viewport { get; set; }
		public ScissorState ScissorState { get; set; }
		public DepthState DepthState { get; set; }
		public StencilState StencilState { get; set; }
		public CullMode CullMode { get; set; }
		public ColorWriteMask ColorWriteEnabled { get; set; } = ColorWriteMask.All;

		// Every state is saved, whichever are named.
		public void PushState(RenderState mask) => states.Push((RendererWrapper)MemberwiseClone());

		public void PopState()
		{
			var s = states.Pop();
			Transform1 = s.Transform1;
			Transform2 = s.Transform2;
			Blending = s.Blending;
			Shader = s.Shader;
			Viewport = s.Viewport;
			ScissorState = s.ScissorState;
			DepthState = s.DepthState;
			StencilState = s.StencilState;
			CullMode = s.CullMode;
			ColorWriteEnabled = s.ColorWriteEnabled;
		}

		public void MultiplyTransform1(Matrix32 m) => Transform1 = m * Transform1;
		public void MultiplyTransform2(Matrix32 m) => Transform2 = m * Transform2;

		public void Callback(Action action) => action();

		public void BeginFrame() { }
		public void EndFrame() { }
		public void Flush() { }
		public void Clear(Color4 color) { }
		public void Clear(ClearOptions options) { }
		public void SetOrthogonalProjection(float left, float top, float right, float bottom) { }
		/// <summary>
		/// The target is not recorded, so nothing drawn between this push and the pop reaches the
		/// texture; the engine sends drawing into it.
		/// </summary>
		public void PushRenderTarget(ITexture texture) { }
		public void PopRenderTarget() { }
		public void DrawRenderChain(RenderChain chain) { }
		public void RenderToTexture(Widget widget, ITexture texture, RenderChain chain, bool clearRenderTarget = true) { }
		public void DrawSprite(ISprite sprite, Color4 color, Vector2 position, Vector2 size) { }
		public void DrawSprite(ITexture texture, Color4 color, Vector2 position, Vector2 size, Vector2 uv0 = default, Vector2 uv1 = default) { }
		public void DrawTexture(ITexture texture, Color4 color, Vector2 position, Vector2 size, Vector2 uv0, Vector2 uv1) { }
		public void DrawRect(Vector2 a, Vector2 b, Color4 color) { }
		public void DrawRectOutline(Vector2 a, Vector2 b, Color4 color, float thickness = 1) { }
		public void DrawLine(Vector2 a, Vector2 b, Color4 color, float thickness = 1) { }
		public void DrawLine(float x0, float y0, float x1, float y1, Color4 color, float thickness = 1) { }
		public void DrawCircle(Vector2 center, float radius, int segments, Color4 color) { }
		public void DrawTextLine(float x, float y, string text, float height, Color4 color) { }
		public void DrawTextLine(Vector2 position, string text, float height, Color4 color, float letterSpacing) { }
		public void DrawTextLine(IFont font, Vector2 position, string text, float height, Color4 color) { }
		public void DrawTriangleFan(ITexture texture, Vertex[] vertices, int count) { }
	}
}
