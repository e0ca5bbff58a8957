/*
 * Chooses between making fresh progress and adopting guest progress.
 */
namespace Match
{
	public enum NewProgressAction
	{
		MakeFresh,
		AdoptGuest
	}
}
