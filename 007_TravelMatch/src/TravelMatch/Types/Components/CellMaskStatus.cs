/*
 * Three visibility states ordered from Invisible (0) to Visible (2).
 */
using Lime;
using Match;
using Yuzu;

namespace TravelMatch.Types.Components
{
	public enum CellMaskStatus
	{
		Invisible,
		PartialVisible,
		Visible
	}
}
