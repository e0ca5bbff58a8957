/*
 * Shows puzzle collection statistics on the passport's left page through three slots, for
 * completed puzzles, collected pieces and completed levels, bound to Statistics/1 to Statistics/3
 * and disposed before the base page.
 */
using Lime;
using Match.Passport.Slots;

namespace Match.Passport
{
	class PuzzleCollectionsMainLeftPage : Page
	{
		private readonly PassportSlot[] statisticsSlots;

		public PuzzleCollectionsMainLeftPage(PassportController passport) : base(passport, PredefinedWidgetNames.PuzzleCollectionsMainLeftPage)
		{
			Root.RunAnimation(PredefinedAnimationNames.Shown);

			statisticsSlots = new PassportSlot[]
			{
				new PuzzlesCompletedSlot(Root["Statistics/1"], passport),
				new PuzzlePiecesCollectedSlot(Root["Statistics/2"], passport),
				new PuzzleLevelsCompletedSlot(Root["Statistics/3"], passport)
			};
		}

		public override void Dispose()
		{
			foreach (var slot in statisticsSlots)
			{
				slot.Dispose();
			}
			base.Dispose();
		}
	}
}
