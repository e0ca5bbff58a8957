/*
 * A post-presenter that renders a widget into a render texture once, then removes itself. Render
 * queues the render-to-texture and then a callback that sets Complete. A coroutine can run
 * WaitCompletionTask to wait frame by frame until that flag is set.
 */
using System.Collections.Generic;
using Lime;

namespace Match
{
	public class ScreenShotPresenter : CustomPresenter
	{
		private readonly Widget widget;
		private readonly RenderTexture texture;
		private readonly RenderChain renderChain;

		public bool Complete { get; private set; }

		public ScreenShotPresenter(Widget widget, RenderTexture texture, RenderChain renderChain = null)
		{
			this.widget = widget;
			this.texture = texture;
			this.renderChain = renderChain;
		}

		public override void Render(Node node)
		{
			// A new RenderChain is used when none was given.
			RendererWrapper.Current.RenderToTexture(widget, texture, renderChain ?? new RenderChain(), true);
			RendererWrapper.Current.Callback(() => Complete = true);
			// Removing itself stops the capture from repeating on later frames.
			node.AsWidget.CompoundPostPresenter.Remove(this);
		}

		public IEnumerator<object> WaitCompletionTask()
		{
			// Asks for rendering each frame so the queued callback gets a chance to run.
			while (!Complete)
			{
				The.Application.WaitForRenderingOnNextFrame();
				yield return null;
			}
		}
	}
}
