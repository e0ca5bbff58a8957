/*
 * Releases the most recently pushed input lock by popping it from InputLockTask's shared stack and
 * disposing it.
 */
using System.Collections.Generic;

namespace Match.Narrative
{
	[Register("Globals/Unlock input")]
	public class InputUnlockTask : NarrativeTask, IRequiredTask
	{
		public IEnumerator<object> ProcessOnSkip(object context)
		{
			// Stack.Pop throws InvalidOperationException when no lock has been pushed.
			InputLockTask.LockingFramesStack.Pop().Dispose();
			yield break;
		}

		protected override IEnumerator<object> Process(object context)
		{
			yield return ProcessOnSkip(context);
		}
	}
}
