/*
 * Shows the id of the node under the mouse, or "null" when there is no node or it has no id.
 */
using Lime;

namespace Match.Overlay.Modes
{
	class NodeUnderMouse : OverlayMode
	{
		public NodeUnderMouse() : base("NodeUnderMouse")
		{
		}
		
		public override void Update(float delta)
		{
			AddInfoString(WidgetContext.Current.NodeUnderMouse?.Id ?? "null");
		}
	}
}
