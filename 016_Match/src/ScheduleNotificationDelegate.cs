/*
 * Callback signature taking a message, a seconds count and an integer id.
 */
namespace Match
{
	public delegate void ScheduleNotificationDelegate(string message, int seconds, int id);
}
