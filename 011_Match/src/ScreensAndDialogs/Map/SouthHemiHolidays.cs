/*
 * Subscribes to AfterLoad in the constructor, which then caps the camera's forced maximum scale at
 * 2.
 */
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class SouthHemiHolidays : EventCityMap
	{
		public SouthHemiHolidays()
		{
			this.AfterLoad += OnAfterLoad;
		}

		private void OnAfterLoad()
		{
			this.Camera.ForcedMaxScale = 2;
		}
	}
}
