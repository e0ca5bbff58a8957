/*
 * Breaks the cell at a board position and, when it held a qualifying item, scores it, kills it,
 * bobs the surrounding area and fires its bonus, counting bonuses toward a chain-reaction event.
 */
using Lime;

namespace Match
{
	public partial class PlayBoard : Board
	{
		private void DestroyCell(int x, int y, BreakType suicideAttribute)
		{
			Cell cell = cells[x, y];
			if (cell == null)
			{
				return;
			}
			// Read before BreakCell, which may change the blocked state.
			bool wasCloud = cell.blocked == BlockType.Cloud;
			BreakCell(x, y, true, suicideAttribute);
			if (!wasCloud && cell.Item != null && cell.state == CellState.Full && suicideAttribute != BreakType.Cloud && (cell.Item.kind >= ItemKind.Blue1 || cell.Item.IsTrash || cell.Item.kind == ItemKind.ExtraMovesBomb || (cell.Item.kind == ItemKind.FlashBomb && cell.Item.dyingFlashBonus)))
			{
				if (suicideAttribute != BreakType.HiddenObjectRelease)
				{
					AddScore(x, y, The.Config.BonusKillMarbleScore, 0, cell.Item.kind, CellScoreType.Cell);
				}
				Die(cell, suicideAttribute);
				if (suicideAttribute != BreakType.FlashBomb)
				{
					AreaBob(x, y);
				}
				if (cell.Item.bonus != 0 && !cell.IsIce)
				{
					FireBonus(new IntVector2(x, y));
					// A negative counter means the event already fired; the third bonus raises it
					// once, then -1 stops further counting here.
					if (chainReactionCounter >= 0)
					{
						chainReactionCounter++;
						if (chainReactionCounter >= 3)
						{
							chainReactionCounter = -1;
							DelegateExtensions.SafeInvoke(OnChainReaction);
						}
					}
				}
			}
		}
	}
}
