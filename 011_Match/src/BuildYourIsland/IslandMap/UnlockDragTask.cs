/*
 * A narrative step that unlocks map dragging; Process delegates to ProcessOnSkip, so the unlock
 * happens the same way whether the step plays or is skipped.
 */
using System.Collections.Generic;
using Match.Narrative;

namespace Match.BuildYourIsland.IslandMap
{
	[Register("Unlock drag", "")]
	public class UnlockDragTask : NarrativeTask<IIslandNarrativeTasks>, IRequiredTask<IIslandNarrativeTasks>, IRequiredTaskBase
	{
		public IEnumerator<object> ProcessOnSkip(IIslandNarrativeTasks map)
		{
			map.NarrativeUnlockDraggingUnsafe();
			yield break;
		}

		protected override IEnumerator<object> Process(IIslandNarrativeTasks map)
		{
			yield return ProcessOnSkip(map);
		}
	}
}
