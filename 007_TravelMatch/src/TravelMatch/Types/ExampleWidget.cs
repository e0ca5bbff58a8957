/*
 * A root-capable widget that draws a fixed 100×100 red rectangle at its local origin through a
 * pooled render object. On construction it sets its serialised Test string to a random number in
 * invariant-culture format.
 */
using System.Globalization;
using Lime;
using Yuzu;

namespace TravelMatch.Types
{
	[TangerineRegisterNode(CanBeRoot = true)]
	public class ExampleWidget : Widget
	{
		[YuzuMember]
		public string Test { get; set; }

		public ExampleWidget()
		{
			Presenter = DefaultPresenter.Instance;
			Test = Mathf.RandomFloat().ToString(CultureInfo.InvariantCulture);
		}

		protected override Lime.RenderObject GetRenderObject()
		{
			var ro = RenderObjectPool<RenderObject>.Acquire();
			// The widget's render state is captured here because Render runs later, on the pooled
			// object.
			ro.CaptureRenderState(this);
			return ro;
		}

		private class RenderObject : WidgetRenderObject
		{
			public override void Render()
			{
				PrepareRenderState();
				Renderer.DrawRect(0, 0, 100, 100, Color4.Red);
			}
		}
	}
}
