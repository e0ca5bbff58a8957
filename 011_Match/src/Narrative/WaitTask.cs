/*
 * Pauses a scenario by yielding its serialized Time value to the scheduler that runs the task.
 */
using Yuzu;

namespace Match.Narrative
{
	[Register("Globals/Wait")]
	public class WaitTask : NarrativeTask
	{
		[YuzuMember]
		public float Time { get; set; }

		protected override System.Collections.Generic.IEnumerator<object> Process(object context)
		{
			yield return Time;
		}
	}
}
