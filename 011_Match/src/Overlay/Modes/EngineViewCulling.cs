/*
 * While active, outlines the global bounding rectangle of every widget in red through one shared
 * presenter. Activation attaches it across the whole world tree and subscribes to hierarchy
 * changes, so linked subtrees gain it and unlinked ones lose it. Deactivation detaches it and
 * unsubscribes. Update adds a line only when engine view culling is off.
 */
using System;
using Lime;

namespace Match.Overlay.Modes
{
	public class EngineViewCulling : OverlayMode
	{
		static readonly BoundingBoxPresenter presenter = new BoundingBoxPresenter();

		public EngineViewCulling() : base("EngineViewCulling")
		{
		}

		public override void Update(float delta)
		{
			if (!Widget.EnableViewCulling)
			{
				AddInfoString("Engine culling is disabled");
			}
		}

		public override void OnActivate()
		{
			ApplyPresenter(The.World);
			The.World.Manager.HierarchyChanged += OnHierarchyChanged;
		}
		
		public override void OnDeactivate()
		{
			RemovePresenter(The.World);
			The.World.Manager.HierarchyChanged -= OnHierarchyChanged;
		}
		
		void OnHierarchyChanged(HierarchyChangedEventArgs e)
		{
			if (e.Child is Widget widget)
			{
				// Any action other than Link is treated as removal of the subtree.
				if (e.Action == HierarchyAction.Link)
				{
					ApplyPresenter(widget);
				}
				else
				{
					RemovePresenter(widget);
				}
			}
		}

		void ApplyPresenter(Node node)
		{
			if (node is Widget widget)
			{
				widget.CompoundPostPresenter.Add(presenter);
			}

			foreach (var child in node.Nodes)
			{
				ApplyPresenter(child);
			}
		}

		void RemovePresenter(Node node)
		{
			if (node is Widget widget)
			{
				widget.CompoundPostPresenter.Remove(presenter);
			}

			foreach (var child in node.Nodes)
			{
				RemovePresenter(child);
			}
		}
	}

	public class BoundingBoxPresenter : IPresenter
	{
		class RenderObject : Lime.RenderObject
		{
			public ShaderId Shader;
			public Blending Blending;
			public Rectangle Bounds;
			public Color4 Color;

			protected void PrepareRenderState()
			{
				Renderer.Transform1 = Matrix32.Identity;
				Renderer.Blending = Blending;
				Renderer.Shader = Shader;
			}

			public override void Render()
			{
				PrepareRenderState();
				
				var correctionScale = 1f;
				var sizeInPixels = new Vector2(Renderer.Transform2.UX, Renderer.Transform2.VY) * correctionScale;
				var numberOfPixelsInWidget = sizeInPixels.X.Min(sizeInPixels.Y);
				// When the smaller Transform2 scale term is below one, the outline thickness grows
				// by its inverse and alpha fades by the same factor. For example 0.5 doubles the
				// thickness and takes alpha from 255 to 127.
				if (numberOfPixelsInWidget < 1)
				{
					correctionScale *= (1f / numberOfPixelsInWidget);
					Color.A = (byte)(Color.A / 255f * numberOfPixelsInWidget * 255f);
				}
				
				Renderer.DrawRectOutline(Bounds.A, Bounds.B, Color, correctionScale);
			}
		}

		public Lime.RenderObject GetRenderObject(Node node)
		{
			var widget = (Widget)node;
			var ro = RenderObjectPool<RenderObject>.Acquire();
			ro.Shader = widget.Shader;
			ro.Blending = widget.Blending;
			ro.Bounds = widget.CalcGlobalBoundingRect();
			// Color is reset on each acquire because Render lowers alpha on the pooled object.
			ro.Color = new Color4(255, 0, 0, 255);
			return ro;
		}

		/// <summary>
		/// The outline never reports a hit.
		/// </summary>
		public bool PartialHitTest(Node node, ref HitTestArgs args) => false;
	}
}
