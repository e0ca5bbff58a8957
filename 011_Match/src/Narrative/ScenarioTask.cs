/*
 * Runs another scenario file, chosen by Scenario.Name, as a nested task. Load must complete before
 * Process, because Process runs the slot that Load fills.
 */
using System;
using System.Collections.Generic;
using Yuzu;

namespace Match.Narrative
{
	[Register("Primitives/Scenario task")]
	public class ScenarioTask : WrappedNarrativeTask
	{
		/// <summary>
		/// Before Load the slot is null, so the task reports no children.
		/// </summary>
		public override IEnumerable<NarrativeTask> ContainedTasks =>
			task[0] != null ? task : Array.Empty<NarrativeTask>();

		[YuzuMember]
		public ScenarioSelector Scenario { get; set; } = new ScenarioSelector();

		private NarrativeTask[] task = new NarrativeTask[1];

		protected override IEnumerator<object> Process(object context)
		{
			yield return task[0].Run(context);
		}

		public IEnumerator<object> Load()
		{
			yield return ScenarioManager.GetScenarioLoader(Scenario.Name, out var result).LoadAsync();
			// The asset is available only after LoadAsync has finished, which is why this follows
			// the yield.
			task[0] = result.Asset;
		}

		public class ScenarioSelector
		{
			[YuzuMember]
			public string Name { get; set; }
		}
	}
}
