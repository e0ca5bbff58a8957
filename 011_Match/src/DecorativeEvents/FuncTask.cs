using System;
using System.Collections.Generic;
using Lime;

namespace Match
{
	/// <summary>A task that completes on the first update its condition holds.</summary>
	public class FuncTask : Task
	{
		public FuncTask(Func<bool> condition) : base(WaitFor(condition)) { }

		static IEnumerator<object> WaitFor(Func<bool> condition)
		{
			while (!condition()) {
				yield return null;
			}
		}
	}
}
