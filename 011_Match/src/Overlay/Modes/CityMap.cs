/*
 * When a Map dialog is visible, prints its camera position, speed and scale to two decimals and
 * the map's own lines. It then shows the node under the mouse, with position, size and scale if
 * that node is a widget.
 */
using System.Linq;
using Lime;
using Match.ScreensAndDialogs.Map;

namespace Match.Overlay.Modes
{
	public class CityMap : OverlayMode
	{
		public CityMap() : base("CityMap")
		{
		}

		public override void Update(float delta)
		{
			var map = Dialog.VisibleDialogs.Where(d => d is Map).FirstOrDefault() as Map;
			if (map == null)
				return;

			AddInfoString($"View: pos ({map.Camera.ViewPos.X:0.00},{map.Camera.ViewPos.Y:0.00}); speed {map.Camera.ViewSpeed:0.00}; scale {map.Camera.ViewScale:0.00};");
			map.WriteDebugOverlay(AddInfoString);
			AddInfoString($"Node: {WidgetContext.Current.NodeUnderMouse}");
			if (WidgetContext.Current.NodeUnderMouse is Widget widget) {
				AddInfoString($"-- Position: {widget.Position}");
				AddInfoString($"-- Size: {widget.Size}");
				AddInfoString($"-- Scale: {widget.Scale}");
			}
		}
	}
}
