/*
 * Three choices for new progress: make fresh, adopt guest, or copy current.
 */
namespace Match
{
	public enum NewProgressAction
	{
		MakeFresh,
		AdoptGuest,
		CopyCurrent,
	}
}
