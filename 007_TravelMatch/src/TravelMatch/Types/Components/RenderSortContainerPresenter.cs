/*
 * Presenter installed by RenderSortContainerComponent. It gathers a node's render chain into one
 * pooled render object and hit-tests children through a private RenderChain, which is cleared
 * after each use so no call sees leftover items.
 */
using Lime;

namespace TravelMatch.Types.Components
{
	public class RenderSortContainerPresenter : IPresenter
	{
		private readonly RenderChain renderChain = new RenderChain();

		public RenderObject GetRenderObject(Node node)
		{
			var sortElement = node.Components.Get<RenderSortContainerComponent>();
			if (sortElement == null) {
				// Only nodes carrying a RenderSortContainerComponent can be rendered; any other
				// node throws.
				throw new System.InvalidOperationException();
			}
			var renderObj = RenderObjectPool<RenderSortContainerRenderObject>.Acquire();

			try {
				renderChain.ClipRegion = new Rectangle(Vector2.Zero, WidgetContext.Current.Root.Size);
				sortElement.GetOwnerRenderObjects(renderChain, renderObj.Objects);
			}
			finally {
				renderChain.Clear();
			}
			return renderObj;
		}
		
		public bool PartialHitTest(Node node, ref HitTestArgs args)
		{
			var w = node.AsWidget;
			if (!w.BoundingRectHitTest(args.Point)) {
				return false;
			}
			// The chain's layer is switched to the widget's layer and restored in finally. When no
			// child is hit, the default presenter tests the widget itself.
			var oldLayer = renderChain.CurrentLayer;
			try {
				renderChain.CurrentLayer = w.Layer;
				for (Node child = w.FirstChild; child != null; child = child.NextSibling) {
					child.RenderChainBuilder?.AddToRenderChain(renderChain);
				}
				if (renderChain.HitTest(ref args)) {
					return true;
				}
				return DefaultPresenter.Instance.PartialHitTest(w, ref args); ;
			}
			finally {
				renderChain.Clear();
				renderChain.CurrentLayer = oldLayer;
			}
		}

		public IPresenter Clone()
		{
			return new RenderSortContainerPresenter();
		}

		private class RenderSortContainerRenderObject : RenderObject
		{
			public readonly RenderObjectList Objects = new RenderObjectList();

			protected override void OnRelease() => Objects.Clear();
			public override void Render() => Objects.Render();
		}
	}
}
