/*
 * Debug overlay mode that writes info lines each update. With the map as top dialog it shows that
 * city's exclusive backpack, or a note if there is none; otherwise it lists the ids of cities
 * whose backpacks are active.
 */
using System.Collections.Generic;
using Lime;
using Match.ScreensAndDialogs.Map;
using Match.Overlay.Modes;

namespace Match
{
	public class ExclusiveBackpackOverlay : OverlayMode
	{
		public ExclusiveBackpackOverlay() : base("ExclusiveBackpack")
		{
		}

		public override void Update(float delta)
		{
			var map = Dialog.GetTopDialog() as Map;
			if (map != null) {
				var exclusiveBackpack = The.EventManager.CityExclusiveBackpacks.GetValueOrDefault(map.City);
				if (exclusiveBackpack == null) {
					AddInfoString("No exclusive backpack for this city");
					return;
				}
				exclusiveBackpack.WriteDebugOverlay(AddInfoString);
			} else {
				AddInfoString("Active backpacks:");
				foreach (var item in The.EventManager.CityExclusiveBackpacks) {
					var backpack = item.Value;
					if (backpack.IsActive()) {
						AddInfoString($"{backpack.City.Id()}");
					}
				}
			}
		}
	}
}
