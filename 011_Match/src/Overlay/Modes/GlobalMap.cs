/*
 * When the top dialog is the global map, shows camera yaw and pitch to five decimals and the map
 * scale to three.
 */
namespace Match.Overlay.Modes
{
	public class GlobalMap : OverlayMode
	{
		public GlobalMap() : base("GlobalMap")
		{
		}

		public override void Update(float delta)
		{
			var map = Dialog.GetTopDialog() as global::Match.GlobalMap;
			if (map != null) {
				AddInfoString($"Yaw: {map.Camera.Yaw:0.00000} Pitch: {map.Camera.Pitch:0.00000}");
				AddInfoString($"Scale: {map.Scale:0.000}");
			}
		}
	}
}
