/*
 * Records a rectangular match of one color between inclusive corner cells lt and rb, along with
 * scoring and spawn flags.
 */
using Lime;

namespace Match
{
	public partial class PlayBoard : Board
	{
		class MatchRec
		{
			public IntVector2 lt;
			public IntVector2 rb;
			public IntVector2 swapPoint;
			public ItemKind color;
			public int breakScore;
			public bool crossSpawn;
			public bool HasKite;

			public MatchRec(IntVector2 lt, IntVector2 rb, ItemKind color)
			{
				this.lt = lt;
				this.rb = rb;
				this.color = color;
				this.swapPoint = InvalidCell;
			}

			/// <summary>
			/// Cell count, with inclusive bounds: lt (2,3) to rb (4,3) gives 3 * 1 = 3.
			/// </summary>
			public int Length => (rb.X - lt.X + 1) * (rb.Y - lt.Y + 1);

			public bool CheckIntersection(MatchRec other)
			{
				// True when the inclusive rectangles share at least one cell, including touching
				// at an edge cell.
				return lt.X <= other.rb.X && rb.X >= other.lt.X && lt.Y <= other.rb.Y && rb.Y >= other.lt.Y;
			}

			public bool Horizontal => lt.Y == rb.Y;
		}
	}
}
