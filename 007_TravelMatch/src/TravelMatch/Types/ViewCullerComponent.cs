/*
 * Culls a widget that lies wholly outside the root rectangle. Each post-late update, even while
 * frozen, it computes the owner's global bounds, sets IsCulled, and optionally freezes or hides
 * the owner. It wraps the owner's render chain builder so that a culled widget adds nothing. On
 * leaving an owner it restores the builder and undoes its own freeze and hide. Entering the culled
 * state deletes particles from the emitters below the owner. ViewCullerPresenter draws the bounds
 * as a colour-coded outline.
 */
using Lime;
using Yuzu;

namespace TravelMatch.Types
{
	[UpdateStage(typeof(PostLateUpdateStage))]
	[UpdateFrozen]
	[TangerineRegisterComponent]
	[AllowedComponentOwnerTypes(typeof(Widget))]
	public class ViewCullerComponent : BehaviorComponent, IRenderChainBuilder
	{
		/// <summary>
		/// When this is false, IsCulled stays false, so the next update unfreezes and unhides the
		/// owner if those options are on.
		/// </summary>
		public bool IsEnabled { get; set; } = true;

		public bool IsCulled { get; private set; }
		/// <summary>
		/// These record whether the culler itself froze or hid the owner, so only its own changes
		/// get undone.
		/// </summary>
		public bool FrozenByCuller { get; private set; }
		public bool HiddenByCuller { get; private set; }

		private bool freezeCulled = true;
		[YuzuMember] public bool FreezeCulled
		{
			get { return freezeCulled; }
			set
			{
				if (freezeCulled != value) {
					freezeCulled = value;
					// Turning the option off releases only a freeze the culler applied. The hide
					// setter below works the same way.
					if (!freezeCulled && FrozenByCuller && Owner != null) {
						Owner.Frozen = false;
						FrozenByCuller = false;
					}
				}
			}
		}

		private bool hideCulled = true;
		[YuzuMember] public bool HideCulled
		{
			get { return hideCulled; }
			set
			{
				if (hideCulled != value) {
					hideCulled = value;
					if (!hideCulled && HiddenByCuller && Owner != null) {
						Owner.AsWidget.Visible = true;
						HiddenByCuller = false;
					}
				}
			}
		}

		/// <summary>
		/// A offsets the top-left corner, and B is added to the owner's Size for the bottom-right.
		/// Size 200×100 with A (-10,-10) and B (20,20) gives (-10,-10)–(220,120).
		/// </summary>
		[YuzuMember]
		public Rectangle Bounds { get; set; }
		public Rectangle GlobalBounds { get; private set; }

		public static readonly ViewCullerPresenter Presenter = new ViewCullerPresenter();

		/// <summary>
		/// The old owner gets its original builder back before the new owner's builder is saved and
		/// replaced.
		/// </summary>
		protected override void OnOwnerChanged(Node oldOwner)
		{
			if (oldOwner != null) {
				oldOwner.RenderChainBuilder = ownerBuilder;
				if (FrozenByCuller) {
					oldOwner.Frozen = false;
					FrozenByCuller = false;
				}
				if (HiddenByCuller) {
					oldOwner.AsWidget.Visible = true;
					HiddenByCuller = false;
				}
			}

			if (Owner != null) {
				ownerBuilder = Owner.RenderChainBuilder;
				Owner.RenderChainBuilder = this;
			}
		}

		/// <summary>
		/// While culled, the owner's original builder is skipped, so nothing from it enters the
		/// chain.
		/// </summary>
		public void AddToRenderChain(RenderChain chain)
		{
			if (!IsCulled) {
				ownerBuilder.AddToRenderChain(chain);
			}
		}

		/// <summary>
		/// The builder the owner had before this component replaced it.
		/// </summary>
		IRenderChainBuilder ownerBuilder;
		/// <summary>
		/// Holds the previous frame's result, so particles are cleared only on the frame culling
		/// begins.
		/// </summary>
		bool lastFrameCulled;

		protected override void Update(float delta)
		{
			var globalTransform = Owner.AsWidget.LocalToWorldTransform;
			// The root comes from the current widget context, not from the owner's own hierarchy.
			var root = WidgetContext.Current.Root;

			var rootBounds = new Rectangle(Vector2.Zero, root.Size);
			// Transforming the A and B corners and then including the other two transformed
			// corners gives an axis-aligned box covering a rotated or skewed widget.
			var bounds = new Rectangle(Bounds.A, Owner.AsWidget.Size + Bounds.B);
			// Get global rectangle
			GlobalBounds = bounds.Transform(globalTransform).Normalized
				.IncludingPoint(globalTransform.TransformVector(new Vector2(bounds.Right, bounds.Top)))
				.IncludingPoint(globalTransform.TransformVector(new Vector2(bounds.Left, bounds.Bottom)));

			// The comparisons are strict, so bounds that touch the root's edge still count as
			// visible.
			IsCulled = IsEnabled && (GlobalBounds.Left > rootBounds.Right || GlobalBounds.Right < rootBounds.Left ||
				GlobalBounds.Top > rootBounds.Bottom || GlobalBounds.Bottom < rootBounds.Top);
			
			// While enabled, Frozen follows IsCulled every update, overwriting any value set
			// elsewhere. Visible is handled the same way.
			if (FreezeCulled) {
				Owner.Frozen = IsCulled;
				FrozenByCuller = IsCulled;
			}
			if (HideCulled) {
				Owner.AsWidget.Visible = !IsCulled;
				HiddenByCuller = IsCulled;
			}

			if (!lastFrameCulled && IsCulled) {
				DeleteAllParticles(Owner);
			}
			lastFrameCulled = IsCulled;
		}

		/// <summary>
		/// Recursion stops at an emitter, so nodes beneath an emitter are not searched.
		/// </summary>
		private static void DeleteAllParticles(Node node)
		{
			var emitter = node as ParticleEmitter;
			if (emitter != null) {
				emitter.DeleteAllParticles();
				return;
			}
			foreach (var n in node.Nodes) {
				DeleteAllParticles(n);
			}
		}
	}

	public class ViewCullerPresenter : IPresenter
	{
		private class RenderObject : Lime.RenderObject
		{
			public ShaderId Shader;
			public Blending Blending;
			public Rectangle Bounds;
			public Color4 Color;

			/// <summary>
			/// Bounds are already global, so Transform1 is reset. Transform2 is left in place.
			/// </summary>
			protected void PrepareRenderState()
			{
				Renderer.Transform1 = Matrix32.Identity;
				Renderer.Blending = Blending;
				Renderer.Shader = Shader;
			}

			public override void Render()
			{
				PrepareRenderState();
				// Avoid over small values
				float threshold = 1.0f;
				float overlineScale = 1.0f;
				Vector2 thickness = new Vector2(Renderer.Transform2.UX, Renderer.Transform2.VY) * overlineScale;
				float minAxisThickness = NumericExtensions.Min(thickness.X, thickness.Y);
				// For example, a scale of 0.5 doubles the outline width and drops alpha from 255
				// to 127.
				if (minAxisThickness < threshold) {
					overlineScale *= 1.0f / minAxisThickness;
					// Adjust for scaled thickness
					Color.A = (byte)(Color.A / 255f * minAxisThickness * 255f);
				}
				Renderer.DrawRectOutline(Bounds.A, Bounds.B, Color, overlineScale);
			}
		}

		/// <summary>
		/// Assumes the node is a Widget that carries a ViewCullerComponent. The outline is red when
		/// hiding, green when freezing (yellow when both), and blue when neither option is on.
		/// </summary>
		public Lime.RenderObject GetRenderObject(Node node)
		{
			var widget = (Widget)node;
			var component = node.Components.Get<ViewCullerComponent>();
			var renderObject = RenderObjectPool<RenderObject>.Acquire();
			renderObject.Shader = widget.Shader;
			renderObject.Blending = widget.Blending;
			renderObject.Bounds = component.GlobalBounds;
			renderObject.Color = new Color4(0, 0, 0, 255);
			if (component.HideCulled) renderObject.Color.R = 255;
			if (component.FreezeCulled) renderObject.Color.G = 255;
			if (!component.HideCulled && !component.FreezeCulled) renderObject.Color.B = 255;
			return renderObject;
		}

		public bool PartialHitTest(Node node, ref HitTestArgs args)
		{
			return false;
		}
	}
}
