/*
 * Callback signatures for login completion and an unregistered user given by id.
 */
namespace Match.BFGServices
{
	public delegate void OnLoginComplete();

	public delegate void OnUnregisteredUser(string userId);
}
