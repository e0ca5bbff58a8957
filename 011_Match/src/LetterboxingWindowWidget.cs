/*
 * Window widget that renders into CustomViewport while IsLetterboxing is set, and into the
 * window's usual viewport otherwise.
 */
using Lime;

namespace Match
{
	public class LetterboxingWindowWidget : WindowWidget
	{
		public LetterboxingWindowWidget(IWindow window) : base(window) { }

		public WindowRect CustomViewport { get; set; }

		public bool IsLetterboxing { get; set; }

		protected override void Render(RenderObjectList renderObjects)
		{
			RendererWrapper.Current.Viewport =
				new Viewport(IsLetterboxing ? CustomViewport : GetViewport());
			renderObjects.Render();
		}
	}
}
