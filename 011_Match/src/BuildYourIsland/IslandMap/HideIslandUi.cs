/*
 * A narrative step that hides the island UI through the narrative context; playing the step and
 * skipping it make the same call, differing only in the flag: false and true.
 */
#pragma warning disable CS0618
using System.Collections.Generic;
using Match.Narrative;

namespace Match.BuildYourIsland.IslandMap
{
	[Register("Hide island ui", "")]
	public class HideIslandUi : NarrativeTask<IIslandNarrativeTasks>, IRequiredTask<IIslandNarrativeTasks>, IRequiredTaskBase
	{
		public IEnumerator<object> ProcessOnSkip(IIslandNarrativeTasks context)
		{
			yield return context.NarrativeHideIslandUi(true);
		}

		protected override IEnumerator<object> Process(IIslandNarrativeTasks map)
		{
			yield return map.NarrativeHideIslandUi(false);
		}
	}
}
