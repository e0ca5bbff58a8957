/*
 * A multi-cell item that takes level hits and counts as dying once Level reaches NumLevels.
 */
using Lime;

namespace Match.BoardItems
{
	public class MatchAroundItem: AreaBoardItem
	{
		public int Level;
		public int NumLevels;

		public MatchAroundItem Clone()
		{
			return (MatchAroundItem) MemberwiseClone();
		}

		public bool IsDying => Level >= NumLevels;
	}
}
