/*
 * Callback that receives the new network availability as a bool.
 */
namespace Match
{
	public delegate void NetworkStatusChangedHandler(bool isAvailiable);
}
