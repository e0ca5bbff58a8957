/*
 * A narrative step that zooms and flies the map to a fixed position at a given scale, both stored
 * as serialized members; playing and skipping make the same call, passing false and true
 * respectively.
 */
#pragma warning disable CS0618
using System.Collections.Generic;
using Lime;
using Match.Narrative;

namespace Match.BuildYourIsland.IslandMap
{
	[Register("Zoom and fly to position", "")]
	public class ZoomAndFlyToPositionTask : NarrativeTask<IIslandNarrativeTasks>, IRequiredTask<IIslandNarrativeTasks>, IRequiredTaskBase
	{
		[Yuzu.YuzuMember]
		public Vector2 Position { get; set; }

		[Yuzu.YuzuMember]
		public float Scale { get; set; }

		public IEnumerator<object> ProcessOnSkip(IIslandNarrativeTasks context)
		{
			yield return context.NarrativeZoomAndFlyTo(Position, Scale, true);
		}

		protected override IEnumerator<object> Process(IIslandNarrativeTasks map)
		{
			yield return map.NarrativeZoomAndFlyTo(Position, Scale, false);
		}
	}
}
