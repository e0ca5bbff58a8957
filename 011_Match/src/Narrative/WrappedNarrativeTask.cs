/*
 * Base and containers for tasks that hold other tasks. On a skip, the base runs skip logic only
 * for contained required tasks that are pending or were canceled. The compound task runs its
 * children one after another with the same context, while the parallel task starts each child as
 * its own Lime Task and yields them to RunParallel, for both normal runs and skips.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Yuzu;

namespace Match.Narrative
{
	public abstract class WrappedNarrativeTask : NarrativeTask, IWrappedNarrativeTask, IRequiredTask
	{
		public abstract IEnumerable<NarrativeTask> ContainedTasks { get; }

		public virtual IEnumerator<object> ProcessOnSkip(object context)
		{
			// The filter is lazy, so each task's state is checked just before it would be
			// processed.
			var requiredTasks = ContainedTasks.OfType<IRequiredTaskBase>().Where(t => t.NeedProcess());

			foreach (var task in requiredTasks) {
				yield return task.ProcessOnSkipHelper(context);
			}
		}
	}

	[Register("Primitives/Compound task")]
	public class CompoundNarrativeTask : WrappedNarrativeTask
	{
		public override IEnumerable<NarrativeTask> ContainedTasks => Tasks;

		[YuzuMember]
		public List<NarrativeTask> Tasks { get; set; } = new();

		public CompoundNarrativeTask() { }

		public CompoundNarrativeTask(params NarrativeTask[] tasks)
		{
			foreach (var task in tasks) {
				Tasks.Add(task);
			}
		}

		protected override IEnumerator<object> Process(object context)
		{
			foreach (var task in Tasks) {
				// Each child finishes before the next one starts, because its Run is yielded in
				// turn.
				yield return task.Run(context);
			}
		}
	}

	[Register("Primitives/Parallel task")]
	public class ParallelNarrativeTask : WrappedNarrativeTask
	{
		public override IEnumerable<NarrativeTask> ContainedTasks => Tasks;

		[YuzuMember]
		public List<NarrativeTask> Tasks { get; set; } = new();

		protected override IEnumerator<object> Process(object context)
		{
			// Every child gets its own Lime Task that shares the same context object.
			var parallelTasks = Tasks.Select(t => new global::Lime.Task(t.Run(context))).ToArray();
			yield return parallelTasks.RunParallel();
		}

		public override IEnumerator<object> ProcessOnSkip(object context)
		{
			// Uses the same filter as the base class, but starts the skip handlers together
			// instead of one after another.
			var requiredTasks = Tasks.OfType<IRequiredTaskBase>().Where(t => t.NeedProcess());
			var parallelTasks = requiredTasks
				.Select(t => new global::Lime.Task(t.ProcessOnSkipHelper(context)))
				.ToArray();
			yield return parallelTasks.RunParallel();
		}
	}
}
