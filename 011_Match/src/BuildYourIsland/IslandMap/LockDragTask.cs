/*
 * A narrative step that locks map dragging; Process just runs ProcessOnSkip, so playing and
 * skipping have the same effect and neither waits on anything.
 */
#pragma warning disable CS0618
using System.Collections.Generic;
using Match.Narrative;

namespace Match.BuildYourIsland.IslandMap
{
	[Register("Lock drag", "")]
	public class LockDragTask : NarrativeTask<IIslandNarrativeTasks>, IRequiredTask<IIslandNarrativeTasks>, IRequiredTaskBase
	{
		public IEnumerator<object> ProcessOnSkip(IIslandNarrativeTasks map)
		{
			map.NarrativeLockDraggingUnsafe();
			yield break;
		}

		protected override IEnumerator<object> Process(IIslandNarrativeTasks map)
		{
			yield return ProcessOnSkip(map);
		}
	}
}
