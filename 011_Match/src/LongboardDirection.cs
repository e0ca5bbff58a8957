/*
 * Two small enums: a longboard's direction, and which of its size, rows or columns a value refers
 * to.
 */
namespace Match
{
	public enum LongboardDirection
	{
		Vertical,
		Horizontal,
	}

	public enum LongboardParameter
	{
		Size,
		Rows,
		Columns
	}
}
