using System.Collections;
using System.Collections.Generic;

namespace Match.Narrative
{
	public abstract class NarrativeTask
	{
		public enum TaskState
		{
			Pending,
			Running,
			Finished,
			Canceled
		}

		protected abstract IEnumerator<object> Process(object context);

		public TaskState State { get; private set; } = TaskState.Pending;

		/// <summary>
		/// Sets Finished only after Process completes; leaving early through disposal or an
		/// exception marks the task Canceled.
		/// </summary>
		public IEnumerator<object> Run(object context)
		{
			State = TaskState.Running;

			try {
				yield return Process(context);
				State = TaskState.Finished;
			} finally {
				if (State != TaskState.Finished) {
					State = TaskState.Canceled;
				}
			}
		}

		/// <summary>
		/// Enumerates all of the nodes (not links), including the <see cref="WrappedNarrativeTask"/>
		/// </summary>

		public IEnumerable<NarrativeTask> IterateTasks()
		{
			yield return this;

			if (this is IWrappedNarrativeTask selfIsContainer) {
				foreach (var child in selfIsContainer.ContainedTasks) {
					foreach (var innerChild in child.IterateTasks()) {
						yield return innerChild;
					}
				}
			}
		}
	}

	/// <summary>
	/// Overload for these tasks that do always or at least almost always expect some specific context.
	/// The advantage over the default version is in a strict typing,
	/// which almost eliminates explicit casting in the inheritors' code.
	/// </summary>
	public abstract class NarrativeTask<T> : NarrativeTask where T : class
	{
		/// <summary>
		/// Sealed so subclasses implement only the typed overload; a context of the wrong type
		/// throws InvalidCastException.
		/// </summary>
		protected sealed override IEnumerator<object> Process(object context)
		{
			yield return Process((T)context);
		}

		protected abstract IEnumerator<object> Process(T context);
	}
}
