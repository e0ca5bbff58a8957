/*
 * Node that draws the first of the two image-combiner arguments that follow it among its parent's
 * children, refracted through the second. GetArgs finds the pair, AddToRenderChain tells both to
 * skip their own rendering, and GetRenderObject snapshots their textures, transforms and colours
 * into a pooled render object. Render clips the first image's quad against the second's. Parts
 * outside the second image are drawn plainly with alpha blending. Their overlap is drawn with both
 * textures through GlassRefractionMaterial.
 */
using System;
using System.Collections.Generic;
using Lime;
using Yuzu;
using static Lime.Toolbox;

namespace TravelMatch.Types;

/// <summary>
/// This node renders the image following it through the next one with a glass refraction effect.
/// </summary>
[TangerineRegisterNode]
[TangerineVisualHintGroup("/All/Nodes/Images")]
public class GlassRefractionCombiner : Node
{
	/// <summary>
	/// GlassRefractionCombiner can be disabled.
	/// Disabled GlassRefractionCombiners are not rendered.
	/// </summary>
	[YuzuMember]
	[TangerineKeyframeColor(9)]
	public bool Enabled { get; set; } = true;

	/// <summary>
	/// Animation blending value used while GlassRefractionCombiner animation.
	/// </summary>
	[YuzuMember]
	[TangerineKeyframeColor(10)]
	public Blending Blending { get; set; } = Blending.Inherited;

	/// <summary>
	/// HorizontalStrength and VerticalStrength are packed into the RefractionStrength vector that
	/// Render hands to the material.
	/// </summary>
	[YuzuMember]
	public float HorizontalStrength { get; set; } = 1.0f;

	[YuzuMember]
	public float VerticalStrength { get; set; } = 1.0f;

	/// <summary>
	/// A single alpha-blended material shared by every combiner, used for pieces of the first image
	/// that lie outside the second.
	/// </summary>
	private static readonly IMaterial diffuseMaterial = WidgetMaterial.GetInstance(Blending.Alpha);
	/// <summary>
	/// Cached per node; GetMaterial replaces it only when the effective blending changes, tracked
	/// in the blending field.
	/// </summary>
	private GlassRefractionMaterial material;
	private Blending blending;

	public GlassRefractionCombiner()
	{
		Presenter = DefaultPresenter.Instance;
	}

	/// <summary>
	/// Render-time snapshot of one combiner; all geometry below is in the parent widget's local
	/// space until LocalToWorldTransform is applied.
	/// </summary>
	private class RenderObject : Lime.RenderObject
	{
		public Matrix32 LocalToWorldTransform;
		public Matrix32 Arg1Transform;
		public Matrix32 Arg2Transform;
		public Matrix32 Arg1UVTransform;
		public Matrix32 Arg2UVTransform;
		public IMaterial DiffuseMaterial;
		public GlassRefractionMaterial GlassRefractionMaterial;
		public Vector2 RefractionStrength;

		public ITexture Arg1Texture;
		public ITexture Arg2Texture;
		public Color4 Color;

		/// <summary>
		/// Number of filled slots in arg1RemainedAreas for the current Render; static, like the
		/// other scratch buffers, so every Render resets it.
		/// </summary>
		private static int arg1RemainedAreaCount;

		public override void Render()
		{
			// Map the unit square through each argument transform to get both image quads in
			// parent space; the first quad is the starting area to clip.
			arg12CommonArea.Clear();
			arg2Area.Clear();
			for (var i = 0; i < 4; i++) {
				arg12CommonArea.Add(rect[i] * Arg1Transform);
				arg2Area.Add(rect[i] * Arg2Transform);
			}
			arg1RemainedAreaCount = 0;
			// The winding of the second quad decides each edge's direction, so that its interior
			// always lands in SplitPolygon's result1. For the unwound unit square, edge
			// (0,0)->(1,0) puts (0.5,0.5) on the positive side.
			var clockwise = AreVectorsClockwiseOrdered(arg2Area[0], arg2Area[1], arg2Area[2]);
			for (var i = 0; i < 4; i++) {
				var j = i < 3 ? i + 1 : 0;
				var vertex1 = clockwise ? arg2Area[j] : arg2Area[i];
				var vertex2 = clockwise ? arg2Area[i] : arg2Area[j];
				// Each pass keeps the part of the first image inside one edge of the second; after
				// four passes arg12CommonArea is their overlap.
				SplitPolygon(arg12CommonArea, splitResult1, splitResult2, vertex1, vertex2);
				Toolbox.Swap(ref arg12CommonArea, ref splitResult1);
				if (splitResult2.Count > 0) {
					// A non-empty outside piece is parked in the next remainder slot, and the list
					// previously there is taken back as the next scratch list. On the first use a
					// slot is null, so a fresh list is made.
					Toolbox.Swap(ref splitResult2, ref arg1RemainedAreas[arg1RemainedAreaCount++]);
					if (splitResult2 == null) {
						splitResult2 = new List<Vector2>();
					}
				}

			}
			// Maps a parent-space point back into the unit square of each image, then through that
			// image's own UV transform.
			var uvTransform1 = Arg1Transform.CalcInversed() * Arg1UVTransform;
			var uvTransform2 = Arg2Transform.CalcInversed() * Arg2UVTransform;
			void PrepareVertices(List<Vector2> polygon) {
				for (var i = 0; i < polygon.Count; i++) {
					vertices[i].Pos = polygon[i];
					vertices[i].Color = Color;
					var uv1 = polygon[i] * uvTransform1;
					var uv2 = polygon[i] * uvTransform2;
					vertices[i].UV1 = uv1;
					vertices[i].UV2 = uv2;
				}
			}
			Renderer.Transform1 = LocalToWorldTransform;
			GlassRefractionMaterial.RefractionStrength = RefractionStrength;
			// Outside pieces get only the first texture and the plain material; the overlap gets
			// both textures with refraction.
			for (int i = 0; i < arg1RemainedAreaCount; i++) {
				PrepareVertices(arg1RemainedAreas[i]);
				Renderer.DrawTriangleFan(Arg1Texture, null, DiffuseMaterial, vertices, arg1RemainedAreas[i].Count);
			}
			PrepareVertices(arg12CommonArea);
			Renderer.DrawTriangleFan(Arg1Texture, Arg2Texture, GlassRefractionMaterial, vertices, arg12CommonArea.Count);
		}

		protected override void OnRelease()
		{
			DiffuseMaterial = null;
			GlassRefractionMaterial = null;
			Arg1Texture = null;
			Arg2Texture = null;
		}

		/// <summary>
		/// Points with sign &gt;= 0 go to result1 and sign &lt;= 0 to result2, so points on the
		/// line go to both; each strictly crossing edge adds its crossing point to both.
		/// </summary>
		static void SplitPolygon(List<Vector2> polygon, List<Vector2> result1, List<Vector2> result2, Vector2 a, Vector2 b)
		{
			const float eps = 1e-5f;
			result1.Clear();
			result2.Clear();
			// Split polygon into two pieces. Not intersected parts goes to both result polygons.
			// Intersection points goes to both result polygons:
			for (var i = 0; i < polygon.Count; i++) {
				var j = i < polygon.Count - 1 ? i + 1 : 0;
				var v1 = polygon[i];
				var v2 = polygon[j];
				var a1 = (v1.Y - a.Y) * (b.X - a.X) - (v1.X - a.X) * (b.Y - a.Y);
				var a2 = (v2.Y - a.Y) * (b.X - a.X) - (v2.X - a.X) * (b.Y - a.Y);
				// Points within eps of the line count as on it, which keeps near-touching vertices
				// from creating tiny extra crossings.
				var s1 = Math.Abs(a1) < eps ? 0 : a1 < 0 ? -1 : 1;
				var s2 = Math.Abs(a2) < eps ? 0 : a2 < 0 ? -1 : 1;
				if (s1 >= 0) {
					result1.Add(v1);
				}
				if (s1 <= 0) {
					result2.Add(v1);
				}
				// t is where the edge meets the line: with a=(0,0), b=(1,0), v1=(0,1) and
				// v2=(0,-1), a1=1 and d=2, so t=0.5 and the point is (0,0).
				if ((s1 > 0 && s2 < 0) || (s1 < 0 && s2 > 0)) {
					var d = (v2.X - v1.X) * (b.Y - a.Y) - (v2.Y - v1.Y) * (b.X - a.X);
					var t = a1 / d;
					var intersectionPoint = new Vector2(v1.X + (v2.X - v1.X) * t, v1.Y + (v2.Y - v1.Y) * t);
					result1.Add(intersectionPoint);
					result2.Add(intersectionPoint);
				}
			}
			// Cut off all parts without triangles:
			if (result1.Count < 3) {
				result1.Clear();
			}
			if (result2.Count < 3) {
				result2.Clear();
			}
		}

		// wikipedia: determining-whether-points-are-in-clockwise-order
		private static bool AreVectorsClockwiseOrdered(Vector2 u, Vector2 v, Vector2 w)
		{
			return (v.Y - u.Y) * (w.X - v.X) > (v.X - u.X) * (w.Y - v.Y);
		}

		/// <summary>
		/// Static scratch lists shared by all render objects and reused across frames, rebuilt at
		/// the start of each Render.
		/// </summary>
		private static List<Vector2> arg12CommonArea = new List<Vector2>();
		private static readonly List<Vector2>[] arg1RemainedAreas = new List<Vector2>[4];
		private static readonly List<Vector2> arg2Area = new List<Vector2>();
		private static List<Vector2> splitResult1 = new List<Vector2>();
		private static List<Vector2> splitResult2 = new List<Vector2>();
		/// <summary>
		/// PrepareVertices writes one vertex per polygon point here, so this length bounds how many
		/// points a drawn polygon may have.
		/// </summary>
		private static readonly Vertex[] vertices = new Vertex[4 + 2 + 4];
		/// <summary>
		/// Unit-square corners in order, transformed into each image's quad.
		/// </summary>
		static readonly Vector2[] rect = new[] { Vector2.Zero, Vector2.Right, Vector2.One, Vector2.Down };
	}

	protected override Lime.RenderObject GetRenderObject()
	{
		// Returns null, so nothing is drawn, when the parent is not a widget, the two arguments
		// are missing, the first is not globally visible, or either texture is null.
		var widget = Parent.AsWidget;
		if (widget == null)
		{
			return null;
		}
		if (!GetArgs(out var arg1, out var arg2))
		{
			return null;
		}
		if (!arg1.GloballyVisible)
		{
			return null;
		}
		var arg1Texture = arg1.GetTexture();
		var arg2Texture = arg2.GetTexture();
		if (arg1Texture == null || arg2Texture == null)
		{
			return null;
		}
		var ro = RenderObjectPool<RenderObject>.Acquire();
		ro.DiffuseMaterial = diffuseMaterial;
		// Inherited blending resolves to the parent widget's global blending.
		ro.GlassRefractionMaterial = GetMaterial(Blending == Blending.Inherited ? widget.GlobalBlending : Blending);
		ro.RefractionStrength = new Vector2(HorizontalStrength, VerticalStrength);
		ro.Arg1Texture = arg1Texture;
		ro.Arg2Texture = arg2Texture;
		// Scaling by size before the local transform turns the unit square into each image's real
		// quad in parent space.
		ro.Arg1Transform = Matrix32.Scaling(arg1.Size) * arg1.CalcLocalToParentTransform();
		ro.Arg2Transform = Matrix32.Scaling(arg2.Size) * arg2.CalcLocalToParentTransform();
		ro.Arg1UVTransform = arg1.UVTransform;
		ro.Arg2UVTransform = arg2.UVTransform;
		ro.LocalToWorldTransform = widget.LocalToWorldTransform;
		// Tint comes from the first image combined with the parent's global color.
		ro.Color = arg1.Color * widget.GlobalColor;
		return ro;
	}

	/// <summary>
	/// Gets arguments GlassRefractionCombiner works with.
	/// </summary>
	/// <returns>True, if both IImageCombinerArgs are found.</returns>
	public bool GetArgs(out IImageCombinerArg arg1, out IImageCombinerArg arg2)
	{
		// The arguments are the next two siblings: with five children and the combiner at index 2,
		// index 2 < 3 so children 3 and 4 are used; at index 3 the check fails.
		if (Parent != null)
		{
			var index = Parent.Nodes.IndexOf(this);
			if (index < Parent.Nodes.Count - 2)
			{
				arg1 = Parent.Nodes[index + 1] as IImageCombinerArg;
				arg2 = Parent.Nodes[index + 2] as IImageCombinerArg;
				if (arg1 != null && arg2 != null)
				{
					return true;
				}
			}
		}
		arg1 = arg2 = null;
		return false;
	}

	private GlassRefractionMaterial GetMaterial(Blending currentBlending)
	{
		// Replaces the material only when none exists yet or the requested blending differs from
		// the cached one.
		if (material == null || blending != currentBlending)
		{
			blending = currentBlending;
			material = new GlassRefractionMaterial(blending);
		}
		return material;
	}

	/// <summary>
	/// The IImageCombinerArgs are not rendered on their own, GlassRefractionCombiner renders them instead.
	/// This behavior discards IImageCombinerArg.AddToRenderChain and custom implementation is added.
	/// We cannot use default IImageCombinerArg implementation since there are two arguments.
	/// </summary>
	public override void AddToRenderChain(RenderChain chain)
	{
		// Hidden or disabled combiners return before telling their arguments to skip rendering.
		if (GetTangerineFlag(TangerineFlags.Hidden) || !Enabled) {
			return;
		}
		if (GetArgs(out var arg1, out var arg2)) {
			arg1.SkipRender();
			arg2.SkipRender();
			// Only the first argument is tested against the clip region; if it falls outside, the
			// combiner adds nothing.
			if (arg1 is Widget widget && !widget.ClipRegionTest(chain.ClipRegion))
			{
				return;
			}
		}
		AddSelfToRenderChain(chain, Layer);
	}
}
