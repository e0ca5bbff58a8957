/*
 * Response outcomes: Success = 0, then Error, Timeout and NotAuthenticated.
 */
namespace Match
{
	public enum ResponseType
	{
		Success,
		Error,
		Timeout,
		NotAuthenticated
	}
}
