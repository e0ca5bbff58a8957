/*
 * A top-level compound task with a name. Load walks its tree and loads every nested ScenarioTask
 * before going into the content that load brought in.
 */
using System.Linq;
using System.Collections.Generic;

namespace Match.Narrative
{
	/// <summary>
	/// Scenario that the narrative subsystem uses internally.
	/// </summary>
	public class Scenario : CompoundNarrativeTask
	{
		public string Name { get; set; }

		public Scenario() { }

		public Scenario(string name)
		{
			Name = name;
		}

		public Scenario(string name, CompoundNarrativeTask task)
		{
			Name = name;
			// Takes a separate list holding the same task objects, so later adding or removing
			// tasks in either list does not affect the other.
			Tasks = task.Tasks.ToList();
		}

		public IEnumerator<object> Load()
		{
			yield return LoadInternal(this);
		}

		private static IEnumerator<object> LoadInternal(NarrativeTask task)
		{
			// IterateTasks yields this task and every descendant inside wrapped tasks; each
			// ScenarioTask is loaded before its newly loaded child is searched recursively.
			foreach (var scenarioTask in task.IterateTasks().OfType<ScenarioTask>()) {
				yield return scenarioTask.Load();
				foreach (var child in scenarioTask.ContainedTasks) {
					yield return LoadInternal(child);
				}
			}
		}
	}
}
