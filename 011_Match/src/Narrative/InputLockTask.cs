/*
 * Locks input by pushing a new LockingFrame onto a static stack that is shared with
 * InputUnlockTask, which pops and disposes it. Lock and unlock tasks must therefore pair up in
 * nesting order.
 */
using System.Collections.Generic;
using Lime;

namespace Match.Narrative
{
	[Register("Globals/Lock input")]
	public class InputLockTask : NarrativeTask, IRequiredTask
	{
		internal static Stack<LockingFrame> LockingFramesStack = new Stack<LockingFrame>();

		public IEnumerator<object> ProcessOnSkip(object context)
		{
			LockingFramesStack.Push(new LockingFrame(The.World, "ProcessOnSkip", 25));
			yield break;
		}

		protected override IEnumerator<object> Process(object context)
		{
			// A normal run and a skip do the same thing, so input is locked even when the scenario
			// is skipped.
			yield return ProcessOnSkip(context);
		}
	}
}
