/*
 * Map flow step that always shows and, when played, calls the map's after-gold-reward handler at
 * once, yielding nothing.
 */
using System.Collections.Generic;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map
	{
		/// <summary>Runs the map's after-gold-reward actions.</summary>
		public class OnAfterGoldRewardEvent : MapFlowEvent<Map>
		{
			public override bool ShouldShow(Map map) => true;

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				map.OnAfterGoldReward();
				yield break;
			}
		}
	}
}
