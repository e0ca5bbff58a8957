/*
 * A narrative step that zooms and flies the map to the area named by the serialized AreaId;
 * playing passes false and skipping passes true as the last argument, and otherwise the calls
 * match.
 */
#pragma warning disable CS0618
using System.Collections.Generic;
using Match.Narrative;

namespace Match.BuildYourIsland.IslandMap
{
	[Register("Zoom and fly to area", "")]
	public class ZoomAndFlyToAreaTask : NarrativeTask<IIslandNarrativeTasks>, IRequiredTask<IIslandNarrativeTasks>, IRequiredTaskBase
	{
		[Yuzu.YuzuMember]
		public string AreaId { get; set; }

		public IEnumerator<object> ProcessOnSkip(IIslandNarrativeTasks context)
		{
			yield return context.NarrativeZoomAndFlyTo(AreaId, true);
		}

		protected override IEnumerator<object> Process(IIslandNarrativeTasks map)
		{
			yield return map.NarrativeZoomAndFlyTo(AreaId, false);
		}
	}
}
