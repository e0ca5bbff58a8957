using System;
using System.Threading;

namespace Match
{
	/// <summary>Counts jobs: each Enqueue adds one, each Set ends one; onComplete(true) runs when the count comes back to zero.</summary>
	public class CellActionCounter
	{
		readonly Action<bool> onComplete;
		int count;

		public CellActionCounter(Action<bool> onComplete) => this.onComplete = onComplete;

		public void Enqueue() => Interlocked.Increment(ref count);

		public void Set()
		{
			if (Interlocked.Decrement(ref count) == 0) {
				onComplete?.Invoke(true);
			}
		}
	}
}
