/*
 * Helpers for tasks that must still run their skip logic when a scenario is skipped.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Match.Narrative
{
	public static class RequiredTaskExtensions
	{
		public static bool NeedProcess(this IRequiredTaskBase task)
		{
			// The cast throws if the object implementing IRequiredTaskBase is not a NarrativeTask.
			var t = (NarrativeTask)task;
			// Only pending or canceled tasks count; running and finished ones are passed over.
			return t.State == NarrativeTask.TaskState.Pending || t.State == NarrativeTask.TaskState.Canceled;
		}

		public static IEnumerator<object> ProcessOnSkipHelper<T>(this IRequiredTaskBase task, T context) where T : class
		{
			if (task is IRequiredTask) {
				yield return ((IRequiredTask)task).ProcessOnSkip(context);
			} else {
				// For types that implement only IRequiredTaskBase, finds a public instance method
				// named ProcessOnSkip by reflection and yields whatever it returns.
				yield return task
					.GetType()
					.GetMethod("ProcessOnSkip", BindingFlags.Instance | BindingFlags.Public)
					.Invoke(task, new object[] { (T)context });
			}
		}
	}
}
