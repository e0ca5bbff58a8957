/*
 * Shows the total puzzle pieces collected, summing the per-puzzle collected count over every
 * puzzle in progress.
 */
using System.Linq;
using Lime;
using Match.PuzzleEvent;

namespace Match.Passport
{
	namespace Slots
	{
		public class PuzzlePiecesCollectedSlot : SlotWithTip
		{
			public PuzzlePiecesCollectedSlot(Widget root, PassportController passport) : base(root, passport)
			{
				// Sum of all collected puzzle pieces
				var sumPuzzlePieces = PuzzleEventCollectionsConfig
					.GetPuzzles(The.Progress)
					.Sum(PuzzleEventCollectionsConfig.GetPuzzlePiecesCollected);

				(Root["Value"] as IText).SetLocalizeArguments(sumPuzzlePieces.Localize());
			}
		}
	}
}
