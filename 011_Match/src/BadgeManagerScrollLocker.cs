/*
 * Locks the manager's scrolling when constructed and unlocks it on Dispose, so it can scope a lock
 * with using.
 */
namespace Match
{
	using System;

	public class BadgeManagerScrollLocker : IDisposable
	{
		BadgeManager manager;

		public BadgeManagerScrollLocker(BadgeManager manager)
		{
			this.manager = manager;
			manager.LockScrolling();
		}

		public void Dispose()
		{
			manager?.UnlockScrolling();
		}
	}
}
