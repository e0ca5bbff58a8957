/*
 * A map flow event that always runs and whose task yields each frame until the map's resDropping
 * flag becomes false.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map
	{
		/// <summary>Waits until every dropped resource has landed.</summary>
		public class WaitResourceDropping : MapFlowEvent<Map>
		{
			public override bool ShouldShow(Map map) => true;

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				yield return Task.WaitWhile(() => map.resDropping);
			}
		}
	}
}
