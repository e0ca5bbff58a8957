/*
 * Shows the number of completed puzzles, counting the sequence that GetCompletedPuzzles returns.
 */
using System.Linq;
using Lime;
using Match.PuzzleEvent;

namespace Match.Passport
{
	namespace Slots
	{
		public class PuzzlesCompletedSlot : SlotWithTip
		{
            public PuzzlesCompletedSlot(Widget root, PassportController passport) : base(root, passport)
			{
				var completedPuzzles = PuzzleEventCollectionsConfig.GetCompletedPuzzles().Count();

				(Root["Value"] as IText).SetLocalizeArguments(completedPuzzles.Localize());
			}
		}
	}
}
