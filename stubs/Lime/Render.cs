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
	}

	public class DefaultPresenter : IPresenter
	{
		public static readonly DefaultPresenter Instance = new DefaultPresenter();

		public RenderObject GetRenderObject(Node node) => node.GetRenderObject();

		public bool PartialHitTest(Node node, ref HitTestArgs args) => node.AsWidget?.BoundingRectHitTest(args.Point) == true;
	}

	public class CompoundPresenter : List<IPresenter> { }

	public abstract class RenderObject
	{
		public abstract void Render();

		protected virtual void OnRelease() { }
	}

	public abstract class WidgetRenderObject : RenderObject
	{
		public void CaptureRenderState(Widget widget) { }

		protected void PrepareRenderState() { }
	}

	public static class RenderObjectPool<T> where T : RenderObject, new()
	{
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

		public void Add(Node node, IPresenter presenter) =>
			(Layers[CurrentLayer] ??= new List<Item>()).Add(new Item { Node = node, Presenter = presenter });

		public void Clear() => Array.Clear(Layers);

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

	public enum RenderState
	{
		Scissor
	}

	public enum ShaderId { }

	public enum Blending
	{
		Inherited,
		Alpha
	}

	public struct BlendState { }

	public static class BlendingExtensions
	{
		public static BlendState GetBlendState(this Blending blending) => new BlendState();
	}

	public struct Vertex
	{
		public Vector2 Pos;
		public Color4 Color;
		public Vector2 UV1;
		public Vector2 UV2;
	}

	public interface ITexture
	{
		Size ImageSize { get; }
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
		public ShaderParamKey<T> GetParamKey<T>(string name) => new ShaderParamKey<T>();

		public void Set<T>(ShaderParamKey<T> key, T value) { }
	}

	public abstract class Shader
	{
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

	public class ShaderProgram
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

	public static class PlatformRenderer
	{
		public static void SetBlendState(BlendState state) { }
		public static void SetShaderProgram(ShaderProgram program) { }
		public static void SetShaderParams(ShaderParams[] shaderParams) { }
	}

	public static class Renderer
	{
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
		public static void DrawLine(Vector2 a, Vector2 b, Color4 color) { }
		public static void DrawRound(Vector2 center, float radius, int segments, Color4 color) { }
		public static void DrawCircle(Vector2 center, float radius, int segments, Color4 color) { }
		public static void DrawTriangleFan(ITexture texture1, ITexture texture2, Vertex[] vertices, int count) { }
		public static void DrawTriangleFan(ITexture texture1, ITexture texture2, IMaterial material, Vertex[] vertices, int count) { }
	}
}
