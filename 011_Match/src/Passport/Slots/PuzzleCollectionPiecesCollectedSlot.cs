/*
 * Passes the number of puzzle pieces collected in the given collection, formatted with "N0", into
 * the "Value" text's localization arguments.
 */
using Lime;
using Match.PuzzleEvent;

namespace Match.Passport.Slots
{
	public class PuzzleCollectionPiecesCollectedSlot : SlotWithTip
	{
		public PuzzleCollectionPiecesCollectedSlot(Widget root, PassportController passport, string collection) : base(root, passport)
		{
			var countCompleted = PuzzleEventCollectionsConfig.GetPuzzlePiecesCollectedInCollection(collection);
			(Root["Value"] as IText).SetLocalizeArguments(countCompleted.Localize("N0"));
		}
	}
}
