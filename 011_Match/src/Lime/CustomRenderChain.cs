/*
 * Once attached to a Frame, this component replaces the frame's render-chain builder with itself,
 * and it restores the previous builder when detached. For frames that clip their children by
 * scissor or stencil test, it gathers the descendants into a private RenderChain. Each non-empty
 * layer of that chain is wrapped in a cached FrameLayerPresenter, which is added to the outer
 * chain at the same layer index, so children on any layer still get the frame's clipping.
 * FrameLayerPresenter builds a pooled render object that draws its items inside a scissor
 * rectangle or a stencil mask taken from the clip widget.
 */
using System.Collections.Generic;
using System.Linq;

namespace Lime
{
	[AllowedComponentOwnerTypes(typeof(Frame))]
	public class LayerSupportedRenderChainBuilderComponent : NodeComponent, IRenderChainBuilder
	{
		/// <summary>
		/// This holds the owner's builder from before attachment. It is restored on detach and used
		/// as the delegate when the frame renders to a target.
		/// </summary>
		IRenderChainBuilder savedBuilder;

		public new Frame Owner => (Frame)base.Owner;

		protected override void OnOwnerChanged(Node oldOwner)
		{
			base.OnOwnerChanged(oldOwner);
			// The old owner is restored before the new owner's builder is captured, so
			// savedBuilder always belongs to the current owner.
			if (oldOwner != null)
			{
				oldOwner.RenderChainBuilder = savedBuilder;
				savedBuilder = null;
			}
			if (Owner != null)
			{
				savedBuilder = Owner.RenderChainBuilder;
				Owner.RenderChainBuilder = this;
			}
		}

		public void AddToRenderChain(RenderChain chain)
		{
			// A frame with a render target is handed entirely to the saved builder; if there is
			// none, nothing is added.
			if (Owner.RenderTarget != RenderTarget.None)
			{
				savedBuilder?.AddToRenderChain(chain);
			}
			else if (
				Owner.GloballyVisible &&
				Owner.ClipChildren != ClipMethod.NoRender &&
				Owner.ClipRegionTest(chain.ClipRegion))
			{
				if (Owner.ClipChildren == ClipMethod.ScissorTest ||
					Owner.ClipChildren == ClipMethod.StencilTest)
				{
					// The frame's own presenters go into the outer chain, on the frame's layer,
					// ahead of its children's layer items.
					AddSelfToRenderChain(chain, Owner.Layer);
					var globalSubTreeBound = Owner.CalcAABBInSpaceOf(Match.The.World);
					// A frame layer of 0 means the children inherit the outer chain's current
					// layer.
					renderChain.CurrentLayer = Owner.Layer == 0 ? chain.CurrentLayer : Owner.Layer;
					// The children's clip region is narrowed to the incoming region intersected
					// with the frame's world-space bounds.
					renderChain.ClipRegion = Rectangle.Intersect(chain.ClipRegion, globalSubTreeBound);
					foreach (var node in Owner.Nodes)
						node.RenderChainBuilder?.AddToRenderChain(renderChain);
					// Every cached presenter is emptied, including those whose layer is empty this
					// time, so stale items from an earlier build are not drawn.
					foreach (var p in presenterCache)
						if (p != null)
							p.Items.Clear();
					for (var i = 0; i < renderChain.Layers.Length; i++)
					{
						var layer = renderChain.Layers[i];
						if (layer != null && layer.Count > 0)
						{
							var presenter = presenterCache[i];
							if (presenter == null)
								presenter = presenterCache[i] = new FrameLayerPresenter();
							// Items are copied last to first, so presenter.Items holds the reverse
							// of the layer's order.
							for (var j = layer.Count - 1; j >= 0; j--)
							{
								var item = layer[j];
								presenter.Items.Add(item);
							}
							var chainLayer = chain.Layers[i];
							if (chainLayer == null)
								chainLayer = chain.Layers[i] = [];
							// A single outer-chain item per non-empty layer, with the frame as its
							// node, draws all of that layer's children through the clipping
							// presenter.
							chainLayer.Add(new RenderChain.Item
							{
								Node = Owner,
								Presenter = presenter
							});
						}
					}
					// The inner chain is cleared so the next call starts empty; the presenters
					// keep their copied items.
					renderChain.Clear();
				}
				else
				{
					Owner.AddSelfAndChildrenToRenderChain(chain, Owner.Layer);
				}
			}
		}

		/// <summary>
		/// For layer 0, presenters go onto the chain's current layer. For any other layer,
		/// CurrentLayer is switched temporarily and then put back.
		/// </summary>
		void AddSelfToRenderChain(RenderChain chain, int layer)
		{
			if (layer == 0)
			{
				if (Owner.PostPresenter != null)
				{
					AddPresenters(chain, Owner.PostPresenter);
				}
				if (Owner.Presenter != null)
				{
					AddPresenters(chain, Owner.Presenter);
				}
			}
			else
			{
				var prevLayer = chain.CurrentLayer;
				chain.CurrentLayer = layer;
				AddSelfToRenderChain(chain, 0);
				chain.CurrentLayer = prevLayer;
			}
		}

		void AddPresenters(RenderChain chain, IPresenter presenter)
		{
			if (presenter == DefaultPresenter.Instance) {
				return;
			}
			// Compound presenters are expanded recursively, and each member is added separately
			// with the owner frame.
			if (presenter is CompoundPresenter c && c is List<IPresenter> c2) {
				foreach (var p in c2)
				{
					AddPresenters(chain, p);
				}
			} else {
				chain.Add(Owner, presenter);
			}
		}

		RenderChain renderChain = new RenderChain();
		/// <summary>
		/// There is one presenter slot per layer index, reused across builds and indexed by the
		/// same i as the layers.
		/// </summary>
		FrameLayerPresenter[] presenterCache = new FrameLayerPresenter[100];

	}

	public class FrameLayerPresenter : IPresenter
	{
		class RenderObject : WidgetRenderObject
		{
			public RenderObjectList Objects = new RenderObjectList();

			public Vector2 FrameSize;
			public bool ScissorTest;
			public Matrix32 ClipByLocalToWorld;
			public Vector2 ClipBySize;
			public bool StencilTest;
			public Rectangle StencilRect;

			/// <summary>
			/// Returning the object to the pool drops its child render objects.
			/// </summary>
			protected override void OnRelease()
			{
				Objects.Clear();
			}
			public override void Render()
			{
				if (ScissorTest)
				{
					RenderWithScissorTest();
				}
				else if (StencilTest)
				{
					RenderWithStencilTest();
				}
			}
			/// <summary>
			/// The four corners of the clip rectangle are projected, divided by W into normalized
			/// coordinates from -1 to 1, and boxed. The box is then mapped to pixels as origin +
			/// (ndc + 1) * size / 2. For example, with a viewport at origin 0 and width 800, an ndc
			/// range of -1..1 becomes 0..800. If any W is near zero, the default rectangle is
			/// returned instead.
			/// </summary>
			WindowRect CalculateScissorRectangle(Vector2 size, WindowRect viewport, Matrix44 wvp)
			{
				var v0 = wvp.TransformVector(new Vector4(0, 0, 0, 1));
				var v1 = wvp.TransformVector(new Vector4(size.X, 0, 0, 1));
				var v2 = wvp.TransformVector(new Vector4(size.X, size.Y, 0, 1));
				var v3 = wvp.TransformVector(new Vector4(0, size.Y, 0, 1));
				if (Mathf.Abs(v0.W) < 1e-6f || Mathf.Abs(v1.W) < 1e-6f || Mathf.Abs(v2.W) < 1e-6f || Mathf.Abs(v3.W) < 1e-6f)
				{
					return default;
				}
				var v0n = (Vector2)(v0 / v0.W);
				var v1n = (Vector2)(v1 / v1.W);
				var v2n = (Vector2)(v2 / v2.W);
				var v3n = (Vector2)(v3 / v3.W);
				var min = v0n;
				min = Vector2.Min(min, v1n);
				min = Vector2.Min(min, v2n);
				min = Vector2.Min(min, v3n);
				var max = v0n;
				max = Vector2.Max(max, v1n);
				max = Vector2.Max(max, v2n);
				max = Vector2.Max(max, v3n);
				min = (Vector2)viewport.Origin + (min + Vector2.One) * (Vector2)viewport.Size * Vector2.Half;
				max = (Vector2)viewport.Origin + (max + Vector2.One) * (Vector2)viewport.Size * Vector2.Half;
				return new WindowRect
				{
					X = min.X.Round(),
					Y = min.Y.Round(),
					Width = (max - min).X.Round(),
					Height = (max - min).Y.Round(),
				};
			}
			void RenderWithScissorTest()
			{
				var wvp = (Matrix44)(ClipByLocalToWorld * Renderer.Transform2) * Renderer.FixupWVP(Renderer.Projection);
				var sr = CalculateScissorRectangle(ClipBySize, Renderer.Viewport.Bounds, wvp);
				// PopState runs in finally, so the scissor state is restored even if rendering
				// throws.
				Renderer.PushState(RenderState.ScissorState);
				try
				{
					Renderer.SetScissorState(new ScissorState(sr), true);
					Objects.Render();
				}
				finally
				{
					Renderer.PopState();
				}
			}
			void RenderWithStencilTest()
			{
				Renderer.PushState(RenderState.StencilState);
				try
				{
					// The first pass writes 1 into the freshly cleared stencil buffer over the
					// clip rectangle, with color writes off. The second pass draws the objects
					// only where the stencil equals 1.
					var stencilState = StencilState.Default;
					stencilState.Enable = true;
					stencilState.Comparison = CompareFunc.Always;
					stencilState.ReferenceValue = 1;
					stencilState.Pass = StencilOp.Replace;
					Renderer.StencilState = stencilState;
					Renderer.Clear(ClearOptions.StencilBuffer);
					Renderer.ColorWriteEnabled = ColorWriteMask.None;
					Renderer.Transform1 = ClipByLocalToWorld;
					Renderer.DrawRect(StencilRect.A, StencilRect.Size, Color4.White);
					Renderer.ColorWriteEnabled = ColorWriteMask.All;
					stencilState.Comparison = CompareFunc.Equal;
					Renderer.StencilState = stencilState;
					Objects.Render();
				}
				finally
				{
					Renderer.PopState();
				}
			}
		}

		public List<RenderChain.Item> Items = new List<RenderChain.Item>();

		/// <summary>
		/// Collects the render objects of all items. If none of them produces anything, the pooled
		/// object is released and null is returned.
		/// </summary>
		public Lime.RenderObject GetRenderObject(Node node)
		{
			var frame = (Frame)node;
			var ro = RenderObjectPool<RenderObject>.Acquire();
			foreach (var item in Items)
			{
				var itemRo = item.Presenter.GetRenderObject(item.Node);
				if (itemRo != null)
				{
					ro.Objects.Add(itemRo);
				}
			}
			if (!ro.Objects.Any())
			{
				ro.Release();
				return null;
			}
			ro.CaptureRenderState(frame);
			ro.FrameSize = frame.Size;
			// The flags are reset because a pooled object may still hold values from its previous
			// use.
			ro.ScissorTest = ro.StencilTest = false;
			// When the frame has no ClipByWidget, it clips by its own bounds.
			var clipNode = frame.ClipByWidget ?? frame;
			ro.ClipByLocalToWorld = clipNode.LocalToWorldTransform;
			ro.ClipBySize = clipNode.Size;
			if (frame.ClipChildren == ClipMethod.ScissorTest)
			{
				ro.ScissorTest = true;
			}
			else if (frame.ClipChildren == ClipMethod.StencilTest)
			{
				ro.StencilTest = true;
				// The rectangle is in the clip node's local space and is drawn with
				// ClipByLocalToWorld as the transform.
				ro.StencilRect = new Rectangle(clipNode.ContentPosition, clipNode.ContentPosition + clipNode.ContentSize);
			}
			return ro;
		}

		public bool PartialHitTest(Node node, ref HitTestArgs args)
		{
			// Items are walked from the end, and the first item that reports a hit stops the
			// search.
			for (var i = Items.Count - 1; i >= 0; i--)
			{
				var item = Items[i];
				if (item.Presenter.PartialHitTest(item.Node, ref args))
				{
					return true;
				}
			}
			return false;
		}
	}

}
