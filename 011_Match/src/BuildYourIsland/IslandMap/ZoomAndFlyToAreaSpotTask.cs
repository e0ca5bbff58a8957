/*
 * A narrative step that zooms and flies the map to a spot inside an area, both named by the
 * serialized AreaId and SpotId; Process and ProcessOnSkip make the same call, differing only in
 * the final flag.
 */
#pragma warning disable CS0618
using System.Collections.Generic;
using Match.Narrative;

namespace Match.BuildYourIsland.IslandMap
{
	[Register("Zoom and fly to spot", "")]
	public class ZoomAndFlyToAreaSpotTask : NarrativeTask<IIslandNarrativeTasks>, IRequiredTask<IIslandNarrativeTasks>, IRequiredTaskBase
	{
		[Yuzu.YuzuMember]
		public string AreaId { get; set; }

		[Yuzu.YuzuMember]
		public string SpotId { get; set; }

		public IEnumerator<object> ProcessOnSkip(IIslandNarrativeTasks context)
		{
			yield return context.NarrativeZoomAndFlyTo(AreaId, SpotId, true);
		}

		protected override IEnumerator<object> Process(IIslandNarrativeTasks map)
		{
			yield return map.NarrativeZoomAndFlyTo(AreaId, SpotId, false);
		}
	}
}
