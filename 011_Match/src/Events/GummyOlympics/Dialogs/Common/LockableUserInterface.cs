/*
 * Base for dialog views that share one event queue and lock their elements through a counter.
 * Nested lock requests lock the elements only on the first call and unlock them only when the last
 * request is released.
 */
using System;
using System.Collections.Generic;
using Match.BuildYourIsland;
using Lime;

namespace Match.Events.GummyOlympics.Dialogs.Common
{
	public abstract class LockableUserInterface
	{
		protected readonly Widget root;
		public EventQueue EventQueue { get; } = new EventQueue();
		protected int lockCounter { get; private set; }
		public bool IsLocked => lockCounter != 0;
		public abstract IEnumerable<ILockableUIElement> LockableUIElements { get; }

		public LockableUserInterface(Widget root)
		{
			this.root = root;
		}
		
		public virtual void LockButtons()
		{
			// Only the first request of a nested series locks the elements. Later requests just
			// raise the count.
			if (lockCounter == 0)
			{
				foreach (var element in LockableUIElements)
				{
					element.Lock();
				}
			}
			lockCounter++;
		}

		public virtual void UnlockButtons()
		{
			if (lockCounter == 1)
			{
				foreach (var element in LockableUIElements)
				{
					element.Unlock();
				}
			}
			// Unlocking at zero changes nothing, and the count never goes below zero.
			lockCounter = Math.Max(0, lockCounter - 1);
		}
	}
}
