/*
 * Placement modes, from automatic choice to fixed top or bottom positions.
 */
namespace Match
{
	public enum PositionMode
	{
		Automatic,
		AutomaticPreferHorizontal,
		Top,
		Bottom,
		TopCenter,
		BottomCenter
	}
}
