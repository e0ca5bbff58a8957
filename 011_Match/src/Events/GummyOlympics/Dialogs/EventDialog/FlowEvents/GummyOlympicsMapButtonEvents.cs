/*
 * Pairs the lock button event and the unlock button event for one type parameter T.
 */
namespace Match.Events.GummyOlympics.Dialogs.EventDialog.FlowEvents
{
	public struct GummyOlympicsMapButtonEvents<T>
	{
		public GummyOlympicsLockButtonsEvent<T> LockEvent;
		public GummyOlympicsUnlockButtonsEvent<T> UnlockEvent;
	}
}
