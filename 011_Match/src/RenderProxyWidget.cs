using Lime;

namespace Match
{
	// Blur will grab the current frame into an GLTTexture2DHandle handle.
	// If we copy the image to where needed by RenderChain node hierarchy, the handle
	// may turn out to be something completely different. To prevent this, we insert a
	// RenderProxyWidget into the RenderChain that renders the origin node.
	class RenderProxyWidget : Widget
	{
		Frame origin;
		Node root;
		bool hackApplied;

		public RenderProxyWidget (Frame origin, Node root)
		{
			this.root = root;
			this.origin = origin;
		}

		public override void Update (float delta)
		{
			base.Update (delta);

			if (!hackApplied) {
				// Set once on the first update so the origin stops rendering in its own place.
				// From then on it is drawn only through this proxy.
				origin.ClipChildren = ClipMethod.NoRender;
				hackApplied = true;
			}
		}

		public override void AddToRenderChain (RenderChain chain)
		{
			// Until the first Update sets hackApplied, nothing is drawn here.
			if (origin.IsDescendantOf (root)) {
				if (hackApplied) {
					// Temporally restore the origin state
					origin.ClipChildren = ClipMethod.None;
					origin.AddToRenderChain (chain);
					origin.ClipChildren = ClipMethod.NoRender;
				}
			} else {
				// The Origin is not in the parents chain, unlink.
				Unlink ();
			}
		}
	}
}
