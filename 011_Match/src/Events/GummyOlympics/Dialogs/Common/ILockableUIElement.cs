/*
 * A UI element that can be locked and unlocked and reports IsLocked.
 */
namespace Match.Events.GummyOlympics.Dialogs.Common
{
	public interface ILockableUIElement
	{
		bool IsLocked { get; }
		void Lock();
		void Unlock();
	}
}
