/*
 * Left page for the puzzles group, built from three aggregate puzzle statistics slots bound to
 * Statistics/1, Statistics/2 and Statistics/3 of its root. Unlike PuzzleCollectionsLeftPage, none
 * of the slots is tied to one collection. Dispose releases each slot before the base page.
 */
using System.Collections.Generic;
using Match.Passport.Slots;

namespace Match.Passport
{
    class PuzzleCollectionsLeftPageOld : Page
    {
        public List<PassportSlot> StatisticsSlots { get; } = new();

        public PuzzleCollectionsLeftPageOld(PassportController passport) : base(passport, $"PuzzleEventLeftPage_Old")
        {
            Root.RunAnimation("Shown");

            StatisticsSlots.Add(new PuzzleLevelsCompletedSlot(Root["Statistics/1"], passport));
            StatisticsSlots.Add(new PuzzlePiecesCollectedSlot(Root["Statistics/2"], passport));
            StatisticsSlots.Add(new PuzzlesCompletedSlot(Root["Statistics/3"], passport));
        }

        public override void Dispose()
        {
            foreach (var widget in StatisticsSlots)
            {
                widget.Dispose();
            }

            base.Dispose();
        }
    }
}
