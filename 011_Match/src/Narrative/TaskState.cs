/*
 * Task lifecycle states; Pending is 0 and so the default value.
 */
namespace Match.Narrative
{
	public enum TaskState
	{
		Pending,
		Running,
		Finished,
		Terminated
	}
}
