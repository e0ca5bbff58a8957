namespace Match
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// CellLocker is a replacement for boolean flag (lockUnlocker) which is separated per cell.
	/// like it is in a Cell class.
	/// Instead of a bool flag CellLocker class can store a reference to a cell that has requested a column lock.
	/// Since Dispose of a CellLocker unlocks the cells it stored, it's better to use it
	/// using the using construction.
	/// </summary>
	class CellLocker : IDisposable
	{
		/// <summary>
		/// Every cell in this list has had its counter raised exactly once by this locker.
		/// </summary>
		readonly List<Cell> lockedCells = new List<Cell>();

		public CellLocker()
		{
		}

		/// <summary>
		/// Passed cell will be locked until CellLocker is disposed.
		/// Repeating calls with same cell does not have any effect.
		/// </summary>
		public void Add(Cell cell)
		{
			// The duplicate check keeps the counter balanced with the single decrement in Dispose.
			if (!lockedCells.Contains(cell))
			{
				lockedCells.Add(cell);
				cell.lockedFromFallingCounter++;
			}
		}

		/// <summary>
		/// Dispose leaves the list unchanged, so a second Dispose call would decrement the counters
		/// again.
		/// </summary>
		public void Dispose()
		{
			foreach (var cell in lockedCells)
			{
				cell.lockedFromFallingCounter--;
			}
		}
	}
}
