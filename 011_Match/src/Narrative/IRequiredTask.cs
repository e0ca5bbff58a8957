/*
 * Defines skip handling for required tasks, untyped or with a class-constrained context, and a
 * wrapper that exposes its contained narrative tasks.
 */
using System.Collections.Generic;

namespace Match.Narrative
{
	public interface IRequiredTask : IRequiredTaskBase
	{
		IEnumerator<object> ProcessOnSkip(object context);
	}

	public interface IRequiredTask<T> : IRequiredTaskBase
		where T: class
	{
		IEnumerator<object> ProcessOnSkip(T context);
	}

	public interface IWrappedNarrativeTask
	{
		IEnumerable<NarrativeTask> ContainedTasks { get; }
	}
}
