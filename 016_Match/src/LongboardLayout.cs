/*
 * Longboard orientation, plus the parameter names Size, Rows and Columns.
 */
using Lime;

namespace Match
{
	public enum LongboardDirection {
		Vertical,
		Horizontal
	}

	public enum LongboardParameter {
		Size,
		Rows,
		Columns
	}
}
