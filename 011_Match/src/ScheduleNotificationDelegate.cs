/*
 * Callback that schedules a notification from a message, a count of seconds and an id.
 */
namespace Match
{
	public delegate void ScheduleNotificationDelegate(string message, int seconds, int id);
}
